/*
 * Newton-form interpolating polynomial. The constructor computes the divided-difference
 * coefficients _c once, and Value evaluates the sum over i of c_i times the product of (x − X_j)
 * for j < i.
 */
namespace WelsaDex.Interpolation;

public class Newton : IInterpolation
{
    readonly double[] _c;
    public Data2D[] Datas { get; }
    public Newton(Data2D[] datas)
    {
        Datas = new Data2D[datas.Length];
        Array.Copy(datas, Datas, datas.Length);
        _c = new double[Datas.Length];
        // Each c_i is chosen so the polynomial matches Y_i: start from Y_i divided by the product
        // of (X_i − X_j) over earlier points, then subtract each earlier c_j divided by (X_i −
        // X_k) for k from j to i − 1. E.g. (0,1),(1,3) give c0 = 1 and c1 = 3 − 1 = 2, so P(x) = 1
        // + 2x.
        for (var i = 0; i < Datas.Length; i++)
        {
            _c[i] = Datas[i].Y;
            for (int j = 0; j < i; j++) _c[i] /= Datas[i].X - Datas[j].X;
            for (var j = 0; j < i; j++)
            {
                var tmp = _c[j];
                for (var k = j; k < i; k++) tmp /= Datas[i].X - Datas[k].X;
                _c[i] -= tmp;
            }
        }
    }
    public double Value(double x)
    {
        double result = 0;
        for (int i = 0; i < _c.Length; i++)
        {
            double tmp = _c[i];
            for (int j = 0; j < i; j++) tmp *= (x - Datas[j].X);
            result += tmp;
        }
        return result;
    }
}
