/*
 * Zero-order hold over points sorted by ascending X: it returns the Y of the last point at or
 * before x, and 0 before the first X or past the last. E.g. (0,5),(2,7) give 5 at x = 1, 7 at x =
 * 2 and 0 at x = 3.
 */
namespace WelsaDex.Interpolation;

public class ZeroOrderHold : IInterpolation
{
    public Data2D[] Datas { get; }
    public ZeroOrderHold(Data2D[] datas)
    {
        Datas = new Data2D[datas.Length];
        Array.Copy(datas, Datas, datas.Length);
    }
    public double Value(double x)
    {
        if (x < Datas[0].X) return 0;
        for (int i = 0; i < Datas.Length - 1; i++)
        {
            if (Datas[i].X <= x && x < Datas[i + 1].X)
            {
                return Datas[i].Y;
            }
        }
        if(x == Datas[^1].X)
        {
            return Datas[^1].Y;
        }
        else
        {
            return 0;
        }
    }
}
