using System;

namespace WelsaDex.Optimization {
	/// <summary>
	/// A minimization algorithm — the Damped Least Square (Gradient-Newton Method).
	/// </summary>
	public class DLS
	{
		/// <summary>
		/// A delegate — the regression model function.
		/// </summary>
		/// <param name="x">Output of the system</param>
		/// <param name="u">Parameters</param>
		/// <returns>Output of the regression model</returns>
		public delegate double ModelFunctionDelegate (ColumnVector x, ColumnVector u);
		
		/// <summary>
		/// A delegate — the gradient of regression model function.
		/// </summary>	
		/// <param name="x">Output of the system</param>
		/// <param name="u">Parameters</param>
		/// <returns>Gradient of output of the regression model by parameters.</returns>
		public delegate ColumnVector ModelGradientDelegate (ColumnVector x, ColumnVector u);

		/// <summary>
		/// Delegate of the regression model function.
		/// </summary>		
		public ModelFunctionDelegate Model;

		/// <summary>
		/// Delegate of partial derivatives of the regression model function by parameters.
		/// </summary>
		public ModelGradientDelegate ModelGradient;

		private readonly ColumnVector[] _datas;//datas[j][end]: output

		/// <summary>
		/// Torelance of Digits.
		/// </summary>
		public double Torelance { get; set; }

		/// <summary>
		/// Max trial count
		/// </summary>
		public int IterationMax { get; set; }

		/// <summary>
		/// A way to run DLS minimization.
		/// </summary>
		/// <param name="modelFunction">A regression model function</param>
		/// <param name="modelGradientFunction">A gradient of regression model function</param>
		/// <param name="datas">Input and output data</param>
		/// <param name="iterationMax">Max trial count</param>
		/// <param name="torelance">Torelance of Digits</param>
		public DLS (ModelFunctionDelegate modelFunction, ModelGradientDelegate modelGradientFunction, ColumnVector[] datas, int iterationMax = 1000, double torelance = 1.0e-5)
		{
			_datas = new ColumnVector[datas.Length];
			Array.Copy(datas, _datas, datas.Length);
			Model += modelFunction;
			ModelGradient += modelGradientFunction;
			IterationMax = iterationMax;
			Torelance = torelance;
		}

		private double MeritFunction(ColumnVector u)
		{
			return ColumnVector.Norm(CalcErrorVector(u));
		}

		private ColumnVector GradientFunction(ColumnVector u, ColumnVector error)
		{
			var sgrad = new ColumnVector(u.Dimension);
			for (var j = 0; j < _datas.Length; j++) {
				sgrad += error[j] * ModelGradient (_datas[j], u);
			}

			return sgrad;
		}

		private Matrix CalcHesse(ColumnVector u)
		{
			var hesse = new Matrix(u.Dimension, u.Dimension);
			for (var i = 0; i < hesse.RowSize; i++) {
				for (var j = 0; j < hesse.ColumnSize; j++) {
					for (var k = 0; k < _datas.Length; k++) {
						var pd = this.ModelGradient(_datas [k], u);
						hesse[i, j] += pd[i] * pd[j];
					}
				}
			}
			return hesse;
		}

		private ColumnVector CalcErrorVector(ColumnVector u)
		{
			var errv = new ColumnVector(_datas.Length);
			for (var k = 0; k < _datas.Length; k++) {
				var y = _datas[k][_datas[k].Dimension-1];
				errv[k] = Model(_datas[k], u) - y;
			}
			return errv;
		}

		/// <summary>
		/// DLS Execution.
		/// </summary>
		/// <param name="u">intial value</param>
		/// <param name="d">weighting factor <c>δ</c> in the Levenberg-Morquard Method</param>
		/// <returns>Params</returns>
		public ColumnVector Algorithm(ColumnVector u, double d)
		{			
			var unitm = Matrix.UnitMatrix(u.Dimension);
			
			for (var i = 0; i < IterationMax; i++) {
				var ev = CalcErrorVector(u);
				var gradient = GradientFunction(u, ev);
				var dvec = (-(CalcHesse(u) + d * unitm).Inverse() * gradient).GetColumn(0);
				if (ColumnVector.Norm(dvec) < Torelance) {
					break;
				}

				if (MeritFunction(u + dvec) > MeritFunction(u)) {
					d *= 10.0;
				} else {
					d /= 10.0;
					u += dvec;
				}
			}
			return u;
		}
	}
}
