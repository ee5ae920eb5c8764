/*
 * Lists the shapes a luminous opening can take, from a point through rectangles, circles,
 * cylinders, ellipsoids and spheres, and ends with Undefined.
 */
namespace IESNA;

public enum Aperture
{
    Point,
    Rectanglar,
    RectangularWidthLuminousSides,
    Circular,
    Ellipse,
    VerticalCylinder,
    VerticalEllipsoidalCylinder,
    Sphere,
    EllipsoidalSpheroid,
    HorizontalCylinderAlongPhotometricHorizontal,
    HorizontalEllipsoidalCylinderAlongPhotometricHorizontal,
    HorizontalCylinderPerpendicularToPhotometricHorizontal,
    HorizontalEllipsoidalCylinderPerpendicularToPhotometricHorizontal,
    VerticalCircleFacingPhotometricHorizontal,
    VerticalEllipseFacingPhotometricHorizontal,
    Undefined
}
