/// <summary>
/// Provides least-squares regression, correlation, matrix inversion and a determinant over jagged
/// double arrays. The two multi-predictor fits build normal equations and solve them with
/// SolveLinearSystem. They then form a design matrix and pass it through Transpose,
/// MultiplyMatrices and InvertMatrix, taking coefficient standard errors from the diagonal of the
/// inverse. Both fits return five rows of objects with one more cell than there are predictors, and
/// FitLinearModel can place a RoleCode value among the doubles. SolveLinearSystem and Determinant
/// change the arrays they are given, while InvertMatrix works on a copy; SolveLinearSystem and
/// InvertMatrix treat magnitudes below 5e-14 as zero.
/// </summary>
internal class MatrixStatistics
{
    /// <summary>
    /// Fits values against the predictor columns with an intercept; predictors is indexed
    /// [row][column] and needs one row per value. Row 0 of the result holds coefficients in reverse
    /// column order with the intercept last, and row 1 holds their standard errors in the same
    /// order. Row 2 holds R squared and the standard error of the estimate, row 3 the F statistic
    /// and residual degrees of freedom, and row 4 the regression and residual sums of squares.
    /// </summary>
    internal static object[][] FitLinearModel(double[] values, double[][] predictors)
    {
        object[][] result = new object[5][];
        int rowCount = values.Length;
        int columnCount = predictors[0].Length;
        double residualSum = 0;
        double regressionSum = 0;
        double mean = 0;
        int index = 0;
        // Every cell starts null; cells past index 1 in rows 2 to 4 are never written and stay
        // null.
        while (index < 5)
        {
            result[index] = new object[columnCount + 1];
            index++;
        }
        // Column means are subtracted below so the system is solved on centered data, which leaves
        // the intercept out of the equations; it is recovered afterwards from the means.
        double[] columnMeans = new double[columnCount];
        for (int column = 0; column < columnCount; column++)
        {
            double sum = 0;
            for (int row = 0; row < rowCount; row++)
            {
                sum += predictors[row][column];
            }
            columnMeans[column] = sum / rowCount;
        }
        for (int row = 0; row < rowCount; row++)
        {
            mean += values[row];
        }
        mean /= rowCount;
        // crossProducts is the centered X'X matrix, built from sums of products of deviations, and
        // is symmetric.
        double[][] crossProducts = new double[columnCount][];
        for (int first = 0; first < columnCount; first++)
        {
            crossProducts[first] = new double[columnCount];
            for (int second = 0; second < columnCount; second++)
            {
                double sum = 0;
                for (int row = 0; row < rowCount; row++)
                {
                    sum += (predictors[row][first] - columnMeans[first]) * (predictors[row][second] - columnMeans[second]);
                }
                crossProducts[first][second] = sum;
            }
        }
        // targetProducts is the centered X'y vector, pairing each column's deviations with the
        // deviations of values from their mean.
        double[] targetProducts = new double[columnCount];
        for (int column = 0; column < columnCount; column++)
        {
            targetProducts[column] = 0;
            for (int row = 0; row < rowCount; row++)
            {
                targetProducts[column] += (predictors[row][column] - columnMeans[column]) * (values[row] - mean);
            }
        }
        // The augmented matrix [X'X | X'y] is a fresh copy, so SolveLinearSystem can reduce it in
        // place without touching crossProducts.
        double[][] equations = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            equations[row] = new double[columnCount + 1];
            for (int column = 0; column < columnCount; column++)
            {
                equations[row][column] = crossProducts[row][column];
            }
            equations[row][columnCount] = targetProducts[row];
        }
        // SolveLinearSystem returns 0 for an unknown whose pivot fell below 5e-14, so collinear
        // columns show up as exact zeros.
        double[] coefficients = SolveLinearSystem(equations);
        // Counts zero coefficients from the end only, stopping at the first nonzero: for {1.5, 0,
        // 0} zeroCount is 2, for {0, 2, 0} it is 1. Each counted zero gives back one degree of
        // freedom below.
        int zeroCount = 0;
        int position = coefficients.Length - 1;
        while (position >= 0)
        {
            if (coefficients[position] != 0)
            {
                break;
            }
            zeroCount++;
            position--;
        }
        // The intercept is the mean of values minus the sum of coefficient times column mean; with
        // mean 5, one coefficient 2 and column mean 2, it is 1.
        double intercept = mean;
        for (int column = 0; column < columnMeans.Length; column++)
        {
            intercept -= coefficients[column] * columnMeans[column];
        }
        // The reversal puts the last predictor's coefficient first, so result[0][0] belongs to
        // predictor column columnCount - 1.
        for (int column = 0; column < columnCount; column++)
        {
            result[0][column] = coefficients[columnCount - column - 1];
        }
        result[0][columnCount] = intercept;
        // When every coefficient is zero the method returns early with fixed statistics. Slope
        // standard errors are 0.0, R squared is 1.0 and the standard error is 0.0. The value 5
        // cast to RoleCode sits where F would go, the degrees of freedom are n - k, and both sums
        // of squares are 0.0. The intercept's standard error cell stays null.
        if (zeroCount == coefficients.Length)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result[1][column] = 0.0;
            }
            result[2][0] = 1.0;
            result[2][1] = 0.0;
            result[3][0] = (RoleCode)5;
            result[3][1] = (double)(rowCount - columnCount);
            result[4][0] = 0.0;
            result[4][1] = 0.0;
            return result;
        }
        // Predictions read result[0][columnCount - column - 1] to undo the reversal, then unbox
        // and add the stored intercept.
        double[] fitted = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            fitted[row] = 0;
            for (int column = 0; column < columnCount; column++)
            {
                double coefficient = (double)result[0][columnCount - column - 1];
                fitted[row] += coefficient * predictors[row][column];
            }
            fitted[row] += (double)result[0][columnCount];
        }
        // regressionSum measures fitted values around the mean of values, so with an intercept the
        // two sums together make the total sum of squares.
        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (values[row] - fitted[row]) * (values[row] - fitted[row]);
            regressionSum += (mean - fitted[row]) * (mean - fitted[row]);
        }
        // Degrees of freedom are n - k - 1 plus zeroCount; 10 rows, 3 predictors and one trailing
        // zero coefficient give 10 - 3 - 1 + 1 = 7.
        double degreesOfFreedom = rowCount - columnCount - 1 + zeroCount;
        double meanSquareError = residualSum / degreesOfFreedom;
        double standardError = System.Math.Sqrt(meanSquareError);
        result[2][1] = standardError;
        // The design matrix prepends a column of ones, so X'X here is (k+1) by (k+1) and row 0 of
        // its inverse belongs to the intercept.
        double[][] design = new double[predictors.Length][];
        for (int row = 0; row < predictors.Length; row++)
        {
            design[row] = new double[predictors[row].Length + 1];
            for (int column = 0; column < predictors[row].Length + 1; column++)
            {
                if (column != 0)
                {
                    design[row][column] = predictors[row][column - 1];
                }
                else
                {
                    design[row][column] = 1;
                }
            }
        }
        double[][] transposed = Transpose(design);
        double[][] product = MultiplyMatrices(transposed, design);
        // If InvertMatrix returns null, the empty fallback skips the loop below and row 1 of the
        // result stays null.
        double[][] inverse = InvertMatrix(product) ?? new double[0][];
        // Only diagonal cells are used: each standard error is sqrt(inverse[i][i] * MSE). The
        // index inverse.Length - row - 1 sends the intercept to the last cell and predictor column
        // j to cell k-1-j, matching row 0; with k = 2, inverse rows 0, 1, 2 land in cells 2, 1, 0.
        for (int row = 0; row < inverse.Length; row++)
        {
            for (int column = 0; column < inverse[row].Length; column++)
            {
                if (row != column)
                {
                    continue;
                }
                double error = inverse[row][column] * meanSquareError;
                error = System.Math.Sqrt(error);
                result[1][inverse.Length - row - 1] = error;
            }
        }
        // The regression mean square uses only k - zeroCount numerator degrees of freedom before
        // being divided by the MSE.
        double fStatistic = regressionSum / (columnCount - zeroCount) / meanSquareError;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // R squared is the regression share of the two sums of squares.
        double determination = regressionSum / (regressionSum + residualSum);
        result[2][0] = determination;
        return result;
    }

    /// <summary>
    /// Uses the same five-row layout as FitLinearModel but fits through the origin: X'X and X'y are
    /// uncentered, the intercept cell is fixed at 0.0, and there is no zero-coefficient handling or
    /// early return.
    /// </summary>
    internal static object[][] FitLinearModelAlternate(double[] values, double[][] predictors)
    {
        object[][] result = new object[5][];
        int rowCount = values.Length;
        int columnCount = predictors[0].Length;
        double residualSum = 0;
        double regressionSum = 0;
        double mean = 0;
        int index = 0;
        while (index < 5)
        {
            result[index] = new object[columnCount + 1];
            index++;
        }
        for (int row = 0; row < rowCount; row++)
        {
            mean += values[row];
        }
        mean /= rowCount;
        // Raw sums of products are used, not deviations, because no intercept is fitted.
        double[][] crossProducts = new double[columnCount][];
        for (int first = 0; first < columnCount; first++)
        {
            crossProducts[first] = new double[columnCount];
            for (int second = 0; second < columnCount; second++)
            {
                double sum = 0;
                for (int row = 0; row < rowCount; row++)
                {
                    sum += predictors[row][second] * predictors[row][first];
                }
                crossProducts[first][second] = sum;
            }
        }
        double[] targetProducts = new double[columnCount];
        for (int column = 0; column < columnCount; column++)
        {
            targetProducts[column] = 0;
            for (int row = 0; row < rowCount; row++)
            {
                targetProducts[column] += values[row] * predictors[row][column];
            }
        }
        double[][] equations = new double[columnCount][];
        for (int row = 0; row < columnCount; row++)
        {
            equations[row] = new double[columnCount + 1];
            for (int column = 0; column < columnCount; column++)
            {
                equations[row][column] = crossProducts[row][column];
            }
            equations[row][columnCount] = targetProducts[row];
        }
        // Coefficients go into row 0 in reverse order, as in FitLinearModel.
        double[] coefficients = SolveLinearSystem(equations);
        for (int column = 0; column < columnCount; column++)
        {
            result[0][column] = coefficients[columnCount - column - 1];
        }
        result[0][columnCount] = 0.0;
        double[] fitted = new double[rowCount];
        for (int row = 0; row < rowCount; row++)
        {
            fitted[row] = 0;
            for (int column = 0; column < columnCount; column++)
            {
                double coefficient = (double)result[0][columnCount - column - 1];
                fitted[row] += coefficient * predictors[row][column];
            }
            fitted[row] += (double)result[0][columnCount];
        }
        // Without an intercept the regression sum is the raw sum of squared fitted values, not
        // deviations from a mean.
        for (int row = 0; row < rowCount; row++)
        {
            residualSum += (values[row] - fitted[row]) * (values[row] - fitted[row]);
            regressionSum += fitted[row] * fitted[row];
        }
        // No intercept parameter is estimated, so degrees of freedom are n - k; 10 rows and 3
        // predictors give 7.
        double degreesOfFreedom = rowCount - columnCount;
        double meanSquareError = residualSum / degreesOfFreedom;
        double standardError = System.Math.Sqrt(meanSquareError);
        result[2][1] = standardError;
        // The design has no column of ones, since no intercept is fitted.
        double[][] design = new double[predictors.Length][];
        for (int row = 0; row < predictors.Length; row++)
        {
            design[row] = new double[predictors[row].Length];
            for (int column = 0; column < predictors[row].Length; column++)
            {
                design[row][column] = predictors[row][column];
            }
        }
        double[][] transposed = Transpose(design);
        double[][] product = MultiplyMatrices(transposed, design);
        double[][] inverse = InvertMatrix(product);
        // With no intercept row, inverse row j maps to cell k-1-j, matching the reversed
        // coefficients; with k = 2, rows 0 and 1 land in cells 1 and 0.
        for (int row = 0; row < inverse.Length; row++)
        {
            for (int column = 0; column < inverse[row].Length; column++)
            {
                if (row != column)
                {
                    continue;
                }
                double error = inverse[row][column] * meanSquareError;
                error = System.Math.Sqrt(error);
                result[1][inverse.Length - row - 1] = error;
            }
        }
        // F uses all k predictors as numerator degrees of freedom.
        double fStatistic = regressionSum / columnCount / meanSquareError;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        double determination = regressionSum / (regressionSum + residualSum);
        result[2][0] = determination;
        return result;
    }

    /// <summary>
    /// Returns {slope, intercept} for one predictor; the two arrays are indexed together. Without
    /// an intercept the slope is Σxy/Σx²: x={1,2,3}, y={2,4,6} gives 28/14 = 2. With one it is (Σxy
    /// - n·x̄·ȳ)/(Σx² - n·x̄²): x={1,2,3}, y={3,5,7} gives (34-30)/(14-12) = 2, and the intercept
    /// is 5 - 2·2 = 1.
    /// </summary>
    public static double[] RegressionCoefficients(double[] dependent, double[] independent, bool withIntercept)
    {
        double[] result = new double[2];
        double productSum = 0;
        double squareSum = 0;
        if (!withIntercept)
        {
            int index = 0;
            while (index < dependent.Length)
            {
                productSum += dependent[index] * independent[index];
                squareSum += independent[index] * independent[index];
                index++;
            }
            // If every x is zero, squareSum is zero and the double division yields NaN or infinity
            // instead of throwing.
            result[0] = productSum / squareSum;
            result[1] = 0;
        }
        else
        {
            double dependentSum = 0;
            double independentSum = 0;
            int index = 0;
            while (index < independent.Length)
            {
                squareSum += independent[index] * independent[index];
                productSum += independent[index] * dependent[index];
                dependentSum += dependent[index];
                independentSum += independent[index];
                index++;
            }
            double dependentMean = dependentSum / dependent.Length;
            double independentMean = independentSum / independent.Length;
            // When all x are equal this denominator is zero, and the result is NaN or infinity.
            result[0] = (productSum - independent.Length * independentMean * dependentMean) / (squareSum - independent.Length * independentMean * independentMean);
            result[1] = dependentMean - result[0] * independentMean;
        }
        return result;
    }

    /// <summary>
    /// Solves an n by n+1 augmented system by Gaussian elimination with partial pivoting and back
    /// substitution, rewriting matrix in place; a null input returns null.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        double[] solution = new double[rowCount];
        for (int pivot = 0; pivot < rowCount; pivot++)
        {
            // Moves the row with the largest absolute entry in the pivot column up to limit
            // round-off. largest keeps its sign because it is later used directly as the divisor.
            int largestRow = pivot;
            double largest = matrix[pivot][pivot];
            for (int row = pivot + 1; row < rowCount; row++)
            {
                if (System.Math.Abs(largest) < System.Math.Abs(matrix[row][pivot]))
                {
                    largest = matrix[row][pivot];
                    largestRow = row;
                }
            }
            if (pivot != largestRow)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    double swap = matrix[pivot][column];
                    matrix[pivot][column] = matrix[largestRow][column];
                    matrix[largestRow][column] = swap;
                }
            }
            // Rows already zero in the pivot column are skipped; a zero largest therefore never
            // divides, since it means every lower entry is zero too.
            for (int row = pivot + 1; row < rowCount; row++)
            {
                if (matrix[row][pivot] == 0)
                {
                    continue;
                }
                double factor = -(matrix[row][pivot] / largest);
                for (int column = pivot; column < columnCount; column++)
                {
                    matrix[row][column] = matrix[row][column] + matrix[pivot][column] * factor;
                    // Results below 5e-14 in magnitude are flushed to exact zero, so round-off
                    // does not leave tiny nonzero pivots.
                    if (System.Math.Abs(matrix[row][column]) < 5e-14)
                    {
                        matrix[row][column] = 0;
                    }
                }
            }
        }
        // A diagonal below 5e-14 sets that unknown to 0 instead of dividing. Example:
        // [[2,1,5],[4,3,11]] swaps to [[4,3,11],[2,1,5]] and reduces row 1 to [0,-0.5,-0.5],
        // giving x1 = 1 and x0 = (11 - 3)/4 = 2.
        for (int row = rowCount - 1; row >= 0; row--)
        {
            if (System.Math.Abs(matrix[row][row]) < 5e-14)
            {
                solution[row] = 0;
                continue;
            }
            // For the last row the general sum would be empty, so this branch gives the same value
            // directly.
            if (row == rowCount - 1)
            {
                solution[row] = matrix[row][columnCount - 1] / matrix[row][row];
                continue;
            }
            double sum = 0;
            for (int column = row + 1; column < columnCount - 1; column++)
            {
                sum += matrix[row][column] * solution[column];
            }
            solution[row] = (matrix[row][columnCount - 1] - sum) / matrix[row][row];
        }
        return solution;
    }

    /// <summary>
    /// Inverts a square matrix by Gauss-Jordan elimination on [A | I], leaving matrix unchanged. It
    /// returns null when a tested pivot is exactly zero, while rows whose final pivot is below
    /// 5e-14 become zero rows. Example: [[2,0],[0,4]] gives [[0.5,0],[0,0.25]].
    /// </summary>
    internal static double[][] InvertMatrix(double[][] matrix)
    {
        // Each work row is twice as wide as the input: the left half copies it, and the right half
        // starts as the identity with a 1 at column row + width.
        double[][] work = new double[matrix.Length][];
        for (int row = 0; row < work.Length; row++)
        {
            work[row] = new double[matrix[0].Length + matrix[0].Length];
            for (int column = 0; column < work[row].Length; column++)
            {
                if (column < matrix[0].Length)
                {
                    work[row][column] = matrix[row][column];
                }
                else if (column == row + matrix[0].Length)
                {
                    work[row][column] = 1;
                }
            }
        }
        int rowCount = work.Length;
        int columnCount = work[0].Length;
        // The forward pass clears entries below each pivot across the full width, so the identity
        // half records the same row operations.
        for (int pivot = 0; pivot < rowCount; pivot++)
        {
            double largest = System.Math.Abs(work[pivot][pivot]);
            int largestRow = pivot;
            for (int row = pivot; row < rowCount; row++)
            {
                if (System.Math.Abs(work[row][pivot]) > largest)
                {
                    largest = System.Math.Abs(work[row][pivot]);
                    largestRow = row;
                }
            }
            if (largestRow != pivot)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    double swap = work[pivot][column];
                    work[pivot][column] = work[largestRow][column];
                    work[largestRow][column] = swap;
                }
            }
            for (int row = pivot + 1; row < rowCount; row++)
            {
                // This test runs only when rows remain below the pivot, so with more than one row
                // the last pivot is checked in the backward pass instead.
                if (work[pivot][pivot] == 0)
                {
                    return null;
                }
                double factor = work[row][pivot] / work[pivot][pivot];
                for (int column = 0; column < columnCount; column++)
                {
                    work[row][column] -= factor * work[pivot][column];
                }
            }
        }
        // The backward pass clears entries above each pivot; a pivot below 5e-14 gives a zero
        // factor instead of a huge one.
        for (int pivot = rowCount - 1; pivot >= 1; pivot--)
        {
            for (int row = pivot - 1; row >= 0; row--)
            {
                if (work[pivot][pivot] == 0)
                {
                    return null;
                }
                double factor = work[row][pivot] / work[pivot][pivot];
                if (System.Math.Abs(work[pivot][pivot]) < 5e-14)
                {
                    factor = 0;
                }
                for (int column = 0; column < columnCount; column++)
                {
                    work[row][column] -= factor * work[pivot][column];
                }
            }
        }
        // Dividing each row by its diagonal makes the left half the identity and the right half
        // the inverse; rows with a diagonal below 5e-14 are zeroed entirely.
        for (int row = 0; row < rowCount; row++)
        {
            double diagonal = work[row][row];
            if (System.Math.Abs(diagonal) < 5e-14)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    work[row][column] = 0;
                }
                continue;
            }
            for (int column = 0; column < columnCount; column++)
            {
                work[row][column] /= diagonal;
            }
        }
        // The right half starts at offset rowCount, which assumes the input is square.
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
    /// Swaps rows and columns; every row is assumed as long as row 0, and a null input returns
    /// null.
    /// </summary>
    internal static double[][] Transpose(double[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        double[][] result = new double[columnCount][];
        int index = 0;
        while (index < columnCount)
        {
            result[index] = new double[rowCount];
            index++;
        }
        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 0; row < rowCount; row++)
            {
                result[column][row] = matrix[row][column];
            }
        }
        return result;
    }

    /// <summary>
    /// Transposes object cells the same way Transpose does for doubles.
    /// </summary>
    internal static object[][] TransposeObjects(object[][] matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        object[][] result = new object[columnCount][];
        int index = 0;
        while (index < columnCount)
        {
            result[index] = new object[rowCount];
            index++;
        }
        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 0; row < rowCount; row++)
            {
                result[column][row] = matrix[row][column];
            }
        }
        return result;
    }

    /// <summary>
    /// Gives the rowCount by right[0].Length product; the inner size comes from left's row 0, so
    /// right needs at least that many rows. A null operand returns null.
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
        double[][] result = new double[rowCount][];
        int index = 0;
        while (index < rowCount)
        {
            result[index] = new double[columnCount];
            index++;
        }
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result[row][column] = 0;
                int inner = 0;
                while (inner < innerCount)
                {
                    result[row][column] += left[row][inner] * right[inner][column];
                    inner++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Multiplies matching cells across all given matrices and sums the products, taking the shape
    /// from the first. [[1,2]] and [[3,4]] give 1·3 + 2·4 = 11; a single matrix gives the sum of
    /// its cells.
    /// </summary>
    internal static double SumOfProductTerms(params double[][][] matrices)
    {
        double sum = 0;
        int rowCount = matrices[0].Length;
        int columnCount = matrices[0][0].Length;
        int row = 0;
        while (row < rowCount)
        {
            int column = 0;
            while (column < columnCount)
            {
                double product = 1;
                int index = 0;
                while (index < matrices.Length)
                {
                    product *= matrices[index][row][column];
                    index++;
                }
                sum += product;
                column++;
            }
            row++;
        }
        return sum;
    }

    /// <summary>
    /// Rows of data are observations and columns are variables; one transpose makes each variable a
    /// contiguous array for PearsonCorrelation. The diagonal is set to 1.0, and each off-diagonal
    /// pair is computed twice, once per order.
    /// </summary>
    internal static double[][] ComputeCorrelationMatrix(double[][] data)
    {
        int size = data[0].Length;
        double[][] result = new double[size][];
        double[][] columns = Transpose(data);
        int first = 0;
        while (first < size)
        {
            result[first] = new double[size];
            result[first][first] = 1.0;
            int second = 0;
            while (second < size)
            {
                if (first == second)
                {
                    second++;
                    continue;
                }
                result[first][second] = PearsonCorrelation(columns[first], columns[second]);
                second++;
            }
            first++;
        }
        return result;
    }

    /// <summary>
    /// Gives the Pearson correlation of two lists of boxed doubles; unboxing with (double) throws
    /// for any other element type, including int. It returns default(RoleCode) instead of a number
    /// when either list has zero variance. Loops run over first.Count, so second needs at least
    /// that many items.
    /// </summary>
    internal static object ComputeCorrelationOfLists(System.Collections.ArrayList first, System.Collections.ArrayList second)
    {
        double firstMean = 0;
        double secondMean = 0;
        int index = 0;
        while (index < first.Count)
        {
            firstMean += (double)first[index];
            index++;
        }
        firstMean /= first.Count;
        index = 0;
        while (index < second.Count)
        {
            secondMean += (double)second[index];
            index++;
        }
        secondMean /= second.Count;
        double covariance = 0;
        double firstVariance = 0;
        double secondVariance = 0;
        index = 0;
        while (index < first.Count)
        {
            covariance += ((double)first[index] - firstMean) * ((double)second[index] - secondMean);
            firstVariance += ((double)first[index] - firstMean) * ((double)first[index] - firstMean);
            secondVariance += ((double)second[index] - secondMean) * ((double)second[index] - secondMean);
            index++;
        }
        if (firstVariance == 0)
        {
            return default(RoleCode);
        }
        if (secondVariance == 0)
        {
            return default(RoleCode);
        }
        // Dividing by n gives population moments; the factor cancels in the ratio, so the result
        // does not change.
        covariance /= first.Count;
        firstVariance /= first.Count;
        secondVariance /= first.Count;
        firstVariance = System.Math.Sqrt(firstVariance);
        secondVariance = System.Math.Sqrt(secondVariance);
        double correlation = covariance / firstVariance / secondVariance;
        return correlation;
    }

    /// <summary>
    /// Performs the same computation as ComputeCorrelationOfLists, on arrays, with no zero-variance
    /// guard. A constant input makes a denominator zero, so the result is NaN or infinity.
    /// </summary>
    internal static double PearsonCorrelation(double[] first, double[] second)
    {
        double firstMean = 0;
        double secondMean = 0;
        int index = 0;
        while (index < first.Length)
        {
            firstMean += first[index];
            index++;
        }
        firstMean /= first.Length;
        index = 0;
        while (index < second.Length)
        {
            secondMean += second[index];
            index++;
        }
        secondMean /= second.Length;
        double covariance = 0;
        double firstVariance = 0;
        double secondVariance = 0;
        index = 0;
        while (index < first.Length)
        {
            covariance += (first[index] - firstMean) * (second[index] - secondMean);
            firstVariance += (first[index] - firstMean) * (first[index] - firstMean);
            secondVariance += (second[index] - secondMean) * (second[index] - secondMean);
            index++;
        }
        covariance /= first.Length;
        firstVariance /= first.Length;
        secondVariance /= first.Length;
        firstVariance = System.Math.Sqrt(firstVariance);
        secondVariance = System.Math.Sqrt(secondVariance);
        double correlation = covariance / firstVariance / secondVariance;
        return correlation;
    }

    /// <summary>
    /// Computes the Pearson correlation from raw sums: (nΣxy - ΣxΣy)/sqrt((nΣx² - (Σx)²)(nΣy² -
    /// (Σy)²)). For x={1,2,3}, y={2,4,6} that is (84-72)/sqrt(6·24) = 12/12 = 1. A zero
    /// denominator, when either input is constant, returns default(RoleCode).
    /// </summary>
    internal static object ComputeSlope(double[] first, double[] second)
    {
        int count = first.Length;
        double firstSum = 0;
        double secondSum = 0;
        double productSum = 0;
        double firstSquareSum = 0;
        double secondSquareSum = 0;
        int index = 0;
        while (index < count)
        {
            firstSum += first[index];
            secondSum += second[index];
            productSum += first[index] * second[index];
            firstSquareSum += first[index] * first[index];
            secondSquareSum += second[index] * second[index];
            index++;
        }
        double denominator = System.Math.Sqrt((count * firstSquareSum - firstSum * firstSum) * (count * secondSquareSum - secondSum * secondSum));
        if (denominator == 0)
        {
            return default(RoleCode);
        }
        return (count * productSum - firstSum * secondSum) / denominator;
    }

    /// <summary>
    /// Reduces matrix to upper triangular form without row swaps and multiplies the diagonal; the
    /// input is changed in place and is assumed square.
    /// </summary>
    internal static double Determinant(double[][] matrix)
    {
        double result = 1;
        double factor = 0;
        int size = matrix[0].Length;

        // 把矩阵转换为上三角矩阵
        for (int pivot = 0; pivot < matrix[0].Length - 1; pivot++)
        {
            // A zero pivot is repaired by subtracting a lower row that is nonzero in that column,
            // which leaves the determinant unchanged; if none exists, the determinant is 0.
            // Example: [[0,1],[2,3]] makes row 0 [-2,-2] and then row 1 [0, 3 - (-1)(-2)] = [0,1],
            // giving -2·1 = -2.
            if (matrix[pivot][pivot] == 0)
            {
                int nonZeroRow = -1;
                for (int row = pivot + 1; row < size; row++)
                {
                    if (matrix[row][pivot] != 0)
                    {
                        nonZeroRow = row;
                        break;
                    }
                }
                if (nonZeroRow == -1)
                {
                    return 0;
                }
                for (int column = pivot; column < matrix[0].Length; column++)
                {
                    matrix[pivot][column] = matrix[pivot][column] - matrix[nonZeroRow][column];
                }
            }

            for (int row = pivot + 1; row < matrix.Length; row++)
            {
                factor = matrix[row][pivot] / matrix[pivot][pivot];
                // The eliminated entry is stored as exact zero instead of through the subtraction,
                // so no round-off remains below the diagonal.
                matrix[row][pivot] = 0;
                for (int column = pivot + 1; column < matrix[0].Length; column++)
                {
                    matrix[row][column] = matrix[row][column] - factor * matrix[pivot][column];
                }
            }
        }

        for (int index = 0; index < matrix.Length; index++)
        {
            result = result * matrix[index][index];
        }
        return result;
    }
}
