/*
 * Builds the convex hull of a point set with a monotone-chain sweep and answers point-in-hull
 * queries. Algorithm sorts the points by Data2D's own ordering and builds the upper chain with
 * Upper. It builds the lower chain with Lower, which runs Upper on points mirrored through the
 * origin and mirrors the result back, then joins the two chains. IsHit rebuilds the hull with the
 * query point added and reports a hit when that point does not come out as a vertex.
 */
namespace WelsaDex.Geometry;

public class ConvexHull
{
    /// <summary>
    /// Hull vertices in the order Algorithm produces them: the upper chain, then the lower chain.
    /// </summary>
    readonly Data2D[] vertices;
    public int Length => vertices.Length;
    public Data2D this[int index] => vertices[index];
    public ConvexHull(Data2D[] data2Ds)
    {
        vertices = Algorithm(data2Ds);
    }
    /// <summary>
    /// A point that lands on the boundary, or that equals an existing vertex, is kept as a vertex
    /// by Algorithm, so IsHit returns false for it; only points strictly inside return true.
    /// </summary>
    public bool IsHit(Data2D target)
    {
        var newDatas = new Data2D[vertices.Length + 1];
        Array.Copy(vertices, newDatas, vertices.Length);
        newDatas[^1] = target;
        var convexHull2D = Algorithm(newDatas);
        foreach (Data2D data in convexHull2D)
        {
            if (data == target) return false;
        }
        return true;
    }
    static Data2D[] Algorithm(Data2D[] data2Ds)
    {
        // Copies the input into a new list, because Upper sorts the list it is given in place.
        var l = new List<Data2D>(); l.AddRange(data2Ds);
        var upper = Upper(l);
        var lower = Lower(l);
        // Each chain contributes every point except its last; e.g. an upper chain of 4 points and
        // a lower chain of 3 give 5 vertices.
        var result = new Data2D[upper.Count + lower.Count - 2];
        for (int i = 0; i < upper.Count - 1; i++)
        {
            result[i] = new Data2D(upper[i].X, upper[i].Y);
        }
        for (int i = 0; i < lower.Count - 1; i++)
        {
            result[upper.Count - 1 + i] = new Data2D(lower[i].X, lower[i].Y);
        }
        return result;
    }
    /// <summary>
    /// Needs at least two points, since the first two are taken without checks.
    /// </summary>
    static List<Data2D> Upper(List<Data2D> datas)
    {
        var result = new List<Data2D>();
        datas.Sort();
        result.Add(datas[0]);
        result.Add(datas[1]);
        for (int i = 2; i < datas.Count; i++)
        {
            result.Add(datas[i]);
            while (result.Count >= 3)
            {
                // Compares the direction angles of the last two edges; e.g. for (0,0),(1,0),(2,1),
                // slope0 is 0 and slope1 is about 0.785, so the middle point (1,0) is dropped.
                // Equal angles stop the loop, so collinear points stay on the chain.
                double slope0 = Math.Atan2(result[^2].Y - result[^3].Y, result[^2].X - result[^3].X);
                double slope1 = Math.Atan2(result[^1].Y - result[^2].Y, result[^1].X - result[^2].X);
                if (!(slope1 > slope0)) break;
                result.RemoveAt(result.Count - 2);
            }
            
        }
        return result;
    }
    static List<Data2D> Lower(List<Data2D> datas)
    {
        var newPoints = new List<Data2D>();
        for (int i = 0; i < datas.Count; i++)
        {
            // Negating both coordinates turns the lower chain into an upper one, which lets the
            // turn test in Upper be reused unchanged.
            newPoints.Add(new Data2D(-datas[i].X, -datas[i].Y));
        }
        var rawUpper = Upper(newPoints);
        for (int i = 0; i < rawUpper.Count; i++)
        {
            rawUpper[i] = new Data2D(-rawUpper[i].X, -rawUpper[i].Y);
        }
        return rawUpper;
    }
}
