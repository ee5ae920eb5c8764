/*
 * Dense linear-algebra routines for real Matrix and complex ComplexMatrix values, each written
 * twice with the same steps for the two element types. Pivot is the shared search for the
 * largest-magnitude entry: row and column balancing use it, as do Determinant (full pivoting over
 * the trailing block) and GaussianElimination (partial pivoting down one column). Inverse must run
 * GaussianElimination before BackwardSubstitution on an identity right-hand side, and Cofactor
 * builds on Submatrix and Determinant. The eigenvalue routines call QRDecomposition, which applies
 * Householder reflections, over and over; the shifted variants also use Submatrix to drop the last
 * row and column once a corner value settles. The class has no fields, and every result comes back
 * in one of the small structs declared here.
 */
using System;
using System.Numerics;
using WelsaDex.Exceptions;

namespace WelsaDex
{
    public static class MatLib
    {
        #region Matrix
        /// <summary>
        /// Pivot records from a full balancing pass: one record per row, then one per column.
        /// Determinant multiplies each stored Coef back in to undo the scaling.
        /// </summary>
        public struct BalancingResult
        {
            /// <summary>
            /// Largest signed entry of each row, found before any column scaling.
            /// </summary>
            public PivotResult[] RowResult;
            /// <summary>
            /// Largest signed entry of each column, measured after the rows have already been
            /// scaled.
            /// </summary>
            public PivotResult[] ColumnResult;
        }
        /// <summary>
        /// Complex counterpart of BalancingResult, with Complex coefficients.
        /// </summary>
        public struct ComplexBalancingResult
        {
            public ComplexPivotResult[] RowResult;
            public ComplexPivotResult[] ColumnResult;
        }
        /// <summary>
        /// Balancing matrix.
        /// Arguments is ref type, it will be balancing matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Result of pivot.</returns>
        public static BalancingResult Balancing(ref Matrix x)
        {
            var result = new BalancingResult();
            // Rows are balanced before columns, so each column coefficient is read from the
            // row-scaled matrix. The product of all row and column coefficients is the factor that
            // Determinant needs to restore the original determinant.
            result.RowResult = RowBalancing(ref x);
            result.ColumnResult = ColumnBalancing(ref x);
            return result;
        }

        /// <summary>
        /// Each row balancing of matrix.
        /// Arguments is ref type, it will be balancing matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Result of pivot.</returns>
        public static PivotResult[] RowBalancing(ref Matrix x)
        {
            var result = new PivotResult[x.RowSize];
            for (int j = 0; j < x.RowSize; j++)
            {
                // Searching row j alone gives its signed largest entry. Dividing the row by that
                // entry turns it into exactly 1 and leaves every other entry with magnitude at
                // most 1. For example, the row [-4, 2] has coefficient -4 and becomes [1, -0.5].
                result[j] = Pivot(x, j, 0, j, x.ColumnSize - 1);
                // An all-zero row has Coef 0 and is left unscaled. The 0 is still recorded, so any
                // product of the coefficients becomes zero.
                if (result[j].Coef != 0.0)
                    x.ProductRow(j, 1.0 / result[j].Coef);
            }
            return result;
        }

        /// <summary>
        /// Each column balancing of matrix.
        /// Arguments is ref type, it will be balancing matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Result of pivot.</returns>
        public static PivotResult[] ColumnBalancing(ref Matrix x)
        {
            var result = new PivotResult[x.ColumnSize];
            for (int j = 0; j < x.ColumnSize; j++)
            {
                // Searching column j alone gives its signed largest entry. Dividing by it sets
                // that entry to 1, and a zero column is skipped the same way as a zero row.
                result[j] = Pivot(x, 0, j, x.RowSize - 1, j);
                if (result[j].Coef != 0.0)
                    x.ProductColumn(j, 1.0 / result[j].Coef);
            }
            return result;
        }

        /// <summary>
        /// Balancing matrix.
        /// Arguments is ref type, it will be balancing matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Result of pivot.</returns>
        public static ComplexBalancingResult Balancing(ref ComplexMatrix x)
        {
            var result = new ComplexBalancingResult();
            result.RowResult = RowBalancing(ref x);
            result.ColumnResult = ColumnBalancing(ref x);
            return result;
        }

        /// <summary>
        /// Each row balancing of matrix.
        /// Arguments is ref type, it will be balancing matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Result of pivot.</returns>
        public static ComplexPivotResult[] RowBalancing(ref ComplexMatrix x)
        {
            var result = new ComplexPivotResult[x.RowSize];
            for (int j = 0; j < x.RowSize; j++)
            {
                // Complex pivot: the entry with the largest Complex.Abs in row j. Dividing by it
                // makes that entry 1 and keeps every other magnitude at most 1.
                result[j] = Pivot(x, j, 0, j, x.ColumnSize - 1);
                if (result[j].Coef != 0.0)
                    x.ProductRow(j, 1.0 / result[j].Coef);
            }
            return result;
        }

        /// <summary>
        /// Each column balancing of matrix.
        /// Arguments is ref type, it will be balancing matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Result of pivot.</returns>
        public static ComplexPivotResult[] ColumnBalancing(ref ComplexMatrix x)
        {
            var result = new ComplexPivotResult[x.ColumnSize];
            for (int j = 0; j < x.ColumnSize; j++)
            {
                // Column pass for the complex matrix. A zero column keeps Coef 0 and is not
                // scaled.
                result[j] = Pivot(x, 0, j, x.RowSize - 1, j);
                if (result[j].Coef != 0.0)
                    x.ProductColumn(j, 1.0 / result[j].Coef);
            }
            return result;
        }

        /// <summary>
        /// Get submatrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <param name="row">Exclude row index.</param>
        /// <param name="column">Exclude column index.</param>
        /// <returns>Submatrix.</returns>
        public static Matrix Submatrix(Matrix x, int row, int column)
        {
            // The result is (RowSize-1)×(ColumnSize-1), so a single row or column would leave
            // nothing. row and column must be real indices, because exactly one row and one column
            // have to be skipped to fill the result.
            if (x.RowSize == 1 || x.ColumnSize == 1) throw new ArgumentException("row or column size is one.");
            Matrix result = new Matrix(x.RowSize - 1, x.ColumnSize - 1);
            // resultRow and resultColumn advance only for kept entries, which closes the gap left
            // by the removed row and column.
            int resultRow = 0;
            for (int i = 0; i < x.RowSize; i++)
            {
                if (i != row)
                {
                    int resultColumn = 0;
                    for (int j = 0; j < x.ColumnSize; j++)
                    {
                        if (j != column)
                        {
                            result[resultRow, resultColumn] = x[i, j];
                            resultColumn++;
                        }
                    }
                    resultRow++;
                }
            }
            return result;
        }

        /// <summary>
        /// Calculate cofactor.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>Cofactor.</returns>
        public static double Cofactor(Matrix x, int row, int column)
        {
            // Only square matrices have cofactors here. A 1×1 input goes on to fail inside
            // Submatrix with ArgumentException.
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            Matrix submatrix = Submatrix(x, row, column);
            // Applies the checkerboard sign (-1)^(row+column). For example, (0,1) gives the
            // negated minor and (1,1) gives the minor itself.
            if ((row + column) % 2 == 0)
                return Determinant(submatrix);
            else
                return -1 * Determinant(submatrix);
        }

        /// <summary>
        /// Cofactor matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Cofactor matrix.</returns>
        public static Matrix CofactorMatrix(Matrix x)
        {
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            // Cofactor(i, j) is written to [j, i], so the result is the transpose of the cofactor
            // grid, the classical adjugate. Each entry costs one full Determinant of an
            // (n-1)×(n-1) minor.
            Matrix result = new Matrix(x.ColumnSize, x.RowSize);
            for (int i = 0; i < x.RowSize; i++)
                for (int j = 0; j < x.ColumnSize; j++)
                    result[j, i] = Cofactor(x, i, j);
            return result;
        }

        /// <summary>
        /// Get submatrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <param name="row">Exclude row index.</param>
        /// <param name="column">Exclude column index.</param>
        /// <returns>Submatrix.</returns>
        public static ComplexMatrix Submatrix(ComplexMatrix x, int row, int column)
        {
            // Same row-and-column removal as the real overload, copying Complex entries.
            if (x.RowSize == 1 || x.ColumnSize == 1) throw new ArgumentException("row or column size is one.");
            ComplexMatrix result = new ComplexMatrix(x.RowSize - 1, x.ColumnSize - 1);
            int resultRow = 0;
            for (int i = 0; i < x.RowSize; i++)
            {
                if (i != row)
                {
                    int resultColumn = 0;
                    for (int j = 0; j < x.ColumnSize; j++)
                    {
                        if (j != column)
                        {
                            result[resultRow, resultColumn] = x[i, j];
                            resultColumn++;
                        }
                    }
                    resultRow++;
                }
            }
            return result;
        }

        /// <summary>
        /// Calculate cofactor.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>Cofactor.</returns>
        public static Complex Cofactor(ComplexMatrix x, int row, int col)
        {
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            ComplexMatrix submatrix = Submatrix(x, row, col);
            // Same checkerboard sign as the real overload. The int -1 multiplies the Complex
            // determinant.
            if ((row + col) % 2 == 0)
                return Determinant(submatrix);
            else
                return -1 * Determinant(submatrix);
        }

        /// <summary>
        /// Cofactor matrix.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Cofactor matrix.</returns>
        public static ComplexMatrix CofactorMatrix(ComplexMatrix x)
        {
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            // Also stored transposed: Cofactor(i, j) lands at [j, i].
            ComplexMatrix result = new ComplexMatrix(x.ColumnSize, x.RowSize);
            for (int i = 0; i < x.RowSize; i++)
                for (int j = 0; j < x.ColumnSize; j++)
                    result[j, i] = Cofactor(x, i, j);
            return result;
        }

        /// <summary>
        /// Calculate determinant.
        /// </summary>
        /// <param name="x">Target matrix.</param>
        /// <returns>Determinant.</returns>
        public static double Determinant(Matrix x)
        {
            // Determinant is the product of three factors: the balancing coefficients, the pivots
            // found during elimination, and sign fixes made so that swaps do not change the value.
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            Matrix y = new Matrix(x);
            // After balancing, y's determinant is the original divided by every row and column
            // coefficient. The loop near the end multiplies these coefficients back in.
            var balancingResult = Balancing(ref y);
            PivotResult[] pivotResult = new PivotResult[y.RowSize];
            for (int j = 0; j < y.RowSize; j++)
            {
                // Full pivoting: the largest-magnitude entry anywhere in the trailing block from
                // (j, j) to the bottom-right corner. Ties keep the first one met in row-major
                // order.
                pivotResult[j] = Pivot(y, j, j, y.RowSize - 1, y.ColumnSize - 1);
                // No nonzero entry is left in the trailing block, so the matrix is singular and
                // the determinant is 0.
                if (pivotResult[j].Coef == 0.0)
                    return 0;
                y.SwapRow(j, pivotResult[j].Row);
                // A row swap flips the determinant's sign. Negating the last row flips it back, so
                // y's determinant stays unchanged. Elimination is linear, so later steps absorb
                // this negation into their pivots.
                if (j != pivotResult[j].Row)
                    y.ProductRow(y.RowSize - 1, -1.0);
                y.SwapColumn(j, pivotResult[j].Column);
                // Same compensation for a column swap. For example, with [[0,1],[1,0]] the first
                // pivot is found at (0,1). The column swap gives [[1,0],[0,1]], negating the last
                // column gives [[1,0],[0,-1]], and the second pivot -1 yields a determinant of -1.
                if (j != pivotResult[j].Column)
                    y.ProductColumn(y.ColumnSize - 1, -1.0);
                // y[j, j] now holds the pivot, so this division sets the diagonal to 1 and divides
                // the determinant by the pivot. The pivot Coef is multiplied back at the end.
                y.ProductRow(j, 1.0 / y[j, j]);
                RowVector row = y.GetRow(j);
                // Clearing column j below the diagonal leaves the determinant unchanged. Once
                // every step is done, y is unit upper triangular with determinant 1.
                for (int k = j + 1; k < y.RowSize; k++)
                {
                    double tmp = -y[k, j];
                    y.AddRow(k, tmp * row);
                }
            }
            double ret = 1.0;
            // RowResult and ColumnResult have the same length because the matrix is square. For
            // example, diag(2,3) balances with row coefficients 2 and 3 and column coefficients 1
            // and 1, then has pivots 1 and 1, giving 6.
            for (int j = 0; j < balancingResult.RowResult.Length; j++)
            {
                ret *= balancingResult.ColumnResult[j].Coef;
                ret *= balancingResult.RowResult[j].Coef;
            }
            // Multiplies in each pivot removed by the diagonal scaling.
            for (int j = 0; j < pivotResult.Length; j++)
            {
                ret *= pivotResult[j].Coef;
            }
            return ret;
        }

        /// <summary>
        /// Calculate determinant.
        /// </summary>
        /// <param name="x">Target matrix.</param>
        /// <returns>Determinant.</returns>
        public static Complex Determinant(ComplexMatrix x)
        {
            // Same balancing, full pivoting, sign compensation and product as the real
            // Determinant, using Complex coefficients.
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            ComplexMatrix y = new ComplexMatrix(x);
            var balancingResult = Balancing(ref y);
            ComplexPivotResult[] pivotResult = new ComplexPivotResult[y.RowSize];
            for (int j = 0; j < y.RowSize; j++)
            {
                pivotResult[j] = Pivot(y, j, j, y.RowSize - 1, y.ColumnSize - 1);
                // A Complex Coef equals 0.0 only when both its parts are zero, meaning the
                // trailing block is entirely zero.
                if (pivotResult[j].Coef == 0.0)
                    return 0;
                y.SwapRow(j, pivotResult[j].Row);
                if (j != pivotResult[j].Row)
                    y.ProductRow(y.RowSize - 1, -1.0);
                y.SwapColumn(j, pivotResult[j].Column);
                if (j != pivotResult[j].Column)
                    y.ProductColumn(y.ColumnSize - 1, -1.0);
                y.ProductRow(j, 1.0 / y[j, j]);
                ComplexRowVector row = y.GetRow(j);
                for (int k = j + 1; k < y.RowSize; k++)
                {
                    Complex tmp = -y[k, j];
                    y.AddRow(k, tmp * row);
                }
            }
            Complex ret = 1.0;
            for (int j = 0; j < balancingResult.RowResult.Length; j++)
            {
                ret *= balancingResult.ColumnResult[j].Coef;
                ret *= balancingResult.RowResult[j].Coef;
            }
            for (int j = 0; j < pivotResult.Length; j++)
            {
                ret *= pivotResult[j].Coef;
            }
            return ret;
        }

        /// <summary>
        /// GramSchmidt's orthonormalization.
        /// </summary>
        /// <param name="vectors">Independed column vectors.</param>
        /// <returns>Result of GramSchmidt.</returns>
        public static GramSchmidtResult GramSchmidt(ColumnVector[] vectors)
        {
            // Classical Gram–Schmidt. Column j of Q is the normalized part of vectors[j] left
            // after removing its projections on the earlier Q columns, and R is upper triangular
            // with vectors[j] = sum over k of R[k, j]·Q_k. An empty array fails at vectors[0] with
            // an index error.
            GramSchmidtResult result = new();
            ColumnVector[] orthogonalVectors = new ColumnVector[vectors.Length];
            result.R = new Matrix(vectors.Length, vectors.Length);
            result.R[0, 0] = ColumnVector.Norm(vectors[0]);
            // A zero first vector cannot be normalized and makes the set dependent.
            if (result.R[0, 0] == 0.0) throw new NotLinearyIndependenceException();
            orthogonalVectors[0] = vectors[0] / result.R[0, 0];
            for (int j = 1; j < vectors.Length; j++)
            {
                for (int k = 0; k < j; k++)
                {
                    // Each coefficient uses the original vectors[j], not the partly reduced
                    // vector, which is what makes this the classical variant.
                    result.R[k, j] = ColumnVector.Inner(vectors[j], orthogonalVectors[k]);
                }
                // Works on a new vector built from vectors[j], so the subtraction below is applied
                // to that new vector and not to vectors[j] itself.
                orthogonalVectors[j] = new ColumnVector(vectors[j]);
                for (int k = 0; k < j; k++)
                    orthogonalVectors[j] -= result.R[k, j] * orthogonalVectors[k];
                result.R[j, j] = ColumnVector.Norm(orthogonalVectors[j]);
                // A zero remainder means vectors[j] lies in the span of the earlier vectors.
                if (result.R[j, j] == 0.0) throw new NotLinearyIndependenceException();
                orthogonalVectors[j] /= result.R[j, j];
            }
            // Q has one column per input vector and as many rows as each vector's dimension. Each
            // normalized vector is added into its column of the newly created matrix.
            result.Q = new Matrix(orthogonalVectors[0].Dimension, orthogonalVectors.Length);
            for (int j = 0; j < orthogonalVectors.Length; j++)
            {
                result.Q.AddColumn(j, orthogonalVectors[j]);
            }
            return result;
        }

        /// <summary>
        /// GramSchmidt's orthonormalization.
        /// </summary>
        /// <param name="vectors">Independed row vectors.</param>
        /// <returns>Result of GramSchmidt.</returns>
        public static GramSchmidtResult GramSchmidt(RowVector[] vectors)
        {
            // Row-vector form of the same classical process. Here the orthonormal vectors become
            // the rows of Q.
            GramSchmidtResult result = new();
            RowVector[] orthogonalVectors = new RowVector[vectors.Length];
            result.R = new Matrix(vectors.Length, vectors.Length);
            result.R[0, 0] = RowVector.Norm(vectors[0]);
            if (result.R[0, 0] == 0.0) throw new NotLinearyIndependenceException();
            orthogonalVectors[0] = vectors[0] / result.R[0, 0];
            for (int j = 1; j < vectors.Length; j++)
            {
                for (int k = 0; k < j; k++)
                {
                    result.R[k, j] = RowVector.Inner(vectors[j], orthogonalVectors[k]);
                }
                orthogonalVectors[j] = new RowVector(vectors[j]);
                for (int k = 0; k < j; k++)
                    orthogonalVectors[j] -= result.R[k, j] * orthogonalVectors[k];
                result.R[j, j] = RowVector.Norm(orthogonalVectors[j]);
                if (result.R[j, j] == 0.0) throw new NotLinearyIndependenceException();
                orthogonalVectors[j] /= result.R[j, j];
            }
            // Q has one row per input vector and as many columns as each vector's dimension.
            result.Q = new Matrix(orthogonalVectors.Length, orthogonalVectors[0].Dimension);
            for (int j = 0; j < orthogonalVectors.Length; j++)
            {
                result.Q.AddRow(j, orthogonalVectors[j]);
            }
            return result;
        }

        /// <summary>
        /// GramSchmidt's orthonormalization.
        /// </summary>
        /// <param name="vectors">Independed column vectors.</param>
        /// <returns>Result of GramSchmidt.</returns>
        public static ComplexGramSchmidtResult GramSchmidt(ComplexColumnVector[] vectors)
        {
            // Complex classical Gram–Schmidt with the same steps. The norms stored on R's diagonal
            // are compared to 0.0 to detect dependence.
            ComplexGramSchmidtResult result = new();
            ComplexColumnVector[] orthogonalVectors = new ComplexColumnVector[vectors.Length];
            result.R = new ComplexMatrix(vectors.Length, vectors.Length);
            result.R[0, 0] = ComplexColumnVector.Norm(vectors[0]);
            if (result.R[0, 0] == 0.0) throw new NotLinearyIndependenceException();
            orthogonalVectors[0] = vectors[0] / result.R[0, 0];
            for (int j = 1; j < vectors.Length; j++)
            {
                for (int k = 0; k < j; k++)
                {
                    result.R[k, j] = ComplexColumnVector.Inner(vectors[j], orthogonalVectors[k]);
                }
                orthogonalVectors[j] = new ComplexColumnVector(vectors[j]);
                for (int k = 0; k < j; k++)
                    orthogonalVectors[j] -= result.R[k, j] * orthogonalVectors[k];
                result.R[j, j] = ComplexColumnVector.Norm(orthogonalVectors[j]);
                // Divides only by a nonzero norm. Otherwise the vector depends on the earlier ones
                // and the method throws.
                if (result.R[j, j] != 0.0)
                    orthogonalVectors[j] /= result.R[j, j];
                else
                    throw new NotLinearyIndependenceException();

            }
            // Complex Q gets one column per input vector.
            result.Q = new ComplexMatrix(orthogonalVectors[0].Dimension, orthogonalVectors.Length);
            for (int j = 0; j < orthogonalVectors.Length; j++)
            {
                result.Q.AddColumn(j, orthogonalVectors[j]);
            }
            return result;
        }

        /// <summary>
        /// GramSchmidt's orthonormalization.
        /// </summary>
        /// <param name="vectors">Independed row vectors.</param>
        /// <returns>Result of GramSchmidt.</returns>
        public static ComplexGramSchmidtResult GramSchmidt(ComplexRowVector[] vectors)
        {
            // Complex row-vector form, with orthonormal vectors stored as the rows of Q.
            ComplexGramSchmidtResult result = new();
            ComplexRowVector[] orthogonalVectors = new ComplexRowVector[vectors.Length];
            result.R = new ComplexMatrix(vectors.Length, vectors.Length);
            result.R[0, 0] = ComplexRowVector.Norm(vectors[0]);
            if (result.R[0, 0] == 0.0) throw new NotLinearyIndependenceException();
            orthogonalVectors[0] = vectors[0] / result.R[0, 0];
            for (int j = 1; j < vectors.Length; j++)
            {
                for (int k = 0; k < j; k++)
                {
                    result.R[k, j] = ComplexRowVector.Inner(vectors[j], orthogonalVectors[k]);
                }
                orthogonalVectors[j] = new ComplexRowVector(vectors[j]);
                for (int k = 0; k < j; k++)
                    orthogonalVectors[j] -= result.R[k, j] * orthogonalVectors[k];
                result.R[j, j] = ComplexRowVector.Norm(orthogonalVectors[j]);
                if (result.R[j, j] != 0.0)
                    orthogonalVectors[j] /= result.R[j, j];
                else
                    throw new NotLinearyIndependenceException();
            }
            // Complex Q gets one row per input vector.
            result.Q = new ComplexMatrix(orthogonalVectors.Length, orthogonalVectors[0].Dimension);
            for (int j = 0; j < orthogonalVectors.Length; j++)
            {
                result.Q.AddRow(j, orthogonalVectors[j]);
            }
            return result;
        }

        #endregion

        #region Algorithm
        /// <summary>
        /// Calculate the Householder matrix.
        /// </summary>
        /// <param name="unitSize">Size of unit matrix.</param>
        /// <param name="x">Target vector.</param>
        /// <returns>unitMatrix of size unitSize and Householder matrix.</returns>
        public static Matrix Householder(int unitSize, ColumnVector x)
        {
            // Builds the reflector H = I − 2uuᵀ/(uᵀu). It acts only on entries unitSize onward, so
            // the rows and columns before unitSize stay as in the identity. unitSize must be below
            // x.Dimension.
            if (unitSize >= x.Dimension) throw new ArgumentException("unitSize is larger than x.Dimension.");
            // normSquared is the squared length of the tail x[unitSize..]. Entries before unitSize
            // are ignored.
            double normSquared = 0;
            for (int i = unitSize; i < x.Dimension; i++)
                normSquared += Math.Pow(x[i], 2);
            // Equals |x[unitSize]| times the tail length. Adding it to normSquared gives exactly
            // uᵀu/2, the denominator used below.
            double pivotTimesNorm = Math.Sqrt(Math.Pow(x[unitSize], 2) * normSquared);
            // A zero tail has no direction to reflect. QRDecomposition reaches this case when a
            // column is zero from the diagonal down.
            if (normSquared == 0.0) throw new NotLinearyIndependenceException();
            Matrix u = new Matrix(x.Dimension, 1);
            Matrix ut = new Matrix(1, u.RowSize);
            for (int i = unitSize; i < x.Dimension; i++)
            {
                if (i == unitSize)
                {
                    // Adding the tail length with x[unitSize]'s own sign keeps u's leading entry
                    // from cancelling. H·x then maps the tail to −sign(x[unitSize])·length at
                    // position unitSize and zeros below it.
                    u[i, 0] = x[i] + Math.CopySign(Math.Sqrt(normSquared), x[i]);
                    ut[0, i] = u[i, 0];
                }
                else
                {
                    u[i, 0] = x[i];
                    ut[0, i] = u[i, 0];
                }
            }
            // For example, x = (3,4) with unitSize 0 gives normSquared 25, pivotTimesNorm 15 and u
            // = (8,4). Then H = I − uuᵀ/40 = [[-0.6,-0.8],[-0.8,0.6]], and H·x = (-5,0).
            return Matrix.UnitMatrix(x.Dimension) - (u * ut) / (normSquared + pivotTimesNorm);
        }

        /// <summary>
        /// Calculate the Householder matrix.
        /// </summary>
        /// <param name="unitSize">Size of unit matrix.</param>
        /// <param name="x">Target vector.</param>
        /// <returns>unitMatrix of size unitSize and Householder matrix.</returns>
        public static ComplexMatrix Householder(int unitSize, ComplexColumnVector x)
        {
            // Complex reflector H = I − 2uuᴴ/(uᴴu), built from the tail x[unitSize..] in the same
            // way as the real version.
            if (unitSize >= x.Dimension) throw new ArgumentException("unitSize is larger than x.Dimension.");
            double normSquared = 0;
            for (int i = unitSize; i < x.Dimension; i++)
                normSquared += Math.Pow(Complex.Abs(x[i]), 2);
            double pivotTimesNorm = Math.Sqrt(Math.Pow(Complex.Abs(x[unitSize]), 2) * normSquared);
            if (normSquared == 0.0) throw new NotLinearyIndependenceException();
            ComplexMatrix u = new ComplexMatrix(x.Dimension, 1);
            ComplexMatrix ut = new ComplexMatrix(1, u.RowSize);
            for (int i = unitSize; i < x.Dimension; i++)
            {
                if (i == unitSize)
                {
                    // The complex analogue of copying the sign: the tail length is added along
                    // x[unitSize]'s own phase. This keeps uᴴu equal to 2·(normSquared +
                    // pivotTimesNorm).
                    u[i, 0] = x[i] + Complex.FromPolarCoordinates(Math.Sqrt(normSquared), x[i].Phase);
                    // ut holds the conjugate of u, so u*ut is uuᴴ and H is Hermitian.
                    ut[0, i] = new Complex(u[i, 0].Real, -1 * u[i, 0].Imaginary);
                }
                else
                {
                    u[i, 0] = x[i];
                    ut[0, i] = new Complex(u[i, 0].Real, -1 * u[i, 0].Imaginary);
                }
            }
            // Only the first unitSize diagonal entries stay as pure identity, because u is zero
            // before unitSize.
            return (ComplexMatrix.UnitMatrix(x.Dimension) - (u * ut) / (normSquared + pivotTimesNorm));
        }
        #endregion

        #region Solution
        /// <summary>
        /// Gaussian elimination.
        /// Arguments is ref type, it will be eliminated.
        /// </summary>
        /// <param name="a">Coefficient matrix.</param>
        /// <param name="b">Righthand side matrix.</param>
        /// <returns>Result of Pivot().</returns>
        public static PivotResult[] GaussianElimination(ref Matrix a, ref Matrix b)
        {
            // Forward elimination with partial pivoting. a becomes unit upper triangular, and
            // every row operation is repeated on b. The returned records give each step's signed
            // pivot and the row it came from.
            if (a.RowSize != b.RowSize) throw new SizeException();
            PivotResult[] pivotResult = new PivotResult[a.RowSize];
            for (int j = 0; j < a.RowSize; j++)
            {
                // Partial pivoting: only column j is searched, from row j down.
                pivotResult[j] = Pivot(a, j, j, a.RowSize - 1, j);
                // A zero pivot column means the system has no unique solution.
                if (pivotResult[j].Coef == 0.0) throw new NotRegularException();
                a.SwapRow(j, pivotResult[j].Row);
                b.SwapRow(j, pivotResult[j].Row);

                // b must be scaled before a. Scaling a first would set a[j, j] to 1 and leave b's
                // row unchanged.
                b.ProductRow(j, 1.0 / a[j, j]);
                a.ProductRow(j, 1.0 / a[j, j]);
                RowVector row = a.GetRow(j);
                RowVector row2 = b.GetRow(j);
                // Subtracting a[k, j] times the normalized row j clears column j below the
                // diagonal. The same multiple is applied to b's row.
                for (int k = j + 1; k < a.RowSize; k++)
                {
                    double tmp = -a[k, j];
                    a.AddRow(k, tmp * row);
                    b.AddRow(k, tmp * row2);
                }
            }
            return pivotResult;
        }

        /// <summary>
        /// Backward substitution.
        /// Arguments is ref type, it will be eliminated.
        /// </summary>
        /// <param name="a">Coefficient matrix.</param>
        /// <param name="b">Righthand side matrix.</param>
        public static void BackwardSubstitution(ref Matrix a, ref Matrix b)
        {
            // Needs a in the unit upper triangular form that GaussianElimination leaves. Working
            // from the last row up, it clears each column above its 1, so a becomes the identity
            // and b holds the solution.
            if (a.RowSize != b.RowSize) throw new SizeException();
            for (int j = a.RowSize - 1; j >= 0; j--)
            {
                var row = a.GetRow(j);
                var row2 = b.GetRow(j);
                for (int k = j - 1; k >= 0; k--)
                {
                    // Row j has zeros left of column j and 1 at column j, so this step changes
                    // only column j and the columns to its right in row k.
                    double tmp = -a[k, j];
                    a.AddRow(k, tmp * row);
                    b.AddRow(k, tmp * row2);
                }
            }
        }

        /// <summary>
        /// Calculate the matrix inverse.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Inverse matrix.</returns>
        public static Matrix Inverse(Matrix x)
        {
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            var a = new Matrix(x);
            // b starts as the identity. The loop below sets only its diagonal, so the remaining
            // entries are expected to start at zero.
            var b = new Matrix(x.RowSize, x.ColumnSize);
            for (int j = 0; j < x.RowSize; j++)
                b[j, j] = 1.0;
            // For example, with [[2,1],[4,3]] the first pivot 4 swaps the rows, and elimination
            // plus back substitution leave b = [[1.5,-0.5],[-2,1]], which is half of
            // [[3,-1],[-4,2]].
            GaussianElimination(ref a, ref b);
            BackwardSubstitution(ref a, ref b);
            return b;
        }
        /// <summary>
        /// Gaussian elimination.
        /// Arguments is ref type, it will be eliminated.
        /// </summary>
        /// <param name="a">Coefficient matrix.</param>
        /// <param name="b">Righthand side matrix.</param>
        /// <returns>Result of Pivot().</returns>
        public static ComplexPivotResult[] GaussianElimination(ref ComplexMatrix a, ref ComplexMatrix b)
        {
            // Complex forward elimination with partial pivoting, following the same steps as the
            // real overload.
            if (a.RowSize != b.RowSize) throw new SizeException();
            ComplexPivotResult[] pivotResult = new ComplexPivotResult[a.RowSize];
            for (int j = 0; j < a.RowSize; j++)
            {
                pivotResult[j] = Pivot(a, j, j, a.RowSize - 1, j);
                if (pivotResult[j].Coef == 0.0) throw new NotRegularException();
                a.SwapRow(j, pivotResult[j].Row);
                b.SwapRow(j, pivotResult[j].Row);

                // As in the real version, b is scaled before a[j, j] is changed to 1.
                b.ProductRow(j, 1.0 / a[j, j]);
                a.ProductRow(j, 1.0 / a[j, j]);
                ComplexRowVector row = a.GetRow(j);
                ComplexRowVector row2 = b.GetRow(j);
                for (int k = j + 1; k < a.RowSize; k++)
                {
                    Complex tmp = -a[k, j];
                    a.AddRow(k, tmp * row);
                    b.AddRow(k, tmp * row2);
                }
            }
            return pivotResult;
        }

        /// <summary>
        /// Backward substitution.
        /// Arguments is ref type, it will be eliminated.
        /// </summary>
        /// <param name="a">Coefficient matrix.</param>
        /// <param name="b">Righthand side matrix.</param>
        public static void BackwardSubstitution(ref ComplexMatrix a, ref ComplexMatrix b)
        {
            // Complex back substitution. It also relies on the unit diagonal that
            // GaussianElimination leaves.
            if (a.RowSize != b.RowSize) throw new SizeException();
            for (int j = a.RowSize - 1; j >= 0; j--)
            {
                var row = a.GetRow(j);
                var row2 = b.GetRow(j);
                for (int k = j - 1; k >= 0; k--)
                {
                    Complex tmp = -a[k, j];
                    a.AddRow(k, tmp * row);
                    b.AddRow(k, tmp * row2);
                }
            }
        }

        /// <summary>
        /// Calculate the matrix inverse.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>Inverse matrix.</returns>
        public static ComplexMatrix Inverse(ComplexMatrix x)
        {
            // Complex inverse built from a complex identity right-hand side.
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            var a = new ComplexMatrix(x);
            var b = new ComplexMatrix(x.RowSize, x.ColumnSize);
            for (int j = 0; j < x.RowSize; j++)
                b[j, j] = 1.0;
            GaussianElimination(ref a, ref b);
            BackwardSubstitution(ref a, ref b);
            return b;
        }

        #region LU decomposition
        /// <summary>
        /// Factors from Crout: L is lower triangular with the pivots on its diagonal, and U is
        /// upper triangular with a unit diagonal.
        /// </summary>
        public struct LU
        {
            public Matrix L;
            public Matrix U;
        }
        /// <summary>
        /// Complex counterpart of LU.
        /// </summary>
        public struct ComplexLU
        {
            public ComplexMatrix L;
            public ComplexMatrix U;
        }
        /// <summary>
        /// LU decomposition using Crout algorithm.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>LU.</returns>
        public static LU Crout(Matrix x)
        {
            // Crout factorization x = L·U without pivoting. It works column by column: first
            // column j of L from row j down, then row j of U to the right of the diagonal. Each
            // step uses only the entries already computed.
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            LU y = new LU();
            y.L = new Matrix(x.RowSize, x.ColumnSize);
            y.U = new Matrix(x.RowSize, x.ColumnSize);
            // Without pivoting, a zero top-left entry cannot start the factorization.
            if (x[0, 0] == 0.0) throw new PrincipalMinorIsZeroException();
            for (int j = 0; j < x.RowSize; j++)
            {
                // Column 0 of L copies x's first column, and row 0 of U is x's first row divided
                // by L[0, 0]. U[0, 0] comes out as 1 before it is set to 1 again.
                y.L[j, 0] = x[j, 0];
                y.U[0, j] = x[0, j] / y.L[0, 0];
                y.U[j, j] = 1;
            }
            // For example, x = [[2,4],[1,5]] gives L's first column (2,1) and U's first row (1,2).
            // Then L[1, 1] = 5 − 1·2 = 3, so L = [[2,0],[1,3]] and U = [[1,2],[0,1]].
            for (int j = 1; j < x.RowSize; j++)
            {
                for (int k = j; k < x.RowSize; k++)
                {
                    double tmp = 0;
                    for (int l = 0; l < j; l++)
                    {
                        tmp += y.L[k, l] * y.U[l, j];
                    }
                    // L[k, j] is x[k, j] minus the part already accounted for by the earlier
                    // columns of L and rows of U.
                    y.L[k, j] = x[k, j] - tmp;
                }
                // Because U's diagonal is 1, the product of L[0, 0] through L[j, j] equals the j+1
                // leading principal minor, so a zero here means that minor is zero.
                if (y.L[j, j] == 0.0) throw new PrincipalMinorIsZeroException();
                for (int k = j + 1; k < x.RowSize; k++)
                {
                    double tmp = 0;
                    for (int l = 0; l < j; l++)
                    {
                        tmp += y.L[j, l] * y.U[l, k];
                    }
                    // U[j, k] solves row j of L times column k of U equal to x[j, k], and needs
                    // the nonzero L[j, j] checked above.
                    y.U[j, k] = (x[j, k] - tmp) / y.L[j, j];
                }
            }
            return y;
        }

        /// <summary>
        /// LU decomposition using Crout algorithm.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <returns>LU.</returns>
        public static ComplexLU Crout(ComplexMatrix x)
        {
            // Complex Crout with the same column-by-column order and zero checks.
            if (x.RowSize != x.ColumnSize) throw new SizeException();
            ComplexLU y = new ComplexLU();
            y.L = new ComplexMatrix(x.RowSize, x.ColumnSize);
            y.U = new ComplexMatrix(x.RowSize, x.ColumnSize);
            if (x[0, 0] == 0.0) throw new PrincipalMinorIsZeroException();
            for (int j = 0; j < x.RowSize; j++)
            {
                y.L[j, 0] = x[j, 0];
                y.U[0, j] = x[0, j] / y.L[0, 0];
                y.U[j, j] = 1;
            }
            for (int j = 1; j < x.RowSize; j++)
            {
                for (int k = j; k < x.RowSize; k++)
                {
                    Complex tmp = 0;
                    for (int l = 0; l < j; l++)
                    {
                        tmp += y.L[k, l] * y.U[l, j];
                    }
                    y.L[k, j] = x[k, j] - tmp;
                }
                if (y.L[j, j] == 0.0) throw new PrincipalMinorIsZeroException();
                for (int k = j + 1; k < x.RowSize; k++)
                {
                    Complex tmp = 0;
                    for (int l = 0; l < j; l++)
                    {
                        tmp += y.L[j, l] * y.U[l, k];
                    }
                    y.U[j, k] = (x[j, k] - tmp) / y.L[j, j];
                }
            }
            return y;
        }
        #endregion
        #endregion

        #region Others
        /// <summary>
        /// Location and value of the entry that Pivot chose.
        /// </summary>
        public struct PivotResult
        {
            public int Row;
            public int Column;
            /// <summary>
            /// The signed entry, not its magnitude. It stays 0 when the whole searched range is
            /// zero, and Row and Column then keep the range's start.
            /// </summary>
            public double Coef;
        }
        public struct ComplexPivotResult
        {
            public int Row;
            public int Column;
            public Complex Coef;
        }
        /// <summary>
        /// Partial pivoting.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <param name="startRow">Start row index of the range.</param>
        /// <param name="startColumn">Start column index of the range.</param>
        /// <param name="endRow">End row index of the range.</param>
        /// <param name="endColumn">End column index of the range.</param>
        /// <returns>Result of Pivot.</returns>
        public static PivotResult Pivot(Matrix x, int startRow, int startColumn, int endRow, int endColumn)
        {
            // Both bounds are inclusive, so a single row, a single column or a block can be
            // searched. Passing an inverted range throws.
            if (startRow > endRow || startColumn > endColumn)
                throw new ArgumentException("startRow is larger than endRow or startColumn is larger than endRow.");
            var ret = new PivotResult();
            ret.Row = startRow;
            ret.Column = startColumn;
            ret.Coef = 0;
            // Scans in row-major order and replaces the current choice only on a strictly larger
            // magnitude, so ties keep the first entry met. For example, the row [-3, 2, 3] yields
            // -3 at column 0.
            for (int j = startRow; j <= endRow; j++)
                for (int k = startColumn; k <= endColumn; k++)
                    if (Math.Abs(ret.Coef) < Math.Abs(x[j, k]))
                    {
                        ret.Coef = x[j, k];
                        ret.Row = j;
                        ret.Column = k;
                    }
            return ret;
        }

        /// <summary>
        /// Partial pivoting.
        /// </summary>
        /// <param name="x">Matrix.</param>
        /// <param name="startRow">Start row index of the range.</param>
        /// <param name="startColumn">Start column index of the range.</param>
        /// <param name="endRow">End row index of the range.</param>
        /// <param name="endColumn">End column index of the range.</param>
        /// <returns>Result of Pivot.</returns>
        public static ComplexPivotResult Pivot(ComplexMatrix x, int startRow, int startColumn, int endRow, int endColumn)
        {
            // Complex form of the same search, comparing entries by Complex.Abs.
            if (startRow > endRow || startColumn > endColumn)
                throw new ArgumentException("startRow is larger than endRow or startColumn is larger than endColumn.");
            var ret = new ComplexPivotResult();
            ret.Row = startRow;
            ret.Column = startColumn;
            ret.Coef = 0;
            for (int j = startRow; j <= endRow; j++)
                for (int k = startColumn; k <= endColumn; k++)
                    if (Complex.Abs(ret.Coef) < Complex.Abs(x[j, k]))
                    {
                        ret.Coef = x[j, k];
                        ret.Row = j;
                        ret.Column = k;
                    }
            return ret;
        }

        /// <summary>
        /// Dominant eigenpair from PowerMethod. The vector is scaled so that its largest-magnitude
        /// entry is 1.
        /// </summary>
        public struct PowerMethodResult
        {
            public ColumnVector EigenVector;
            public double EigenValue;
        }
        public struct ComplexPowerMethodResult
        {
            public ComplexColumnVector EigenVector;
            public Complex EigenValue;
        }
        /// <summary>
        /// Calculate the eigenvector and eigenvalue using the power method.
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="epsilon">Acceptable eccor.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <returns>Eigenvector and eigenvalue.</returns>
        public static PowerMethodResult PowerMethod(Matrix a, double epsilon, int maxIteration)
        {
            // Power iteration: multiply the current vector by a, estimate λ from one component,
            // stop when the relative change in λ falls below epsilon, then rescale by the largest
            // entry.
            if (a.RowSize != a.ColumnSize) throw new SizeException();
            PowerMethodResult ret = new PowerMethodResult();
            ColumnVector x = new ColumnVector(a.RowSize);
            // The start vector is all ones, so x[m] = 1 for the initial m = 0.
            for (int j = 0; j < x.Dimension; j++) x[j] = 1.0;
            double previousLambda, lambda = 0;
            // m indexes the entry of x that equals 1 after each rescaling, which makes y[m]/x[m]
            // the Rayleigh-like ratio for that component.
            int m = 0;
            for (int j = 0; j < maxIteration; j++)
            {
                previousLambda = lambda;
                ColumnVector y = (a * x).GetColumn(0);
                lambda = y[m] / x[m];
                // On the first pass previousLambda is 0, so the double division gives infinity or
                // NaN and the comparison is false. The first pass therefore never returns. For
                // example, with diag(2,1), λ is 2 on the first pass and again 2 on the second,
                // which then returns.
                if (Math.Abs((lambda - previousLambda) / previousLambda) < epsilon)
                {
                    ret.EigenVector = x;
                    ret.EigenValue = lambda;
                    return ret;
                }
                double maximumAbs = 0;
                // Keeps the signed entry with the largest magnitude and records its index in m.
                // The first such entry wins on ties.
                for (int k = 0; k < y.Dimension; k++)
                    if (Math.Abs(maximumAbs) < Math.Abs(y[k]))
                        maximumAbs = y[m = k];
                // Dividing by the signed maximum makes x[m] exactly 1 for the next estimate.
                x = y / maximumAbs;
            }
            // Reached only when maxIteration passes end without convergence, which includes any
            // maxIteration of zero or less.
            throw new SaftyLimitException();
        }

        /// <summary>
        /// Calculate the eigenvector and eigenvalue using the power method.
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="epsilon">Acceptable eccor.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <returns>Eigenvector and eigenvalue.</returns>
        public static ComplexPowerMethodResult PowerMethod(ComplexMatrix a, double epsilon, int maxIteration)
        {
            // Complex power iteration with the same start vector, ratio estimate and rescaling.
            if (a.RowSize != a.ColumnSize) throw new SizeException();
            ComplexPowerMethodResult ret = new ComplexPowerMethodResult();
            ComplexColumnVector x = new ComplexColumnVector(a.RowSize);
            for (int j = 0; j < x.Dimension; j++) x[j] = 1.0;
            Complex previousLambda, lambda = 0;
            int m = 0;
            for (int j = 0; j < maxIteration; j++)
            {
                previousLambda = lambda;
                ComplexColumnVector y = (a * x).GetColumn(0);
                lambda = y[m] / x[m];
                // Convergence is measured on the magnitude of the relative change between complex
                // estimates.
                if (Complex.Abs((lambda - previousLambda) / previousLambda) < epsilon)
                {
                    ret.EigenVector = x;
                    ret.EigenValue = lambda;
                    return ret;
                }
                Complex maximumAbs = 0;
                for (int k = 0; k < y.Dimension; k++)
                    if (Complex.Abs(maximumAbs) < Complex.Abs(y[k]))
                        maximumAbs = y[m = k];
                x = y / maximumAbs;
            }
            throw new SaftyLimitException();
        }

        /// <summary>
        /// Householder QR for square matrices. Each reflector is built from column j of the current
        /// product, clearing that column below the diagonal, and the product of all reflectors
        /// applied to a gives R. A column that is zero from the diagonal down throws
        /// NotLinearyIndependenceException.
        /// </summary>
        public static GramSchmidtResult QRDecomposition(Matrix a, bool needQ)
        {
            if (a.RowSize != a.ColumnSize) throw new SizeException();
            Matrix x = new Matrix(a);
            for (int j = 0; j < x.ColumnSize; j++)
            {
                // The reflector for column j leaves rows and columns before j unchanged, so zeros
                // made in earlier columns stay zero.
                x = Householder(j, x.GetColumn(j)) * x;
            }
            // The sign matrix flips any row whose diagonal entry is negative, giving R a
            // nonnegative diagonal. The last reflector always negates its single diagonal entry,
            // so this step is never a no-op on that row when the entry is positive.
            Matrix u = new Matrix(x.RowSize, x.ColumnSize);
            for (int j = 0; j < u.RowSize; j++)
                if (x[j, j] >= 0)
                    u[j, j] = 1;
                else
                    u[j, j] = -1;
            x = u * x;
            GramSchmidtResult y = new GramSchmidtResult
            {
                R = x,
            };
            // Q is recovered as a·R⁻¹, so R must be invertible. When needQ is false, Q keeps its
            // default value and no inverse is computed.
            if (needQ) y.Q = a * x.Inverse();
            return y;
        }
        /// <summary>
        /// Complex Householder QR. Unlike the real overload, it does not normalize the signs of R's
        /// diagonal.
        /// </summary>
        public static ComplexGramSchmidtResult QRDecomposition(ComplexMatrix a, bool needQ)
        {
            if (a.RowSize != a.ColumnSize) throw new SizeException();
            ComplexMatrix x = new ComplexMatrix(a);
            for (int j = 0; j < a.ColumnSize; j++)
            {
                x = Householder(j, x.GetColumn(j)) * x;
            }
            ComplexGramSchmidtResult y = new ComplexGramSchmidtResult
            {
                R = x,
            };
            // Complex Q is also recovered as a·R⁻¹.
            if (needQ) y.Q = a * x.Inverse();
            return y;
        }

        /// <summary>
        /// QR Algorithm with QR decomposition using Householder method and Gram-Schmidt orthonormalization. 
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        public static double[] QRAlgorithm(Matrix a, int maxIteration)
        {
            // Unshifted QR iteration. Each step replaces a with R·Q, which equals Q⁻¹·a·Q and so
            // keeps the eigenvalues. The diagonal after maxIteration steps is returned, with no
            // convergence test, and zero steps return a's own diagonal.
            for (int j = 0; j < maxIteration; j++)
            {
                var qr = QRDecomposition(a, true);
                a = qr.R * qr.Q;
            }
            double[] ret = new double[a.RowSize];
            for (int j = 0; j < ret.Length; j++)
                ret[j] = a[j, j];
            return ret;
        }

        /// <summary>
        /// QR Algorithm with QR decomposition using Householder method and Gram-Schmidt orthonormalization. 
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        private static double ExQRAlgorithmCore(ref Matrix a, int maxIteration, double delta)
        {
            // Shifted QR iteration on the full matrix a, which is replaced through ref. It returns
            // the bottom-right entry once the entry to its left is below delta or maxIteration
            // steps have run. It needs at least two columns, since it reads column ColumnSize − 2.
            for (int j = 0; j < maxIteration; j++)
            {
                Matrix muI;
                // The shift is the bottom-right entry. When it equals a[0, 0], a full shift would
                // also make a[0, 0] zero, so half the entry is used instead.
                if (a[0, 0] == a[a.RowSize - 1, a.ColumnSize - 1])
                    muI = 0.5 * a[a.RowSize - 1, a.ColumnSize - 1] * Matrix.UnitMatrix(a.RowSize);
                else
                    muI = a[a.RowSize - 1, a.ColumnSize - 1] * Matrix.UnitMatrix(a.RowSize);
                a = a - muI;
                var qr = QRDecomposition(a, true);
                // Adding the shift back keeps the result similar to the unshifted a.
                a = qr.R * qr.Q + muI;
                // A small sub-diagonal entry in the last row means the corner has split off as an
                // eigenvalue. If maxIteration runs out first, the current corner is still
                // returned.
                if (Math.Abs(a[a.RowSize - 1, a.ColumnSize - 2]) < delta) break;
            }
            return a[a.RowSize - 1, a.ColumnSize - 1];
        }
        /// <summary>
        /// QR Algorithm with QR decomposition using Householder method and Gram-Schmidt orthonormalization.
        /// Accelerate algorithm convergence by QR Algorithm with origin shifts.
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <param name="delta">Update delta.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        public static double[] ExQRAlgorithm(Matrix a, int maxIteration, double delta)
        {
            // Deflation: each pass settles the corner of the current matrix, records it, then
            // drops the last row and column. For n = 3 there are two core runs, on the 3×3 and
            // then the 2×2 matrix, and the final 1×1 entry fills the last slot.
            double[] ret = new double[a.RowSize];
            Matrix x = new Matrix(a);
            // Stops at one remaining row, so the core never sees a 1×1 matrix. A 1×1 input skips
            // the loop and returns its only entry.
            for (int j = 0; j < a.ColumnSize - 1; j++)
            {
                ret[j] = ExQRAlgorithmCore(ref x, maxIteration, delta);
                // Submatrix receives 2×2 or larger here, so its size-one check never triggers.
                x = Submatrix(x, x.RowSize - 1, x.ColumnSize - 1);
            }
            ret[ret.Length - 1] = x[0, 0];
            return ret;
        }
        /// <summary>
        /// QR Algorithm with QR decomposition using Householder method and Gram-Schmidt orthonormalization. 
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <param name="delta">Update delta.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        private static double TwoStageQRAlgorithmCore(ref Matrix a, int maxIteration, double delta)
        {
            // Performs the same shift, decomposition and sub-diagonal test as the real
            // ExQRAlgorithmCore.
            for (int j = 0; j < maxIteration; j++)
            {
                Matrix muI;
                if (a[0, 0] == a[a.RowSize - 1, a.ColumnSize - 1])
                    muI = 0.5 * a[a.RowSize - 1, a.ColumnSize - 1] * Matrix.UnitMatrix(a.RowSize);
                else
                    muI = a[a.RowSize - 1, a.ColumnSize - 1] * Matrix.UnitMatrix(a.RowSize);
                a = a - muI;
                var qr = QRDecomposition(a, true);
                a = qr.R * qr.Q + muI;
                if (Math.Abs(a[a.RowSize - 1, a.ColumnSize - 2]) < delta) break;
            }
            return a[a.RowSize - 1, a.ColumnSize - 1];
        }
        /// <summary>
        /// QR Algorithm with QR decomposition using Householder method and Gram-Schmidt orthonormalization. 
        /// Shifting the orgin for acceleration of convergence.
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <param name="delta">Update delta.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        public static double[] TwoStageQRAlgorithm(Matrix a, int maxIteration, double delta)
        {
            // Same deflation order as ExQRAlgorithm: corner eigenvalues come first and the last
            // remaining 1×1 entry comes last.
            double[] ret = new double[a.RowSize];
            Matrix x = new Matrix(a);
            for (int j = 0; j < a.ColumnSize - 1; j++)
            {
                ret[j] = TwoStageQRAlgorithmCore(ref x, maxIteration, delta);
                x = Submatrix(x, x.RowSize - 1, x.ColumnSize - 1);
            }
            ret[ret.Length - 1] = x[0, 0];
            return ret;
        }

        /// <summary>
        /// QR Algorithm with Gram-Schmidt orthonormalization. 
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        public static Complex[] QRAlgorithm(ComplexMatrix a, int maxIteration)
        {
            // Unshifted complex QR iteration that factors through Gram–Schmidt instead of
            // Householder reflections.
            for (int j = 0; j < maxIteration; j++)
            {
                // The cast gives the columns of a as vectors, so GramSchmidt returns Q and R with
                // a = Q·R. It throws if those columns are linearly dependent.
                var qr = GramSchmidt((ComplexColumnVector[])a);
                a = qr.R * qr.Q;
            }
            Complex[] ret = new Complex[a.RowSize];
            for (int j = 0; j < ret.Length; j++)
                ret[j] = a[j, j];
            return ret;
        }

        /// <summary>
        /// QR Algorithm with QR decomposition using Householder method. 
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        private static Complex ExQRAlgorithmCore(ref ComplexMatrix a, int maxIteration, double delta)
        {
            // Complex shifted iteration, using the complex Householder QRDecomposition. The
            // stopping test compares the magnitude of the sub-diagonal corner entry with delta.
            for (int j = 0; j < maxIteration; j++)
            {
                ComplexMatrix muI;
                if (a[0, 0] == a[a.RowSize - 1, a.ColumnSize - 1])
                    muI = 0.5 * a[a.RowSize - 1, a.ColumnSize - 1] * ComplexMatrix.UnitMatrix(a.RowSize);
                else
                    muI = a[a.RowSize - 1, a.ColumnSize - 1] * ComplexMatrix.UnitMatrix(a.RowSize);
                a = a - muI;
                var qr = QRDecomposition(a, true);
                a = qr.R * qr.Q + muI;
                if (Complex.Abs(a[a.RowSize - 1, a.ColumnSize - 2]) < delta) break;
            }
            return a[a.RowSize - 1, a.ColumnSize - 1];
        }
        /// <summary>
        /// QR Algorithm with QR decomposition using Householder method.
        /// Accelerate algorithm convergence by QR Algorithm with origin shifts.
        /// </summary>
        /// <param name="a">Matrix.</param>
        /// <param name="maxIteration">Maximum number of iterations.</param>
        /// <param name="delta">Update delta.</param>
        /// <returns>Eigenvalue of matrix a.</returns>
        public static Complex[] ExQRAlgorithm(ComplexMatrix a, int maxIteration, double delta)
        {
            // Complex deflation loop, recording one corner per pass and shrinking the matrix with
            // the complex Submatrix.
            Complex[] ret = new Complex[a.RowSize];
            ComplexMatrix x = new ComplexMatrix(a);
            for (int j = 0; j < a.ColumnSize - 1; j++)
            {
                ret[j] = ExQRAlgorithmCore(ref x, maxIteration, delta);
                x = Submatrix(x, x.RowSize - 1, x.ColumnSize - 1);
            }
            ret[ret.Length - 1] = x[0, 0];
            return ret;
        }

        /// <summary>
        /// Vandermonde
        /// </summary>
        /// <param name="x">Vector</param>
        public static double Vandermonde(double[] x)
        {
            // Product of (x[k] − x[j]) over every pair j < k, which is the Vandermonde
            // determinant. For example, (1,2,4) gives 1·3·2 = 6. An empty or single-element array
            // gives 1, and any repeated value gives 0.
            double tmp = 1;
            for (int j = 0; j < x.Length; j++)
                for (int k = j + 1; k < x.Length; k++)
                    tmp *= (x[k] - x[j]);
            return tmp;
        }
        /// <summary>
        /// Vandermonde
        /// </summary>
        /// <param name="x">Vector</param>
        public static Complex Vandermonde(Complex[] x)
        {
            // Complex form of the same pairwise product.
            Complex tmp = 1;
            for (int j = 0; j < x.Length; j++)
                for (int k = j + 1; k < x.Length; k++)
                    tmp *= (x[k] - x[j]);
            return tmp;
        }
        /// <summary>
        /// Q and R factors shared by Gram–Schmidt and QRDecomposition. From QRDecomposition with
        /// needQ false, Q keeps its default.
        /// </summary>
        public struct GramSchmidtResult
        {
            public Matrix Q;
            public Matrix R;
        }
        /// <summary>
        /// Complex counterpart of GramSchmidtResult.
        /// </summary>
        public struct ComplexGramSchmidtResult
        {
            public ComplexMatrix Q;
            public ComplexMatrix R;
        }
        #endregion
    }
}
