/*
 * Five named choices, PointOne, PointFive, One, Five, Ten, with underlying values 0 to 4.
 */
namespace Aglaia.UserControls
{
    public enum NickTypes
    {
        PointOne,
        PointFive,
        One,
        Five,
        Ten
    }
}
