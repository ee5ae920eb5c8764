/*
 * Tests the LM63 reader and writer with a sample downlight file: opening it, saving it in each
 * edition and opening the result, editing its candela table, tilt rows and keywords, looking up
 * candela at angles, and checking angles. Describe flattens a whole file into one string built
 * from the Keywords, TiltRows and Table helpers, so a round trip is a single string comparison.
 * Each test gets its own temporary folder for saved files. Dispose deletes that folder and puts
 * back the current folder, which one test changes so it can open files by bare name.
 */
using System.Data;
using System.Globalization;
using IESNA;
using IESNA.Exceptions;
using Xunit;

namespace Tests;

// A test opens an IES file by bare name from the process's current folder, which it changes,
// so these tests do not run alongside the other test classes.
[CollectionDefinition(nameof(IESNATests), DisableParallelization = true)]
public class IESNATestsCollection { }

/// <summary>
/// The collection name here must match the one given in the CollectionDefinition above.
/// </summary>
[Collection(nameof(IESNATests))]
public class IESNATests : IDisposable
{
    // LM-63-2002, type C, multiplier 2, tilt factors 1 / 0.5 / 0.25 at 0 / 45 / 90 degrees,
    // vertical angles 0 30 60 90, horizontal angles 0 45 90 (quadrant symmetric).
    private static readonly string DataFile = Path.Combine(AppContext.BaseDirectory, "Data", "IESNA", "downlight.ies");

    /// <summary>
    /// The sample's table as Table renders it: vertical angles, horizontal angles, then one row per
    /// horizontal angle. These are the stored values, before the multiplier 2 is applied.
    /// </summary>
    private const string OpenedTable = """
        V 0 30 60 90
        H 0 45 90
        500 400 300 10
        510 410 310 20
        520 420 320 30
        """;

    /// <summary>
    /// A random name keeps separate test instances from writing into the same folder.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "iesna-" + Path.GetRandomFileName());
    /// <summary>
    /// Captured when the test is constructed, before any test changes the current folder.
    /// </summary>
    private readonly string _currentDirectory = Environment.CurrentDirectory;

    public IESNATests() => Directory.CreateDirectory(_dir);

    public void Dispose()
    {
        Environment.CurrentDirectory = _currentDirectory;
        // The recursive delete also removes the .ies and .tlt files the test saved.
        Directory.Delete(_dir, true);
    }

    private static LM63 Open(string path)
    {
        var lm63 = new LM63();
        lm63.Open(path);
        return lm63;
    }

    /// <summary>
    /// Rows come out in table order, so keywords added later appear at the end, as the keyword test
    /// expects.
    /// </summary>
    private static string Keywords(LM63 lm63) =>
        string.Join(" ", lm63.Keywords.DataTable.Rows.Cast<DataRow>().Select(r => $"[{r["keyword"]}]{r["value"]}"));

    /// <summary>
    /// For the sample this gives "1: 0/1 45/0.5 90/0.25": the geometry, then an angle/factor pair
    /// for each tilt row.
    /// </summary>
    private static string TiltRows(Tilt tilt) =>
        $"{tilt.LampToLuminaireGeometry}:" + string.Concat(Enumerable.Range(0, tilt.NumberOfTiltAngles).Select(i => $" {tilt.GetAngle(i)}/{tilt.GetFactor(i)}"));

    /// <summary>
    /// The indexer c[i, j] takes the horizontal index first, so each output row is one horizontal
    /// angle across all vertical angles.
    /// </summary>
    private static string Table(CandelaData c) => string.Join("\n",
        new[]
        {
            "V" + string.Concat(Enumerable.Range(0, c.NumberOfVerticalAngles).Select(j => $" {c.GetVerticalAngle(j)}")),
            "H" + string.Concat(Enumerable.Range(0, c.NumberOfHorizontalAngles).Select(i => $" {c.GetHorizontalAngle(i)}")),
        }.Concat(Enumerable.Range(0, c.NumberOfHorizontalAngles).Select(i =>
            string.Join(" ", Enumerable.Range(0, c.NumberOfVerticalAngles).Select(j => c[i, j])))));

    // Edition, keywords, tilt, the 13 header numbers, angles and candela values.
    private static string Describe(LM63 lm63)
    {
        var h = lm63.DataHeader;
        return string.Join("\n",
            lm63.EditionSection.SelectedEdition,
            Keywords(lm63),
            $"{lm63.Tilt.SelectedTiltStatus} {TiltRows(lm63.Tilt)}",
            $"{h.NumberOfLamps} {h.LumensPerLamp} {h.Multiplier} {h.NumberOfVerticalAngles} {h.NumberOfHorizontalAngles} {h.PhotometricType} {h.UnitType} "
                + $"{h.Width} {h.Length} {h.Height} {h.BallastFactor} {h.FileGenerationInfo} {h.InputWatts}",
            Table(lm63.CandelaData));
    }

    [Fact]
    public void OpenReadsEditionKeywordsTiltHeaderAnglesAndCandela()
    {
        Assert.Equal($"""
            LM632002
            [TEST]T-0042 [MANUFAC]Sample Works [LUMINAIRE]Recessed downlight [MORE]two lamps
            INCLUDE 1: 0/1 45/0.5 90/0.25
            2 1000 2 4 3 C METER 0.1 0.2 0.05 0.95 1.1 36.5
            {OpenedTable}
            """, Describe(Open(DataFile)));
    }

    // The 12th header number (FileGenerationInfo), the input watts after it and, for 1986 too,
    // the keywords come back in every edition.
    [Fact]
    public void SavedInEachEditionReopensTheSame()
    {
        var lm63 = Open(DataFile);
        foreach (var edition in lm63.EditionSection.Editions)
        {
            // Describe(lm63) includes the selected edition, so the reopened file must report the
            // same edition it was saved in.
            lm63.EditionSection.SelectedEdition = edition;
            var path = Path.Combine(_dir, $"{edition}.ies");
            lm63.Save(path, null!);

            Assert.Equal(Describe(lm63), Describe(Open(path)));
        }
    }

    // Dot decimals are read and written the same under a culture whose decimal separator is a comma.
    [Fact]
    public void OpenAndSaveUseDotDecimalsUnderACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // Restoring the culture in finally keeps de-DE from reaching later tests on this thread.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var lm63 = Open(DataFile);
            Assert.Equal((0.1, 0.95, 36.5, 0.5), (lm63.DataHeader.Width, lm63.DataHeader.BallastFactor, lm63.DataHeader.InputWatts, lm63.Tilt.GetFactor(1)));
            // A fractional value at horizontal 0, vertical 30: a comma-decimal writer would put
            // "450,5" in the file and the next assert would fail.
            lm63.CandelaData.Candela[0][1] = 450.5;
            foreach (var edition in lm63.EditionSection.Editions)
            {
                lm63.EditionSection.SelectedEdition = edition;
                var path = Path.Combine(_dir, $"{edition}.ies");
                lm63.Save(path, null!);

                Assert.Contains("450.5", File.ReadAllText(path));
                Assert.Equal(Describe(lm63), Describe(Open(path)));
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void CandelaAtAnglesMirrorsTheMissingQuadrants()
    {
        var lm63 = Open(DataFile);
        // 410 is the value at horizontal 45, vertical 30, times multiplier 2. Tilt angle 0 has
        // factor 1.
        Assert.Equal(2 * 410, lm63.Candela(45, 30, 0));
        // At tilt angle 45 the factor 0.5 applies.
        Assert.Equal(2 * 410 * 0.5, lm63.Candela(45, 30, 45));

        // Last horizontal angle 90: 90 is its own column and 100 mirrors 80 (in the 45 bin).
        Assert.Equal(2 * 420, lm63.Candela(90, 30, 0));
        Assert.Equal(2 * 410, lm63.Candela(100, 30, 0));

        // Last horizontal angle 180: a negative vertical angle looks across to h + 180.
        lm63.CandelaData.AddHorizontalAngle(180);
        // Index 3 is the new horizontal 180 row and index 2 is vertical 60. The added row starts
        // as zeros, as the table test shows.
        lm63.CandelaData.Candela[3][2] = 330.0;
        // Vertical -60 at horizontal 0 reads horizontal 180 at vertical 60: 2 × 330.
        Assert.Equal(2 * 330, lm63.Candela(0, -60, 0));

        // Below the first listed vertical angle nothing was measured.
        lm63.CandelaData.RemoveAtVerticalAngle(0);
        // Once 0 is removed, the first listed vertical angle is 30.
        Assert.Equal(0, lm63.Candela(0, 10, 0));
    }

    [Fact]
    public void CandelaTableRowsAndColumnsAddAndRemove()
    {
        var candelaData = Open(DataFile).CandelaData;
        // 22.5 goes into its sorted place at index 1 with a row of zeros.
        candelaData.AddHorizontalAngle(22.5);
        // 75 goes between 60 and 90 with a column of zeros.
        candelaData.AddVerticalAngle(75);
        // 30 is already listed, so adding it again changes nothing.
        candelaData.AddVerticalAngle(30);
        Assert.Equal("""
            V 0 30 60 75 90
            H 0 22.5 45 90
            500 400 300 0 10
            0 0 0 0 0
            510 410 310 0 20
            520 420 320 0 30
            """, Table(candelaData));

        // These are the indexes of the added 22.5 and 75; removing them gives back the opened
        // table.
        candelaData.RemoveAtHorizontalAngle(1);
        candelaData.RemoveAtVerticalAngle(3);
        Assert.Equal(OpenedTable, Table(candelaData));
    }

    [Fact]
    public void TiltRowsSavedToTltFileAndOpenedAgain()
    {
        var lm63 = Open(DataFile);
        lm63.Tilt.Add(135, 0.125);
        // AnglesView[1] is the 45 row, and its underlying DataRow is the one removed.
        lm63.Tilt.Remove(lm63.Tilt.AnglesView[1].Row);
        Assert.Equal("1: 0/1 90/0.25 135/0.125", TiltRows(lm63.Tilt));

        var tlt = Path.Combine(_dir, "rows.tlt");
        // Only the tilt rows go into this file, and they are opened into a fresh LM63.
        lm63.Tilt.Save(lm63.EditionSection.SelectedEdition, tlt);
        var other = new LM63();
        other.Tilt.Open(tlt);
        Assert.Equal(TiltRows(lm63.Tilt), TiltRows(other.Tilt));

        // TILT=<file>: saved with its .tlt beside it, then opened by bare name from that folder.
        lm63.Tilt.SelectedTiltStatus = TiltStatus.FILE;
        lm63.Tilt.FilePath = "lamp.tlt";
        // The .tlt is written to the second path, while FilePath keeps the bare name that goes
        // into the .ies.
        lm63.Save(Path.Combine(_dir, "lamp.ies"), Path.Combine(_dir, "lamp.tlt"));
        // Bare names resolve against the current folder, which Dispose puts back.
        Environment.CurrentDirectory = _dir;
        var reopened = Open("lamp.ies");
        Assert.Equal(TiltStatus.FILE, reopened.Tilt.SelectedTiltStatus);
        Assert.Equal("lamp.tlt", reopened.Tilt.FilePath);
        Assert.Equal(TiltRows(lm63.Tilt), TiltRows(reopened.Tilt));
    }

    [Fact]
    public void KeywordsAreEditedAndLongerThan18CharactersRefused()
    {
        var lm63 = Open(DataFile);
        lm63.Keywords.Add("_", string.Empty);
        // Row 0 is the [TEST] keyword from the sample.
        lm63.Keywords.DataTable.Rows.RemoveAt(0);
        // Exactly 18 characters is still accepted.
        lm63.Keywords.Add(new string('K', 18), "limit");
        var path = Path.Combine(_dir, "keywords.ies");
        lm63.Save(path, null!);
        Assert.Equal("[MANUFAC]Sample Works [LUMINAIRE]Recessed downlight [MORE]two lamps [_] [KKKKKKKKKKKKKKKKKK]limit",
            Keywords(Open(path)));

        lm63.Keywords.Add(new string('K', 19), string.Empty);
        // Add accepted the 19-character keyword; the length check only fails on Save.
        Assert.Throws<KeywordLengthTooLongException>(() => lm63.Save(path, null!));
    }

    [Fact]
    public void AngleChecksFollowThePhotometricType()
    {
        var lm63 = Open(DataFile);
        Assert.True(lm63.CheckVerticalAngle());
        Assert.True(lm63.CheckHorizontalAngle());

        // Type C may end at vertical 180, type B only at 90.
        lm63.CandelaData.AddVerticalAngle(180);
        Assert.True(lm63.CheckVerticalAngle());
        lm63.DataHeader.PhotometricType = PhotometricType.B;
        // With the same table, type B fails once the last vertical angle is 180.
        Assert.False(lm63.CheckVerticalAngle());

        lm63.DataHeader.PhotometricType = PhotometricType.C;
        lm63.CandelaData.RemoveAtVerticalAngle(0);
        // The first vertical angle is now 30 rather than 0, and the type C check fails.
        Assert.False(lm63.CheckVerticalAngle());
        lm63.CandelaData.AddHorizontalAngle(120);
        // Horizontal angles 0 45 90 120 fail the check.
        Assert.False(lm63.CheckHorizontalAngle());
    }

    [Fact]
    public void FileWithoutIesHeaderLineIsRejected()
    {
        var path = Path.Combine(_dir, "notes.txt");
        // The edition string appears only inside a sentence on the second line, not as a header
        // line of its own.
        File.WriteAllText(path, "Lamp notes\nIESNA:LM-63-2002 named inside a sentence\n");
        Assert.Throws<NotIESNAFileException>(() => new LM63().Open(path));
    }
}
