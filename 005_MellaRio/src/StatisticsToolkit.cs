/*
 * Computes least-squares regression statistics and the matrix and correlation helpers they rest
 * on, all on jagged double arrays. BuildStatisticsTable and BuildFeatureReport first build normal
 * equations from the inputs and solve them with SolveLinearSystem. They then form the residuals
 * and call TransposeMatrix, MultiplyMatrices and InvertMatrix to get coefficient standard errors.
 * Both fill a five-row table with the same layout: coefficients, standard errors, R squared with
 * RMSE, F with degrees of freedom, and the two sums of squares. The correlation, determinant and
 * product helpers stand alone. SolveLinearSystem and ComputeDeterminant work in place on the
 * arrays they receive.
 */
using System;
using System.Collections;

class StatisticsToolkit
{
    /// <summary>
    /// Converted to ErrorValue and returned by the correlation methods when a variance term is
    /// zero.
    /// </summary>
    private const int UndefinedCorrelationError = 0;
    /// <summary>
    /// Converted to ErrorValue and stored in the F cell when every fitted coefficient is zero,
    /// where the F ratio's numerator degrees of freedom k - zeroCount would be zero.
    /// </summary>
    private const int UndefinedFStatisticError = 5;

    /// <summary>
    /// Fits x as a linear function of the k columns of y plus an intercept; y is indexed
    /// [sample][column]. Row 0 holds the coefficients in reverse column order with the intercept
    /// last, and row 1 holds their standard errors in the same order. Row 2 holds R squared then
    /// RMSE, row 3 holds F then residual degrees of freedom, and row 4 holds the regression then
    /// residual sums of squares. Cells that are not written stay null.
    /// </summary>
    internal static Object[][] BuildStatisticsTable(double[] x, double[][] y)
    {
        Object[][] ret = new Object[5][];

        int n = x.Length;                   //sample number n
        // The column count comes from the first row, so y needs at least one row, at least n rows
        // in all, and k entries in each.
        int k = y[0].Length;                //variant number k

        double Qe = 0;
        double Qr = 0;

        int i;
        int j;
        int l;
        int r;
        for (i = 0; i < 5; i++)
        {
            ret[i] = new Object[k + 1];
        }

        //calculate the average of the independent variable x and the variants
        double xAvg = 0;
        double[] yAvg = new double[k];
        for (j = 0; j < k; j++)
        {
            double sum = 0;
            for (r = 0; r < n; r++)
            {
                sum += y[r][j];
            }
            yAvg[j] = sum / n;
        }

        for (i = 0; i < n; i++)
        {
            xAvg += x[i];
        }
        xAvg /= n;

        //matrix of  (y-yAvg)T.  (y-yAvg)
        double[][] lxx = new double[k][];
        // Centered cross-product matrix of the predictors; together with lxy it forms normal
        // equations for the slopes alone, which keeps the intercept out of the system.
        for (j = 0; j < k; j++)
        {
            lxx[j] = new double[k];
            for (l = 0; l < k; l++)
            {
                double sum = 0;
                for (r = 0; r < n; r++)
                {
                    sum += (y[r][j] - yAvg[j]) * (y[r][l] - yAvg[l]);
                }
                lxx[j][l] = sum;
            }
        }

        double[] lxy = new double[k];
        for (j = 0; j < k; j++)
        {
            lxy[j] = 0;
            for (r = 0; r < n; r++)
            {
                lxy[j] += (y[r][j] - yAvg[j]) * (x[r] - xAvg);
            }
        }

        // Appends lxy as the last column, so SolveLinearSystem gets a k by k+1 augmented matrix,
        // which it overwrites.
        double[][] augmented = new double[k][];
        for (j = 0; j < k; j++)
        {
            augmented[j] = new double[k + 1];
            for (l = 0; l < k; l++)
            {
                augmented[j][l] = lxx[j][l];
            }
            augmented[j][k] = lxy[j];
        }

        double[] coefficient_array = SolveLinearSystem(augmented);

        // Counts zero coefficients at the end of the array, which the solver produces when a pivot
        // falls below its threshold. Only a trailing run is counted, so a zero that comes before a
        // nonzero coefficient is not.
        int zeroCount = 0;
        for (i = coefficient_array.Length - 1; i >= 0 && coefficient_array[i] == 0; i--)
        {
            zeroCount++;
        }

        //the β of the intercept term
        double intercept = xAvg;
        for (i = 0; i < yAvg.Length; i++)
        {
            intercept -= coefficient_array[i] * yAvg[i];
        }
        // Reverses the order so the last column's coefficient comes first, leaving the final cell
        // for the intercept.
        for (i = 0; i < k; i++)
        {
            ret[0][i] = coefficient_array[k - i - 1];
        }
        ret[0][k] = intercept;

        // With every coefficient zero, fixed values are written and the function returns early,
        // before any division by k - zeroCount. The intercept's standard-error cell ret[1][k] is
        // left null on this path.
        if (zeroCount == coefficient_array.Length)
        {
            for (i = 0; i < k; i++)
            {
                ret[1][i] = 0d;
            }
            ret[2][0] = 1d;
            ret[2][1] = 0d;
            ret[3][0] = (ErrorValue)UndefinedFStatisticError;
            ret[3][1] = (double)(n - k);
            ret[4][0] = 0d;
            ret[4][1] = 0d;
            return ret;
        }

        double[] estimate = new double[n];
        for (i = 0; i < n; i++)
        {
            estimate[i] = 0;
            for (int p = 0; p < k; p++)
            {
                estimate[i] += coefficient_array[p] * y[i][p];
            }
            estimate[i] += intercept;
        }
        for (i = 0; i < n; i++)
        {
            // Qe is the residual sum of squares, and Qr is the spread of the fitted values about
            // the mean of x.
            Qe += (x[i] - estimate[i]) * (x[i] - estimate[i]);
            Qr += (xAvg - estimate[i]) * (xAvg - estimate[i]);
        }
        // One degree of freedom goes to the intercept and one to each coefficient, and each
        // trailing zero coefficient gives its degree back.
        double df = n - k - 1 + zeroCount; //freedom
        double vVariance = Qe / df;
        double dRmse;
        dRmse = Math.Sqrt(vVariance);
        ret[2][1] = dRmse;

        // Design matrix: a leading column of ones for the intercept, then the predictors. This
        // makes (XᵀX)⁻¹ a (k+1) by (k+1) matrix with the intercept in position 0.
        double[][] yy = new double[y.Length][];
        for (i = 0; i < yy.Length; i++)
        {
            yy[i] = new double[y[i].Length + 1];
            for (int m = 0; m < y[i].Length + 1; m++)
            {
                if (m == 0)
                {
                    yy[i][m] = 1;
                }
                else
                {
                    yy[i][m] = y[i][m - 1];
                }
            }
        }

        double[][] xy_temp = TransposeMatrix(yy);
        double[][] xx_temp = MultiplyMatrices(xy_temp, yy);

        //inverting the   (XTX)-1
        double[][] xx_inverting = InvertMatrix(xx_temp);
        // Each standard error is the square root of a diagonal entry times the residual variance.
        // The index reversal puts the intercept's error in cell k, beside the intercept. If
        // inversion returns null, the row is left null.
        if (xx_inverting != null)
        {
            for (i = 0; i < xx_inverting.Length; i++)
            {
                ret[1][xx_inverting.Length - i - 1] = Math.Sqrt(xx_inverting[i][i] * vVariance);
            }
        }

        // The mean regression square over the residual variance, using only the nonzero
        // coefficients as numerator degrees of freedom.
        ret[3][0] = Qr / (k - zeroCount) / vVariance;
        ret[3][1] = df;
        ret[4][0] = Qr;
        ret[4][1] = Qe;
        // R squared is the explained share of the total Qr + Qe.
        ret[2][0] = Qr / (Qr + Qe);
        return ret;
    }
    /// <summary>
    /// Produces the same table as BuildStatisticsTable for a fit through the origin. Uncentered yᵀy
    /// and yᵀx form the normal equations, the intercept cell holds 0, and the intercept's
    /// standard-error cell stays null.
    /// </summary>
    internal static Object[][] BuildFeatureReport(double[] x, double[][] y)
    {
        Object[][] ret = new Object[5][];

        int n = x.Length;                   //sample number n
        int k = y[0].Length;                //variant number k

        double Qe = 0;
        double Qr = 0;

        int i;
        int j;
        int l;
        int r;
        for (i = 0; i < 5; i++)
        {
            ret[i] = new Object[k + 1];
        }

        //calculate the average of the independent variable x
        double xAvg = 0;
        for (i = 0; i < n; i++)
        {
            xAvg += x[i];
        }
        xAvg /= n;

        //matrix of  yT.  y
        double[][] lxx = new double[k][];
        for (j = 0; j < k; j++)
        {
            lxx[j] = new double[k];
            for (l = 0; l < k; l++)
            {
                double sum = 0;
                for (r = 0; r < n; r++)
                {
                    sum += y[r][l] * y[r][j];
                }
                lxx[j][l] = sum;
            }
        }

        double[] lxy = new double[k];
        for (j = 0; j < k; j++)
        {
            lxy[j] = 0;
            for (r = 0; r < n; r++)
            {
                lxy[j] += x[r] * y[r][j];
            }
        }

        double[][] augmented = new double[k][];
        for (j = 0; j < k; j++)
        {
            augmented[j] = new double[k + 1];
            for (l = 0; l < k; l++)
            {
                augmented[j][l] = lxx[j][l];
            }
            augmented[j][k] = lxy[j];
        }

        double[] coefficient_array = SolveLinearSystem(augmented);
        double intercept = 0;
        for (i = 0; i < k; i++)
        {
            ret[0][i] = coefficient_array[k - i - 1];
        }
        ret[0][k] = intercept;

        double[] estimate = new double[n];
        for (i = 0; i < n; i++)
        {
            estimate[i] = 0;
            for (int p = 0; p < k; p++)
            {
                estimate[i] += coefficient_array[p] * y[i][p];
            }
            estimate[i] += intercept;
        }
        for (i = 0; i < n; i++)
        {
            Qe += (x[i] - estimate[i]) * (x[i] - estimate[i]);
            // Without an intercept, Qr is taken about zero and not about the mean of x, so the R
            // squared below is the uncentered form.
            Qr += estimate[i] * estimate[i];
        }
        // No intercept is fitted, so this is n-k. Zero coefficients give no adjustment here.
        double df = n - k; //freedom
        double vVariance = Qe / df;
        double dRmse;
        dRmse = Math.Sqrt(vVariance);
        ret[2][1] = dRmse;

        // The design matrix is y itself, since there is no column of ones.
        double[][] yy = y;

        double[][] xy_temp = TransposeMatrix(yy);
        double[][] xx_temp = MultiplyMatrices(xy_temp, yy);

        //inverting the    (XTX)-1
        double[][] xx_inverting = InvertMatrix(xx_temp);
        if (xx_inverting != null)
        {
            for (i = 0; i < xx_inverting.Length; i++)
            {
                ret[1][xx_inverting.Length - i - 1] = Math.Sqrt(xx_inverting[i][i] * vVariance);
            }
        }

        // Uses k as the numerator degrees of freedom; zero coefficients are not discounted here.
        ret[3][0] = Qr / k / vVariance;
        ret[3][1] = df;
        ret[4][0] = Qr;
        ret[4][1] = Qe;
        ret[2][0] = Qr / (Qr + Qe);
        return ret;
    }
    /// <summary>
    /// Simple regression of dX on the single predictor dY, returning {slope, intercept}. Worked
    /// example with an intercept: dX = {2,4,6} and dY = {1,2,3} give a numerator of 28 - 3·2·4 = 4
    /// and a denominator of 14 - 3·2·2 = 2. That makes the slope 2 and the intercept 4 - 2·2 = 0.
    /// </summary>
    public static double[] FitLinearRegression(double[] dX, double[] dY, bool hasIntercept)
    {
        double[] dBeta = new double[2];
        int i = 0;
        int j = 0;
        double dTemp1 = 0;
        double dTemp2 = 0;
        if (hasIntercept)		//hasIntercept tag
        {
            double dMeanX = 0.0;
            double dMeanY = 0.0;
            for (i = 0; i < dY.Length; i++)
            {
                dTemp2 += dY[i] * dY[i];
                dTemp1 += dY[i] * dX[i];
                dMeanX += dX[i];
                dMeanY += dY[i];
            }
            dMeanX /= dX.Length;
            dMeanY /= dY.Length;
            double dNumerator = dTemp1 - dY.Length * dMeanY * dMeanX;
            double dDenominator = dTemp2 - dY.Length * dMeanY * dMeanY;
            // When both parts are zero the slope is set to 0 instead of evaluating 0/0.
            if (dNumerator != 0 || dDenominator != 0)
            {
                dBeta[0] = dNumerator / dDenominator;
            }
            else
            {
                dBeta[0] = 0;
            }
            dBeta[1] = dMeanX - dBeta[0] * dMeanY;
        }
        else
        {
            for (j = 0; j < dX.Length; j++)
            {
                dTemp1 += dX[j] * dY[j];
                dTemp2 += dY[j] * dY[j];
            }
            // Through-origin slope Σxy/Σy², with the intercept fixed at 0.
            dBeta[0] = dTemp1 / dTemp2;
            dBeta[1] = 0;
        }
        return dBeta;
    }
    /// <summary>
    /// Solves a square system given as an a by a+1 augmented matrix. It uses Gaussian elimination
    /// with partial pivoting, then back substitution, and changes the input in place. A null array
    /// gives null.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] array)
    {
        if (array == null)
        {
            return null;
        }
        int a = array.Length;
        int b = array[0].Length;
        double[] x = new double[a];
        int i = 0;
        double temp = 0;
        int k;
        int j;
        for (i = 0; i < a; i++)
        {
            int maxPos = i;
            double maxValue = array[i][i];
            for (j = i + 1; j < a; j++)
            {
                // Picks the row with the largest absolute value in column i at or below the
                // diagonal and swaps it up, which limits the growth of rounding error.
                if (Math.Abs(maxValue) < Math.Abs(array[j][i]))
                {
                    maxValue = array[j][i];
                    maxPos = j;
                }
            }
            if (maxPos != i)
            {
                for (j = 0; j < b; j++)
                {
                    double tmp = array[i][j];
                    array[i][j] = array[maxPos][j];
                    array[maxPos][j] = tmp;
                }
            }
            for (j = i + 1; j < a; j++)
            {
                // If the whole pivot column is zero, every row here is skipped, so a maxValue of
                // zero is never used as a divisor.
                if (array[j][i] == 0)
                {
                    continue;
                }
                temp = -(array[j][i] / maxValue);
                for (k = i; k < b; k++)
                {
                    array[j][k] = array[j][k] + array[i][k] * temp;
                    // Values under 5e-14 are flushed to zero, so rounding residue is not treated
                    // as a usable pivot later.
                    if (Math.Abs(array[j][k]) < 0.00000000000005)
                    {
                        array[j][k] = 0;
                    }
                }
            }
        }
        for (i = a - 1; i >= 0; i--)
        {
            // A near-zero pivot marks a dependent equation. Its unknown is set to 0 and the other
            // unknowns are solved around it, which produces the zeros the callers count.
            if (Math.Abs(array[i][i]) < 0.00000000000005)
            {
                x[i] = 0;
            }
            else if (i == a - 1)
            {
                x[i] = array[i][b - 1] / array[i][i];
            }
            else
            {
                temp = 0;
                for (j = i + 1; j < b - 1; j++)
                {
                    temp += array[i][j] * x[j];
                }
                x[i] = (array[i][b - 1] - temp) / array[i][i];
            }
        }
        return x;
    }

    /// <summary>
    /// Gauss-Jordan inversion of a square matrix: builds [m | I], reduces the left half to the
    /// identity and returns the right half. The input m is copied and not modified. Returns null
    /// when an exactly zero pivot is met during elimination.
    /// </summary>
    internal static double[][] InvertMatrix(double[][] m)
    {
        double[][] mm = new double[m.Length][];
        int i = 0;
        int j = 0;
        int k = 0;
        for (i = 0; i < mm.Length; i++)
        {
            // Each row is twice as wide. The right half starts as zeros from the allocation and
            // gets a 1 on its diagonal.
            mm[i] = new double[m[0].Length + m[0].Length];
            for (j = 0; j < mm[i].Length; j++)
            {
                if (j < m[0].Length)
                {
                    mm[i][j] = m[i][j];
                }
                else if (j == i + m[0].Length)
                {
                    mm[i][j] = 1;
                }
            }
        }
        int rows = mm.Length;
        int cols = mm[0].Length;

        //forward elimination with partial pivoting
        for (i = 1; i <= mm.Length; i++)
        {
            double maxValue = Math.Abs(mm[i - 1][i - 1]);
            int maxPos = i - 1;
            for (j = i - 1; j < rows; j++)
            {
                if (Math.Abs(mm[j][i - 1]) > maxValue)
                {
                    maxValue = Math.Abs(mm[j][i - 1]);
                    maxPos = j;
                }
            }
            if (maxPos != i - 1)
            {
                for (k = 0; k < cols; k++)
                {
                    double tmp = mm[i - 1][k];
                    mm[i - 1][k] = mm[maxPos][k];
                    mm[maxPos][k] = tmp;
                }
            }
            // Clears the entries below the pivot in column i-1. The zero test sits inside this
            // loop, so a zero final pivot is not caught here.
            for (j = i; j < rows; j++)
            {
                if (mm[i - 1][i - 1] == 0)
                {
                    return null;
                }
                double factor = mm[j][i - 1] / mm[i - 1][i - 1];
                for (k = 0; k < cols; k++)
                {
                    mm[j][k] -= factor * mm[i - 1][k];
                }
            }
        }

        //backward elimination
        for (i = rows - 2; i >= 0; i--)
        {
            // Clears column i+1 above the diagonal, working upward from the last pivot.
            for (j = i; j >= 0; j--)
            {
                if (mm[i + 1][i + 1] == 0)
                {
                    return null;
                }
                double factor = mm[j][i + 1] / mm[i + 1][i + 1];
                if (Math.Abs(mm[i + 1][i + 1]) < 0.00000000000005)
                {
                    factor = 0;
                }
                for (k = 0; k < cols; k++)
                {
                    mm[j][k] -= factor * mm[i + 1][k];
                }
            }
        }

        // Scales each row so its pivot becomes 1. A row with a near-zero pivot is zeroed entirely,
        // so a one-by-one zero matrix comes back as {{0}} and not null.
        for (i = 0; i < rows; i++)
        {
            double pivot = mm[i][i];
            if (Math.Abs(pivot) < 0.00000000000005)
            {
                for (k = 0; k < cols; k++)
                {
                    mm[i][k] = 0;
                }
            }
            else
            {
                for (k = 0; k < cols; k++)
                {
                    mm[i][k] /= pivot;
                }
            }
        }

        // Copies the right half, which now holds the inverse.
        double[][] inverse = new double[m.Length][];
        for (i = 0; i < rows; i++)
        {
            inverse[i] = new double[rows];
            for (j = 0; j < rows; j++)
            {
                inverse[i][j] = mm[i][j + rows];
            }
        }
        return inverse;
    }
    /// <summary>
    /// Sizes come from the first row, so the source must be rectangular and non-empty; null gives
    /// null.
    /// </summary>
    internal static double[][] TransposeMatrix(double[][] source)
    {
        if (source == null)
        {
            return null;
        }
        int m = source.Length;
        int n = source[0].Length;
        double[][] ret = new double[n][];
        int i = 0;
        int j = 0;
        for (i = 0; i < n; i++)
        {
            ret[i] = new double[m];
            for (j = 0; j < m; j++)
            {
                ret[i][j] = source[j][i];
            }
        }
        return ret;
    }
    /// <summary>
    /// Same transpose as TransposeMatrix, applied to Object cells; each cell reference is placed in
    /// its new position.
    /// </summary>
    internal static Object[][] TransposeObjectTable(Object[][] source)
    {
        if (source == null)
        {
            return null;
        }
        int m = source.Length;
        int n = source[0].Length;
        Object[][] ret = new Object[n][];
        int i = 0;
        int j = 0;
        for (i = 0; i < n; i++)
        {
            ret[i] = new Object[m];
            for (j = 0; j < m; j++)
            {
                ret[i][j] = source[j][i];
            }
        }
        return ret;
    }
    /// <summary>
    /// Multiplies an m by p matrix by a p by n one. p comes from the first row of a and n from the
    /// first row of b, so b needs at least p rows.
    /// </summary>
    internal static double[][] MultiplyMatrices(double[][] a, double[][] b)
    {
        if (a == null || b == null)
        {
            return null;
        }
        int m = a.Length;
        int p = a[0].Length;
        int n = b[0].Length;

        double[][] ret = new double[m][];
        int i = 0;
        int j = 0;
        int k = 0;
        for (i = 0; i < m; i++)
        {
            ret[i] = new double[n];
            for (j = 0; j < n; j++)
            {
                ret[i][j] = 0;
                for (k = 0; k < p; k++)
                {
                    ret[i][j] += a[i][k] * b[k][j];
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Sums, over every cell position, the product of that cell across all the given matrices,
    /// taking sizes from the first one. With {{1,2}} and {{3,4}} the result is 1·3 + 2·4 = 11, and
    /// with a single matrix it is the plain sum.
    /// </summary>
    internal static double SumOfRowProducts(params double[][][] args)
    {
        double ret = 0;
        int len = args[0].Length;
        int rows = args[0][0].Length;
        int k = 0;
        int i = 0;
        for (int j = 0; j < len; j++)
        {
            for (k = 0; k < rows; k++)
            {
                double dtemp = 1;
                for (i = 0; i < args.Length; i++)
                {
                    dtemp *= args[i][j][k];
                }
                ret += dtemp;
            }
        }
        return ret;
    }
    /// <summary>
    /// Correlation matrix of the columns of array. It transposes so each column becomes a row, sets
    /// the diagonal to 1 without computing it, and fills every other cell with
    /// ComputeCorrelationCoefficient, computing each symmetric pair twice.
    /// </summary>
    internal static double[][] BuildPairwiseSimilarity(double[][] array)
    {
        int n = array[0].Length;
        double[][] a = new double[n][];
        double[][] b = TransposeMatrix(array);
        int i, j;
        for (i = 0; i < n; i++)
        {
            a[i] = new double[n];
            a[i][i] = 1;
            for (j = 0; j < n; j++)
            {
                if (j == i)
                {
                    continue;
                }
                a[i][j] = ComputeCorrelationCoefficient(b[i], b[j]);
            }
        }
        return a;
    }
    /// <summary>
    /// Pearson correlation of two lists of boxed doubles. The variance check comes before any
    /// division and returns the error value for a constant list. Dividing the covariance and both
    /// variances by n cancels out in the ratio. The loop runs over arr1's count, so arr2 must be at
    /// least as long.
    /// </summary>
    internal static Object ComputeCorrelationOfLists(ArrayList arr1, ArrayList arr2)
    {
        double ret = 0;
        double sum1 = 0, sum2 = 0, varsum1 = 0, varsum2 = 0;
        int i = 0;
        foreach (double d in arr1)
        {
            sum1 += d;
        }
        sum1 /= arr1.Count;
        foreach (double d in arr2)
        {
            sum2 += d;
        }
        sum2 /= arr2.Count;
        i = 0;
        while (i < arr1.Count)
        {
            ret += ((Double)arr1[i] - sum1) * ((Double)arr2[i] - sum2);
            varsum1 += ((Double)arr1[i] - sum1) * ((Double)arr1[i] - sum1);
            varsum2 += ((Double)arr2[i] - sum2) * ((Double)arr2[i] - sum2);
            i++;
        }
        if (varsum1 == 0 || varsum2 == 0) return (ErrorValue)UndefinedCorrelationError;
        ret /= arr1.Count;
        varsum1 /= arr1.Count;
        varsum2 /= arr1.Count;
        varsum1 = Math.Sqrt(varsum1);
        varsum2 = Math.Sqrt(varsum2);
        return ret / varsum1 / varsum2;
    }
    /// <summary>
    /// Same calculation on arrays, but with no zero-variance check: a constant input gives 0
    /// divided by 0, and the result is NaN.
    /// </summary>
    internal static double ComputeCorrelationCoefficient(double[] arr1, double[] arr2)
    {
        double ret = 0;
        double sum1 = 0, sum2 = 0, varsum1 = 0, varsum2 = 0;
        int i = 0;
        foreach (double d in arr1)
        {
            sum1 += d;
        }
        sum1 /= arr1.Length;
        foreach (double d in arr2)
        {
            sum2 += d;
        }
        sum2 /= arr2.Length;
        i = 0;
        while (i < arr1.Length)
        {
            ret += (arr1[i] - sum1) * (arr2[i] - sum2);
            varsum1 += (arr1[i] - sum1) * (arr1[i] - sum1);
            varsum2 += (arr2[i] - sum2) * (arr2[i] - sum2);
            i++;
        }
        ret /= arr1.Length;
        varsum1 /= arr1.Length;
        varsum2 /= arr1.Length;
        varsum1 = Math.Sqrt(varsum1);
        varsum2 = Math.Sqrt(varsum2);
        return ret / varsum1 / varsum2;
    }
    /// <summary>
    /// Pearson correlation from raw sums in one pass. For d1 = {1,2,3} and d2 = {2,4,6}, the
    /// numerator is 3·28 - 6·12 = 12 and the denominator is sqrt(6·24) = 12, so the result is 1.
    /// </summary>
    internal static Object ComputeNormalizedCovariance(double[] d1, double[] d2)
    {
        double dtemp;
        int i;
        double sum1 = 0, sum2 = 0, sum3 = 0, sum4 = 0, sum5 = 0;
        int length = d1.Length;
        for (i = 0; i < length; i++)
        {
            sum1 += d1[i];
            sum2 += d2[i];
            sum3 += d1[i] * d2[i];
            sum4 += d1[i] * d1[i];
            sum5 += d2[i] * d2[i];
        }
        dtemp = Math.Sqrt((length * sum4 - sum1 * sum1) * (length * sum5 - sum2 * sum2));
        // A zero product means one input is constant, so the error value is returned instead of
        // dividing.
        if (dtemp == 0) return (ErrorValue)UndefinedCorrelationError;
        else return (length * sum3 - sum1 * sum2) / dtemp;
    }
    /// <summary>
    /// Reduces the square matrix in place to upper triangular form and multiplies the diagonal; the
    /// caller's array is left modified.
    /// </summary>
    internal static double ComputeDeterminant(double[][] array)
    {
        int k = 0;
        int l = 0;
        int m;
        int n = array[0].Length;
        double temp = 0;
        int i = 0;
        double dvalue = 1;
        for (k = 0; k < n - 1; k++)
        {
            if (array[k][k] == 0)
            {
                // For a zero pivot, a later row with a nonzero entry in column k is subtracted
                // from row k; unlike a swap, this keeps the determinant and its sign. For
                // {{0,1},{2,3}}, row 0 becomes {-2,-2}, row 1 then becomes {0,1}, and the product
                // is -2.
                int swapRow = -1;
                for (i = k + 1; i < n; i++)
                {
                    if (array[i][k] != 0)
                    {
                        swapRow = i;
                        break;
                    }
                }
                if (swapRow == -1)
                {
                    // No nonzero entry at or below the pivot means the column is dependent, so the
                    // determinant is 0.
                    return 0;
                }
                for (m = k; m < n; m++)
                {
                    array[k][m] = array[k][m] - array[swapRow][m];
                }
            }
            // Eliminates column k from the rows below; entries left of the pivot are already zero,
            // so the update starts at k+1.
            for (i = k + 1; i < array.Length; i++)
            {
                temp = array[i][k] / array[k][k];
                array[i][k] = 0;
                m = k + 1;
                for (; m < n; m++)
                {
                    array[i][m] -= temp * array[k][m];
                }
            }
        }
        while (l < array.Length)
        {
            dvalue *= array[l][l];
            l++;
        }
        return dvalue;
    }
}
