/*
 * Approximates all n roots of a monic complex polynomial at once, using simultaneous
 * Weierstrass-style updates. The short Run shifts the coefficients so the polynomial is centred on
 * the mean of its roots. It then takes a radius from the shifted coefficients, places n starting
 * points on a circle around that mean, and passes them to the longer Run, which refines them for a
 * fixed number of sweeps.
 */
using System;
using System.Numerics;

namespace WelsaDex.NonlinearEqu
{
	/// <summary>
	/// A root-searching algorithm.
	/// </summary>
	public class DKA
	{		
		/// <summary>
		/// A way to find roots of complex polynomials.
		/// </summary>
		/// <param name="coefs">Coefficient number</param>
		/// <param name="iteration">number of iterations</param>
		/// <returns>Root of polynomials</returns>
		public static Complex[] Run(Complex[] coefs, int iteration)
		{
			var initRoots = Init(Shift(coefs), coefs[0]);
			return Run(coefs, initRoots, iteration);
		}

		/// <summary>
		/// A way to find roots of complex polynomials
		/// </summary>
		/// <param name="coefs">Coefficient number</param>
		/// <param name="initRoots">Initial value of root</param>
		/// <param name="iteration">number of iterations</param>
		/// <returns>Root of polynomials</returns>
		public static Complex[] Run(Complex[] coefs, Complex[] initRoots, int iteration)
		{
			var solutions = new Complex[initRoots.Length];
			for (var i = 0; i < solutions.Length; i++) {
				solutions[i] = initRoots[i];
			}
			for (var i = 0; i < iteration; i++) {
				for (var j = 0; j < solutions.Length; j++) {
					// Each estimate is updated in place, so later j in the same sweep already use
					// the new values; there is no convergence test, only the fixed sweep count.
					solutions[j] = solutions[j] - Function(coefs, solutions[j]) / Prod(solutions, j);
				}
			}
			return solutions;
		}

		private  static Complex Prod(Complex[] coef, int number)
		{
			var Result = new Complex(1, 0);
			for (var i = 0; i < coef.Length; i++) {
				if (number != i) {
					Result *= (coef[number] - coef[i]);
				}
			}
			return Result;
		}

		private static Complex Function(Complex[] coef, Complex x)
		{
			var n = coef.Length;
			// The leading coefficient is an implicit 1: coefs {-3, 2} give x^2 - 3x + 2, whose
			// roots are 1 and 2.
			Complex Result = Complex.Pow(x, n);
			for (var i = 0; i < coef.Length; i++) {
				Result += coef[i] * Complex.Pow(x, n - 1 - i);
			}
			return Result;
		}

		private static Complex[] Init(Complex[] b, Complex a1)
		{
			var n = b.Length;
			var x0 = a1 / n;
			var r = double.MinValue;
			for (var i = 0; i < b.Length; i++) {
				r = Math.Max(r, Math.Pow(n * Complex.Abs(b[i]), 1.0 / (i + 1)));
			}
			var ret = new Complex[n];
			for (var i = 0; i < ret.Length; i++) {
				ret[i] = -x0 + r * Complex.Exp(new Complex(0, (2 * i * Math.PI) / n + 3.0 / (2 * n)));
			}
			return ret;
		}

		private static Complex[] Shift(Complex[] coef)
		{
			var n = coef.Length;
			// Dividing by n makes re[0] zero, so the shifted polynomial has no y^(n-1) term; re[i]
			// is the coefficient of y^(n-1-i) after substituting x = y - b.
			var b = coef[0] / n;
			var re = new Complex[coef.Length];
			for (var i = 0; i < re.Length; i++) {
				var sum = (new Complex(1, 0)) * Choosen(n, i + 1) * Complex.Pow(-b, i + 1);
				for (var j = 0; j <= i; j++) {
					sum += coef[j] * Choosen(n - 1 - j, i - j) * Complex.Pow(-b, i - j);
				}
				re[i] = sum;
			}
			return re;
		}

		private static double Choosen(int n, int m)
		{
			var re = 1.0;
			while (m >= 1) {
				re *= (double) n / m;
				n--;
				m--;
			}
			return re;
		}
	}
}
