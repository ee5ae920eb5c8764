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
        if(datas.Length - knot.Length + m != 0) throw new BadConditionException("need datas.Length - knot.Length + m");
        Matrix tmp0 = new Matrix(Datas.Length, Datas.Length);
        Matrix tmp1 = new Matrix(Datas.Length, 1);
        for (int i = 0; i < tmp0.RowSize;i++)
        {
            for (int j = 0; j < tmp0.ColumnSize; j++)
            {
                tmp0[i, j] = N(_m, j + 1, datas[i].X);
            }
        }
        for (int i = 0; i < tmp1.RowSize; i++)
        {
            tmp1[i, 0] = Datas[i].Y;
        }
        _c = tmp0.Inverse() * tmp1;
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
        return (_knot[i + m - 1] - _knot[i - 1]) * M(m, m, i, x);
    }
    private double M(int m, int r, int j, double x)
    {
        if(r == 1)
        {
            if(_knot[j - 1 + m - 1] <= x && x < _knot[j + m - 1])
            {
                return 1 / (_knot[j + m - 1] - _knot[j - 1 + m - 1]);
            }
            else
            {
                return 0;
            }
        }
        double tmp0 = (x - _knot[j - r + m - 1]) * M(m, r - 1, j - 1, x) + (_knot[j + m - 1] - x) * M(m, r - 1, j, x);
        if (tmp0 == 0) return 0;
        double tmp1 = _knot[j + m - 1] - _knot[j - r + m - 1];
        return tmp0 / tmp1;
    }
}
