/*
 * Tests primality and lists primes using a bit table that stores only odd numbers from 3 upward,
 * one bit each, where a set bit marks a composite. Digit converts an odd number to a word index
 * and bit position, and back again. Sieve builds such a table up to a limit, and SavePrimeTable
 * writes it out as bytes. The constructor loads those bytes, or the built-in resource table, so
 * that IsPrime and GetPrimes can query them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WelsaDex.Algorithms
{
    /// <summary>
    /// Eratosthenesの篩を列挙する
    /// </summary>
    public class Eratosthenes
    {
        /// <summary>
        /// 指定された範囲内のすべての素数を求める。
        /// </summary>
        /// <param name="flagMem"></param>
        /// <param name="maxNumber"></param>
        public Eratosthenes(byte[]? flagMem = null, uint maxNumber = 65535)
        {
            // The limit is rounded down to an odd number and only bounds GetPrimes; it does not
            // size or check the loaded table.
            this.MaxDigit = Digit.Converter(maxNumber);
            if(flagMem == null)
            {
                flagMem = WelsaDex.Properties.Resources.PrimeTable;
            }
            // Each group of four bytes becomes one 32-bit word; BlockCopy uses the platform byte
            // order, the same order BitConverter writes in SavePrimeTable.
            this.flagmem = new uint[flagMem.Length / 4];
            Buffer.BlockCopy(flagMem, 0, this.flagmem, 0, flagMem.Length);
        }



        /// <summary>
        /// 扱える数の最大値
        /// </summary>
        public Digit MaxDigit { get; set; }

        private readonly UInt32[] flagmem;

        /// <summary>
        /// Indexから数へ変換したとき幅
        /// </summary>
        public class Digit
        {
            /// <summary>
            /// Word of the table that holds the number's bit; each word covers 64 consecutive
            /// integers, that is 32 odd ones.
            /// </summary>
            public UInt32 BoxIndex;
            /// <summary>
            /// Bit position, 0 to 31, within that word.
            /// </summary>
            public Int32 BitIndex;

            /// <summary>
            /// 変換後の数値の幅。
            /// indexがひとつ増えると、どれだけ数値が進んでいるか。
            /// </summary>
            private const UInt32 width = 64;

            /// <summary>
            /// 変換後の数値
            /// </summary>
            public uint Value
            {
                get
                {
                    // Inverse of Converter for odd numbers from 3: box 1, bit 2 gives 64 + 4 + 3 =
                    // 71.
                    return (this.BoxIndex * width) + (UInt32)(2 * this.BitIndex) + 3;
                }
            }

            /// <summary>
            /// 数が入力されたら、インデックスを生成する。
            /// </summary>
            public static Digit Converter(uint number)
            {
                // Numbers below 3 clamp to 3 and even numbers drop to the odd number below, so 10
                // maps like 9: box 0, bit 3.
                if (number < 3)
                { number = 3; }
                if (number % 2 == 0)
                {
                    number--;
                }
                return new Digit()
                {
                    BoxIndex = (number - 3) / width,
                    BitIndex = (int)((number - 3) / 2 % 32)
                };
            }
        }

        /// <summary>
        /// 入力された数が素数かどうかを判定する。
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool IsPrime(UInt32 number)
        {
            if (number <= 1)
            { return false; }
            else if (number == 2)
            { return true; }
            else if (number % 2 == 0)
            { return false; }

            // The number must fall in a box the loaded table contains; a clear bit means no odd
            // product marked it.
            var digit = Digit.Converter(number);

            Int32 bit = 1 << digit.BitIndex;
            if ((this.flagmem[digit.BoxIndex] & bit) == 0)
            {
                return true;
            }
            else
            { return false; }
        }

        /// <summary>
        /// 一時保存した篩から素数リストを出力する。
        /// </summary>
        /// <returns></returns>
        public List<UInt32> GetPrimes()
        {
            var list = new List<UInt32>() { 2 };
            for (UInt32 i = 3; i < this.MaxDigit.Value; i += 2 )
            {
                if (IsPrime(i))
                { list.Add(i); }
            }
            // MaxNumber が素数であるか判定
            if (this.IsPrime( this.MaxDigit.Value) )
            { list.Add( this.MaxDigit.Value ); }
            return list;
        }

        /// <summary>
        /// 指定された範囲内の篩をUInt32で作る
        /// </summary>
        /// <param name="maxDigit"></param>
        /// <returns></returns>
        private static UInt32[] Sieve(Digit maxDigit)
        {

            var flagmem = new UInt32[maxDigit.BoxIndex + 1];
            // Bases only run below half the limit, and the inner bound keeps every product at or
            // below the limit, so a limit of 15 marks just 9 and 15.
            var halfMax = maxDigit.Value / 2;

            for (UInt32 primeBase = 3; primeBase < halfMax; primeBase += 2)
            {
                for (UInt32 primeMulti = 3; primeMulti <= (maxDigit.Value / primeBase); primeMulti += 2)
                {
                    var d = Digit.Converter(primeBase * primeMulti);

                    UInt32 bit = (UInt32)1 << d.BitIndex;
                    flagmem[d.BoxIndex] |= bit;
                    //末端部に合成数を記録する
                };
            }
            return flagmem;
        }

        /// <summary>
        /// 素数ふるいを1Byteずつ書き出す。
        /// </summary>
        /// <param name="maxNumber"></param>
        /// <param name="outfile"></param>
        public static void SavePrimeTable(UInt32 maxNumber, string outfile)
        {
            // The limit must be at least 3.
            if (maxNumber <= 2)
            {
                throw new ArgumentException("maxNumber is less than 2.");
            }
            var flagmem = Sieve(Digit.Converter(maxNumber)); // flag配列が生成される

            using (var savefile = new FileStream(outfile, FileMode.Create, FileAccess.Write))
            {
                // Each word goes out as its four BitConverter bytes, giving the layout the
                // constructor reads back.
                for (UInt32 i = 0; i < flagmem.Length; i++)
                {
                    byte[] buffer = BitConverter.GetBytes( flagmem[ i ] );
                    for ( int j = 0; j < buffer.Length; j++ )
                    {
                        savefile.WriteByte( buffer[ j ] );
                    }
                }
                savefile.Close();
            }
        }
    }
}
