using System.Diagnostics.CodeAnalysis;

namespace DraroNia.RayTrace;
public class Lens
{
    public double r; // 屈折面の曲率半径
    public double n; // 屈折率
    public double A; // 非球面項の2次以上の各項係数
    public double B;
    public double C;
    public double D;
    public double E;
    //   ただし非球面の式は (s=2,4,6,8,10) で，
    //  r+ΣAs r^s と z座標を平面垂直方向にとったとき曲率半径rの屈折面を
    //  非球面化する式: r=r0+As*y^s+Bs*y^s+Cs*y^s+Ds*y^s+Es*y^s

    public bool IsAspherical { get { return !(A == 0 && B == 0 && C == 0 && D == 0 && E == 0); } }
}
