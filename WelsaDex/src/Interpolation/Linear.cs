/*
 * Piecewise-linear interpolation over points that must be sorted by ascending X; it returns 0
 * outside the data range. Prod samples the product of two interpolations on an even grid into a
 * new Linear.
 */
namespace WelsaDex.Interpolation;

public class Linear : IInterpolation
{
    public Data2D[] Datas { get; }
    public Linear(Data2D[] datas)
    {
        Datas = new Data2D[datas.Length];
        Array.Copy(datas, Datas, datas.Length);
    }
    public double Value(double value)
    {
        // Intervals are half-open, so an X equal to an inner point uses the piece to its right;
        // e.g. (0,0),(2,4) at 1 gives slope 2 and value 2.
        if (value < Datas[0].X) return 0;
        for (int i = 0; i < Datas.Length - 1; i++)
        {
            if (Datas[i].X <= value && value < Datas[i + 1].X)
            {
                double slope = (Datas[i + 1].Y - Datas[i].Y) / (Datas[i + 1].X - Datas[i].X);
                return slope * (value - Datas[i].X) + Datas[i].Y;
            }
        }
        // Only the last X itself escapes the half-open test; anything beyond it returns 0.
        if(value == Datas[^1].X)
        {
            return Datas[^1].Y;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Y = leftY * rightY
    /// </summary>
    public static Linear Prod(IInterpolation left, IInterpolation right, double min, double max, int division)
    {
        double gap = (max - min) / division;
        Data2D[] datas = new Data2D[division + 1];
        for (int i = 0; i <= division; i++)
        {
            // The last sample is set to max exactly; e.g. min 0, max 1, division 4 sample at 0,
            // 0.25, 0.5, 0.75 and 1.
            double x = i == division ? max : gap * i + min;
            datas[i] = new Data2D(x, left.Value(x) * right.Value(x));
        }
        return new Linear(datas);
    }

}
