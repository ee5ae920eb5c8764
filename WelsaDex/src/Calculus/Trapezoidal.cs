/*
 * Approximates the definite integral of an interpolated function over [left, right] by adding
 * trapezoids of equal width. One overload takes the number of strips, and the other takes a
 * largest strip width that it turns into a whole number of strips.
 */
using WelsaDex.Interpolation;

namespace WelsaDex.Calculus;


public class Trapezoidal
{
    public static double Run(IInterpolation interpolation, double left, double right, int division)
    {
        double result = 0;
        double gap = (right - left) / division;
        for (int i = 0; i < division; i++)
        {
            double x = gap * i + left;
            // The last strip ends at right itself instead of x + gap, so rounding in gap cannot
            // leave the upper end slightly short of or past right.
            result += (interpolation.Value(i == division - 1 ? right : x + gap) + interpolation.Value(x)) * gap / 2;
        }
        return result;
    }
    public static double Run(IInterpolation interpolation, double left, double right, double dx)
    {
        double result = 0;
        // Rounds the strip count up and then shrinks dx so the strips fit exactly; e.g. left 0,
        // right 1, dx 0.3 gives 1/0.3 = 3.33, so 4 strips with dx reset to 0.25.
        int division = (int)Math.Ceiling((right - left) / dx);
        dx = (right - left) / division;
        for (int i = 0; i < division; i++)
        {
            double x = dx * i + left;
            result += (interpolation.Value(i == division - 1 ? right : x + dx) + interpolation.Value(x)) * dx / 2;
        }

        return result;
    }
}
