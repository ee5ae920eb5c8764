/*
 * Represents a row vector by wrapping a private one-row Matrix, so Dimension is that matrix's
 * column count and element i is stored at [0, i]. Arithmetic operators build new vectors and throw
 * DimensionException when lengths differ. Inner, Norm and Outer compute the dot product, the
 * Euclidean length and the three-dimensional cross product. Equality compares length and then
 * every element exactly, and the explicit conversion hands out a separate one-row Matrix copy.
 */
using WelsaDex.Exceptions;

namespace WelsaDex;

public class RowVector
{
    /// <summary>
    /// Always exactly one row; because Matrix rejects a zero column count, every vector here has at
    /// least one element.
    /// </summary>
    private readonly Matrix matrix;

    public int Dimension => matrix.ColumnSize;

    public double this[int index]
    {
        get => matrix[0, index];
        set => matrix[0, index] = value;
    }

    /// <summary>
    /// A dimension below one throws ArgumentException from the Matrix constructor; elements start
    /// at 0.0.
    /// </summary>
    public RowVector(int dimension)
    {
        matrix = new Matrix(1, dimension);
    }

    public RowVector(double[] elems)
    {
        // An empty array also throws, since it asks for zero columns; values are copied, so the
        // caller's array stays independent.
        matrix = new Matrix(1, elems.Length);
        for (var i = 0; i < elems.Length; i++)
        {
            this[i] = elems[i];
        }
    }

    public RowVector(RowVector vector)
    {
        // Deep copy into a new one-row matrix, so the two vectors do not share storage.
        matrix = new Matrix(1, vector.Dimension);
        for (var i = 0; i < vector.Dimension; i++)
        {
            this[i] = vector[i];
        }
    }

    #region operators

    /// <summary>
    /// 単項プラス演算子
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static RowVector operator +(RowVector value)
    {
        // Returns a new copy rather than the operand itself.
        RowVector result = new(value.Dimension);
        for (var i = 0; i < value.Dimension; i++)
        {
            result[i] = value[i];
        }

        return result;
    }

    /// <summary>
    /// 単項マイナス演算子
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static RowVector operator -(RowVector value)
    {
        RowVector result = new(value.Dimension);
        for (var i = 0; i < value.Dimension; i++)
        {
            result[i] = -value[i];
        }

        return result;
    }

    /// <summary>
    /// 行ベクトル和
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static RowVector operator +(RowVector left, RowVector right)
    {
        // Lengths must match, e.g. adding a 2-element and a 3-element vector throws
        // DimensionException.
        if (left.Dimension != right.Dimension)
        {
            throw new DimensionException();
        }

        RowVector result = new(left.Dimension);
        for (var i = 0; i < left.Dimension; i++)
        {
            result[i] = left[i] + right[i];
        }

        return result;
    }

    /// <summary>
    /// 行ベクトル差
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static RowVector operator -(RowVector left, RowVector right)
    {
        // Same length rule as the sum.
        if (left.Dimension != right.Dimension)
        {
            throw new DimensionException();
        }

        RowVector result = new(left.Dimension);
        for (var i = 0; i < left.Dimension; i++)
        {
            result[i] = left[i] - right[i];
        }

        return result;    
    }

    /// <summary>
    /// 行ベクトルのスカラー倍
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static RowVector operator *(double left, RowVector right)
    {
        // Every entry is scaled into a new vector, and the operand stays unchanged.
        RowVector result = new(right.Dimension);
        for (var i = 0; i < right.Dimension; i++)
        {
            result[i] = left * right[i];
        }

        return result;
    }

    /// <summary>
    /// 行ベクトルのスカラー倍
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static RowVector operator *(RowVector left, double right)
    {
        return right * left;
    }

    /// <summary>
    /// 行ベクトルのスカラー商
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static RowVector operator /(RowVector left, double right)
    {
        // A zero divisor yields +Infinity as the factor, so nonzero entries become infinite and
        // zero entries become NaN rather than throwing.
        return (1 / right) * left;
    }

    /// <summary>
    /// 行ベクトルから行列表現へと変換する。
    /// </summary>
    /// <param name="value"></param>
    public static explicit operator Matrix(RowVector value)
    {
        // Builds a separate one-row matrix instead of exposing the wrapped one, so edits to the
        // result do not reach this vector.
        Matrix result = new(1, value.Dimension);
        for (var i = 0; i < value.Dimension; i++)
        {
            result[0, i] = value[i];
        }

        return result;
    }

    #endregion

    /// <summary>
    /// 行ベクトルの内積
    /// </summary>
    /// <param name="left">内積を取る行ベクトル</param>
    /// <param name="right">内積を取る行ベクトル</param>
    /// <returns>内積の値</returns>
    public static double Inner(RowVector left, RowVector right)
    {
        if (left.Dimension != right.Dimension)
        {
            throw new DimensionException();
        }

        // Sum of the products of matching entries, e.g. (1, 2, 3) with (4, 5, 6) gives 4 + 10 + 18
        // = 32.
        double result = 0;
        for (var i = 0; i < left.Dimension; i++)
        {
            result += left[i] * right[i];
        }

        return result;
    }

    /// <summary>
    /// 行ベクトルのノルム
    /// </summary>
    /// <param name="value">ノルムを取る行ベクトル</param>
    /// <returns>行ベクトルのノルム</returns>
    public static double Norm(RowVector value)
    {
        // Euclidean length from the inner product with itself, e.g. (3, 4) gives sqrt(9 + 16) = 5.
        return Math.Sqrt(Inner(value, value));
    }

    /// <summary>
    /// 行ベクトルの外積
    /// </summary>
    /// <param name="left">左の行ベクトル</param>
    /// <param name="right">右の行ベクトル</param>
    /// <returns>外積くべくとる</returns>
    public static RowVector Outer(RowVector left, RowVector right)
    {
        // Defined only for three-dimensional vectors; any other length in either operand throws
        // DimensionException.
        if (left.Dimension != 3)
        {
            throw new DimensionException();
        }

        if (right.Dimension != 3)
        {
            throw new DimensionException();
        }

        // Cross-product components; e.g. (1, 0, 0) and (0, 1, 0) give 0*0 - 0*1 = 0, 0*0 - 1*0 = 0
        // and 1*1 - 0*0 = 1, that is (0, 0, 1). Swapping the operands negates the result.
        RowVector result = new(3)
        {
            [0] = left[1] * right[2] - left[2] * right[1],
            [1] = left[2] * right[0] - left[0] * right[2],
            [2] = left[0] * right[1] - left[1] * right[0]
        };

        return result;
    }

    public override int GetHashCode()
    {
        return matrix.GetHashCode();
    }

    #region compare operators

    /// <summary>
    /// 等値演算子
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static bool operator ==(RowVector? left, RowVector? right)
    {
        // Two nulls are equal and one null is not; otherwise only length and elements are
        // compared, without the exact-type check that Equals applies.
        if (left is null && right is null)
        {
            return true;
        }

        if (left is null)
        {
            return false;
        }

        if (right is null)
        {
            return false;
        }

        return ElementsEquals(left, right);
    }

    public static bool operator !=(RowVector? left, RowVector? right)
    {
        return !(left == right);
    }

    public bool Equals(RowVector? value)
    {
        return Equals((object?)value);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (obj is null)
        {
            return false;
        }

        // Requires identical runtime types, so a derived vector never equals a plain RowVector
        // here.
        if (GetType() != obj.GetType())
        {
            return false;
        }

        RowVector value = (RowVector)obj;

        return ElementsEquals(this, value);

    }

    private static bool ElementsEquals(RowVector left, RowVector right)
    {
        if (left.Dimension != right.Dimension)
        {
            return false;
        }

        for (var i = 0; i < left.Dimension; i++)
        {
            // Exact comparison with no tolerance: NaN never matches, while 0.0 and -0.0 do.
            if (left[i] != right[i])
            {
                return false;
            }
        }

        return true;
    }
    #endregion

    public override string ToString()
    {
        return ToString(null, null);
    }

    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        // Entries are joined by a bare comma with no space and no line break, e.g. 1,2,3; a null
        // format and provider fall back to double's default formatting.
        var result = "";
        for (var i = 0; i < Dimension; i++)
        {
            if (i == Dimension - 1)
            {
                result += this[i].ToString(format, formatProvider);

            }
            else
            {
                result += this[i].ToString(format, formatProvider) + ",";
            }
        }

        return result;
    }

}
