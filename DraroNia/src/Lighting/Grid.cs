/*
 * Stores one planar four-cornered patch as its corner points, plus a flux Phi and a reflectance
 * Rho that callers set. Every derived value is recomputed from the current corners on each access.
 * Position is the midpoint of the diagonal, U and V are unit edges leaving LeftBottom, W is
 * ColumnVector.Outer(U, V), and Illuminance is Phi divided by Square.
 */
using WelsaDex;

namespace DraroNia.Lighting;
public class Grid
{
    public ColumnVector LeftTop;
    public ColumnVector LeftBottom;
    public ColumnVector RightTop;
    public ColumnVector RightBottom;
    public double Phi;
    public double Rho;
    public ColumnVector Position { get { return (RightTop - LeftBottom) / 2 + LeftBottom; } }
    public ColumnVector U { get { return (RightBottom - LeftBottom) / ColumnVector.Norm(RightBottom - LeftBottom); } }
    public ColumnVector V { get { return (LeftTop - LeftBottom) / ColumnVector.Norm(LeftTop - LeftBottom); } }
    public ColumnVector W { get { return ColumnVector.Outer(U, V); } }
    /// <summary>
    /// Product of the two edge lengths that meet at LeftBottom, so it is the true area only for a
    /// rectangle: edges 2 and 3 give 6.
    /// </summary>
    public double Square { get { return ColumnVector.Norm(this.LeftTop - this.LeftBottom) * ColumnVector.Norm(this.RightBottom - this.LeftBottom); } }
    public double Illuminance { get { return this.Phi / this.Square; } }

    public Grid(ColumnVector leftTop, ColumnVector leftBottom, ColumnVector rightTop, ColumnVector rightBottom)
    {
        LeftTop = leftTop;
        LeftBottom = leftBottom;
        RightTop = rightTop;
        RightBottom = rightBottom;
    }
}
