/// <summary>
/// Finds, counts and manipulates real polynomials stored as coefficient arrays in ascending power
/// order, where index i multiplies x^i, and computes matrix determinants by elimination.
/// GetEffectiveLength and the trimming helpers drop high-order zeros so that the last element is
/// the leading coefficient, which Derivative, Divide and the Sturm routines rely on. SturmSequence
/// builds the chain p, p′, then negated remainders through Divide, and the two counting methods
/// read sign changes along that chain. FindRoots combines them: the interval count says how many
/// roots remain, Newton's method finds one, and Divide deflates it before the count is recomputed.
/// </summary>
internal class PolynomialSolver {
  /// <summary>
  /// Sums c[i]·x^i term by term with a running power of x, so an empty array gives 0.
  /// </summary>
  public static double Evaluate(double[] coefficients, double x) {
    double result = 0;
    double power = 1;
    for (int i = 0; i < coefficients.Length; i++) {
      result += coefficients[i] * power;
      power *= x;
    }
    return result;
  }
  /// <summary>
  /// Returns the index of the highest nonzero coefficient plus one, so [1, 2, 0, 0] gives 2 and an
  /// all-zero or empty array gives 0. A NaN fails the test against 0 and is dropped like a zero.
  /// </summary>
  public static int GetEffectiveLength(double[] coefficients) {
    int index = coefficients.Length - 1;
    while (true) {
      if (index < 0) {
        break;
      }
      if (System.Math.Abs(coefficients[index]) > 0) {
        break;
      } else {
        index--;
      }
    }
    return index + 1;
  }
  /// <summary>
  /// Returns the input array itself when nothing is trimmed, so a caller that writes to the result
  /// needs TrimCopy.
  /// </summary>
  public static double[] Trim(double[] coefficients) {
    int length = GetEffectiveLength(coefficients);
    if (length == coefficients.Length) {
      return coefficients;
    }
    double[] trimmed = new double[length];
    for (int i = 0; i < length; i++) {
      trimmed[i] = coefficients[i];
    }
    return trimmed;
  }
  /// <summary>
  /// Never returns the input array, so Divide can overwrite the result as its working remainder.
  /// </summary>
  public static double[] TrimCopy(double[] coefficients) {
    int length = GetEffectiveLength(coefficients);
    if (length == coefficients.Length) {
      return (double[])coefficients.Clone();
    }
    double[] trimmed = new double[length];
    for (int i = 0; i < length; i++) {
      trimmed[i] = coefficients[i];
    }
    return trimmed;
  }
  /// <summary>
  /// Multiplies each coefficient by its power and shifts it down one place: [1, 2, 3] gives [2, 6],
  /// and a constant gives an empty array.
  /// </summary>
  public static double[] Derivative(double[] coefficients) {
    int length = GetEffectiveLength(coefficients);
    double[] derivative = new double[length - 1];
    for (int i = 1; i <= length - 1; i++) {
      derivative[i - 1] = coefficients[i] * i;
    }
    return derivative;
  }
  /// <summary>
  /// Long division from the highest power down. Dividing [-1, 0, 1] by [-1, 1] gives quotient [1,
  /// 1] and an empty remainder. A divisor of higher degree gives an empty quotient and a trimmed
  /// copy of the dividend as remainder.
  /// </summary>
  public static double[] Divide(double[] dividend, double[] divisor, out double[] remainder) {
    double[] rest;
    double[] trimmedDivisor;
    double[] quotient;
    int quotientLength;
    int index;
    int i;
    rest = TrimCopy(dividend);
    trimmedDivisor = Trim(divisor);
    quotientLength = (rest.Length - trimmedDivisor.Length) + 1;
    if (quotientLength <= 0) {
      remainder = rest;
      return new double[0];
    }
    quotient = new double[quotientLength];
    for (index = quotientLength - 1; index >= 0; index--) {
      quotient[index] = rest[(index + trimmedDivisor.Length) - 1] / trimmedDivisor[trimmedDivisor.Length - 1];
      for (i = 0; i < trimmedDivisor.Length; i++) {
        rest[index + i] -= trimmedDivisor[i] * quotient[index];
      }
      // Forces the cancelled leading term to exactly zero so rounding residue cannot keep it in
      // the remainder.
      rest[(index + trimmedDivisor.Length) - 1] = 0;
    }
    remainder = Trim(rest);
    return quotient;
  }
  public static double[][] SturmSequence(double[] coefficients) {
    int length = GetEffectiveLength(coefficients);
    if (length < coefficients.Length) {
      double[] original = coefficients;
      coefficients = new double[length];
      for (int i = 0; i < length; i++) {
        coefficients[i] = original[i];
      }
    }
    // A polynomial with n coefficients has at most n chain entries, so the array is sized to n and
    // shrunk at the end.
    double[][] sequence = new double[length][];
    sequence[0] = coefficients;
    if (length > 1) {
      sequence[1] = Derivative(coefficients);
    }
    int count = 1;
    // Each new entry is the negated remainder of the two before it; the loop stops at a constant
    // or empty entry, or when the array is full.
    while (count < sequence.Length - 1 && sequence[count].Length > 1) {
      Divide(sequence[count - 1], sequence[count], out sequence[count + 1]);
      for (int i = 0; i < sequence[count + 1].Length; i++) {
        sequence[count + 1][i] = -sequence[count + 1][i];
      }
      count++;
    }
    // The last computed entry is kept only if it is not the empty, zero polynomial.
    if (count < sequence.Length && sequence[count].Length > 0) {
      count++;
    }
    if (count < sequence.Length) {
      double[][] full = sequence;
      sequence = new double[count][];
      for (int i = 0; i < count; i++) {
        sequence[i] = full[i];
      }
    }
    return sequence;
  }
  /// <summary>
  /// Counts distinct real roots as sign changes at minus infinity minus those at plus infinity,
  /// read from leading coefficients and degrees. For x² − 1 the chain [-1, 0, 1], [0, 2], [1] has
  /// signs +, −, + at minus infinity and all + at plus infinity, giving 2.
  /// </summary>
  public static int CountRealRoots(double[][] sequence) {
    int first = 0;
    int firstLast = 0;
    while (first < sequence.Length) {
      firstLast = sequence[first].Length - 1;
      if (sequence[first][firstLast] < 0 || sequence[first][firstLast] > 0) {
        break;
      }
      first++;
    }
    int changesAtNegative = 0;
    int previous = first;
    int previousLast = firstLast;
    for (int i = previous + 1; i < sequence.Length; i++) {
      int last = sequence[i].Length - 1;
      if (sequence[i][last] == 0) {
        continue;
      }
      // At minus infinity odd degree flips the sign, so the entry matches when a positive
      // coefficient product meets equal degree parity, or a non-positive one meets differing
      // parity.
      if ((sequence[i][last] * sequence[previous][previousLast] > 0) != (((previousLast ^ last) & 1) == 1)) {
        continue;
      }
      // previous moves only on a change, since a skipped entry has the same sign as previous.
      previous = i;
      previousLast = last;
      changesAtNegative++;
    }
    int changesAtPositive = 0;
    previous = first;
    previousLast = firstLast;
    if (first < sequence.Length) {
      for (int i = previous + 1; i < sequence.Length; i++) {
        int last = sequence[i].Length - 1;
        if (sequence[i][last] == 0) {
          continue;
        }
        if (!(sequence[i][last] * sequence[previous][previousLast] < 0)) {
          continue;
        }
        previous = i;
        previousLast = last;
        changesAtPositive++;
      }
    }
    return changesAtNegative - changesAtPositive;
  }
  /// <summary>
  /// Products above −0.00001 do not count as changes, and previous holds the first nonzero value or
  /// the one that last changed sign. With the x² − 1 chain, −2 gives 3, −4, 1 (two changes) and 2
  /// gives 3, 4, 1 (none), so the count is 2.
  /// </summary>
  public static int CountRootsInInterval(double[][] sequence, double lower, double upper) {
    int lowerChanges = 0;
    int upperChanges = 0;
    double previous = 0;
    for (int i = 0; i < sequence.Length; i++) {
      double value = Evaluate(sequence[i], lower);
      if (value * previous < -.00001) {
        previous = value;
        lowerChanges++;
      }
      if (previous == 0) {
        previous = value;
      }
    }
    previous = 0;
    for (int i = 0; i < sequence.Length; i++) {
      double value = Evaluate(sequence[i], upper);
      if (value * previous < -.00001) {
        previous = value;
        upperChanges++;
      }
      if (previous == 0) {
        previous = value;
      }
    }
    return lowerChanges - upperChanges;
  }
  public static double[] FindRoots(double[] coefficients, double lower, double upper) {
    double stepTolerance = 0.00000001;
    double residualTolerance = 0.001;
    System.Collections.ArrayList roots = new System.Collections.ArrayList();
    double[] remainder;
    // Exact roots at the endpoints are divided out and recorded before the Sturm count is taken.
    while (Evaluate(coefficients, lower) == 0) {
      coefficients = Divide(coefficients, new double[] { -lower, 1 }, out remainder);
      roots.Add(lower);
    }
    while (Evaluate(coefficients, upper) == 0) {
      coefficients = Divide(coefficients, new double[] { -upper, 1 }, out remainder);
      roots.Add(upper);
    }
    double[][] sequence = SturmSequence(coefficients);
    int rootCount = CountRootsInInterval(sequence, lower, upper);
    while (rootCount > 0) {
      // The second chain entry is the derivative; the loop runs only for a positive count, which a
      // constant polynomial never gives.
      double[] derivative = sequence[1];
      double x = (lower + upper) / 2;
      // A zero derivative at a non-root would make the Newton step divide by zero, so x moves
      // halfway toward upper.
      while (Evaluate(derivative, x) == 0 && Evaluate(coefficients, x) != 0 && x != upper) {
        x = (x + upper) / 2;
      }
      // The huge first step lets the first iteration pass the no-growth test.
      double step = 1e+300;
      double previousStep;
      do {
        previousStep = step;
        double value = Evaluate(coefficients, x);
        step = value == 0 ? 0 : -value / Evaluate(derivative, x);
        x += step;
      } while (System.Math.Abs(previousStep) >= System.Math.Abs(step) && System.Math.Abs(step) >= stepTolerance);
      // Stops looking when the steps grew or the residual is not below 0.001; the negated
      // comparisons also catch NaN.
      if (!(System.Math.Abs(step) < stepTolerance) || !(System.Math.Abs(Evaluate(coefficients, x)) < residualTolerance)) {
        break;
      }
      // Divides out the factor for x while x still nearly zeros the quotient, removing repeated
      // roots, and each pass lowers the degree by one. Roots outside the interval are divided out
      // but not recorded.
      do {
        coefficients = Divide(coefficients, new double[] { -x, 1 }, out remainder);
        if (lower <= x && x <= upper) {
          roots.Add(x);
        }
      } while (GetEffectiveLength(coefficients) > 1 && System.Math.Abs(Evaluate(coefficients, x)) < residualTolerance);
      sequence = SturmSequence(coefficients);
      rootCount = CountRootsInInterval(sequence, lower, upper);
    }
    roots.Sort();
    return (double[])roots.ToArray(typeof(double));
  }
  /// <summary>
  /// Returns 0 for a non-square array. Works on a clone, multiplying pivots and negating on each
  /// row swap. For [[0, 2], [3, 4]] the rows swap (−1), then pivots 3 and 2 give −6.
  /// </summary>
  public static double Determinant(double[,] matrix) {
    if (matrix.GetUpperBound(0) - matrix.GetLowerBound(0) != matrix.GetUpperBound(1) - matrix.GetLowerBound(1)) {
      return 0;
    }
    double tolerance = .001;
    double[,] work = (double[,])matrix.Clone();
    int rowStart = work.GetLowerBound(0);
    int rowEnd = work.GetUpperBound(0);
    int columnStart = work.GetLowerBound(1);
    int columnEnd = work.GetUpperBound(1);
    int size = rowEnd - rowStart + 1;
    double determinant = 1;
    for (int pivot = 0; pivot < size; pivot++) {
      if (System.Math.Abs(work[rowStart + pivot, columnStart + pivot]) < tolerance) {
        for (int row = pivot + 1; row < size; row++) {
          if (System.Math.Abs(work[rowStart + row, columnStart + pivot]) >= tolerance) {
            determinant = -determinant;
            for (int column = columnStart; column <= columnEnd; column++) {
              double swap = work[rowStart + pivot, column];
              work[rowStart + pivot, column] = work[rowStart + row, column];
              work[rowStart + row, column] = swap;
            }
            break;
          }
        }
      }
      // No row with an entry of at least 0.001 was found, so the matrix counts as singular.
      if (System.Math.Abs(work[rowStart + pivot, columnStart + pivot]) < tolerance) {
        return 0;
      }
      double pivotValue = work[rowStart + pivot, columnStart + pivot];
      // Clears the pivot column in rows above as well as below, leaving only the diagonal.
      for (int row = 0; row < size; row++) {
        if (row == pivot) {
          continue;
        }
        double factor = work[rowStart + row, columnStart + pivot] / pivotValue;
        for (int column = columnStart; column <= columnEnd; column++) {
          work[rowStart + row, column] -= work[rowStart + pivot, column] * factor;
        }
      }
      determinant *= pivotValue;
    }
    return determinant;
  }
}
