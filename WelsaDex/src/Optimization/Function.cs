using System;

namespace WelsaDex.Optimization {
	/// <summary>
	/// A mathematical function.
	/// </summary>
	public abstract class Function
	{
		/// <summary>
		/// A delegate - Merit function.
		/// </summary>
		/// <param name="x">arg</param>
		/// <returns>result</returns>
		public delegate double FunctionDelegate (ColumnVector x);

		/// <summary>
		/// A delegate - Gradient function.
		/// </summary>
		/// <param name="x">argument</param>
		/// <returns>result</returns>
		public delegate ColumnVector GradientDelegate (ColumnVector x);
		
		/// <summary>
		/// A merit function.
		/// </summary>
		protected FunctionDelegate Merit;

		/// <summary>
		/// Gradientation of The Merit function.
		/// </summary>
		protected GradientDelegate Gradient;

		/// <summary>
		/// Initializes the function with a merit function and its gradient.
		/// </summary>
		/// <param name="meritDelegate">A merit function</param>
		/// <param name="gradientDelegate">A gradient of the merit function</param>
		public Function(FunctionDelegate meritDelegate, GradientDelegate gradientDelegate)
		{
			Merit = meritDelegate;
			Gradient = gradientDelegate;
		}
		
		/// <summary>
		/// Desired numerical accuracy
		/// </summary>
		protected double Torelance { get; set; }

		/// <summary>
		/// The maximum number of steps used to find the solution.
		/// </summary>
		protected int IterationMax { get; set; }
		
		/// <summary>
		/// A way to search new point.
		/// </summary>
		/// <param name="beta">coefficient</param>
		/// <param name="gamma">coefficient</param>
		/// <param name="x">current position</param>
		/// <param name="d">current decsent direction</param>
		/// <returns>Appropriate value of <c>γ^k</c></returns>
		public double Armijo(double beta, double gamma, ColumnVector x, ColumnVector d)
		{
			if (Merit == null || Gradient == null) {
				throw new NullReferenceException("need Merit and Gradient instance.");
			}
			
			for (var k = 0;; k++) {
				var rk = Math.Pow(gamma, k);
				if ((Merit(x + rk * d) - Merit(x)) <= beta * rk * ColumnVector.Inner(Gradient(x), d)) {
					return rk;
				}
			}
		}	
	}
}
