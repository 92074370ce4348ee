/*
 * Represents a fraction as a pair of doubles and finds a rational approximation of a real number
 * through its continued-fraction expansion. Approximate calls AppendTerm to extend a list of
 * terms, rebuilds a fraction from all terms with FromContinuedFraction, and keeps the closest one.
 * It stops when a denominator grows past the digit limit or the expansion ends.
 * FromContinuedFraction folds the terms from the last one backwards using Invert and Add, and Add
 * reduces each sum by GreatestCommonDivisor.
 */
using System;
using System.Collections.Generic;

internal partial class Fraction
{
    /// <summary>
    /// Upper bound applied to the caller's digit limit in Approximate.
    /// </summary>
    private const int MaxDenominatorDigits = 9;
    /// <summary>
    /// Residuals below this are treated as zero, which ends the expansion.
    /// </summary>
    private const double Epsilon = 1e-09;
    private double numerator;
    private double denominator;

    public Fraction(double numerator, double denominator)
    {
        if (denominator == 0.0)
        {
            throw new ArgumentOutOfRangeException("m_Denominator");
        }
        this.numerator = numerator;
        this.denominator = denominator;
    }

    public Fraction(double numerator) : this(numerator, 1.0)
    {
    }

    public double Numerator
    {
        get
        {
            return this.numerator;
        }
        set
        {
            this.numerator = value;
        }
    }

    public double Denominator
    {
        get
        {
            return this.denominator;
        }
        set
        {
            this.denominator = value;
        }
    }

    public int DenominatorDigits
    {
        get
        {
            // Counts the digits of the integer part: 125 gives a Log10 of about 2.1, truncated to
            // 2, plus one, so 3.
            return ((int) Math.Log10(this.Denominator)) + 1;
        }
    }

    public static Fraction Add(Fraction first, Fraction second)
    {
        // Cross-multiplied sum, with the local names swapped so this variable holds the numerator.
        // For 1/4 + 1/4 this gives 8 over 16, the divisor is 8, and the result is 1/2.
        double denominator = (first.Numerator * second.Denominator) + (first.Denominator * second.Numerator);
        double numerator = second.Denominator * first.Denominator;
        double num3 = GreatestCommonDivisor(denominator, numerator);
        denominator /= num3;
        numerator /= num3;
        return new Fraction(denominator, numerator);
    }

    public static double ToDouble(Fraction fraction)
    {
        return (fraction.Numerator / fraction.Denominator);
    }

    public static Fraction FromContinuedFraction(List<double> terms)
    {
        if (terms == null)
        {
            throw new ArgumentNullException("listInundertminatesBinary");
        }
        int count = terms.Count;
        Fraction fraction = null;
        double term;
        int index;
        if (count > 0)
        {
            // Works back from the last term, each step inverting the running fraction and adding
            // the next earlier term. For [0, 1, 3] this gives 3/1, then 1/3 + 1 = 4/3, then 3/4 +
            // 0 = 3/4. An empty list yields null.
            term = terms[count - 1];
            fraction = new Fraction(term, 1.0);
            index = count - 2;
            while (index >= 0)
            {
                term = terms[index];
                fraction = Add(fraction.Invert(), FromDouble(term));
                index--;
            }
        }
        return fraction;
    }

    public static Fraction FromDouble(double value)
    {
        return new Fraction(value);
    }

    public Fraction Invert()
    {
        // Swaps in place and returns the same instance, so any caller holding it sees the change.
        double numerator = this.numerator;
        this.numerator = this.denominator;
        this.denominator = numerator;
        return this;
    }

    public static Fraction Approximate(double value, int maxDenominatorDigits)
    {
        if (maxDenominatorDigits < 1)
        {
            throw new ArgumentOutOfRangeException("maxDenominatorDigitsCount");
        }
        maxDenominatorDigits = Math.Min(maxDenominatorDigits, MaxDenominatorDigits);
        List<double> terms = new List<double>();
        double residual = value;
        // The first term is the floor of the value itself. A value within Epsilon of zero adds no
        // term, so FromContinuedFraction returns null and zero is returned.
        residual = AppendTerm(terms, residual);
        Fraction best = FromContinuedFraction(terms);
        if (best == null)
        {
            return new Fraction(0.0);
        }
        double bestError = GetError(best, value);
        while (Math.Abs(residual) > Epsilon)
        {
            residual = AppendTerm(terms, residual);
            Fraction candidate = FromContinuedFraction(terms);
            // Once a candidate's denominator exceeds the digit limit the search stops, keeping the
            // best earlier candidate.
            if (candidate.DenominatorDigits > maxDenominatorDigits)
            {
                break;
            }
            double error = GetError(candidate, value);
            if (error < bestError)
            {
                best = candidate;
                bestError = error;
            }
        }
        return best;
    }

    private static double GreatestCommonDivisor(double first, double second)
    {
        // Both operands are rounded to whole numbers before Euclid's algorithm runs. A zero
        // smaller value returns 1, so the divisions in Add leave the fraction unchanged.
        double larger = Math.Round(Math.Max(first, second));
        double smaller = Math.Round(Math.Min(first, second));
        double remainder = larger % smaller;
        if (smaller == 0.0)
        {
            return 1.0;
        }
        while (remainder != 0.0)
        {
            larger = smaller;
            smaller = remainder;
            remainder = Math.Round(larger % smaller);
        }
        return smaller;
    }

    private static double GetError(Fraction fraction, double value)
    {
        return Math.Abs((double) (ToDouble(fraction) - value));
    }

    private static double AppendTerm(List<double> terms, double residual)
    {
        int num;
        // Terms after the first come from the reciprocal of the previous fractional remainder,
        // while the first uses the value directly. A residual under Epsilon returns 0 without
        // adding a term.
        if (Math.Abs(residual) >= Epsilon)
        {
            num = terms.Count;
            if (num > 0)
            {
                residual = 1.0 / residual;
            }
        }
        else
        {
            return 0.0;
        }
        double item = Math.Floor(residual);
        terms.Add(item);
        // Returns the fractional part left after the floor, which the next call inverts.
        return (residual - item);
    }

    public override string ToString()
    {
        return (this.numerator.ToString() + "/" + this.denominator);
    }
}
