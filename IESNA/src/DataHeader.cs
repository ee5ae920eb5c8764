/*
 * Holds the numeric header fields of a photometric file as bindable properties and fills them from
 * text. OpenDataHeader takes lines off the front of the caller's list until it has at least 13
 * whitespace-separated tokens, so the same list can go to the next reader already past the header.
 * Tokens are mapped by position, and the two coded fields become enum values. Saving defers to a
 * serializer chosen by edition.
 */
using System.Globalization;
using IESNA.Helper;

namespace IESNA
{
    public class DataHeader
        : BindableBase
    {
        /// <summary>
        /// Each array lists every value of its enum, in declaration order.
        /// </summary>
        private PhotometricType[] _photometricTypes = (PhotometricType[])Enum.GetValues(typeof(PhotometricType));
        private UnitType[] _unitTypes = (UnitType[])Enum.GetValues(typeof(UnitType));

        public int NumberOfLamps
        {
            get => _numberOfLamps;

            set => SetProperty(ref _numberOfLamps, value);
        }
        private int _numberOfLamps;
        public double LumensPerLamp
        {
            get => _lumensPerLamp;

            set => SetProperty(ref _lumensPerLamp, value);
        }
        private double _lumensPerLamp;
        public double Multiplier
        {
            get => _multiplier;

            set => SetProperty(ref _multiplier, value);
        }
        private double _multiplier;
        public int NumberOfVerticalAngles
        {
            get => _numberOfVerticalAngles;

            set => SetProperty(ref _numberOfVerticalAngles, value);
        }
        private int _numberOfVerticalAngles;
        public int NumberOfHorizontalAngles
        {
            get => _numberOfHorizontalAngles;

            set => SetProperty(ref _numberOfHorizontalAngles, value);
        }
        private int _numberOfHorizontalAngles;
        public PhotometricType[] PhotometricTypes
        {
            get => _photometricTypes;

            set => SetProperty(ref _photometricTypes, value);
        }
        public PhotometricType PhotometricType
        {
            get => _photometricType;

            set => SetProperty(ref _photometricType, value);
        }
        private PhotometricType _photometricType;
        public UnitType[] UnitTypes
        {
            get => _unitTypes;

            set => SetProperty(ref _unitTypes, value);
        }
        public UnitType UnitType
        {
            get => _unitType;

            set => SetProperty(ref _unitType, value);
        }
        private UnitType _unitType;
        public double Width
        {
            get => _width;

            set => SetProperty(ref _width, value);
        }
        private double _width;
        public double Length
        {
            get => _length;

            set => SetProperty(ref _length, value);
        }
        private double _length;
        public double Height
        {
            get => _height;

            set => SetProperty(ref _height, value);
        }
        private double _height;
        public double BallastFactor
        {
            get => _ballastFactor;

            set => SetProperty(ref _ballastFactor, value);
        }
        private double _ballastFactor;
        public Aperture Aperture
        {
            get => _aperture;

            set => SetProperty(ref _aperture, value);
        }
        private Aperture _aperture;
        public double FutureUse
        {
            get => _futureUse;

            set => SetProperty(ref _futureUse, value);
        }
        private double _futureUse;
        public double FileGenerationInfo
        {
            get => _fileGenerationInfo;

            set => SetProperty(ref _fileGenerationInfo, value);
        }
        private double _fileGenerationInfo;
        public double BallastLampPhotometricFactor
        {
            get => _ballastLampPhotometricFactor;

            set => SetProperty(ref _ballastLampPhotometricFactor, value);
        }
        private double _ballastLampPhotometricFactor;
        public double InputWatts
        {
            get => _inputWatts;

            set => SetProperty(ref _inputWatts, value);
        }
        private double _inputWatts;


        /// <summary>
        /// Consumes lines from the front of the shared list until 13 or more tokens are collected;
        /// tokens past the thirteenth on the last consumed line are dropped with that line.
        /// Example: a 10-token line followed by a 3-token line are both removed and give exactly
        /// 13. If the list runs out first, lines[0] throws. Aperture, FutureUse and
        /// BallastLampPhotometricFactor are not assigned here and keep their earlier values.
        /// </summary>
        public void OpenDataHeader(List<string> lines)
        {
            var separator = " ";
            var data = new List<string>();
            while (data.Count < 13)
            {
                // Collapses double spaces before splitting; RemoveEmptyEntries also drops blanks
                // left by longer runs.
                var firstLine = lines[0].Replace("  ", " ").Split(separator, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in firstLine)
                {
                    data.Add(item);
                }
                lines.RemoveAt(0);
            }

            // Integer fields use int.Parse, so a token written with a decimal point, such as
            // "1.0", throws FormatException.
            NumberOfLamps = int.Parse(data[0]);
            LumensPerLamp = double.Parse(data[1], CultureInfo.InvariantCulture);
            Multiplier = double.Parse(data[2], CultureInfo.InvariantCulture);
            NumberOfVerticalAngles = int.Parse(data[3]);
            NumberOfHorizontalAngles = int.Parse(data[4]);
            // Codes 1, 2 and 3 map to types C, B and A. Any other code throws ArgumentException,
            // but the properties assigned above have already changed.
            var photometricType = int.Parse(data[5]);
            PhotometricType = photometricType switch
            {
                1 => PhotometricType.C,
                2 => PhotometricType.B,
                3 => PhotometricType.A,
                _ => throw new ArgumentException("bad photometric type."),
            };
            // Code 1 means feet and 2 means meters; anything else throws ArgumentException after
            // the earlier properties are set.
            var unitType = int.Parse(data[6]);
            UnitType = unitType switch
            {
                1 => UnitType.FEET,
                2 => UnitType.METER,
                _ => throw new ArgumentException("bad unit type."),
            };
            Width = double.Parse(data[7], CultureInfo.InvariantCulture);
            Length = double.Parse(data[8], CultureInfo.InvariantCulture);
            Height = double.Parse(data[9], CultureInfo.InvariantCulture);
            BallastFactor = double.Parse(data[10], CultureInfo.InvariantCulture);
            // Tokens 11 and 12 must be numeric, or double.Parse throws FormatException with the
            // header only partly filled.
            FileGenerationInfo = double.Parse(data[11], CultureInfo.InvariantCulture);
            InputWatts = double.Parse(data[12], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the chosen edition's text for this header, or an empty string for an edition
        /// outside the five cases.
        /// </summary>
        public string SaveDataHeader(Edition edition)
        {
            var str = "";

            switch (edition)
            {
                case Edition.LM632019:
                    str = Editions.LM632019.SaveDataHeader(this);
                    break;
                case Edition.LM632002:
                    str = Editions.LM632002.SaveDataHeader(this);
                    break;
                case Edition.LM631995:
                    str = Editions.LM631995.SaveDataHeader(this);
                    break;
                case Edition.LM631991:
                    str = Editions.LM631991.SaveDataHeader(this);
                    break;
                case Edition.LM631986:
                    str = Editions.LM631986.SaveDataHeader(this);
                    break;
            }

            return str;
        }
    }
}
