/*
 * Implements IOpenDialog by passing each member through to one WPF OpenFileDialog, which is kept
 * for the object's life so its settings and last chosen name persist between calls.
 */
using Microsoft.Win32;

using Aglaia.Interfaces;

namespace Aglaia.Services
{
    public class OpenDialog : IOpenDialog
    {
        private readonly OpenFileDialog _dialog = new();

        public string Filter
        {
            get { return _dialog.Filter; }
            set { _dialog.Filter = value; }
        }
        public bool Multiselect
        {
            get { return _dialog.Multiselect; }
            set { _dialog.Multiselect = value; }
        }
        public string FileName
        {
            get { return _dialog.FileName; }
        }
        /// <summary>
        /// FileName holds a path the user chose only after this returns true.
        /// </summary>
        public bool? ShowDialog()
        {
            return _dialog.ShowDialog();
        }
    }
}
