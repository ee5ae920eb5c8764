/*
 * Abstracts a file save dialog: set Filter, show it, then read FileName.
 */
namespace Aglaia.Interfaces
{
    public interface ISaveDialog
    {
        string Filter { get; set; }
        string FileName { get; }
        bool? ShowDialog();
    }
}
