/*
 * Evaluates the Lagrange interpolating polynomial through every stored point, recomputing all
 * weights on each call in O(n²). Any two points with equal X divide by zero.
 */
namespace WelsaDex.Interpolation;

public class Lagrange : IInterpolation
{
    public Data2D[] Datas { get; }
    public Lagrange(Data2D[] datas)
    {
        Datas = new Data2D[datas.Length];
        Array.Copy(datas, Datas, datas.Length);
    }
    public double Value(double x)
    {
        var result = 0.0;
        for (var j = 0; j < Datas.Length; j++)
        {
            var tmp = 1.0;
            for (var k = 0; k < Datas.Length; k++)
            {
                if (j == k) continue;
                // For points (0,1) and (1,3) at x = 0.5, both weights are 0.5, so the result is
                // 0.5 + 1.5 = 2.
                tmp *= (x - Datas[k].X) / (Datas[j].X - Datas[k].X);
            }
            result += tmp * Datas[j].Y;
        }
        return result;
    }
}
