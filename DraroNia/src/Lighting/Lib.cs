/*
 * Computes light on rectangular patches from an LM63 photometric description.
 * IlluminanceDistribution tiles the floor and evaluates PointByPoint at each patch centre.
 * Interreflection builds six room surfaces with MakeGrids, seeds their direct flux with
 * DirectionFlux, builds a coupling matrix from SolidAngle and the patch normals, and then solves
 * for the total flux. Grid objects are changed in place and shared between arrays, so flux written
 * through one reference shows up in the returned results.
 */
using System;
using System.Collections.Generic;
using IESNA;
using WelsaDex;

namespace DraroNia.Lighting;
static public class Lib
{
    /// <summary>
    /// 照度行列を求める
    /// </summary>
    public static Grid[]? IlluminanceDistribution(
        double roomWidth,
        double roomLength,
        int divWidth, int divLength,
        LM63 ies,
        ColumnVector ies_pos,
        ColumnVector i_dir,
        ColumnVector t_dir,
        System.Threading.CancellationToken cancellationToken)
    {
        // Cell size along x and y: a roomWidth of 6 with divWidth 3 gives cells 2 wide. If either
        // division count is 0, no cell is created and the method returns an empty array.
        double width = roomWidth / divWidth;
        double length = roomLength / divLength;

        ColumnVector ex = new(3), ey = new(3), ez = new(3);
        ex[0] = 1;
        ex[1] = 0;
        ex[2] = 0;

        ey[0] = 0;
        ey[1] = 1;
        ey[2] = 0;

        ez[0] = 0;
        ez[1] = 0;
        ez[2] = 1;

        //それぞれの四角形を作る
        Grid[] grids = new Grid[divWidth * divLength];
        // Row-major layout: k steps along the room length (y) and l steps along the width (x). The
        // index is k * divWidth + l, so with divWidth 3, cell k=1, l=2 is stored at 5.
        for (int k = 0; k < divLength; k++)
        {
            for (int l = 0; l < divWidth; l++)
            {
                // Cancellation is checked once per cell. On cancellation the method returns null
                // and drops the partial grid, so callers must handle null.
                if (!cancellationToken.IsCancellationRequested)
                {
                    int num = k * divWidth + l;
                    //x行を固定したときのx列の順番
                    ColumnVector lb = new ColumnVector(3);
                    // The lower-left corner sits on the floor plane z = 0. The other three corners
                    // are offset by one cell width and/or one cell length.
                    lb[0] = width * l;
                    lb[1] = length * k;
                    lb[2] = 0;
                    ColumnVector lt = new ColumnVector(3);
                    lt[0] = lb[0];
                    lt[1] = lb[1] + length;
                    lt[2] = 0;
                    ColumnVector rb = new ColumnVector(3);
                    rb[0] = lb[0] + width;
                    rb[1] = lb[1];
                    rb[2] = 0;
                    ColumnVector rt = new ColumnVector(3);
                    rt[0] = rb[0];
                    rt[1] = lt[1];
                    rt[2] = 0;
                    grids[num] = new(lt, lb, rt, rb);
                }
                else
                {
                    return null;
                }
            }
        }
        // The measuring plane faces +z, up from the floor toward a luminaire hung above it.
        ColumnVector meas_normal = new ColumnVector(3);
        meas_normal[0] = 0;
        meas_normal[1] = 0;
        meas_normal[2] = 1;

        for (int m = 0; m < grids.Length; m++)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                // Converts the centre-point illuminance into flux by multiplying by the cell area,
                // with the luminaire tilt fixed at 0. A value of 50 at the centre of a cell with
                // area 2 gives Phi 100.
                grids[m].Phi = PointByPoint(ies, ies_pos, i_dir, t_dir, meas_normal, grids[m].Position,
                    0) * grids[m].Square;
            }
            else
            {
                return null;
            }
        }
        return grids;
    }
    /// <summary>
    /// 照度をコサイン測光で近似するのではなく、それぞれの測定点を見ている角度として
    /// 光度を決定している。
    /// </summary>
    public static double PointByPoint(
        LM63 ies,
        ColumnVector ies_pos,//つるす位置(x,y,z)
        ColumnVector i_dir,//x^
        ColumnVector t_dir,//y^
        ColumnVector measure_normal,
        ColumnVector measure_pos,//計測点座標(xi,yi,zi)
        double luminaire_tilt_angle)//孤度法
    {
        // Third axis of the luminaire frame, taken from i_dir and t_dir. Together with them it
        // serves as the basis for expressing a direction in luminaire coordinates.
        ColumnVector islide_dir = -ColumnVector.Outer(i_dir, t_dir);//x^×y^;
        // Vector from the light source to the measuring point. If the two points coincide, its
        // norm is 0 and the later divisions produce NaN.
        ColumnVector intvec = measure_pos - ies_pos;//光源位置から見た計測点座標(xi-x,yi-y,zi-z)
        ColumnVector uvec = intvec / ColumnVector.Norm(intvec);//計測点座標ベクトルを単位ベクトルに変換
        //光源から見た任意方向ベクトルを算出
        ColumnVector uvec2 = new(3);
        // Direction in luminaire-local components: [2] lies along i_dir, [1] along t_dir and [0]
        // along islide_dir.
        uvec2[2] = ColumnVector.Inner(uvec, i_dir);
        uvec2[1] = ColumnVector.Inner(uvec, t_dir);
        uvec2[0] = ColumnVector.Inner(uvec, islide_dir);
        double degv = 0;
        double degh = 0;
        switch (ies.DataHeader.PhotometricType)
        {
            case PhotometricType.C://TypeCの場合
                // Type C: the vertical angle is measured from the i_dir axis, and the horizontal
                // angle comes from atan2 in the range -180 to 180 degrees. A point straight along
                // i_dir gives degv 0.
                degv = Math.Acos(uvec2[2]) * 180 / Math.PI;
                degh = Math.Atan2(uvec2[0], uvec2[1]) * 180 / Math.PI;
                break;
            // Types A and B give both angles in -90 to 90 degrees. For degh, equal [0] and [1]
            // components give asin(0.7071), which is 45. A direction exactly along i_dir makes the
            // degh ratio 0/0. Any other PhotometricType leaves both angles at 0.
            case PhotometricType.A:
            case PhotometricType.B:
                /*垂直角度は-180<γ0<180 だから-180<γ<180を適応し反射光もあわせる。
                 角度0<γ<180においては0<sin(γ)<1の範囲におさまるので -　です。
                 角度-180<γ<0においては-1<sin(γ)<0の範囲におさまるので+です。最後に180°+又は-を足す*/
                degv = Math.Asin(uvec2[2]) * 180 / Math.PI;
                /*こっちはそのままでいき、-90<α<90となるので
                0なら0 0.5なら30 -0.5なら-30 0.707 なら45 -0.707なら-45 １なら-90 -1なら90となり逆でよい*/
                degh = Math.Asin(uvec2[1] / Math.Sqrt(Math.Pow(uvec2[0], 2) + Math.Pow(uvec2[1], 2)))
                    * 180 / Math.PI;
                break;
        }
        // Angles are passed in degrees, and the tilt is passed through unchanged.
        double candela = ies.Candela(degh, degv, luminaire_tilt_angle);
        ColumnVector normu = measure_normal / ColumnVector.Norm(measure_normal);
        //Z<d　
        //U_x(X_i-x)+U_y(Y_i-y)+U_z(Z_i-z)<dの座標をD_2(x',y',z')
        ColumnVector ex = new(3), ey = new(3), ez = new(3);
        ex[0] = 1;
        ex[1] = 0;
        ex[2] = 0;

        ey[0] = 0;
        ey[1] = 1;
        ey[2] = 0;

        ez[0] = 0;
        ez[1] = 0;
        ez[2] = 1;
        // Summing the components along the three unit axes rebuilds intvec, so perpendicular is
        // the source-to-point vector.
        ColumnVector perpendicular = ColumnVector.Inner(intvec, ex) * ex + ColumnVector.Inner(intvec, ey) * ey + ColumnVector.Inner(intvec, ez) * ez;
        // Inverse-square cosine law, with the sign flipped because intvec points away from the
        // source. Example: a source 2 above a floor point with normal +z gives a unit vector
        // (0,0,-1), a dot product of -1 and a sign flip to 1; 400 cd then gives 400 / 4 = 100. A
        // surface facing away from the source gets a negative value.
        double calc = -ColumnVector.Inner(perpendicular / ColumnVector.Norm(perpendicular), normu) * candela / Math.Pow(ColumnVector.Norm(perpendicular), 2);
        // NaN, for example from a zero-length vector, is returned as double.MaxValue instead of
        // propagating.
        if (double.IsNaN(calc))
            calc = double.MaxValue;
        return calc;
    }
    /// <summary>
    /// 相互反射を行う
    /// </summary>
    public static InterreflectionReturn Interreflection(
    LM63 ies,
    double Width,
    double Length,
    double Height,
    int DivWidthFloor,
    int DivLengthFloor,
    int DivWidthLeftWall,
    int DivLengthLeftWall,
    int DivWidthRightWall,
    int DivLengthRightWall,
    int DivWidthBackWall,
    int DivLengthBackWall,
    int DivWidthFrontWall,
    int DivLengthFrontWall,
    int DivWidthCeiling,
    int DivLengthCeiling,
    double rho_floor,
    double rho_leftwall,
    double rho_rightwall,
    double rho_backwall,
    double rho_frontwall,
    double rho_ceiling)
    {
        InterreflectionReturn result = new();
        ColumnVector ex = new(3), ey = new(3), ez = new(3), origin = new(3);
        ex[0] = 1;
        ex[1] = 0;
        ex[2] = 0;

        ey[0] = 0;
        ey[1] = 1;
        ey[2] = 0;

        ez[0] = 0;
        ez[1] = 0;
        ez[2] = 1;

        origin[0] = 0;
        origin[1] = 0;
        origin[2] = 0;

        // Surface origins for MakeGrids: upVertex (Width, Length, 0), fVertex (0, Length, 0),
        // zVertex (Width, 0, 0) and wallVertex (0, Length, Height).
        ColumnVector upVertex = new(3);
        upVertex[0] = Width;
        upVertex[1] = Length;
        upVertex[2] = 0;
        ColumnVector fVertex = new(3);
        fVertex[0] = 0;
        fVertex[1] = Length;
        fVertex[2] = 0;
        ColumnVector zVertex = new(3);
        zVertex[0] = Width;
        zVertex[1] = 0;
        zVertex[2] = 0;
        ColumnVector wallVertex = new(3);
        wallVertex[0] = 0;
        wallVertex[1] = Length;
        wallVertex[2] = Height;

        // Each surface maps local (a, b) to origin + a·u + b·v. This places the floor at z=0, the
        // left wall at x=0, the right wall at x=Width, the front wall at y=Length, the back wall
        // at y=0 and the ceiling at z=Height. If Outer is the cross product noted in PointByPoint,
        // each W then points into the room.
        result.floor = MakeGrids(Width, Length, DivWidthFloor, DivLengthFloor, rho_floor, ex, ey, ez, origin);
        result.leftwall = MakeGrids(Length, Height, DivWidthLeftWall, DivLengthLeftWall, rho_leftwall, ey, ez, ex, origin);
        result.rightwall = MakeGrids(Length, Height, DivWidthRightWall, DivLengthRightWall, rho_rightwall, -ey, ez, ex, upVertex);
        result.frontwall = MakeGrids(Width, Height, DivWidthFrontWall, DivLengthFrontWall, rho_frontwall, ex, ez, ey, fVertex);
        result.backwall = MakeGrids(Width, Height, DivWidthBackWall, DivLengthBackWall, rho_backwall, -ex, ez, ey, zVertex);
        result.ceiling = MakeGrids(Width, Length, DivWidthCeiling, DivLengthCeiling, rho_ceiling, ex, -ey, ez, wallVertex);

        // A single luminaire at the room centre, 0.1 below the ceiling.
        ColumnVector pos = new(3);
        pos[0] = Width / 2;
        pos[1] = Length / 2;
        pos[2] = Height - 0.1;
        result.floor = DirectionFlux(ies, result.floor, pos);
        result.leftwall = DirectionFlux(ies, result.leftwall, pos);
        result.rightwall = DirectionFlux(ies, result.rightwall, pos);
        result.backwall = DirectionFlux(ies, result.backwall, pos);
        result.frontwall = DirectionFlux(ies, result.frontwall, pos);
        result.ceiling = DirectionFlux(ies, result.ceiling, pos);

        // The concatenation order (floor, left, right, back, front, ceiling) fixes each patch's
        // matrix index. The list holds the same Grid objects as result, so writing Phi through the
        // list updates result.
        List<Grid> concatedGrids = new();
        concatedGrids.AddRange(result.floor);
        concatedGrids.AddRange(result.leftwall);
        concatedGrids.AddRange(result.rightwall);
        concatedGrids.AddRange(result.backwall);
        concatedGrids.AddRange(result.frontwall);
        concatedGrids.AddRange(result.ceiling);
        int RGSize = concatedGrids.Count;

        // The matrix is square, one row and column per patch: six surfaces of 10 by 10 give 600 by
        // 600. An off-diagonal entry (i, j) is (1/π) times the solid angle of patch i seen from
        // the centre of j, times the cosine between W of j and the direction from j toward i. The
        // diagonal is a placeholder until the next loop.
        Matrix Multi = new(RGSize, RGSize);
        for (int i = 0; i < concatedGrids.Count; i++)
        {
            for (int j = 0; j < concatedGrids.Count; j++)
            {
                if (i == j)
                {
                    Multi[i, j] = 1;
                }
                else
                {
                    ColumnVector distance = concatedGrids[i].Position - concatedGrids[j].Position;
                    distance = distance / ColumnVector.Norm(distance);
                    double CosIn = ColumnVector.Inner(concatedGrids[j].W, distance);
                    double r = 1 / Math.PI;
                    Multi[i, j] = r * SolidAngle(concatedGrids[j].Position, concatedGrids[i]) * CosIn;
                }
            }
        }
        // Replaces each diagonal entry with 1 minus the sum of the off-diagonal entries in its
        // column: an off-diagonal sum of 0.9 gives 0.1. Only off-diagonal cells are read, so the
        // loop order does not matter.
        for (int i = 0; i < Multi.RowSize; i++)
        {
            double columnSum = 0;
            for (int j = 0; j < Multi.ColumnSize; j++)
            {
                if (i != j)
                {
                    columnSum += Multi[j, i];
                }
            }
            Multi[i, i] = 1 - columnSum;
        }
        // Forms I - ρF, scaling column l by that patch's Rho: with ρ 0.5, a diagonal of 0.1
        // becomes 0.95 and an off-diagonal 0.2 becomes -0.1.
        for (int k = 0; k < Multi.RowSize; k++)
        {
            for (int l = 0; l < Multi.ColumnSize; l++)
            {
                if (k == l)
                {
                    Multi[k, l] = 1 - concatedGrids[l].Rho * Multi[k, l];
                }
                else
                {
                    Multi[k, l] = -concatedGrids[l].Rho * Multi[k, l];
                }
            }
        }
        //光の流束を求める
        Matrix directFlux = new Matrix(RGSize, 1);
        for (int k = 0; k < concatedGrids.Count; k++)
        {
            directFlux[k, 0] = concatedGrids[k].Phi;
        }
        // Solves Multi · flux = directFlux through the explicit inverse. The result replaces each
        // patch's direct Phi with its total flux.
        Matrix flux = Multi.Inverse() * directFlux;
        for (int k = 0; k < concatedGrids.Count; k++)
        {
            concatedGrids[k].Phi = flux[k, 0];
        }

        return result;
    }

    /// <summary>
    /// 直射光束を求める
    /// </summary>
    public static Grid[] DirectionFlux(LM63 ies, Grid[] grid, ColumnVector ies_pos)
    {
        // Fixed luminaire orientation: i_dir points straight down (-z) and t_dir points along +y.
        ColumnVector i_dir = new ColumnVector(3);
        i_dir[0] = 0;
        i_dir[1] = 0;
        i_dir[2] = -1;

        ColumnVector t_dir = new ColumnVector(3);
        t_dir[0] = 0;
        t_dir[1] = 1;
        t_dir[2] = 0;

        for (int i = 0; i < grid.Length; i++)
        {
            // Uses each patch's own W as the measuring normal, so the orientation set up in
            // MakeGrids decides the sign of the result.
            grid[i].Phi = grid[i].Square * PointByPoint(ies, ies_pos, i_dir, t_dir, grid[i].W, grid[i].Position, 0);
        }
        return grid;
    }
    /// <summary>
    /// 立体角射影
    /// </summary>
    public static double SolidAngle(ColumnVector pos, Grid grid)
    {
        // Position of pos in the patch frame: x1 and x2 are offsets from the left and right edges
        // along U, y2 and y1 are offsets from the bottom and top edges along V, and z is the
        // height along W.
        double x1 = ColumnVector.Inner(pos - grid.LeftBottom, grid.U);
        double y2 = ColumnVector.Inner(pos - grid.LeftBottom, grid.V);
        double x2 = ColumnVector.Inner(pos - grid.RightBottom, grid.U);
        double y1 = ColumnVector.Inner(pos - grid.LeftTop, grid.V);
        double z = ColumnVector.Inner(pos - grid.LeftBottom, grid.W);
        double x3 = x1 / Math.Sqrt(Math.Pow(x1, 2) + Math.Pow(z, 2));
        double x4 = x2 / Math.Sqrt(Math.Pow(x2, 2) + Math.Pow(z, 2));
        double y3 = y2 / Math.Sqrt(Math.Pow(y2, 2) + Math.Pow(z, 2));
        double y4 = y1 / Math.Sqrt(Math.Pow(y1, 2) + Math.Pow(z, 2));
        // Corner-term formula. For a unit square centred 1 above pos, all four products are ±0.2,
        // giving 4·asin(0.2) ≈ 0.805. When pos lies on the patch plane beside it (z = 0), the
        // ratios become ±1 and the terms cancel to 0.
        return Math.Asin(x4 * y4) + Math.Asin(x3 * y3) - Math.Asin(x4 * y3) - Math.Asin(x3 * y4);
    }
    /// <summary>
    /// グリッドを作る
    /// </summary>
    public static Grid[] MakeGrids(
        double Width,
        double Length,
        int DivWidth,
        int DivLength,
        double Reflection,
        ColumnVector u,
        ColumnVector v,
        ColumnVector w,
        ColumnVector origin)
    {
        // Row-major patches: tate = i % DivWidth and yoko = i / DivWidth, so DivWidth 4 and i=6
        // give tate 2, yoko 1. A DivWidth or DivLength of 0 gives an empty array.
        Grid[] Grids = new Grid[DivWidth * DivLength];
        for (int i = 0; i < Grids.Length; i++)
        {
            int tate = i % DivWidth;
            int yoko = i / DivWidth;
            ColumnVector lb = new ColumnVector(3);
            lb[0] = Width / DivWidth * tate;
            lb[1] = Length / DivLength * yoko;
            lb[2] = 0;
            ColumnVector rb = new ColumnVector(3);
            rb[0] = lb[0] + Width / DivWidth;
            rb[1] = lb[1];
            rb[2] = 0;
            ColumnVector lt = new ColumnVector(3);
            lt[0] = lb[0];
            lt[1] = lb[1] + Length / DivLength;
            lt[2] = 0;
            ColumnVector rt = new ColumnVector(3);
            rt[0] = rb[0];
            rt[1] = lt[1];
            rt[2] = 0;
            // Corners are first built in local (a, b, 0) coordinates and passed to the
            // constructor. The initializer then overwrites all four with origin + a·u + b·v + 0·w.
            Grids[i] = new(lt, lb, rt, rb)
            {
                Rho = Reflection,
                LeftBottom = lb[0] * u + lb[1] * v + lb[2] * w + origin,
                RightBottom = rb[0] * u + rb[1] * v + rb[2] * w + origin,
                LeftTop = lt[0] * u + lt[1] * v + lt[2] * w + origin,
                RightTop = rt[0] * u + rt[1] * v + rt[2] * w + origin,
            };
        }
        return Grids;
    }
    /// <summary>
    /// 四角形間のビュー行列を求める
    /// </summary>
    static public double g(Grid grid1, Grid grid2)
    {
        // With all four sample counts at 1, the loops run once with zero offsets. The sum is then
        // r1·r2/d² between the two patch centres.
        int n_x = 1;
        int n_y = 1;
        double yc = ColumnVector.Inner(grid2.LeftTop, grid2.V);
        double yd = ColumnVector.Inner(grid2.LeftBottom, grid2.V);
        double hy2 = (yc - yd) / n_x;
        double xb = ColumnVector.Inner(grid2.RightBottom, grid2.U);
        double xd = ColumnVector.Inner(grid2.LeftBottom, grid2.U);
        double hx2 = (xb - xd) / n_y;

        int m_x = 1;
        int m_y = 1;
        double yc2 = ColumnVector.Inner(grid1.LeftTop, grid1.V);
        double yd2 = ColumnVector.Inner(grid1.LeftBottom, grid1.V);
        double hy1 = (yc2 - yd2) / m_x;
        double xb2 = ColumnVector.Inner(grid1.RightBottom, grid1.U);
        double xd2 = ColumnVector.Inner(grid1.LeftBottom, grid1.U);
        double hx1 = (xb2 - xd2) / m_y;

        ColumnVector ex = new(3), ey = new(3), ez = new(3);
        ex[0] = 1;
        ex[1] = 0;
        ex[2] = 0;

        ey[0] = 0;
        ey[1] = 1;
        ey[2] = 0;

        ez[0] = 0;
        ez[1] = 0;
        ez[2] = 1;
        double sum = 0;
        for (int i = 0; i < n_x; i++)
        {
            for (int j = 0; j < n_y; j++)
            {
                for (int k = 0; k < m_x; k++)
                {
                    for (int l = 0; l < m_y; l++)
                    {
                        ColumnVector xj = grid1.Position + hx1 * l * grid1.U + hy1 * k * grid1.V;
                        ColumnVector xi = grid2.Position + hx2 * j * grid2.U + hy2 * i * grid2.V;
                        ColumnVector distance = xi - xj;
                        ColumnVector Wki = distance / ColumnVector.Norm(distance);
                        double r1 = ColumnVector.Inner(Wki, grid1.W);
                        double r2 = ColumnVector.Inner(-Wki, grid2.W);
                        // Two facing parallel patches 2 apart give r1 = r2 = 1, so the term is 1/4
                        // = 0.25.
                        sum += r1 * r2 / Math.Pow(ColumnVector.Norm(distance), 2);
                    }
                }
            }
        }
        // NaN, for example from coincident centres, raises LogicException.
        if (double.IsNaN(sum))
        {
            throw new DraroNia.Exceptions.LogicException();
        }
        return sum / (n_y * n_x * m_y * m_x);
    }
}
/// <summary>
/// The six surface arrays filled by Interreflection. After solving, their Phi holds total flux.
/// </summary>
public struct InterreflectionReturn
{
    public Grid[] floor;
    public Grid[] leftwall;
    public Grid[] rightwall;
    public Grid[] backwall;
    public Grid[] frontwall;
    public Grid[] ceiling;
}
