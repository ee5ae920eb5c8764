/*
 * Implements ISaveDialog by passing each member through to one WPF SaveFileDialog, kept for the
 * object's life so its settings persist between calls.
 */
using Microsoft.Win32;

using Aglaia.Interfaces;

namespace Aglaia.Services
{
    public class SaveDialog : ISaveDialog
    {
        private readonly SaveFileDialog _dialog = new();

        public string Filter
        {
            get { return _dialog.Filter; }
            set { _dialog.Filter = value; }
        }
        public string FileName
        {
            get { return _dialog.FileName; }
        }
        public bool? ShowDialog()
        {
            return _dialog.ShowDialog();
        }
    }
}
