/*
 * Names the four sides of a cell; each value is the side's index in Grid.Sides.
 */
namespace WelsaDex.Geometry.Contour.Core;

public enum SideNames
{
    LeftSide = 0,
    BottomSide = 1,
    RightSide = 2,
    TopSide = 3
}
