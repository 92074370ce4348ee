/*
 * Fits linear models by least squares and provides the matrix and correlation routines they use.
 * For a non-degenerate fit, the two multi-column fits build normal equations from the data, pass
 * an augmented matrix to the Gaussian solver, then transpose, multiply and invert the design
 * matrix to get coefficient standard errors. Both return five object rows: coefficients in reverse
 * column order, their standard errors, R² with the standard error of the estimate, the F statistic
 * with degrees of freedom, and the regression and residual sums of squares. The correlation matrix
 * transposes its data and calls the array Pearson routine for each pair. The solver and the
 * determinant routine overwrite the arrays passed to them, and the class keeps no state between
 * calls.
 */
using System;
using System.Collections;

class StatisticsHelpers {
    /// <summary>
    /// Least squares with an intercept: it centres X and y on their means, solves the deviation
    /// cross-product system for the slopes, and recovers the intercept from the means. knownX is
    /// row-major with one row per observation, and knownY needs the same row count. Row 0 holds the
    /// slopes with the last input column first, and the intercept goes in the final slot.
    /// </summary>
    internal static object[][] FitPrincipalComponents(double[] knownY, double[][] knownX) {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0;
        double regressionSum = 0;
        double meanY = 0;
        // Every result row gets columnCount + 1 cells. Rows 2 to 4 fill only the first two, so
        // their other cells stay null.
        for (int i = 0; i < 5; i++) {
            result[i] = new object[columnCount + 1];
        }
        double[] meanX = new double[columnCount];
        for (int col = 0; col < columnCount; col++) {
            double sum = 0;
            for (int row = 0; row < rowCount; row++) {
                sum += knownX[row][col];
            }
            meanX[col] = sum / rowCount;
        }
        for (int row = 0; row < rowCount; row++) {
            meanY += knownY[row];
        }
        meanY /= rowCount;
        // These are sums of products of deviations, not divided by n. The cross-products below are
        // left unscaled too, so the factor cancels and the solved system gives the slopes
        // directly.
        double[][] covariance = new double[columnCount][];
        for (int i = 0; i < columnCount; i++) {
            covariance[i] = new double[columnCount];
            for (int j = 0; j < columnCount; j++) {
                double sum = 0;
                for (int row = 0; row < rowCount; row++) {
                    sum += (knownX[row][i] - meanX[i]) * (knownX[row][j] - meanX[j]);
                }
                covariance[i][j] = sum;
            }
        }
        double[] crossProducts = new double[columnCount];
        for (int i = 0; i < columnCount; i++) {
            crossProducts[i] = 0;
            for (int row = 0; row < rowCount; row++) {
                crossProducts[i] += (knownX[row][i] - meanX[i]) * (knownY[row] - meanY);
            }
        }
        // Builds the augmented matrix [S | s] for the solver as a fresh array, because the solver
        // overwrites its input in place.
        double[][] system = new double[columnCount][];
        for (int i = 0; i < columnCount; i++) {
            system[i] = new double[columnCount + 1];
            for (int j = 0; j < columnCount; j++) {
                system[i][j] = covariance[i][j];
            }
            system[i][columnCount] = crossProducts[i];
        }
        double[] solution = SolveLinearSystem(system);
        // The solver sets a coefficient to zero when its pivot falls under 5e-14, as happens with
        // collinear columns. Only the unbroken run of zeros at the end of the solution is counted,
        // and each one is added back to the degrees of freedom below.
        int zeroCount = 0;
        for (int i = solution.Length - 1; i >= 0; i--) {
            if (solution[i] != 0d) {
                break;
            }
            zeroCount++;
        }
        // Intercept = ȳ − Σ bᵢ·x̄ᵢ. For example, ȳ = 5, x̄ = [2] and b = [1.5] give 5 − 3 = 2.
        double intercept = meanY;
        for (int i = 0; i < meanX.Length; i++) {
            intercept -= solution[i] * meanX[i];
        }
        for (int i = 0; i < columnCount; i++) {
            // Stores the slopes in reverse order: with three columns, solution[2] lands in slot 0
            // and solution[0] in slot 2.
            result[0][i] = solution[columnCount - i - 1];
        }
        result[0][columnCount] = intercept;
        // When every coefficient is zero, a fixed degenerate result is returned: R² is 1, errors
        // and sums are 0, the F slot holds a sentinel, and the degrees of freedom are n − k.
        if (zeroCount == solution.Length) {
            for (int i = 0; i < columnCount; i++) {
                result[1][i] = 0d;
            }
            result[2][0] = 1d;
            result[2][1] = 0d;
            result[3][0] = (SentinelValue)5;
            result[3][1] = (double)(rowCount - columnCount);
            result[4][0] = 0d;
            result[4][1] = 0d;
            return result;
        }
        double[] estimates = new double[rowCount];
        for (int row = 0; row < rowCount; row++) {
            estimates[row] = 0d;
            for (int col = 0; col < columnCount; col++) {
                // Reading index columnCount − col − 1 undoes the reversal, so each input column is
                // paired with its own slope.
                double coefficient = (double)result[0][columnCount - col - 1];
                estimates[row] += coefficient * knownX[row][col];
            }
            estimates[row] += (double)result[0][columnCount];
        }
        for (int row = 0; row < rowCount; row++) {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            regressionSum += (meanY - estimates[row]) * (meanY - estimates[row]);
        }
        // Degrees of freedom are n − k − 1, plus one for each trailing zero coefficient. For
        // example, 10 rows, 3 columns and one dropped coefficient give 7.
        double degreesOfFreedom = rowCount - columnCount - 1 + zeroCount;
        double residualVariance = residualSum / degreesOfFreedom;
        double standardError = Math.Sqrt(residualVariance);
        result[2][1] = standardError;
        // Prepends a column of ones for the intercept, so (XᵀX)⁻¹ is (k+1)×(k+1) with the
        // intercept at index 0.
        double[][] design = new double[knownX.Length][];
        for (int row = 0; row < knownX.Length; row++) {
            design[row] = new double[knownX[row].Length + 1];
            for (int col = 0; col < knownX[row].Length + 1; col++) {
                if (col != 0) {
                    design[row][col] = knownX[row][col - 1];
                } else {
                    design[row][col] = 1d;
                }
            }
        }
        double[][] transposed = TransposeMatrix(design);
        double[][] product = MultiplyMatrices(transposed, design);
        double[][] inverse = InvertMatrix(product);
        // Each diagonal entry of (XᵀX)⁻¹ times the residual variance is a coefficient's variance.
        // Index inverse.Length − i − 1 sends the intercept (i = 0) to the last slot and the first
        // column to the slot before it, matching row 0. If inversion returns null, row 1 keeps
        // nulls.
        for (int i = 0; inverse != null && i < inverse.Length; i++) {
            for (int j = 0; j < inverse[i].Length; j++) {
                if (i == j) {
                    double coefficientError = inverse[i][j] * residualVariance;
                    coefficientError = Math.Sqrt(coefficientError);
                    result[1][inverse.Length - i - 1] = coefficientError;
                }
            }
        }
        // F is the regression mean square over the residual mean square, counting only the
        // coefficients that were not dropped.
        double fStatistic = regressionSum / (columnCount - zeroCount) / residualVariance;
        result[3][0] = fStatistic;
        result[3][1] = degreesOfFreedom;
        result[4][0] = regressionSum;
        result[4][1] = residualSum;
        // R² is the explained share of the total centred sum of squares.
        double rSquared = regressionSum / (regressionSum + residualSum);
        result[2][0] = rSquared;
        return result;
    }

    /// <summary>
    /// Least squares through the origin: it solves the uncentred system XᵀX b = Xᵀy, fixes the
    /// intercept slot at 0, and takes sums of squares about zero rather than about the mean. The
    /// output layout matches the fit above, but trailing zero coefficients get no special treatment
    /// here.
    /// </summary>
    internal static object[][] ComputeScoreMatrix(double[] knownY, double[][] knownX) {
        object[][] result = new object[5][];
        int rowCount = knownY.Length;
        int columnCount = knownX[0].Length;
        double residualSum = 0;
        double regressionSum = 0;
        double meanY = 0;
        for (int i = 0; i < 5; i++) {
            result[i] = new object[columnCount + 1];
        }
        for (int row = 0; row < rowCount; row++) {
            meanY += knownY[row];
        }
        meanY /= rowCount;
        double[][] products = new double[columnCount][];
        for (int i = 0; i < columnCount; i++) {
            products[i] = new double[columnCount];
            for (int j = 0; j < columnCount; j++) {
                double sum = 0;
                for (int row = 0; row < rowCount; row++) {
                    sum += knownX[row][j] * knownX[row][i];
                }
                products[i][j] = sum;
            }
        }
        double[] crossProducts = new double[columnCount];
        for (int i = 0; i < columnCount; i++) {
            crossProducts[i] = 0;
            for (int row = 0; row < rowCount; row++) {
                crossProducts[i] += knownY[row] * knownX[row][i];
            }
        }
        double[][] system = new double[columnCount][];
        for (int i = 0; i < columnCount; i++) {
            system[i] = new double[columnCount + 1];
            for (int j = 0; j < columnCount; j++) {
                system[i][j] = products[i][j];
            }
            system[i][columnCount] = crossProducts[i];
        }
        double[] solution = SolveLinearSystem(system);
        for (int i = 0; i < columnCount; i++) {
            result[0][i] = solution[columnCount - i - 1];
        }
        result[0][columnCount] = 0d;
        double[] estimates = new double[rowCount];
        for (int row = 0; row < rowCount; row++) {
            estimates[row] = 0d;
            for (int col = 0; col < columnCount; col++) {
                double coefficient = (double)result[0][columnCount - col - 1];
                estimates[row] += coefficient * knownX[row][col];
            }
            estimates[row] += (double)result[0][columnCount];
        }
        for (int row = 0; row < rowCount; row++) {
            residualSum += (knownY[row] - estimates[row]) * (knownY[row] - estimates[row]);
            // The regression sum is Σŷ² about zero, so R² below is the uncentred share Σŷ² / (Σŷ²
            // + Σe²).
            regressionSum += estimates[row] * estimates[row];
        }
        // Degrees of freedom are n − k, since no intercept is estimated.
        double degreesOfFreedom = rowCount - columnCount;
        double residualVariance = residualSum / degreesOfFreedom;
        double standardError = Math.Sqrt(residualVariance);
        result[2][1] = standardError;
        // With no column of ones, the inverse is k×k, so slot k of row 1 (under the fixed
        // intercept) is never written and stays null.
        double[][] design = knownX;
        double[][] transposed = TransposeMatrix(design);
        double[][] product = MultiplyMatrices(transposed, design);
        double[][] inverse = InvertMatrix(product);
        for (int i = 0; inverse != null && i < inverse.Length; i++) {
            for (int j = 0; j < inverse[i].Length; j++) {
                if (i == j) {
                    double coefficientError = inverse[i][j] * residualVariance;
                    coefficientError = Math.Sqrt(coefficientError);
                    result[1][inverse.Length - i - 1] = coefficientError;
                }
            }
        }
        // F uses k numerator degrees of freedom, one per column.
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
    /// Simple regression of y on a single x. It returns [slope, intercept].
    /// </summary>
    public static double[] FitLinearRegression(double[] knownY, double[] knownX, bool withIntercept) {
        double[] result = new double[2];
        double sumXY = 0;
        double sumXX = 0;
        if (withIntercept) {
            double sumY = 0;
            double sumX = 0;
            // The sums run over knownX.Length, so knownY needs at least that many entries.
            for (int i = 0; i < knownX.Length; i++) {
                sumXX += knownX[i] * knownX[i];
                sumXY += knownX[i] * knownY[i];
                sumY += knownY[i];
                sumX += knownX[i];
            }
            double meanY = sumY / knownY.Length;
            double meanX = sumX / knownX.Length;
            // Slope = (Σxy − n·x̄·ȳ) / (Σx² − n·x̄²). For example, x = [1,2,3] and y = [2,4,6]
            // give (28 − 24)/(14 − 12) = 2, and the intercept is 4 − 2·2 = 0. If every x is equal,
            // the denominator is zero and the double division gives NaN or infinity.
            result[0] = (sumXY - knownX.Length * meanX * meanY) / (sumXX - knownX.Length * meanX * meanX);
            result[1] = meanY - result[0] * meanX;
            return result;
        }
        // Through the origin, slope = Σxy / Σx² and the intercept is fixed at 0. This loop runs
        // over knownY.Length.
        for (int i = 0; i < knownY.Length; i++) {
            sumXY += knownY[i] * knownX[i];
            sumXX += knownX[i] * knownX[i];
        }
        result[0] = sumXY / sumXX;
        result[1] = 0d;
        return result;
    }

    /// <summary>
    /// Solves an n×(n+1) augmented system by Gaussian elimination with partial pivoting and back
    /// substitution, overwriting the caller's rows. Null input returns null. An unknown whose pivot
    /// ends below 5e-14 is set to zero instead of dividing, so a singular system yields zeros
    /// rather than an exception.
    /// </summary>
    private static double[] SolveLinearSystem(double[][] augmented) {
        if (augmented == null) {
            return null;
        }
        int rowCount = augmented.Length;
        int columnCount = augmented[0].Length;
        double[] solution = new double[rowCount];
        for (int col = 0; col < rowCount; col++) {
            int pivotRow = col;
            double pivot = augmented[col][col];
            // Picks the row with the largest magnitude in this column at or below the diagonal;
            // ties keep the earlier row. If that largest value is zero, every entry below is zero,
            // the elimination loop skips them all, and the division by pivot is never reached.
            for (int row = col + 1; row < rowCount; row++) {
                if (Math.Abs(pivot) < Math.Abs(augmented[row][col])) {
                    pivot = augmented[row][col];
                    pivotRow = row;
                }
            }
            if (col != pivotRow) {
                for (int k = 0; k < columnCount; k++) {
                    double swap = augmented[col][k];
                    augmented[col][k] = augmented[pivotRow][k];
                    augmented[pivotRow][k] = swap;
                }
            }
            for (int row = col + 1; row < rowCount; row++) {
                if (augmented[row][col] == 0d) {
                    continue;
                }
                // Adding factor × the pivot row zeroes this row's entry in column col.
                double factor = -(augmented[row][col] / pivot);
                for (int k = col; k < columnCount; k++) {
                    augmented[row][k] = augmented[row][k] + augmented[col][k] * factor;
                    // Snaps residues under 5e-14 to zero so rounding noise is not taken for a
                    // usable pivot later.
                    if (Math.Abs(augmented[row][k]) < 5e-14) {
                        augmented[row][k] = 0d;
                    }
                }
            }
        }
        // Back substitution runs from the last row. The last column holds the right-hand side, so
        // each sum stops at columnCount − 2.
        for (int row = rowCount - 1; row >= 0; row--) {
            if (row == rowCount - 1) {
                if (Math.Abs(augmented[row][row]) < 5e-14) {
                    solution[row] = 0d;
                } else {
                    solution[row] = augmented[row][columnCount - 1] / augmented[row][row];
                }
            } else {
                if (Math.Abs(augmented[row][row]) < 5e-14) {
                    solution[row] = 0d;
                } else {
                    double sum = 0d;
                    for (int k = row + 1; k < columnCount - 1; k++) {
                        sum += augmented[row][k] * solution[k];
                    }
                    solution[row] = (augmented[row][columnCount - 1] - sum) / augmented[row][row];
                }
            }
        }
        return solution;
    }

    /// <summary>
    /// Inverts a square matrix by Gauss–Jordan elimination on [A | I]: forward elimination with
    /// partial pivoting, elimination above the diagonal, then row scaling, after which the right
    /// half is A⁻¹. The input is copied into a new array, not changed. It returns null where a
    /// checked pivot is exactly zero. For example, [[2,0],[0,4]] gives [[0.5,0],[0,0.25]].
    /// </summary>
    internal static double[][] InvertMatrix(double[][] matrix) {
        double[][] augmented = new double[matrix.Length][];
        for (int row = 0; row < augmented.Length; row++) {
            // The augmented width is 2m, with m taken from the first row. The identity's 1 for row
            // r sits at column m + r.
            augmented[row] = new double[matrix[0].Length + matrix[0].Length];
            for (int col = 0; col < augmented[row].Length; col++) {
                if (col < matrix[0].Length) {
                    augmented[row][col] = matrix[row][col];
                } else if (col == row + matrix[0].Length) {
                    augmented[row][col] = 1d;
                }
            }
        }
        int rowCount = augmented.Length;
        int columnCount = augmented[0].Length;
        // step is 1-based, so step − 1 is both the pivot column and the pivot row.
        for (int step = 1; step <= augmented.Length; step++) {
            double maxValue = Math.Abs(augmented[step - 1][step - 1]);
            int pivotRow = step - 1;
            for (int row = step - 1; row < rowCount; row++) {
                if (Math.Abs(augmented[row][step - 1]) > maxValue) {
                    maxValue = Math.Abs(augmented[row][step - 1]);
                    pivotRow = row;
                }
            }
            if (pivotRow != step - 1) {
                for (int col = 0; col < columnCount; col++) {
                    double swap = augmented[step - 1][col];
                    augmented[step - 1][col] = augmented[pivotRow][col];
                    augmented[pivotRow][col] = swap;
                }
            }
            // The zero check sits inside the row loop, so it runs only when rows remain below the
            // pivot. For the last step, the backward phase checks that diagonal instead.
            for (int row = step; row < rowCount; row++) {
                if (augmented[step - 1][step - 1] == 0d) {
                    return null;
                }
                double factor = augmented[row][step - 1] / augmented[step - 1][step - 1];
                for (int col = 0; col < columnCount; col++) {
                    augmented[row][col] -= factor * augmented[step - 1][col];
                }
            }
        }
        // Clears column step + 1 in every row above it, moving from the last column leftwards. A
        // pivot under 5e-14 but not exactly zero gets factor 0 instead of a division.
        for (int step = augmented.Length - 2; step >= 0; step--) {
            for (int row = step; row >= 0; row--) {
                if (augmented[step + 1][step + 1] == 0d) {
                    return null;
                }
                double factor = augmented[row][step + 1] / augmented[step + 1][step + 1];
                if (Math.Abs(augmented[step + 1][step + 1]) < 5e-14) {
                    factor = 0d;
                }
                for (int col = 0; col < columnCount; col++) {
                    augmented[row][col] -= factor * augmented[step + 1][col];
                }
            }
        }
        // Scaling each row by its diagonal turns the left half into the identity. A row whose
        // diagonal is under 5e-14 is zeroed, so its part of the inverse comes back as zeros.
        for (int row = 0; row < rowCount; row++) {
            double diagonal = augmented[row][row];
            if (Math.Abs(diagonal) < 5e-14) {
                for (int col = 0; col < columnCount; col++) {
                    augmented[row][col] = 0d;
                }
            } else {
                for (int col = 0; col < columnCount; col++) {
                    augmented[row][col] /= diagonal;
                }
            }
        }
        // Copies the right half: columns rowCount onward hold the inverse.
        double[][] inverse = new double[matrix.Length][];
        for (int row = 0; row < rowCount; row++) {
            inverse[row] = new double[rowCount];
            for (int col = 0; col < rowCount; col++) {
                inverse[row][col] = augmented[row][col + rowCount];
            }
        }
        return inverse;
    }

    /// <summary>
    /// Returns a new n×m array from an m×n one. The column count comes from the first row, so all
    /// rows must be that long. Null input returns null.
    /// </summary>
    internal static double[][] TransposeMatrix(double[][] matrix) {
        if (matrix == null) {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        double[][] result = new double[columnCount][];
        for (int i = 0; i < columnCount; i++) {
            result[i] = new double[rowCount];
        }
        for (int col = 0; col < columnCount; col++) {
            for (int row = 0; row < rowCount; row++) {
                result[col][row] = matrix[row][col];
            }
        }
        return result;
    }

    /// <summary>
    /// Same transpose for object cells; cells are assigned, not cloned.
    /// </summary>
    internal static object[][] TransposeObjectMatrix(object[][] matrix) {
        if (matrix == null) {
            return null;
        }
        int rowCount = matrix.Length;
        int columnCount = matrix[0].Length;
        object[][] result = new object[columnCount][];
        for (int i = 0; i < columnCount; i++) {
            result[i] = new object[rowCount];
        }
        for (int col = 0; col < columnCount; col++) {
            for (int row = 0; row < rowCount; row++) {
                result[col][row] = matrix[row][col];
            }
        }
        return result;
    }

    /// <summary>
    /// Multiplies an r×p matrix by a p×c matrix. p comes from the left matrix's first row, so the
    /// right matrix needs at least p rows. If either side is null, the result is null.
    /// </summary>
    internal static double[][] MultiplyMatrices(double[][] left, double[][] right) {
        if (left == null) {
            return null;
        }
        if (right == null) {
            return null;
        }
        int rowCount = left.Length;
        int innerCount = left[0].Length;
        int columnCount = right[0].Length;
        double[][] result = new double[rowCount][];
        for (int row = 0; row < rowCount; row++) {
            result[row] = new double[columnCount];
        }
        for (int row = 0; row < rowCount; row++) {
            for (int col = 0; col < columnCount; col++) {
                result[row][col] = 0d;
                for (int k = 0; k < innerCount; k++) {
                    result[row][col] += left[row][k] * right[k][col];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Multiplies matching cells across all given matrices and sums the products over the shape of
    /// the first. For example, [[1,2]] and [[3,4]] give 1·3 + 2·4 = 11. Given one matrix, it is the
    /// plain sum of its cells.
    /// </summary>
    internal static double SumOfProducts(params double[][][] matrices) {
        double total = 0d;
        int rowCount = matrices[0].Length;
        int columnCount = matrices[0][0].Length;
        for (int row = 0; row < rowCount; row++) {
            for (int col = 0; col < columnCount; col++) {
                double product = 1d;
                for (int i = 0; i < matrices.Length; i++) {
                    product *= matrices[i][row][col];
                }
                total += product;
            }
        }
        return total;
    }

    /// <summary>
    /// Pearson correlation matrix of the data's columns. Transposing turns each column into a row,
    /// the diagonal is set to 1, and each off-diagonal pair is computed, with (i,j) and (j,i)
    /// evaluated separately.
    /// </summary>
    internal static double[][] BuildCorrelationMatrix(double[][] data) {
        int columnCount = data[0].Length;
        double[][] result = new double[columnCount][];
        double[][] columns = TransposeMatrix(data);
        for (int i = 0; i < columnCount; i++) {
            result[i] = new double[columnCount];
            result[i][i] = 1;
            for (int j = 0; j < columnCount; j++) {
                if (i != j) {
                    result[i][j] = PearsonCorrelation(columns[i], columns[j]);
                }
            }
        }
        return result;
    }

    #region Statistics

    /// <summary>
    /// Population Pearson correlation of two lists of boxed doubles. The casts unbox, so an element
    /// of any other boxed type throws InvalidCastException. It returns a sentinel when either list
    /// has zero variance, and otherwise the correlation as a boxed double. The loops and divisors
    /// use first.Count, so second must be at least that long.
    /// </summary>
    internal static object PearsonCorrelationOfLists(ArrayList first, ArrayList second) {
        double correlation = 0;
        double meanFirst = 0;
        double meanSecond = 0;
        for (int i = 0; i < first.Count; i++) {
            meanFirst += (double)first[i];
        }
        meanFirst /= first.Count;
        for (int i = 0; i < second.Count; i++) {
            meanSecond += (double)second[i];
        }
        meanSecond /= second.Count;
        double covariance = 0;
        double varianceFirst = 0;
        double varianceSecond = 0;
        for (int i = 0; i < first.Count; i++) {
            covariance += ((double)first[i] - meanFirst) * ((double)second[i] - meanSecond);
            varianceFirst += ((double)first[i] - meanFirst) * ((double)first[i] - meanFirst);
            varianceSecond += ((double)second[i] - meanSecond) * ((double)second[i] - meanSecond);
        }
        if (varianceFirst == 0d || varianceSecond == 0d) {
            return (SentinelValue)0;
        }
        // Dividing by n here cancels in the ratio. For example, [1,2,3] with [2,4,6] gives 1.
        covariance /= first.Count;
        varianceFirst /= first.Count;
        varianceSecond /= first.Count;
        varianceFirst = Math.Sqrt(varianceFirst);
        varianceSecond = Math.Sqrt(varianceSecond);
        correlation = covariance / varianceFirst / varianceSecond;
        return correlation;
    }

    /// <summary>
    /// Same calculation on arrays, without the zero-variance check. A constant input makes the
    /// covariance zero as well, so the result is 0/0 = NaN.
    /// </summary>
    internal static double PearsonCorrelation(double[] first, double[] second) {
        double correlation = 0;
        double meanFirst = 0;
        double meanSecond = 0;
        for (int i = 0; i < first.Length; i++) {
            meanFirst += first[i];
        }
        meanFirst /= first.Length;
        for (int i = 0; i < second.Length; i++) {
            meanSecond += second[i];
        }
        meanSecond /= second.Length;
        double covariance = 0;
        double varianceFirst = 0;
        double varianceSecond = 0;
        for (int i = 0; i < first.Length; i++) {
            covariance += (first[i] - meanFirst) * (second[i] - meanSecond);
            varianceFirst += (first[i] - meanFirst) * (first[i] - meanFirst);
            varianceSecond += (second[i] - meanSecond) * (second[i] - meanSecond);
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
    /// Single-pass formula r = (nΣxy − ΣxΣy) / √((nΣx² − (Σx)²)(nΣy² − (Σy)²)). For example, x = y
    /// = [1,2,3] gives (42 − 36)/√(6·6) = 1. A zero denominator, as with a constant input, returns
    /// a sentinel; otherwise the result is a boxed double.
    /// </summary>
    internal static object ComputeSampleCorrelation(double[] first, double[] second) {
        int count = first.Length;
        double sumFirst = 0;
        double sumSecond = 0;
        double sumProducts = 0;
        double sumSquaresFirst = 0;
        double sumSquaresSecond = 0;
        for (int i = 0; i < count; i++) {
            sumFirst += first[i];
            sumSecond += second[i];
            sumProducts += first[i] * second[i];
            sumSquaresFirst += first[i] * first[i];
            sumSquaresSecond += second[i] * second[i];
        }
        double denominator = Math.Sqrt((count * sumSquaresFirst - sumFirst * sumFirst) * (count * sumSquaresSecond - sumSecond * sumSecond));
        if (denominator != 0d) {
            return (count * sumProducts - sumFirst * sumSecond) / denominator;
        }
        return (SentinelValue)0;
    }
    #endregion
    #region General functions
    /// <summary>
    /// Computes the determinant by forward elimination to upper-triangular form, then takes the
    /// product of the diagonal; the caller's matrix is overwritten. Only row additions are used, so
    /// no sign changes need tracking.
    /// </summary>
    internal static double ComputeDeterminant(double[][] matrix) {
        double determinant = 1;
        double factor = 0;
        int columnCount = matrix[0].Length;
        // The last column needs no elimination, so its diagonal is multiplied in without being
        // checked.
        for (int col = 0; col < matrix[0].Length - 1; col++) {
            // For a zero pivot, it subtracts the first later row with a non-zero entry in this
            // column, which leaves the determinant unchanged and makes the pivot non-zero. If no
            // such row exists, the column is zero from the diagonal down and the determinant is 0.
            // For example, in [[0,1],[2,3]] row 0 becomes [−2,−2], row 1 becomes [0,1], and the
            // product is −2.
            if (matrix[col][col] == 0) {
                int swapRow = -1;
                for (int row = col + 1; row < columnCount; row++) {
                    if (matrix[row][col] != 0) {
                        swapRow = row;
                        break;
                    }
                }
                if (swapRow == -1) {
                    return 0;
                }
                for (int k = col; k < matrix[0].Length; k++) {
                    matrix[col][k] = matrix[col][k] - matrix[swapRow][k];
                }
            }
            // Eliminates below the pivot, setting the column entry to 0 directly rather than
            // computing it.
            for (int row = col + 1; row < matrix.Length; row++) {
                factor = matrix[row][col] / matrix[col][col];
                matrix[row][col] = 0;
                for (int k = col + 1; k < matrix[0].Length; k++) {
                    matrix[row][k] = matrix[row][k] - factor * matrix[col][k];
                }
            }
        }
        for (int i = 0; i < matrix.Length; i++) {
            determinant *= matrix[i][i];
        }
        return determinant;
    }
    #endregion
}
