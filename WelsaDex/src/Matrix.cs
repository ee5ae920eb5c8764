/*
 * Stores a dense matrix of doubles in a two-dimensional array and builds every arithmetic result
 * as a new Matrix, while the row and column operations change the instance in place. Operators
 * check shapes first and throw SizeException on a mismatch. Matrix multiplication runs one task
 * per result row and waits for all of them before returning. Rows and columns are read out through
 * GetRow and GetColumn as fresh vector copies, which the product and swap methods rely on.
 * Equality compares shape and then every element exactly, and determinant and inverse are handed
 * to MatLib.
 */
using WelsaDex.Exceptions;

namespace WelsaDex;

public class Matrix : IEquatable<Matrix>, IFormattable
{
    /// <summary>
    /// The shape is fixed at construction and nothing resizes the array, so RowSize and ColumnSize
    /// never change for an instance.
    /// </summary>
    private readonly double[,] _elems;

    public int RowSize => _elems.GetLength(0);

    public int ColumnSize => _elems.GetLength(1);

    /// <summary>
    /// Row index first, column index second; only the array's own bounds check applies, so an index
    /// outside the shape throws IndexOutOfRangeException.
    /// </summary>
    public double this[int row, int column]
    {
        get
        {
            return _elems[row, column];
        }
        set
        {
            _elems[row, column] = value;
        }
    }

    public Matrix(int row, int column)
    {
        // Both sizes must be at least one, and a zero in either throws ArgumentException. Elements
        // start at 0.0 from the array's default, which UnitMatrix and the product rely on.
        if (row <= 0 || column <= 0)
        {
            throw new ArgumentException("row or column less than zero.");
        }

        _elems = new double[row, column];
    }

    public Matrix(double[,] elems)
    {
        // Copies element by element, so later changes to the caller's array do not reach this
        // matrix. No size check runs here, so the shape follows the source array exactly.
        _elems = new double[elems.GetLength(0), elems.GetLength(1)];
        for (var i = 0; i < RowSize; i++)
        {
            for (var j = 0; j < ColumnSize; j++)
            {
                this[i, j] = elems[i, j];
            }
        }
    }

    public Matrix(Matrix value)
    {
        // Deep copy: the new matrix gets its own array, so editing either matrix leaves the other
        // unchanged.
        _elems = new double[value.RowSize, value.ColumnSize];
        for (var j = 0; j < value.ColumnSize; j++)
        {
            for (var i = 0; i < value.RowSize; i++)
            {
                this[i, j] = value[i, j];
            }
        }
    }

    public override int GetHashCode()
    {
        var hash = new HashCode();
        foreach (var elem in _elems) hash.Add(elem);
        return hash.ToHashCode();
    }

    public Matrix Transpose()
    {
        // Swaps the shape, e.g. a 2x3 matrix yields a 3x2 result, with result[j, i] taken from
        // this[i, j].
        Matrix result = new(ColumnSize, RowSize);

        for (var j = 0; j < ColumnSize; j++)
        {
            for (var i = 0; i < RowSize; i++)
            {
                result[j, i] = this[i, j];
            }
        }

        return result;
    }

    public RowVector GetRow(int row)
    {
        // Returns a copy of the row, not a view, so writing to it does not change this matrix.
        RowVector result = new(ColumnSize);
        for (var i = 0; i < ColumnSize; i++)
        {
            result[i] = this[row, i];
        }

        return result;
    }

    public ColumnVector GetColumn(int column)
    {
        // Also a copy, of length RowSize, filled top to bottom from the given column.
        ColumnVector result = new(RowSize);
        for (var j = 0; j < RowSize; j++)
        {
            result[j] = this[j, column];
        }

        return result;
    }

    public static bool operator ==(Matrix? left, Matrix? right)
    {
        // Two nulls are equal and one null is not; otherwise only shape and elements count,
        // without the exact-type check that Equals applies.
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

    public static bool operator !=(Matrix? left, Matrix? right)
    {
        return !(left == right);
    }

    public bool Equals(Matrix? other)
    {
        // Routes through Equals(object), so the exact-type check there applies here too.
        return Equals((object?)other);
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

        // Requires identical runtime types, so an instance of a derived class never equals a plain
        // Matrix here, even when it holds the same elements.
        if (GetType() != obj.GetType())
        {
            return false;
        }
        Matrix value = (Matrix)obj;

        return ElementsEquals(this, value);
    }

    private static bool ElementsEquals(Matrix left, Matrix right)
    {
        // Different shapes are unequal before any element is read.
        if (left.RowSize != right.RowSize)
        {
            return false;
        }

        if (left.ColumnSize != right.ColumnSize)
        {
            return false;
        }

        for (var i = 0; i < left.RowSize; i++)
        {
            for (var j = 0; j < left.ColumnSize; j++)
            {
                // Exact double comparison with no tolerance: a NaN element makes a matrix unequal
                // even to its own copy, while 0.0 and -0.0 count as equal.
                if (left[i, j] != right[i, j])
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 単項プラス演算子
    /// </summary>
    /// <param name="value">行列</param>
    /// <returns>行列</returns>
    public static Matrix operator +(Matrix value)
    {
        // Returns a new copy rather than the operand itself, so the result can be changed
        // independently.
        Matrix result = new(value.RowSize, value.ColumnSize);
        for (var j = 0; j < value.ColumnSize; j++)
        {
            for (var i = 0; i < value.RowSize; i++)
            {
                result[i, j] = value[i, j];
            }
        }

        return result;
    }

    /// <summary>
    /// 単項マイナス演算子
    /// </summary>
    /// <param name="value">行列</param>
    /// <returns>行列</returns>
    public static Matrix operator -(Matrix value)
    {
        Matrix result = new(value.RowSize, value.ColumnSize);
        for (var j = 0; j < value.ColumnSize; j++)
        {
            for (var i = 0; i < value.RowSize; i++)
            {
                result[i, j] = -value[i, j];
            }
        }

        return result;
    }

    /// <summary>
    /// 行列和
    /// </summary>
    /// <param name="left">足される行列</param>
    /// <param name="right">足す行列</param>
    /// <returns>行列</returns>
    public static Matrix operator +(Matrix left, Matrix right)
    {
        // Both dimensions must match, and either mismatch throws SizeException, e.g. adding a 2x3
        // and a 3x2 matrix.
        if (left.ColumnSize != right.ColumnSize)
        {
            throw new SizeException();
        }

        if (left.RowSize != right.RowSize)
        {
            throw new SizeException();
        }

        Matrix result = new(left.RowSize, left.ColumnSize);
        for (var j = 0; j < left.ColumnSize; j++)
        {
            for (var i = 0; i < left.RowSize; i++)
            {
                result[i, j] = left[i, j] + right[i, j];
            }
        }

        return result;
    }

    /// <summary>
    /// 行列差
    /// </summary>
    /// <param name="left">被作用行列</param>
    /// <param name="right">作用行列</param>
    /// <returns>行列</returns>
    public static Matrix operator -(Matrix left, Matrix right)
    {
        // Same shape rule as the sum: identical row and column counts or SizeException.
        if (left.ColumnSize != right.ColumnSize)
        {
            throw new SizeException();
        }

        if (left.RowSize != right.RowSize)
        {
            throw new SizeException();
        }

        Matrix result = new(left.RowSize, left.ColumnSize);
        for (var j = 0; j < left.ColumnSize; j++)
        {
            for (var i = 0; i < left.RowSize; i++)
            {
                result[i, j] = left[i, j] - right[i, j];
            }
        }

        return result;
    }

    /// <summary>
    /// 行列スカラー倍
    /// </summary>
    /// <param name="left">スカラー</param>
    /// <param name="right">行列</param>
    /// <returns>行列</returns>
    public static Matrix operator *(double left, Matrix right)
    {
        Matrix result = new(right.RowSize, right.ColumnSize);
        for (var j = 0; j < right.ColumnSize; j++)
        {
            for (var i = 0; i < right.RowSize; i++)
            {
                result[i, j] = left * right[i, j]; 
            }
        }

        return result;
    }

    /// <summary>
    /// 行列スカラー倍
    /// </summary>
    /// <param name="left">行列</param>
    /// <param name="right">スカラー</param>
    /// <returns>行列</returns>
    public static Matrix operator *(Matrix left, double right)
    {
        // Delegates to the scalar-first form, so both operand orders give the same result.
        return right * left;
    }

    /// <summary>
    /// 行列と列ベクトルの積（n x 1 の行列）
    /// </summary>
    public static Matrix operator *(Matrix left, ColumnVector right)
    {
        return left * (Matrix)right;
    }

    /// <summary>
    /// 行列乗法
    /// </summary>
    /// <param name="left">行列A</param>
    /// <param name="right">行列B</param>
    /// <returns>行列AB</returns>
    public static Matrix operator *(Matrix left, Matrix right)
    {
        // Inner dimensions must agree: a 2x3 left operand needs a 3-row right operand, and the
        // result is 2 rows by the right operand's column count.
        if (left.ColumnSize != right.RowSize)
        {
            throw new SizeException();
        }

        // Starts all zero, which Product needs because it accumulates into each entry with +=.
        Matrix result = new Matrix(left.RowSize, right.ColumnSize);

        // One task per result row; each task writes only its own row of result, so no two tasks
        // write the same entry.
        Task[] tasks = new Task[left.RowSize];

        for (var i = 0; i < left.RowSize; i++)
        {
            // Declared inside the loop so every lambda captures its own copy with its own row
            // number; a single variable shared across iterations would let tasks see a later row.
            ProductArg args = new()
            {
                x = left,
                y = right,
                row = i,
                z = result
            };

            tasks[i] = Task.Run(() =>
            {
                Product(args);
            });
        }

        for (var i = 0; i < tasks.Length; i++)
        {
            // Every task must finish before returning, or the caller could read rows still being
            // filled; a failure inside a task surfaces here as an AggregateException.
            tasks[i].Wait();
        }

        return result;
    }

    private struct ProductArg
    {
        public Matrix x;
        public Matrix y;
        public int row;
        public Matrix z;
    }

    /// <summary>
    /// Computes row i of the product: z[i, j] is the sum over k of x[i, k] * y[k, j]; e.g. row (1,
    /// 2) times column (3, 4) gives 1*3 + 2*4 = 11.
    /// </summary>
    private static void Product(ProductArg arg)
    {
        var i = arg.row;
        var x = arg.x;
        var y = arg.y;
        var z = arg.z;

        var rowVector = x.GetRow(i);
        for (var j = 0; j < y.ColumnSize; j++)
        {
            // The column is copied afresh for each j and again in each task.
            ColumnVector columnVector = y.GetColumn(j);
            for (var k = 0; k < rowVector.Dimension; k++)
            {
                z[i, j] += rowVector[k] * columnVector[k];
            }
        }
    }

    /// <summary>
    /// 行列スカラー商
    /// </summary>
    /// <param name="left">行列</param>
    /// <param name="right">スカラー</param>
    /// <returns>行列</returns>
    public static Matrix operator /(Matrix left, double right)
    {
        // Multiplies by the reciprocal; a zero divisor gives 1/0 = +Infinity, so nonzero elements
        // become infinite and zero elements become NaN, with no exception.
        return (1 / right) * left;
    }

    /// <summary>
    /// 行に係数を掛ける
    /// </summary>
    /// <param name="row">目的の行番号</param>
    /// <param name="coef">係数</param>
    public void ProductRow(int row, double coef)
    {
        // Changes this matrix in place; a coefficient of 0 clears the row.
        for (var j = 0; j < ColumnSize; j++)
        {
            this[row, j] *= coef;
        }
    }

    /// <summary>
    /// 列に係数を掛ける
    /// </summary>
    /// <param name="column">目的の列番号</param>
    /// <param name="coef">係数</param>
    public void ProductColumn(int column, double coef)
    {
        for (var i = 0; i < RowSize; i++)
        {
            this[i, column] *= coef;
        }
    }

    /// <summary>
    /// 行に行ベクトルを足す
    /// </summary>
    /// <param name="row">足される行番号</param>
    /// <param name="rowVector">足す行ベクトル</param>
    public void AddRow(int row, RowVector rowVector)
    {
        // The vector must have one entry per column; the row index itself is checked only by the
        // array access.
        if (rowVector.Dimension != ColumnSize)
        {
            throw new SizeException();
        }
        for (var j = 0; j < ColumnSize; j++)
        {
            this[row, j] += rowVector[j];
        }
    }

    /// <summary>
    /// 列に列ベクトルを足す
    /// </summary>
    /// <param name="column">足される列番号</param>
    /// <param name="columnVector">足す列ベクトル</param>
    public void AddColumn(int column, ColumnVector columnVector)
    {
        // One entry per row is required; the column of this matrix is changed in place.
        if (columnVector.Dimension != RowSize)
        {
            throw new SizeException();
        }
        for (var i = 0; i < RowSize; i++)
        {
            this[i, column] += columnVector[i];
        }
    }

    /// <summary>
    /// 行スワップ
    /// </summary>
    /// <param name="row1">1行目番号</param>
    /// <param name="row2">2行目番号</param>
    public void SwapRow(int row1, int row2)
    {
        // Equal indices leave the matrix untouched.
        if (row1 == row2)
        {
            return;
        }

        // Both rows are copied out before any write, so overwriting one row does not lose the
        // values needed for the other.
        RowVector rowVector1 = GetRow(row1);
        RowVector rowVector2 = GetRow(row2);

        for (var j = 0; j < ColumnSize; j++)
        {
            this[row2, j] = rowVector1[j];
            this[row1, j] = rowVector2[j];
        }
    }

    /// <summary>
    /// 列スワップ
    /// </summary>
    /// <param name="column1">1列目番号</param>
    /// <param name="column2">2列目番号</param>
    public void SwapColumn(int column1, int column2)
    {
        if (column1 == column2)
        {
            return;
        }

        // Copies both columns first for the same reason as in SwapRow.
        ColumnVector columnVector1 = GetColumn(column1);
        ColumnVector columnVector2 = GetColumn(column2);

        for (var i = 0; i < RowSize; i++)
        {
            this[i, column1] = columnVector2[i];
            this[i, column2] = columnVector1[i];
        }
    }

    /// <summary>
    /// 行列式
    /// </summary>
    /// <returns>行列式の値</returns>
    public double Determinant()
    {
        // Delegates to MatLib and passes this matrix as it is.
        return MatLib.Determinant(this);
    }

    /// <summary>
    /// 逆行列
    /// </summary>
    /// <returns>逆行列</returns>
    public Matrix Inverse()
    {
        return MatLib.Inverse(this);
    }

    /// <summary>
    /// 単位行列
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public static Matrix UnitMatrix(int size)
    {
        // A size below one throws through the constructor; off-diagonal entries stay at their
        // default 0.0.
        Matrix result = new(size, size);
        for (var i = 0; i < size; i++)
        {
            result[i, i] = 1.0;
        }

        return result;
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    public virtual string ToString(string? format, IFormatProvider? formatProvider)
    {
        var result = "";
        for (var row = 0; row < RowSize; row++)
        {
            // Stops one short of the last column so the last element gets the line break instead
            // of a separator.
            for (var column = 0; column < ColumnSize - 1; column++)
            {
                result += this[row, column].ToString(format, formatProvider) + ", ";
            }

            result += this[row, ColumnSize - 1].ToString(format, formatProvider) + Environment.NewLine;
        }

        return result;
    }

    public static explicit operator ColumnVector[](Matrix value)
    {
        // One ColumnVector per column, each of length RowSize; e.g. a 2x3 matrix gives three
        // vectors of two entries.
        ColumnVector[] result = new ColumnVector[value.ColumnSize];
        for (var i = 0; i < result.Length; i++)
        {
            result[i] = new ColumnVector(value.RowSize);

            for (var j = 0; j < value.RowSize; j++)
            {
                result[i][j] = value[j, i];
            }
        }

        return result;
    }

    public static explicit operator RowVector[](Matrix value)
    {
        // One RowVector per row, with each element copied, so later edits to the vectors leave the
        // matrix unchanged.
        RowVector[] result = new RowVector[value.RowSize];
        for (var i = 0; i < result.Length; i++)
        {
            result[i] = new RowVector(value.ColumnSize);

            for (var j = 0; j < value.ColumnSize; j++)
            {
                result[i][j] = value[i, j];
            }
        }

        return result;
    }
}
