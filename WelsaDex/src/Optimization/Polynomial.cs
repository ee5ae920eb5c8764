using System;
using System.Collections.Generic;

namespace WelsaDex.Optimization
{
	/// <summary>
	/// A polynomial.
	/// </summary>
	public class Polynomial {
		/// <summary>
		/// Order.
		/// </summary>
		public int Order { get; }
		
		/// <summary>
		/// Dimension of the variable.
		/// </summary>
		public int NumOfVariable { get; }
		
		/// <summary>
		/// Coefficient.
		/// </summary>
		public ColumnVector Coefs { get; set; }
		
		/// <summary>
		/// Polynomial instance.
		/// </summary>
		/// <param name="order">order</param>
		/// <param name="numOfVariable">dimension of the variable</param>
		/// <param name="coefs">coefficient</param>
		public Polynomial(int order, int numOfVariable, ColumnVector coefs) {
			Order = order;
			NumOfVariable = numOfVariable;
			Coefs = new ColumnVector(coefs);
		}

		/// <summary>
		/// A way to case the number of the coefficient.
		/// </summary>
		/// <param name="order">order</param>
		/// <param name="numOfVariable">dimension of the variable</param>
		/// <returns>number of the coefficient</returns>
		public static int NumOfTerm(int order, int numOfVariable) {
			return Combination(order + numOfVariable, numOfVariable);
        }

		/// <summary>
		/// Compute Value.
		/// </summary>
		/// <param name="x">variable</param>
		/// <returns>Value</returns>
		public double Value(ColumnVector x) {
			var vt = VariableTerm(Order, NumOfTerm(Order, NumOfVariable), x);
			return ColumnVector.Inner(Coefs, vt);
		}

		private static int Combination(int m, int n) {
			var board = new int[m + 1][];
			
			//prepare for board
			for (var i = 0; i < board.Length; i++) {
				board[i] = new int[i + 1];
				board[i][0] = 1;
				board[i][i] = 1;
			}

			//complete board
			for (var i = 2; i < board.Length; i++) {
				for (var j = 1; j < board[i].Length - 1; j++) {
					board[i][j] = board[i - 1][j - 1] + board[i - 1][j];
				}
			}
			return board[m][n];
		}

		private static ColumnVector VariableTerm(int order, int numOfTerm, ColumnVector x) {
			var retCol = new ColumnVector(numOfTerm);

			var list = new List<int[]>();
			for (var i = 0; i < Math.Pow(order + 1, x.Dimension); i++) {
				var s = 0;
				var digit = NBaseTrans(order + 1, i, x.Dimension);
				foreach (var t in digit) s += t;
				if (s <= order) list.Add(digit);
			}

			//generate polynomial variables
			for (var i = 0; i < retCol.Dimension; i++) {
				retCol[i] = 1;
				for (var j = 0; j < x.Dimension; j++) {
					retCol[i] *= Math.Pow(x[j], list[i][j]);
				}
			}

			return retCol;
		}

		/// <summary>
		/// Compute a polynomial variable.
		/// </summary>
		/// <param name="x">Independent variables</param>
		/// <returns>Matrix consisting of independent variables</returns>
		public ColumnVector VariableTerm(ColumnVector x)
		{
			return VariableTerm(Order, NumOfTerm(Order, NumOfVariable), x);
		}

		private static int[] NBaseTrans(int n, int trg, int out_digit) {
			var ret = new int[out_digit];
			for (var i = 0; i < out_digit; i++) {
				ret[i] = trg % n;
				trg /= n;
			}
			return ret;
		}
	}
}
