/*
 * Holds one prescription row. Lens builds a new Lens on every access, mapping Radius to r,
 * Refractive to n and Asp2 through Asp10 to A through E.
 */
namespace DraroNia.RayTrace;
public class SequenceElement
{
    public int No { get; set; }
    public double Radius { get; set; }
    public double Distance { get; set; }
    public double Refractive { get; set; }
    public double Asp2 { get; set; }
    public double Asp4 { get; set; }
    public double Asp6 { get; set; }
    public double Asp8 { get; set; }
    public double Asp10 { get; set; }
    public Lens Lens => new()
    {
        r = this.Radius,
        n = this.Refractive,
        A = this.Asp2,
        B = this.Asp4,
        C = this.Asp6,
        D = this.Asp8,
        E = this.Asp10,
    };
}
