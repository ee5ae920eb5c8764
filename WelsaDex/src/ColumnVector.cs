/*
 * Represents a real column vector by wrapping an n-by-1 Matrix and reading and writing its first
 * column through the indexer, so Dimension is that matrix's row count. Every arithmetic operator
 * checks dimensions, builds a new vector and leaves its operands untouched. The
 * scalar-on-the-right forms and division all route into the scalar-on-the-left multiply. Inner
 * feeds Norm, Outer works only in three dimensions, and equality compares the dimension and then
 * each element exactly.
 */
using System;
using WelsaDex.Exceptions;

namespace WelsaDex
{
    /// <summary>
    /// 縦ベクトルを定義し，操作を可能にするクラス．
    /// </summary>
    public class ColumnVector
    {
        /// <summary>
        /// All element storage lives in this matrix, and the vector keeps no other state.
        /// </summary>
        private readonly Matrix matrix;

        /// <summary>
        /// ベクトルの次元数を取得する．
        /// </summary>
        public int Dimension
        {
            get
            {
                return this.matrix.RowSize;
            }
        }

        /// <summary>
        /// 定義中に0から始まる自然数index番目の成分を取得する．
        /// </summary>
        /// <returns>実数</returns>
        public Double this[int index]
        {
            get
            {
                // Index i maps to row i of column 0, and an index outside 0 to Dimension - 1 goes
                // straight to the matrix indexer with no check of its own.
                return this.matrix[index, 0];
            }
            set
            {
                this.matrix[index, 0] = value;
            }
        }

        public ColumnVector(int dimension)
        {
            this.matrix = new Matrix(dimension, 1);
        }
        public ColumnVector(double[] elems)
        {
            // Copies element by element, so later changes to the source array do not reach the
            // vector.
            this.matrix = new Matrix(elems.Length, 1);
            for (int i = 0; i < elems.Length; i++)
            {
                this[i] = elems[i];
            }
        }
        public ColumnVector(ColumnVector columnVector)
        {
            // Builds a new backing matrix instead of sharing the source's, so the copy and the
            // original change independently.
            this.matrix = new Matrix(columnVector.Dimension, 1);
            for (int i = 0; i < columnVector.Dimension; i++)
            {
                this[i] = columnVector[i];
            }
        }

        #region 単項演算子
        /// <summary>
        /// 縦ベクトルクラスvalueの複製を返す
        /// </summary>
        /// param name="value">複製したいベクトル
        public static ColumnVector operator +(ColumnVector value)
        {
            // Unary plus makes a deep copy, not the same instance, so writing to the result leaves
            // value unchanged.
            ColumnVector result = new ColumnVector(value.Dimension);
            for (int i = 0; i < value.Dimension; i++)
            {
                result[i] = value[i];
            }

            return result;
        }
        /// <summary>
        /// 縦ベクトルクラスvalueの成分の符号を反転させる
        /// </summary>
        /// param name="value">正負を反転させたいベクトル
        public static ColumnVector operator -(ColumnVector value)
        {
            ColumnVector result = new ColumnVector(value.Dimension);
            for (int i = 0; i < value.Dimension; i++)
            {
                result[i] = -value[i];
            }

            return result;
        }
        #endregion

        #region 二項演算子
        /// <summary>
        /// 二つのベクトルを足し合わせる．
        /// </summary>
        /// param name="left">加算の左側のベクトル</param>
        /// param name="right">加算の右側のベクトル</param>
        public static ColumnVector operator +(ColumnVector left, ColumnVector right)
        {
            // Adding vectors of different lengths throws DimensionException before anything is
            // allocated, and subtraction and Inner check the same way.
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            ColumnVector result = new ColumnVector(left.Dimension);

            for (int i = 0; i < left.Dimension; i++)
            {
                result[i] = left[i] + right[i];
            }

            return result;
        }

        /// <summary>
        /// 二つのベクトルの差を計算する．
        /// </summary>
        /// param name="left">減算の左側のベクトル</param>
        /// param name="right">減算の右側のベクトル</param>
        public static ColumnVector operator -(ColumnVector left, ColumnVector right)
        {
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            ColumnVector result = new ColumnVector(left.Dimension);

            for (int i = 0; i < left.Dimension; i++)
            {
                result[i] = left[i] - right[i];
            }

            return result;
        }

        /// <summary>
        /// ベクトルをスカラー倍する．
        /// </summary>
        /// param name="left">スカラーを入力する．</param>
        /// param name="right">ベクトルを入力する．</param>
        public static ColumnVector operator *(double left, ColumnVector right)
        {
            // Each element is multiplied separately into a new vector, so 2 * (1, -3) gives (2,
            // -6).
            ColumnVector result = new ColumnVector(right.Dimension);

            for (int i = 0; i < right.Dimension; i++)
            {
                result[i] = left * right[i];
            }

            return result;
        }

        /// <summary>
        /// ベクトルをスカラー倍する
        /// </summary>
        /// param name="left">ベクトルを入力する．</param>
        /// param name="right">スカラーを入力する．</param>
        public static ColumnVector operator *(ColumnVector left, double right)
        {
            return right * left;
        }

        /// <summary>
        /// ベクトルをスカラーで割る．
        /// </summary>
        /// param name="left">ベクトルを入力する．</param>
        /// param name="right">スカラーを入力する．</param>
        public static ColumnVector operator /(ColumnVector left, double right)
        {
            // Division multiplies by the reciprocal of right, so dividing by 0.0 uses 1/0 =
            // +Infinity and turns the elements 2, 0 and -2 into +Infinity, NaN and -Infinity
            // instead of throwing.
            return 1 / right * left;
        }
        #endregion

        #region 型キャスト
        /// <summary>
        /// 縦ベクトルを1列の行列にキャストする
        /// </summary>
        /// <parm name="value">行列にキャストしたいベクトル</parm>
        public static explicit operator Matrix(ColumnVector value)
        {
            // The cast copies into a new n-by-1 matrix, so changes to the result do not reach the
            // vector.
            Matrix returnedMatrix = new Matrix(value.Dimension, 1);
            for (int i = 0; i < value.Dimension; i++)
            {
                returnedMatrix[i, 0] = value[i];
            }
            return returnedMatrix;
        }
        #endregion

        /// <summary>
        /// 二つのベクトルの内積を求める
        /// </summary>
        /// <param name="left">ベクトルを入力する</param>
        /// <param name="right">ベクトルを入力する</param>
        /// <returns>内積</returns>
        public static double Inner(ColumnVector left, ColumnVector right)
        {
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            // Sums the products of matching elements, so (1, 2, 3) and (4, 5, 6) give 4 + 10 + 18
            // = 32.
            double result = 0;
            for (int i = 0; i < left.Dimension; i++)
            {
                result += left[i] * right[i];
            }

            return result;
        }
        /// <summary>
        /// ベクトルのノルムを求める
        /// </summary>
        /// <param name="value">ベクトルを入力</param>
        /// <returns>ベクトルのノルム</returns>
        public static double Norm(ColumnVector value)
        {
            // Takes the square root of the vector's inner product with itself: for (3, 4), Inner
            // gives 9 + 16 = 25 and the norm is 5.
            return Math.Sqrt(Inner(value, value));
        }

        /// <summary>
        /// 外積を計算する．
        /// 3次元ベクトル同士であるかを確認する．
        /// </summary>
        /// <param name="left">ベクトルを入力する．</param>
        /// <param name="right">ベクトルを入力する．</param>
        /// <returns>外積</returns>
        public static ColumnVector Outer(ColumnVector left, ColumnVector right)
        {
            // Both operands must be three-dimensional, so any other length throws
            // DimensionException, even when both lengths are the same, such as two.
            if (left.Dimension != 3)
            {
                throw new DimensionException();
            }

            if (right.Dimension != 3)
            {
                throw new DimensionException();
            }

            ColumnVector result = new ColumnVector(3);

            // Each component is built from the other two axes in cyclic order. For example, (1, 0,
            // 0) crossed with (0, 1, 0) gives (0*0 - 0*1, 0*0 - 1*0, 1*1 - 0*0) = (0, 0, 1), and
            // swapping the operands flips the sign.
            result[0] = left[1] * right[2] - left[2] * right[1];
            result[1] = left[2] * right[0] - left[0] * right[2];
            result[2] = left[0] * right[1] - left[1] * right[0];

            return result;
        }

        #region ハッシュ，等値演算子，String型変換

        /// <summary>
        /// ハッシュを返す．
        /// </summary>
        /// <returns>ハッシュコード</returns>
        public override int GetHashCode()
        {
            return this.matrix.GetHashCode();
        }

        public static bool operator ==(ColumnVector? left, ColumnVector? right)
        {
            // Two null references compare equal and a single null compares unequal, so the element
            // comparison only ever receives two instances.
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
        public static bool operator !=(ColumnVector? left, ColumnVector? right)
        {
            return !(left == right);
        }
        public bool Equals(ColumnVector? value)
        {
            // Routes through the object overload, so the typed and untyped Equals share the same
            // reference, null and exact-type checks.
            return this.Equals((object?)value);
        }
        public override bool Equals(object? obj)
        {
            // The same instance counts as equal at once, before any element is compared.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is null)
            {
                return false;
            }
            // Requires the exact runtime type, so an instance of a derived class never equals a
            // plain ColumnVector with the same elements.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            ColumnVector value = (ColumnVector)obj;
            return ElementsEquals(this, value);
        }
        private static bool ElementsEquals(ColumnVector left, ColumnVector right)
        {
            // Vectors of different lengths are unequal, not an error, unlike in the arithmetic
            // operators.
            if (left.Dimension != right.Dimension)
            {
                return false;
            }

            for (int i = 0; i < left.Dimension; i++)
            {
                // Elements are compared with exact double equality and no tolerance, so values
                // that differ only by rounding make the vectors unequal.
                if (left[i] != right[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ベクトルの成分を文字列で返す．
        /// </summary>
        public override string ToString()
        {
            // A null format and provider fall back to each double's default formatting under the
            // current culture.
            return this.ToString(null, null);
        }
        public string ToString(string? format, IFormatProvider? formatProvider)
        {
            string res = "";
            for (int i = 0; i < this.Dimension; i++)
            {
                // The last element gets no trailing separator, so (1, 2, 3) prints as 1,2,3, and a
                // vector with no elements prints as an empty string.
                if (i == this.Dimension - 1)
                {
                    res += this[i].ToString(format, formatProvider);
                }
                else
                {
                    res += $"{this[i].ToString(format, formatProvider)},";
                }
            }

            return res;
        }
        #endregion
    }
}
