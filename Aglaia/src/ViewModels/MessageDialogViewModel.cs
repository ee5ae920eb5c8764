/*
 * Backs the message dialog: it shows the text handed in under "Message" and closes with OK.
 */
using System;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Aglaia.ViewModels
{
    public class MessageDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Starts empty so the view binds to a non-null string before OnDialogOpened sets the real
        /// text.
        /// </summary>
        private string _message = "";

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }
        public DelegateCommand OKCommand { get; }
        public MessageDialogViewModel()
        {
            OKCommand = new DelegateCommand(OKCommandExecute);
        }

        private void OKCommandExecute()
        {
            // Closes with no parameters; the caller learns only that OK was pressed.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }

        public string Title
        {
            // Empty, so the dialog window shows no title.
            get { return ""; }
        }

        public event Action<IDialogResult>? RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Set here rather than in the constructor because the parameters arrive only when the
            // dialog opens.
            Message = parameters.GetValue<string>("Message");
        }
    }
}
