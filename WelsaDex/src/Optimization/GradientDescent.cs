using WelsaDex.Exceptions;

namespace WelsaDex.Optimization {
	/// <summary>
	/// A minimization algorithm — the Gradient Method.
	/// </summary>
	public class GradientDescent : Function {
		/// <summary>
		/// A parameter of the armijo method.
		/// </summary>
		public double Beta { get; set; }
		
		/// <summary>
		/// A parameter of the armijo method.
		/// </summary>
		public double Gamma { get; set; }
		
		/// <summary>
		/// A way to run gradient-descent.
		/// </summary>
		/// <param name="meritFunction">A scalar merit function</param>
		/// <param name="gradientFunction">A vector gradient function of scalor function</param>
		/// <param name="beta">A parameter of the armijo method</param>
		/// <param name="gamma">A parameter of the armijo method</param>
		/// <param name="iterationMax">Max trial count</param>
		/// <param name="torelance">Torelance of Digits</param>
		public GradientDescent(FunctionDelegate meritFunction, GradientDelegate gradientFunction, double beta = 0.0001, double gamma = 0.5, int iterationMax = 1000, double torelance = 1.0e-5) : base(meritFunction, gradientFunction)
		{	
			Beta = beta;
			Gamma = gamma;
			IterationMax = iterationMax;
			Torelance = torelance;
		}
		
		/// <summary>
		/// Gradient-Descent Execution.
		/// </summary>
		/// <param name="initX">Intial position</param>
		/// <returns>Minimizer</returns>
		public ColumnVector Algorithm(ColumnVector initX)
		{
			var x = new ColumnVector(initX);
		
			for (var i = 0;; i++) {
				if (ColumnVector.Norm(Gradient(x)) < Torelance) {
					break;
				}
				if (i >= IterationMax) {
					throw new SaftyLimitException();
				}
				var s = Armijo(Beta, Gamma, x, -Gradient(x));
				x -= s * Gradient(x);
			}		
			return x;
		}
	}
}
