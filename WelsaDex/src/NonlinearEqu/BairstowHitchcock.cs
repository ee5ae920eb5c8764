using System;
using System.Collections.Generic;
using System.Numerics;

namespace WelsaDex.NonlinearEqu
{
	/// <summary>
	/// A root-seaechning algorithm.
	/// </summary>
	public class BairstowHitchcock
	{
		/// <summary>
		/// A delegate - Convergence conditions.
		/// </summary>
		/// <param name="coefs">complemented-coefficient array (unchanged)</param>
		/// <param name="n">order of the polynomial</param>
		/// <param name="p">Phi = x^2 + p*x + q</param>
		/// <param name="q">Phi = x^2 + p*x + q</param>
		/// <param name="deltaP">differential quantity</param>
		/// <param name="deltaQ">differential quantity</param>
		/// <param name="count">number of iterations</param>
		/// <returns>Convergence conditions</returns>		
		public delegate bool ExitCondition (Complex[] coefs, int n, double p, double q, double deltaP, double deltaQ, int count);
	
		/// <summary>
		/// A way to find roots of real polynomials.
		/// </summary>
		/// <param name="coefs">Coefficient array</param>
		/// <param name="initp">Initial value of p</param>
		/// <param name="initq">Initial value of q</param>
		/// <param name="exitCondition">Convergence conditions</param>
		/// <returns>Root of the polynomial</returns>
		public static Complex[] Run (double[] coefs, double initp, double initq, ExitCondition exitCondition)
		{
			var solutions = new List<Complex> ();
			var p = initp;
			var q = initq;
			double deltaP = 0, deltaQ = 0;
			var n = coefs.Length;
			var C = new double[n];
			var A = new double[n];
			var A_ = new double[n];
			var B = new double[n];
			int roop;

			for (var i = 0; i < n; i++) {
				C [i] = coefs [i];
			}

			if (n == 2) {
				var res = QuadraticFormula(1, C[0], C[1]);
				solutions.Add(res[0]);
				solutions.Add(res[1]);
				return solutions.ToArray();
			}
			if (n == 1) {
				var res = new Complex(-C[0], 0);
				solutions.Add(res);
				return solutions.ToArray();
			}

			roop = 0;
			for (;;)
			{
				A[0] = C[0] - p;
				A[1] = C[1] - A[0] * p - q;
				for (var i = 2; i < n - 1; i++)
				{
					A[i] = C[i] - A[i - 1] * p - A[i - 2] * q;
				}
				A[n - 1] = C[n - 1] - A[n - 3] * q;

				roop++;

				//確認
				var complexA = new Complex[A.Length];
				for (var i = 0; i < complexA.Length; i++) {
					complexA [i] = new Complex (A [i], 0);
				}
				if (exitCondition (complexA, n, p, q, deltaP, deltaQ, roop)) {
					roop = 0;

					var res = QuadraticFormula(1, p, q);
					solutions.Add(res[0]);
					solutions.Add(res[1]);

					n -= 2;
					if (n <= 2) {						
						if (n == 2) {
							res = QuadraticFormula(1, A[0], A[1]);
							solutions.Add (res [0]);
							solutions.Add (res [1]);
						}
						if (n == 1) {
							var result = new Complex(-A[0], 0);
							solutions.Add (result);
						}
						return solutions.ToArray();
					}

					for (var i = 0; i < n; i++) {
						C [i] = A [i];
					}
					p = initp;
					q = initq;
					deltaP = 0;
					deltaQ = 0;
					continue;
				}		

				A_ [0] = -1;
				A_ [1] = -A_[0]*p - A[0];
				B [0] = 0;
				B[1] = -1;
				for (var i = 2; i < n - 1; i++) {
					A_[i] = -A_[i-1]*p - A_[i-2]*q - A[i - 1];
					B[i] = -B[i-1] * p-B[i-2]*q-A[i-2];
				}
				A_[n-1] = -A_[n-3]*q;
				B[n-1] = -B[n-3] * q-A[n-3];

				var delta = A_[n - 2] * B [n - 1] - B[n - 2] * A_ [n - 1];
				deltaP = -(A[n-2] * B [n - 1] - B[n - 2] * A[n - 1]) / delta;
				deltaQ = -(A_[n-2] * A [n - 1] - A[n - 2] * A_ [n - 1]) / delta;

				p += deltaP;
				q += deltaQ;
			}	
		}
		
		/// <summary>
		/// Calc Quadratic formula.
		/// </summary>
		/// <param name="a">coefficient of order 2</param>
		/// <param name="b">coefficient of order 1</param>
		/// <param name="c">coefficient of order 0</param>
		/// <returns>root</returns>
		public static Complex[] QuadraticFormula(double a, double b, double c) {
			var res = new Complex[2];

			var root = Math.Pow(b, 2) - 4 * a * c;
			var allTerm = 2 * a;

			if (root == 0) {
				res [0] = new Complex (-b / allTerm, 0);
				res [1] = res [0];
			} else if (root < 0) {
				res[0] = new Complex(-b / allTerm, Math.Sqrt(-root) / allTerm);
				res[1] = new Complex(-b / allTerm, -Math.Sqrt(-root) / allTerm);
			} else {
				var x_p = (-b - Math.CopySign(Math.Sqrt(root), b)) / allTerm;
				var x_m = c / a / x_p;
				res[0] = new Complex(x_p, 0);
				res[1] = new Complex(x_m, 0);
			}
			return res;
		}
		
		/// <summary>
		/// A way to find roots of complex polynomials.
		/// </summary>
		/// <param name="coefs">Coefficient number array</param>
		/// <param name="initp">Initial value of p</param>
		/// <param name="initq">Initial value of q</param>
		/// <param name="exitCondition">Convergence conditions</param>
		/// <returns>Root of the polynomial</returns>
		public static Complex[] Run (Complex[] coefs, double initp, double initq, ExitCondition exitCondition)
		{
			var solutions = new List<Complex> ();
			var p = initp;
			var q = initq;
			double deltaP = 0, deltaQ = 0;
			var n = coefs.Length;
			var C = new Complex[n];
			double[] A_;
			double[] A_conj;
			double[] B;
			double[] B_conj;
			int roop;

			for (var i = 0; i < n; i++) {
				C [i] = coefs [i];
			}
			if (n == 1) {
				var res = new Complex(-C[0].Real, -C[0].Imaginary); 
				solutions.Add(res);
				return solutions.ToArray();
			}

			roop = 0;
			for (;;)
			{				
				var A_next = new Complex[n];
				A_next[0] = new Complex (C [0].Real - p, C [0].Imaginary - q);
				for (var i = 1; i < n; i++)
				{
					A_next[i] = new Complex(C[i].Real - A_next[i - 1].Real * p + A_next[i - 1].Imaginary * q,
						C[i].Imaginary - A_next[i - 1].Real * q - A_next[i - 1].Imaginary * p);
				}
				roop++;
				if (exitCondition(A_next, n, p, q, deltaP, deltaQ, roop)) {
					roop = 0;
					var res = new Complex (-p, -q);
					solutions.Add (res);

					n -= 1;
					if (n == 1) {
						res = new Complex (-A_next[0].Real, -A_next[0].Imaginary); 
						solutions.Add(res);
						return solutions.ToArray();
					}

					C = new Complex[n];
					for (var i = 0; i < n; i++) {
						C [i] = A_next [i];
					}
					p = initp;
					q = initq;
					deltaP = 0;
					deltaQ = 0;
					continue;
				}

				A_ = new double[n];
				A_conj = new double[n];
				B = new double[n];
				B_conj = new double[n];
				A_ [0] = -1;
				A_conj [0] = 0;
				B [0] = 0;
				B_conj [0] = -1;
				for (var i = 1; i < n; i++) {
					A_[i] = -A_[i-1]*p + A_conj[i-1] * q - A_next[i-1].Real;
					A_conj[i] = -A_conj[i-1] * p -A_[i-1]*q - A_next[i-1].Imaginary;
					B [i] = -B [i - 1] * p + B_conj[i-1] * q + A_next[i-1].Imaginary;
					B_conj[i] = -B_conj[i-1] * p - B [i - 1] * q - A_next[i-1].Real;
				}
				var delta = A_[n - 1] * B_conj [n - 1] - B [n - 1] * A_conj [n - 1];
				deltaP = -(A_next[n-1].Real * B_conj [n - 1] - B [n-1] * A_next[n-1].Imaginary) / delta;
				deltaQ = -(A_[n-1] * A_next[n-1].Imaginary - A_next[n-1].Real * A_conj [n - 1]) / delta;

				p += deltaP;
				q += deltaQ;
			}			
		}
	}
}
