/*
 * Stores a complex matrix in a private two-dimensional array and builds everything on its indexer
 * and its two size properties. Operators return new matrices and never change their operands,
 * while ProductRow, ProductColumn, AddRow, AddColumn, SwapRow and SwapColumn change this instance
 * in place. Matrix multiplication runs one task per result row; each task reads one row of the
 * left operand and the columns of the right operand, and writes only its own row. GetRow and
 * GetColumn copy into the complex vector types, which are themselves backed by one-row or
 * one-column matrices, and Determinant and Inverse pass this instance to MatLib.
 */
using System;
using System.Numerics;
using WelsaDex.Exceptions;
using System.Threading.Tasks;

namespace WelsaDex
{
    /// <summary>
    /// 複素係数行列を定義し，演算を可能にするクラス．
    /// </summary>
    public class ComplexMatrix : IEquatable<ComplexMatrix>, IFormattable
    {
        /// <summary>
        /// 行列の成分
        /// </summary>
        private readonly Complex[,] _elems;

        /// <summary>
        /// 行列の行の行数を返す．
        /// </summary>
        public int RowSize
        {
            get
            {
                // RowSize and ColumnSize come straight from the array, whose shape is fixed once
                // constructed; no member resizes it.
                return this._elems.GetLength(0);
            }
        }

        /// <summary>
        /// 行列の列の行数を返す．
        /// </summary>
        public int ColumnSize
        {
            get
            {
                return this._elems.GetLength(1);
            }
        }

        /// <summary>
        /// 行列の各成分に行数・列数で直接アクセスし，取得・変更する共通の手段を提供する．
        /// </summary>
        public Complex this[int row, int column]
        {
            set
            {
                // Writes go straight into the array with no check beyond the array's own bounds,
                // which throw IndexOutOfRangeException.
                this._elems[row, column] = value;
            }
            get
            {
                return this._elems[row, column];
            }
        }

        public ComplexMatrix(int row, int column)
        {
            // Zero or negative sizes throw ArgumentException, so matrices made this way, and the
            // vectors built on them, always have at least one row and one column.
            if(row<=0||column<=0)
            {
                throw new ArgumentException("row or column less than zero.");
            }
            _elems = new Complex[row, column];
        }
        public ComplexMatrix(Complex[,] elems)
        {
            // Copies the source array element by element, so later writes to that array do not
            // reach the matrix.
            this._elems = new Complex[elems.GetLength(0), elems.GetLength(1)];
            for (int row = 0; row < this.RowSize; row++)
                for (int column = 0; column < this.ColumnSize; column++)
                    this[row, column] = elems[row, column];
        }
        public ComplexMatrix(ComplexMatrix value)
        {
            // Allocates a new array of the same shape and copies it column by column, so the new
            // matrix shares no storage with value.
            this._elems = new Complex[value.RowSize, value.ColumnSize];
            for (int column = 0; column < value.ColumnSize; column++)
                for (int row = 0; row < value.RowSize; row++)
                    this[row, column] = value[row, column];
        }

        #region 比較・ハッシュ
        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            foreach (Complex elem in this._elems) hash.Add(elem);
            return hash.ToHashCode();
        }
        #endregion

        #region 特殊な変形

        /// <summary>
        /// 転置行列を返す．
        /// </summary>
        /// <returns>転置した行列</returns>
        public ComplexMatrix Transpose()
        {
            // The result has its sizes swapped, so a 2-by-3 matrix becomes 3-by-2, with element
            // [r, c] moved to [c, r].
            ComplexMatrix matrix = new ComplexMatrix(this.ColumnSize, this.RowSize);
            for (int column = 0; column < this.ColumnSize; column++)
            {
                for (int row = 0; row < this.RowSize; row++)
                {
                    matrix[column, row] = this[row, column];
                }
            }

            return matrix;
        }

        public ComplexMatrix Conjugate()
        {
            ComplexMatrix matrix = new ComplexMatrix(this.RowSize, this.ColumnSize);
            for (int column = 0; column < this.ColumnSize; column++)
            {
                for (int row = 0; row < this.RowSize; row++)
                {
                    // Negates only the imaginary part and keeps the shape, so 3 - 4i becomes 3 +
                    // 4i. Transpose is not applied here; the vector Inner methods call both.
                    matrix[row, column] = new Complex(this[row, column].Real, -this[row, column].Imaginary);
                }
            }

            return matrix;
        }

        /// <summary>
        /// 行列の行を取り出す．
        /// </summary>
        /// <param name="row">取り出したい行の行数</param>
        /// <return>横ベクトル</return>
        public ComplexRowVector GetRow(int row)
        {
            // The row is copied into a new vector, so changing the vector leaves the matrix as it
            // was.
            ComplexRowVector result = new ComplexRowVector(this.ColumnSize);
            for (int column = 0; column < this.ColumnSize; column++)
            {
                result[column] = this[row, column];
            }

            return result;
        }

        /// <summary>
        /// 行列の列を取り出す．
        /// </summary>
        /// <param name="column">取り出したい行の列数</param>
        /// <return>縦ベクトル</return>
        public ComplexColumnVector GetColumn(int column)
        {
            // The column is copied the same way, and an out-of-range index surfaces as
            // IndexOutOfRangeException from the array on the first read.
            ComplexColumnVector result = new ComplexColumnVector(this.RowSize);

            for (int row = 0; row < this.RowSize; row++)
            {
                result[row] = this[row, column];
            }

            return result;
        }

        #endregion

        #region 等値演算子
        public static bool operator ==(ComplexMatrix? left, ComplexMatrix? right)
        {
            // Null handling matches the vector types: two nulls are equal and one null is unequal.
            if (left is null && right is null)
            {
                return true;
            }
            else if (left is null)
            {
                return false;
            }
            else if (right is null)
            {
                return false;
            }

            return ElementsEquals(left, right);
        }
        public static bool operator !=(ComplexMatrix? left, ComplexMatrix? right)
        {
            return !(left == right);
        }
        public bool Equals(ComplexMatrix? other)
        {
            // Delegates to the object overload, so both Equals forms share the reference, null and
            // exact-type checks.
            return this.Equals((object?)other);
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
            // Requires identical runtime types, so a derived matrix never equals a base
            // ComplexMatrix.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            ComplexMatrix value = (ComplexMatrix)obj;
            return ElementsEquals(this, value);
        }
        private static bool ElementsEquals(ComplexMatrix left, ComplexMatrix right)
        {
            // Matrices of different shapes are unequal, not an error; otherwise the elements are
            // compared exactly, stopping at the first mismatch.
            if (left.RowSize != right.RowSize)
            {
                return false;
            }
            if (left.ColumnSize != right.ColumnSize)
            {
                return false;
            }

            for (int row = 0; row < left.RowSize; row++)
            {
                for (int column = 0; column < left.ColumnSize; column++)
                {
                    if (left[row, column] != right[row, column])
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region 単項演算子
        /// <summary>
        /// 行列の正負を反転させる．+Aと-Aで示されるものは，前者が行列，後者が-1倍の行列のクローンになる．
        /// </summary>
        public static ComplexMatrix operator +(ComplexMatrix value)
        {
            // Unary plus returns a new copy, not the same instance, so the caller can change the
            // result without touching value.
            ComplexMatrix result = new ComplexMatrix(value.RowSize, value.ColumnSize);
            for (int column = 0; column < value.ColumnSize; column++)
            {
                for (int row = 0; row < value.RowSize; row++)
                {
                    result[row, column] = value[row, column];
                }
            }

            return result;
        }

        /// <summary>
        /// 行列の正負を反転させる．+Aと-Aで示されるものは，前者が行列，後者が-1倍の行列のクローンになる．
        /// </summary>
        public static ComplexMatrix operator -(ComplexMatrix value)
        {
            ComplexMatrix result = new ComplexMatrix(value.RowSize, value.ColumnSize);
            for (int column = 0; column < value.ColumnSize; column++)
            {
                for (int row = 0; row < value.RowSize; row++)
                {
                    // Negation flips the sign of both parts of each element, which is different
                    // from Conjugate.
                    result[row, column] = -value[row, column];
                }
            }

            return result;
        }
        #endregion

        #region 二項演算子
        /// <summary>
        /// 二つの行列を足し合わせる．
        /// </summary>
        /// <exception cref="SizeException">行列の行の行数・列の行数が異なる</exception>
        public static ComplexMatrix operator +(ComplexMatrix left, ComplexMatrix right)
        {
            // Both sizes must match exactly, so adding a 2-by-3 and a 3-by-2 matrix throws
            // SizeException even though they hold the same number of elements.
            if (left.ColumnSize != right.ColumnSize)
            {
                throw new SizeException();
            }
            if (left.RowSize != right.RowSize)
            {
                throw new SizeException();
            }

            ComplexMatrix result = new ComplexMatrix(left.RowSize, left.ColumnSize);
            for (int column = 0; column < left.ColumnSize; column++)
            {
                for (int row = 0; row < left.RowSize; row++)
                {
                    result[row, column] = left[row, column] + right[row, column];
                }
            }

            return result;
        }

        /// <summary>
        /// 二つの行列の差を計算する．
        /// </summary>
        /// <exception cref="SizeException">行列の行の行数・列の行数が異なる</exception>
        public static ComplexMatrix operator -(ComplexMatrix left, ComplexMatrix right)
        {
            if (left.ColumnSize != right.ColumnSize)
            {
                throw new SizeException();
            }
            if (left.RowSize != right.RowSize)
            {
                throw new SizeException();
            }

            ComplexMatrix result = new ComplexMatrix(left.RowSize, left.ColumnSize);
            for (int column = 0; column < left.ColumnSize; column++)
            {
                for (int row = 0; row < left.RowSize; row++)
                {
                    result[row, column] = left[row, column] - right[row, column];
                }
            }

            return result;
        }

        /// <summary>
        /// 行列をスカラー倍する．
        /// </summary>
        public static ComplexMatrix operator *(Complex left, ComplexMatrix right)
        {
            // Each element is multiplied by the complex scalar into a new matrix, and the
            // scalar-on-the-right form and division reuse this operator.
            ComplexMatrix result = new ComplexMatrix(right.RowSize, right.ColumnSize);
            for (int column = 0; column < right.ColumnSize; column++)
            {
                for (int row = 0; row < right.RowSize; row++)
                {
                    result[row, column] = left * right[row, column];
                }
            }

            return result;
        }

        /// <summary>
        /// 行列をスカラー倍する．
        /// </summary>
        public static ComplexMatrix operator *(ComplexMatrix left, Complex right)
        {
            return right * left;
        }

        /// <summary>
        /// 行列と列ベクトルの積（n x 1 の行列）を計算する．
        /// </summary>
        public static ComplexMatrix operator *(ComplexMatrix left, ComplexColumnVector right)
        {
            return left * (ComplexMatrix)right;
        }

        /// <summary>
        /// 行列の積を計算する．
        /// </summary>
        public static ComplexMatrix operator *(ComplexMatrix left, ComplexMatrix right)
        {
            // Left's column count must equal right's row count: a 2-by-3 times a 3-by-4 matrix
            // gives a 2-by-4 result, while a 2-by-3 times a 2-by-3 matrix throws SizeException.
            if (left.ColumnSize != right.RowSize)
            {
                throw new SizeException();
            }

            // The result starts with every element at zero, which the += accumulation in Product
            // relies on.
            ComplexMatrix result = new ComplexMatrix(left.RowSize, right.ColumnSize);
            Task[] tasks = new Task[left.RowSize];
            for (int row = 0; row < left.RowSize; row++)
            {
                // The struct is declared inside the loop, so each lambda captures a separate
                // variable with its own row. A single variable shared across iterations would let
                // the tasks see later row values.
                ProductArg arg = new ProductArg
                {
                    x = left,
                    y = right,
                    row = row,
                    z = result,
                };
                // Each task writes only to its own row of result, so no two tasks touch the same
                // element and no locking is needed; x and y are only read.
                tasks[row] = Task.Run(() => { Product(arg); });
            }
            // Waits on every task before returning, so the caller never sees a half-filled result.
            // An exception inside a task comes back from Wait wrapped in an AggregateException.
            for (int i = 0; i < tasks.Length; i++)
            {
                tasks[i].Wait();
            }

            return result;
        }
        /// <summary>
        /// Bundles the two operands, the output matrix and one row index for a single row task.
        /// </summary>
        private struct ProductArg
        {
            public ComplexMatrix x;
            public ComplexMatrix y;
            public int row;
            public ComplexMatrix z;
        }
        private static void Product(ProductArg arg)
        {
            int row = arg.row;
            ComplexMatrix left = arg.x;
            ComplexMatrix right = arg.y;
            ComplexMatrix result = arg.z;

            // The left row is copied once per task, while each right column is copied again inside
            // every row task.
            ComplexRowVector rowVector = left.GetRow(row);

            for (int column = 0; column < right.ColumnSize; column++)
            {
                ComplexColumnVector columnVector = right.GetColumn(column);

                for (int i = 0; i < rowVector.Dimension; i++)
                {
                    // Element [row, column] is the sum over i of left[row, i] times right[i,
                    // column], so [[1, 2]] times [[3], [4]] accumulates 0 + 3 + 8 = 11.
                    result[row, column] += rowVector[i] * columnVector[i];
                }
            }
        }

        /// <summary>
        /// 行列を0以外でスカラーで割る．
        /// </summary>
        public static ComplexMatrix operator /(ComplexMatrix left, Complex right)
        {
            // Multiplies by the reciprocal 1 / right instead of dividing each element, so dividing
            // by 2i multiplies by -0.5i and an element 4 becomes -2i.
            return 1d / right * left;
        }
        #endregion

        #region 基本変形
        /// <summary>
        /// 行を定数倍する．
        /// </summary>
        /// <param name="row">定数倍する行の行数</param>
        /// <param name="coef">掛ける数を入力する．</param>
        public void ProductRow(int row, Complex coef)
        {
            // Scales the row in place, and a row outside the matrix throws
            // IndexOutOfRangeException from the array on the first access.
            for (int i = 0; i < this.ColumnSize; i++)
            {
                this[row, i] *= coef;
            }
        }

        /// <summary>
        /// 列を定数倍する．
        /// </summary>
        /// <param name="column">定数倍する列の列数</param>
        /// <param name="coef">掛ける数を入力する．</param>
        public void ProductColumn(int column, Complex coef)
        {
            // Scales the column in place, with the same bounds behaviour as ProductRow.
            for (int i = 0; i < this.RowSize; i++)
            {
                this[i, column] *= coef;
            }
        }

        /// <summary>
        /// 行列に横ベクトルを足す．
        /// </summary>
        /// <param name="row">足したい行の行数</param>
        /// <exception cref="SizeException">行列の行の列数と横ベクトルの次元が異なる</exception>
        public void AddRow(int row, ComplexRowVector complexRowVector)
        {
            // The vector's length must equal the column count, because one element is added to
            // each entry of the row.
            if (complexRowVector.Dimension != this.ColumnSize)
            {
                throw new SizeException();
            }

            // Adds in place, so together with GetRow a caller can add k times row j to row i as
            // AddRow(i, k * GetRow(j)).
            for (int column = 0; column < this.ColumnSize; column++)
            {
                this[row, column] += complexRowVector[column];
            }
        }

        /// <summary>
        /// 行列に縦ベクトルを足す．
        /// </summary>
        /// <param name="column">足したい列の列数</param>
        /// <exception cref="SizeException">行列の行の行数と縦ベクトルの次元が異なる</exception>
        public void AddColumn(int column, ComplexColumnVector complexColumnVector)
        {
            // The vector's length must equal the row count, as AddRow requires for columns.
            if (complexColumnVector.Dimension != this.RowSize)
            {
                throw new SizeException();
            }

            for (int row = 0; row < this.RowSize; row++)
            {
                this[row, column] += complexColumnVector[row];
            }
        }

        /// <summary>
        /// 行と行の交換をする．
        /// </summary>
        public void SwapRow(int row1, int row2)
        {
            // Swapping a row with itself returns early and leaves the matrix unchanged.
            if (row1 == row2)
            {
                return;
            }

            // Both rows are copied out before any write, so the second write in each step does not
            // read a value the first write already replaced.
            ComplexRowVector rowVector1 = this.GetRow(row1);
            ComplexRowVector rowVector2 = this.GetRow(row2);
            for (int i = 0; i < this.ColumnSize; i++)
            {
                this[row2, i] = rowVector1[i];
                this[row1, i] = rowVector2[i];
            }

            return;
        }

        /// <summary>
        /// 列と列の交換をする．
        /// </summary>
        public void SwapColumn(int column1, int column2)
        {
            if (column1 == column2)
            {
                return;
            }

            // The columns are copied out first for the same reason as in SwapRow.
            ComplexColumnVector columnVector1 = this.GetColumn(column1);
            ComplexColumnVector columnVector2 = this.GetColumn(column2);
            for (int i = 0; i < this.RowSize; i++)
            {
                this[i, column1] = columnVector2[i];
                this[i, column2] = columnVector1[i];
            }

            return;
        }
        #endregion

        #region 行列の導かれる値

        /// <summary>
        /// 行列式を計算する．
        /// </summary>
        public Complex Determinant()
        {
            // Passes this matrix to MatLib.Determinant and returns its result unchanged.
            return MatLib.Determinant(this);
        }

        #region 行列の逆元

        /// <summary>
        /// 逆行列を求める．
        /// </summary>
        public ComplexMatrix Inverse()
        {
            return MatLib.Inverse(this);
        }

        /// <summary>
        /// 単位行列を返す．
        /// </summary>
        /// <returns>size行size列の単位行列</returns>
        public static ComplexMatrix UnitMatrix(int size)
        {
            // A size below one throws ArgumentException from the constructor, and the off-diagonal
            // entries stay at their default of zero.
            ComplexMatrix result = new ComplexMatrix(size, size);
            for (int i = 0; i < size; i++)
            {
                // The int 1 converts implicitly to the complex value 1 + 0i.
                result[i, i] = 1;
            }

            return result;
        }
        #endregion

        #endregion

        #region String型の変換

        public override string ToString()
        {
            // A null format and provider give Complex's default element text under the current
            // culture.
            return ToString(null, null);
        }

        public virtual string ToString(string? format, IFormatProvider? formatProvider)
        {
            string elems = "";
            #region 成分をforループで追加する．
            for (int row = 0; row < this.RowSize; row++)
            {
                // The inner loop stops one column short, so only the last element of a row is
                // followed by a line break instead of a comma and space. Every row, including the
                // last, ends with Environment.NewLine.
                for (int column = 0; column < this.ColumnSize - 1; column++)
                {
                    elems += $"{this[row, column].ToString(format, formatProvider)}, ";
                }
                elems += $"{this[row, this.ColumnSize - 1].ToString(format, formatProvider)}{Environment.NewLine}";
            }
            #endregion

            return elems;
        }
        #endregion

        #region 型キャスト
        /// <summary>
        /// 明示的に行列をベクトルに型キャストする
        /// </summary>
        /// <param name="matrix">ベクトルに変換する行列</param>
        /// <returns>縦ベクトルの配列</returns>
        /// <remarks>can explicitly cast matrix to vector</remarks>
        public static explicit operator ComplexColumnVector[](ComplexMatrix matrix)
        {
            // Makes one vector per column, each filled with a copy of that column, so element
            // [row, i] lands in vector i at index row.
            ComplexColumnVector[] complexColumnVectors = new ComplexColumnVector[matrix.ColumnSize];
            for (int i = 0; i < complexColumnVectors.Length; i++)
            {
                complexColumnVectors[i] = new ComplexColumnVector(matrix.RowSize);
                for (int row = 0; row < matrix.RowSize; row++)
                {
                    complexColumnVectors[i][row] = matrix[row, i];
                }
            }

            return complexColumnVectors;
        }

        public static explicit operator ComplexRowVector[](ComplexMatrix matrix)
        {
            // Makes one vector per row, each holding a copy of that row, in the same way as the
            // column cast.
            ComplexRowVector[] complexRowVectors = new ComplexRowVector[matrix.RowSize];
            for (int i = 0; i < complexRowVectors.Length; i++)
            {
                complexRowVectors[i] = new ComplexRowVector(matrix.ColumnSize);
                for (int column = 0; column < matrix.ColumnSize; column++)
                {
                    complexRowVectors[i][column] = matrix[i, column];
                }
            }

            return complexRowVectors;
        }
        #endregion
    }
}
