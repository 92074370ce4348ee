/*
 * Fits ordinary least-squares linear models and provides the matrix and correlation helpers those
 * fits use. The two table builders do four things in order. They form normal equations from sums
 * of cross-products and solve them with SolveLinearSystem. They rebuild fitted values to get the
 * residual and regression sums of squares. Then they pass the design matrix through
 * TransposeMatrix, MultiplyMatrices and InvertMatrix and turn the inverse's diagonal into
 * coefficient standard errors. SolveLinearSystem and Determinant overwrite the arrays they are
 * given, so a caller that still needs its input must pass a copy.
 */
using System;
using System.Collections;

internal class RegressionToolkit
{
    /// <summary>
    /// Builds a five-row table for a least-squares fit with an intercept; knownX has one row per
    /// observation and knownY one value per row. Row 0 holds the slopes in reverse column order
    /// followed by the intercept, row 1 their standard errors in the same order, row 2 R² and the
    /// standard error of the estimate, row 3 the F statistic and residual degrees of freedom, row 4
    /// the regression and residual sums of squares. Cells never written stay null.
    /// </summary>
    internal static object[][] BuildRegressionTable(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;
        for (int i = 0; i < 5; i++)
        {
            // Each row is columnCount + 1 wide so row 0 can hold one slope per column plus the
            // intercept; rows 2 to 4 fill only their first two cells.
            result[i] = new object[columnCount + 1];
        }

        double[] meansX = new double[columnCount];
        for (int column = 0; column < columnCount; column++)
        {
            double sum = 0d;
            for (int row = 0; row < rowCount; row++)
            {
                sum += knownX[row][column];
            }
            meansX[column] = sum / rowCount;
        }

        for (int row = 0; row < rowCount; row++)
        {
            meanY += knownY[row];
        }
        meanY /= rowCount;

        // Sums of products of deviations from the column means, not divided by rowCount; together
        // with crossProducts below they form the centered normal equations, whose solution is the
        // slopes alone, so no intercept column is needed here.
        double[][] covariance = new double[columnCount][];
        for (int x = 0; x < columnCount; x++)
        {
            covariance[x] = new double[columnCount];
            for (int y = 0; y < columnCount; y++)
            {
                double sum = 0d;
                for (int row = 0; row < rowCount; row++)
                {
                    sum += (knownX[row][x] - meansX[x]) * (knownX[row][y] - meansX[y]);
                }
                covariance[x][y] = sum;
            }
        }

        double[] crossProducts = new double[columnCount];
        for (int column = 0; column < columnCount; column++)
        {
            crossProducts[column] = 0d;
            for (int row = 0; row < rowCount; row++)
            {
                crossProducts[column] += (knownX[row][column] - meansX[column]) * (knownY[row] - meanY);
            }
        }

        // Augmented matrix for SolveLinearSystem: the covariance block with crossProducts as the
        // last column. SolveLinearSystem rewrites it in place.
        double[][] system = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            system[row] = new double[columnCount + 1];
            for (int column = 0; column < columnCount; column++)
            {
                system[row][column] = covariance[row][column];
            }
            system[row][columnCount] = crossProducts[row];
        }

        double[] coefficients = SolveLinearSystem(system);
        // Counts zero coefficients from the end back to the first nonzero one. SolveLinearSystem
        // sets an unknown to exactly 0 when its pivot is below 5e-14, so this counts trailing
        // columns it treated as redundant; zeros before a nonzero coefficient are not counted.
        int zeroCount = 0;
        for (int index = coefficients.Length - 1; index >= 0; index--)
        {
            if (coefficients[index] != 0d)
            {
                break;
            }
            zeroCount++;
        }

        // The fitted plane passes through the means, so the intercept is meanY minus each slope
        // times its column mean.
        double intercept = meanY;
        for (int column = 0; column < meansX.Length; column++)
        {
            intercept -= coefficients[column] * meansX[column];
        }
        // Slopes are stored in reverse: with three columns, coefficients[2] lands in cell 0 and
        // coefficients[0] in cell 2, and the intercept takes cell 3.
        for (int column = 0; column < columnCount; column++)
        {
            result[0][column] = coefficients[columnCount - column - 1];
        }
        result[0][columnCount] = intercept;

        // When every coefficient came back zero the table is filled with fixed values and returned
        // before any sums of squares are computed; the intercept's error cell in row 1 stays null.
        if (zeroCount == coefficients.Length)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result[1][column] = 0d;
            }
            result[2][0] = 1d;
            result[2][1] = 0d;
            result[3][0] = bkm.ᜅ;
            result[3][1] = (double)(rowCount - columnCount);
            result[4][0] = 0d;
            result[4][1] = 0d;
            return result;
        }

        // Fitted values read the slopes back from row 0, undoing the reversal: cell columnCount -
        // column - 1 holds coefficients[column], which pairs with knownX[row][column].
        double[] estimates = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            estimates[row] = 0d;
            for (int column = 0; column < columnCount; column++)
            {
                double coefficient = (double)result[0][columnCount - column - 1];
                estimates[row] += coefficient * knownX[row][column];
            }
            estimates[row] += (double)result[0][columnCount];
        }

        // The residual sum compares observed values with fitted ones; the regression sum compares
        // fitted values with meanY.
        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            regressionSum += (meanY - estimates[row]) * (meanY - estimates[row]);
        }

        // Each trailing zero coefficient gives back one degree of freedom. With 10 rows, 3 columns
        // and one trailing zero this is 10 - 3 - 1 + 1 = 7.
        double degreesOfFreedom = rowCount - columnCount - 1 + zeroCount;
        double residualVariance = residualSum / degreesOfFreedom;
        double standardError = Math.Sqrt(residualVariance);
        result[2][1] = standardError;

        // Design matrix with a leading column of ones for the intercept, so X'X below includes it
        // and its inverse has one more row than there are slopes.
        double[][] design = new double[knownX.Length][];
        for (int row = 0; row < knownX.Length; row++)
        {
            design[row] = new double[knownX[row].Length + 1];
            for (int column = 0; column < knownX[row].Length + 1; column++)
            {
                if (column != 0)
                {
                    design[row][column] = knownX[row][column - 1];
                }
                else
                {
                    design[row][column] = 1d;
                }
            }
        }

        double[][] transposed = TransposeMatrix(design);
        double[][] product = MultiplyMatrices(transposed, design);
        // Diagonal entries of the inverse of X'X, times the residual variance, are the coefficient
        // variances, and their square roots are the standard errors. InvertMatrix can return null,
        // and then row 1 stays unfilled.
        double[][] inverse = InvertMatrix(product);
        for (int row = 0; inverse != null && row < inverse.Length; row++)
        {
            for (int column = 0; column < inverse[row].Length; column++)
            {
                if (row == column)
                {
                    double coefficientError = inverse[row][column] * residualVariance;
                    coefficientError = Math.Sqrt(coefficientError);
                    // Inverse row 0 belongs to the intercept and goes to the last cell; inverse
                    // row k belongs to coefficients[k - 1] and goes to cell columnCount - k, the
                    // same cell as its slope in row 0.
                    result[1][inverse.Length - row - 1] = coefficientError;
                }
            }
        }

        // The regression mean square counts only columns not dropped as trailing zeros, 3 - 1 = 2
        // with the numbers above.
        double fStatistic = regressionSum / (columnCount - zeroCount) / residualVariance;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // R² is the share of total variation carried by the fitted values: regressionSum over
        // regressionSum plus residualSum.
        double rSquared = regressionSum / (regressionSum + residualSum);
        result[2][0] = rSquared;
        return result;
    }

    /// <summary>
    /// Builds the same five-row table for a fit through the origin: the normal equations use raw
    /// sums of products with no mean removed, and the intercept cell is set to 0. Unlike
    /// BuildRegressionTable it has no branch for all-zero coefficients and no zero-coefficient
    /// adjustment.
    /// </summary>
    internal static object[][] BuildCenteredRegressionTable(double[] knownY, double[][] knownX)
    {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0d;
        double regressionSum = 0d;
        double meanY = 0d;
        for (int i = 0; i < 5; i++)
        {
            result[i] = new object[columnCount + 1];
        }

        for (int row = 0; row < rowCount; row++)
        {
            meanY += knownY[row];
        }
        meanY /= rowCount;

        // X'X of the raw data; with no ones column and no centering, the model has no constant
        // term.
        double[][] crossMatrix = new double[columnCount][];
        for (int x = 0; x < columnCount; x++)
        {
            crossMatrix[x] = new double[columnCount];
            for (int y = 0; y < columnCount; y++)
            {
                double sum = 0d;
                for (int row = 0; row < rowCount; row++)
                {
                    sum += knownX[row][y] * knownX[row][x];
                }
                crossMatrix[x][y] = sum;
            }
        }

        double[] crossProducts = new double[columnCount];
        for (int column = 0; column < columnCount; column++)
        {
            crossProducts[column] = 0d;
            for (int row = 0; row < rowCount; row++)
            {
                crossProducts[column] += knownY[row] * knownX[row][column];
            }
        }

        double[][] system = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            system[row] = new double[columnCount + 1];
            for (int column = 0; column < columnCount; column++)
            {
                system[row][column] = crossMatrix[row][column];
            }
            system[row][columnCount] = crossProducts[row];
        }

        double[] coefficients = SolveLinearSystem(system);
        double intercept = 0d;
        for (int column = 0; column < columnCount; column++)
        {
            result[0][column] = coefficients[columnCount - column - 1];
        }
        result[0][columnCount] = intercept;

        double[] estimates = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            estimates[row] = 0d;
            for (int column = 0; column < columnCount; column++)
            {
                double coefficient = (double)result[0][columnCount - column - 1];
                estimates[row] += coefficient * knownX[row][column];
            }
            estimates[row] += (double)result[0][columnCount];
        }

        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            // Without an intercept the regression sum of squares is taken around zero, as the sum
            // of squared fitted values, rather than around meanY.
            regressionSum += estimates[row] * estimates[row];
        }

        // The degrees of freedom here get no adjustment for zero coefficients. With 10 rows and 3
        // columns this gives 7.
        double degreesOfFreedom = rowCount - columnCount;
        double residualVariance = residualSum / degreesOfFreedom;
        double standardError = Math.Sqrt(residualVariance);
        result[2][1] = standardError;

        // The design matrix is knownX itself, so the inverse has exactly columnCount rows and row
        // k maps to cell columnCount - 1 - k, beside slope k in row 0; the intercept's error cell
        // stays null.
        double[][] design = knownX;

        double[][] transposed = TransposeMatrix(design);
        double[][] product = MultiplyMatrices(transposed, design);
        double[][] inverse = InvertMatrix(product);
        for (int row = 0; inverse != null && row < inverse.Length; row++)
        {
            for (int column = 0; column < inverse[row].Length; column++)
            {
                if (row == column)
                {
                    double coefficientError = inverse[row][column] * residualVariance;
                    coefficientError = Math.Sqrt(coefficientError);
                    result[1][inverse.Length - row - 1] = coefficientError;
                }
            }
        }

        // The F statistic divides by the full column count, since no columns are treated as
        // dropped here.
        double fStatistic = regressionSum / columnCount / residualVariance;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        double rSquared = regressionSum / (regressionSum + residualSum);
        result[2][0] = rSquared;
        return result;
    }

    /// <summary>
    /// Fits y = slope * x + intercept for one predictor and returns {slope, intercept}; with
    /// withIntercept false the line goes through the origin and the intercept is 0.
    /// </summary>
    public static double[] FitSimpleRegression(double[] knownY, double[] knownX, bool withIntercept)
    {
        double[] result = new double[2];
        double sumXY = 0d;
        double sumXX = 0d;
        if (withIntercept)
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
            // Slope is (Σxy − n·x̄·ȳ) / (Σx² − n·x̄²). For x = 1, 2, 3 and y = 2, 4, 6 that is (28
            // − 24) / (14 − 12) = 2, and the intercept is 4 − 2·2 = 0. If all x values are equal
            // the denominator is 0.
            result[0] = (sumXY - knownX.Length * meanX * meanY) / (sumXX - knownX.Length * meanX * meanX);
            result[1] = meanY - result[0] * meanX;
            return result;
        }

        for (int i = 0; i < knownY.Length; i++)
        {
            sumXY += knownY[i] * knownX[i];
            sumXX += knownX[i] * knownX[i];
        }
        // Through-origin slope is Σxy / Σx²; the same data gives 28 / 14 = 2.
        result[0] = sumXY / sumXX;
        result[1] = 0d;
        return result;
    }

    /// <summary>
    /// Solves an n by n+1 augmented system by Gaussian elimination with partial pivoting and back
    /// substitution, overwriting the array passed in. A near-zero pivot yields 0 for that unknown
    /// instead of a division, which is how redundant columns come back as zero coefficients.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] augmented)
    {
        if (augmented == null)
        {
            return null;
        }

        int rowCount = augmented.Length;
        int columnCount = augmented[0].Length;
        double[] solution = new double[rowCount];

        // For each column the row with the largest absolute entry at or below the diagonal is
        // swapped up, then that column is cleared in the rows below.
        for (int pivotRow = 0; pivotRow < rowCount; pivotRow++)
        {
            int maxRow = pivotRow;
            double pivot = augmented[pivotRow][pivotRow];
            for (int row = pivotRow + 1; row < rowCount; row++)
            {
                if (Math.Abs(pivot) < Math.Abs(augmented[row][pivotRow]))
                {
                    pivot = augmented[row][pivotRow];
                    maxRow = row;
                }
            }

            if (pivotRow != maxRow)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    double swap = augmented[pivotRow][column];
                    augmented[pivotRow][column] = augmented[maxRow][column];
                    augmented[maxRow][column] = swap;
                }
            }

            // Rows already zero in the pivot column are skipped. If the whole column is zero,
            // pivot is 0 and every row below is skipped, so the division below never meets a zero
            // pivot.
            for (int row = pivotRow + 1; row < rowCount; row++)
            {
                if (augmented[row][pivotRow] == 0d)
                {
                    continue;
                }
                double factor = -(augmented[row][pivotRow] / pivot);
                for (int column = pivotRow; column < columnCount; column++)
                {
                    augmented[row][column] = augmented[row][column] + augmented[pivotRow][column] * factor;
                    // Entries under 5e-14 in magnitude are snapped to exactly 0 so rounding
                    // residue is not taken as a usable pivot in back substitution.
                    if (Math.Abs(augmented[row][column]) < 5e-14)
                    {
                        augmented[row][column] = 0d;
                    }
                }
            }
        }

        // Back substitution from the last row up. Example: [[2,1,5],[4,3,11]] is swapped to put 4
        // first, factor −0.5 leaves [0, −0.5, −0.5], so the last unknown is 1 and the first is (11
        // − 3·1) / 4 = 2.
        for (int row = rowCount - 1; row >= 0; row--)
        {
            if (row == rowCount - 1)
            {
                if (Math.Abs(augmented[row][row]) < 5e-14)
                {
                    solution[row] = 0d;
                }
                else
                {
                    solution[row] = augmented[row][columnCount - 1] / augmented[row][row];
                }
            }
            else if (Math.Abs(augmented[row][row]) < 5e-14)
            {
                // A near-zero pivot sets this unknown to 0, and the rows above solve with that 0
                // in place.
                solution[row] = 0d;
            }
            else
            {
                double sum = 0d;
                for (int column = row + 1; column < columnCount - 1; column++)
                {
                    sum += augmented[row][column] * solution[column];
                }
                solution[row] = (augmented[row][columnCount - 1] - sum) / augmented[row][row];
            }
        }
        return solution;
    }

    /// <summary>
    /// Inverts a square matrix by Gauss-Jordan elimination on [matrix | identity] in a separate
    /// working copy, and returns null when an exact zero pivot is met. Rows whose final diagonal is
    /// below 5e-14 become all-zero rows in the result rather than causing a failure.
    /// </summary>
    internal static double[][] InvertMatrix(double[][] matrix)
    {
        double[][] work = new double[matrix.Length][];
        for (int row = 0; row < work.Length; row++)
        {
            // Each working row is twice as wide: the left half copies the matrix and the right
            // half starts as the identity, through the single 1 at column row + n.
            work[row] = new double[matrix[0].Length + matrix[0].Length];
            for (int column = 0; column < work[row].Length; column++)
            {
                if (column < matrix[0].Length)
                {
                    work[row][column] = matrix[row][column];
                }
                else if (column == row + matrix[0].Length)
                {
                    work[row][column] = 1d;
                }
            }
        }

        int rowCount = work.Length;
        int columnCount = work[0].Length;

        // Forward pass with partial pivoting; step is one-based, so step - 1 is the pivot column.
        // The zero-pivot check sits inside the row loop, so it runs only while rows remain below,
        // and the last pivot is not checked here.
        for (int step = 1; step <= work.Length; step++)
        {
            double maxValue = Math.Abs(work[step - 1][step - 1]);
            int maxRow = step - 1;
            for (int row = step - 1; row < rowCount; row++)
            {
                if (Math.Abs(work[row][step - 1]) > maxValue)
                {
                    maxValue = Math.Abs(work[row][step - 1]);
                    maxRow = row;
                }
            }

            if (maxRow != step - 1)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    double swap = work[step - 1][column];
                    work[step - 1][column] = work[maxRow][column];
                    work[maxRow][column] = swap;
                }
            }

            for (int row = step; row < rowCount; row++)
            {
                if (work[step - 1][step - 1] == 0d)
                {
                    return null;
                }
                double factor = work[row][step - 1] / work[step - 1][step - 1];
                for (int column = 0; column < columnCount; column++)
                {
                    work[row][column] -= factor * work[step - 1][column];
                }
            }
        }

        // Backward pass clears the entries above each diagonal, from column n - 1 toward column 1,
        // updating every row from step up to row 0.
        for (int step = work.Length - 2; step >= 0; step--)
        {
            for (int row = step; row >= 0; row--)
            {
                if (work[step + 1][step + 1] == 0d)
                {
                    return null;
                }
                double factor = work[row][step + 1] / work[step + 1][step + 1];
                // A pivot that is nonzero but below 5e-14 skips elimination for this row instead
                // of scaling by a huge factor.
                if (Math.Abs(work[step + 1][step + 1]) < 5e-14)
                {
                    factor = 0d;
                }
                for (int column = 0; column < columnCount; column++)
                {
                    work[row][column] -= factor * work[step + 1][column];
                }
            }
        }

        // Each row is scaled so its diagonal becomes 1, turning the right half into the inverse; a
        // near-zero diagonal zeroes the whole row instead.
        for (int row = 0; row < rowCount; row++)
        {
            double diagonal = work[row][row];
            if (Math.Abs(diagonal) < 5e-14)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    work[row][column] = 0d;
                }
            }
            else
            {
                for (int column = 0; column < columnCount; column++)
                {
                    work[row][column] /= diagonal;
                }
            }
        }

        // Copies out the right half of the working rows, which now holds the inverse.
        double[][] inverse = new double[matrix.Length][];
        for (int row = 0; row < rowCount; row++)
        {
            inverse[row] = new double[rowCount];
            for (int column = 0; column < rowCount; column++)
            {
                inverse[row][column] = work[row][column + rowCount];
            }
        }
        return inverse;
    }

    /// <summary>
    /// Returns a new array with rows and columns swapped; the width comes from row 0, so every row
    /// needs at least that many entries. A null input returns null.
    /// </summary>
    internal static double[][] TransposeMatrix(double[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }

        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        double[][] transposed = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            transposed[row] = new double[rowCount];
        }
        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 0; row < rowCount; row++)
            {
                transposed[column][row] = matrix[row][column];
            }
        }
        return transposed;
    }

    /// <summary>
    /// The same transpose for object cells; references are copied, so the result shares its element
    /// objects with the input.
    /// </summary>
    internal static object[][] TransposeObjectMatrix(object[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }

        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        object[][] transposed = new object[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            transposed[row] = new object[rowCount];
        }
        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 0; row < rowCount; row++)
            {
                transposed[column][row] = matrix[row][column];
            }
        }
        return transposed;
    }

    /// <summary>
    /// Matrix product of left rows by right columns; the inner size comes from left[0], so right
    /// needs at least that many rows. Either argument null returns null.
    /// </summary>
    internal static double[][] MultiplyMatrices(double[][] left, double[][] right)
    {
        if (left == null)
        {
            return null;
        }
        if (right == null)
        {
            return null;
        }

        int rowCount = left.Length;
        int innerCount = left[0].Length;
        int columnCount = right[0].Length;
        double[][] product = new double[rowCount][];
        for (int row = 0; row < rowCount; row++)
        {
            product[row] = new double[columnCount];
        }
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                product[row][column] = 0d;
                for (int inner = 0; inner < innerCount; inner++)
                {
                    product[row][column] += left[row][inner] * right[inner][column];
                }
            }
        }
        return product;
    }

    /// <summary>
    /// Multiplies matching cells across all given matrices and sums the products over every cell,
    /// taking the shape from the first matrix. For [1, 2] and [3, 4] the result is 1·3 + 2·4 = 11.
    /// </summary>
    internal static double SumOfProducts(params double[][][] matrices)
    {
        double total = 0d;
        int rowCount = matrices[0].Length;
        int columnCount = matrices[0][0].Length;
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                double product = 1d;
                for (int index = 0; index < matrices.Length; index++)
                {
                    product *= matrices[index][row][column];
                }
                total += product;
            }
        }
        return total;
    }

    /// <summary>
    /// Builds a symmetric correlation matrix between the columns of data, with each row an
    /// observation. The diagonal is set to 1 directly, and each off-diagonal cell comes from
    /// PearsonCorrelation2 on the transposed columns, computed once for each order of the pair.
    /// </summary>
    internal static double[][] ComputeCorrelationMatrix(double[][] data)
    {
        int columnCount = data[0].Length;
        double[][] correlations = new double[columnCount][];
        double[][] columns = TransposeMatrix(data);
        for (int row = 0; row < columnCount; row++)
        {
            correlations[row] = new double[columnCount];
            correlations[row][row] = 1d;
            for (int column = 0; column < columnCount; column++)
            {
                if (column != row)
                {
                    correlations[row][column] = PearsonCorrelation2(columns[row], columns[column]);
                }
            }
        }
        return correlations;
    }

    /// <summary>
    /// Population Pearson correlation of two ArrayLists of boxed doubles; each item is unboxed as
    /// double, so an item of another type throws InvalidCastException. When either list has zero
    /// spread it returns bkm.ᜀ instead of a number.
    /// </summary>
    internal static object PearsonCorrelation(ArrayList first, ArrayList second)
    {
        double correlation = 0d;
        double meanFirst = 0d;
        double meanSecond = 0d;
        for (int index = 0; index < first.Count; index++)
        {
            meanFirst += (double)first[index];
        }
        meanFirst /= first.Count;
        for (int index = 0; index < second.Count; index++)
        {
            meanSecond += (double)second[index];
        }
        meanSecond /= second.Count;

        double covariance = 0d;
        double varianceFirst = 0d;
        double varianceSecond = 0d;
        for (int index = 0; index < first.Count; index++)
        {
            covariance += ((double)first[index] - meanFirst) * ((double)second[index] - meanSecond);
            varianceFirst += ((double)first[index] - meanFirst) * ((double)first[index] - meanFirst);
            varianceSecond += ((double)second[index] - meanSecond) * ((double)second[index] - meanSecond);
        }

        if (varianceFirst == 0d || varianceSecond == 0d)
        {
            return bkm.ᜀ;
        }

        // Dividing the covariance and both variances by the same count cancels out in the ratio;
        // all three use first.Count.
        covariance /= first.Count;
        varianceFirst /= first.Count;
        varianceSecond /= first.Count;
        varianceFirst = Math.Sqrt(varianceFirst);
        varianceSecond = Math.Sqrt(varianceSecond);
        correlation = covariance / varianceFirst / varianceSecond;
        return correlation;
    }

    /// <summary>
    /// The same mean-centered correlation on plain arrays. With no zero-spread check, a constant
    /// input gives 0 / 0, which is NaN in double arithmetic.
    /// </summary>
    internal static double PearsonCorrelation2(double[] first, double[] second)
    {
        double correlation = 0d;
        double meanFirst = 0d;
        double meanSecond = 0d;
        for (int index = 0; index < first.Length; index++)
        {
            meanFirst += first[index];
        }
        meanFirst /= first.Length;
        for (int index = 0; index < second.Length; index++)
        {
            meanSecond += second[index];
        }
        meanSecond /= second.Length;

        double covariance = 0d;
        double varianceFirst = 0d;
        double varianceSecond = 0d;
        for (int index = 0; index < first.Length; index++)
        {
            covariance += (first[index] - meanFirst) * (second[index] - meanSecond);
            varianceFirst += (first[index] - meanFirst) * (first[index] - meanFirst);
            varianceSecond += (second[index] - meanSecond) * (second[index] - meanSecond);
        }

        covariance /= first.Length;
        varianceFirst /= first.Length;
        varianceSecond /= first.Length;
        varianceFirst = Math.Sqrt(varianceFirst);
        varianceSecond = Math.Sqrt(varianceSecond);
        correlation = covariance / varianceFirst / varianceSecond;
        return correlation;
    }

    /// <summary>
    /// Single-pass form of the correlation from running sums. For [1, 2, 3] and [2, 4, 6] the
    /// numerator is 3·28 − 6·12 = 12 and the denominator √((3·14 − 36)(3·56 − 144)) = √(6·24) = 12,
    /// so the result is 1. A zero denominator returns bkm.ᜀ.
    /// </summary>
    internal static object PearsonCorrelation(double[] first, double[] second)
    {
        int count = first.Length;
        double sumFirst = 0d;
        double sumSecond = 0d;
        double sumProducts = 0d;
        double sumSquaresFirst = 0d;
        double sumSquaresSecond = 0d;
        for (int index = 0; index < count; index++)
        {
            sumFirst += first[index];
            sumSecond += second[index];
            sumProducts += first[index] * second[index];
            sumSquaresFirst += first[index] * first[index];
            sumSquaresSecond += second[index] * second[index];
        }

        double denominator = Math.Sqrt((count * sumSquaresFirst - sumFirst * sumFirst) * (count * sumSquaresSecond - sumSecond * sumSecond));
        if (denominator != 0d)
        {
            return (count * sumProducts - sumFirst * sumSecond) / denominator;
        }
        return bkm.ᜀ;
    }

    /// <summary>
    /// Reduces the matrix to upper triangular form in place, overwriting the caller's array, then
    /// returns the product of the diagonal.
    /// </summary>
    internal static double Determinant(double[][] matrix)
    {
        double determinant = 1d;
        double factor = 0d;
        int size = matrix[0].Length;
        // The loop stops before the last column because the last row has nothing below it to
        // clear.
        for (int pivot = 0; pivot < matrix[0].Length - 1; pivot++)
        {
            // A zero pivot is repaired by subtracting the first lower row with a nonzero entry in
            // that column; adding a multiple of one row to another leaves the determinant
            // unchanged, unlike a swap, which flips its sign. With no such row the column below is
            // all zero and the determinant is 0.
            if (matrix[pivot][pivot] == 0d)
            {
                int swapRow = -1;
                for (int row = pivot + 1; row < size; row++)
                {
                    if (matrix[row][pivot] != 0d)
                    {
                        swapRow = row;
                        break;
                    }
                }
                if (swapRow == -1)
                {
                    return 0d;
                }
                for (int column = pivot; column < matrix[0].Length; column++)
                {
                    matrix[pivot][column] = matrix[pivot][column] - matrix[swapRow][column];
                }
            }

            // Clears the column below the pivot. Example: [[0, 1], [2, 3]] first becomes [[−2,
            // −2], [2, 3]], then factor −1 turns row 1 into [0, 1], so the result is −2·1 = −2.
            for (int row = pivot + 1; row < matrix.Length; row++)
            {
                factor = matrix[row][pivot] / matrix[pivot][pivot];
                matrix[row][pivot] = 0d;
                for (int column = pivot + 1; column < matrix[0].Length; column++)
                {
                    matrix[row][column] = matrix[row][column] - factor * matrix[pivot][column];
                }
            }
        }

        for (int index = 0; index < matrix.Length; index++)
        {
            determinant *= matrix[index][index];
        }
        return determinant;
    }
}
