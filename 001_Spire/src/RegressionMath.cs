/*
 * Fits least-squares linear regressions and provides the dense matrix and correlation helpers
 * those fits use. Both multi-column fits build normal equations from the data, solve them with
 * SolveLinearSystem, and then use TransposeMatrix, MultiplyMatrices and InvertMatrix to get
 * standard errors from the inverse of XᵀX. Each fit returns a five-row jagged object array:
 * coefficients, standard errors, [R², standard error of y], [F, degrees of freedom] and
 * [regression sum of squares, residual sum of squares]. Matrices are jagged arrays that are
 * assumed rectangular. Several helpers overwrite the arrays they are given.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;


class RegressionMath
{
  internal static object[][] FitLinearModel(double[] yValues, double[][] xValues)
  {
    // Each of the five rows has columnCount + 1 cells. Rows 2 to 4 fill only their first two
    // cells, and the rest stay null.
    object[][] result = new object[5][];
    int rowCount = yValues.Length;
    int columnCount = xValues[0].Length;
    double residualSum = 0;
    double regressionSum = 0;
    double yMean = 0;
    for (int k = 0; k < 5; k++)
    {
      result[k] = new object[columnCount + 1];
    }
    double[] xMeans = new double[columnCount];
    for (int col = 0; col < columnCount; col++)
    {
      double sum = 0;
      for (int row = 0; row < rowCount; row++)
      {
        sum += xValues[row][col];
      }
      xMeans[col] = sum / rowCount;
    }
    for (int row = 0; row < rowCount; row++)
    {
      yMean += yValues[row];
    }
    yMean /= rowCount;
    double[][] moments = new double[columnCount][];
    for (int p = 0; p < columnCount; p++)
    {
      moments[p] = new double[columnCount];
      for (int q = 0; q < columnCount; q++)
      {
        double sum = 0;
        for (int row = 0; row < rowCount; row++)
        {
          sum += (xValues[row][p] - xMeans[p]) * (xValues[row][q] - xMeans[q]);
        }
        moments[p][q] = sum;
      }
    }
    double[] crossProducts = new double[columnCount];
    for (int col = 0; col < columnCount; col++)
    {
      crossProducts[col] = 0;
      for (int row = 0; row < rowCount; row++)
      {
        crossProducts[col] += (xValues[row][col] - xMeans[col]) * (yValues[row] - yMean);
      }
    }
    // The augmented matrix [moments | crossProducts] gives the centred normal equations. Solving
    // them yields the slopes only, and the intercept is recovered from the means below.
    double[][] system = new double[columnCount][];
    for (int p = 0; p < columnCount; p++)
    {
      system[p] = new double[columnCount + 1];
      for (int q = 0; q < columnCount; q++)
      {
        system[p][q] = moments[p][q];
      }
      system[p][columnCount] = crossProducts[p];
    }
    // SolveLinearSystem overwrites this matrix. A column that collapses to a near-zero pivot gets
    // a coefficient of exactly 0.
    double[] coefficients = SolveLinearSystem(system);
    int zeroCount = 0;
    // This counts only the zero coefficients at the end of the array. For coefficients {2, 0, 0}
    // it gives 2, and for {0, 3} it gives 0. The count lowers the number of columns used for the
    // degrees of freedom and for F.
    for (int k = coefficients.Length - 1; k >= 0 && coefficients[k] == 0; k--)
    {
      zeroCount++;
    }
    double intercept = yMean;
    for (int k = 0; k < xMeans.Length; k++)
    {
      intercept -= coefficients[k] * xMeans[k];
    }
    // The slopes are stored in reverse column order with the intercept last. For two x columns,
    // row 0 is {b2, b1, intercept}.
    for (int col = 0; col < columnCount; col++)
    {
      result[0][col] = coefficients[columnCount - col - 1];
    }
    result[0][columnCount] = intercept;
    // When every slope is zero, the statistics rows get fixed placeholder values and an error
    // marker instead of computed values.
    if (zeroCount == coefficients.Length)
    {
      for (int col = 0; col < columnCount; col++)
      {
        result[1][col] = 0.0;
      }
      result[2][0] = 1.0;
      result[2][1] = 0.0;
      result[3][0] = FormulaErrorType.Number;
      result[3][1] = (double)(rowCount - columnCount);
      result[4][0] = 0.0;
      result[4][1] = 0.0;
      return result;
    }
    double[] fitted = new double[rowCount];
    for (int row = 0; row < rowCount; row++)
    {
      fitted[row] = 0;
      for (int col = 0; col < columnCount; col++)
      {
        // This reads result[0] back in reverse, so it picks coefficients[col] for x column col.
        double coefficient = (double)result[0][columnCount - col - 1];
        fitted[row] += coefficient * xValues[row][col];
      }
      fitted[row] += (double)result[0][columnCount];
    }
    for (int row = 0; row < rowCount; row++)
    {
      residualSum += (yValues[row] - fitted[row]) * (yValues[row] - fitted[row]);
      // This is the regression sum of squares measured about the mean of y.
      regressionSum += (yMean - fitted[row]) * (yMean - fitted[row]);
    }
    // For example, n = 10 rows, 3 columns and one trailing zero coefficient give 10 − 3 − 1 + 1 =
    // 7. If this is 0, double division makes the variance infinite or NaN.
    double degreesOfFreedom = rowCount - columnCount - 1 + zeroCount;
    double variance = residualSum / degreesOfFreedom;
    result[2][1] = System.Math.Sqrt(variance);
    // The design matrix puts a column of 1s first, so index 0 of the inverse belongs to the
    // intercept.
    double[][] design = new double[xValues.Length][];
    for (int row = 0; row < xValues.Length; row++)
    {
      design[row] = new double[xValues[row].Length + 1];
      for (int col = 0; col < xValues[row].Length + 1; col++)
      {
        design[row][col] = col != 0 ? xValues[row][col - 1] : 1.0;
      }
    }
    double[][] transposed = TransposeMatrix(design);
    double[][] product = MultiplyMatrices(transposed, design);
    // InvertMatrix can return null on a zero pivot; the standard errors are then left unset.
    double[][] inverse = InvertMatrix(product);
    for (int p = 0; inverse != null && p < inverse.Length; p++)
    {
      for (int q = 0; q < inverse[p].Length; q++)
      {
        if (p != q)
        {
          continue;
        }
        // A standard error is the square root of a diagonal entry of (XᵀX)⁻¹ times the residual
        // variance.
        double standardError = inverse[p][q] * variance;
        standardError = System.Math.Sqrt(standardError);
        // The index is mirrored to match row 0. Inverse index 0 (the intercept) lands in cell
        // columnCount, and inverse index j lands in cell columnCount − j.
        result[1][inverse.Length - p - 1] = standardError;
      }
    }
    // The numerator degrees of freedom are the number of columns minus the trailing zero
    // coefficients.
    double fStatistic = regressionSum / (columnCount - zeroCount) / variance;
    result[3][0] = fStatistic;
    result[3][1] = degreesOfFreedom;
    result[4][0] = regressionSum;
    result[4][1] = residualSum;
    // R² is computed as SSreg / (SSreg + SSres), not from the total sum of squares directly.
    double rSquared = regressionSum / (regressionSum + residualSum);
    result[2][0] = rSquared;
    return result;
  }
  /// <summary>
  /// Fits the same kind of model through the origin, with the intercept fixed at 0. It uses raw
  /// rather than centred sums, and it fills the same five-row layout as FitLinearModel.
  /// </summary>
  internal static object[][] FitLinearModelWithStats(double[] yValues, double[][] xValues)
  {
    object[][] result = new object[5][];
    int rowCount = yValues.Length;
    int columnCount = xValues[0].Length;
    double residualSum = 0;
    double regressionSum = 0;
    double yMean = 0;
    for (int k = 0; k < 5; k++)
    {
      result[k] = new object[columnCount + 1];
    }
    for (int row = 0; row < rowCount; row++)
    {
      yMean += yValues[row];
    }
    yMean /= rowCount;
    // Raw XᵀX without mean-centring, because the fitted line must pass through the origin.
    double[][] moments = new double[columnCount][];
    for (int p = 0; p < columnCount; p++)
    {
      moments[p] = new double[columnCount];
      for (int q = 0; q < columnCount; q++)
      {
        double sum = 0;
        for (int row = 0; row < rowCount; row++)
        {
          sum += xValues[row][q] * xValues[row][p];
        }
        moments[p][q] = sum;
      }
    }
    // Raw Xᵀy, which is the right-hand side of the uncentred normal equations.
    double[] crossProducts = new double[columnCount];
    for (int col = 0; col < columnCount; col++)
    {
      crossProducts[col] = 0;
      for (int row = 0; row < rowCount; row++)
      {
        crossProducts[col] += yValues[row] * xValues[row][col];
      }
    }
    double[][] system = new double[columnCount][];
    for (int p = 0; p < columnCount; p++)
    {
      system[p] = new double[columnCount + 1];
      for (int q = 0; q < columnCount; q++)
      {
        system[p][q] = moments[p][q];
      }
      system[p][columnCount] = crossProducts[p];
    }
    double[] coefficients = SolveLinearSystem(system);
    double intercept = 0.0;
    for (int col = 0; col < columnCount; col++)
    {
      // The coefficients are in the same reversed order as in FitLinearModel, with cell
      // columnCount holding the fixed 0 intercept.
      result[0][col] = coefficients[columnCount - col - 1];
    }
    result[0][columnCount] = intercept;
    double[] fitted = new double[rowCount];
    for (int row = 0; row < rowCount; row++)
    {
      fitted[row] = 0;
      for (int col = 0; col < columnCount; col++)
      {
        double coefficient = (double)result[0][columnCount - col - 1];
        fitted[row] += coefficient * xValues[row][col];
      }
      fitted[row] += (double)result[0][columnCount];
    }
    for (int row = 0; row < rowCount; row++)
    {
      residualSum += (yValues[row] - fitted[row]) * (yValues[row] - fitted[row]);
      // With no intercept, the regression sum of squares is the uncentred sum of the squared
      // fitted values, not deviations from the mean.
      regressionSum += fitted[row] * fitted[row];
    }
    // The degrees of freedom and the standard-error design leave out the intercept column, since
    // no intercept is fitted.
    double degreesOfFreedom = rowCount - columnCount;
    double variance = residualSum / degreesOfFreedom;
    result[2][1] = System.Math.Sqrt(variance);
    // This is a plain copy of x without a column of 1s, so the inverse is columnCount by
    // columnCount.
    double[][] design = new double[xValues.Length][];
    for (int row = 0; row < xValues.Length; row++)
    {
      design[row] = new double[xValues[row].Length];
      for (int col = 0; col < xValues[row].Length; col++)
      {
        design[row][col] = xValues[row][col];
      }
    }
    double[][] transposed = TransposeMatrix(design);
    double[][] product = MultiplyMatrices(transposed, design);
    double[][] inverse = InvertMatrix(product);
    for (int p = 0; inverse != null && p < inverse.Length; p++)
    {
      for (int q = 0; q < inverse[p].Length; q++)
      {
        if (p != q)
        {
          continue;
        }
        double standardError = inverse[p][q] * variance;
        standardError = System.Math.Sqrt(standardError);
        // Inverse index p lands in cell columnCount − 1 − p. That cell mirrors coefficient p, and
        // cell columnCount stays null.
        result[1][inverse.Length - p - 1] = standardError;
      }
    }
    // The numerator degrees of freedom are all columnCount columns, because no zero-coefficient
    // adjustment is made here.
    double fStatistic = regressionSum / columnCount / variance;
    result[3][0] = fStatistic;
    result[3][1] = degreesOfFreedom;
    result[4][0] = regressionSum;
    result[4][1] = residualSum;
    double rSquared = regressionSum / (regressionSum + residualSum);
    result[2][0] = rSquared;
    return result;
  }
  /// <summary>
  /// Returns {slope, intercept} for a single x series. When withIntercept is false the intercept is
  /// 0.
  /// </summary>
  public static double[] FitSimpleLine(double[] yValues, double[] xValues, bool withIntercept)
  {
    double[] a = new double[2];
    double b = 0;
    double c = 0;
    if (withIntercept)
    {
      double ySum = 0;
      double xSum = 0;
      for (int e = 0; e < xValues.Length; e++)
      {
        c += xValues[e] * xValues[e];
        b += xValues[e] * yValues[e];
        ySum += yValues[e];
        xSum += xValues[e];
      }
      double yMean = ySum / yValues.Length;
      double xMean = xSum / xValues.Length;
      // The slope is (Σxy − n·x̄·ȳ) / (Σx² − n·x̄²). For x = {1, 2, 3} and y = {2, 4, 6}: (28 −
      // 24) / (14 − 12) = 2, and the intercept is 4 − 2·2 = 0. If every x is equal the denominator
      // is 0, and double division gives NaN or infinity.
      a[0] = (b - xValues.Length * xMean * yMean) / (c - xValues.Length * xMean * xMean);
      a[1] = yMean - a[0] * xMean;
    }
    else
    {
      for (int e = 0; e < yValues.Length; e++)
      {
        b += yValues[e] * xValues[e];
        c += xValues[e] * xValues[e];
      }
      // Through the origin the slope is Σxy / Σx². For the same data this is 28 / 14 = 2.
      a[0] = b / c;
      a[1] = 0;
    }
    return a;
  }
  /// <summary>
  /// Solves a square system given as an augmented matrix [A | b] by Gaussian elimination with
  /// partial pivoting and back substitution. It overwrites the rows it is passed.
  /// </summary>
  private static double[] SolveLinearSystem(double[][] system)
  {
    if (system == null)
    {
      return null;
    }
    int rowCount = system.Length;
    int width = system[0].Length;
    double[] solution = new double[rowCount];
    for (int step = 0; step < rowCount; step++)
    {
      int pivotRow = step;
      double pivot = system[step][step];
      for (int row = step + 1; row < rowCount; row++)
      {
        if (System.Math.Abs(pivot) < System.Math.Abs(system[row][step]))
        {
          pivot = system[row][step];
          pivotRow = row;
        }
      }
      if (step != pivotRow)
      {
        for (int col = 0; col < width; col++)
        {
          double swap = system[step][col];
          system[step][col] = system[pivotRow][col];
          system[pivotRow][col] = swap;
        }
      }
      for (int row = step + 1; row < rowCount; row++)
      {
        if (system[row][step] == 0)
        {
          continue;
        }
        double factor = -(system[row][step] / pivot);
        for (int col = step; col < width; col++)
        {
          system[row][col] = system[row][col] + system[step][col] * factor;
          // Entries below 5e-14 are flushed to 0. Rounding noise then counts as a zero pivot
          // during back substitution.
          if (System.Math.Abs(system[row][col]) < 5e-14)
          {
            system[row][col] = 0;
          }
        }
      }
    }
    for (int row = rowCount - 1; row >= 0; row--)
    {
      // A near-zero diagonal sets that unknown to 0 instead of dividing. This is how a dependent
      // column gets a zero coefficient.
      if (System.Math.Abs(system[row][row]) < 5e-14)
      {
        solution[row] = 0;
        continue;
      }
      if (row == rowCount - 1)
      {
        solution[row] = system[row][width - 1] / system[row][row];
        continue;
      }
      double sum = 0;
      // The sum covers only the coefficient columns after the diagonal and stops before the
      // right-hand-side column at width − 1.
      for (int col = row + 1; col < width - 1; col++)
      {
        sum += system[row][col] * solution[col];
      }
      solution[row] = (system[row][width - 1] - sum) / system[row][row];
    }
    return solution;
  }
  /// <summary>
  /// Inverts a square matrix by Gauss–Jordan elimination on [M | I] and returns the right half. It
  /// returns null when forward or backward elimination meets an exactly zero pivot. The input
  /// matrix is only read.
  /// </summary>
  internal static double[][] InvertMatrix(double[][] matrix)
  {
    double[][] augmented = new double[matrix.Length][];
    for (int row = 0; row < augmented.Length; row++)
    {
      augmented[row] = new double[matrix[0].Length + matrix[0].Length];
      for (int col = 0; col < augmented[row].Length; col++)
      {
        if (col < matrix[0].Length)
        {
          augmented[row][col] = matrix[row][col];
        }
        else if (col == row + matrix[0].Length)
        {
          augmented[row][col] = 1.0;
        }
      }
    }
    int size = augmented.Length;
    int width = augmented[0].Length;
    // The step counter is 1-based, so step − 1 is the pivot column for each pass of forward
    // elimination below the diagonal.
    for (int step = 1; step <= augmented.Length; step++)
    {
      double maxValue = Math.Abs(augmented[step - 1][step - 1]);
      int pivotRow = step - 1;
      for (int row = step - 1; row < size; row++)
      {
        if (Math.Abs(augmented[row][step - 1]) > maxValue)
        {
          maxValue = Math.Abs(augmented[row][step - 1]);
          pivotRow = row;
        }
      }
      if (pivotRow != step - 1)
      {
        for (int col = 0; col < width; col++)
        {
          double swap = augmented[step - 1][col];
          augmented[step - 1][col] = augmented[pivotRow][col];
          augmented[pivotRow][col] = swap;
        }
      }
      for (int row = step; row < size; row++)
      {
        if (augmented[step - 1][step - 1] == 0)
        {
          return null;
        }
        double factor = augmented[row][step - 1] / augmented[step - 1][step - 1];
        for (int col = 0; col < width; col++)
        {
          augmented[row][col] -= factor * augmented[step - 1][col];
        }
      }
    }
    // The backward pass clears column step + 1 from every row above it, working from the last
    // column towards the first.
    for (int step = augmented.Length - 2; step >= 0; step--)
    {
      for (int row = step; row >= 0; row--)
      {
        if (augmented[step + 1][step + 1] == 0)
        {
          return null;
        }
        double factor = augmented[row][step + 1] / augmented[step + 1][step + 1];
        // For a near-zero pivot the factor is forced to 0, so that column is not used to eliminate
        // the rows above it.
        if (Math.Abs(augmented[step + 1][step + 1]) < 5e-14)
        {
          factor = 0;
        }
        for (int col = 0; col < width; col++)
        {
          augmented[row][col] -= factor * augmented[step + 1][col];
        }
      }
    }
    for (int row = 0; row < size; row++)
    {
      double pivot = augmented[row][row];
      // A row whose pivot is near zero is set entirely to 0 instead of being scaled. That column's
      // inverse entries then read as 0 rather than huge values.
      if (Math.Abs(pivot) < 5e-14)
      {
        for (int col = 0; col < width; col++)
        {
          augmented[row][col] = 0;
        }
      }
      else
      {
        for (int col = 0; col < width; col++)
        {
          augmented[row][col] /= pivot;
        }
      }
    }
    double[][] inverse = new double[matrix.Length][];
    for (int row = 0; row < size; row++)
    {
      inverse[row] = new double[size];
      for (int col = 0; col < size; col++)
      {
        inverse[row][col] = augmented[row][col + size];
      }
    }
    return inverse;
  }
  /// <summary>
  /// The number of columns is taken from row 0, so every row must be at least that long. A null
  /// input gives null.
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
    for (int col = 0; col < columnCount; col++)
    {
      transposed[col] = new double[rowCount];
    }
    for (int col = 0; col < columnCount; col++)
    {
      for (int row = 0; row < rowCount; row++)
      {
        transposed[col][row] = matrix[row][col];
      }
    }
    return transposed;
  }
  /// <summary>
  /// Does the same transpose for object cells, such as a five-row fit result.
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
    for (int col = 0; col < columnCount; col++)
    {
      transposed[col] = new object[rowCount];
    }
    for (int col = 0; col < columnCount; col++)
    {
      for (int row = 0; row < rowCount; row++)
      {
        transposed[col][row] = matrix[row][col];
      }
    }
    return transposed;
  }
  /// <summary>
  /// The inner dimension comes from left[0].Length, so right must have at least that many rows. A
  /// 2×3 matrix times a 3×2 matrix gives a 2×2 result. A null operand gives null.
  /// </summary>
  internal static double[][] MultiplyMatrices(double[][] left, double[][] right)
  {
    if (left == null || right == null)
    {
      return null;
    }
    int len1 = left.Length;
    int len2 = left[0].Length;
    int d = right[0].Length;
    double[][] A = new double[len1][];
    for (int row = 0; row < len1; row++)
    {
      A[row] = new double[d];
    }
    for (int row = 0; row < len1; row++)
    {
      for (int col = 0; col < d; col++)
      {
        A[row][col] = 0;
        for (int k = 0; k < len2; k++)
        {
          A[row][col] += left[row][k] * right[k][col];
        }
      }
    }
    return A;
  }
  /// <summary>
  /// Multiplies matching cells across all the matrices and adds the products. For {1, 2} and {3, 4}
  /// the result is 1·3 + 2·4 = 11. The sizes come from the first matrix.
  /// </summary>
  internal static double SumOfProducts(params double[][][] matrices)
  {
    double sum = 0;
    int rowCount = matrices[0].Length;
    int columnCount = matrices[0][0].Length;
    for (int row = 0; row < rowCount; row++)
    {
      for (int col = 0; col < columnCount; col++)
      {
        double product = 1.0;
        for (int m = 0; m < matrices.Length; m++)
        {
          product *= matrices[m][row][col];
        }
        sum += product;
      }
    }
    return sum;
  }
  /// <summary>
  /// Rows are observations and columns are variables. Transposing makes each variable a row, so
  /// each pair of rows can be passed to ComputeCorrelation.
  /// </summary>
  internal static double[][] ComputeCorrelationMatrix(double[][] data)
  {
    int period = data[0].Length;
    double[][] A = new double[period][];
    double[][] B = TransposeMatrix(data);
    for (int i = 0; i < period; i++)
    {
      A[i] = new double[period];
      // The diagonal is set to 1 directly. Each off-diagonal pair is computed twice, once for each
      // order, and the two values are equal.
      A[i][i] = 1;
      for (int i_0 = 0; i_0 < period; i_0++)
      {
        if (i == i_0)
        {
          continue;
        }
        A[i][i_0] = ComputeCorrelation(B[i], B[i_0]);
      }
    }
    return A;
  }
  /// <summary>
  /// The list items are unboxed as double, so any other boxed type throws InvalidCastException. The
  /// second list must hold at least first.Count items.
  /// </summary>
  internal static object ComputeCorrelationFromLists(ArrayList first, ArrayList second)
  {
    double corr_v = 0;
    double Px = 0;
    double Py = 0;
    for (int i = 0; i < first.Count; i++)
    {
      Px += (double)first[i];
    }
    Px /= first.Count;
    for (int j = 0; j < second.Count; j++)
    {
      Py += (double)second[j];
    }
    Py /= second.Count;
    double x2 = 0;
    double y2 = 0;
    double xy = 0;
    for (int k = 0; k < first.Count; k++)
    {
      xy += ((double)first[k] - Px) * ((double)second[k] - Py);
      x2 += ((double)first[k] - Px) * ((double)first[k] - Px);
      y2 += ((double)second[k] - Py) * ((double)second[k] - Py);
    }
    // A list with zero spread would make the division undefined, so an error marker is returned
    // instead of a number.
    if (x2 == 0 || y2 == 0)
    {
      return FormulaErrorType.DivideByZero;
    }
    // Dividing by n is population scaling. It cancels in the final ratio, so the result is the
    // ordinary Pearson coefficient.
    xy /= first.Count;
    x2 /= first.Count;
    y2 /= first.Count;
    x2 = System.Math.Sqrt(x2);
    y2 = System.Math.Sqrt(y2);
    corr_v = xy / x2 / y2;
    return corr_v;
  }
  /// <summary>
  /// Computes the same Pearson coefficient as ComputeCorrelationFromLists for arrays, but with no
  /// zero-spread check. A constant series gives 0/0, which is NaN.
  /// </summary>
  internal static double ComputeCorrelation(double[] first, double[] second)
  {
    double Px = 0;
    double Py = 0;
    for (int i = 0; i < first.Length; i++)
    {
      Px += first[i];
    }
    Px /= first.Length;
    for (int j = 0; j < second.Length; j++)
    {
      Py += second[j];
    }
    Py /= second.Length;
    var x2 = 0.0;
    var y2 = 0.0;
    var xy = 0.0;
    for (int k = 0; k < first.Length; k++)
    {
      xy += (first[k] - Px) * (second[k] - Py);
      x2 += (first[k] - Px) * (first[k] - Px);
      y2 += (second[k] - Py) * (second[k] - Py);
    }
    xy /= first.Length;
    x2 /= first.Length;
    y2 /= first.Length;
    x2 = System.Math.Sqrt(x2);
    y2 = System.Math.Sqrt(y2);
    double corr_v = xy / x2 / y2;
    return corr_v;
  }
  internal static object ComputeSampleCorrelation(double[] first, double[] second)
  {
    int n = first.Length;
    double Sx = 0;
    double Sy = 0;
    double Sxy = 0;
    double Sx2 = 0;
    double Sy2 = 0;
    for (int I_0 = 0; I_0 < n; I_0++)
    {
      Sx += first[I_0];
      Sy += second[I_0];
      Sxy += first[I_0] * second[I_0];
      Sx2 += first[I_0] * first[I_0];
      Sy2 += second[I_0] * second[I_0];
    }
    // This is the single-pass form of the coefficient. For x = {1, 2, 3} and y = {2, 4, 7}: the
    // numerator is 3·31 − 6·13 = 15, D = √(6·38) ≈ 15.10, and r ≈ 0.993.
    double D = System.Math.Sqrt((n * Sx2 - Sx * Sx) * (n * Sy2 - Sy * Sy));
    if (D != 0)
    {
      return (n * Sxy - Sx * Sy) / D;
    }
    return FormulaErrorType.DivideByZero;
  }
  /// <summary>
  /// Reduces the matrix in place to upper-triangular form and multiplies the diagonal. The matrix
  /// must be square, and the caller's array is changed.
  /// </summary>
  internal static double ComputeDeterminant(double[][] matrix)
  {
    double x = 1;
    double y = 0;
    int len2 = matrix[0].Length;
    for (int i = 0; i < matrix[0].Length - 1; i++)
    {
      // A zero pivot is replaced by subtracting a lower row that has a nonzero entry in this
      // column. A row subtraction leaves the determinant unchanged, while a swap would flip its
      // sign. If no such row exists, the determinant is 0.
      if (matrix[i][i] == 0)
      {
        int uRow = -1;
        for (int j = i + 1; j < len2; j++)
        {
          if (matrix[j][i] != 0)
          {
            uRow = j;
            break;
          }
        }
        if (uRow == -1)
        {
          return 0;
        }
        // Example: for [[0, 1], [2, 3]], row 0 becomes [−2, −2]. Elimination then makes row 1 [0,
        // 1], and the product of the diagonal is −2, which equals 0·3 − 1·2.
        for (int k = i; k < matrix[0].Length; k++)
        {
          matrix[i][k] = matrix[i][k] - matrix[uRow][k];
        }
      }
      for (int j_0 = i + 1; j_0 < matrix.Length; j_0++)
      {
        y = matrix[j_0][i] / matrix[i][i];
        matrix[j_0][i] = 0;
        for (int k = i + 1; k < matrix[0].Length; k++)
        {
          matrix[j_0][k] = matrix[j_0][k] - y * matrix[i][k];
        }
      }
    }
    for (int i_0 = 0; i_0 < matrix.Length; i_0++)
    {
      x *= matrix[i_0][i_0];
    }
    return x;
  }
}
