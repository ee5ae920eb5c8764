/*
 * Represents a complex column vector by wrapping an n-by-1 ComplexMatrix, whose constructor
 * rejects sizes below one. Every constructor here therefore throws ArgumentException for a
 * dimension of zero or less, including an empty array. The operators check dimensions, return a
 * new vector and leave their operands unchanged, and the scalar-on-the-right and division forms
 * route to the scalar-on-the-left multiply. Inner is built on ComplexMatrix casts, Transpose,
 * Conjugate and the matrix product, and Norm takes the real part of a vector's inner product with
 * itself.
 */
using System;
using System.Numerics;
using WelsaDex.Exceptions;

namespace WelsaDex
{
    /// <summary>
    /// 縦ベクトルを定義し，操作を可能にするクラス．
    /// </summary>
    public class ComplexColumnVector
    {
        /// <summary>
        /// All elements live in this matrix, which no member exposes, and the ComplexMatrix cast
        /// copies out of it.
        /// </summary>
        private readonly ComplexMatrix matrix;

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
        /// <returns>複素数</returns>
        public Complex this[int index]
        {
            get
            {
                // Index i reads row i of column 0, and the matrix's array rejects any index
                // outside 0 to Dimension - 1 with IndexOutOfRangeException.
                return this.matrix[index, 0];
            }
            set
            {
                this.matrix[index, 0] = value;
            }
        }

        public ComplexColumnVector(int dimension)
        {
            this.matrix = new ComplexMatrix(dimension, 1);
        }
        public ComplexColumnVector(Complex[] elems)
        {
            this.matrix = new ComplexMatrix(elems.Length, 1);
            for (int i = 0; i < elems.Length; i++)
            {
                this[i] = elems[i];
            }
        }
        public ComplexColumnVector(ComplexColumnVector vector)
        {
            // Allocates its own matrix, so the copy does not share storage with vector.
            this.matrix = new ComplexMatrix(vector.Dimension, 1);
            for (int i = 0; i < vector.Dimension; i++)
            {
                this[i] = vector[i];
            }
        }

        #region 単項演算子
        /// <summary>
        /// 縦ベクトルクラスvalueの複製を返す
        /// </summary>
        /// param name="value">複製したいベクトル
        public static ComplexColumnVector operator +(ComplexColumnVector value)
        {
            // Unary plus returns a new vector with the same elements, not the operand itself.
            ComplexColumnVector result = new ComplexColumnVector(value.Dimension);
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
        public static ComplexColumnVector operator -(ComplexColumnVector value)
        {
            ComplexColumnVector result = new ComplexColumnVector(value.Dimension);
            for (int i = 0; i < value.Dimension; i++)
            {
                // Negation flips both parts of every element, so 1 + 2i becomes -1 - 2i; this is
                // not the conjugate.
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
        public static ComplexColumnVector operator +(ComplexColumnVector left, ComplexColumnVector right)
        {
            // Mismatched lengths throw DimensionException, and subtraction and Inner apply the
            // same check.
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            ComplexColumnVector result = new ComplexColumnVector(left.Dimension);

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
        public static ComplexColumnVector operator -(ComplexColumnVector left, ComplexColumnVector right)
        {
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            ComplexColumnVector result = new ComplexColumnVector(left.Dimension);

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
        public static ComplexColumnVector operator *(Complex left, ComplexColumnVector right)
        {
            ComplexColumnVector result = new ComplexColumnVector(right.Dimension);

            for (int i = 0; i < right.Dimension; i++)
            {
                // The scalar multiplies from the left in full complex arithmetic, so i times (1,
                // i) gives (i, -1).
                result[i] = left * right[i];
            }

            return result;
        }

        /// <summary>
        /// ベクトルをスカラー倍する
        /// </summary>
        /// param name="left">ベクトルを入力する．</param>
        /// param name="right">スカラーを入力する．</param>
        public static ComplexColumnVector operator *(ComplexColumnVector left, Complex right)
        {
            return right * left;
        }

        /// <summary>
        /// ベクトルをスカラーで割る．
        /// </summary>
        /// param name="left">ベクトルを入力する．</param>
        /// param name="right">スカラーを入力する．</param>
        public static ComplexColumnVector operator /(ComplexColumnVector left, Complex right)
        {
            // Divides by multiplying with the complex reciprocal of right, so dividing (2, 4i) by
            // 2 multiplies by 0.5 and gives (1, 2i).
            return 1d / right * left;
        }
        #endregion

        #region 型キャスト
        /// <summary>
        /// 縦ベクトルを1列の行列にキャストする
        /// </summary>
        /// <parm name="value">行列にキャストしたいベクトル</parm>
        public static explicit operator ComplexMatrix(ComplexColumnVector value)
        {
            // The cast copies every element into a new n-by-1 matrix, so changes to the result
            // never reach the vector.
            ComplexMatrix returnedMatrix = new ComplexMatrix(value.Dimension, 1);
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
        public static Complex Inner(ComplexColumnVector left, ComplexColumnVector right)
        {
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            // Transposing left gives a 1-by-n row and conjugating right keeps an n-by-1 column, so
            // their product is 1-by-1. Element [0, 0] is then the sum of left[i] times
            // conj(right[i]), and swapping the arguments conjugates the result. For left = (1 + i,
            // 2) and right = (i, 1), it is (1 + i)(-i) + 2 = 1 - i + 2 = 3 - i.
            return (((ComplexMatrix)left).Transpose() * ((ComplexMatrix)right).Conjugate())[0, 0];
        }
        /// <summary>
        /// ベクトルのノルムを求める
        /// </summary>
        /// <param name="value">ベクトルを入力</param>
        /// <returns>ベクトルのノルム</returns>
        public static double Norm(ComplexColumnVector value)
        {
            // Inner(value, value) sums the squared magnitudes of the elements, so its real part is
            // non-negative and its imaginary part is zero. For (1 + i, 2) that is 2 + 4 = 6, and
            // the norm is the square root of 6.
            return Math.Sqrt(Inner(value, value).Real);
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

        public static bool operator ==(ComplexColumnVector? left, ComplexColumnVector? right)
        {
            // Two nulls are equal and one null is unequal, so ElementsEquals only receives two
            // instances.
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
        public static bool operator !=(ComplexColumnVector? left, ComplexColumnVector? right)
        {
            return !(left == right);
        }
        public bool Equals(ComplexColumnVector? value)
        {
            // Shares the object overload's reference, null and exact-type checks.
            return this.Equals((object?)value);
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
            // The runtime types must match exactly, so a derived-class instance never equals a
            // base-class one.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            ComplexColumnVector value = (ComplexColumnVector)obj;
            return ElementsEquals(this, value);
        }
        private static bool ElementsEquals(ComplexColumnVector left, ComplexColumnVector right)
        {
            // A length mismatch returns false here instead of throwing the DimensionException the
            // arithmetic operators throw.
            if (left.Dimension != right.Dimension)
            {
                return false;
            }

            for (int i = 0; i < left.Dimension; i++)
            {
                // Complex equality is exact on both the real and imaginary parts, with no
                // tolerance for rounding.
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
            return this.ToString(null, null);
        }
        public string ToString(string? format, IFormatProvider? formatProvider)
        {
            string res = "";
            for (int i = 0; i < this.Dimension; i++)
            {
                // Elements are joined with a single comma and no trailing separator. With a null
                // format and provider, each element uses Complex's default text under the current
                // culture.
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
