/*
 * Computes least-squares regression statistics, correlation coefficients, determinants and basic
 * matrix operations on jagged double arrays indexed [row][column], with the column count taken
 * from row 0. The two report builders form normal equations from the data and solve them with
 * SolveLinearSystem. They then rebuild the design matrix and pass it through TransposeMatrix,
 * MultiplyMatrices and InvertMatrix to get coefficient standard errors. SolveLinearSystem and
 * ComputeDeterminant overwrite the array they are given, while InvertMatrix works on a copy.
 * During elimination, values below Epsilon are treated as zero, so near-singular columns come out
 * as zero coefficients or zero inverse rows.
 */
using System;
using System.Collections;

internal class MatrixMath
{
    /// <summary>
    /// Magnitude below which elimination results and diagonals are treated as exactly zero in
    /// SolveLinearSystem and InvertMatrix.
    /// </summary>
    private const double Epsilon = 5e-14;

    /// <summary>
    /// Fits y against every X column with an intercept and returns 5 rows, each columnCount + 1
    /// wide. Row 0 holds coefficients in reverse column order followed by the intercept, and row 1
    /// holds their standard errors in the same order. Row 2 holds R squared and the standard error
    /// of the estimate, row 3 the F statistic and residual degrees of freedom, and row 4 the
    /// regression and residual sums of squares. Cells never written stay null.
    /// </summary>
    internal static object[][] ComputeClusterReport(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;

        for (int i = 0; i < 5; i++)
            result[i] = new object[columnCount + 1];

        double[] meanX = new double[columnCount];
        for (int column = 0; column < columnCount; column++)
        {
            double sum = 0d;
            for (int row = 0; row < rowCount; row++)
                sum += knownX[row][column];
            meanX[column] = sum / rowCount;
        }

        for (int row = 0; row < rowCount; row++)
            meanY += knownY[row];
        meanY /= rowCount;

        // Centred cross products: solving these normal equations gives the slopes with no
        // intercept term, which is recovered afterwards from the means.
        double[][] crossProducts = new double[columnCount][];
        for (int i = 0; i < columnCount; i++)
        {
            crossProducts[i] = new double[columnCount];
            for (int j = 0; j < columnCount; j++)
            {
                double sum = 0d;
                for (int row = 0; row < rowCount; row++)
                    sum += (knownX[row][i] - meanX[i]) * (knownX[row][j] - meanX[j]);
                crossProducts[i][j] = sum;
            }
        }

        double[] crossWithY = new double[columnCount];
        for (int i = 0; i < columnCount; i++)
        {
            crossWithY[i] = 0d;
            for (int row = 0; row < rowCount; row++)
                crossWithY[i] += (knownX[row][i] - meanX[i]) * (knownY[row] - meanY);
        }

        // Augmented matrix [X'X | X'y] in centred form; SolveLinearSystem overwrites it in place.
        double[][] system = new double[columnCount][];
        for (int i = 0; i < columnCount; i++)
        {
            system[i] = new double[columnCount + 1];
            for (int j = 0; j < columnCount; j++)
                system[i][j] = crossProducts[i][j];
            system[i][columnCount] = crossWithY[i];
        }

        // One slope per X column, in column order; a column whose reduced diagonal falls below
        // Epsilon gets slope 0.
        double[] coefficients = SolveLinearSystem(system);
        // Counts zero slopes from the last column backwards, stopping at the first non-zero one:
        // slopes 2, 0, 0 give 2, while 0, 2, 0 give 1. The count raises the degrees of freedom and
        // lowers the F numerator's divisor.
        int zeroCount = 0;
        for (int i = coefficients.Length - 1; i >= 0; i--)
        {
            if (coefficients[i] != 0d)
                break;
            zeroCount++;
        }

        // The intercept is meanY minus each slope times its column mean, so the fitted plane
        // passes through the point of means.
        double intercept = meanY;
        for (int i = 0; i < meanX.Length; i++)
            intercept -= coefficients[i] * meanX[i];

        // The slope of X column i lands at index columnCount - i - 1. With three columns, the last
        // column's slope comes first and the intercept sits at index 3.
        for (int i = 0; i < columnCount; i++)
            result[0][i] = coefficients[columnCount - i - 1];
        result[0][columnCount] = intercept;

        // When every slope is zero, fixed statistics are written and the error calculations are
        // skipped. Row 1's intercept cell and rows 2 to 4 beyond index 1 stay null.
        if (zeroCount == coefficients.Length)
        {
            for (int i = 0; i < columnCount; i++)
                result[1][i] = 0d;
            result[2][0] = 1d;
            result[2][1] = 0d;
            // In this case the F cell holds the ResultCode2.Number marker instead of a number.
            result[3][0] = ResultCode2.Number;
            result[3][1] = (double)(rowCount - columnCount);
            result[4][0] = 0d;
            result[4][1] = 0d;
            return result;
        }

        // Fitted values read the slopes back from row 0, undoing the reversed order: index
        // columnCount - i - 1 holds the slope of column i.
        double[] estimated = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            estimated[row] = 0d;
            for (int i = 0; i < columnCount; i++)
            {
                double coefficient = (double)result[0][columnCount - i - 1];
                estimated[row] += coefficient * knownX[row][i];
            }
            estimated[row] += (double)result[0][columnCount];
        }

        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (knownY[row] - estimated[row]) * (knownY[row] - estimated[row]);
            regressionSum += (meanY - estimated[row]) * (meanY - estimated[row]);
        }

        // Residual degrees of freedom are n - k - 1, raised by each trailing zero slope: 10 rows,
        // 3 columns and one trailing zero give 7. If this reaches 0, the variance divides by zero
        // and becomes Infinity or NaN.
        double degreesOfFreedom = rowCount - columnCount - 1 + zeroCount;
        double variance = residualSum / degreesOfFreedom;
        result[2][1] = Math.Sqrt(variance);

        // The design matrix has a leading column of ones, so the intercept is at index 0 of
        // (X'X)^-1. The square root of each diagonal entry times the residual variance is that
        // coefficient's standard error.
        double[][] design = BuildDesignMatrix(knownX);
        double[][] inverse = InvertMatrix(MultiplyMatrices(TransposeMatrix(design), design));
        // A null inverse (an exactly zero pivot) leaves row 1 null. Inverse index 0, the
        // intercept, maps to result index columnCount, and index i maps to columnCount - i,
        // matching the reversed slope order of row 0.
        for (int i = 0; inverse != null && i < inverse.Length; i++)
        {
            for (int j = 0; j < inverse[i].Length; j++)
            {
                if (i == j)
                    result[1][inverse.Length - i - 1] = Math.Sqrt(inverse[i][j] * variance);
            }
        }

        // F is SSreg divided by the number of slopes left after the trailing zeros, then divided
        // by the residual variance.
        result[3][0] = regressionSum / (columnCount - zeroCount) / variance;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // R squared, taken as SSreg over SSreg + SSresid.
        result[2][0] = regressionSum / (regressionSum + residualSum);
        return result;
    }

    /// <summary>
    /// Same table layout as ComputeClusterReport, but the fit is forced through the origin. The
    /// normal equations use raw, uncentred sums and the intercept cell is 0. Row 1's last cell
    /// stays null because no intercept standard error is computed.
    /// </summary>
    internal static object[][] ComputeLinearFitReport(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;

        for (int i = 0; i < 5; i++)
            result[i] = new object[columnCount + 1];

        for (int row = 0; row < rowCount; row++)
            meanY += knownY[row];
        meanY /= rowCount;

        // Raw X'X and X'y without subtracting means, which yields the fit through the origin.
        double[][] crossProducts = new double[columnCount][];
        for (int i = 0; i < columnCount; i++)
        {
            crossProducts[i] = new double[columnCount];
            for (int j = 0; j < columnCount; j++)
            {
                double sum = 0d;
                for (int row = 0; row < rowCount; row++)
                    sum += knownX[row][j] * knownX[row][i];
                crossProducts[i][j] = sum;
            }
        }

        double[] crossWithY = new double[columnCount];
        for (int i = 0; i < columnCount; i++)
        {
            crossWithY[i] = 0d;
            for (int row = 0; row < rowCount; row++)
                crossWithY[i] += knownY[row] * knownX[row][i];
        }

        double[][] system = new double[columnCount][];
        for (int i = 0; i < columnCount; i++)
        {
            system[i] = new double[columnCount + 1];
            for (int j = 0; j < columnCount; j++)
                system[i][j] = crossProducts[i][j];
            system[i][columnCount] = crossWithY[i];
        }

        double[] coefficients = SolveLinearSystem(system);
        for (int i = 0; i < columnCount; i++)
            result[0][i] = coefficients[columnCount - i - 1];
        result[0][columnCount] = 0d;

        double[] estimated = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            estimated[row] = 0d;
            for (int i = 0; i < columnCount; i++)
            {
                double coefficient = (double)result[0][columnCount - i - 1];
                estimated[row] += coefficient * knownX[row][i];
            }
            estimated[row] += (double)result[0][columnCount];
        }

        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (knownY[row] - estimated[row]) * (knownY[row] - estimated[row]);
            // The regression sum of squares is the uncentred sum of squared fitted values, not
            // their deviations from the mean.
            regressionSum += estimated[row] * estimated[row];
        }

        // No intercept is estimated, so only k parameters are charged: 10 rows and 3 columns give
        // 7.
        double degreesOfFreedom = rowCount - columnCount;
        double variance = residualSum / degreesOfFreedom;
        result[2][1] = Math.Sqrt(variance);

        // The design matrix is knownX itself, so the inverse is k by k and covers only the slopes.
        double[][] design = knownX;
        double[][] inverse = InvertMatrix(MultiplyMatrices(TransposeMatrix(design), design));
        for (int i = 0; inverse != null && i < inverse.Length; i++)
        {
            for (int j = 0; j < inverse[i].Length; j++)
            {
                if (i == j)
                    result[1][inverse.Length - i - 1] = Math.Sqrt(inverse[i][j] * variance);
            }
        }

        // F divides SSreg by the full column count, with no adjustment for zero slopes.
        result[3][0] = regressionSum / columnCount / variance;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        result[2][0] = regressionSum / (regressionSum + residualSum);
        return result;
    }

    /// <summary>
    /// Copies each row with a 1 prepended, so [4, 5] becomes [1, 4, 5]; the input is not modified.
    /// </summary>
    private static double[][] BuildDesignMatrix(double[][] knownX)
    {
        double[][] design = new double[knownX.Length][];
        for (int row = 0; row < knownX.Length; row++)
        {
            design[row] = new double[knownX[row].Length + 1];
            for (int column = 0; column < knownX[row].Length + 1; column++)
            {
                if (column != 0)
                    design[row][column] = knownX[row][column - 1];
                else
                    design[row][column] = 1d;
            }
        }
        return design;
    }

    /// <summary>
    /// Returns [slope, intercept] for one predictor. With a constant, slope = (sum of x*y -
    /// n*meanX*meanY) / (sum of x*x - n*meanX*meanX). For x = 1, 2, 3 and y = 2, 4, 6 that is (28 -
    /// 24) / (14 - 12) = 2, with intercept 4 - 2*2 = 0. Without a constant, slope = sum of x*y /
    /// sum of x*x and the intercept is 0. A zero denominator yields Infinity or NaN rather than an
    /// exception.
    /// </summary>
    public static double[] FitSimpleRegression(double[] knownY, double[] knownX, bool withConstant)
    {
        double[] result = new double[2];
        double sumXY = 0d;
        double sumXX = 0d;
        if (withConstant)
        {
            double sumY = 0d;
            double sumX = 0d;
            for (int i = 0; i < knownX.Length; i++)
            {
                sumXX += knownX[i] * knownX[i];
                sumXY += knownX[i] * knownY[i];
                sumY += knownY[i];
                sumX += knownX[i];
            }
            double meanY = sumY / knownY.Length;
            double meanX = sumX / knownX.Length;
            result[0] = (sumXY - knownX.Length * meanX * meanY) / (sumXX - knownX.Length * meanX * meanX);
            result[1] = meanY - result[0] * meanX;
            return result;
        }

        for (int i = 0; i < knownY.Length; i++)
        {
            sumXY += knownY[i] * knownX[i];
            sumXX += knownX[i] * knownX[i];
        }
        result[0] = sumXY / sumXX;
        result[1] = 0d;
        return result;
    }

    /// <summary>
    /// Solves an n by n+1 augmented system by Gaussian elimination with partial pivoting,
    /// overwriting the array, and returns n values, or null for null input. An unknown whose
    /// reduced diagonal is below Epsilon is set to 0 instead of failing, so a singular system still
    /// yields a vector.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] augmented)
    {
        if (augmented == null)
            return null;

        int rowCount = augmented.Length;
        int columnCount = augmented[0].Length;
        double[] solution = new double[rowCount];

        for (int pivot = 0; pivot < rowCount; pivot++)
        {
            int pivotRow = pivot;
            double pivotValue = augmented[pivot][pivot];
            for (int row = pivot + 1; row < rowCount; row++)
            {
                // Picks the row with the largest absolute entry in this column; ties keep the
                // earlier row. If the chosen pivot is 0, every entry below it is 0 too, so the
                // elimination loop skips them all and never divides by it.
                if (Math.Abs(pivotValue) < Math.Abs(augmented[row][pivot]))
                {
                    pivotValue = augmented[row][pivot];
                    pivotRow = row;
                }
            }

            if (pivot != pivotRow)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    double swap = augmented[pivot][column];
                    augmented[pivot][column] = augmented[pivotRow][column];
                    augmented[pivotRow][column] = swap;
                }
            }

            for (int row = pivot + 1; row < rowCount; row++)
            {
                if (augmented[row][pivot] == 0d)
                    continue;
                double factor = -(augmented[row][pivot] / pivotValue);
                for (int column = pivot; column < columnCount; column++)
                {
                    augmented[row][column] = augmented[row][column] + augmented[pivot][column] * factor;
                    // Snapping tiny results to zero keeps rounding noise from a dependent column
                    // from being used as a real pivot later.
                    if (Math.Abs(augmented[row][column]) < Epsilon)
                        augmented[row][column] = 0d;
                }
            }
        }

        // Back substitution from the last row up. The last column of each row holds the right-hand
        // side, and the sum covers only columns after the diagonal and before that last column.
        for (int row = rowCount - 1; row >= 0; row--)
        {
            if (row == rowCount - 1)
            {
                if (Math.Abs(augmented[row][row]) < Epsilon)
                    solution[row] = 0d;
                else
                    solution[row] = augmented[row][columnCount - 1] / augmented[row][row];
            }
            else if (Math.Abs(augmented[row][row]) < Epsilon)
            {
                // A near-zero diagonal sets this unknown to 0, and the rows above then use that 0
                // in their sums.
                solution[row] = 0d;
            }
            else
            {
                double sum = 0d;
                for (int column = row + 1; column < columnCount - 1; column++)
                    sum += augmented[row][column] * solution[column];
                solution[row] = (augmented[row][columnCount - 1] - sum) / augmented[row][row];
            }
        }
        return solution;
    }

    /// <summary>
    /// Gauss-Jordan inversion of a square matrix on a copy [A | I], leaving the input unchanged.
    /// Returns null when a diagonal is exactly zero during elimination. Rows whose final diagonal
    /// is below Epsilon are zeroed, so that row of the returned inverse is all zeros.
    /// </summary>
    internal static double[][] InvertMatrix(double[][] matrix)
    {
        // Size comes from row 0's length; the identity block puts each 1 at column size + row.
        int size = matrix[0].Length;
        double[][] augmented = new double[matrix.Length][];
        for (int row = 0; row < augmented.Length; row++)
        {
            augmented[row] = new double[size + size];
            for (int column = 0; column < augmented[row].Length; column++)
            {
                if (column < size)
                    augmented[row][column] = matrix[row][column];
                else if (column == row + size)
                    augmented[row][column] = 1d;
            }
        }

        int rowCount = augmented.Length;
        int columnCount = augmented[0].Length;

        for (int pivot = 0; pivot < rowCount; pivot++)
        {
            double largest = Math.Abs(augmented[pivot][pivot]);
            int pivotRow = pivot;
            // Partial pivoting: the largest absolute value at or below the pivot in this column is
            // swapped up; ties keep the current row.
            for (int row = pivot; row < rowCount; row++)
            {
                if (Math.Abs(augmented[row][pivot]) > largest)
                {
                    largest = Math.Abs(augmented[row][pivot]);
                    pivotRow = row;
                }
            }

            if (pivotRow != pivot)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    double swap = augmented[pivot][column];
                    augmented[pivot][column] = augmented[pivotRow][column];
                    augmented[pivotRow][column] = swap;
                }
            }

            // This check runs only while rows remain below, so the last diagonal is never tested
            // here. A zero there is caught by the backward pass, or for a 1 by 1 matrix by the
            // final scaling.
            for (int row = pivot + 1; row < rowCount; row++)
            {
                if (augmented[pivot][pivot] == 0d)
                    return null;
                double factor = augmented[row][pivot] / augmented[pivot][pivot];
                for (int column = 0; column < columnCount; column++)
                    augmented[row][column] -= factor * augmented[pivot][column];
            }
        }

        // The backward pass clears the entries above each diagonal, working from the last column
        // leftwards, so the left block ends up diagonal.
        for (int pivot = rowCount - 2; pivot >= 0; pivot--)
        {
            for (int row = pivot; row >= 0; row--)
            {
                double divisor = augmented[pivot + 1][pivot + 1];
                if (divisor == 0d)
                    return null;
                double factor = augmented[row][pivot + 1] / divisor;
                // An exactly zero divisor has already returned null; a divisor below Epsilon
                // instead leaves the rows above unchanged for this column.
                if (Math.Abs(divisor) < Epsilon)
                    factor = 0d;
                for (int column = 0; column < columnCount; column++)
                    augmented[row][column] -= factor * augmented[pivot + 1][column];
            }
        }

        // Dividing each row by its diagonal turns the left block into the identity and the right
        // block into the inverse; a diagonal of 4 scales the whole row by 0.25.
        for (int row = 0; row < rowCount; row++)
        {
            double diagonal = augmented[row][row];
            if (Math.Abs(diagonal) < Epsilon)
            {
                for (int column = 0; column < columnCount; column++)
                    augmented[row][column] = 0d;
            }
            else
            {
                for (int column = 0; column < columnCount; column++)
                    augmented[row][column] /= diagonal;
            }
        }

        // Copies out the right half, columns rowCount through 2*rowCount - 1.
        double[][] inverse = new double[matrix.Length][];
        for (int row = 0; row < rowCount; row++)
        {
            inverse[row] = new double[rowCount];
            for (int column = 0; column < rowCount; column++)
                inverse[row][column] = augmented[row][column + rowCount];
        }
        return inverse;
    }

    /// <summary>
    /// Returns a new columns-by-rows matrix, or null for null input. The column count comes from
    /// row 0, so every row must be at least that long.
    /// </summary>
    internal static double[][] TransposeMatrix(double[][] matrix)
    {
        if (matrix == null)
            return null;

        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        double[][] result = new double[columnCount][];
        for (int i = 0; i < columnCount; i++)
            result[i] = new double[rowCount];
        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 0; row < rowCount; row++)
                result[column][row] = matrix[row][column];
        }
        return result;
    }

    /// <summary>
    /// Same as TransposeMatrix for object cells; the references are copied, so boxed values are
    /// shared with the input.
    /// </summary>
    internal static object[][] TransposeObjectMatrix(object[][] matrix)
    {
        if (matrix == null)
            return null;

        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        object[][] result = new object[columnCount][];
        for (int i = 0; i < columnCount; i++)
            result[i] = new object[rowCount];
        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 0; row < rowCount; row++)
                result[column][row] = matrix[row][column];
        }
        return result;
    }

    /// <summary>
    /// Row-by-column product; the inner size comes from left's row 0, so right needs at least that
    /// many rows. Returns null if either argument is null.
    /// </summary>
    internal static double[][] MultiplyMatrices(double[][] left, double[][] right)
    {
        if (left == null)
            return null;
        if (right == null)
            return null;

        int rowCount = left.Length;
        int innerCount = left[0].Length;
        int columnCount = right[0].Length;
        double[][] result = new double[rowCount][];
        for (int row = 0; row < rowCount; row++)
            result[row] = new double[columnCount];

        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result[row][column] = 0d;
                for (int k = 0; k < innerCount; k++)
                    result[row][column] += left[row][k] * right[k][column];
            }
        }
        return result;
    }

    /// <summary>
    /// Multiplies the cells at each position across all arrays and sums the products over the first
    /// array's shape. For single-row matrices [1, 2] and [3, 4] the result is 1*3 + 2*4 = 11. With
    /// one array it is the plain sum of its cells.
    /// </summary>
    internal static double SumOfProducts(params double[][][] arrays)
    {
        double sum = 0d;
        int rowCount = arrays[0].Length;
        int columnCount = arrays[0][0].Length;
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                double product = 1d;
                for (int k = 0; k < arrays.Length; k++)
                    product *= arrays[k][row][column];
                sum += product;
            }
        }
        return sum;
    }

    /// <summary>
    /// Builds a k by k matrix of pairwise correlations between data's columns, with 1 on the
    /// diagonal; each pair is computed in both orders. A constant column gives NaN entries, because
    /// ComputeCorrelation has no zero-spread check.
    /// </summary>
    internal static double[][] ComputeCorrelationMatrix(double[][] data)
    {
        int columnCount = data[0].Length;
        double[][] result = new double[columnCount][];
        double[][] columns = TransposeMatrix(data);
        for (int i = 0; i < columnCount; i++)
        {
            result[i] = new double[columnCount];
            result[i][i] = 1d;
            for (int j = 0; j < columnCount; j++)
            {
                if (j != i)
                    result[i][j] = ComputeCorrelation(columns[i], columns[j]);
            }
        }
        return result;
    }

    /// <summary>
    /// Pearson correlation over two lists of boxed doubles. Each element is unboxed by a cast, so
    /// any other element type throws InvalidCastException. Pairs are read up to first.Count, so
    /// second must be at least that long.
    /// </summary>
    internal static object ComputePearsonCorrelation(ArrayList first, ArrayList second)
    {
        double meanFirst = 0d;
        double meanSecond = 0d;

        for (int i = 0; i < first.Count; i++)
            meanFirst += (double)first[i];
        meanFirst /= first.Count;

        for (int i = 0; i < second.Count; i++)
            meanSecond += (double)second[i];
        meanSecond /= second.Count;

        double covariance = 0d;
        double deviationFirst = 0d;
        double deviationSecond = 0d;
        for (int i = 0; i < first.Count; i++)
        {
            covariance += ((double)first[i] - meanFirst) * ((double)second[i] - meanSecond);
            deviationFirst += ((double)first[i] - meanFirst) * ((double)first[i] - meanFirst);
            deviationSecond += ((double)second[i] - meanSecond) * ((double)second[i] - meanSecond);
        }

        // Either list having no spread returns the ResultCode2.DivideByZero marker instead of a
        // number.
        if (deviationFirst == 0d || deviationSecond == 0d)
            return ResultCode2.DivideByZero;

        // Dividing the covariance and both variances by the same count cancels out, so the result
        // equals the sample correlation coefficient.
        covariance /= first.Count;
        deviationFirst /= first.Count;
        deviationSecond /= first.Count;
        deviationFirst = Math.Sqrt(deviationFirst);
        deviationSecond = Math.Sqrt(deviationSecond);
        return covariance / deviationFirst / deviationSecond;
    }

    /// <summary>
    /// Same calculation as ComputePearsonCorrelation on arrays, without the zero-spread check, so a
    /// constant input gives 0/0, which is NaN.
    /// </summary>
    internal static double ComputeCorrelation(double[] first, double[] second)
    {
        double meanFirst = 0d;
        double meanSecond = 0d;

        for (int i = 0; i < first.Length; i++)
            meanFirst += first[i];
        meanFirst /= first.Length;

        for (int i = 0; i < second.Length; i++)
            meanSecond += second[i];
        meanSecond /= second.Length;

        double covariance = 0d;
        double deviationFirst = 0d;
        double deviationSecond = 0d;
        for (int i = 0; i < first.Length; i++)
        {
            covariance += (first[i] - meanFirst) * (second[i] - meanSecond);
            deviationFirst += (first[i] - meanFirst) * (first[i] - meanFirst);
            deviationSecond += (second[i] - meanSecond) * (second[i] - meanSecond);
        }

        covariance /= first.Length;
        deviationFirst /= first.Length;
        deviationSecond /= first.Length;
        deviationFirst = Math.Sqrt(deviationFirst);
        deviationSecond = Math.Sqrt(deviationSecond);
        return covariance / deviationFirst / deviationSecond;
    }

    /// <summary>
    /// Correlation from running sums in one pass. For 1, 2, 3 against 2, 4, 6 the sums 6, 12, 28,
    /// 14 and 56 give sqrt((42 - 36) * (168 - 144)) = 12, and (84 - 72) / 12 = 1. Returns
    /// ResultCode2.DivideByZero when that denominator is exactly 0.
    /// </summary>
    internal static object ComputeSampleCorrelation(double[] first, double[] second)
    {
        int count = first.Length;
        double sumFirst = 0d;
        double sumSecond = 0d;
        double sumProducts = 0d;
        double sumSquaresFirst = 0d;
        double sumSquaresSecond = 0d;
        for (int i = 0; i < count; i++)
        {
            sumFirst += first[i];
            sumSecond += second[i];
            sumProducts += first[i] * second[i];
            sumSquaresFirst += first[i] * first[i];
            sumSquaresSecond += second[i] * second[i];
        }

        double denominator = Math.Sqrt((count * sumSquaresFirst - sumFirst * sumFirst) * (count * sumSquaresSecond - sumSecond * sumSecond));
        if (denominator == 0d)
            return ResultCode2.DivideByZero;
        return (count * sumProducts - sumFirst * sumSecond) / denominator;
    }

    /// <summary>
    /// Determinant by Gaussian elimination without row swaps, overwriting the caller's matrix; the
    /// result is the product of the final diagonal.
    /// </summary>
    internal static double ComputeDeterminant(double[][] matrix)
    {
        double determinant = 1d;
        int size = matrix[0].Length;

        // The last diagonal is never tested, since no rows remain below it; it enters the product
        // as it stands.
        for (int pivot = 0; pivot < matrix[0].Length - 1; pivot++)
        {
            // A zero pivot is repaired by subtracting the first lower row with a non-zero entry in
            // this column, which leaves the determinant unchanged. If there is no such row, the
            // determinant is 0. For [[0, 1], [2, 3]], row 0 becomes [-2, -2], row 1 becomes [0,
            // 1], and the result is -2.
            if (matrix[pivot][pivot] == 0d)
            {
                int replacementRow = -1;
                for (int row = pivot + 1; row < size; row++)
                {
                    if (matrix[row][pivot] != 0d)
                    {
                        replacementRow = row;
                        break;
                    }
                }

                if (replacementRow == -1)
                    return 0d;

                for (int column = pivot; column < matrix[0].Length; column++)
                    matrix[pivot][column] = matrix[pivot][column] - matrix[replacementRow][column];
            }

            // Subtracts factor times the pivot row so the entry in the pivot column vanishes; that
            // cell is set to 0 directly rather than computed.
            for (int row = pivot + 1; row < matrix.Length; row++)
            {
                double factor = matrix[row][pivot] / matrix[pivot][pivot];
                matrix[row][pivot] = 0d;
                for (int column = pivot + 1; column < matrix[0].Length; column++)
                    matrix[row][column] = matrix[row][column] - factor * matrix[pivot][column];
            }
        }

        for (int i = 0; i < matrix.Length; i++)
            determinant *= matrix[i][i];
        return determinant;
    }
}
