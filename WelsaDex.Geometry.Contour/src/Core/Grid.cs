/*
 * Holds one cell's four sides, stored left, bottom, right, top, so SideNames values cast to int
 * index them.
 */
namespace WelsaDex.Geometry.Contour.Core
{
    public class Grid
    {
        public Side[] Sides;

        public Grid(
            Side leftSide, 
            Side bottomSide, 
            Side rightSide, 
            Side topSide)
        {
            Sides = new Side[4];
            Sides[0] = leftSide;
            Sides[1] = bottomSide;
            Sides[2] = rightSide;
            Sides[3] = topSide;
        }
    }
}
