/*
 * An interpolating B-spline of order m. The constructor evaluates every basis function at every
 * data X and solves that square system for coefficients _c, so the curve passes through all the
 * points. Value then sums each coefficient times its basis function. N gives each basis function
 * by scaling the recursive M by its knot span.
 */
using WelsaDex.Exceptions;

namespace WelsaDex.Interpolation;

public class BSpline : IInterpolation
{
    private readonly double[] _knot;
    private readonly int _m;
    private readonly Matrix _c;
    public Data2D[] Datas { get; }
    public BSpline(Data2D[] datas, double[] knot, int m)
    {
        Datas = new Data2D[datas.Length];
        Array.Copy(datas, Datas, datas.Length);
        _knot = new double[knot.Length];
        Array.Copy(knot, _knot, knot.Length);
        _m = m;
        // Needs exactly datas.Length + m knots; e.g. 4 points at order 3 need 7 knots.
        if(datas.Length - knot.Length + m != 0) throw new BadConditionException("need datas.Length - knot.Length + m");
        Matrix basis = new Matrix(Datas.Length, Datas.Length);
        Matrix values = new Matrix(Datas.Length, 1);
        for (int i = 0; i < basis.RowSize;i++)
        {
            for (int j = 0; j < basis.ColumnSize; j++)
            {
                // Row i is data point i, and column j is basis function j + 1, since N is indexed
                // from 1.
                basis[i, j] = N(_m, j + 1, datas[i].X);
            }
        }
        for (int i = 0; i < values.RowSize; i++)
        {
            values[i, 0] = Datas[i].Y;
        }
        _c = basis.Inverse() * values;
    }
    public double Value(double x)
    {
        double result = 0;
        for (int i = 1; i <= Datas.Length; i++)
        {
            result += _c[i - 1, 0] * N(_m, i, x);
        }
        return result;
    }
    private double N(int m, int i, double x)
    {
        // Multiplying M by the span of knots it covers turns it into the normalized basis function
        // N.
        return (_knot[i + m - 1] - _knot[i - 1]) * M(m, m, i, x);
    }
    private double M(int m, int r, int j, double x)
    {
        if(r == 1)
        {
            // Order 1 is 1 over the span inside the half-open knot interval and 0 elsewhere, so an
            // x equal to the right knot of that interval gives 0.
            if(_knot[j - 1 + m - 1] <= x && x < _knot[j + m - 1])
            {
                return 1 / (_knot[j + m - 1] - _knot[j - 1 + m - 1]);
            }
            else
            {
                return 0;
            }
        }
        double numerator = (x - _knot[j - r + m - 1]) * M(m, r - 1, j - 1, x) + (_knot[j + m - 1] - x) * M(m, r - 1, j, x);
        // Returning early when the numerator is 0 keeps a zero-width span from repeated knots from
        // producing 0/0.
        if (numerator == 0) return 0;
        double denominator = _knot[j + m - 1] - _knot[j - r + m - 1];
        return numerator / denominator;
    }
}
