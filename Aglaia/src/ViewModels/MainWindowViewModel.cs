/*
 * Runs the main window. Its constructor assigns each named view to its named region, and its
 * commands open and save the shared LM63 model through file dialogs and show the info dialog.
 * Opening hands the chosen path straight to the model. Saving also passes a tilt-file path when
 * the tilt data is described in a separate file.
 */
using System;

using IESNA;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

using Aglaia.Interfaces;

namespace Aglaia.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private string _title = "Aglaia";
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        private readonly IOpenDialog _openDialog;
        private readonly ISaveDialog _saveDialog;
        private readonly LM63 _lm63;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        public DelegateCommand OpenCommand { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand InfoCommand { get; }

        public MainWindowViewModel(IRegionManager regionManager, IEventAggregator eventAggregator,
            IDialogService dialogService, LM63 lm63, IOpenDialog openDialog, ISaveDialog saveDialog)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _openDialog = openDialog;
            _saveDialog = saveDialog;
            _lm63 = lm63;
            OpenCommand = new DelegateCommand(OpenCommandExecute);
            SaveCommand = new DelegateCommand(SaveCommandExecute);
            InfoCommand = new DelegateCommand(InfoCommandExecute);

            // Views are placed by name, so each name here must match the name the view was
            // registered under; the illuminance view goes into GraphRegion.
            _regionManager.RegisterViewWithRegion("EditionSectionRegion", "EditionSection");
            _regionManager.RegisterViewWithRegion("KeywordsSectionRegion", "KeywordsSection");
            _regionManager.RegisterViewWithRegion("TiltSectionRegion", "TiltSection");
            _regionManager.RegisterViewWithRegion("HeaderDataSectionRegion", "HeaderDataSection");
            _regionManager.RegisterViewWithRegion("CandelaDataSectionRegion", "CandelaDataSection");
            _regionManager.RegisterViewWithRegion("GraphSectionRegion", "GraphSection");
            _regionManager.RegisterViewWithRegion("GraphRegion", "IllumiDist");
        }
        /// <summary>
        /// Also callable directly with a path, bypassing the dialog.
        /// </summary>
        public void FileOpen(string filename)
        {
            _lm63.Open(filename);
        }
        private void InfoCommandExecute()
        {
            _dialogService.ShowDialog("Info", null, null);
        }
        private void OpenCommandExecute()
        {
            // The filter offers .ies files first and all files second; only a single file can be
            // chosen.
            _openDialog.Filter = "iesファイル|*.ies|すべてのファイル|*.*";
            _openDialog.Multiselect = false;
            var result = _openDialog.ShowDialog();
            // Anything but an explicit true, including a cancelled dialog, aborts.
            if (result != true)
            {
                return;
            }

            this.FileOpen(_openDialog.FileName);
        }
        private void SaveCommandExecute()
        {
            _saveDialog.Filter = "iesファイル|*.ies|すべてのファイル|*.*";
            var result = _saveDialog.ShowDialog();
            if (result != true)
            {
                return;
            }
            // For a described tilt, the tilt's FilePath is resolved as a URI against the save
            // file's directory, and an absolute FilePath replaces that directory; the local path
            // is passed to Save. Every other status passes null.
            if (_lm63.Tilt.SelectedTiltStatus == TiltStatus.FILE)
            {
                Uri tiltFileUri = new(new Uri(System.IO.Path.GetDirectoryName(_saveDialog.FileName) + System.IO.Path.DirectorySeparatorChar), _lm63.Tilt.FilePath);
                _lm63.Save(_saveDialog.FileName, tiltFileUri.LocalPath);
                return;
            }
            _lm63.Save(_saveDialog.FileName, null);
        }
    }
}
