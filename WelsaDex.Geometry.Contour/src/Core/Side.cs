/*
 * One side of a cell between two samples. Bottom and top sides run towards +x (Begin is the left
 * vertex), left and right sides towards +y (Begin is the lower vertex). Neighbouring cells share
 * the same Side object. CrossPoint is where the contour of the current height crosses the side.
 */
namespace WelsaDex.Geometry.Contour.Core;

public class Side
{
    public Point3D Begin { get; }
    public Point3D End { get; }
    public Point2D? CrossPoint { get; set; }

    public Side(Point3D begin, Point3D end)
    {
        Begin = begin;
        End = end;
    }
}
