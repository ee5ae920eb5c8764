/*
 * Implements ISaveFileService with File.WriteAllText, which creates or overwrites the file.
 */
using System.IO;

namespace Aglaia.Services
{
    public class SaveFileService : ISaveFileService
    {
        public void SaveFile(string path, string text)
        {
            File.WriteAllText(path, text);
        }
    }
}
