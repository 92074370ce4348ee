using System;

/// <summary>
/// Every routine here samples the integrand only through Evaluate, so a subclass supplies f and
/// inherits all of them; the class holds no fields, so calls share no state.
/// </summary>
internal abstract class Integrator
{
    public abstract double Evaluate(double x);

    public Integrator()
    {
    }

    // Variable-step trapezoidal method
    public double IntegrateTrapezoidal(double lower, double upper, double tolerance)
    {
        double result = 0.0;
        double fLower = Evaluate(lower);
        double fUpper = Evaluate(upper);
        int intervals = 1;
        double step = upper - lower;
        // One-interval trapezoid estimate. Each pass halves the width and reuses the old estimate,
        // so only new midpoints are evaluated; for f(x)=x² on [0,1] this gives 0.5, then with
        // f(0.5)=0.25 it gives (0.5 + 1·0.25)/2 = 0.375.
        double previous = step * (fLower + fUpper) / 2.0;
        double error = tolerance + 1;
        // Stops when two successive estimates differ by less than tolerance; tolerance+1 forces at
        // least one pass. The interval count doubles each pass, so the cost of a pass doubles too.
        while (error >= tolerance)
        {
            double sum = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                double x = lower + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            result = (previous + step * sum) / 2.0;
            error = Math.Abs(previous - result);
            previous = result;
            intervals += intervals;
            step /= 2.0;
        }
        return result;
    }

    // Variable-step Simpson method
    public double IntegrateSimpson(double lower, double upper, double tolerance)
    {
        double result = 0.0;
        int intervals = 1;
        double step = upper - lower;
        double trapezoid = step * (Evaluate(lower) + Evaluate(upper)) / 2.0;
        double previous = trapezoid;
        double error = tolerance + 1;
        while (error >= tolerance)
        {
            double sum = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                double x = lower + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            double refined = (trapezoid + step * sum) / 2.0;
            // Combines the trapezoids at widths h and h/2 into a Simpson value; with the x²
            // example (4·0.375 − 0.5)/3 = 1/3, which is exact, so the next pass repeats it and
            // returns with error 0.
            result = (4.0 * refined - trapezoid) / 3.0;
            // Successive Simpson values are compared; previous starts as the one-interval
            // trapezoid, so the first pass is measured against that.
            error = Math.Abs(result - previous);
            trapezoid = refined;
            previous = result;
            intervals += intervals;
            step /= 2.0;
        }
        return result;
    }

    public double IntegrateAdaptiveSimpson(double lower, double upper, double minStep, double tolerance)
    {
        double width = upper - lower;
        // One-element array used as an accumulator shared by every recursive call; each accepted
        // piece adds into sum[0].
        double[] sum = new double[2];
        sum[0] = 0.0;
        double fLower = Evaluate(lower);
        double fUpper = Evaluate(upper);
        // The starting estimate is the whole-interval trapezoid, which the first step compares
        // with the sum of its two half trapezoids.
        double estimate = width * (fLower + fUpper) / 2.0;
        AdaptiveSimpsonStep(lower, upper, width, fLower, fUpper, estimate, tolerance, minStep, sum);
        return sum[0];
    }

    // Adaptive Simpson method
    private void AdaptiveSimpsonStep(double left, double right, double width, double fLeft, double fRight, double estimate, double tolerance, double minWidth, double[] sum)
    {
        double middle = left + width / 2.0;
        double fMiddle = Evaluate(middle);
        double leftPart = width * (fLeft + fMiddle) / 4.0;
        double rightPart = width * (fMiddle + fRight) / 4.0;
        // The error is the change between the parent trapezoid and the sum of its two half
        // trapezoids; endpoint values are passed down, so each call evaluates only its midpoint.
        double error = Math.Abs(estimate - (leftPart + rightPart));
        // A piece is accepted when that change is below tolerance or another halving would go
        // under minWidth, which bounds recursion depth on rough integrands.
        if (error < tolerance || width / 2.0 < minWidth)
        {
            sum[0] += leftPart + rightPart;
            return;
        }
        double halfWidth = width / 2.0;
        // Each half gets tolerance/1.4, more than half its parent's allowance.
        double halfTolerance = tolerance / 1.4;
        // The left half is finished before the right, so sum[0] grows from lower towards upper.
        AdaptiveSimpsonStep(left, middle, halfWidth, fLeft, fMiddle, leftPart, halfTolerance, minWidth, sum);
        AdaptiveSimpsonStep(middle, right, halfWidth, fMiddle, fRight, rightPart, halfTolerance, minWidth, sum);
    }

    // Romberg method
    public double IntegrateRomberg(double lower, double upper, double tolerance)
    {
        double result = 0.0;
        // table holds the latest Romberg row, entry j being its j-th extrapolation; the cap of 13
        // levels keeps the write at table[level] within the 14 entries.
        double[] table = new double[14];
        double step = upper - lower;
        table[0] = step * (Evaluate(lower) + Evaluate(upper)) / 2.0;
        int level = 1;
        int intervals = 1;
        double error = tolerance + 1;
        while (error >= tolerance && level <= 13)
        {
            double sum = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                double x = lower + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            // table[0] still holds the previous trapezoid here, so this yields the trapezoid at
            // the current halved width.
            sum = (table[0] + step * sum) / 2.0;
            double factor = 1.0;
            for (int j = 1; j <= level; j++)
            {
                factor = 4.0 * factor;
                // Extrapolates with factor 4^j; each old row entry is read before it is
                // overwritten by the new row's value. On the first pass (4·T1 − T0)/3 is Simpson's
                // value.
                result = (factor * sum - table[j - 1]) / (factor - 1.0);
                table[j - 1] = sum;
                sum = result;
            }
            // table[level-1] now holds the new row's second-to-last entry, so error is what the
            // last extrapolation changed.
            error = Math.Abs(result - table[level - 1]);
            level++;
            // Appends the new diagonal value, lengthening the stored row by one for the next pass.
            table[level - 1] = result;
            intervals += intervals;
            step /= 2.0;
        }
        return result;
    }

    // Continued-fraction extrapolation method
    public double IntegrateEpsilon(double lower, double upper, double tolerance)
    {
        double result = 0.0;
        // steps holds the widths h, h/2, h/4, … and coefficients the continued-fraction
        // coefficients built from trapezoid values at those widths; the cap of 9 levels keeps
        // index level-1 within 10 entries.
        double[] steps = new double[10];
        double[] coefficients = new double[10];
        int level = 1;
        int intervals = 1;
        double step = upper - lower;
        steps[0] = step;
        double trapezoid = step * (Evaluate(lower) + Evaluate(upper)) / 2.0;
        double previous = trapezoid;
        coefficients[0] = previous;
        double error = 1.0 + tolerance;
        while (error >= tolerance && level <= 9)
        {
            double sum = 0.0;
            for (int k = 0; k <= intervals - 1; k++)
            {
                double x = lower + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            double refined = (trapezoid + step * sum) / 2.0;
            level++;
            steps[level - 1] = steps[level - 2] / 2.0;
            result = refined;
            bool degenerate = false;
            int j = 2;
            while (!degenerate && j <= level)
            {
                // Builds the new coefficient by inverse differences against each earlier
                // coefficient: (h_new − h_j)/(value − c_j).
                double difference = result - coefficients[j - 2];
                // A difference too small to change 1.0 in double arithmetic counts as zero, which
                // stops the loop before that division.
                if (Math.Abs(difference) + 1.0 != 1.0)
                {
                    result = (steps[level - 1] - steps[j - 2]) / difference;
                }
                else
                {
                    degenerate = true;
                }
                j++;
            }
            coefficients[level - 1] = result;
            if (degenerate)
            {
                // A huge coefficient makes its term steps/coefficient nearly zero, cutting the
                // fraction off at the previous level.
                coefficients[level - 1] = 1e35;
            }
            result = coefficients[level - 1];
            // Evaluates the continued fraction bottom-up at width zero, which is why each term
            // subtracts steps/result; that extrapolated value is what gets compared with the
            // previous pass.
            for (j = level; j >= 2; j--)
            {
                result = coefficients[j - 2] - steps[j - 2] / result;
            }
            error = Math.Abs(result - previous);
            previous = result;
            trapezoid = refined;
            step /= 2.0;
            intervals += intervals;
        }
        return result;
    }

    // Oscillatory integral of f(x)·cos(mx) and f(x)·sin(mx) from endpoint derivatives
    public double IntegrateFourier(double lower, double upper, int frequency, int count, double[] derivativesAtLower, double[] derivativesAtUpper, double[] result)
    {
        // Each table repeats every four derivatives: sin θ, cos θ, −sin θ, −cos θ for the sine
        // tables and cos θ, −sin θ, −cos θ, sin θ for the cosine tables.
        double[] sinLower = new double[4];
        double[] sinUpper = new double[4];
        double[] cosLower = new double[4];
        double[] cosUpper = new double[4];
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
        // Repeated integration by parts: term k uses the k-th derivatives of f at both ends, so
        // both derivative arrays need count entries and result needs two.
        for (int k = 0; k <= count - 1; k++)
        {
            int index = k;
            // Reduces k to k mod 4 to pick the derivative pattern.
            while (index >= 4)
            {
                index -= 4;
            }
            // power becomes frequency^(k+1) before use; as an int it must stay within int range
            // for every k up to count-1.
            power *= frequency;
            result[0] += (derivativesAtUpper[k] * sinUpper[index] - derivativesAtLower[k] * sinLower[index]) / (1.0 * power);
            result[1] += (derivativesAtUpper[k] * cosUpper[index] - derivativesAtLower[k] * cosLower[index]) / (1.0 * power);
        }
        // Negation turns the accumulated sum into the integral of f(x)·sin(mx); result[0] holds
        // the cosine integral, which is also returned.
        result[1] = -result[1];
        return result[0];
    }

    // Compound Gauss-Legendre method
    public double IntegrateGaussLegendre(double lower, double upper, double tolerance)
    {
        double result = 0.0;
        // Five-point Legendre nodes and weights on [−1,1], exact for polynomials up to degree 9 on
        // each part.
        double[] nodes = new double[] { -0.9061798459, -0.5384693101, 0.0, 0.5384693101, 0.9061798459 };
        double[] weights = new double[] { 0.2369268851, 0.4786286705, 0.5688888889, 0.4786286705, 0.2369268851 };
        // parts grows by one per pass and every part is re-evaluated, so the pass with p parts
        // costs 5p evaluations.
        int parts = 1;
        double step = upper - lower;
        double minStep = Math.Abs(0.001 * step);
        double previous = 1e35;
        double error = tolerance + 1;
        // The width limit ends the loop once parts would reach 1000, so it runs at most 999
        // passes; if upper equals lower the loop never runs and 0 is returned.
        while (error >= tolerance && Math.Abs(step) > minStep)
        {
            result = 0.0;
            for (int k = 1; k <= parts; k++)
            {
                double left = lower + (k - 1.0) * step;
                double right = lower + k * step;
                double partSum = 0.0;
                for (int j = 0; j <= 4; j++)
                {
                    // Maps node t from [−1,1] into [left, right].
                    double x = ((right - left) * nodes[j] + (right + left)) / 2.0;
                    partSum += Evaluate(x) * weights[j];
                }
                result += partSum;
            }
            // All parts share the width step, so one factor step/2 scales the whole sum.
            result = result * step / 2.0;
            // Relative change; previous starts at 1e35, so the first pass's error is near
            // 1e35/(1+|result|), which keeps the loop going unless tolerance is huge.
            error = Math.Abs(result - previous) / (1.0 + Math.Abs(result));
            previous = result;
            parts++;
            step = (upper - lower) / parts;
        }
        return result;
    }

    // Gauss-Laguerre method
    public double IntegrateGaussLaguerre()
    {
        // The weights equal the standard Laguerre weights multiplied by e^x at each node, so the
        // sum approximates the integral of Evaluate itself over [0, ∞) rather than of e^−x times
        // it.
        double[] nodes = new double[] { 0.2635599, 1.4134029, 3.596426, 7.0858099, 12.6408 };
        double[] weights = new double[] { 0.6790941054, 1.638487956, 2.769426772, 4.315944, 7.10489623 };
        double sum = 0.0;
        for (int k = 0; k <= 4; k++)
        {
            double x = nodes[k];
            sum += weights[k] * Evaluate(x);
        }
        return sum;
    }

    // Gauss-Hermite method
    public double IntegrateGaussHermite()
    {
        // Likewise these weights carry the factor e^(x²) at each node, so the sum approximates the
        // integral of Evaluate over the whole real line.
        double[] nodes = new double[] { -2.020182, -0.9585719, 0.0, 0.9585719, 2.020182 };
        double[] weights = new double[] { 1.181469599, 0.9865791417, 0.9453089237, 0.9865791417, 1.181469599 };
        double sum = 0.0;
        for (int k = 0; k <= 4; k++)
        {
            double x = nodes[k];
            sum += weights[k] * Evaluate(x);
        }
        return sum;
    }
}
