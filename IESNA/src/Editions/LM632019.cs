/*
 * Writes this edition's sections with no length limits: each value list goes whole on one line,
 * separated by single spaces, and the data header is a single line. This class has no line-length
 * fields and does not use LM63's cutting or wrapping helpers. It reserves FILEGENINFO in addition
 * to the earlier keywords and lists only NONE and INCLUDE as tilt modes.
 */
using System.Globalization;

namespace IESNA.Editions;
public static class LM632019
{
    /// <summary>
    /// The earlier editions' keywords plus FILEGENINFO.
    /// </summary>
    public static readonly string[] ReservedKeywords = { "TEST", "TESTLAB", "ISSUEDATE", "MANUFAC", "LUMCAT", "LUMINAIRE", "LAMPCAT", "LAMP", "TESTDATE", "NEARFIELD", "BALLAST", "BALLASTCAT", "MAINTCAT", "DISTRIBUTION", "FLASHAREA", "COLORCONSTANT", "LAMPPOSITION", "FILEGENINFO", "SEARCH", "MORE", "OTHER" };
    /// <summary>
    /// FILE is not offered here.
    /// </summary>
    public static readonly TiltStatus[] TiltStatus = { IESNA.TiltStatus.NONE, IESNA.TiltStatus.INCLUDE };

    /// <summary>
    /// The keyword text is written unchanged and followed by NewLine.
    /// </summary>
    public static string SaveKeyword(string value)
    {
        return value + Environment.NewLine;
    }
    /// <summary>
    /// Same tilt order as the older editions: geometry, count, angles, factors. Each list is a
    /// single line with a space after every value except the last.
    /// </summary>
    public static string SaveTilt(Tilt tilt)
    {
        var buff = "";
        buff += tilt.LampToLuminaireGeometry.ToString() + Environment.NewLine;
        buff += tilt.NumberOfTiltAngles.ToString() + Environment.NewLine;
        for (int i = 0; i < tilt.NumberOfTiltAngles; i++)
        {
            buff += tilt.GetAngle(i).ToString(CultureInfo.InvariantCulture);
            if (tilt.NumberOfTiltAngles - 1 != i)
            {
                buff += " ";
            }
        }
        // The angles line is ended here, so zero tilt angles give two empty lines.
        buff += Environment.NewLine;
        for (int i = 0; i < tilt.NumberOfTiltAngles; i++)
        {
            buff += tilt.GetFactor(i).ToString(CultureInfo.InvariantCulture);
            if (tilt.NumberOfTiltAngles - 1 != i)
            {
                buff += " ";
            }
        }
        buff += Environment.NewLine;
        return buff;
    }

    /// <summary>
    /// All thirteen header values go on one line in the order of the sample below, each followed by
    /// a space except the last.
    /// </summary>
    public static string SaveDataHeader(DataHeader dataHeader)
    {
        // 11 12 13 14 15 2 1 0.0 0.0 0.0 1.00 0 0.00
        var buff = "";
        buff += dataHeader.NumberOfLamps.ToString() + " ";
        buff += dataHeader.LumensPerLamp.ToString(CultureInfo.InvariantCulture) + " ";
        buff += dataHeader.Multiplier.ToString(CultureInfo.InvariantCulture) + " ";
        buff += dataHeader.NumberOfVerticalAngles.ToString() + " ";
        buff += dataHeader.NumberOfHorizontalAngles.ToString() + " ";
        // Writes 1, 2 or 3 for C, B or A, each with its trailing space.
        switch (dataHeader.PhotometricType)
        {
            case PhotometricType.C:
                buff += "1 ";
                break;
            case PhotometricType.B:
                buff += "2 ";
                break;
            case PhotometricType.A:
                buff += "3 ";
                break;
        }
        switch (dataHeader.UnitType)
        {
            case UnitType.FEET:
                buff += "1 ";
                break;
            case UnitType.METER:
                buff += "2 ";
                break;
        }
        buff += dataHeader.Width.ToString(CultureInfo.InvariantCulture) + " ";
        buff += dataHeader.Length.ToString(CultureInfo.InvariantCulture) + " ";
        buff += dataHeader.Height.ToString(CultureInfo.InvariantCulture) + " ";
        buff += dataHeader.BallastFactor.ToString(CultureInfo.InvariantCulture) + " ";
        buff += dataHeader.FileGenerationInfo.ToString(CultureInfo.InvariantCulture) + " ";
        // Input watts closes the header line with NewLine in place of a space.
        buff += dataHeader.InputWatts.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
        return buff;
    }

    /// <summary>
    /// Writes the vertical-angle line, then the horizontal-angle line, then one line per horizontal
    /// angle holding that angle's candela values across all vertical angles.
    /// </summary>
    public static string SaveCandelaData(CandelaData candelaData)
    {
        var buff = "";
        for (int i = 0; i < candelaData.NumberOfVerticalAngles; i++)
        {
            buff += candelaData.GetVerticalAngle(i).ToString(CultureInfo.InvariantCulture);
            // NewLine is added only after the last value. An empty list therefore writes nothing,
            // not even a blank line, and the next list follows directly.
            if (candelaData.NumberOfVerticalAngles - 1 != i)
            {
                buff += " ";
            }
            else
            {
                buff += Environment.NewLine;
            }
        }
        for (int i = 0; i < candelaData.NumberOfHorizontalAngles; i++)
        {
            buff += candelaData.GetHorizontalAngle(i).ToString(CultureInfo.InvariantCulture);
            if (candelaData.NumberOfHorizontalAngles - 1 != i)
            {
                buff += " ";
            }
            else
            {
                buff += Environment.NewLine;
            }
        }
        for (int i = 0; i < candelaData.NumberOfHorizontalAngles; i++)
        {
            for (int j = 0; j < candelaData.NumberOfVerticalAngles; j++)
            {
                buff += candelaData[i, j].ToString(CultureInfo.InvariantCulture);
                // A row ends when j reaches the last vertical index. For 3 vertical angles a row
                // is c[i,0] c[i,1] c[i,2] followed by NewLine.
                if (candelaData.NumberOfVerticalAngles - 1 == j)
                {
                    buff += Environment.NewLine;
                }
                else
                {
                    buff += " ";
                }
            }
        }
        return buff;
    }
}
