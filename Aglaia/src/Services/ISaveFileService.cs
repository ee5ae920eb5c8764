/*
 * Abstracts writing a whole text to the file at a given path.
 */
namespace Aglaia.Services
{
    public interface ISaveFileService
    {
        void SaveFile(string path, string text);
    }
}
