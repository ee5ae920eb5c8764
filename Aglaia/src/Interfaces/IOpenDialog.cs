/*
 * Abstracts a file open dialog: set Filter, show it, then read FileName.
 */
namespace Aglaia.Interfaces
{
    public interface IOpenDialog
    {
        string Filter { get; set; }
        bool Multiselect { get; set; }
        string FileName { get; }
        bool? ShowDialog();
    }
}
