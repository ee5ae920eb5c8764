namespace Aglaia.UserControls
{
    /// <summary>
    /// One row of the contour values table.
    /// </summary>
    public class ContourValue
    {
        public double Value { get; set; }
    }
}
