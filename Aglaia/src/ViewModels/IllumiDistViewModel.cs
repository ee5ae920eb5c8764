/*
 * Collects room dimensions and a scale, hands them with the contour values to a separate
 * calculation dialog, and shows what that dialog returns: the grid of points, the image and its
 * size, and the maximum, minimum and average illuminance. CalcCommand checks the inputs and opens
 * the dialog, and the dialog's close callback stores the results. SaveCsvCommand writes only after
 * a completed calculation has filled the grid array. Every failure is reported through the shared
 * message dialog instead of being thrown to the caller.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Aglaia.Interfaces;
using Aglaia.Services;
using Aglaia.UserControls;

using IESNA;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

using DraroNia.Lighting;

namespace Aglaia.ViewModels
{
    public class IllumiDistViewModel : BindableBase, INavigationAware
    {
        private readonly LM63 _lm63;
        private readonly ISaveFileService _saveFileService;
        private double _maxIlluminance;
        private double _minIlluminance;
        private double _avgIlluminance;

        private readonly ISaveDialog _saveDialog;
        private readonly IDialogService _dialogService;

        private decimal _imageWidth;
        private decimal _imageHeight;
        private ImageSource _imageSource;
        private ImageSource _colorBarSource;
        /// <summary>
        /// Null until a calculation dialog closes with a result other than Cancel;
        /// SaveCsvCommandExecute does nothing while it is null.
        /// </summary>
        private Grid[] _grids;

        /// <summary>
        /// The calculation dialog is handed this same collection instance.
        /// </summary>
        private ObservableCollection<ContourValue> _contourValues = [];

        public ObservableCollection<ContourValue> ContourValues
        {
            get { return _contourValues; }
            set { SetProperty(ref _contourValues, value); }
        }
        /// <summary>
        /// Room size and scale default to 1, 1, 1 and 10; all four must be strictly positive before
        /// a calculation starts.
        /// </summary>
        public decimal Width { get; set; } = 1.0m;

        public decimal Length { get; set; } = 1.0m;

        public decimal Height { get; set; } = 1.0m;

        public decimal Scale { get; set; } = 10.0m;
        public DelegateCommand SaveCsvCommand { get; }
        public DelegateCommand CalcCommand { get; }
        public double MaxIlluminance
        {
            get { return _maxIlluminance; }
            set { SetProperty(ref _maxIlluminance, value); }
        }
        public double MinIlluminance
        {
            get { return _minIlluminance; }
            set { SetProperty(ref _minIlluminance, value); }
        }
        public double AvgIlluminance
        {
            get { return _avgIlluminance; }
            set { SetProperty(ref _avgIlluminance, value); }
        }

        public IllumiDistViewModel(LM63 lm63, ISaveDialog saveDialog, IDialogService dialogService, ISaveFileService saveFileService)
        {
            _lm63 = lm63;
            _saveFileService = saveFileService;

            _saveDialog = saveDialog;
            _dialogService = dialogService;

            SaveCsvCommand = new DelegateCommand(SaveCsvCommandExecute);
            CalcCommand = new DelegateCommand(CalcCommandExecute);
        }
        private void CalcCommandExecute()
        {

            // Zero or negative values are rejected up front, e.g. Height = 0 shows the message and
            // never opens the calculation dialog.
            if (Width <= 0.0m || Length <= 0.0m || Height <= 0.0m || Scale <= 0.0m)
            {
                var parameters = new DialogParameters
                {
                    {"Message", "Width or Length or Height or Scale is invalid."}
                };
                _dialogService.ShowDialog("MessageDialog", parameters, null);
                return;
            }
            // Failures raised while the dialog is shown are reported with their message instead of
            // propagating.
            try
            {
                CalcIlluminanceDistribution();
            }
            catch (Exception ex)
            {
                var parameters = new DialogParameters
                {
                    { "Message",
                        "Failed to calculate illuminance distribution.\n" + ex.Message }
                };
                _dialogService.ShowDialog("MessageDialog", parameters, null);
                return;
            }
        }
        private void SaveCsvCommandExecute()
        {
            if (_grids == null)
            {
                return;
            }

            // Cancelling the save dialog writes nothing.
            var showDialogValue = _saveDialog.ShowDialog();
            if (showDialogValue == false)
            {
                return;
            }
            try
            {
                // Builds the whole text in memory: a header line, then one line per grid point
                // with its first two position components and its illuminance, e.g. "0.5, 0.25,
                // 120".
                string csv = "x, y, Illuminance" + Environment.NewLine;
                for (int i = 0; i < _grids.Length; i++)
                {
                    csv += $"{_grids[i].Position[0]}, {_grids[i].Position[1]}, {_grids[i].Illuminance}" + Environment.NewLine;
                }

                // Write errors, such as a locked file, end in the message dialog rather than an
                // exception.
                _saveFileService.SaveFile(_saveDialog.FileName, csv);
            }
            catch (Exception ex)
            {
                var parameters = new DialogParameters
                {
                    { "Message", "Failed to create file.\n" + ex.Message }
                };
                _dialogService.ShowDialog("MessageDialog", parameters, null);
                return;
            }
        }
        public decimal ImageWidth
        {
            get { return _imageWidth; }
            set { SetProperty(ref _imageWidth, value); }
        }
        public decimal ImageLength
        {
            get { return _imageHeight; }
            set { SetProperty(ref _imageHeight, value); }
        }
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }
        public ImageSource ColorBarSource
        {
            get { return _colorBarSource; }
            set { SetProperty(ref _colorBarSource, value); }
        }
        /// <summary>
        /// The calculation itself happens inside CalcIlluminanceDialog; this method only packs the
        /// inputs under fixed keys and registers the close callback.
        /// </summary>
        private void CalcIlluminanceDistribution()
        {
            var parameters = new DialogParameters
                {
                    { "Width", Width },
                    { "Length", Length },
                    { "Height", Height },
                    { "Scale", Scale },
                    { "ContourValues", ContourValues }
                };
            _dialogService.ShowDialog("CalcIlluminanceDialog", parameters, result => CalcIlluminanceDialogClosed(result));
        }
        private void CalcIlluminanceDialogClosed(IDialogResult result)
        {
            // A cancelled dialog leaves the previous grids, image and statistics untouched; any
            // other result is treated as success and all values are read from its parameters.
            if (result.Result == ButtonResult.Cancel)
            {
                return;
            }

            // Storing the grids here is what enables CSV export.
            _grids = result.Parameters.GetValue<Grid[]>("Grids");
            ImageWidth = result.Parameters.GetValue<decimal>("ImageWidth");
            ImageLength = result.Parameters.GetValue<decimal>("ImageLength");
            ImageSource = result.Parameters.GetValue<BitmapSource>("ImageSource");

            MaxIlluminance = result.Parameters.GetValue<double>("MaxIlluminance");
            MinIlluminance = result.Parameters.GetValue<double>("MinIlluminance");
            AvgIlluminance = result.Parameters.GetValue<double>("AvgIlluminance");
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance on each navigation, so entered dimensions
        /// and results survive switching views.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
