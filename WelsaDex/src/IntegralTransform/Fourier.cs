/*
 * Computes the discrete Fourier transform and its inverse, either directly in O(n²) or through a
 * recursive mixed-radix FFT. FFT splits the length n into r·q, where r is the first divisor of n
 * found in the caller's prime list. It transforms r interleaved subsequences of length q,
 * multiplies by twiddle factors, transforms q columns of length r, and writes the results in
 * output order. IFFT follows the same path with the positive exponent. The double overloads wrap
 * real input as complex numbers with a zero imaginary part.
 */
using System.Numerics;

namespace WelsaDex.IntegralTransform;

public static class Fourier
{
    public static Complex[] DFT(Complex[] f)
    {
        var result = new Complex[f.Length];
        for (int i = 0; i < f.Length; i++)
        {
            result[i] = Complex.Zero;
            for (int j = 0; j < f.Length; j++)
            {
                // Term j of output i is f[j]·e^(−2πi·i·j/n).
                result[i] += f[j] * Complex.Exp(new Complex(0, -2 * Math.PI * i / f.Length * j));
            }
        }
        return result;
    }
    public static Complex[] DFT(double[] f)
    {
        var data = new Complex[f.Length];
        for (int i = 0; i < f.Length; i++)
        {
            data[i] = new Complex(f[i], 0);
        }
        return DFT(data);
    }

    public static Complex[] IDFT(Complex[] f)
    {
        var result = new Complex[f.Length];
        for (int i = 0; i < f.Length; i++)
        {
            result[i] = Complex.Zero;
            for (int j = 0; j < f.Length; j++)
            {
                result[i] += f[j] * Complex.Exp(new Complex(0, 2 * Math.PI * i / f.Length * j));
            }
            // Dividing by n makes IDFT(DFT(f)) return f.
            result[i] /= f.Length;
        }
        return result;
    }
    public static Complex[] IDFT(double[] f)
    {
        var data = new Complex[f.Length];
        for (int i = 0; i < f.Length; i++)
        {
            data[i] = new Complex(f[i], 0);
        }
        return IDFT(data);
    }

    public static Complex[] FFT(List<uint> primes, Complex[] f)
    {
        // A transform of length 1 is the input itself.
        if (f.Length == 1) return new Complex[] { f[0] };
        var r = (int)MinimumPrime(primes, f.Length);
        var q = f.Length / r;
        // When q is 1, n itself is the divisor found, so there is nothing to split and the direct
        // DFT is used.
        if (q == 1) return DFT(f);

        var a = new Complex[r][];
        for (int i = 0; i < r; i++)
        {
            a[i] = new Complex[q];
            for (int j = 0; j < q; j++)
            {
                // Row i takes every r-th sample starting at i; e.g. n = 6 with r = 2 gives rows
                // f0,f2,f4 and f1,f3,f5.
                a[i][j] = f[j * r + i];
            }
        }

        var a_ = new Complex[r][];
        for (int i = 0; i < r; i++)
        {
            a_[i] = FFT(primes, a[i]);
        }

        var b_ = new Complex[q][];
        for (int i = 0; i < q; i++)
        {
            b_[i] = new Complex[r];
            for (int j = 0; j < r; j++)
            {
                // The twiddle factor e^(−2πi·k1·i/n) joins the length-q transforms before the
                // length-r transforms over each column k1.
                b_[i][j] = Complex.Exp(new Complex(0, -2 * Math.PI * i * j / (r * q))) * a_[j][i];
            }
        }

        var b = new Complex[q][];
        for (int i = 0; i < q; i++)
        {
            b[i] = FFT(primes, b_[i]);
        }
        var result = new Complex[f.Length];
        for (int i = 0; i < r; i++)
        {
            for (int j = 0; j < q; j++)
            {
                // b[k1][k2] holds output index k1 + q·k2, which is written here; with n = 6,
                // b[1][1] becomes result[4].
                result[i * q + j] = b[j][i];
            }
        }
        return result;
    }
    public static Complex[] FFT(List<uint> primes, double[] f)
    {
        var data = new Complex[f.Length];
        for (int i = 0; i < f.Length; i++)
        {
            data[i] = new Complex(f[i], 0);
        }
        return FFT(primes, data);
    }
    public static Complex[] IFFT(List<uint> primes, Complex[] f)
    {
        if (f.Length == 1) return new Complex[] { f[0] };
        var r = (int)MinimumPrime(primes, f.Length);
        var q = f.Length / r;
        // Each level's IDFT divides by its own length, so the factors multiply to n over the
        // recursion, as in one full IDFT.
        if (q == 1) return IDFT(f);

        var a = new Complex[r][];
        for (int i = 0; i < r; i++)
        {
            a[i] = new Complex[q];
            for (int j = 0; j < q; j++)
            {
                a[i][j] = f[j * r + i];
            }
        }

        var a_ = new Complex[r][];
        for (int i = 0; i < r; i++)
        {
            a_[i] = IFFT(primes, a[i]);
        }

        var b_ = new Complex[q][];
        for (int i = 0; i < q; i++)
        {
            b_[i] = new Complex[r];
            for (int j = 0; j < r; j++)
            {
                // Same twiddle as in FFT with the sign of the exponent flipped.
                b_[i][j] = Complex.Exp(new Complex(0, 2 * Math.PI * i * j / (r * q))) * a_[j][i];
            }
        }

        var b = new Complex[q][];
        for (int i = 0; i < q; i++)
        {
            b[i] = IFFT(primes, b_[i]);
        }
        var result = new Complex[f.Length];
        for (int i = 0; i < r; i++)
        {
            for (int j = 0; j < q; j++)
            {
                result[i * q + j] = b[j][i];
            }
        }
        return result;
    }
    public static Complex[] IFFT(List<uint> primes, double[] f)
    {
        var data = new Complex[f.Length];
        for (int i = 0; i < f.Length; i++)
        {
            data[i] = new Complex(f[i], 0);
        }
        return IFFT(primes, data);
    }

    /// <summary>
    /// Returns the first list entry that divides number, so it is the smallest only if the list is
    /// ascending. A number of 1 or less, including an empty input to FFT, throws ArgumentException.
    /// A number that no entry divides throws NotImplementedException.
    /// </summary>
    public static uint MinimumPrime(List<uint> primes, int number)
    {
        if (number <= 1) throw new ArgumentException("number is less than 1.");
        for (int i = 0; i < primes.Count; i++)
        {
            if (number % primes[i] == 0) return primes[i];
        }
        throw new NotImplementedException();
    }
}
