/*
 * Turns LM-63 sections into text for this edition and keeps every line within a fixed width that
 * includes the line terminator. Each Save method builds a list of line entries through
 * LM63.AppendText and starts with one empty entry. It adds another empty entry wherever the layout
 * needs a fresh line, then joins every entry with Environment.NewLine. Keyword lines use
 * KeywordLength as their limit, and every other line uses LineLength. The methods read only their
 * arguments and the static fields below.
 */
using System.Globalization;

namespace IESNA.Editions;
public static class LM631991
{
    /// <summary>
    /// Keywords this edition reserves. The list is the same as LM631995's and LM632002's, and
    /// LM632019 adds FILEGENINFO to it.
    /// </summary>
    public static readonly string[] ReservedKeywords = { "TEST", "TESTLAB", "ISSUEDATE", "MANUFAC", "LUMCAT", "LUMINAIRE", "LAMPCAT", "LAMP", "TESTDATE", "NEARFIELD", "BALLAST", "BALLASTCAT", "MAINTCAT", "DISTRIBUTION", "FLASHAREA", "COLORCONSTANT", "LAMPPOSITION", "SEARCH", "MORE", "OTHER" };
    /// <summary>
    /// Tilt modes allowed in this edition: NONE, INCLUDE and FILE.
    /// </summary>
    public static readonly TiltStatus[] TiltStatus = { IESNA.TiltStatus.NONE, IESNA.TiltStatus.INCLUDE, IESNA.TiltStatus.FILE };
    /// <summary>
    /// Keyword line limit, which counts the terminator. SaveKeyword passes 82 - 2 = 80 where
    /// NewLine is \r\n, or 81 where it is \n.
    /// </summary>
    public static readonly int KeywordLength = 82;
    /// <summary>
    /// Data line limit, which also counts the terminator. The width passed to the helpers is 130 or
    /// 131.
    /// </summary>
    public static readonly int LineLength = 132;
    /// <summary>
    /// Runs the keyword text through LM63.CutString with the keyword budget, then ends it with
    /// NewLine.
    /// </summary>
    public static string SaveKeyword(string value)
    {
        return LM63.CutString(KeywordLength - Environment.NewLine.Length, value) + Environment.NewLine;
    }
    /// <summary>
    /// Writes the tilt block in this order: the lamp-to-luminaire geometry on its own line, then
    /// the angle count on its own line, then the angles as a space-separated list, then the
    /// multiplying factors as a second list.
    /// </summary>
    public static string SaveTilt(Tilt tilt)
    {
        var buff = "";
        // Geometry and count are single values, so they go through CutString directly and skip the
        // wrapping list.
        buff += LM63.CutString(LineLength - Environment.NewLine.Length, tilt.LampToLuminaireGeometry.ToString()) + Environment.NewLine;
        buff += LM63.CutString(LineLength - Environment.NewLine.Length, tilt.NumberOfTiltAngles.ToString()) + Environment.NewLine;
        var result = new List<string> { "" };
        for (int i = 0; i < tilt.NumberOfTiltAngles; i++)
        {
            // The first value of a list gets an empty separator. Each later value is preceded by
            // one space.
            if (i == 0)
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, "", tilt.GetAngle(i).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", tilt.GetAngle(i).ToString(CultureInfo.InvariantCulture));
            }
        }
        // Opens a new entry so the factors never share a line with the last angle.
        result.Add("");
        for (int i = 0; i < tilt.NumberOfTiltAngles; i++)
        {
            if (i == 0)
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, "", tilt.GetFactor(i).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", tilt.GetFactor(i).ToString(CultureInfo.InvariantCulture));
            }
        }
        // Each entry becomes one output line. With zero tilt angles, two empty lines follow the
        // count.
        for (int i = 0; i < result.Count; i++)
        {
            buff += result[i] + Environment.NewLine;
        }
        return buff;
    }
    
    /// <summary>
    /// Writes two header lines. The first holds lamps, lumens per lamp, multiplier, vertical and
    /// horizontal angle counts, photometric type code, unit code, width, length and height. The
    /// second holds ballast factor, FileGenerationInfo and input watts.
    /// </summary>
    public static string SaveDataHeader(DataHeader dataHeader)
    {
        var result = new List<string> { "" };
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, "", dataHeader.NumberOfLamps.ToString());
        // Invariant culture keeps the decimal point a period on every locale, so 1000.5 is never
        // written as 1000,5.
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.LumensPerLamp.ToString(CultureInfo.InvariantCulture));
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.Multiplier.ToString(CultureInfo.InvariantCulture));
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.NumberOfVerticalAngles.ToString());
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.NumberOfHorizontalAngles.ToString());
        // Writes code 1 for C, 2 for B and 3 for A. A value outside these cases writes no code.
        switch (dataHeader.PhotometricType)
        {
            case PhotometricType.C:
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", "1");
                break;
            case PhotometricType.B:
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", "2");
                break;
            case PhotometricType.A:
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", "3");
                break;
        }
        // Writes code 1 for FEET and 2 for METER.
        switch (dataHeader.UnitType)
        {
            case UnitType.FEET:
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", "1");
                break;
            case UnitType.METER:
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", "2");
                break;
        }
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.Width.ToString(CultureInfo.InvariantCulture));
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.Length.ToString(CultureInfo.InvariantCulture));
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.Height.ToString(CultureInfo.InvariantCulture));
        // The ballast factor starts a new entry, so it begins the second header line.
        result.Add("");
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, "", dataHeader.BallastFactor.ToString(CultureInfo.InvariantCulture));
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.FileGenerationInfo.ToString(CultureInfo.InvariantCulture));
        LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", dataHeader.InputWatts.ToString(CultureInfo.InvariantCulture));
        var buff = "";
        for (int i = 0; i < result.Count; i++)
        {
            buff += result[i] + Environment.NewLine;
        }
        return buff;
    }
    
    /// <summary>
    /// Writes the vertical angles, then the horizontal angles, then one block of candela values per
    /// horizontal angle. Each block covers every vertical angle, because candelaData is indexed
    /// [horizontal, vertical].
    /// </summary>
    public static string SaveCandelaData(CandelaData candelaData)
    {
        var result = new List<string> { "" };
        string buff;
        for (int i = 0; i < candelaData.NumberOfVerticalAngles; i++)
        {
            if (i == 0)
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, "", candelaData.GetVerticalAngle(i).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", candelaData.GetVerticalAngle(i).ToString(CultureInfo.InvariantCulture));
            }
        }
        result.Add("");
        for (int i = 0; i < candelaData.NumberOfHorizontalAngles; i++)
        {
            if (i == 0)
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, "", candelaData.GetHorizontalAngle(i).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", candelaData.GetHorizontalAngle(i).ToString(CultureInfo.InvariantCulture));
            }
        }
        result.Add("");
        // Example with 2 horizontal and 3 vertical angles, where each list fits on one line: the
        // lines are v0 v1 v2, h0 h1, c00 c01 c02, c10 c11 c12.
        for (int i = 0; i < candelaData.NumberOfHorizontalAngles; i++)
        {
            for (int j = 0; j < candelaData.NumberOfVerticalAngles; j++)
            {
                if (j == 0)
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, result, "", candelaData[i, j].ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LM63.AppendText(LineLength - Environment.NewLine.Length, result, " ", candelaData[i, j].ToString(CultureInfo.InvariantCulture));
                }
            }
            // A new entry separates the blocks but none follows the last one, so no trailing empty
            // line is written. With zero horizontal angles, the entry added before this loop stays
            // empty and is written as a blank line.
            if (i != candelaData.NumberOfHorizontalAngles - 1)
            {
                result.Add("");
            }
        }
        buff = "";
        for (int i = 0; i < result.Count; i++)
        {
            buff += result[i] + Environment.NewLine;
        }

        return buff;
    }
}
