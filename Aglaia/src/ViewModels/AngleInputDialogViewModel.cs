/*
 * Backs the angle input dialog: OK closes with ButtonResult.OK and the entered angle as a double
 * under "Angle"; Cancel closes with ButtonResult.Cancel.
 */
using System;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Aglaia.ViewModels
{
    public class AngleInputDialogViewModel : BindableBase, IDialogAware
    {
        private double _angle;

        /// <summary>
        /// Bound to the dialog's input; SetProperty raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public double Angle
        {
            get { return _angle; }
            set { SetProperty(ref _angle, value); }
        }
        public DelegateCommand OKCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public AngleInputDialogViewModel()
        {
            OKCommand = new DelegateCommand(OKCommandExecute);
            CancelCommand = new DelegateCommand(CancelCommandExecute);
        }

        private void OKCommandExecute()
        {
            // The value is stored as a double, so the caller must read it back with
            // GetValue<double>("Angle").
            var parameters = new DialogParameters
            {
                { "Angle", Angle }
            };
            // The dialog service subscribes to RequestClose; with no subscriber the call does
            // nothing and the dialog stays open.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }
        private void CancelCommandExecute()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        public string Title
        {
            // Empty, so the dialog window shows no title.
            get { return ""; }
        }

        public event Action<IDialogResult>? RequestClose;

        public bool CanCloseDialog()
        {
            // Closing is never refused, whichever way it is requested.
            return true;
        }

        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// Takes no input, so Angle keeps its current value, 0 on a new instance.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
