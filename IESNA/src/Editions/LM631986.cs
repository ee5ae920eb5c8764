/*
 * Turns tilt tables, the photometric data header and the candela grid into the text layout of the
 * 1986 edition, and holds the keyword list and tilt modes that edition allows. Each writer starts
 * a list of lines with one empty string and feeds values through LM63.AppendText. AppendText joins
 * values with spaces and opens a new line once the next value would not fit, so a written line
 * plus its newline stays within LineLength. Fractional values are formatted with the invariant
 * culture, so the file carries a period as decimal separator whatever the machine's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace IESNA.Editions
{
    public static class LM631986
    {
        #region Keyword

        public readonly static string[] ReservedKeywords = { "TEST", "TESTLAB", "ISSUEDATE", "MANUFAC", "LUMCAT", "LUMINAIRE", "LAMPCAT", "LAMP", "TESTDATE", "NEARFIELD", "BALLAST", "BALLASTCAT", "MAINTCAT", "DISTRIBUTION", "FLASHAREA", "COLORCONSTANT", "LAMPPOSITION", "SEARCH", "MORE", "OTHER" };

        /// <summary>
        /// Tilt modes offered for this edition; Tilt.EditionChanged copies this array into
        /// Tilt.TiltStatuses when the 1986 edition is chosen.
        /// </summary>
        public readonly static TiltStatus[] TiltStatus = { IESNA.TiltStatus.NONE, IESNA.TiltStatus.INCLUDE, IESNA.TiltStatus.FILE };

        /// <summary>
        /// Longest keyword line in characters, counting the line terminator, since SaveKeyword
        /// subtracts Environment.NewLine.Length from it.
        /// </summary>
        public readonly static int KeywordLength = 82;
        /// <summary>
        /// Longest line for tilt, header and candela output, terminator included; every writer
        /// passes LineLength minus the newline length, so with a two-character CRLF at most 130
        /// visible characters remain.
        /// </summary>
        public readonly static int LineLength = 132;

        /// <summary>
        /// Truncates rather than wraps: with a two-character newline, a 100-character keyword line
        /// keeps its first 80 characters and then gets the newline, giving exactly 82.
        /// </summary>
        public static string SaveKeyword(string value)
        {
            return LM63.CutString(KeywordLength - Environment.NewLine.Length, value) + Environment.NewLine;
        }

        public static string SaveTilt(Tilt tilt)
        {
            // The geometry and the count each take their own line ahead of the wrapped angle and
            // factor lists, the order Tilt.OpenInclude reads them back in.
            string r = "";
            r += LM63.CutString(LineLength - Environment.NewLine.Length, tilt.LampToLuminaireGeometry.ToString()) + Environment.NewLine;
            r += LM63.CutString(LineLength - Environment.NewLine.Length, tilt.NumberOfTiltAngles.ToString()) + Environment.NewLine;

            // Starts with one empty line so the first AppendText has a line to extend; the first
            // value goes in with an empty delimiter so the line does not begin with a space.
            List<string> lines = new List<string>() { "" };
            for (int i = 0; i < tilt.NumberOfTiltAngles; i++)
            {
                if (i == 0)
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, "", tilt.GetAngle(i).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, tilt.GetAngle(i).ToString(CultureInfo.InvariantCulture));
                }
            }

            // Factors begin on a fresh line after the angles. For angles 0, 45, 90 with factors 1,
            // 0.95, 0.9 the output is the geometry line, "3", "0 45 90" and "1 0.95 0.9".
            lines.Add("");
            for (int i = 0; i < tilt.NumberOfTiltAngles; i++)
            {
                if (i == 0)
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, "", tilt.GetFactor(i).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, tilt.GetFactor(i).ToString(CultureInfo.InvariantCulture));
                }
            }

            for (int i = 0; i < lines.Count; i++)
            {
                r += lines[i] + Environment.NewLine;
            }

            return r;
        }

        /// <summary>
        /// Packs the first ten header fields onto as few lines as fit, then starts a new line for
        /// the last three, so a header whose fields all fit yields two lines.
        /// </summary>
        public static string SaveDataHeader(DataHeader dataHeader)
        {
            List<string> lines = new List<string>() { "" };

            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, "", dataHeader.NumberOfLamps.ToString());
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.LumensPerLamp.ToString(CultureInfo.InvariantCulture));
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.Multiplier.ToString(CultureInfo.InvariantCulture));

            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.NumberOfVerticalAngles.ToString());
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.NumberOfHorizontalAngles.ToString());

            // Photometric type and unit are written as numeric codes: type C becomes 1, B 2 and A
            // 3; feet become 1 and meters 2.
            switch (dataHeader.PhotometricType)
            {
                case PhotometricType.C: LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, "1"); break;
                case PhotometricType.B: LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, "2"); break;
                case PhotometricType.A: LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, "3"); break;
            }

            switch (dataHeader.UnitType)
            {
                case UnitType.FEET: LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, "1"); break;
                case UnitType.METER: LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, "2"); break;
            }

            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.Width.ToString(CultureInfo.InvariantCulture));
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.Length.ToString(CultureInfo.InvariantCulture));
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.Height.ToString(CultureInfo.InvariantCulture));

            // Ballast factor, file generation info and input watts begin a second line, the first
            // value without a leading space.
            lines.Add("");
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, "", dataHeader.BallastFactor.ToString(CultureInfo.InvariantCulture));
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.FileGenerationInfo.ToString(CultureInfo.InvariantCulture));
            LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, dataHeader.InputWatts.ToString(CultureInfo.InvariantCulture));

            string result = "";
            for (int i = 0; i < lines.Count; i++)
            {
                result += lines[i] + Environment.NewLine;
            }

            return result;
        }

        /// <summary>
        /// Writes the vertical angles, then the horizontal angles, each list starting on a new line
        /// and wrapping as needed, then the candela grid.
        /// </summary>
        public static string SaveCandelaData(CandelaData candelaData)
        {

            List<string> lines = new List<string>() { "" };
            for (int i = 0; i < candelaData.NumberOfVerticalAngles; i++)
            {
                if (i == 0)
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, "", candelaData.GetVerticalAngle(i).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, candelaData.GetVerticalAngle(i).ToString(CultureInfo.InvariantCulture));
                }
            }

            lines.Add("");
            for (int i = 0; i < candelaData.NumberOfHorizontalAngles; i++)
            {
                if (i == 0)
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, "", candelaData.GetHorizontalAngle(i).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, candelaData.GetHorizontalAngle(i).ToString(CultureInfo.InvariantCulture));
                }
            }

            lines.Add("");
            // One block per horizontal angle, holding its candela values for every vertical angle
            // in order; the indexer takes the horizontal index first. With 2 horizontal and 3
            // vertical angles this gives two lines of three values each.
            for (int iH = 0; iH < candelaData.NumberOfHorizontalAngles; iH++)
            {
                for (int iV = 0; iV < candelaData.NumberOfVerticalAngles; iV++)
                {
                    if (iV == 0)
                    {
                        LM63.AppendText(LineLength - Environment.NewLine.Length, lines, "", candelaData[iH, iV].ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        LM63.AppendText(LineLength - Environment.NewLine.Length, lines, LM63.Delimiter, candelaData[iH, iV].ToString(CultureInfo.InvariantCulture));
                    }
                }
                // A new line is opened only between blocks, so no empty line is left after the
                // last block.
                if (iH != candelaData.NumberOfHorizontalAngles - 1)
                {
                    lines.Add("");
                }
            }

            string result = "";
            for (int i = 0; i < lines.Count; i++)
            {
                result += lines[i] + Environment.NewLine;
            }
            return result;
        }
        #endregion
    }



}
