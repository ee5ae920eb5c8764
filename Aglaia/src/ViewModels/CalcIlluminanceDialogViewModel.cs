/*
 * Backs the illuminance calculation dialog. OnDialogOpened reads the room size, the scale and the
 * contour values and runs the calculation off the UI thread: the floor's illuminance under the
 * luminaire hung facing down at the middle of the ceiling, its maximum, minimum and average, and a
 * filled contour map of it. It then closes with ButtonResult.OK and those results; Cancel stops the
 * calculation and closes with ButtonResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Aglaia.UserControls;

using ColorTools;

using DraroNia.Lighting;

using IESNA;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

using SkiaSharp;

using WelsaDex;
using WelsaDex.Geometry.Contour;
using WelsaDex.Geometry.Contour.Closing;
using WelsaDex.Geometry.Contour.Core;

using Grid = DraroNia.Lighting.Grid;

namespace Aglaia.ViewModels
{
    public class CalcIlluminanceDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Pixels per grid cell, in both directions, in the contour map.
        /// </summary>
        private const int PixelsPerGrid = 10;

        private readonly LM63 _lm63;
        private readonly CancellationTokenSource _cancellationTokenSource = new();

        public DelegateCommand CancelCommand { get; }
        public CalcIlluminanceDialogViewModel(LM63 lm63)
        {
            _lm63 = lm63;
            CancelCommand = new DelegateCommand(CancelCommandExecute);
        }

        private void CancelCommandExecute()
        {
            _cancellationTokenSource.Cancel();
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        public string Title
        {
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

        /// <summary>
        /// Starts the calculation and returns; the await brings the result back to the UI thread,
        /// where the dialog is closed with it.
        /// </summary>
        public async void OnDialogOpened(IDialogParameters parameters)
        {
            decimal width = parameters.GetValue<decimal>("Width");
            decimal length = parameters.GetValue<decimal>("Length");
            decimal height = parameters.GetValue<decimal>("Height");
            decimal scale = parameters.GetValue<decimal>("Scale");
            double[] contourValues = parameters.GetValue<ObservableCollection<ContourValue>>("ContourValues")
                .Select(contourValue => contourValue.Value).OrderBy(value => value).ToArray();

            // Scale is grid divisions per metre.
            int divWidth = (int)(width * scale);
            int divLength = (int)(length * scale);
            CancellationToken cancellationToken = _cancellationTokenSource.Token;

            IDialogResult result = await Task.Run(() => Calc((double)width, (double)length, (double)height,
                divWidth, divLength, contourValues, cancellationToken));
            RequestClose?.Invoke(result);
        }

        private IDialogResult Calc(double width, double length, double height, int divWidth, int divLength,
            double[] contourValues, CancellationToken cancellationToken)
        {
            var iesPosition = new ColumnVector(new double[] { width / 2, length / 2, height });
            var iDir = new ColumnVector(new double[] { 0, 0, -1 });
            var tDir = new ColumnVector(new double[] { 0, 1, 0 });
            Grid[]? grids = Lib.IlluminanceDistribution(width, length, divWidth, divLength, _lm63,
                iesPosition, iDir, tDir, cancellationToken);
            if (grids == null)
            {
                return new DialogResult(ButtonResult.Cancel);
            }

            double maxIlluminance = grids.Max(grid => grid.Illuminance);
            double minIlluminance = grids.Min(grid => grid.Illuminance);
            double avgIlluminance = grids.Average(grid => grid.Illuminance);

            BitmapSource imageSource = DrawContour(grids, width / divWidth, length / divLength,
                divWidth * PixelsPerGrid, divLength * PixelsPerGrid, contourValues, maxIlluminance, minIlluminance);

            var parameters = new DialogParameters
            {
                { "Grids", grids },
                { "ImageWidth", (decimal)imageSource.PixelWidth },
                { "ImageLength", (decimal)imageSource.PixelHeight },
                { "ImageSource", imageSource },
                { "MaxIlluminance", maxIlluminance },
                { "MinIlluminance", minIlluminance },
                { "AvgIlluminance", avgIlluminance }
            };
            return new DialogResult(ButtonResult.OK, parameters);
        }

        /// <summary>
        /// Fills, over a white background and lowest level first, the regions where the grid
        /// centres' illuminance reaches each contour value. The room's origin is the bottom left
        /// pixel (y up) and each grid cell is PixelsPerGrid pixels, so the centres lie half a cell in
        /// from the edges.
        /// </summary>
        private static BitmapSource DrawContour(Grid[] grids, double gridWidth, double gridLength,
            int pixelWidth, int pixelLength, double[] contourValues, double maxIlluminance, double minIlluminance)
        {
            var points = new List<Point3D>();
            foreach (Grid grid in grids)
            {
                points.Add(new Point3D(grid.Position[0], grid.Position[1], grid.Illuminance));
            }
            ClosingCurves closingCurves = new TraceAlgorithm(points).GetClosingCurves(contourValues);

            using var bitmap = new SKBitmap(new SKImageInfo(pixelWidth, pixelLength, SKColorType.Bgra8888, SKAlphaType.Premul));
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                canvas.Translate(0, pixelLength);
                canvas.Scale((float)(PixelsPerGrid / gridWidth), (float)(-PixelsPerGrid / gridLength));
                for (int i = 0; i < contourValues.Length; i++)
                {
                    // One ClosingCurve holds every polygon of a level; even-odd filling leaves its pits empty.
                    using var path = new SKPath { FillType = SKPathFillType.EvenOdd };
                    foreach (Curves curves in closingCurves[i])
                    {
                        path.AddPoly(curves.SelectMany(curve => curve).ToArray(), true);
                    }
                    using var paint = new SKPaint
                    {
                        Color = ToolBox.ColorHeight(maxIlluminance, minIlluminance, contourValues[i]),
                        IsAntialias = true
                    };
                    canvas.DrawPath(path, paint);
                }
            }

            // Made off the UI thread, so it is frozen to be usable there.
            BitmapSource imageSource = BitmapSource.Create(bitmap.Width, bitmap.Height, 96, 96,
                PixelFormats.Pbgra32, null, bitmap.Bytes, bitmap.RowBytes);
            imageSource.Freeze();
            return imageSource;
        }
    }
}
