/*
 * Holds numeric and text helpers for the formula evaluator. Two root finders each invert a Simpson
 * integral by a restarted step search: SolveByBisection calls IntegrateSimpson, which samples
 * ComputeFDensity, and FindQuantile calls IntegrateGammaDensity, which samples GammaDensity. Both
 * normalising paths rely on LogGamma. The character scanners walk formula text while counting
 * nesting between OpenBracket, closeDelimiter and 'q'. FormatRangeText picks the cell of a one-row
 * or one-column range that lines up with CurrentKey.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
    private double IntegrateSimpson(double upper, int degreesOfFreedom1, int degreesOfFreedom2)
    {
        // Starts with 32 intervals over [0, upper]; Simpson's rule needs an even count, and each
        // later pass doubles it.
        int intervals = 32;
        double lower = 0.0;
        double step = (upper - lower) / (double)intervals;
        double factor = step / 3.0;
        double ends = this.ComputeFDensity(lower, degreesOfFreedom1, degreesOfFreedom2) + this.ComputeFDensity(upper, degreesOfFreedom1, degreesOfFreedom2);
        double oddSum = 0.0;
        // Odd interior points get weight 4 and even interior points get weight 2, so result is
        // step/3 times the weighted sum.
        for (int k = 1; k < intervals; k += 2)
        {
            oddSum += 4.0 * this.ComputeFDensity(lower + k * step, degreesOfFreedom1, degreesOfFreedom2);
        }
        double evenSum = 0.0;
        for (int k = 2; k < intervals; k += 2)
        {
            evenSum += 2.0 * this.ComputeFDensity(lower + k * step, degreesOfFreedom1, degreesOfFreedom2);
        }
        double result = factor * (ends + evenSum + oddSum);
        double previous = result;
        double tolerance = 1E-07;
        // Each pass doubles the interval count, up to 10 times (32 to 32768), and stops once the
        // relative change drops below 1e-7.
        for (int iteration = 0; iteration < 10; iteration++)
        {
            intervals *= 2;
            // The old odd points become even points in the finer grid; oddSum already holds 4
            // times their sum, so halving it gives the weight 2 they need.
            evenSum += oddSum / 2.0;
            oddSum = 0.0;
            step = (upper - lower) / (double)intervals;
            // Only the odd k are new sample points; the even k were summed on earlier passes.
            for (int k = 0; k < intervals; k++)
            {
                if (k % 2 == 1)
                {
                    oddSum += this.ComputeFDensity(lower + step * k, degreesOfFreedom1, degreesOfFreedom2);
                }
            }
            oddSum = 4.0 * oddSum;
            factor = step / 3.0;
            result = factor * (ends + evenSum + oddSum);
            if (Math.Abs((result - previous) / previous) < tolerance)
            {
                return result;
            }
            previous = result;
        }
        return result;
    }

    private int FindDelimiterIndex(ref string text, string value, int startIndex)
    {
        int index = text.IndexOf(value, startIndex);
        // Returns directly when value is missing (-1) or sits at position 0, where no preceding
        // character exists to check.
        if (index <= 0)
        {
            return index;
        }
        // Skips each match whose preceding character is not in GetDelimiterChars(), so only a
        // match that starts a token is returned, or -1. Later matches are found from index+1 and
        // so are at least 1, which keeps text[index - 1] in range.
        while (index > -1 && GetDelimiterChars().IndexOf(text[index - 1]) == -1)
        {
            index = text.IndexOf(value, index + 1);
        }
        return index;
    }

    private int FindLastSpecialIndex(string text)
    {
        int result = -1;
        if (text.IndexOf('\u0092') <= -1)
        {
            return result;
        }
        int depth = 0;
        for (int i = text.Length - 1; i >= 0; i--)
        {
            if (text[i] == OpenBracket)
            {
                depth--;
            }
            else if (text[i] == closeDelimiter)
            {
                depth++;
            }
            else if (text[i] == '\u0092' && depth == 0)
            {
                return i;
            }
        }
        return result;
    }

    private int FindClosingIndex(string text)
    {
        bool inside = false;
        // Walking right to left, inside turns on at a closeDelimiter and off at an OpenBracket.
        // The result is the rightmost 'q' that has a closeDelimiter after it with no OpenBracket
        // in between, or -1.
        for (int i = text.Length - 1; i > -1; i--)
        {
            char current = text[i];
            if (current == 'q' && inside)
            {
                return i;
            }
            if (current == closeDelimiter)
            {
                inside = true;
            }
            else if (current == OpenBracket)
            {
                inside = false;
            }
        }
        return -1;
    }

    private bool IsWithinQuotes(string text, ref int index)
    {
        int depth = 0;
        // Advances the caller's index. On true it rests on the first GetQuoteChar() found while
        // the 'q' and OpenBracket counts balance; on false it equals text.Length.
        while (index < text.Length)
        {
            char current = text[index];
            if (current == 'q')
            {
                depth++;
            }
            else if (current == OpenBracket)
            {
                depth--;
            }
            else if (depth == 0 && current == GetQuoteChar())
            {
                return true;
            }
            index++;
        }
        return false;
    }

    private int FindLastQuoteIndex(string text)
    {
        int result = -1;
        if (text.IndexOf('\u0092') <= -1)
        {
            return result;
        }
        int depth = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == OpenBracket)
            {
                depth--;
            }
            else if (text[i] == closeDelimiter)
            {
                depth++;
            }
            else if (text[i] == '\u0092' && depth == 0)
            {
                return i;
            }
        }
        return result;
    }

    private bool TryReadQuoted(string text, ref int index)
    {
        int depth = 0;
        // Each 'q' opens a level that an OpenBracket closes. The method returns true with index on
        // the first OpenBracket that closes no level, and false with index at text.Length
        // otherwise.
        while (index < text.Length)
        {
            char current = text[index];
            if (current == 'q')
            {
                depth++;
            }
            else if (current == OpenBracket)
            {
                if (depth == 0)
                {
                    return true;
                }
                depth--;
            }
            index++;
        }
        return false;
    }

    private double SolveByBisection(double target, int degreesOfFreedom1, int degreesOfFreedom2)
    {
        // scale is Γ((d1+d2)/2) / (Γ(d1/2)·Γ(d2/2)) · (d1/d2)^(d1/2), computed through LogGamma so
        // large degrees of freedom do not overflow. It multiplies the integral and also seeds the
        // search.
        double scale = Math.Exp(this.LogGamma((degreesOfFreedom1 + degreesOfFreedom2) / 2.0) - this.LogGamma(degreesOfFreedom1 / 2.0) - this.LogGamma(degreesOfFreedom2 / 2.0) + degreesOfFreedom1 / 2.0 * Math.Log((double)degreesOfFreedom1 / (double)degreesOfFreedom2));
        double x = scale;
        double step;
        double value;
        double tolerance = 1E-07;
        int restarts = 3;
        // Up to 3 restarts of 100 steps each. Each restart halves x first, so the starting points
        // are scale/2, then x/2 of wherever the last run ended, and so on.
        while (restarts > 0)
        {
            restarts--;
            x /= 2.0;
            step = x / 2.0;
            for (int iteration = 0; iteration < 100; iteration++)
            {
                // value is 1 minus the scaled integral from 0 to x, so it falls as x grows. While
                // it is above target, x moves right by a fixed step; otherwise the step halves and
                // x moves back.
                value = 1.0 - scale * this.IntegrateSimpson(x, degreesOfFreedom1, degreesOfFreedom2);
                if (Math.Abs((value - target) / target) < tolerance)
                {
                    return x;
                }
                if (value > target)
                {
                    x += step;
                }
                else
                {
                    step /= 2.0;
                    // Clamps the step so x stays positive: if x - step would go below zero, x is
                    // halved instead.
                    if (x - step < 0.0)
                    {
                        step = x / 2.0;
                    }
                    x -= step;
                }
            }
        }
        // -1 marks that no x matched target within 1e-7 relative error.
        return -1.0;
    }

    private double GammaDensity(double shape, double scale, double x)
    {
        // Gamma density with the given shape and scale; the Gamma function comes from
        // exp(LogGamma(shape)).
        return Math.Pow(x / scale, shape - 1.0) * Math.Exp(-x / scale) / (scale * Math.Exp(this.LogGamma(shape)));
    }

    private double IntegrateGammaDensity(double shape, double scale, double upper)
    {
        // Simpson's rule from 0 to upper, starting with 4 intervals, so upper/12 equals step/3.
        // Only the density at upper enters ends; the x = 0 endpoint adds nothing.
        int intervals = 4;
        double step = upper / (double)intervals;
        double factor = upper / 12.0;
        double ends = this.GammaDensity(shape, scale, upper);
        double oddSum = 4.0 * (this.GammaDensity(shape, scale, step) + this.GammaDensity(shape, scale, 3.0 * step));
        double evenSum = 2.0 * this.GammaDensity(shape, scale, 2.0 * step);
        double result = factor * (ends + evenSum + oddSum);
        double previous = result;
        double tolerance = 1E-07;
        // Up to 30 doublings. factor halves with the step, and the old odd sum is folded into the
        // even sum as in IntegrateSimpson.
        for (int iteration = 0; iteration < 30; iteration++)
        {
            intervals *= 2;
            evenSum += oddSum / 2.0;
            oddSum = 0.0;
            step = upper / (double)intervals;
            for (int k = 0; k < intervals; k++)
            {
                if (k % 2 == 1)
                {
                    oddSum += this.GammaDensity(shape, scale, step * k);
                }
            }
            oddSum = 4.0 * oddSum;
            factor /= 2.0;
            result = factor * (ends + evenSum + oddSum);
            if (Math.Abs((result - previous) / previous) < tolerance)
            {
                return result;
            }
            previous = result;
        }
        return result;
    }

    private double FindQuantile(double probability, double shape, double scale)
    {
        double x;
        // The first guess uses the smaller of shape and scale, m, as m·|ln(m·p)|. For shape=2,
        // scale=1, p=0.5 this gives 1·|ln 0.5| ≈ 0.693, which the first restart halves to about
        // 0.347.
        if (shape > scale)
        {
            x = scale * Math.Abs(Math.Log(scale * probability));
        }
        else
        {
            x = shape * Math.Abs(Math.Log(shape * probability));
        }
        // Equal shape and scale replace the guess with the probability itself.
        if (shape == scale)
        {
            x = probability;
        }
        double step;
        double value;
        double tolerance = 1E-07;
        int restarts = 3;
        while (restarts > 0)
        {
            restarts--;
            x /= 2.0;
            step = x / 2.0;
            for (int iteration = 0; iteration < 100; iteration++)
            {
                value = this.IntegrateGammaDensity(shape, scale, x);
                if (Math.Abs((value - probability) / probability) < tolerance)
                {
                    return x;
                }
                // The integral rises with x, so x moves right while value is below probability;
                // otherwise the step halves and x steps back. This mirrors SolveByBisection.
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
            }
        }
        return -1.0;
    }

    private double LogGamma(double value)
    {
        double x = value;
        double product = 0.0;
        // For x < 7, the product x(x+1)…(x+k) is built until x reaches 7. Its negative log is
        // added back, which uses Γ(x) = Γ(x+k+1) / (x·…·(x+k)).
        if (x < 7.0)
        {
            product = x;
            x++;
            while (x < 7.0)
            {
                product *= x;
                x++;
            }
            product = -Math.Log(product);
        }
        double inverseSquare = 1.0 / (x * x);
        // The form of Stirling's series: (x − ½)·ln x − x, plus StirlingCoefficients[0], plus a
        // polynomial in 1/x² over x, evaluated Horner-style.
        return product + (x - 0.5) * Math.Log(x) - x + FormulaEvaluator.StirlingCoefficients[0] + (((-FormulaEvaluator.StirlingCoefficients[1] * inverseSquare + FormulaEvaluator.StirlingCoefficients[2]) * inverseSquare - FormulaEvaluator.StirlingCoefficients[3]) * inverseSquare + FormulaEvaluator.StirlingCoefficients[4]) / x;
    }

    public int GetCount()
    {
        return this.FormulaVersion;
    }

    private string FormatRangeText(string range)
    {
        string result = "";
        // The first and last expanded cells give the range's bounds. If their trailing numbers
        // match, the range is one row; otherwise the column indexes are compared.
        string[] cells = ExpandRange(range);
        int last = cells.Length - 1;
        int firstRow = ParseTrailingNumber(cells[0]);
        if (firstRow == ParseTrailingNumber(cells[last]))
        {
            int firstColumn = ParseColumnIndex(cells[0]);
            int lastColumn = ParseColumnIndex(cells[last]);
            int currentColumn = ParseColumnIndex(CurrentKey);
            // For a one-row range, the current cell's column must fall within the range's columns.
            // For B3:E3 with CurrentKey D7, column D and row 3 are passed to the format string.
            if (currentColumn >= firstColumn && currentColumn <= lastColumn)
            {
                result = string.Format(RecordTableEnumerator.b("", 11), CellAddressFormatter2.GetColumnName(currentColumn), firstRow);
            }
        }
        else
        {
            int column = ParseColumnIndex(cells[0]);
            // A range that spans several rows and several columns yields the empty string, as does
            // a current cell outside the range's span.
            if (column == ParseColumnIndex(cells[last]))
            {
                int lastRow = ParseTrailingNumber(cells[last]);
                int currentRow = ParseTrailingNumber(CurrentKey);
                if (currentRow >= firstRow && currentRow <= lastRow)
                {
                    result = string.Format(RecordTableEnumerator.b("", 11), CellAddressFormatter2.GetColumnName(column), currentRow);
                }
            }
        }
        return result;
    }
}
