/*
 * Numerical integration routines for an integrand supplied by a subclass through Evaluate. Four
 * routines (iterative, Simpson, Romberg, epsilon) share one pattern: start from a single trapezoid
 * on [lower, upper], halve the step each pass while adding only the new midpoints, and stop once
 * successive estimates differ by less than epsilon. They differ in how they extrapolate from those
 * trapezoid values. The adaptive routine instead splits intervals recursively and adds accepted
 * pieces into a shared one-element array. The Gauss routines apply fixed five-point rules, and the
 * oscillatory routine sums an integration-by-parts series from derivatives the caller supplies.
 */
using System;

internal abstract partial class NumericalIntegrator
{
    /// <summary>
    /// The integrand; every routine here reaches the function only through this call.
    /// </summary>
    public abstract double Evaluate(double x);

    public double IntegrateIterativeSimpson(double lower, double upper, double epsilon)
    {
        double result = 0.0;
        double fLower = Evaluate(lower);
        double fUpper = Evaluate(upper);
        int intervals = 1;
        double h = upper - lower;
        double previous = h * (fLower + fUpper) / 2.0;
        // Starting above epsilon forces at least one refinement pass.
        double error = epsilon + 1.0;
        while (error >= epsilon)
        {
            double sum = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                // Midpoints of the current intervals, which are exactly the points the next
                // halving adds; with intervals = 1 this is the single point lower + h/2.
                double x = lower + (k + 0.5) * h;
                sum += Evaluate(x);
            }
            // New trapezoid value from the old one plus the new midpoints. For f(x) = x on [0, 2]:
            // previous = 2, sum = f(1) = 1, result = (2 + 2)/2 = 2, error = 0, so the loop ends.
            result = (previous + h * sum) / 2.0;
            error = Math.Abs(previous - result);
            previous = result;
            intervals += intervals;
            h /= 2.0;
        }
        return result;
    }

    public double IntegrateSimpson(double lower, double upper, double epsilon)
    {
        double result = 0.0;
        int intervals = 1;
        double h = upper - lower;
        double trapezoid = h * (Evaluate(lower) + Evaluate(upper)) / 2.0;
        double previous = trapezoid;
        double error = epsilon + 1.0;
        while (error >= epsilon)
        {
            double sum = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                double x = lower + (k + 0.5) * h;
                sum += Evaluate(x);
            }
            double refined = (trapezoid + h * sum) / 2.0;
            // Richardson step (4·T(h/2) − T(h))/3, which gives the Simpson value.
            result = (4.0 * refined - trapezoid) / 3.0;
            // On the first pass previous is still the plain trapezoid, so the first comparison is
            // Simpson against trapezoid.
            error = Math.Abs(result - previous);
            trapezoid = refined;
            previous = result;
            intervals += intervals;
            h /= 2.0;
        }
        return result;
    }

    public double IntegrateAdaptive(double lower, double upper, double minStep, double tolerance)
    {
        // One-element array shared by every recursive call as the running total.
        double[] sum = new double[2];
        double h = upper - lower;
        sum[0] = 0.0;
        double fLower = Evaluate(lower);
        double fUpper = Evaluate(upper);
        // Trapezoid over the whole interval, the coarse estimate the first step compares against.
        double whole = h * (fLower + fUpper) / 2.0;
        AdaptiveStep(lower, upper, h, fLower, fUpper, whole, tolerance, minStep, sum);
        return sum[0];
    }

    private void AdaptiveStep(double lower, double upper, double h, double fLower, double fUpper, double whole, double tolerance, double minStep, double[] sum)
    {
        double middle = lower + h / 2.0;
        // Each step evaluates only its midpoint; the end values are passed down from the parent.
        double fMiddle = Evaluate(middle);
        double left = h * (fLower + fMiddle) / 4.0;
        double right = h * (fMiddle + fUpper) / 4.0;
        double error = Math.Abs(whole - (left + right));
        // If the half-width falls below minStep, the two-panel sum is accepted whatever its error.
        if (error < tolerance || h / 2.0 < minStep)
        {
            sum[0] = sum[0] + (left + right);
            return;
        }
        double halfStep = h / 2.0;
        // Dividing the tolerance by 1.4 rather than 2 gives each half more than half of the
        // parent's tolerance.
        double halfTolerance = tolerance / 1.4;
        AdaptiveStep(lower, middle, halfStep, fLower, fMiddle, left, halfTolerance, minStep, sum);
        AdaptiveStep(middle, upper, halfStep, fMiddle, fUpper, right, halfTolerance, minStep, sum);
    }

    public double IntegrateRomberg(double lower, double upper, double epsilon)
    {
        double result = 0.0;
        // Holds the latest Romberg row; 14 slots because level can reach 13 and is incremented
        // before table[level - 1] is written.
        double[] table = new double[14];
        double h = upper - lower;
        table[0] = h * (Evaluate(lower) + Evaluate(upper)) / 2.0;
        int level = 1;
        int intervals = 1;
        double error = epsilon + 1.0;
        // At most 13 rows; after that the last result is returned even if it has not converged.
        while (error >= epsilon && level <= 13)
        {
            double value = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                double x = lower + (k + 0.5) * h;
                value += Evaluate(x);
            }
            value = (table[0] + h * value) / 2.0;
            double factor = 1.0;
            // Walks across the new row with factors 4, 16, 64, …, replacing each old entry with
            // the new row's entry before it is used again.
            for (int j = 1; j <= level; j++)
            {
                factor = 4.0 * factor;
                result = (factor * value - table[j - 1]) / (factor - 1.0);
                table[j - 1] = value;
                value = result;
            }
            // Difference between the last two entries of the new row. At level 1 this is |(4T1 −
            // T0)/3 − T1|.
            error = Math.Abs(result - table[level - 1]);
            level++;
            table[level - 1] = result;
            intervals += intervals;
            h /= 2.0;
        }
        return result;
    }

    public double IntegrateEpsilon(double lower, double upper, double epsilon)
    {
        double result = 0.0;
        // steps holds the step sizes h, h/2, …; fractions holds the continued-fraction
        // coefficients in step size. Both have 10 slots because level stops at 10.
        double[] steps = new double[10];
        double[] fractions = new double[10];
        int level = 1;
        int intervals = 1;
        double h = upper - lower;
        steps[0] = h;
        double trapezoid = h * (Evaluate(lower) + Evaluate(upper)) / 2.0;
        double previous = trapezoid;
        fractions[0] = previous;
        double error = 1.0 + epsilon;
        while (error >= epsilon && level <= 9)
        {
            double sum = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                double x = lower + (k + 0.5) * h;
                sum += Evaluate(x);
            }
            double refined = (trapezoid + h * sum) / 2.0;
            level++;
            steps[level - 1] = steps[level - 2] / 2.0;
            result = refined;
            bool degenerate = false;
            int j = 2;
            while (!degenerate && j <= level)
            {
                double denominator = result - fractions[j - 2];
                // Tests whether the denominator is negligible next to 1; dividing by it would then
                // blow up.
                if (Math.Abs(denominator) + 1.0 != 1.0)
                    result = (steps[level - 1] - steps[j - 2]) / denominator;
                else
                    degenerate = true;
                j++;
            }
            fractions[level - 1] = result;
            if (degenerate)
                fractions[level - 1] = 1e+35;
            result = fractions[level - 1];
            // Evaluates the continued fraction backwards at step size zero, extrapolating the
            // trapezoid values to h → 0.
            for (j = level; j >= 2; j--)
                result = fractions[j - 2] - steps[j - 2] / result;
            error = Math.Abs(result - previous);
            previous = result;
            trapezoid = refined;
            h /= 2.0;
            intervals += intervals;
        }
        return result;
    }

    public double IntegrateOscillatory(double lower, double upper, int frequency, int derivativeCount, double[] lowerDerivatives, double[] upperDerivatives, double[] result)
    {
        double[] sinLower = new double[4];
        double[] sinUpper = new double[4];
        double[] cosLower = new double[4];
        double[] cosUpper = new double[4];
        // Each table lists the function, then its first, second and third derivatives divided by
        // successive powers of frequency; derivative k uses entry k mod 4.
        double sa = Math.Sin(frequency * lower);
        double sb = Math.Sin(frequency * upper);
        double ca = Math.Cos(frequency * lower);
        double cb = Math.Cos(frequency * upper);
        sinLower[0] = sa;
        sinLower[1] = ca;
        sinLower[2] = -sa;
        sinLower[3] = -ca;
        sinUpper[0] = sb;
        sinUpper[1] = cb;
        sinUpper[2] = -sb;
        sinUpper[3] = -cb;
        cosLower[0] = ca;
        cosLower[1] = -sa;
        cosLower[2] = -ca;
        cosLower[3] = sa;
        cosUpper[0] = cb;
        cosUpper[1] = -sb;
        cosUpper[2] = -cb;
        cosUpper[3] = sb;
        result[0] = 0.0;
        result[1] = 0.0;
        int power = 1;
        for (int k = 0; k <= derivativeCount - 1; k++)
        {
            int phase = k;
            while (phase >= 4)
                phase -= 4;
            // power is frequency^(k+1) as an int; it divides the k-th derivative term.
            power *= frequency;
            // result[0] accumulates the series for the integral of f·cos(frequency·x), and
            // result[1] accumulates the series for f·sin once it is negated below. result needs at
            // least two slots, and both derivative arrays need derivativeCount entries.
            result[0] = result[0] + (upperDerivatives[k] * sinUpper[phase] - lowerDerivatives[k] * sinLower[phase]) / (1.0 * power);
            result[1] = result[1] + (upperDerivatives[k] * cosUpper[phase] - lowerDerivatives[k] * cosLower[phase]) / (1.0 * power);
        }
        result[1] = -result[1];
        return result[0];
    }

    public double IntegrateGaussLegendre(double lower, double upper, double epsilon)
    {
        double result = 0.0;
        double[] nodes = new double[] { -0.9061798459, -0.5384693101, 0.0, 0.5384693101, 0.9061798459 };
        double[] weights = new double[] { 0.2369268851, 0.4786286705, 0.5688888889, 0.4786286705, 0.2369268851 };
        int parts = 1;
        double h = upper - lower;
        // Refinement also stops once the subinterval width reaches a thousandth of the full width.
        double minStep = Math.Abs(0.001 * h);
        // A huge starting previous keeps the first pass from passing the convergence test.
        double previous = 1e+35;
        double error = epsilon + 1.0;
        while (error >= epsilon && Math.Abs(h) > minStep)
        {
            result = 0.0;
            for (int k = 1; k <= parts; k++)
            {
                double left = lower + (k - 1.0) * h;
                double right = lower + k * h;
                double partSum = 0.0;
                for (int j = 0; j <= 4; j++)
                {
                    // Maps the nodes from [-1, 1] onto [left, right].
                    double x = ((right - left) * nodes[j] + (right + left)) / 2.0;
                    partSum += Evaluate(x) * weights[j];
                }
                result += partSum;
            }
            // All subintervals share width h, so the half-width factor is applied once to the
            // total.
            result = result * h / 2.0;
            // Relative change, with 1 added to the denominator so that results near zero are
            // judged by absolute change.
            error = Math.Abs(result - previous) / (1.0 + Math.Abs(result));
            previous = result;
            // The number of parts grows by one per pass rather than doubling.
            parts++;
            h = (upper - lower) / parts;
        }
        return result;
    }

    /// <summary>
    /// Fixed five-point rule with no interval arguments: a weighted sum of Evaluate at built-in
    /// nodes.
    /// </summary>
    public double IntegrateGaussLaguerre()
    {
        double[] nodes = new double[] { 0.2635599, 1.4134029, 3.596426, 7.0858099, 12.6408 };
        double[] weights = new double[] { 0.6790941054, 1.638487956, 2.769426772, 4.315944, 7.10489623 };
        double result = 0.0;
        for (int i = 0; i <= 4; i++)
        {
            double x = nodes[i];
            result += weights[i] * Evaluate(x);
        }
        return result;
    }

    /// <summary>
    /// Fixed five-point rule whose nodes and weights are symmetric about zero.
    /// </summary>
    public double IntegrateGaussHermite()
    {
        double[] nodes = new double[] { -2.020182, -0.9585719, 0.0, 0.9585719, 2.020182 };
        double[] weights = new double[] { 1.181469599, 0.9865791417, 0.9453089237, 0.9865791417, 1.181469599 };
        double result = 0.0;
        for (int i = 0; i <= 4; i++)
        {
            double x = nodes[i];
            result += weights[i] * Evaluate(x);
        }
        return result;
    }
}
