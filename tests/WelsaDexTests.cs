/*
 * Runs the WelsaDex library through xUnit facts, each comparing a result with a value worked out
 * by hand or by a second route through the library. The two Near overloads compare doubles and
 * whole matrices within a tolerance. Points turns a flat list of coordinates into Data2D points
 * for the interpolation, integration and hull tests. The class holds no fields, so each fact
 * builds its own inputs. Only the prime fact touches the file system, through a temporary file
 * that it deletes in a finally block.
 */
using System.Numerics;
using WelsaDex;
using WelsaDex.Algorithms;
using WelsaDex.Calculus;
using WelsaDex.Exceptions;
using WelsaDex.Geometry;
using WelsaDex.Geometry.PlaneSweep;
using WelsaDex.IntegralTransform;
using WelsaDex.Interpolation;
using WelsaDex.NonlinearEqu;
using WelsaDex.Optimization;
using Xunit;

namespace Tests;

public class WelsaDexTests
{
    /// <summary>
    /// Passes when the absolute difference is at most tolerance, so a tolerance of zero demands
    /// exact equality and a NaN on either side always fails; the message carries both values so a
    /// failure shows how far off the result was.
    /// </summary>
    private static void Near(double expected, double actual, double tolerance = 1e-9)
    {
        Assert.True(Math.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");
    }

    /// <summary>
    /// Checks the shape first so that a result of the wrong size fails as a size mismatch rather
    /// than as an index error on expected inside the loops; it then compares every entry with the
    /// scalar overload.
    /// </summary>
    private static void Near(double[,] expected, Matrix actual, double tolerance = 1e-9)
    {
        Assert.Equal(expected.GetLength(0), actual.RowSize);
        Assert.Equal(expected.GetLength(1), actual.ColumnSize);
        for (var i = 0; i < actual.RowSize; i++)
            for (var j = 0; j < actual.ColumnSize; j++)
                Near(expected[i, j], actual[i, j], tolerance);
    }

    /// <summary>
    /// Reads the arguments as x, y pairs: Points(0, 1, 1, 3) gives (0, 1) and (1, 3). Integer
    /// division sizes the array, so an odd count drops the last value.
    /// </summary>
    private static Data2D[] Points(params double[] xy)
    {
        var points = new Data2D[xy.Length / 2];
        for (var i = 0; i < points.Length; i++) points[i] = new Data2D(xy[2 * i], xy[2 * i + 1]);
        return points;
    }

    [Fact]
    public void MatricesAndVectors()
    {
        var a = new Matrix(new double[,] { { 1, 2 }, { 3, 4 } });
        var swap = new Matrix(new double[,] { { 0, 1 }, { 1, 0 } });
        // Right-multiplying by the swap matrix exchanges the columns of a.
        Assert.True(a * swap == new Matrix(new double[,] { { 2, 1 }, { 4, 3 } }));
        Assert.True(a.Transpose() == new Matrix(new double[,] { { 1, 3 }, { 2, 4 } }));
        Assert.True(2 * a - a == a);

        // Matrix * ColumnVector is the n x 1 matrix A v.
        var av = a * new ColumnVector(new double[] { 1, -1 });
        Assert.Equal(1, av.ColumnSize);
        Assert.True(av.GetColumn(0) == new ColumnVector(new double[] { -1, -1 }));

        var x = new ColumnVector(new double[] { 1, 2, 3 });
        var y = new ColumnVector(new double[] { 4, 5, 6 });
        Assert.Equal(32, ColumnVector.Inner(x, y));
        // Outer here is the cross product: (2*6 - 3*5, 3*4 - 1*6, 1*5 - 2*4) = (-3, 6, -3); Inner
        // above is 4 + 10 + 18 = 32.
        Assert.True(ColumnVector.Outer(x, y) == new ColumnVector(new double[] { -3, 6, -3 }));
        Assert.Equal(5, RowVector.Norm(new RowVector(new double[] { 3, 4 })));

        var c = new ComplexMatrix(new Complex[,] { { 1, Complex.ImaginaryOne }, { 0, 2 } });
        // Row one gives 1*1 + i*i = 0 and row two gives 2*i, so the single column is (0, 2i).
        var cv = (c * new ComplexColumnVector(new Complex[] { 1, Complex.ImaginaryOne })).GetColumn(0);
        Assert.Equal(Complex.Zero, cv[0]);
        Assert.Equal(new Complex(0, 2), cv[1]);

        // Equal values must hash alike, so a copy is found in a hash set.
        Assert.Contains(new Matrix(new double[,] { { 1, 2 } }), new HashSet<Matrix> { new Matrix(new double[,] { { 1, 2 } }) });
        Assert.Contains(new ComplexMatrix(new Complex[,] { { 1, Complex.ImaginaryOne } }), new HashSet<ComplexMatrix> { new ComplexMatrix(new Complex[,] { { 1, Complex.ImaginaryOne } }) });
        Assert.Contains(new ComplexColumnVector(new Complex[] { 1, 2 }), new HashSet<ComplexColumnVector> { new ComplexColumnVector(new Complex[] { 1, 2 }) });
    }

    [Fact]
    public void DeterminantInverseAndLinearSolve()
    {
        // Needs row and column pivoting: expanding along the first row gives 0 - 2*1 + 1*(-3) = -5.
        Near(-5, new Matrix(new double[,] { { 0, 2, 1 }, { 1, 1, 0 }, { 3, 0, 1 } }).Determinant());
        // The second row is twice the first, so the determinant must come out as exactly 0, since
        // Assert.Equal allows no tolerance.
        Assert.Equal(0, new Matrix(new double[,] { { 1, 2 }, { 2, 4 } }).Determinant());

        var a = new Matrix(new double[,] { { 2, 1, 1 }, { 1, 3, 2 }, { 1, 0, 0 } });
        // The expected matrix is the adjugate, with cofactor C_ij stored at (j, i): C11 = 0, C12 =
        // 2 and C13 = -3 fill the first column.
        Near(new double[,] { { 0, 0, -1 }, { 2, -1, -3 }, { -3, 1, 5 } }, MatLib.CofactorMatrix(a));
        // Expanding along the third row gives det a = 1 * (1*2 - 1*3) = -1, so the inverse is the
        // adjugate above negated.
        Near(new double[,] { { 0, 0, 1 }, { -2, 1, 3 }, { 3, -1, -5 } }, a.Inverse());

        // 2x + y - z = 8, -3x - y + 2z = -11, -2x + y + 2z = -3  =>  (2, 3, -1)
        var m = new Matrix(new double[,] { { 2, 1, -1 }, { -3, -1, 2 }, { -2, 1, 2 } });
        var b = new Matrix(new double[,] { { 8 }, { -11 }, { -3 } });
        // Elimination must run first so that back substitution sees the reduced system; both calls
        // take m and b by ref, and the solution is read from b afterwards.
        MatLib.GaussianElimination(ref m, ref b);
        MatLib.BackwardSubstitution(ref m, ref b);
        Near(new double[,] { { 2 }, { 3 }, { -1 } }, b);
    }

    [Fact]
    public void CroutGramSchmidtHouseholderAndQR()
    {
        var lu = MatLib.Crout(new Matrix(new double[,] { { 2, 4, 2 }, { 1, 5, 3 }, { 4, 2, 1 } }));
        // Crout keeps the pivots on L's diagonal and ones on U's: L's first column is the original
        // first column, and U's first row is the first row divided by 2, giving (1, 2, 1).
        Near(new double[,] { { 2, 0, 0 }, { 1, 3, 0 }, { 4, -6, 1 } }, lu.L);
        Near(new double[,] { { 1, 2, 1 }, { 0, 1, 2.0 / 3 }, { 0, 0, 1 } }, lu.U);

        var gs = MatLib.GramSchmidt(new[] { new ColumnVector(new double[] { 3, 4 }), new ColumnVector(new double[] { 1, 0 }) });
        // (3, 4) normalises to (0.6, 0.8); (1, 0) minus its projection 0.6 * (0.6, 0.8) leaves
        // (0.64, -0.48), of length 0.8, which gives (0.8, -0.6). R holds 5, the projection 0.6 and
        // the residual length 0.8.
        Near(new double[,] { { 0.6, 0.8 }, { 0.8, -0.6 } }, gs.Q);
        Near(new double[,] { { 5, 0.6 }, { 0, 0.8 } }, gs.R);

        // Reflects the part below the first entry of (1, 3, 4) onto (-5, 0).
        var h = MatLib.Householder(1, new ColumnVector(new double[] { 1, 3, 4 }));
        // With v = (3, 4) - (-5, 0) = (8, 4), I - 2vv^T/80 gives the lower block [[-0.6, -0.8],
        // [-0.8, 0.6]], and the first row and column stay as in the identity.
        Near(new double[,] { { 1, 0, 0 }, { 0, -0.6, -0.8 }, { 0, -0.8, 0.6 } }, h);

        var qr = MatLib.QRDecomposition(new Matrix(new double[,] { { 3, 1 }, { 4, 2 } }), true);
        // For the columns (3, 4) and (1, 2): R11 = 5, R12 = 0.6*1 + 0.8*2 = 2.2, and R22 = det 2 /
        // 5 = 0.4; Q times R gives back the input.
        Near(new double[,] { { 5, 2.2 }, { 0, 0.4 } }, qr.R);
        Near(new double[,] { { 0.6, -0.8 }, { 0.8, 0.6 } }, qr.Q);

        // A zero leading entry still has a reflection: the swap matrix is Q with R = I.
        var swap = MatLib.QRDecomposition(new Matrix(new double[,] { { 0, 1 }, { 1, 0 } }), true);
        Near(new double[,] { { 1, 0 }, { 0, 1 } }, swap.R);
        Near(new double[,] { { 0, 1 }, { 1, 0 } }, swap.Q);
    }

    [Fact]
    public void EigenvaluesByQRAndPowerMethod()
    {
        // Trace 7, determinant 10: eigenvalues 5 and 2.
        var a = new Matrix(new double[,] { { 4, 1 }, { 2, 3 } });
        var qr = MatLib.QRAlgorithm(a, 60);
        // After 60 iterations the larger eigenvalue is expected in the first place.
        Near(5, qr[0], 1e-9);
        Near(2, qr[1], 1e-9);
        var ex = MatLib.ExQRAlgorithm(a, 100, 1e-12);
        // The test does not fix the order of ExQRAlgorithm's results, so they are rounded to 9
        // places and sorted before comparing.
        Assert.Equal(new[] { 2.0, 5.0 }, ex.Select(v => Math.Round(v, 9)).OrderBy(v => v));

        // [[2, 1], [1, 3]]: largest eigenvalue (5 + sqrt 5) / 2, eigenvector (1, golden ratio).
        var pm = MatLib.PowerMethod(new Matrix(new double[,] { { 2, 1 }, { 1, 3 } }), 1e-13, 200);
        Near((5 + Math.Sqrt(5)) / 2, pm.EigenValue, 1e-9);
        // The expected eigenvector is scaled so that its second entry is 1, which leaves 1 over
        // the golden ratio in the first entry; that entry is checked at the looser 1e-6.
        Near((Math.Sqrt(5) - 1) / 2, pm.EigenVector[0], 1e-6);
        Near(1, pm.EigenVector[1]);
        // Three iterations cannot reach 1e-13 here, so the iteration cap must raise
        // SaftyLimitException rather than return a rough value.
        Assert.Throws<SaftyLimitException>(() => MatLib.PowerMethod(new Matrix(new double[,] { { 2, 1 }, { 1, 3 } }), 1e-13, 3));
        // The dominant eigenvalue sits in the second place.
        Near(2, MatLib.PowerMethod(new Matrix(new double[,] { { 1, 0 }, { 0, 2 } }), 1e-13, 200).EigenValue);
    }

    [Fact]
    public void LinearAlgebraRejectsBadShapesAndSingularInput()
    {
        var a = new Matrix(2, 3);
        // a is 2 by 3: adding a 3 by 2 matrix, multiplying by a 2 by 3 matrix (inner sizes 3 and 2
        // differ) and taking the determinant of a non-square matrix must each throw SizeException.
        Assert.Throws<SizeException>(() => a + new Matrix(3, 2));
        Assert.Throws<SizeException>(() => a * new Matrix(2, 3));
        Assert.Throws<SizeException>(() => a.Determinant());
        // Vectors of different lengths raise DimensionException, not SizeException.
        Assert.Throws<DimensionException>(() => ColumnVector.Inner(new ColumnVector(2), new ColumnVector(3)));
        Assert.Throws<NotRegularException>(() => new Matrix(new double[,] { { 1, 2 }, { 2, 4 } }).Inverse());
        // The leading 1x1 minor is 0, so Crout fails at its first pivot even though the matrix is
        // regular; the next matrix is singular, with 2x2 minor 1*4 - 2*2 = 0.
        Assert.Throws<PrincipalMinorIsZeroException>(() => MatLib.Crout(new Matrix(new double[,] { { 0, 1 }, { 1, 0 } })));
        Assert.Throws<PrincipalMinorIsZeroException>(() => MatLib.Crout(new Matrix(new double[,] { { 1, 2 }, { 2, 4 } })));
        // (3, 0) is a multiple of (1, 0), so its residual after projection is zero.
        Assert.Throws<NotLinearyIndependenceException>(() => MatLib.GramSchmidt(new[] { new ColumnVector(new double[] { 1, 0 }), new ColumnVector(new double[] { 3, 0 }) }));
    }

    [Fact]
    public void InterpolationsAtKnownPoints()
    {
        var data = Points(0, 1, 1, 3, 2, 2);
        // The data are (0, 1), (1, 3) and (2, 2); halfway between 3 and 2 is 2.5.
        Near(2.5, new Linear(data).Value(1.5));
        Near(2, new Linear(data).Value(2));
        // Beyond the last node Linear returns exactly 0 instead of extrapolating.
        Assert.Equal(0, new Linear(data).Value(2.5));
        // Zero-order hold keeps the value of the node to the left, x = 1, which is 3.
        Assert.Equal(3, new ZeroOrderHold(data).Value(1.5));

        // y = x^2 + 1 through x = 0, 1, 3 gives 5 at x = 2.
        var quadratic = Points(0, 1, 1, 2, 3, 10);
        Near(5, new Lagrange(quadratic).Value(2));
        Near(5, new Newton(quadratic).Value(2));

        // Natural spline through (0,0), (1,1), (2,0): M1 = -3, S(x) = -x^3/2 + 3x/2 on [0, 1].
        Near(0.6875, new Spline(Points(0, 0, 1, 1, 2, 0), 0, 0, 0, 0).Value(0.5));

        // Linear B-splines on knots 0, 0, 1, 2, 3 are hats peaking at 0, 1, 2.
        var bspline = new BSpline(data, new double[] { 0, 0, 1, 2, 3 }, 2);
        // At 0.5 the hats at 0 and 1 each weigh 0.5: 0.5*1 + 0.5*3 = 2; at 1.5 the sum is 0.5*3 +
        // 0.5*2 = 2.5.
        Near(2, bspline.Value(0.5));
        Near(2.5, bspline.Value(1.5));
        // Dropping one knot leaves four knots for three points at order 2, which the constructor
        // rejects.
        Assert.Throws<BadConditionException>(() => new BSpline(data, new double[] { 0, 0, 1, 2 }, 2));

        // (x + 1) * 2 sampled on [0, 2] in 4 gaps must reach x = 2.
        var prod = Linear.Prod(new Linear(Points(0, 1, 2, 3)), new Linear(Points(0, 2, 2, 2)), 0, 2, 4);
        // At 1.75: (1.75 + 1) * 2 = 5.5; at the end point: 3 * 2 = 6.
        Near(5.5, prod.Value(1.75));
        Near(6, prod.Value(2));
        // 0.7 / 1 + 0.2 rounds below 0.9, yet the last sample must be at 0.9.
        Near(1, Linear.Prod(new Linear(Points(0.2, 1, 0.9, 1)), new Linear(Points(0.2, 1, 0.9, 1)), 0.2, 0.9, 1).Value(0.9));
    }

    [Fact]
    public void TrapezoidOfParabola()
    {
        // x^2 on [0, 2] with h = 0.5: 0.25 * (0 + 2*0.25 + 2*1 + 2*2.25 + 4) = 2.75.
        var parabola = new Lagrange(Points(0, 0, 1, 1, 2, 4));
        // The int overload takes a count of intervals and the double overload a step width; 4
        // intervals and a step of 0.5 describe the same grid and must agree.
        Near(2.75, Trapezoidal.Run(parabola, 0, 2, 4));
        Near(2.75, Trapezoidal.Run(parabola, 0, 2, 0.5));
        // 0.3 / 0.1 rounds below 3: h = 0.1 gives 0.1 * (0.01 + 0.04 + 0.09 / 2) = 0.0095.
        Near(0.0095, Trapezoidal.Run(parabola, 0, 0.3, 0.1));
        // 1 / 0.3 is not whole: four steps of 0.25 give 0.125 * (2 * (0.0625 + 0.25 + 0.5625) + 1) = 0.34375.
        Near(0.34375, Trapezoidal.Run(parabola, 0, 1, 0.3));
        // 0.3 + 0.6 rounds above 0.9, where the line through (0.3, 1) and (0.9, 1) is 0.
        Near(0.6, Trapezoidal.Run(new Linear(Points(0.3, 1, 0.9, 1)), 0.3, 0.9, 1));
    }

    [Fact]
    public void ConvexHullOfSquareWithInnerPoint()
    {
        // The point (1, 1) lies inside the square (0,0), (2,0), (2,2), (0,2), so the hull must
        // leave it out and keep four vertices.
        var hull = new ConvexHull(Points(0, 0, 2, 0, 2, 2, 1, 1, 0, 2));
        Assert.Equal(4, hull.Length);
        // The test does not fix the hull's vertex order, so the vertices are sorted as tuples
        // before comparing.
        var vertices = Enumerable.Range(0, hull.Length).Select(i => (hull[i].X, hull[i].Y)).OrderBy(p => p).ToArray();
        Assert.Equal(new[] { (0.0, 0.0), (0.0, 2.0), (2.0, 0.0), (2.0, 2.0) }, vertices);
        // (1, 1.5) lies inside the square and (3, 1) lies to the right of it.
        Assert.True(hull.IsHit(new Data2D(1, 1.5)));
        Assert.False(hull.IsHit(new Data2D(3, 1)));
    }

    [Fact]
    public void PlaneSweepFindsEveryCrossing()
    {
        // x + y = 4, y = x and x = 3 cross at (2, 2), (3, 1) and (3, 3).
        var manager = new StatusManager();
        // Each segment enters the manager as its two end points, and every Add has to come before
        // Run so that the sweep sees all three segments.
        foreach (var s in new[] { new Segment(new Data2D(0, 4), new Data2D(4, 0)), new Segment(new Data2D(0, 0), new Data2D(4, 4)), new Segment(new Data2D(3, 4), new Data2D(3, 0)) })
        {
            manager.Add(s.GetSegmentPoint(SegmentPointNames.Upper));
            manager.Add(s.GetSegmentPoint(SegmentPointNames.Lower));
        }
        manager.Run();
        // Crossings are rounded to 9 places and sorted, so neither the sweep order nor
        // floating-point noise affects the comparison.
        var crossings = manager.CrossPoints.Select(c => (Math.Round(c.Coordinate.X, 9), Math.Round(c.Coordinate.Y, 9))).OrderBy(p => p).ToArray();
        Assert.Equal(new[] { (2.0, 2.0), (3.0, 1.0), (3.0, 3.0) }, crossings);
    }

    [Fact]
    public void DKAFindsRootsOfCubic()
    {
        // x^3 - 6x^2 + 11x - 6 = (x - 1)(x - 2)(x - 3)
        var roots = DKA.Run(new Complex[] { -6, 11, -6 }, 10);
        Assert.Equal(3, roots.Length);
        foreach (var root in roots) Near(0, root.Imaginary, 1e-6);
        // Each root must have an imaginary part within 1e-6 of zero; the real parts are then
        // rounded and sorted.
        Assert.Equal(new[] { 1.0, 2.0, 3.0 }, roots.Select(r => Math.Round(r.Real, 6)).OrderBy(r => r));
    }

    [Fact]
    public void BairstowFindsRealRoots()
    {
        // Stops once at least two rounds have run and the corrections dp and dq together fall
        // below 1e-12, or after 200 rounds; because && binds tighter than ||, the round cap works
        // on its own.
        BairstowHitchcock.ExitCondition converged = (c, n, p, q, dp, dq, count) => count > 1 && Math.Abs(dp) + Math.Abs(dq) < 1e-12 || count > 200;
        // x^4 - 10x^3 + 35x^2 - 50x + 24 = (x - 1)(x - 2)(x - 3)(x - 4)
        var roots = BairstowHitchcock.Run(new double[] { -10, 35, -50, 24 }, 0, 0, converged);
        foreach (var root in roots) Near(0, root.Imaginary);
        Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, roots.Select(r => Math.Round(r.Real, 9)).OrderBy(r => r));

        // x^2 + x = x (x + 1): the root 0 must not come out of the cancelling sum.
        var quadratic = BairstowHitchcock.Run(new double[] { 1, 0 }, 0, 0, converged).Select(r => r.Real).OrderBy(r => r).ToArray();
        Near(-1, quadratic[0]);
        Near(0, quadratic[1]);
    }

    [Fact]
    public void ZernikeStandardTermsAndFit()
    {
        // r = 0.5, theta = 30 degrees; terms in Noll order (term j is Noll j + 1).
        double x = Math.Sqrt(3) / 4, y = 0.25;
        Near(-Math.Sqrt(3) / 2, Zernike.StandardZernikePolynomial(3, x, y));     // sqrt3 (2r^2 - 1)
        Near(3 * Math.Sqrt(2) / 8, Zernike.StandardZernikePolynomial(4, x, y));  // sqrt6 r^2 sin 2t
        Near(Math.Sqrt(6) / 8, Zernike.StandardZernikePolynomial(5, x, y));      // sqrt6 r^2 cos 2t
        Near(-0.3125 * Math.Sqrt(8), Zernike.StandardZernikePolynomial(6, x, y)); // sqrt8 (3r^3 - 2r) sin t
        Near(Math.Sqrt(8) / 8, Zernike.StandardZernikePolynomial(8, x, y));      // sqrt8 r^3 sin 3t
        Near(-Math.Sqrt(10) / 4, Zernike.StandardZernikePolynomial(11, x, y));   // sqrt10 (4r^4 - 3r^2) cos 2t
        Near(-Math.Sqrt(10) / 32, Zernike.StandardZernikePolynomial(13, x, y));  // sqrt10 r^4 cos 4t

        // z = 1 + 4x - 2y + 6r^2 + 3xy + (x^2 - y^2) on a 4 x 4 grid, fitted with the first six terms.
        static double Surface(double x, double y) => 1 + 4 * x - 2 * y + 6 * (x * x + y * y) + 3 * x * y + (x * x - y * y);
        var grid = new[] { -0.6, -0.2, 0.2, 0.6 };
        var datas = grid.SelectMany(gx => grid.Select(gy => new Data3D(gx, gy, Surface(gx, gy)))).ToArray();
        var zernike = new Zernike(Zernike.BaseNames.Standard);
        zernike.CalcZernikeCoefs(datas, 6);
        // 6r^2 = sqrt3 * Z3 + 3, so the constant term is 1 + 3 = 4 and Z3 has coefficient 3/sqrt3
        // = sqrt3; 3xy = 3 r^2 sin 2t / 2 and x^2 - y^2 = r^2 cos 2t give the next two.
        Near(4, zernike[0], 1e-9);
        Near(Math.Sqrt(3), zernike[3], 1e-9);
        Near(3 / (2 * Math.Sqrt(6)), zernike[4], 1e-9);
        Near(1 / Math.Sqrt(6), zernike[5], 1e-9);
        // At (0.3, -0.4): 1 + 1.2 + 0.8 + 1.5 - 0.36 - 0.07 = 4.07. The surface lies in the span
        // of the six terms, so the fitted wavefront reproduces it.
        Near(4.07, zernike.Wavefront(0.3, -0.4), 1e-9);
    }

    [Fact]
    public void FFTMatchesDFT()
    {
        // X_k = sum of f_n e^(-2 pi i k n / 4): X_0 = 10 and X_1 = 1 - 2i - 3 + 4i = -2 + 2i,
        // which fixes the sign convention.
        var dft = Fourier.DFT(new double[] { 1, 2, 3, 4 });
        Assert.Equal(new[] { new Complex(10, 0), new Complex(-2, 2), new Complex(-2, 0), new Complex(-2, -2) },
            dft.Select(c => new Complex(Math.Round(c.Real, 9), Math.Round(c.Imaginary, 9))));

        var primes = new Eratosthenes().GetPrimes();
        var f = new double[] { 1, -2, 3, 0.5, 4, 1, -1, 2, 0, 3, 5, -4 };  // 12 = 2 * 2 * 3
        // The length 12 = 2 * 2 * 3 is not a power of two; the prime list is passed in and the
        // plain DFT of the same samples serves as the reference.
        var fft = Fourier.FFT(primes, f);
        var expected = Fourier.DFT(f);
        for (var i = 0; i < f.Length; i++) Near(0, Complex.Abs(fft[i] - expected[i]), 1e-9);
        // IFFT must undo FFT to within 1e-9 and return the real samples with zero imaginary parts.
        var back = Fourier.IFFT(primes, fft);
        for (var i = 0; i < f.Length; i++) Near(0, Complex.Abs(back[i] - f[i]), 1e-9);
    }

    [Fact]
    public void GradientDescentMinimisesQuadratic()
    {
        // f = (x - 1)^2 + 2 (y + 2)^2 has its minimum at (1, -2).
        Function.FunctionDelegate f = v => Math.Pow(v[0] - 1, 2) + 2 * Math.Pow(v[1] + 2, 2);
        Function.GradientDelegate g = v => new ColumnVector(new[] { 2 * (v[0] - 1), 4 * (v[1] + 2) });
        // Starting from new ColumnVector(2), the search must land within 1e-5 of (1, -2).
        var min = new GradientDescent(f, g).Algorithm(new ColumnVector(2));
        Near(1, min[0], 1e-5);
        Near(-2, min[1], 1e-5);
        // With a cap of one iteration, the search must throw SaftyLimitException instead of
        // returning a point that has not converged.
        Assert.Throws<SaftyLimitException>(() => new GradientDescent(f, g, iterationMax: 1).Algorithm(new ColumnVector(2)));
    }

    [Fact]
    public void DLSFitsLine()
    {
        // Points (x, y) = (0, 1), (1, 3), (2, 5) lie on y = 1 + 2x.
        var datas = new[] { new ColumnVector(new double[] { 0, 1 }), new ColumnVector(new double[] { 1, 3 }), new ColumnVector(new double[] { 2, 5 }) };
        // The model is u0 + u1 * x, with gradient (1, x) in the parameters; each data vector holds
        // x and then the observed y.
        var dls = new DLS((x, u) => u[0] + u[1] * x[0], (x, u) => new ColumnVector(new[] { 1, x[0] }), datas);
        var u = dls.Algorithm(new ColumnVector(2), 0.01);
        Near(1, u[0], 1e-4);
        Near(2, u[1], 1e-4);

        // y = e^x from k = 0: a step that raises the error must be refused.
        var exp = new[] { 0, 0.5, 1, 1.5, 2 }.Select(x => new ColumnVector(new[] { x, Math.Exp(x) })).ToArray();
        // The model is e^(k x), with derivative x e^(k x) in k; the data are generated with k = 1.
        var k = new DLS((x, u) => Math.Exp(u[0] * x[0]), (x, u) => new ColumnVector(new[] { x[0] * Math.Exp(u[0] * x[0]) }), exp).Algorithm(new ColumnVector(1), 0.01);
        Near(1, k[0], 1e-4);
    }

    [Fact]
    public void PolynomialValue()
    {
        // Order 2 in (x, y): terms 1, x, x^2, y, xy, y^2; at (2, 3): 1 + 4 + 12 + 12 + 30 + 54 = 113.
        Assert.Equal(6, Polynomial.NumOfTerm(2, 2));
        // The six coefficients 1 to 6 pair with the terms in the order listed above.
        var polynomial = new Polynomial(2, 2, new ColumnVector(new double[] { 1, 2, 3, 4, 5, 6 }));
        Assert.Equal(113, polynomial.Value(new ColumnVector(new double[] { 2, 3 })));
    }

    [Fact]
    public void PrimesFromShippedTableAndSavedSieve()
    {
        uint[] upTo100 = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73, 79, 83, 89, 97 };
        var primes = new Eratosthenes().GetPrimes();
        // The shipped table must match the hand-written list up to 100 and is then checked by its
        // count and its last entry.
        Assert.Equal(upTo100, primes.TakeWhile(p => p <= 100));
        Assert.Equal(6542, primes.Count);
        Assert.Equal(65521u, primes[^1]);

        var file = Path.GetTempFileName();
        try
        {
            // Sieves up to 100 and writes the table to the temporary file; reading it back with
            // the same limit must give the same 25 primes.
            Eratosthenes.SavePrimeTable(100, file);
            Assert.Equal(upTo100, new Eratosthenes(File.ReadAllBytes(file), 100).GetPrimes());
        }
        finally
        {
            // Deleting in finally removes the temporary file even when an assertion fails.
            File.Delete(file);
        }
    }
}
