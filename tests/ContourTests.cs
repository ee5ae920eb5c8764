using SkiaSharp;
using WelsaDex.Geometry.Contour;
using WelsaDex.Geometry.Contour.Closing;
using WelsaDex.Geometry.Contour.Core;
using Xunit;

namespace Tests;

public class ContourTests
{
    // Samples at integer x = 0..nx-1, y = 0..ny-1 with value f(x, y).
    private static List<Point3D> Samples(int nx, int ny, Func<int, int, double> f)
    {
        var points = new List<Point3D>();
        for (int y = 0; y < ny; y++)
            for (int x = 0; x < nx; x++)
                points.Add(new Point3D(x, y, f(x, y)));
        return points;
    }

    // Fills all polygons of one height with the even-odd rule, each Curves being one polygon of
    // its Curve pieces joined in order, and checks that a point just inside each cell near each
    // sample lies inside exactly when that sample is at or above the height.
    private static void AssertRegion(List<Point3D> points, ClosingCurve region, double height)
    {
        using var path = new SKPath { FillType = SKPathFillType.EvenOdd };
        foreach (Curves polygon in region)
            path.AddPoly(polygon.SelectMany(curve => curve).ToArray(), true);

        double maxX = points.Max(p => p.X), maxY = points.Max(p => p.Y);
        foreach (var p in points)
            foreach (var (dx, dy) in new[] { (1, 1), (1, -1), (-1, 1), (-1, -1) })
            {
                float x = (float)(p.X + 0.02 * dx), y = (float)(p.Y + 0.02 * dy);
                if (x < 0 || y < 0 || x > maxX || y > maxY)
                    continue;
                Assert.True(path.Contains(x, y) == (p.Z >= height),
                    $"height {height}, sample ({p.X}, {p.Y}) = {p.Z}, probe ({x}, {y})");
            }
    }

    [Fact]
    public void PeakGivesOneClosedRegionPerHeight()
    {
        var points = Samples(5, 5, (x, y) => 10 - (x - 2) * (x - 2) - (y - 2) * (y - 2));
        double[] heights = { 7.5, 8.5 };

        var result = new TraceAlgorithm(points).GetClosingCurves(heights);

        Assert.Equal(2, result.Count);
        for (int i = 0; i < heights.Length; i++)
        {
            var polygon = Assert.Single(result[i]);
            Assert.Equal(PathStatus.ClosedCurve, Assert.Single(polygon).PathStatus);
            AssertRegion(points, result[i], heights[i]);
        }
    }

    [Fact]
    public void SlopingPlaneGivesOneRegionClosedAlongTheBorder()
    {
        // Rising towards +x, -x, +y and -y, so the border is walked to each corner.
        var planes = new Func<int, int, double>[] { (x, y) => x, (x, y) => 3 - x, (x, y) => y, (x, y) => 3 - y };
        foreach (var plane in planes)
        {
            var points = Samples(4, 4, plane);

            var result = new TraceAlgorithm(points).GetClosingCurves(new[] { 1.5 });

            var polygon = Assert.Single(Assert.Single(result));
            Assert.Contains(polygon, curve => curve.PathStatus == PathStatus.OpenCurve);
            Assert.Contains(polygon, curve => curve.PathStatus == PathStatus.Line);
            AssertRegion(points, result[0], 1.5);
        }
    }

    [Fact]
    public void RidgeJoinsTwoContoursAndValleyGivesTwoRegions()
    {
        var ridge = Samples(5, 3, (x, y) => 2 - Math.Abs(x - 2));
        var valley = Samples(5, 3, (x, y) => Math.Abs(x - 2));

        var ridgeRegion = Assert.Single(new TraceAlgorithm(ridge).GetClosingCurves(new[] { 0.5 }));
        var valleyRegion = Assert.Single(new TraceAlgorithm(valley).GetClosingCurves(new[] { 0.5 }));

        var polygon = Assert.Single(ridgeRegion);
        Assert.Equal(2, polygon.Count(curve => curve.PathStatus == PathStatus.OpenCurve));
        AssertRegion(ridge, ridgeRegion, 0.5);
        Assert.Equal(2, valleyRegion.Count);
        AssertRegion(valley, valleyRegion, 0.5);
    }

    [Fact]
    public void LevelAboveAllGivesNoneAndAtOrBelowAllGivesFullRectangle()
    {
        var points = Samples(5, 5, (x, y) => 10 - (x - 2) * (x - 2) - (y - 2) * (y - 2));
        // 2 is the lowest sample (the corners): at the height counts as inside.
        double[] heights = { 11, 0, 2 };

        var result = new TraceAlgorithm(points).GetClosingCurves(heights);

        Assert.Empty(result[0]);
        for (int i = 1; i < heights.Length; i++)
        {
            var rectangle = Assert.Single(Assert.Single(result[i]));
            Assert.Equal(PathStatus.Line, rectangle.PathStatus);
            Assert.Equal(4, rectangle.Count);
            AssertRegion(points, result[i], heights[i]);
        }
    }

    [Fact]
    public void PitGivesRegionWithHole()
    {
        // Inside the full rectangle, and inside a region closed along the border (a pit on a
        // slope, so open and closed curves meet in one height).
        var grids = new[]
        {
            Samples(5, 5, (x, y) => (x - 2) * (x - 2) + (y - 2) * (y - 2)),
            Samples(6, 5, (x, y) => x == 3 && y == 2 ? 0 : x),
        };
        foreach (var points in grids)
        {
            var region = Assert.Single(new TraceAlgorithm(points).GetClosingCurves(new[] { 1.5 }));

            Assert.Equal(2, region.Count);
            Assert.Single(region, polygon => polygon is [{ PathStatus: PathStatus.ClosedCurve }]);
            AssertRegion(points, region, 1.5);
        }
    }
}
