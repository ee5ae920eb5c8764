/*
 * Edits the tilt section of the shared LM63 model. It exposes the tilt angle table as a view,
 * opens and saves tilt files through dialogs, adds rows and requests removal. It also enables or
 * disables controls as the tilt status changes. Removal is only announced on a process-wide
 * aggregator, as in the keyword section. Errors from opening or saving files are shown in a
 * message dialog instead of propagating.
 */
using System;
using System.Data;

using IESNA;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;

using Aglaia.Interfaces;

namespace Aglaia.ViewModels
{
    public class RemoveTiltCommandMessage : EventAggregator
    {
        public RemoveTiltCommandMessage() { }

        /// <summary>
        /// One static instance shared by every publisher and subscriber of the remove request.
        /// </summary>
        private static RemoveTiltCommandMessage _instance = new();
        public static RemoveTiltCommandMessage Instance
        {
            get { return _instance; }
        }
    }
    public class TiltSectionViewModel : BindableBase
    {
        private readonly IOpenDialog _openDialog;
        private readonly ISaveDialog _saveDialog;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// All three flags start false and change only when the model raises
        /// SelectedTiltStatusChanged; the current status is not read at construction.
        /// </summary>
        private bool _filePathIsEnabled;
        private bool _lampToLuminaireGeometryIsEnable;
        private bool _isEnabled;

        public LM63 LM63 { get; private set; }

        public DelegateCommand OpenCommand { get; }
        public DelegateCommand SaveCommand { get; }

        public DataView DataView { get; private set; }

        public bool FilePathIsEnabled
        {
            get { return _filePathIsEnabled; }
            set { SetProperty(ref _filePathIsEnabled, value); }
        }
        public bool LampToLuminaireGeometryIsEnable
        {
            get { return _lampToLuminaireGeometryIsEnable; }
            set { SetProperty(ref _lampToLuminaireGeometryIsEnable, value); }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
        public DelegateCommand AddCommand { get; }
        public DelegateCommand RemoveCommand { get; }

        public TiltSectionViewModel(LM63 lm63, IOpenDialog openDialog, ISaveDialog saveDialog,
            IDialogService dialogService)
        {
            _openDialog = openDialog;
            _saveDialog = saveDialog;
            _dialogService = dialogService;

            LM63 = lm63;
            // The grid binds to the model's own view of the angle table, so edits there change the
            // model directly.
            DataView = LM63.Tilt.AnglesView;

            LM63.Tilt.SelectedTiltStatusChanged += SelectedTiltStatusChanged;

            OpenCommand = new DelegateCommand(OpenCommandExecute);
            SaveCommand = new DelegateCommand(SaveCommandExecute);
            AddCommand = new DelegateCommand(AddCommandExecute);
            RemoveCommand = new DelegateCommand(RemoveCommandExecute);
        }
        private void OpenCommandExecute()
        {
            _openDialog.Filter = "*.tlt|*.tlt";
            _openDialog.Multiselect = false;
            // Only an explicit false cancels.
            var showDialogValue = _openDialog.ShowDialog();
            if (showDialogValue == false)
            {
                return;
            }
            try
            {
                LM63.Tilt.Open(_openDialog.FileName);
            }
            catch (Exception ex)
            {
                // The error text goes in as a query string, producing a parameter named "Message".
                _dialogService.ShowDialog(
                    "MessageDialog",
                    new DialogParameters("Message=" + ex.Message),
                    null);
            }
        }
		private void SaveCommandExecute()
		{
			_saveDialog.Filter = "*.tlt|*.tlt";
            var showDialogValue = _saveDialog.ShowDialog();
            if (showDialogValue == false)
            {
                return;
            }

			try
			{
				// Writes using whichever edition is selected in the edition section at the moment
				// of saving.
				LM63.Tilt.Save(LM63.EditionSection.SelectedEdition, _saveDialog.FileName);
			}
			catch (Exception ex)
			{
				_dialogService.ShowDialog(
					"MessageDialog",
					new DialogParameters("Message=" + ex.Message),
					null);
			}
		}
		private void AddCommandExecute()
        {
            // Adds an entry with both values zero for the user to edit.
            LM63.Tilt.Add(0, 0);
        }
        private void RemoveCommandExecute()
        {
            // Publishes without a row index; the row to remove is not chosen here.
            RemoveTiltCommandMessage.Instance.GetEvent<PubSubEvent>().Publish();
        }
        private void SelectedTiltStatusChanged(TiltStatus newTiltStatus)
        {
            // NONE disables the table, geometry and path; INCLUDE enables the table and
            // geometry only; FILE and any other value enable all three.
            switch (newTiltStatus)
            {
                case TiltStatus.NONE:
                    IsEnabled = false;
                    LampToLuminaireGeometryIsEnable = false;
                    FilePathIsEnabled = false;
                    break;

                case TiltStatus.INCLUDE:
                    IsEnabled = true;
                    LampToLuminaireGeometryIsEnable = true;
                    FilePathIsEnabled = false;
                    break;

                case TiltStatus.FILE:
                default:
                    IsEnabled = true;
                    LampToLuminaireGeometryIsEnable = true;
                    FilePathIsEnabled = true;
                    break;
            }
        }
    }
}
