/*
 * Cubic spline interpolation. The constructor finds the second derivative _m at every node from a
 * tridiagonal system. The caller supplies the first row's upper coefficient lambda0, the last
 * row's lower coefficient muN, and their right sides d0 and dN. The system is solved by forward
 * elimination and back substitution, and Value evaluates the cubic of the interval containing x.
 * Points must be sorted by X, and at least two are needed.
 */
namespace WelsaDex.Interpolation;

public class Spline : IInterpolation
{
    public Data2D[] Datas { get; }
    private readonly double[] _m;
    public Spline(Data2D[] datas, double lambda0, double muN, double d0, double dN)
    {
        Datas = new Data2D[datas.Length];
        Array.Copy(datas, Datas, datas.Length);
        /*
         * 三重対角行列の各要素と右辺を計算する
         */
        double[] lower = new double[datas.Length - 1];
        // The diagonal is 2 in every row, lower holds the sub-diagonal and upper the
        // super-diagonal; e.g. lambda0 = muN = d0 = dN = 0 forces both end second derivatives to
        // 0.
        double[] under = new double[datas.Length];
        double[] upper = new double[datas.Length - 1];
        double[] d = new double[datas.Length];
        for (int i = 0; i < under.Length; i++)
        {
            under[i] = 2;
        }
        upper[0] = lambda0;
        for (int i = 1; i < upper.Length; i++)
        {
            double hi = Datas[i].X - Datas[i - 1].X;
            double hip = Datas[i + 1].X - Datas[i].X;
            // For an inner row, lambda is the right gap over both gaps; e.g. gaps 1 and 3 give
            // 0.75 here and mu = 0.25 on the sub-diagonal.
            upper[i] = hip / (hi + hip);
        }

        for (int i = 1; i < lower.Length; i++)
        {
            lower[i - 1] = 1 - upper[i];
        }

        lower[^1] = muN;

        d[0] = d0;
        for (int i = 1; i < d.Length - 1; i++)
        {
            double hi = Datas[i].X - Datas[i - 1].X;
            double hip = Datas[i + 1].X - Datas[i].X;
            // The right side is 6 times the second divided difference of the three neighbouring
            // points.
            d[i] = ((Datas[i + 1].Y - Datas[i].Y) / hip - (Datas[i].Y - Datas[i - 1].Y) / hi) / (hi + hip) * 6;
        }
        d[^1] = dN;
        /*
         * 連立方程式を前進消去を利用して解く
         */
        double[] beta = new double[datas.Length];
        double[] gamma = new double[datas.Length - 1];
        double[] memo = new double[datas.Length];
        beta[0] = under[0];
        memo[0] = d[0];
        for (int i = 0; i < gamma.Length; i++)
        {
            gamma[i] = lower[i] / beta[i];
            // Eliminates the sub-diagonal row by row, updating the pivot beta and the reduced
            // right side memo.
            beta[i + 1] = under[i + 1] - gamma[i] * upper[i];
            memo[i + 1] = d[i + 1] - gamma[i] * memo[i];
        }
        /*
         * 後退代入してmを求める
         */
        _m = new double[datas.Length];
        _m[^1] = memo[^1] / beta[^1];
        for (var i = _m.Length - 2; i >= 0; i--)
        {
            // Back substitution from the last node; every beta must be nonzero.
            _m[i] = (memo[i] - upper[i] * _m[i + 1]) / beta[i];
        }
    }

    public double Value(double x)
    {
        double a = 0, b = 0, yi = 0, yip = 0, hip = 0, mi = 0, mip = 0;
        for (int i = 0; i < Datas.Length - 1; i++)
        {
            // Ranges are closed, so an x equal to an inner node uses the interval to its left.
            if (Datas[i].X <= x && x <= Datas[i + 1].X)
            {
                a = x - Datas[i].X;
                yi = Datas[i].Y;
                b = Datas[i + 1].X - x;
                yip = Datas[i + 1].Y;
                hip = Datas[i + 1].X - Datas[i].X;
                mi = _m[i];
                mip = _m[i + 1];
                break;
            }
        }
        // This is the usual cubic form, with b/6·hip equal to b·hip/6. For an x outside the node
        // range no interval matches, every local stays 0, and the divisions by hip give NaN.
        double result = (Math.Pow(b, 3) / (6 * hip) - b / 6 * hip) * mi +
                        (Math.Pow(a, 3) / (6 * hip) - a / 6 * hip) * mip +
                        (b / hip * yi + a / hip * yip);
        return result;
    }
}
