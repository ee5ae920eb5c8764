using System.Globalization;
using DraroNia.Exceptions;
using DraroNia.Lighting;
using DraroNia.RayTrace;
using IESNA;
using WelsaDex;
using Xunit;

namespace Tests;

public class DraroNiaTests
{
    // downlight.ies: type C, one horizontal angle, no interpolation between the vertical steps
    // 0-30-60-90-180 degrees: 1000, 800, 400, 0 cd (nothing above the horizontal).
    static string DataPath(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);

    static LM63 OpenDownlight()
    {
        var ies = new LM63();
        ies.Open(DataPath("downlight.ies"));
        return ies;
    }

    static ColumnVector V(double x, double y, double z) => new([x, y, z]);

    // Snell's law in the x-y plane: a ray at angle a meets a surface whose normal is at angle phi;
    // returns the refracted ray's angle (ratio = n before / n after).
    static double Refract(double a, double phi, double ratio) => phi + Math.Asin(Math.Sin(a - phi) * ratio);

    [Fact]
    public void IlluminanceDistribution_FloorGridFollowsInverseSquareCosineLaw()
    {
        var ies = OpenDownlight();

        // As the illuminance dialog calls it: a 4 m x 4 m floor at 1 division per metre, the
        // luminaire 2 m up over the centre, facing down.
        Grid[]? grids = Lib.IlluminanceDistribution(4, 4, 4, 4, ies, V(2, 2, 2), V(0, 0, -1), V(0, 1, 0), CancellationToken.None);

        Assert.NotNull(grids);
        Assert.Equal(16, grids.Length);
        // Corner grid centred at (0.5, 0.5, 0): d^2 = 1.5^2 + 1.5^2 + 2^2 = 8.5, cos(theta) = 2 / d,
        // theta = 46.7 degrees, in the 30-60 step: E = 800 cos(theta) / d^2 = 64.56 lx.
        Assert.Equal(0.5, grids[0].Position[0], 12);
        Assert.Equal(0.5, grids[0].Position[1], 12);
        Assert.Equal(800 * (2 / Math.Sqrt(8.5)) / 8.5, grids[0].Illuminance, 9);

        // A cancelled calculation gives no grids.
        Assert.Null(Lib.IlluminanceDistribution(4, 4, 4, 4, ies, V(2, 2, 2), V(0, 0, -1), V(0, 1, 0), new CancellationToken(true)));
    }

    [Fact]
    public void Interreflection_SmallRoomAbsorbsExactlyTheDirectLight()
    {
        var ies = OpenDownlight();

        // 2 m x 2 m x 2.5 m room, every surface in 2 x 2 patches; floor 0.2, walls 0.5, ceiling 0.7.
        var room = Lib.Interreflection(ies, 2, 2, 2.5, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 0.2, 0.5, 0.5, 0.5, 0.5, 0.7);
        Grid[] all = [.. room.floor, .. room.leftwall, .. room.rightwall, .. room.backwall, .. room.frontwall, .. room.ceiling];
        double absorbed = all.Sum(g => (1 - g.Rho) * g.Phi);
        double ceilingTotal = room.ceiling.Sum(g => g.Phi);

        // The same patches lit straight from the luminaire, which Interreflection hangs 0.1 m
        // below the ceiling (this overwrites Phi with the direct light).
        double direct = Lib.DirectionFlux(ies, all, V(1, 1, 2.4)).Sum(g => g.Phi);

        // The ceiling gets no direct light (0 cd above the horizontal), only reflected light.
        Assert.Equal(0, room.ceiling.Sum(g => g.Phi));
        Assert.True(ceilingTotal > 0);
        // Every lumen that leaves the luminaire ends up absorbed somewhere: nothing is lost.
        Assert.True(direct > 0);
        Assert.Equal(direct, absorbed, direct * 1e-9);
    }

    [Fact]
    public void ViewFactor_FloorAndCeilingPatches2_5mApart()
    {
        // 1 m x 1 m patches laid out as Interreflection lays them: floor facing up, ceiling facing down.
        Grid floor = Lib.MakeGrids(1, 1, 1, 1, 0.2, V(1, 0, 0), V(0, 1, 0), V(0, 0, 1), V(0, 0, 0))[0];
        Grid ceiling = Lib.MakeGrids(1, 1, 1, 1, 0.7, V(1, 0, 0), V(0, -1, 0), V(0, 0, -1), V(0, 1, 2.5))[0];

        // Centres straight above each other: cos * cos / d^2 = 1 / 2.5^2.
        Assert.Equal(0.16, Lib.g(floor, ceiling), 12);
        Assert.Equal(0.16, Lib.g(ceiling, floor), 12);

        // A patch against itself has no direction between the points.
        Assert.Throws<LogicException>(() => Lib.g(floor, floor));
    }

    [Fact]
    public void Skew_BiconvexLensTracedSurfaceBySurface()
    {
        // Surface 1: R = 20, glass n = 1.5, 4 mm to surface 2: R = -20, then air.
        var seq = new Sequence();
        seq.FileLoad(DataPath("biconvex.csv"));

        var skew = new Skew(V(-10, 5, 0), V(1, 0, 0), seq);
        var rows = skew.Result.DefaultView;

        // Hand calculation in surface 1's frame (vertex at the origin, centre at x = 20):
        // the ray y = 5 meets it at x = 20 - sqrt(375), where the normal towards the centre is at
        // -asin(5 / 20) to the axis.
        double x1 = 20 - Math.Sqrt(375), y1 = 5;
        double a1 = Refract(0, -Math.Asin(0.25), 1 / 1.5);
        // Surface 2: vertex at x = 4, centre at x = 4 - 20 = -16, radius 20; the ray leaves the
        // sphere on its right-hand side, where the outward normal points along +x.
        double ux = Math.Cos(a1), uy = Math.Sin(a1);
        double wx = x1 + 16, wy = y1;
        double b = wx * ux + wy * uy;
        double s = -b + Math.Sqrt(b * b - (wx * wx + wy * wy - 400));
        double x2 = x1 + s * ux, y2 = y1 + s * uy;
        double a2 = Refract(a1, Math.Atan2(y2, x2 + 16), 1.5);

        Assert.Equal(2, rows.Count);
        double[][] expected = [[x1, y1, Math.Cos(a1), Math.Sin(a1)], [x2 - 4, y2, Math.Cos(a2), Math.Sin(a2)]];
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(Skew.Cause.Collision, (Skew.Cause)rows[i]["Cause"]);
            Assert.Equal(expected[i][0], (double)rows[i]["Tx"], 9);
            Assert.Equal(expected[i][1], (double)rows[i]["Ty"], 9);
            Assert.Equal(expected[i][2], (double)rows[i]["Qx"], 9);
            Assert.Equal(expected[i][3], (double)rows[i]["Qy"], 9);
        }

        // A ray above the first surface's radius misses it: one Failure row, no position or
        // direction, and the trace stops there.
        var missed = new Skew(V(-10, 25, 0), V(1, 0, 0), seq).Result.DefaultView;
        Assert.Single(missed);
        Assert.Equal(Skew.Cause.Failure, (Skew.Cause)missed[0]["Cause"]);
        Assert.Equal(DBNull.Value, missed[0]["Tx"]);
    }

    [Fact]
    public async Task Skew_AsphericSurfaceConvergesOntoTheSurface()
    {
        // asphere.csv: a '#' header line, then R = 20, n = 1.5, A (r^2 term) = 0.01.
        Lens lens = Assert.Single(Skew.LensLoad(DataPath("asphere.csv")));
        Assert.True(lens.IsAspherical);

        // Lens and sequence files keep dot decimals under a culture whose decimal separator is a comma.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(0.01, Skew.LensLoad(DataPath("asphere.csv"))[0].A);
            var seq = new Sequence();
            seq.FileLoad(DataPath("biconvex.csv"));
            Assert.Equal(1.5, seq.GetSequence()[0].Refractive);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // The surface x = 20 (1 - sqrt(1 - r^2 / 400)) + 0.01 r^2 passes (20 - sqrt(375) + 0.25, 5, 0).
        // A ray rising 1 in 2 is aimed at that point from 10 units to its left, on the axis.
        double px = 20 - Math.Sqrt(375) + 0.25;
        SkewReturn hit = Skew.Trace(V(px - 10, 0, 0), V(2, 1, 0) / Math.Sqrt(5), 0, 1, lens);

        Assert.Equal(Skew.Cause.Collision, hit.cause);
        Assert.Equal(px, hit.T![0], 9);
        Assert.Equal(5, hit.T[1], 9);
        Assert.Equal(0, hit.T[2], 9);
        // The slope there is dx/dr = 5 / sqrt(375) + 2 * 0.01 * 5, so the normal is at
        // atan(-slope) to the axis; refract the ray from air into n = 1.5.
        double a = Refract(Math.Atan2(1, 2), Math.Atan(-(5 / Math.Sqrt(375) + 0.1)), 1 / 1.5);
        Assert.Equal(Math.Cos(a), hit.Q![0], 8);
        Assert.Equal(Math.Sin(a), hit.Q[1], 8);
        Assert.Equal(0, hit.Q[2], 8);

        // A ray from the axis rising at 40 degrees crosses the base sphere but passes over the
        // asphere's rim (at r = 20 the ray is at x = 13.8, the surface at x = 24): a miss, not a hang.
        double t = 40 * Math.PI / 180;
        SkewReturn miss = await Task.Run(() => Skew.Trace(V(-10, 0, 0), V(Math.Cos(t), Math.Sin(t), 0), 0, 1, lens))
            .WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(Skew.Cause.Failure, miss.cause);
    }
}
