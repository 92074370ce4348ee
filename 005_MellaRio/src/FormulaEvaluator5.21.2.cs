/*
 * Numeric helpers invert two distribution tails, and text scanners find marker characters at the
 * top nesting level. For the F distribution, RombergIntegrate searches for the x where one minus a
 * scaled Simpson integral of FDistributionDensity equals a target. For the gamma distribution,
 * SolveGammaBound does the same with IntegrateGammaDensity. Both depend on LogGamma, which reads
 * the shared stirlingCoefficients table. The scanners walk a string forward or backward and track
 * depth through CloseParenReplacement, CloseMarker and 'q', and ScanBalancedGroup and
 * ScanQuotedGroup return their stop point through a ref position.
 */
#region Using Directives
using System;
#endregion

internal partial class FormulaEvaluator5 : IDisposable
{
    #region Methods and Constructors

    /// <summary>
    /// Composite Simpson rule over [0, upper], starting with 32 intervals and doubling up to 10
    /// times (at most 32768 intervals). It stops once the relative change between two passes drops
    /// below 1e-7.
    /// </summary>
    private double IntegrateSimpson(double upper, int numeratorDegrees, int denominatorDegrees)
    {
        int intervals = 32;
        double lower = 0.0;
        double step = (upper - lower) / intervals;
        double weight = step / 3.0;
        double ends = FDistributionDensity(lower, numeratorDegrees, denominatorDegrees)
            + FDistributionDensity(upper, numeratorDegrees, denominatorDegrees);
        double odd = 0.0;
        for (int k = 1; k < intervals; k += 2)
        {
            odd += 4.0 * FDistributionDensity(lower + k * step, numeratorDegrees, denominatorDegrees);
        }
        double even = 0.0;
        for (int k = 2; k < intervals; k += 2)
        {
            even += 2.0 * FDistributionDensity(lower + k * step, numeratorDegrees, denominatorDegrees);
        }
        double result = weight * (ends + even + odd);
        double previous = result;
        double tolerance = 1e-07;
        for (int iteration = 0; iteration < 10; iteration++)
        {
            intervals *= 2;
            // odd held four times the midpoint sum, so halving it gives the weight of 2 those
            // points need now that they are even nodes; only the new odd nodes are evaluated
            // afresh.
            even += odd / 2.0;
            odd = 0.0;
            step = (upper - lower) / intervals;
            // Only odd k are evaluated: after doubling to 64 intervals, k = 1, 3, ..., 63 are
            // exactly the midpoints of the previous 32 intervals.
            for (int k = 0; k < intervals; k++)
            {
                if (k % 2 == 1)
                {
                    odd += FDistributionDensity(lower + step * k, numeratorDegrees, denominatorDegrees);
                }
            }
            odd = 4.0 * odd;
            weight = step / 3.0;
            result = weight * (ends + even + odd);
            // The test is relative to the previous estimate, so the tolerance scales with the size
            // of the integral.
            if (Math.Abs((result - previous) / previous) < tolerance)
            {
                break;
            }
            previous = result;
        }
        return result;
    }

    /// <summary>
    /// Returns the first occurrence of value at or after startIndex whose preceding character
    /// appears in KeyPrefix(), or -1 if no occurrence qualifies.
    /// </summary>
    private int FindUnescapedIndex(ref string text, string value, int startIndex)
    {
        int index = text.IndexOf(value, startIndex);
        // A match at index 0 has no preceding character and is returned without the check; any
        // later retry starts past index 0, so text[index - 1] stays in range.
        if (index > 0)
        {
            while (index > -1)
            {
                if (KeyPrefix().IndexOf(text[index - 1]) != -1)
                {
                    break;
                }
                index = text.IndexOf(value, index + 1);
            }
        }
        return index;
    }

    private int FindLastTopLevelIndex(string text)
    {
        int result = -1;
        if (text.IndexOf('\u0092') > -1)
        {
            int depth = 0;
            for (int i = text.Length - 1; i >= 0; i--)
            {
                if (text[i] == CloseParenReplacement)
                {
                    depth--;
                }
                else if (text[i] == CloseMarker)
                {
                    depth++;
                }
                else if (text[i] == '\u0092' && depth == 0)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Right to left, a 'q' counts only if a CloseMarker lies to its right with no
    /// CloseParenReplacement in between. The 'q' test runs before the marker tests, so a 'q' cannot
    /// qualify from its own position.
    /// </summary>
    private int FindLastSeparatorIndex(string text)
    {
        int result = -1;
        bool inside = false;
        for (int i = text.Length - 1; i > -1; i--)
        {
            if (text[i] == 'q' && inside)
            {
                result = i;
                break;
            }
            if (text[i] == CloseMarker)
            {
                inside = true;
            }
            else if (text[i] == CloseParenReplacement)
            {
                inside = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Walks forward from position; 'q' opens a level and CloseParenReplacement closes one, and the
    /// first ListSeparator() at depth 0 ends the scan. If no separator is found, position ends at
    /// text.Length and the result is false.
    /// </summary>
    private bool ScanBalancedGroup(string text, ref int position)
    {
        int depth = 0;
        bool found = false;
        while (!found && position < text.Length)
        {
            char current = text[position];
            if (current == 'q')
            {
                depth++;
            }
            else if (current == CloseParenReplacement)
            {
                depth--;
            }
            else if (depth == 0 && current == ListSeparator())
            {
                found = true;
                // Stepping back by one cancels the increment below, so position is left on the
                // separator itself.
                position = position - 1;
            }
            position = position + 1;
        }
        return found;
    }

    private int FindFirstTopLevelIndex(string text)
    {
        int result = -1;
        if (text.IndexOf('\u0092') > -1)
        {
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == CloseParenReplacement)
                {
                    depth--;
                }
                else if (text[i] == CloseMarker)
                {
                    depth++;
                }
                else if (text[i] == '\u0092' && depth == 0)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Advances to the CloseParenReplacement that closes the current level. Each 'q' before it
    /// opens a nested level that must be closed first.
    /// </summary>
    private bool ScanQuotedGroup(string text, ref int position)
    {
        int depth = 0;
        bool found = false;
        while (!found && position < text.Length)
        {
            char current = text[position];
            if (current == 'q')
            {
                depth++;
            }
            else if (depth == 0 && current == CloseParenReplacement)
            {
                // The depth-0 test comes before the decrement, so a closer that ends a nested
                // level lowers depth and the scan continues.
                found = true;
                position = position - 1;
            }
            else if (current == CloseParenReplacement)
            {
                depth--;
            }
            position = position + 1;
        }
        return found;
    }

    /// <summary>
    /// Searches for x such that 1 - scale * integral from 0 to x equals target, so the integral is
    /// the lower part and the value is the upper tail.
    /// </summary>
    private double RombergIntegrate(double target, int numeratorDegrees, int denominatorDegrees)
    {
        // scale is exp(lnΓ((n+m)/2) - lnΓ(n/2) - lnΓ(m/2) + (n/2)·ln(n/m)), and it also serves as
        // the first guess for x.
        double scale = Math.Exp(LogGamma((numeratorDegrees + denominatorDegrees) / 2.0)
            - LogGamma(numeratorDegrees / 2.0)
            - LogGamma(denominatorDegrees / 2.0)
            + numeratorDegrees / 2.0 * Math.Log((double)numeratorDegrees / (double)denominatorDegrees));
        double x = scale;
        double step = x / 2.0;
        double value = 0.0;
        double tolerance = 1e-07;
        int iterations = 100;
        int retries = 3;
        // Up to three rounds of 100 steps. Each round starts by halving the x left by the previous
        // round.
        while (iterations == 100 && retries > 0)
        {
            retries--;
            x /= 2.0;
            step = x / 2.0;
            iterations = 0;
            while (iterations < 100)
            {
                value = 1.0 - scale * IntegrateSimpson(x, numeratorDegrees, denominatorDegrees);
                if (Math.Abs((value - target) / target) < tolerance)
                {
                    break;
                }
                // A tail above target means x is too small, so x climbs by a fixed step. Otherwise
                // the step halves before x steps back, and it is clamped so x stays non-negative.
                if (value > target)
                {
                    x += step;
                }
                else
                {
                    step /= 2.0;
                    if (x - step < 0.0)
                    {
                        step = x / 2.0;
                    }
                    x -= step;
                }
                iterations++;
            }
        }
        // -1 signals that even the third round used all 100 steps without meeting the tolerance.
        if (iterations == 100)
        {
            x = -1.0;
        }
        return x;
    }

    /// <summary>
    /// Gamma density (x/θ)^(k-1)·e^(-x/θ) / (θ·Γ(k)), with Γ obtained as exp(LogGamma(k)).
    /// </summary>
    private double GammaDensity(double shape, double scale, double x)
    {
        return Math.Pow(x / scale, shape - 1.0) * Math.Exp(-x / scale) / (scale * Math.Exp(LogGamma(shape)));
    }

    /// <summary>
    /// Simpson integral of GammaDensity from 0 to x. It starts at 4 intervals and doubles up to 30
    /// times until the relative change is below 1e-7.
    /// </summary>
    private double IntegrateGammaDensity(double shape, double scale, double x)
    {
        int intervals = 4;
        double step = x / intervals;
        double weight = x / 12.0;
        // Only the endpoint x is added; the term at 0 is left out, and for shape above 1 the
        // density there is zero.
        double ends = GammaDensity(shape, scale, x);
        double odd = 4.0 * (GammaDensity(shape, scale, step) + GammaDensity(shape, scale, 3.0 * step));
        double even = 2.0 * GammaDensity(shape, scale, 2.0 * step);
        double result = weight * (ends + even + odd);
        double previous = result;
        double tolerance = 1e-07;
        for (int iteration = 0; iteration < 30; iteration++)
        {
            intervals *= 2;
            even += odd / 2.0;
            odd = 0.0;
            step = x / intervals;
            for (int k = 0; k < intervals; k++)
            {
                if (k % 2 == 1)
                {
                    odd += GammaDensity(shape, scale, step * k);
                }
            }
            odd = 4.0 * odd;
            // Halving weight keeps it equal to step/3; it starts at x/12, which is (x/4)/3.
            weight /= 2.0;
            result = weight * (ends + even + odd);
            if (Math.Abs((result - previous) / previous) < tolerance)
            {
                break;
            }
            previous = result;
        }
        return result;
    }

    /// <summary>
    /// Finds x whose lower gamma integral equals probability, using the same restart-and-step
    /// search as RombergIntegrate.
    /// </summary>
    private double SolveGammaBound(double probability, double shape, double scale)
    {
        double x;
        // First guess: for shape 2, scale 1 and probability 0.5, x = 1·|ln 0.5| ≈ 0.693. The first
        // round halves this to about 0.347, with a step of about 0.173.
        if (shape > scale)
        {
            x = scale * Math.Abs(Math.Log(scale * probability));
        }
        else
        {
            x = shape * Math.Abs(Math.Log(shape * probability));
        }
        // Equal shape and scale override the logarithmic guess with probability itself.
        if (shape == scale)
        {
            x = probability;
        }
        double step = x / 2.0;
        double value = 0.0;
        double tolerance = 1e-07;
        int iterations = 100;
        int retries = 3;
        while (iterations == 100 && retries > 0)
        {
            retries--;
            x /= 2.0;
            step = x / 2.0;
            iterations = 0;
            while (iterations < 100)
            {
                value = IntegrateGammaDensity(shape, scale, x);
                if (Math.Abs((value - probability) / probability) < tolerance)
                {
                    break;
                }
                // The integral rises with x here, so the search direction is the reverse of the
                // upper-tail search in RombergIntegrate.
                if (value < probability)
                {
                    x += step;
                }
                else
                {
                    step /= 2.0;
                    if (x - step < 0.0)
                    {
                        step = x / 2.0;
                    }
                    x -= step;
                }
                iterations++;
            }
        }
        if (iterations == 100)
        {
            x = -1.0;
        }
        return x;
    }

    /// <summary>
    /// Computes ln Γ(value) from a Stirling series. Arguments below 7 are first shifted up by the
    /// recurrence Γ(z+1) = zΓ(z).
    /// </summary>
    private double LogGamma(double value)
    {
        double z = value;
        double correction = 0.0;
        // For 2.5 the product is 2.5·3.5·4.5·5.5·6.5 and z ends at 7.5, so the result is lnΓ(7.5)
        // minus the log of that product.
        if (z < 7.0)
        {
            correction = z;
            z++;
            while (z < 7.0)
            {
                correction *= z;
                z++;
            }
            correction = -Math.Log(correction);
        }
        double inverseSquare = 1.0 / (z * z);
        // Stirling form (z - ½)ln z - z plus a constant, with the 1/z correction evaluated in
        // Horner form over 1/z².
        return correction + (z - 0.5) * Math.Log(z) - z + stirlingCoefficients[0]
            + (((-stirlingCoefficients[1] * inverseSquare + stirlingCoefficients[2]) * inverseSquare - stirlingCoefficients[3]) * inverseSquare + stirlingCoefficients[4]) / z;
    }

    public int GetCount()
    {
        return ahac;
    }

    /// <summary>
    /// If the expanded range lies in one row or one column and ahag falls inside its span, the cell
    /// in line with ahag is formatted. Otherwise the empty string is returned.
    /// </summary>
    private string FormatAdjacentRange(string range)
    {
        int formatKey = 11;
        string result = "";
        string[] cells = ExpandRange(range);
        int last = cells.Length - 1;
        int firstRow = ParseTokenIndex(cells[0]);
        // Same row at both ends: for row 5 spanning columns 2 to 6 with ahag in column 4, the
        // result formats column 4 with row 5.
        if (firstRow == ParseTokenIndex(cells[last]))
        {
            int firstColumn = ParseColumnIndex(cells[0]);
            int lastColumn = ParseColumnIndex(cells[last]);
            int column = ParseColumnIndex(ahag);
            if (column >= firstColumn && column <= lastColumn)
            {
                result = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatKey), CellLabel.agxr(column), firstRow);
            }
        }
        else
        {
            // Otherwise the range must be one column, and ahag's row must lie between the first
            // and last rows; any other shape yields "".
            int column = ParseColumnIndex(cells[0]);
            if (column == ParseColumnIndex(cells[last]))
            {
                int lastRow = ParseTokenIndex(cells[last]);
                int row = ParseTokenIndex(ahag);
                if (row >= firstRow && row <= lastRow)
                {
                    result = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatKey), CellLabel.agxr(column), row);
                }
            }
        }
        return result;
    }
    #endregion
}
