/*
 * Traces one ray through a sequence of refracting surfaces. LensLoad reads surface data from a
 * comma-separated file. The constructor makes the start direction unit length, then calls Trace
 * once per sequence element, feeding each returned point and direction into the next call, adding
 * each SkewReturn to Result and stopping after the first whose cause is not Collision. Trace
 * shifts the point into the surface's frame, intersects the ray with the surface and refracts the
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using WelsaDex;
using DraroNia.Exceptions;

namespace DraroNia.RayTrace;
public class Skew
{
    static readonly string[] separator = new string[] { "," };
    public enum Cause
    {
        /// <summary>
        /// kの判別が負になるなどの理由で計算ができない。
        /// </summary>
        Failure=0,
        /// <summary>
        /// 屈折面で全反射するため屈折光が得られない
        /// </summary>
        TotalReflection=1,
        /// <summary>
        /// Marks a successful step, where Trace set both the point and the new direction; only then
        /// does the constructor go on.
        /// </summary>
        Collision=2,
    };
    /// <summary>
    /// A line becomes a Lens only if its first field does not start with '#' and it has exactly
    /// eight fields; fields 1 to 7 go to r, n and A to E, field 0 is ignored, and a malformed
    /// number makes double.Parse throw. E.g. "1,50,1.5,0,0,0,0,0" gives r = 50, n = 1.5.
    /// </summary>
    static public Lens[] LensLoad(string infile)
    {
        List<Lens> lenses = new();
        using StreamReader sr = new(infile);
        while (!sr.EndOfStream)
        {
            string? str = sr.ReadLine();
            if (str != null)
            {
                string[] table = str.Split(separator, StringSplitOptions.None);
                if (!table[0].StartsWith('#') && table.Length == 8)
                {
                    Lens lens = new()
                    {
                        r = double.Parse(table[1], CultureInfo.InvariantCulture),
                        n = double.Parse(table[2], CultureInfo.InvariantCulture),
                        A = double.Parse(table[3], CultureInfo.InvariantCulture),
                        B = double.Parse(table[4], CultureInfo.InvariantCulture),
                        C = double.Parse(table[5], CultureInfo.InvariantCulture),
                        D = double.Parse(table[6], CultureInfo.InvariantCulture),
                        E = double.Parse(table[7], CultureInfo.InvariantCulture)
                    };
                    lenses.Add(lens);
                }
            }
        }
        sr.Close();
        return lenses.ToArray();
    }

    public TraceResult Result = new();
    public Skew(
        ColumnVector initT,
        ColumnVector initQ,
        Sequence seqInfo)
    {
        var seq = seqInfo.GetSequence();
        ColumnVector t = initT;
        ColumnVector q = new ColumnVector(3);
        // Trace's formulas assume a unit direction; a zero initQ gives NaN components.
        double qnorm = Math.Sqrt(Math.Pow(initQ[0], 2) + Math.Pow(initQ[1], 2) + Math.Pow(initQ[2], 2));
        q[0] = initQ[0] / qnorm;
        q[1] = initQ[1] / qnorm;
        q[2] = initQ[2] / qnorm;
        for (int i = 0; i < seq.Length; i++)
        {
            double n_m = 1;
            double d = 0;
            // The first surface uses n_m = 1 and d = 0, so initT must already be in its frame;
            // later ones use the previous lens's n and the previous element's Distance.
            if (i != 0)
            {
                n_m = seq[i - 1].Lens.n;
                d = seq[i - 1].Distance;
            }
            SkewReturn step = Trace(t, q, d, n_m, seq[i].Lens);
            Result.Add(step);
            if (step.cause != Cause.Collision) break;
            t = step.T!;
            q = step.Q!;
        }
    }
    /// <summary>
    /// Works about the x axis with the origin at the surface vertex after T is shifted back by d.
    /// Returns Failure if the ray misses or the aspheric iteration breaks down, TotalReflection if
    /// no refracted ray exists, else Collision.
    /// </summary>
    public static SkewReturn Trace(
        ColumnVector T,
        ColumnVector Q,
        double d, double n_m,
        Lens lens)
    {
        SkewReturn result = new SkewReturn();
        double tx = T[0];
        double ty = T[1];
        double tz = T[2];
        double qx = Q[0];
        double qy = Q[1];
        double qz = Q[2];

        double k;
        double sqrnum;//平方根の中身
        double sn;
        double m;
        double sqrtx;
        // 屈折点の計算
        k = -((tx - d) * qx + ty * qy + tz * qz);
        // k is the step along the ray to its point nearest the vertex and dx that point's x; b and
        // sqrnum then solve the ray against the sphere x² + y² + z² = 2·lens.r·x.
        double dx = tx - d + k * qx;
        double b = (Math.Pow(tx - d, 2) + Math.Pow(ty, 2) + Math.Pow(tz, 2) - Math.Pow(k, 2)) / lens.r - 2 * dx;
        sqrnum = 1 - 1 / (lens.r * qx * qx) * b;
        if (sqrnum < 0)
        {
            result.cause = Cause.Failure;
            return result;
        }
        // The chosen root, rewritten to avoid subtracting nearly equal numbers. E.g. T = (0, 0,
        // 0), Q = (1, 0, 0), d = 5, lens.r = 10: k = 5, dx = 0, b = 0, sqrnum = 1, m = 5, giving
        // the vertex (0, 0, 0).
        m = k + b / (qx * (1 + Math.Sqrt(sqrnum)));
        result.T = new ColumnVector(3);
        result.T[0] = tx - d + m * qx;
        result.T[1] = ty + m * qy;
        result.T[2] = tz + m * qz;

        //屈折面傾斜角sinθを求める
        double A, B, C;
        if (!lens.IsAspherical)
        {
            A = 1 - result.T[0] / lens.r;
            B = -result.T[1] / lens.r;
            C = -result.T[2] / lens.r;
        }
        else
        {
            double xj = result.T[0];
            double yj = result.T[1];
            double zj = result.T[2];
            // Starting from the sphere point, each pass takes the surface x, fyz, at the current y
            // and z and its normal (A, B, C), then steps along the ray by k1; it stops once x
            // moves by under 1e-10. A, B, C are locals, not lens.A to lens.C, and their last
            // values are used below.
            while (true)
            {

                double r = Math.Pow(yj, 2) + Math.Pow(zj, 2);
                A = Math.Sqrt(1 - r / Math.Pow(lens.r, 2));
                double fyz = lens.r * (1 - A) + lens.A * r + lens.B * Math.Pow(r, 2) + lens.C * Math.Pow(r, 3) + lens.D * Math.Pow(r, 4) + lens.E * Math.Pow(r, 5);
                double dfyz = 1 / lens.r + A * (2 * lens.A + 4 * lens.B * r + 6 * lens.C * Math.Pow(r, 2) + 8 * lens.D * Math.Pow(r, 3) + 10 * lens.E * Math.Pow(r, 4));
                B = -yj * dfyz;
                C = -zj * dfyz;
                double nrm = qx * A + qy * B + qz * C;
                if (Math.Abs(nrm) < 1e-10 || double.IsNaN(nrm))
                {
                    result.cause = Cause.Failure;
                    return result;
                }
                double k1 = A * (fyz - xj) / nrm;
                double xj1 = xj + k1 * qx;
                double yj1 = yj + k1 * qy;
                double zj1 = zj + k1 * qz;
                if (Math.Abs(xj1 - xj) < 1e-10)
                {
                    result.T[0] = xj1;
                    result.T[1] = yj1;
                    result.T[2] = zj1;
                    break;
                }
                xj = xj1;
                yj = yj1;
                zj = zj1;
            }
        }
        //法線ベクトルの大きさと入射角の余弦
        double vnorm = Math.Sqrt(A * A + B * B + C * C);
        sn = (qx * A + qy * B + qz * C) / vnorm;


        //以下は屈折後の方向ベクトルを求める。
        sqrnum = 1 - Math.Pow(n_m / lens.n, 2) * (1 - sn * sn);
        if (sqrnum < 0)
        {
            result.cause = Cause.TotalReflection;
            return result;
        }

        sqrtx = n_m / Math.Abs(n_m) * lens.n / Math.Abs(lens.n) * sn / Math.Abs(sn) * Math.Sqrt(sqrnum);
        double bunsi = Math.Abs(n_m / lens.n);
        double hansyako = sqrtx - bunsi * sn;
        result.Q = new ColumnVector(3);
        // Q = μ·q + (sqrtx − μ·sn)·N̂ with μ = bunsi and N̂ the unit normal. E.g. q and the normal
        // both (1, 0, 0), n_m = 1, lens.n = 1.5: μ ≈ 0.667, sqrtx = 1, hansyako ≈ 0.333, so Q =
        // (1, 0, 0) and the ray goes straight on.
        result.Q[0] = bunsi * qx + hansyako * A / vnorm;
        result.Q[1] = bunsi * qy + hansyako * B / vnorm;
        result.Q[2] = bunsi * qz + hansyako * C / vnorm;
        result.cause = Cause.Collision;

        return result;
    }
}
/// <summary>
/// Q is set only on Collision; T is set once the sphere is hit, so it can be present even when a
/// later stage reports Failure or TotalReflection.
/// </summary>
public struct SkewReturn
{
    public ColumnVector? Q;
    public ColumnVector? T;
    public Skew.Cause cause;
    public SkewReturn()
    {
        this.Q = null;
        this.T = null;
        this.cause = Skew.Cause.Failure;
    }
}
