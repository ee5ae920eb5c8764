/*
 * Draws a polar intensity diagram for up to three planes of the loaded photometric data. Setting a
 * plane angle, its check box or the angular step redraws at once. Each redraw clears the plot,
 * draws rings and spokes sized to the largest candela value, then traces each checked plane in its
 * own color. The photometric type picks the sweep: a half circle from -90° to +90° for types A and
 * B, a full circle from -180° to +180° for type C. SetWpfPlot swaps the injected plot for one
 * wrapping a given control.
 */
using System;
using System.Drawing;
using System.Windows.Data;

using Aglaia.Interfaces;
using Aglaia.UserControls;

using IESNA;

using Prism.Mvvm;
using Prism.Regions;

using ScottPlot;

namespace Aglaia.ViewModels
{
    /// <summary>
    /// Turns an angular step choice into its label text, e.g. Five gives "5"; any other value,
    /// including null, gives an empty string.
    /// </summary>
    public class EnumToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is NickTypes nickTypes)
            {
                switch (nickTypes)
                {
                    case NickTypes.PointOne:
                        return "0.1";
                    case NickTypes.PointFive:
                        return "0.5";
                    case NickTypes.One:
                        return "1";
                    case NickTypes.Five:
                        return "5";
                    case NickTypes.Ten:
                        return "10";
                }
            }
            return "";
        }

        /// <summary>
        /// Throws, so this converter only works for bindings that never write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class LuminousIntensityDistViewModel : BindableBase, INavigationAware
    {
        private readonly LM63 LM63;
        private IGraphPlot _graphPlot;
        private int _aAPlane;
        private int _bBPlane;
        private int _cCPlane;
        private bool _aAPlaneIsChecked;
        private bool _bBPlaneIsChecked;
        private bool _cCPlaneIsChecked;
        /// <summary>
        /// The planes start at 0, 45 and 90 degrees with all three shown and a 5-degree step.
        /// </summary>
        private NickTypes _selectedNick;

        public LuminousIntensityDistViewModel(LM63 lm63, IGraphPlot graphPlot)
        {
            LM63 = lm63;
            _graphPlot = graphPlot;
            _bBPlane = 45;
            _cCPlane = 90;
            _aAPlaneIsChecked = true;
            _bBPlaneIsChecked = true;
            _cCPlaneIsChecked = true;
            _selectedNick = NickTypes.Five;
        }

        public int AAPlane
        {
            get { return _aAPlane; }
            set {
                // The redraw runs even when the value has not changed.
                SetProperty(ref _aAPlane, value);
                LuminousDraw(AAPlane, BBPlane, CCPlane);
            }
        }
        public int BBPlane
        {
            get { return _bBPlane; }
            set
            {
                SetProperty(ref _bBPlane, value);
                LuminousDraw(AAPlane, BBPlane, CCPlane);
            }
        }
        public int CCPlane
        {
            get { return _cCPlane; }
            set
            {
                SetProperty(ref _cCPlane, value);
                LuminousDraw(AAPlane, BBPlane, CCPlane);
            }
        }
        public bool AAPlaneIsChecked
        {
            get { return _aAPlaneIsChecked; }
            set
            {
                SetProperty(ref _aAPlaneIsChecked, value);
                LuminousDraw(AAPlane, BBPlane, CCPlane);
            }
        }
        public bool BBPlaneIsChecked
        {
            get { return _bBPlaneIsChecked; }
            set
            {
                SetProperty(ref _bBPlaneIsChecked, value);
                LuminousDraw(AAPlane, BBPlane, CCPlane);
            }
        }
        public bool CCPlaneIsChecked
        {
            get { return _cCPlaneIsChecked; }
            set
            {
                SetProperty(ref _cCPlaneIsChecked, value);
                LuminousDraw(AAPlane, BBPlane, CCPlane);
            }
        }
        public NickTypes SelectedNick
        {
            get { return _selectedNick; }
            set {
                SetProperty(ref _selectedNick, value);
                LuminousDraw(AAPlane, BBPlane, CCPlane);
            }
        }

        /// <summary>
        /// Later redraws go to a GraphPlot wrapping this control instead of the injected plot.
        /// </summary>
        public void SetWpfPlot(WpfPlot wpfPlot)
        {
            _graphPlot = new GraphPlot(wpfPlot);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Draws with the current plane angles, check boxes and step.
            LuminousDraw(AAPlane, BBPlane, CCPlane);
        }
        /// <summary>
        /// Order matters: without Clear the curves of earlier draws would stay on the plot, and
        /// Refresh comes last so everything added is shown. Plane A is red, B violet, C blue.
        /// </summary>
        private void LuminousDraw(double aAPlane, double bBPlane, double cCPlane)
        {
            _graphPlot.Clear();
            CirclePlot();
            if (AAPlaneIsChecked)
            {
                Luminous(aAPlane, Color.Red);
            }
            if (BBPlaneIsChecked)
            {
                Luminous(bBPlane, Color.Violet);
            }
            if (CCPlaneIsChecked)
            {
                Luminous(cCPlane, Color.Blue);
            }

            _graphPlot.Refresh();
        }
        private void LuminousTypeAB(double angle, Color color)
        {
            // The count of segments across 180 degrees follows the chosen step: PointOne gives
            // 1800, Five gives 36, and 180 is kept if the step matches no case.
            int numOfPoint = 180;

            switch (SelectedNick)
            {
                case NickTypes.PointOne:
                    numOfPoint = 180 * 10;
                    break;
                case NickTypes.PointFive:
                    numOfPoint = 180 * 2;
                    break;
                case NickTypes.One:
                    numOfPoint = 180;
                    break;
                case NickTypes.Five:
                    numOfPoint = 180 / 5;
                    break;
                case NickTypes.Ten:
                    numOfPoint = 180 / 10;
                    break;
            }

            // One more point than segments so both ends are included: with Five, pitch = 180 / 36
            // = 5 and 37 points run from -90 to +90.
            double[] x = new double[numOfPoint + 1];
            double[] y = new double[numOfPoint + 1];
            double pitch = 180.0 / numOfPoint;
            double currentAngle = -90;
            for (int i = 0; i < x.Length; i++)
            {
                var candela = LM63.Candela(angle, currentAngle, 0);
                // Subtracting 90 degrees rotates the curve so 0 points straight down: at 0 the
                // point is (0, -candela), at +90 it is (candela, 0), at -90 (-candela, 0).
                x[i] = candela * Math.Cos(currentAngle * Math.PI / 180.0 - Math.PI / 2.0);
                y[i] = candela * Math.Sin(currentAngle * Math.PI / 180.0 - Math.PI / 2.0);
                currentAngle += pitch;
            }
            _graphPlot.AddScatterLines(x, y, color);
        }
        private void LuminousTypeC(double angle, Color color)
        {
            // Same scheme over a full turn: Five gives 72 segments of 5 degrees, so 73 points from
            // -180 to +180, the last repeating the first direction and closing the curve.
            int numOfPoint = 360;
            switch (SelectedNick)
            {
                case NickTypes.PointOne:
                    numOfPoint = 360 * 10;
                    break;
                case NickTypes.PointFive:
                    numOfPoint = 360 * 2;
                    break;
                case NickTypes.One:
                    numOfPoint = 360;
                    break;
                case NickTypes.Five:
                    numOfPoint = 360 / 5;
                    break;
                case NickTypes.Ten:
                    numOfPoint = 360 / 10;
                    break;
            }

            double[] x = new double[numOfPoint + 1];
            double[] y = new double[numOfPoint + 1];
            double pitch = 360.0 / numOfPoint;
            double currentAngle = -180;
            for (int i = 0; i < x.Length; i++)
            {
                var candela = LM63.Candela(angle, currentAngle, 0);
                x[i] = candela * Math.Cos(currentAngle * Math.PI / 180.0 - Math.PI / 2.0);
                y[i] = candela * Math.Sin(currentAngle * Math.PI / 180.0 - Math.PI / 2.0);
                currentAngle += pitch;
            }
            _graphPlot.AddScatterLines(x, y, color);
        }
        /// <summary>
        /// Photometric types other than A, B and C draw nothing for the plane.
        /// </summary>
        private void Luminous(double angle, Color color)
        {
            switch (LM63.DataHeader.PhotometricType)
            {
                case PhotometricType.C:
                    LuminousTypeC(angle, color);
                    break;
                case PhotometricType.A:
                case PhotometricType.B:
                    LuminousTypeAB(angle, color);
                    break;
            }
        }
        private void CirclePlot()
        {
            //map size
            double maxCandela = double.MinValue;
            // Scans every stored value times the multiplier for the largest, e.g. a peak of 250
            // with multiplier 2 gives a 500 cd outer ring.
            for (int i = 0; i < LM63.CandelaData.NumberOfHorizontalAngles; i++)
            {
                for (int j = 0; j < LM63.CandelaData.NumberOfVerticalAngles; j++)
                {
                    maxCandela = Math.Max(LM63.CandelaData[i, j] * LM63.DataHeader.Multiplier, maxCandela);
                }
            }
            // An empty table or a table of zeros would give no or zero-radius rings and an empty
            // axis range, so 1 is used instead.
            if (maxCandela <= 0)
            {
                maxCandela = 1;
            }
            // Rings at half and full peak, then 36 spokes every 10 degrees out to the peak radius.
            _graphPlot.AddCircle(0, 0, maxCandela / 2, Color.Gray);
            _graphPlot.AddCircle(0, 0, maxCandela, Color.Gray);

            double conv = Math.PI / 180.0;
            for (int i = 0; i < 360; i += 10)
            {
                double angle = i * conv;
                double x = maxCandela * Math.Cos(angle);
                double y = maxCandela * Math.Sin(angle);
                _graphPlot.AddLine(0, 0, x, y, Color.Gray);
            }
            // The x range is three times the y range, e.g. 500 cd gives -1500..1500 horizontally
            // and -500..500 vertically.
            _graphPlot.SetXAxis(-3 * maxCandela, 3 * maxCandela);
            _graphPlot.SetYAxis(-maxCandela, maxCandela);
        }
    }
}
