/*
 * Holds one photometric description in five parts (edition line, keywords, tilt, data header and
 * candela grid), reads and writes it as text, and looks up candela values from it. Open splits the
 * file into non-empty lines and passes the same list to each part in file order. Tilt.OpenTilt
 * removes every line before the tilt line, that line, and any inline tilt lines it parses, so the
 * edition and keyword readers must run before it and the header and candela readers see what
 * follows. Save writes the parts back in that order, formatted for the selected edition. Candela
 * folds a direction onto the measured range and reads the grid cell at or below it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IESNA.Editions;
using IESNA.Interfaces;

namespace IESNA
{
    /// <summary>
    ///     
    ///  The LM-63 standard defines the file format used to store luminaire photometric data
    ///  for use in lighting design software programs. 
    ///  Files that are formatted according to this specification are referred to as "IES files". 
    ///  The hallmark of a properly formatted IES data file is:
    ///  the first line of an IES file must start with the characters IESNA:LM-63- followed 
    ///  by the revision year (e.g., “02”, “95”, “91”, “86”).
    ///  
    ///  LM-63-19 contains:
    ///      Test Report Information                     Keywords
    ///          First line                              1(a-f)
    ///          Required Keywords                       1(g)
    ///          Optional Keywords                       2(a-f)         
    ///          Unified Data 
    ///              Required Keywords                   2(g)
    ///              Optional Keywods                    3(a-g)
    ///      Photometric Files                           TILT
    ///          Tilt Information                        4(a-f)
    ///          Photometric Data                        5(a-e)
    /// </summary>

    public class LM63 : Helper.BindableBase, ILM63
    {
        /// <summary>
        /// Splits on CRLF or LF, so text with either line ending breaks into the same lines.
        /// </summary>
        private readonly static string[] separator = { "\r\n", "\n" };
        
        /// <summary>
        /// Separator placed between values on a written line; the edition writers pass it to
        /// AppendText.
        /// </summary>
        public const string Delimiter = " ";

        /// <summary>
        /// Line 1 of every IES file (required)
        /// </summary>
        public EditionSection EditionSection { get; set; }

        /// <summary>
        ///  Test Report Information   Keywords
        /// </summary>
        public Keywords Keywords { get; set; }

        /// <summary>
        /// Photometric Files   TILT
        /// </summary>
        public Tilt Tilt { get; set; }

        public DataHeader DataHeader { get; set; }

        /// <summary>
        /// Candela Data
        /// </summary>
        public CandelaData CandelaData { get; set; }

        /// <summary>
        /// The parts are built before EditionSection, whose constructor takes the keyword and tilt
        /// EditionChanged handlers; the 2019 lists are then set directly so a new, empty
        /// description starts as a 2019 file.
        /// </summary>
        public LM63()
        {
            Keywords = new Keywords();
            Tilt = new Tilt();
            DataHeader = new DataHeader();
            CandelaData = new CandelaData();
            EditionSection = new EditionSection(Keywords.EditionChanged, Tilt.EditionChanged);
            EditionSection.SelectedEdition = Edition.LM632019;

            Keywords.ReservedKeywords = Editions.LM632019.ReservedKeywords;
            Tilt.TiltStatuses = Editions.LM632019.TiltStatus;
        }

        /// <summary>
        /// Only the first and last vertical angles are checked. For type C the list must start at 0
        /// or 90 and end at 90 or 180, so 0 to 90, 0 to 180 and 90 to 180 pass; for other types it
        /// must start at -90 or 0 and end at 90.
        /// </summary>
        public bool CheckVerticalAngle()
        {
            if (DataHeader.PhotometricType == PhotometricType.C)
            {
                if (CandelaData.GetVerticalAngle(0) == 0 || CandelaData.GetVerticalAngle(0) == 90)
                {
                    if (CandelaData.GetVerticalAngle(CandelaData.NumberOfVerticalAngles - 1) == 90 || CandelaData.GetVerticalAngle(CandelaData.NumberOfVerticalAngles - 1) == 180)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                if (CandelaData.GetVerticalAngle(0) == -90 || CandelaData.GetVerticalAngle(0) == 0)
                {
                    if (CandelaData.GetVerticalAngle(CandelaData.NumberOfVerticalAngles - 1) == 90)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// For type C the first horizontal angle must be 0 and the last 0, 90, 180 or 360, the same
        /// spans Candela folds onto.
        /// </summary>
        public bool CheckHorizontalAngle()
        {
            if (DataHeader.PhotometricType == PhotometricType.C)
            {
                if (CandelaData.GetHorizontalAngle(0) != 0)
                {
                    return false;
                }

                if (CandelaData.GetHorizontalAngle(CandelaData.NumberOfHorizontalAngles - 1) == 0
                    || CandelaData.GetHorizontalAngle(CandelaData.NumberOfHorizontalAngles - 1) == 90
                    || CandelaData.GetHorizontalAngle(CandelaData.NumberOfHorizontalAngles - 1) == 180
                    || CandelaData.GetHorizontalAngle(CandelaData.NumberOfHorizontalAngles - 1) == 360)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the stored value of the grid cell whose lower corner brackets the requested
        /// direction, without interpolation, multiplied by the tilt factor and
        /// DataHeader.Multiplier; a direction that falls outside the listed angles gives 0.
        /// </summary>
        public double Candela(double horizontalAngle, double verticalAngle, double tiltAngle)
        {
            double modH = 0;
            double modV = 0;
            double v = verticalAngle;

            if (DataHeader.PhotometricType == PhotometricType.C)
            {
                // A negative vertical angle points across the pole: its size is kept and 180 is
                // added to the horizontal angle, so (h 30, v -20) becomes (h 210, v 20).
                if (v < 0)
                {
                    v = -v;
                    modH = 180;
                }

                // Vertical folding depends on the last measured angle; with 0 every request maps
                // to the single angle 0.
                if (CandelaData.MaxVerticalAngle == 0)
                {
                    v = 0;
                }
                else if (CandelaData.MaxVerticalAngle == 90)
                {
                    // Exactly the maximum is kept, since Mod(90, 90) or Mod(180, 180) would turn
                    // it into 0 and select the wrong end of the list.
                    if (v == 90)
                    {
                        v = 90;
                    }
                    else
                    {
                        // Folds v into 0 to 90 by mirroring about each quarter turn: v 100 gives
                        // quotient 1 and Mod(-10, 90) = 80; v 45 gives quotient 0 and stays 45.
                        int quotient = (int)(v / 90);
                        if (quotient % 4 == 0)
                        {
                            v = Mod(v, 90);
                        }
                        else if (quotient % 4 == 1)
                        {
                            v = Mod(90 - v, 90);
                        }
                        else if (quotient % 4 == 2)
                        {
                            v = Mod(180 + v, 90);
                        }
                        else
                        {
                            v = Mod(v, 90);
                        }
                    }
                }
                else if (CandelaData.MaxVerticalAngle == 180)
                {
                    if (v == 180)
                    {
                        v = 180;
                    }
                    else
                    {
                        v = Mod(v, 180);
                    }
                }
                else
                {
                    throw new NotImplementedException();
                }
                // With only one horizontal angle every azimuth, including the 180 added for
                // negative v, collapses to 0.
                if (CandelaData.MaxHorizontalAngle == 0)
                {
                    modH = 0;
                }
                else if (CandelaData.MaxHorizontalAngle == 90)
                {
                    // Symmetric about 0 and 90: even quarter turns wrap, odd ones mirror. h 100
                    // gives floor 1, so 90 - 10 = 80; h 90 gives 90 - 0 = 90, the last angle.
                    if ((int)Math.Floor((horizontalAngle + modH) / 90) % 2 == 0)
                    {
                        modH = Mod(horizontalAngle + modH, 90);
                    }
                    else
                    {
                        modH = 90 - Mod(horizontalAngle + modH, 90);
                    }
                }
                else if (CandelaData.MaxHorizontalAngle == 180)
                {
                    // Mirrored about 180: h 200 has quotient 1 and becomes 180 - 20 = 160. For h
                    // -30 the quotient is -1, whose C# remainder -1 is not 0, so Mod gives 150 and
                    // the mirror gives 30.
                    int quotient = (int)Math.Floor((horizontalAngle + modH) / 180);

                    if (quotient % 2 == 0)
                    {
                        modH = Mod(horizontalAngle + modH, 180);
                    }
                    else
                    {
                        modH = Mod(horizontalAngle + modH, 180);
                        modH = 180 - modH;
                    }

                }
                else if (CandelaData.MaxHorizontalAngle == 360)
                {
                    // Full circle: Mod keeps the result from 0 up to but not including 360, so -30
                    // becomes 330.
                    modH = Mod(horizontalAngle + modH, 360);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
            else
            {
                throw new NotImplementedException();
            }

            // The top of the horizontal range has no upper neighbour for the bracket search, so it
            // maps to the last index directly; any other angle takes the interval with q0 <= modH
            // < q1, which expects ascending angles.
            int i = -1;
            if (CandelaData.MaxHorizontalAngle == 0 && modH == 0)
            {
                i = 0;
            }
            else if (CandelaData.MaxHorizontalAngle == 90 && modH == 90)
            {
                i = CandelaData.NumberOfHorizontalAngles - 1;
            }
            else if (CandelaData.MaxHorizontalAngle == 180 && modH == 180)
            {
                i = CandelaData.NumberOfHorizontalAngles - 1;
            }
            else if (modH == 360)
            {
                i = CandelaData.NumberOfHorizontalAngles - 1;
            }
            else
            {
                for (int q = 0; q < CandelaData.NumberOfHorizontalAngles - 1; q++)
                {
                    double q0 = CandelaData.GetHorizontalAngle(q);
                    double q1 = CandelaData.GetHorizontalAngle(q + 1);

                    if (q0 <= modH && modH < q1)
                    {
                        i = q;
                        break;
                    }
                }
            }

            // Vertical index is chosen the same way: 0 maps to the first index, the maximum to the
            // last, others to the interval holding v; if none holds it, j stays -1.
            int j = -1;
            if (v == 0)
            {
                j = 0;
            }
            else if (CandelaData.MaxVerticalAngle == v)
            {
                j = CandelaData.NumberOfVerticalAngles - 1;
            }
            else
            {
                for (int q = 0; q < CandelaData.NumberOfVerticalAngles - 1; q++)
                {
                    double q0 = CandelaData.GetVerticalAngle(q);
                    double q1 = CandelaData.GetVerticalAngle(q + 1);

                    if (q0 <= v && v < q1)
                    {
                        j = q;
                        break;
                    }
                }
            }


            if (i == -1 || j == -1)
            {
                // Outside the listed angles nothing was measured.
                return 0;
            }

            // Tilt lookup is step-wise: the factor of the interval holding tiltAngle, the last
            // factor for exactly the last angle, and 1 outside the table or with TILT=NONE. With
            // angles 0, 45, 90 and factors 1, 0.95, 0.9, tiltAngle 60 gives 0.95.
            double tilt = 1;
            if (Tilt.SelectedTiltStatus != TiltStatus.NONE)
            {
                for (int q = 0; q < Tilt.NumberOfTiltAngles - 1; q++)
                {
                    if (Tilt.GetAngle(q) <= tiltAngle && tiltAngle < Tilt.GetAngle(q + 1))
                    {
                        tilt = Tilt.GetFactor(q);
                    }
                }
                if (tiltAngle == Tilt.GetAngle(Tilt.NumberOfTiltAngles - 1))
                {
                    tilt = Tilt.GetFactor(Tilt.NumberOfTiltAngles - 1);
                }
            }

            return CandelaData[i, j] * tilt * DataHeader.Multiplier;
        }

        #region Store

        /// <summary>
        /// The file is read as UTF-8. CandelaData is sized from the counts the header has just
        /// read, so the header must be loaded before it.
        /// </summary>
        public void Open(string infile)
        {
            var fileText = System.IO.File.ReadAllText(infile, Encoding.GetEncoding("UTF-8"));
            var text = Preprocess(fileText);

            //Test Report Information
            EditionSection.OpenEdition(text);
            Keywords.OpenKeywords(text);

            //Photometric Files
            Tilt.OpenTilt(text, infile);
            DataHeader.OpenDataHeader(text);
            CandelaData?.OpenCandelaData(text, DataHeader.NumberOfVerticalAngles, DataHeader.NumberOfHorizontalAngles);
        }
        /// <summary>
        /// tiltPath is used only when the tilt mode is FILE, where the tilt table is written there
        /// as a separate file next to the TILT= line.
        /// </summary>
        public void Save(string outfile, string tiltPath)
        {
            using (System.IO.StreamWriter sw = new(outfile))
            {
                sw.Write(EditionSection.SaveEdition());
                sw.Write(Keywords.SaveKeywords(EditionSection.SelectedEdition));
                sw.Write(Tilt.SaveTilt(EditionSection.SelectedEdition, tiltPath));
                sw.Write(DataHeader.SaveDataHeader(EditionSection.SelectedEdition));
                sw.Write(CandelaData.SaveCandelaData(EditionSection.SelectedEdition));
                sw.Close();
            }
        }
        #endregion

        /// <summary>
        /// Split text into List of segments represented by strings
        /// </summary>
        public static List<string> Preprocess(string text)
        {
            var result = new List<string>();
            // Blank lines are dropped here, so section readers never see empty entries; a lone
            // carriage return is not a separator and stays in the text.
            var lines = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                result.Add(line);
            }
            return result;
        }

        #region Print
        /// <summary>
        /// Truncates to lineLength characters; a value that is not longer is returned as is.
        /// </summary>
        public static string CutString(int lineLength, string value)
        {
            string result;
            if (value.Length > lineLength)
            {
                result = value.Substring(0, lineLength);
            }
            else
            {
                result = value;
            }
            return result;
        }
        /// <summary>
        /// Adds value to the last line only when delimiter and value leave room; the test is
        /// strict, so an appended line stays shorter than lineLength. Otherwise it opens a new line
        /// without the delimiter, cutting the value to lineLength. With lineLength 130, a last line
        /// of 125 and value "12.5": 130 - (1 + 125) = 4 is not greater than 4, so "12.5" starts a
        /// new line.
        /// </summary>
        public static void AppendText(int lineLength, List<string> listString, string delimiter, string value)
        {
            if (lineLength - (delimiter.Length + listString[^1].Length) > value.Length)
            {
                listString[^1] += delimiter + value;
            }
            else
            {
                listString.Add(CutString(lineLength, value));
            }
        }
        #endregion

        /// <summary>
        /// Floored modulo: the result takes the sign of y, unlike the % operator, so Mod(-10, 90)
        /// is 80 while -10 % 90 is -10.
        /// </summary>
        public static double Mod(double x, double y)
        {
            return x - (Math.Floor(x / y) * y);
        }
    }
}
