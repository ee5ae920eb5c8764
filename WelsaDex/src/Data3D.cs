/*
 * Holds a three-dimensional point as three public, mutable doubles, with no equality, ordering or
 * validation of its own.
 */
namespace WelsaDex
{
    public class Data3D
    {
        public double X;
        public double Y;
        public double Z;

        public Data3D()
        {
        }

        public Data3D(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
