/*
 * Finds the real roots of polynomials and computes determinants; a polynomial is a coefficient
 * array in ascending power order, so index i multiplies x^i. FindRootsInInterval drives the root
 * search. It first divides out exact roots at the interval ends with DividePolynomials. It then
 * counts the remaining distinct roots with BuildSturmSequence and CountRootsInInterval, and
 * alternates Newton steps, deflation and recounting until no roots remain or Newton fails.
 * Division, differentiation and the Sturm builder drop trailing zero coefficients through
 * GetDegree.
 */
using System;
class PolynomialRoots {
  /// <summary>
  /// Sums each coefficient times a running power of x; an empty array evaluates to 0.
  /// </summary>
  public static double EvaluatePolynomial(double[] coefficients, double x) {
    double result = 0d;
    double power = 1d;
    for (int index = 0; index < coefficients.Length; index++) {
      result += coefficients[index] * power;
      power *= x;
    }
    return result;
  }
  /// <summary>
  /// Returns the array length without trailing zeros (degree plus one), scanning down from the top:
  /// [1, 2, 0] gives 2, and the zero polynomial gives 0.
  /// </summary>
  public static int GetDegree(double[] coefficients) {
    int index = coefficients.Length - 1;
    for (; index >= 0; index--) {
      if (Math.Abs(coefficients[index]) > 0d) {
        break;
      }
    }
    return index + 1;
  }
  /// <summary>
  /// Returns the input array itself when nothing is trimmed, so writes to the result would change
  /// the caller's array; otherwise it returns a shortened copy.
  /// </summary>
  public static double[] TrimCoefficients(double[] coefficients) {
    int count = GetDegree(coefficients);
    if (count == coefficients.Length) {
      return coefficients;
    }
    double[] result = new double[count];
    for (int index = 0; index < count; index++) {
      result[index] = coefficients[index];
    }
    return result;
  }
  /// <summary>
  /// Unlike TrimCoefficients, always returns a new array, which DividePolynomials needs because it
  /// overwrites its working copy.
  /// </summary>
  public static double[] TrimOrCloneCoefficients(double[] coefficients) {
    int count = GetDegree(coefficients);
    if (count == coefficients.Length) {
      return (double[])coefficients.Clone();
    }
    double[] result = new double[count];
    for (int index = 0; index < count; index++) {
      result[index] = coefficients[index];
    }
    return result;
  }
  /// <summary>
  /// Multiplies each coefficient by its power and shifts it down one place: [1, 2, 3] (1 + 2x +
  /// 3x^2) gives [2, 6], and a constant gives an empty array.
  /// </summary>
  public static double[] Differentiate(double[] coefficients) {
    int count = GetDegree(coefficients);
    double[] result = new double[count - 1];
    for (int index = 1; index < count; index++) {
      result[index - 1] = coefficients[index] * index;
    }
    return result;
  }
  /// <summary>
  /// Long division from the highest power down, on a copy of the dividend. If the divisor has more
  /// coefficients than the dividend, the quotient is empty and the remainder is the trimmed
  /// dividend. Example: [-1, 0, 1] divided by [-1, 1] gives quotient [1, 1] and an empty remainder.
  /// </summary>
  public static double[] DividePolynomials(double[] dividend, double[] divisor, out double[] remainder) {
    double[] rest = TrimOrCloneCoefficients(dividend);
    double[] trimmedDivisor = TrimCoefficients(divisor);
    int quotientLength = rest.Length - trimmedDivisor.Length + 1;
    if (quotientLength <= 0) {
      remainder = rest;
      return new double[0];
    }
    double[] quotient = new double[quotientLength];
    for (int position = quotientLength - 1; position >= 0; position--) {
      quotient[position] = rest[position + trimmedDivisor.Length - 1] / trimmedDivisor[trimmedDivisor.Length - 1];
      for (int index = 0; index < trimmedDivisor.Length; index++) {
        rest[position + index] -= trimmedDivisor[index] * quotient[position];
      }
      // Forces the eliminated top coefficient to exactly zero, so rounding residue cannot survive
      // the final trim.
      rest[position + trimmedDivisor.Length - 1] = 0d;
    }
    remainder = TrimCoefficients(rest);
    return quotient;
  }
  /// <summary>
  /// Each entry after the derivative is the negated remainder of dividing the two entries before
  /// it. The array is sized by the coefficient count, an upper bound because degrees strictly fall,
  /// and is cut down at the end. When nothing is trimmed, the first entry is the caller's array.
  /// </summary>
  public static double[][] BuildSturmSequence(double[] coefficients) {
    int count = GetDegree(coefficients);
    if (count < coefficients.Length) {
      double[] original = coefficients;
      coefficients = new double[count];
      for (int index = 0; index < count; index++) {
        coefficients[index] = original[index];
      }
    }
    double[][] sequence = new double[count][];
    sequence[0] = coefficients;
    if (count > 1) {
      sequence[1] = Differentiate(coefficients);
    }
    int position = 1;
    // Stops at a constant entry, or at an empty one, which means the last division was exact.
    while (position < sequence.Length - 1 && sequence[position].Length > 1) {
      DividePolynomials(sequence[position - 1], sequence[position], out sequence[position + 1]);
      for (int index = 0; index < sequence[position + 1].Length; index++) {
        sequence[position + 1][index] = -sequence[position + 1][index];
      }
      position++;
    }
    // Keeps a final nonzero constant but drops an empty remainder; for x^2 - 1 the chain is [-1,
    // 0, 1], [0, 2], [1].
    if (position < sequence.Length && sequence[position].Length > 0) {
      position++;
    }
    if (position < sequence.Length) {
      double[][] full = sequence;
      sequence = new double[position][];
      for (int index = 0; index < position; index++) {
        sequence[index] = full[index];
      }
    }
    return sequence;
  }
  /// <summary>
  /// Uses only leading coefficients to count sign changes at minus infinity minus those at plus
  /// infinity, which gives the number of distinct real roots. previous moves only when a change is
  /// counted; an entry that is skipped has the same sign, so this gives the same result.
  /// </summary>
  public static int CountSignChanges(double[][] sequence) {
    int first = 0;
    int firstLead = 0;
    for (; first < sequence.Length; first++) {
      firstLead = sequence[first].Length - 1;
      if (sequence[first][firstLead] < 0d || sequence[first][firstLead] > 0d) {
        break;
      }
    }
    int changesAtNegative = 0;
    int previous = first;
    int previousLead = firstLead;
    if (first < sequence.Length) {
      for (int index = previous + 1; index < sequence.Length; index++) {
        int lead = sequence[index].Length - 1;
        if (sequence[index][lead] == 0d) {
          continue;
        }
        // At minus infinity an entry's sign is its leading coefficient times (-1)^degree. So a
        // change is a positive product of leads when the degree parities differ, and a negative
        // product when they match. For [x^2-1, 2x, 1] this gives 2 changes, against 0 at plus
        // infinity.
        if (sequence[index][lead] * sequence[previous][previousLead] > 0d != (((previousLead ^ lead) & 1) == 1)) {
          continue;
        }
        previous = index;
        previousLead = lead;
        changesAtNegative++;
      }
    }
    int changesAtPositive = 0;
    previous = first;
    previousLead = firstLead;
    if (first < sequence.Length) {
      for (int index = previous + 1; index < sequence.Length; index++) {
        int lead = sequence[index].Length - 1;
        if (sequence[index][lead] == 0d) {
          continue;
        }
        if (!(sequence[index][lead] * sequence[previous][previousLead] < 0d)) {
          continue;
        }
        previous = index;
        previousLead = lead;
        changesAtPositive++;
      }
    }
    return changesAtNegative - changesAtPositive;
  }
  /// <summary>
  /// Sign changes of the chain at low minus those at high count the distinct roots between them
  /// when neither end is a root. Leading zeros are skipped because previous takes a value only
  /// while it is 0. A product above -1e-05 is not counted. For x^2 - 1 on [-2, 2] the signs are
  /// +,-,+ and +,+,+, which gives 2.
  /// </summary>
  public static int CountRootsInInterval(double[][] sequence, double low, double high) {
    int changesAtLow = 0;
    int changesAtHigh = 0;
    double previous = 0d;
    foreach (double[] polynomial in sequence) {
      double value = EvaluatePolynomial(polynomial, low);
      if (value * previous < -1e-05) {
        previous = value;
        changesAtLow++;
      } else if (previous == 0d) {
        previous = value;
      }
    }
    previous = 0d;
    foreach (double[] polynomial in sequence) {
      double value = EvaluatePolynomial(polynomial, high);
      if (value * previous < -1e-05) {
        previous = value;
        changesAtHigh++;
      } else if (previous == 0d) {
        previous = value;
      }
    }
    return changesAtLow - changesAtHigh;
  }
  public static double[] FindRootsInInterval(double[] coefficients, double low, double high) {
    double tolerance = 1e-08;
    double valueTolerance = 0.001;
    System.Collections.ArrayList roots = new System.Collections.ArrayList();
    double[] remainder;
    // Ends are deflated first because the Sturm count assumes neither end is a root; a root of
    // multiplicity k is added k times.
    while (EvaluatePolynomial(coefficients, low) == 0d) {
      double[] factor = new double[2];
      factor[0] = -low;
      factor[1] = 1d;
      coefficients = DividePolynomials(coefficients, factor, out remainder);
      roots.Add(low);
    }
    while (EvaluatePolynomial(coefficients, high) == 0d) {
      double[] factor = new double[2];
      factor[0] = -high;
      factor[1] = 1d;
      coefficients = DividePolynomials(coefficients, factor, out remainder);
      roots.Add(high);
    }
    double[][] sequence = BuildSturmSequence(coefficients);
    int rootCount = CountRootsInInterval(sequence, low, high);
    while (rootCount > 0) {
      // The chain's second entry is the derivative of the current coefficients.
      double[] derivative = sequence[1];
      double root = (low + high) / 2d;
      // Moves the start halfway toward high while the derivative vanishes there.
      while (EvaluatePolynomial(derivative, root) == 0d && EvaluatePolynomial(coefficients, root) != 0d && root != high) {
        root = (root + high) / 2d;
      }
      // The huge first step lets the first iteration pass the growth test. Iteration stops when a
      // step grows or drops below tolerance; a zero derivative gives an infinite or NaN step,
      // which also ends it.
      double step = 1e+300;
      double previousStep = 0d;
      do {
        previousStep = step;
        double value = EvaluatePolynomial(coefficients, root);
        step = value == 0d ? 0d : -value / EvaluatePolynomial(derivative, root);
        root += step;
      } while (Math.Abs(previousStep) >= Math.Abs(step) && Math.Abs(step) >= tolerance);
      // Gives up, returning the roots found so far, unless Newton converged to a point where |f| <
      // 0.001; the negated comparisons also catch NaN.
      if (!(Math.Abs(step) < tolerance) || !(Math.Abs(EvaluatePolynomial(coefficients, root)) < valueTolerance)) {
        break;
      }
      // Divides the root out repeatedly while the quotient still nearly vanishes there, adding it
      // once per factor removed. A root outside [low, high] is removed from the polynomial but not
      // reported.
      do {
        double[] factor = new double[2];
        factor[0] = -root;
        factor[1] = 1d;
        coefficients = DividePolynomials(coefficients, factor, out remainder);
        if (low <= root && root <= high) {
          roots.Add(root);
        }
      } while (GetDegree(coefficients) > 1 && Math.Abs(EvaluatePolynomial(coefficients, root)) < valueTolerance);
      sequence = BuildSturmSequence(coefficients);
      rootCount = CountRootsInInterval(sequence, low, high);
    }
    roots.Sort();
    return (double[])roots.ToArray(typeof(double));
  }
  /// <summary>
  /// Gauss-Jordan elimination on a copy, for any array lower bounds; a non-square matrix gives 0
  /// and an empty one gives 1. The result is the product of the pivots, with one sign flip per row
  /// swap.
  /// </summary>
  public static double Determinant(double[,] matrix) {
    if (matrix.GetUpperBound(0) - matrix.GetLowerBound(0) != matrix.GetUpperBound(1) - matrix.GetLowerBound(1)) {
      return 0d;
    }
    double tolerance = 0.001;
    double[,] work = (double[,])matrix.Clone();
    int rowBase = work.GetLowerBound(0);
    int rowUpper = work.GetUpperBound(0);
    int columnBase = work.GetLowerBound(1);
    int columnUpper = work.GetUpperBound(1);
    int size = rowUpper - rowBase + 1;
    double determinant = 1d;
    for (int pivot = 0; pivot < size; pivot++) {
      // A pivot below 0.001 in magnitude is swapped with the first lower row whose entry in that
      // column is at least 0.001; if there is none the result is 0, so [[0.0005]] gives 0. For
      // [[0, 1], [2, 3]] the swap gives -1, then pivots 2 and 1 give -2.
      if (Math.Abs(work[rowBase + pivot, columnBase + pivot]) < tolerance) {
        for (int row = pivot + 1; row < size; row++) {
          if (Math.Abs(work[rowBase + row, columnBase + pivot]) >= tolerance) {
            determinant = -determinant;
            for (int column = columnBase; column <= columnUpper; column++) {
              double swap = work[rowBase + pivot, column];
              work[rowBase + pivot, column] = work[rowBase + row, column];
              work[rowBase + row, column] = swap;
            }
            break;
          }
        }
        if (Math.Abs(work[rowBase + pivot, columnBase + pivot]) < tolerance) {
          return 0d;
        }
      }
      double pivotValue = work[rowBase + pivot, columnBase + pivot];
      // Clears the pivot column in every other row, above and below.
      for (int row = 0; row < size; row++) {
        if (row == pivot) {
          continue;
        }
        double factor = work[rowBase + row, columnBase + pivot] / pivotValue;
        for (int column = columnBase; column <= columnUpper; column++) {
          work[rowBase + row, column] -= work[rowBase + pivot, column] * factor;
        }
      }
      determinant *= pivotValue;
    }
    return determinant;
  }
}
