/*
 * Interpolation over 2D data points, evaluated at a given input.
 */
namespace WelsaDex.Interpolation
{
    public interface IInterpolation
    {
        Data2D[] Datas { get; }
        double Value( double value );
    }
}
