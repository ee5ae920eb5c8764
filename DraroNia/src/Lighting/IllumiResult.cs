/*
 * Allocates a lattice of sample points over a width by length area, with one more point than
 * divisions in each direction, indexed [length step, width step]: divisions of 4 by 2 give 3 by 5
 * arrays. Each position starts as a new 3-component vector, and callers fill in the coordinates
 * and illuminance.
 */
using WelsaDex;

namespace DraroNia.Lighting;
public class IllumiResult
{
    public double Width;
    public double Length;
    public int DivWidth;
    public int DivLength;
    public ColumnVector[,] position;
    public double[,] illuminance;
    public IllumiResult(double width, double length, int divWidth, int divLength)
    {
        this.Width = width;
        this.Length = length;
        this.DivWidth = divWidth;
        this.DivLength = divLength;
        this.position = new ColumnVector[DivLength + 1, DivWidth + 1];
        this.illuminance = new double[DivLength + 1, divWidth + 1];
        for (int i = 0; i < position.GetLength(1); i++)
        {
            for (int j = 0; j < position.GetLength(0); j++)
            {
                position[j, i] = new(3);
            }
        }
    }
}
