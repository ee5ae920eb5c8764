/*
 * Backs the about dialog: it reads the file version of the running assembly once at construction,
 * shows it with a "Ver." prefix, and closes the dialog through RequestClose when OK is pressed.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Aglaia.ViewModels
{
    public class InfoViewModel : BindableBase, IDialogAware
    {
        private string _version;

        public string Version
        {
            get { return _version; }
            set { SetProperty(ref _version, value); }
        }
        public DelegateCommand OKCommand { get; }
        public InfoViewModel()
        {
            OKCommand = new DelegateCommand(OKCommandExecute);

            FileVersionInfo fileVersionInfo =
                FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            Version = "Ver." + fileVersionInfo.FileVersion;
        }

        private void OKCommandExecute()
        {
            // Passing null as the result closes the dialog without any button result or
            // parameters; closing is never refused because CanCloseDialog always returns true.
            RequestClose?.Invoke(null);
        }

        public string Title
        {
            get { return ""; }
        }

        public event Action<IDialogResult> RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
