/*
 * Holds a two-dimensional point as two public, mutable doubles and gives it value semantics: it
 * orders by X and then Y, and it compares and hashes on both coordinates. The == and != operators
 * and Equals all lead into one private member-by-member comparison, so changing which fields count
 * toward equality means changing only that helper and the hash.
 */
using System;

namespace WelsaDex
{
    public class Data2D : IComparable<Data2D>
    {
        public double X;
        public double Y;
        public Data2D()
        {
        }
        public Data2D(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
        /// <summary>
        /// このオブジェクトをより大きい、等しい、または小さいものとして並べ替えるための値を、別のオブジェクトと比較します。
        /// </summary>
        /// <param name="other">このインスタンスと比較するオブジェクト。</param>
        /// <exception cref="NullReferenceException">otherがnullです。</exception>
        public int CompareTo(Data2D? other)
        {
            // A null argument throws here instead of sorting first or last, so sorting a
            // collection that contains null fails.
            if (other is null)
            {
                throw new NullReferenceException();
            }
            // X decides the order and Y only breaks ties: comparing (1, 5) with (1, 3) finds the X
            // values equal, then returns a positive value from comparing 5 with 3.
            int diff = this.X.CompareTo(other.X);
            if (diff == 0)
            {
                return this.Y.CompareTo(other.Y);
            }
            else
            {
                return diff;
            }
        }

        public static bool operator ==(Data2D? left, Data2D? right)
        {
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
            return MembersEquals(left, right);
        }
        public static bool operator !=(Data2D? left, Data2D? right)
        {
            return !(left == right);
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
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            Data2D value = (Data2D)obj;
            return MembersEquals(this, value);
        }
        private static bool MembersEquals(Data2D left, Data2D right)
        {
            if (left.X == right.X &&
                left.Y == right.Y)
            {
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // The XOR gives equal points equal hashes, but it also gives swapped coordinates such
            // as (1, 2) and (2, 1) the same value.
            return this.X.GetHashCode() ^ this.Y.GetHashCode();
        }
    }
}
