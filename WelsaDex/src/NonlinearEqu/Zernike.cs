/*
 * Fits and evaluates a wavefront as a weighted sum of Zernike-style basis terms. The ordering and
 * scaling of those terms come from one of four basis functions, picked once in the constructor and
 * held in a delegate. Coefficients reach the single-column matrix _b in one of two ways: SetCoefs
 * supplies them directly, or CalcZernikeCoefs fits sampled (X, Y, Z) points by least squares after
 * orthogonalising the sampled basis rows. The indexer, PolynomialLength and Wavefront all read _b,
 * so one of those two methods must run first. Until then the indexer and Wavefront throw, and
 * PolynomialLength reports 0. The static basis functions and the radial helper R can also be
 * called on their own.
 */
using System;

namespace WelsaDex.NonlinearEqu {
    /// <summary>
    /// Represents a polynomial expression of the wave optical aberration function.
    /// </summary>
    public class Zernike {
        /// <summary>
        /// polynomial length when Zernike polynomial base names use CodeV.
        /// </summary>
        public const int PolynomialLengthCodeV = 66;
        /// <summary>
        /// polynomial length when Zernike polynomial base names use MetroPro.
        /// </summary>
        public const int PolynomialLengthMetroPro = 36;
        /// <summary>
        /// polynomial length when Zernike polynomial base names use Standard.
        /// </summary>
        public const int PolynomialLengthStandard = 37;
        /// <summary>
        /// polynomial length when Zernike polynomial base names use Fringe.
        /// </summary>
        public const int PolynomialLengthFringe = 49;
        /// <summary>
        /// Signature shared by the four basis functions: a zero-based term index and a Cartesian
        /// point, returning that term's value there; each function derives the polar radius and
        /// angle itself.
        /// </summary>
        private delegate double ZernikePolynomialDelegate(int termNumber, double x, double y);
        /// <summary>
        /// represents polynomial base names.
        /// </summary>
        public enum BaseNames {
            /// <summary>
            /// standard as J. C. Wyant, C. R. Mercer. J. Opt. Soc. Am, 1978.
            /// </summary>
            Standard,
            /// <summary>
            /// MetroPro as Zygo MetroPro manual.
            /// </summary>
            MetroPro,
            /// <summary>
            /// CodeV as Optical Research Associates CodeV manual.
            /// </summary>
            CodeV,
            /// <summary>
            /// Fringe as Optical Research Associates CodeV manual.
            /// </summary>
            Fringe
        }
        /// <summary>
        /// Coefficients as an n-by-1 column, where row i weights basis term i; null until SetCoefs
        /// or CalcZernikeCoefs runs, and each of those calls replaces the whole column rather than
        /// editing it.
        /// </summary>
        private Matrix _b = null;
        /// <summary>
        /// Basis function chosen by the constructor and used by both fitting and evaluation, so
        /// coefficients only describe the same wavefront when evaluated with the BaseName that
        /// produced them.
        /// </summary>
        private readonly ZernikePolynomialDelegate ZernikePolynomial;
        /// <summary>
        /// Gets the value of base names as a <see cref="Zernike.BaseNames"/>.
        /// </summary>
        public BaseNames BaseName { get; }
        /// <summary>
        /// Gets or sets the value of each terms.
        /// </summary>
        /// <param name="index">index of terms</param>
        /// <value>
        /// A value of double.
        /// </value>
        public double this[int index] {
            // Reads one coefficient from the column; the explicit null check raises an exception
            // whose message names the methods that must be called first.
            get {
                if (_b == null) {
                    throw new NullReferenceException("requires CalcZernikeCoefs or SetCoefs method call.");
                }
                return _b[index, 0];
            }
            // Writes one coefficient in place, so the next Wavefront call sees the change; this
            // cannot grow the column, so the term count stays whatever SetCoefs or
            // CalcZernikeCoefs produced.
            set {
                if (_b == null) {
                    throw new NullReferenceException("requires CalcZernikeCoefs or SetCoefs method call.");
                }
                _b[index, 0] = value;
            }
        }
        /// <summary>
        /// Gets the value of terms length.
        /// </summary>
        public int PolynomialLength {
            // Number of coefficient rows: after CalcZernikeCoefs it equals the polynomialLength
            // argument, after SetCoefs the array length, and before either call it is 0.
            get {
                if (_b == null) {
                    return 0;
                } else {
                    return _b.RowSize;
                }
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Zernike"/> class with <see cref="Zernike.BaseNames"/>.
        /// </summary>
        /// <param name="baseName"><see cref="Zernike.BaseNames"/></param>
        public Zernike(BaseNames baseName) {
            this.BaseName = baseName;
            // The field is still null here, and adding a delegate to null yields just the added
            // delegate, so after the switch the field holds exactly one basis function.
            ZernikePolynomialDelegate temp = ZernikePolynomial;
            switch (BaseName) {
                case BaseNames.CodeV: {
                    temp += new ZernikePolynomialDelegate(CodeVZernikePolynomial);
                    break;
                }
                case BaseNames.MetroPro: {
                    temp += new ZernikePolynomialDelegate(MetroProZernikePolynomial);
                    break;
                }
                case BaseNames.Fringe: {
                    temp += new ZernikePolynomialDelegate(FringeZernikePolynomial);
                    break;
                }
                // Standard and any enum value outside the four named ones both land here; for
                // example, (BaseNames)7 evaluates with the standard formula.
                default: {
                    temp += new ZernikePolynomialDelegate(StandardZernikePolynomial);
                    break;
                }
            }
            ZernikePolynomial = temp;
        }
        /// <summary>
        /// set coefficients.
        /// </summary>
        /// <param name="coefs">coefficients array</param>
        public void SetCoefs(double[] coefs) {
            // The column takes its length from the array and copies each element, so later edits
            // to coefs do not reach the stored coefficients.
            _b = new Matrix(coefs.Length, 1);
            for (int i = 0; i < _b.RowSize; i++) {
                _b[i, 0] = coefs[i];
            }
        }
        /// <summary>
        /// Calculates the coefficients of Zernike polynomials of Data3D array.
        /// </summary>
        /// <param name="datas">Data3D array of the wave optical aberration function</param>
        /// <param name="polynomialLength">terms of the Zernike polynomials.</param>
        public void CalcZernikeCoefs(Data3D[] datas, int polynomialLength) {
            // The fit runs in four stages. It samples every basis term at every point. It
            // orthonormalises those sampled rows by Gram-Schmidt, using the mean over the M points
            // as the inner product, and records how each orthonormal row is built from the
            // original rows. It then projects the Z values onto the orthonormal rows and maps the
            // result back to coefficients of the original terms. This needs at least as many
            // points as terms, with sampled rows that are linearly independent, because every
            // stage divides by a row norm.
            int n = polynomialLength;
            int M = datas.Length;
            // Column of measured heights, one row per sample point, in the same order as the
            // columns of a.
            Matrix z = new Matrix(M, 1);
            for (int i = 0; i < M; i++) {
                z[i, 0] = datas[i].Z;
            }
            // Design matrix: row k holds basis term k sampled at each of the M points, so a term
            // index selects a row and a point index selects a column.
            Matrix a = new Matrix(n, M);
            for (int k = 0; k < a.RowSize; k++) {
                for (int i = 0; i < a.ColumnSize; i++) {
                    a[k, i] = ZernikePolynomial(k, datas[i].X, datas[i].Y);
                }
            }

            // Row 0 of p is set to ones rather than copied from a, because basis term 0 is the
            // constant 1 in all four bases. For Standard, j = 0 gives n = 0, m = 0 and sqrt(1) *
            // R(0, 0, rho) = 1, so the two agree.
            Matrix p = new Matrix(n, M);
            for (int m = 0; m < M; m++) {
                p[0, m] = 1;
            }

            Matrix q = new Matrix(n, M);
            // Scaling by sqrt(M) over the Euclidean norm gives each q row a mean square of 1
            // across the points. For the all-ones row the norm is sqrt(M), so q row 0 is again all
            // ones; for M = 4, sqrt(4) * 1 / 2 = 1.
            RowVector qTemp = Math.Sqrt(M) * p.GetRow(0) / RowVector.Norm(p.GetRow(0));
            for (int m = 0; m < M; m++) {
                q[0, m] = qTemp[m];
            }

            // Classical Gram-Schmidt: row k of a loses its components along every earlier q row,
            // leaving p row k. The row order of a therefore fixes which orthonormal row belongs to
            // which term.
            for (int k = 1; k < n; k++) {
                RowVector ap = new RowVector(M);
                for (int i = 0; i <= k - 1; i++) {
                    // <a_k, q_i> / M is the component of a_k along q_i under the mean inner
                    // product; dividing the whole sum by M once, just after the loop, gives the
                    // same result as dividing each term.
                    ap += RowVector.Inner(a.GetRow(k), q.GetRow(i)) * q.GetRow(i);
                }
                ap /= M;
                RowVector pk = a.GetRow(k) - ap;
                for (int i = 0; i < p.ColumnSize; i++) {
                    p[k, i] = pk[i];
                }
                // Same scaling as row 0. If a term is zero at every point, or is a combination of
                // earlier terms there, p row k has zero norm. Terms past the end of the CodeV,
                // Fringe or MetroPro tables evaluate to 0, so for those bases polynomialLength
                // must not exceed the matching PolynomialLength constant.
                RowVector qk = Math.Sqrt(M) * p.GetRow(k) / RowVector.Norm(p.GetRow(k));
                for (int i = 0; i < qk.Dimension; i++) {
                    q[k, i] = qk[i];
                }
            }

            // r[k, i] = -(1/M) <a_k, q_i>, the negated projection coefficient from the loop above;
            // only entries with i < k are read below.
            Matrix r = -1.0 / M * (a * q.Transpose());

            // v is lower triangular, with q row k = the sum over i <= k of v[k, i] * a row i.
            // Substituting p_k = a_k + the sum over l < k of r[k, l] q_l gives the diagonal and
            // off-diagonal formulas below. Rows are built in order because row k reuses rows i
            // through k-1.
            Matrix v = new Matrix(n, n);
            for (int k = 0; k < n; k++) {
                for (int i = 0; i <= k; i++) {
                    if (k == i) {
                        // Coefficient of a_k itself in q_k, the same factor sqrt(M) / ||p_k|| that
                        // scaled p_k; for k = 0 this is 1.
                        v[k, k] = Math.Sqrt(M) / RowVector.Norm(p.GetRow(k));
                    } else {
                        double s = 0;
                        // With l = k - j - 1, the loop over j = 0..k-i-1 walks l from k-1 down to
                        // i, so s = the sum over l from i to k-1 of r[k, l] * v[l, i]. For
                        // example, k = 2, i = 0 sums r[2,1]*v[1,0] + r[2,0]*v[0,0]. Only rows of v
                        // below k are read, and those are already complete.
                        for (int j = 0; j <= k - i - 1; j++) {
                            s += r[k, k - j - 1] * v[k - j - 1, i];
                        }
                        v[k, i] = Math.Sqrt(M) * s / RowVector.Norm(p.GetRow(k));
                    }
                }
            }

            // apg[k] = (1/M) <q_k, z>, the component of z along the orthonormal row q_k; the sum
            // of apg[k] * q_k is the least-squares fit of z within the span of the sampled terms.
            Matrix apg = (1.0 / M) * (q * z);
            
            // That fit equals the sum over k of apg[k] * (the sum over i of v[k, i] a_i), so the
            // coefficient of original term i is the sum over k of v[k, i] apg[k], which is v
            // transposed times apg.
            _b = v.Transpose() * apg;
        }
        /// <summary>
        /// Calculate the wave optical aberration function.
        /// </summary>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>wave surface height</returns>
        public double Wavefront(double x, double y) {
            if (_b == null) {
                throw new NullReferenceException("requires CalcZernikeCoefs or SetCoefs method call.");
            }
            double result = 0;
            // Each stored coefficient multiplies its basis term at (x, y). The number of terms
            // follows _b, not any table size, so with a table basis the rows past its last case
            // add 0.
            for (int i = 0; i < _b.RowSize; i++) {
                result += _b[i, 0] * ZernikePolynomial(i, x, y);
            }
            return result;
        }

        /// <summary>
        /// Radial part of the term with radial order n and azimuthal order m: the sum over s =
        /// 0..(n - m)/2 of (-1)^s (n - s)! / (s! ((n + m)/2 - s)! ((n - m)/2 - s)!) rho^(n - 2s).
        /// The halves use integer division, so n - m is expected to be even and m no larger than n,
        /// which is what StandardZernikePolynomial supplies.
        /// </summary>
        private static double R(int n, int m, double rho) {
            double result = 0;
            for (int s = 0; s <= (n - m) / 2; s++) {
                double temp = 1;
                // Builds the factorial ratio in one pass over j = 1..n: it multiplies by j while j
                // <= n - s, and divides by j once for each denominator factorial that still
                // includes j. This keeps the running value near the final coefficient instead of
                // forming large factorials. Example with n = 2, m = 0: s = 0 gives 1 at j = 1 and
                // 2 at j = 2, a term of 2 rho^2; s = 1 gives 1, negated below, so R = 2 rho^2 - 1.
                for (int j = 1; j <= n; j++) {
                    if (1 <= j && j <= n - s) {
                        temp *= j;
                    }
                    if (1 <= j && j <= s) {
                        temp /= j;
                    }
                    if (1 <= j && j <= (n + m) / 2 - s) {
                        temp /= j;
                    }
                    if (1 <= j && j <= (n - m) / 2 - s) {
                        temp /= j;
                    }
                }
                if (s % 2 == 1) {
                    temp *= -1;
                }
                temp *= Math.Pow(rho, n - 2 * s);
                result += temp;
            }
            return result;
        }
        /// <summary>
        /// A method to calculate a value of standard Zernike polynomial corresponding to the given x and y coordinates.
        /// </summary>
        /// <param name="termNumber">index of terms</param>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>A value of standard Zernike polynomial</returns>
        public static double StandardZernikePolynomial(int termNumber, double x, double y) {
            // Unlike the three table bases, these terms are normalised: a factor of sqrt(n + 1)
            // when m = 0, and sqrt(2(n + 1)) otherwise. Any non-negative index is computed from
            // the formulas rather than looked up, so there is no default case returning 0.
            double rho = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
            double theta = Math.Atan2(y, x);
            int j = termNumber;
            // Recovers the radial order n from the zero-based index j. For example, j = 3 gives
            // (int)(sqrt(7) + 0.5) - 1 = (int)3.15 - 1 = 2, and j = 1 gives (int)(sqrt(3) + 0.5) -
            // 1 = 1.
            int n = (int)(Math.Sqrt(2 * (j + 1) - 1) + 0.5) - 1;
            int m;
            // The azimuthal order m keeps the parity of n, and the integer division by 4 raises m
            // by 2 every two indices. For n = 2: j = 3 gives 2 * (3 / 4) = 0, j = 4 gives 2 * (5 /
            // 4) = 2, and j = 5 gives 2 * (7 / 4) = 2. For n = 1, j = 1 and j = 2 both give m = 1.
            if (n % 2 == 0) {
                m = 2 * ((2 * (j + 1) + 1 - n * (n + 1)) / 4);
            } else {
                m = 2 * ((2 * (j + 2) + 1 - n * (n + 1)) / 4) - 1;
            }

            double result;
            // When m is not 0, the parity of the index picks the angular factor: odd j takes
            // cosine and even j takes sine. So at n = 2, j = 4 is the sin 2θ term and j = 5 the
            // cos 2θ term.
            if (m == 0) {
                result = Math.Sqrt(n + 1) * R(n, 0, rho);
            } else if (j % 2 == 1) {
                result = Math.Sqrt(2 * (n + 1)) * R(n, m, rho) * Math.Cos(m * theta);
            } else {
                result = Math.Sqrt(2 * (n + 1)) * R(n, m, rho) * Math.Sin(m * theta);
            }
            return result;
        }
        /// <summary>
        /// A method to calculate a value of CodeV Zernike polynomial corresponding to the given x and y coordinates.
        /// </summary>
        /// <param name="termNumber">index of terms</param>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>A value of CodeV Zernike polynomial</returns>
        public static double CodeVZernikePolynomial(int termNumber, double x, double y) {
            // Terms are grouped by radial degree 0 through 10. Within a degree they run from the
            // highest-m cosine term, through the rotationally symmetric term when there is one, to
            // the highest-m sine term. That gives 66 cases (0..65), matching
            // PolynomialLengthCodeV, and the terms carry no normalisation factor.
            double r = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
            double theta = Math.Atan2(y, x);
            double result;
            switch (termNumber) {
                case 0: result = 1; break;
                case 1: result = r * Math.Cos(theta); break;
                case 2: result = r * Math.Sin(theta); break;
                case 3: result = Math.Pow(r, 2) * Math.Cos(2 * theta); break;
                case 4: result = 2 * Math.Pow(r, 2) - 1; break;
                case 5: result = Math.Pow(r, 2) * Math.Sin(2 * theta); break;
                case 6: result = Math.Pow(r, 3) * Math.Cos(3 * theta); break;
                case 7: result = (3 * Math.Pow(r, 3) - 2 * r) * Math.Cos(theta); break;
                case 8: result = (3 * Math.Pow(r, 3) - 2 * r) * Math.Sin(theta); break;
                case 9: result = Math.Pow(r, 3) * Math.Sin(3 * theta); break;
                case 10: result = Math.Pow(r, 4) * Math.Cos(4 * theta); break;
                case 11: result = (4 * Math.Pow(r, 4) - 3 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 12: result = 6 * Math.Pow(r, 4) - 6 * Math.Pow(r, 2) + 1; break;
                case 13: result = (4 * Math.Pow(r, 4) - 3 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 14: result = Math.Pow(r, 4) * Math.Sin(4 * theta); break;
                case 15: result = Math.Pow(r, 5) * Math.Cos(5 * theta); break;
                case 16: result = (5 * Math.Pow(r, 5) - 4 * Math.Pow(r, 3)) * Math.Cos(3 * theta); break;
                case 17: result = (10 * Math.Pow(r, 5) - 12 * Math.Pow(r, 3) + 3 * r) * Math.Cos(theta); break;
                case 18: result = (10 * Math.Pow(r, 5) - 12 * Math.Pow(r, 3) + 3 * r) * Math.Sin(theta); break;
                case 19: result = (5 * Math.Pow(r, 5) - 4 * Math.Pow(r, 3)) * Math.Sin(3 * theta); break;
                case 20: result = Math.Pow(r, 5) * Math.Sin(5 * theta); break;
                case 21: result = Math.Pow(r, 6) * Math.Cos(6 * theta); break;
                case 22: result = (6 * Math.Pow(r, 6) - 5 * Math.Pow(r, 4)) * Math.Cos(4 * theta); break;
                case 23: result = (15 * Math.Pow(r, 6) - 20 * Math.Pow(r, 4) + 6 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 24: result = 20 * Math.Pow(r, 6) - 30 * Math.Pow(r, 4) + 12 * Math.Pow(r, 2) - 1; break;
                case 25: result = (15 * Math.Pow(r, 6) - 20 * Math.Pow(r, 4) + 6 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 26: result = (6 * Math.Pow(r, 6) - 5 * Math.Pow(r, 4)) * Math.Sin(4 * theta); break;
                case 27: result = Math.Pow(r, 6) * Math.Sin(6 * theta); break;
                case 28: result = Math.Pow(r, 7) * Math.Cos(7 * theta); break;
                case 29: result = (7 * Math.Pow(r, 7) - 6 * Math.Pow(r, 5)) * Math.Cos(5 * theta); break;
                case 30: result = (21 * Math.Pow(r, 7) - 30 * Math.Pow(r, 5) + 10 * Math.Pow(r, 3)) * Math.Cos(3 * theta); break;
                case 31: result = (35 * Math.Pow(r, 7) - 60 * Math.Pow(r, 5) + 30 * Math.Pow(r, 3) - 4 * r) * Math.Cos(theta); break;
                case 32: result = (35 * Math.Pow(r, 7) - 60 * Math.Pow(r, 5) + 30 * Math.Pow(r, 3) - 4 * r) * Math.Sin(theta); break;
                case 33: result = (21 * Math.Pow(r, 7) - 30 * Math.Pow(r, 5) + 10 * Math.Pow(r, 3)) * Math.Sin(3 * theta); break;
                case 34: result = (7 * Math.Pow(r, 7) - 6 * Math.Pow(r, 5)) * Math.Sin(5 * theta); break;
                case 35: result = Math.Pow(r, 7) * Math.Sin(7 * theta); break;
                case 36: result = Math.Pow(r, 8) * Math.Cos(8 * theta); break;
                case 37: result = (8 * Math.Pow(r, 8) - 7 * Math.Pow(r, 6)) * Math.Cos(6 * theta); break;
                case 38: result = (28 * Math.Pow(r, 8) - 42 * Math.Pow(r, 6) + 15 * Math.Pow(r, 4)) * Math.Cos(4 * theta); break;
                case 39: result = (56 * Math.Pow(r, 8) - 105 * Math.Pow(r, 6) + 60 * Math.Pow(r, 4) - 10 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 40: result = 70 * Math.Pow(r, 8) - 140 * Math.Pow(r, 6) + 90 * Math.Pow(r, 4) - 20 * Math.Pow(r, 2) + 1; break;
                case 41: result = (56 * Math.Pow(r, 8) - 105 * Math.Pow(r, 6) + 60 * Math.Pow(r, 4) - 10 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 42: result = (28 * Math.Pow(r, 8) - 42 * Math.Pow(r, 6) + 15 * Math.Pow(r, 4)) * Math.Sin(4 * theta); break;
                case 43: result = (8 * Math.Pow(r, 8) - 7 * Math.Pow(r, 6)) * Math.Sin(6 * theta); break;
                case 44: result = Math.Pow(r, 8) * Math.Sin(8 * theta); break;
                case 45: result = Math.Pow(r, 9) * Math.Cos(9 * theta); break;
                case 46: result = (9 * Math.Pow(r, 9) - 8 * Math.Pow(r, 7)) * Math.Cos(7 * theta); break;
                case 47: result = (36 * Math.Pow(r, 9) - 56 * Math.Pow(r, 7) + 21 * Math.Pow(r, 5)) * Math.Cos(5 * theta); break;
                case 48: result = (84 * Math.Pow(r, 9) - 168 * Math.Pow(r, 7) + 105 * Math.Pow(r, 5) - 20 * Math.Pow(r, 3)) * Math.Cos(3 * theta); break;
                case 49: result = (126 * Math.Pow(r, 9) - 280 * Math.Pow(r, 7) + 210 * Math.Pow(r, 5) - 60 * Math.Pow(r, 3) + 5 * r) * Math.Cos(theta); break;
                case 50: result = (126 * Math.Pow(r, 9) - 280 * Math.Pow(r, 7) + 210 * Math.Pow(r, 5) - 60 * Math.Pow(r, 3) + 5 * r) * Math.Sin(theta); break;
                case 51: result = (84 * Math.Pow(r, 9) - 168 * Math.Pow(r, 7) + 105 * Math.Pow(r, 5) - 20 * Math.Pow(r, 3)) * Math.Sin(3 * theta); break;
                case 52: result = (36 * Math.Pow(r, 9) - 56 * Math.Pow(r, 7) + 21 * Math.Pow(r, 5)) * Math.Sin(5 * theta); break;
                case 53: result = (9 * Math.Pow(r, 9) - 8 * Math.Pow(r, 7)) * Math.Sin(7 * theta); break;
                case 54: result = Math.Pow(r, 9) * Math.Sin(9 * theta); break;
                case 55: result = Math.Pow(r, 10) * Math.Cos(10 * theta); break;
                case 56: result = (10 * Math.Pow(r, 10) - 9 * Math.Pow(r, 8)) * Math.Cos(8 * theta); break;
                case 57: result = (45 * Math.Pow(r, 10) - 72 * Math.Pow(r, 8) + 28 * Math.Pow(r, 6)) * Math.Cos(6 * theta); break;
                case 58: result = (120 * Math.Pow(r, 10) - 252 * Math.Pow(r, 8) + 168 * Math.Pow(r, 6) - 35 * Math.Pow(r, 4)) * Math.Cos(4 * theta); break;
                case 59: result = (210 * Math.Pow(r, 10) - 504 * Math.Pow(r, 8) + 420 * Math.Pow(r, 6) - 140 * Math.Pow(r, 4) + 15 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 60: result = 252 * Math.Pow(r, 10) - 630 * Math.Pow(r, 8) + 560 * Math.Pow(r, 6) - 210 * Math.Pow(r, 4) + 30 * Math.Pow(r, 2) - 1; break;
                case 61: result = (210 * Math.Pow(r, 10) - 504 * Math.Pow(r, 8) + 420 * Math.Pow(r, 6) - 140 * Math.Pow(r, 4) + 15 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 62: result = (120 * Math.Pow(r, 10) - 252 * Math.Pow(r, 8) + 168 * Math.Pow(r, 6) - 35 * Math.Pow(r, 4)) * Math.Sin(4 * theta); break;
                case 63: result = (45 * Math.Pow(r, 10) - 72 * Math.Pow(r, 8) + 28 * Math.Pow(r, 6)) * Math.Sin(6 * theta); break;
                case 64: result = (10 * Math.Pow(r, 10) - 9 * Math.Pow(r, 8)) * Math.Sin(8 * theta); break;
                case 65: result = Math.Pow(r, 10) * Math.Sin(10 * theta); break;
                // Any index outside 0..65, negative ones included, yields 0, so that term
                // contributes nothing to a fit or to Wavefront.
                default: result = 0.0; break;
            }
            return result;
        }
        /// <summary>
        /// A method to calculate a value of Fringe Zernike polynomial corresponding to the given x and y coordinates.
        /// </summary>
        /// <param name="termNumber">index of terms</param>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>A value of Fringe Zernike polynomial</returns>
        public static double FringeZernikePolynomial(int termNumber, double x, double y) {
            // Cases 0..48 (49 terms, matching PolynomialLengthFringe) are grouped by (n + m)/2
            // rather than by radial degree. Each group opens with its highest-m cosine/sine pair,
            // lowers m by one while raising n, and ends with a rotationally symmetric term. For
            // example, cases 9..15 run from r^3 cos 3θ down to the degree-6 symmetric term.
            double r = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
            double theta = Math.Atan2(y, x);
            double result;
            switch (termNumber) {
                case 0: result = 1; break;
                case 1: result = r * Math.Cos(theta); break;
                case 2: result = r * Math.Sin(theta); break;
                case 3: result = 2 * Math.Pow(r, 2) - 1; break;
                case 4: result = Math.Pow(r, 2) * Math.Cos(2 * theta); break;
                case 5: result = Math.Pow(r, 2) * Math.Sin(2 * theta); break;
                case 6: result = (3 * Math.Pow(r, 3) - 2 * r) * Math.Cos(theta); break;
                case 7: result = (3 * Math.Pow(r, 3) - 2 * r) * Math.Sin(theta); break;
                case 8: result = 6 * Math.Pow(r, 4) - 6 * Math.Pow(r, 2) + 1; break;
                case 9: result = Math.Pow(r, 3) * Math.Cos(3 * theta); break;
                case 10: result = Math.Pow(r, 3) * Math.Sin(3 * theta); break;
                case 11: result = (4 * Math.Pow(r, 4) - 3 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 12: result = (4 * Math.Pow(r, 4) - 3 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 13: result = (10 * Math.Pow(r, 5) - 12 * Math.Pow(r, 3) + 3 * r) * Math.Cos(theta); break;
                case 14: result = (10 * Math.Pow(r, 5) - 12 * Math.Pow(r, 3) + 3 * r) * Math.Sin(theta); break;
                case 15: result = 20 * Math.Pow(r, 6) - 30 * Math.Pow(r, 4) + 12 * Math.Pow(r, 2) - 1; break;
                case 16: result = Math.Pow(r, 4) * Math.Cos(4 * theta); break;
                case 17: result = Math.Pow(r, 4) * Math.Sin(4 * theta); break;
                case 18: result = (5 * Math.Pow(r, 5) - 4 * Math.Pow(r, 3)) * Math.Cos(3 * theta); break;
                case 19: result = (5 * Math.Pow(r, 5) - 4 * Math.Pow(r, 3)) * Math.Sin(3 * theta); break;
                case 20: result = (15 * Math.Pow(r, 6) - 20 * Math.Pow(r, 4) + 6 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 21: result = (15 * Math.Pow(r, 6) - 20 * Math.Pow(r, 4) + 6 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 22: result = (35 * Math.Pow(r, 7) - 60 * Math.Pow(r, 5) + 30 * Math.Pow(r, 3) - 4 * r) * Math.Cos(theta); break;
                case 23: result = (35 * Math.Pow(r, 7) - 60 * Math.Pow(r, 5) + 30 * Math.Pow(r, 3) - 4 * r) * Math.Sin(theta); break;
                case 24: result = 70 * Math.Pow(r, 8) - 140 * Math.Pow(r, 6) + 90 * Math.Pow(r, 4) - 20 * Math.Pow(r, 2) + 1; break;
                case 25: result = Math.Pow(r, 5) * Math.Cos(5 * theta); break;
                case 26: result = Math.Pow(r, 5) * Math.Sin(5 * theta); break;
                case 27: result = (6 * Math.Pow(r, 6) - 5 * Math.Pow(r, 4)) * Math.Cos(4 * theta); break;
                case 28: result = (6 * Math.Pow(r, 6) - 5 * Math.Pow(r, 4)) * Math.Sin(4 * theta); break;
                case 29: result = (21 * Math.Pow(r, 7) - 30 * Math.Pow(r, 5) + 10 * Math.Pow(r, 3)) * Math.Cos(3 * theta); break;
                case 30: result = (21 * Math.Pow(r, 7) - 30 * Math.Pow(r, 5) + 10 * Math.Pow(r, 3)) * Math.Sin(3 * theta); break;
                case 31: result = (56 * Math.Pow(r, 8) - 105 * Math.Pow(r, 6) + 60 * Math.Pow(r, 4) - 10 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 32: result = (56 * Math.Pow(r, 8) - 105 * Math.Pow(r, 6) + 60 * Math.Pow(r, 4) - 10 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 33: result = (126 * Math.Pow(r, 9) - 280 * Math.Pow(r, 7) + 210 * Math.Pow(r, 5) - 60 * Math.Pow(r, 3) + 5 * r) * Math.Cos(theta); break;
                case 34: result = (126 * Math.Pow(r, 9) - 280 * Math.Pow(r, 7) + 210 * Math.Pow(r, 5) - 60 * Math.Pow(r, 3) + 5 * r) * Math.Sin(theta); break;
                case 35: result = 252 * Math.Pow(r, 10) - 630 * Math.Pow(r, 8) + 560 * Math.Pow(r, 6) - 210 * Math.Pow(r, 4) + 30 * Math.Pow(r, 2) - 1; break;
                case 36: result = Math.Pow(r, 6) * Math.Cos(6 * theta); break;
                case 37: result = Math.Pow(r, 6) * Math.Sin(6 * theta); break;
                case 38: result = (7 * Math.Pow(r, 7) - 6 * Math.Pow(r, 5)) * Math.Cos(5 * theta); break;
                case 39: result = (7 * Math.Pow(r, 7) - 6 * Math.Pow(r, 5)) * Math.Sin(5 * theta); break;
                case 40: result = (28 * Math.Pow(r, 8) - 42 * Math.Pow(r, 6) + 15 * Math.Pow(r, 4)) * Math.Cos(4 * theta); break;
                case 41: result = (28 * Math.Pow(r, 8) - 42 * Math.Pow(r, 6) + 15 * Math.Pow(r, 4)) * Math.Sin(4 * theta); break;
                case 42: result = (84 * Math.Pow(r, 9) - 168 * Math.Pow(r, 7) + 105 * Math.Pow(r, 5) - 20 * Math.Pow(r, 3)) * Math.Cos(3 * theta); break;
                case 43: result = (84 * Math.Pow(r, 9) - 168 * Math.Pow(r, 7) + 105 * Math.Pow(r, 5) - 20 * Math.Pow(r, 3)) * Math.Sin(3 * theta); break;
                case 44: result = (210 * Math.Pow(r, 10) - 504 * Math.Pow(r, 8) + 420 * Math.Pow(r, 6) - 140 * Math.Pow(r, 4) + 15 * Math.Pow(r, 2)) * Math.Cos(2 * theta); break;
                case 45: result = (210 * Math.Pow(r, 10) - 504 * Math.Pow(r, 8) + 420 * Math.Pow(r, 6) - 140 * Math.Pow(r, 4) + 15 * Math.Pow(r, 2)) * Math.Sin(2 * theta); break;
                case 46: result = (462 * Math.Pow(r, 11) - 1260 * Math.Pow(r, 9) + 1260 * Math.Pow(r, 7) - 560 * Math.Pow(r, 5) + 105 * Math.Pow(r, 3) - 6 * r) * Math.Cos(theta); break;
                case 47: result = (462 * Math.Pow(r, 11) - 1260 * Math.Pow(r, 9) + 1260 * Math.Pow(r, 7) - 560 * Math.Pow(r, 5) + 105 * Math.Pow(r, 3) - 6 * r) * Math.Sin(theta); break;
                case 48: result = 924 * Math.Pow(r, 12) - 2772 * Math.Pow(r, 10) + 3150 * Math.Pow(r, 8) - 1680 * Math.Pow(r, 6) + 420 * Math.Pow(r, 4) - 42 * Math.Pow(r, 2) + 1; break;
                // Any index outside 0..48, negative ones included, yields 0.
                default: result = 0.0; break;
            }
            return result;
        }
        /// <summary>
        /// A method to calculate a value of MetroPro Zernike polynomial corresponding to the given x and y coordinates.
        /// </summary>
        /// <param name="termNumber">index of terms</param>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>A value of MetroPro Zernike polynomial</returns>
        public static double MetroProZernikePolynomial(int termNumber, double x, double y) {
            // Cases 0..35 are the same polynomials as Fringe cases 0..35, in the same order,
            // written with powers of r factored out; for example, (3r^2 - 2) r stands in place of
            // 3r^3 - 2r. The two bases therefore agree on their shared 36 terms up to rounding.
            double r = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
            double theta = Math.Atan2(y, x);
            double polyValue;
            switch (termNumber) {
                case 0: polyValue = 1.0; break;
                case 1: polyValue = r * Math.Cos(theta); break;
                case 2: polyValue = r * Math.Sin(theta); break;
                case 3: polyValue = 2 * Math.Pow(r, 2) - 1.0; break;
                case 4: polyValue = Math.Pow(r, 2) * Math.Cos(2 * theta); break;
                case 5: polyValue = Math.Pow(r, 2) * Math.Sin(2 * theta); break;
                case 6: polyValue = (3 * Math.Pow(r, 2) - 2) * r * Math.Cos(theta); break;
                case 7: polyValue = (3 * Math.Pow(r, 2) - 2) * r * Math.Sin(theta); break;
                case 8: polyValue = 6 * Math.Pow(r, 4) - 6 * Math.Pow(r, 2) + 1.0; break;
                case 9: polyValue = Math.Pow(r, 3) * Math.Cos(3 * theta); break;
                case 10: polyValue = Math.Pow(r, 3) * Math.Sin(3 * theta); break;
                case 11: polyValue = (4 * Math.Pow(r, 2) - 3) * Math.Pow(r, 2) * Math.Cos(2 * theta); break;
                case 12: polyValue = (4 * Math.Pow(r, 2) - 3) * Math.Pow(r, 2) * Math.Sin(2 * theta); break;
                case 13: polyValue = (10 * Math.Pow(r, 4) - 12 * Math.Pow(r, 2) + 3) * r * Math.Cos(theta); break;
                case 14: polyValue = (10 * Math.Pow(r, 4) - 12 * Math.Pow(r, 2) + 3) * r * Math.Sin(theta); break;
                case 15: polyValue = 20 * Math.Pow(r, 6) - 30 * Math.Pow(r, 4) + 12 * Math.Pow(r, 2) - 1.0; break;
                case 16: polyValue = Math.Pow(r, 4) * Math.Cos(4 * theta); break;
                case 17: polyValue = Math.Pow(r, 4) * Math.Sin(4 * theta); break;
                case 18: polyValue = (5 * Math.Pow(r, 2) - 4) * Math.Pow(r, 3) * Math.Cos(3 * theta); break;
                case 19: polyValue = (5 * Math.Pow(r, 2) - 4) * Math.Pow(r, 3) * Math.Sin(3 * theta); break;
                case 20: polyValue = (15 * Math.Pow(r, 4) - 20 * Math.Pow(r, 2) + 6) * Math.Pow(r, 2) * Math.Cos(2 * theta); break;
                case 21: polyValue = (15 * Math.Pow(r, 4) - 20 * Math.Pow(r, 2) + 6) * Math.Pow(r, 2) * Math.Sin(2 * theta); break;
                case 22: polyValue = (35 * Math.Pow(r, 6) - 60 * Math.Pow(r, 4) + 30 * Math.Pow(r, 2) - 4) * r * Math.Cos(theta); break;
                case 23: polyValue = (35 * Math.Pow(r, 6) - 60 * Math.Pow(r, 4) + 30 * Math.Pow(r, 2) - 4) * r * Math.Sin(theta); break;
                case 24: polyValue = 70 * Math.Pow(r, 8) - 140 * Math.Pow(r, 6) + 90 * Math.Pow(r, 4) - 20 * Math.Pow(r, 2) + 1.0; break;
                case 25: polyValue = Math.Pow(r, 5) * Math.Cos(5 * theta); break;
                case 26: polyValue = Math.Pow(r, 5) * Math.Sin(5 * theta); break;
                case 27: polyValue = (6 * Math.Pow(r, 2) - 5) * Math.Pow(r, 4) * Math.Cos(4 * theta); break;
                case 28: polyValue = (6 * Math.Pow(r, 2) - 5) * Math.Pow(r, 4) * Math.Sin(4 * theta); break;
                case 29: polyValue = (21 * Math.Pow(r, 4) - 30 * Math.Pow(r, 2) + 10) * Math.Pow(r, 3) * Math.Cos(3 * theta); break;
                case 30: polyValue = (21 * Math.Pow(r, 4) - 30 * Math.Pow(r, 2) + 10) * Math.Pow(r, 3) * Math.Sin(3 * theta); break;
                case 31: polyValue = (56 * Math.Pow(r, 6) - 105 * Math.Pow(r, 4) + 60 * Math.Pow(r, 2) - 10) * Math.Pow(r, 2) * Math.Cos(2 * theta); break;
                case 32: polyValue = (56 * Math.Pow(r, 6) - 105 * Math.Pow(r, 4) + 60 * Math.Pow(r, 2) - 10) * Math.Pow(r, 2) * Math.Sin(2 * theta); break;
                case 33: polyValue = (126 * Math.Pow(r, 8) - 280 * Math.Pow(r, 6) + 210 * Math.Pow(r, 4) - 60 * Math.Pow(r, 2) + 5) * r * Math.Cos(theta); break;
                case 34: polyValue = (126 * Math.Pow(r, 8) - 280 * Math.Pow(r, 6) + 210 * Math.Pow(r, 4) - 60 * Math.Pow(r, 2) + 5) * r * Math.Sin(theta); break;
                case 35: polyValue = 252 * Math.Pow(r, 10) - 630 * Math.Pow(r, 8) + 560 * Math.Pow(r, 6) - 210 * Math.Pow(r, 4) + 30 * Math.Pow(r, 2) - 1.0; break;
                // Any index outside 0..35 yields 0, so this basis offers 36 nonzero terms,
                // matching PolynomialLengthMetroPro.
                default: polyValue = 0.0; break;
            }
            return polyValue;
        }

    }
}
