/*
 * Represents a complex row vector by wrapping a 1-by-n ComplexMatrix, so index i addresses column
 * i of row 0 and the constructors throw ArgumentException for a dimension below one. Arithmetic
 * checks dimensions, builds new vectors and leaves its operands untouched, and the
 * scalar-on-the-right and division forms reuse the scalar-on-the-left multiply. Inner is computed
 * through ComplexMatrix casts, Conjugate, Transpose and the matrix product, and gives the same sum
 * as the column version; Norm is the square root of its real part.
 */
using System;
using System.Numerics;
using WelsaDex.Exceptions;

namespace WelsaDex
{
    /// <summary>
    /// 横ベクトルを定義し，操作を可能にするクラス．
    /// </summary>
    public class ComplexRowVector
    {
        /// <summary>
        /// All state lives in this matrix, which no member exposes directly.
        /// </summary>
        private readonly ComplexMatrix matrix;

        /// <summary>
        /// ベクトルの次元数を取得する．
        /// </summary>
        public int Dimension
        {
            get
            {
                // The length comes from the column count, the opposite axis from
                // ComplexColumnVector.
                return this.matrix.ColumnSize;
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
                // Indexes column i of the single row, and an out-of-range index throws
                // IndexOutOfRangeException from the backing array.
                return this.matrix[0, index];
            }
            set
            {
                this.matrix[0, index] = value;
            }
        }

        public ComplexRowVector(int dimension)
        {
            this.matrix = new ComplexMatrix(1, dimension);
        }
        public ComplexRowVector(Complex[] elems)
        {
            // Elements are copied, so the array and the vector stay independent afterwards.
            this.matrix = new ComplexMatrix(1, elems.Length);
            for (int i = 0; i < elems.Length; i++)
            {
                this[i] = elems[i];
            }
        }
        public ComplexRowVector(ComplexRowVector vector)
        {
            // Allocates a new backing matrix, so the copy shares nothing with vector.
            this.matrix = new ComplexMatrix(1, vector.Dimension);
            for (int i = 0; i < vector.Dimension; i++)
            {
                this[i] = vector[i];
            }
        }

        #region 単項演算子
        /// <summary>
        /// 横ベクトルクラスvalueの複製を返す
        /// </summary>
        /// param name="value">複製したいベクトル
        public static ComplexRowVector operator +(ComplexRowVector value)
        {
            // Returns a new vector with equal elements, never the operand itself.
            ComplexRowVector result = new ComplexRowVector(value.Dimension);
            for (int i = 0; i < value.Dimension; i++)
            {
                result[i] = value[i];
            }

            return result;
        }
        /// <summary>
        /// 横ベクトルクラスvalueの成分の符号を反転させる
        /// </summary>
        /// param name="value">正負を反転させたいベクトル
        public static ComplexRowVector operator -(ComplexRowVector value)
        {
            ComplexRowVector result = new ComplexRowVector(value.Dimension);
            for (int i = 0; i < value.Dimension; i++)
            {
                // Negates the real and imaginary parts alike, so this is not a conjugate.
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
        public static ComplexRowVector operator +(ComplexRowVector left, ComplexRowVector right)
        {
            // Mismatched lengths throw DimensionException before a result is allocated, and
            // subtraction and Inner check the same way.
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            ComplexRowVector result = new ComplexRowVector(left.Dimension);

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
        public static ComplexRowVector operator -(ComplexRowVector left, ComplexRowVector right)
        {
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            ComplexRowVector result = new ComplexRowVector(left.Dimension);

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
        public static ComplexRowVector operator *(Complex left, ComplexRowVector right)
        {
            ComplexRowVector result = new ComplexRowVector(right.Dimension);

            for (int i = 0; i < right.Dimension; i++)
            {
                // For example, i times (2, 1 + i) gives (2i, -1 + i).
                result[i] = left * right[i];
            }

            return result;
        }

        /// <summary>
        /// ベクトルをスカラー倍する
        /// </summary>
        /// param name="left">ベクトルを入力する．</param>
        /// param name="right">スカラーを入力する．</param>
        public static ComplexRowVector operator *(ComplexRowVector left, Complex right)
        {
            return right * left;
        }

        /// <summary>
        /// ベクトルをスカラーで割る．
        /// </summary>
        /// param name="left">ベクトルを入力する．</param>
        /// param name="right">スカラーを入力する．</param>
        public static ComplexRowVector operator /(ComplexRowVector left, Complex right)
        {
            // Multiplies by the reciprocal of right, so dividing (2, 2i) by 2i multiplies by -0.5i
            // and gives (-i, 1).
            return 1d / right * left;
        }
        #endregion

        #region 型キャスト
        /// <summary>
        /// 横ベクトルを1行の行列にキャストする
        /// </summary>
        /// <parm name="value">行列にキャストしたいベクトル</parm>
        public static explicit operator ComplexMatrix(ComplexRowVector value)
        {
            // The cast copies into a new 1-by-n matrix, so the result does not share storage with
            // the vector.
            ComplexMatrix returnedMatrix = new ComplexMatrix(1, value.Dimension);
            for (int i = 0; i < value.Dimension; i++)
            {
                returnedMatrix[0, i] = value[i];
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
        public static Complex Inner(ComplexRowVector left, ComplexRowVector right)
        {
            if (left.Dimension != right.Dimension)
            {
                throw new DimensionException();
            }

            // The conjugated right is 1-by-n and the transposed left is n-by-1, so their product
            // is 1-by-1. Element [0, 0] is the sum of conj(right[i]) times left[i], the same value
            // ComplexColumnVector.Inner gives for the same elements. For left = (1 + i, 2) and
            // right = (i, 1), that is (-i)(1 + i) + 2 = 3 - i.
            return (((ComplexMatrix)right).Conjugate() * ((ComplexMatrix)left).Transpose())[0, 0];
        }
        /// <summary>
        /// ベクトルのノルムを求める
        /// </summary>
        /// <param name="value">ベクトルを入力</param>
        /// <returns>ベクトルのノルム</returns>
        public static double Norm(ComplexRowVector value)
        {
            // The real part of Inner(value, value) is the sum of the squared magnitudes, so for
            // (3, 4i) it is 9 + 16 = 25 and the norm is 5.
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

        public static bool operator ==(ComplexRowVector? left, ComplexRowVector? right)
        {
            // Two nulls are equal and one null is unequal, so only two instances reach
            // ElementsEquals.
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
        public static bool operator !=(ComplexRowVector? left, ComplexRowVector? right)
        {
            return !(left == right);
        }
        public bool Equals(ComplexRowVector? value)
        {
            // Uses the object overload, so both Equals forms share its checks.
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
            // The runtime types must match exactly, so a derived instance never equals a base
            // ComplexRowVector.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            ComplexRowVector value = (ComplexRowVector)obj;
            return ElementsEquals(this, value);
        }
        private static bool ElementsEquals(ComplexRowVector left, ComplexRowVector right)
        {
            // A length mismatch returns false instead of throwing.
            if (left.Dimension != right.Dimension)
            {
                return false;
            }

            for (int i = 0; i < left.Dimension; i++)
            {
                // Both parts of each complex element must match exactly, with no rounding
                // tolerance.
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
                // The last element gets no trailing comma, so two elements print as the first
                // element's text, one comma, then the second element's text.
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
