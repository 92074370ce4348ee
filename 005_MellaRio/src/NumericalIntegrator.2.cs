/*
 * Numerically integrates a function that a derived class supplies through Evaluate. Four methods
 * share one refinement loop: each starts from a single trapezoid over the interval, then on every
 * pass adds the midpoints of the current panels, halves the spacing and doubles the panel count,
 * and finally compares or extrapolates the estimates in its own way. The other methods split the
 * interval recursively, sum a fixed five-point rule over a growing number of equal panels, sum
 * fixed nodes with no bounds at all, or add up an integration-by-parts series from derivatives the
 * caller supplies.
 */
using System;

internal abstract partial class NumericalIntegrator
{
    /// <summary>
    /// This is the integrand that the quadrature methods below sample.
    /// </summary>
    public abstract double Evaluate(double x);

    public NumericalIntegrator()
    {
    }

    /// <summary>
    /// Keeps halving the spacing of a composite trapezoid estimate until two successive estimates
    /// differ by less than tolerance, and returns the last one. There is no pass limit.
    /// </summary>
    public double IntegrateAdaptiveSimpson(double lowerBound, double upperBound, double tolerance)
    {
        double result = 0.0;
        double lowerValue = Evaluate(lowerBound);
        double upperValue = Evaluate(upperBound);
        int count = 1;
        double step = upperBound - lowerBound;
        double trapezoid = step * (lowerValue + upperValue) / 2.0;
        // Starting the error above tolerance forces at least one refinement pass.
        double error = tolerance + 1.0;
        while (error >= tolerance)
        {
            double sum = 0.0;
            // Visits the midpoint of each current panel. On the first pass the step is b-a, so the
            // single point is a+(b-a)/2. On the next pass count is 2 and the step is (b-a)/2,
            // giving a+(b-a)/4 and a+3(b-a)/4.
            for (int k = 0; k <= count - 1; k++)
            {
                double x = lowerBound + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            // Halving the old estimate and adding half the spacing times the new midpoint sum
            // gives the trapezoid estimate on twice as many panels, without evaluating the old
            // points again.
            result = (trapezoid + step * sum) / 2.0;
            error = Math.Abs(trapezoid - result);
            trapezoid = result;
            count += count;
            step /= 2.0;
        }
        return result;
    }

    /// <summary>
    /// Uses the same halving loop, but each pass combines the old and new trapezoid estimates as
    /// (4*refined - trapezoid)/3. It stops when two successive combined values differ by less than
    /// tolerance.
    /// </summary>
    public double IntegrateSimpsonRichardson(double lowerBound, double upperBound, double tolerance)
    {
        double result = 0.0;
        int count = 1;
        double step = upperBound - lowerBound;
        double trapezoid = step * (Evaluate(lowerBound) + Evaluate(upperBound)) / 2.0;
        // This seed makes the first pass compare the combined value against the one-panel
        // trapezoid.
        double previous = trapezoid;
        double error = tolerance + 1.0;
        while (error >= tolerance)
        {
            double sum = 0.0;
            for (int k = 0; k <= count - 1; k++)
            {
                double x = lowerBound + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            double refined = (trapezoid + step * sum) / 2.0;
            result = (4.0 * refined - trapezoid) / 3.0;
            error = Math.Abs(result - previous);
            trapezoid = refined;
            previous = result;
            count += count;
            step /= 2.0;
        }
        return result;
    }

    /// <summary>
    /// Returns the total, over the leaf intervals of a recursive bisection, of their two-half
    /// trapezoid estimates. The accumulator is a one-element running total that every recursive
    /// call shares by reference.
    /// </summary>
    public double IntegrateAdaptiveTrapezoid(double lowerBound, double upperBound, double minimumStep, double tolerance)
    {
        double[] accumulator = new double[2];
        double width = upperBound - lowerBound;
        accumulator[0] = 0.0;
        double lowerValue = Evaluate(lowerBound);
        double upperValue = Evaluate(upperBound);
        double wholeEstimate = width * (lowerValue + upperValue) / 2.0;
        AdaptiveTrapezoidStep(lowerBound, upperBound, width, lowerValue, upperValue, wholeEstimate, tolerance, minimumStep, accumulator);
        return accumulator[0];
    }

    /// <summary>
    /// Compares the whole-interval estimate passed in by the caller with the two half-interval
    /// trapezoids. It accepts the halves when they agree within tolerance or when the next halving
    /// would fall below minimumStep, and otherwise recurses on both halves. Endpoint values and
    /// each half's estimate are handed down, so each call costs one Evaluate.
    /// </summary>
    private void AdaptiveTrapezoidStep(double lower, double upper, double width, double lowerValue, double upperValue, double wholeEstimate, double tolerance, double minimumStep, double[] accumulator)
    {
        double middle = lower + width / 2.0;
        double middleValue = Evaluate(middle);
        double left = width * (lowerValue + middleValue) / 4.0;
        double right = width * (middleValue + upperValue) / 4.0;
        double error = Math.Abs(wholeEstimate - (left + right));
        if (error < tolerance || width / 2.0 < minimumStep)
        {
            accumulator[0] = accumulator[0] + (left + right);
            return;
        }
        double halfWidth = width / 2.0;
        // Each deeper level gets a tighter tolerance. For example, 0.01 becomes about 0.00714 one
        // level down and about 0.0051 two levels down.
        double reducedTolerance = tolerance / 1.4;
        AdaptiveTrapezoidStep(lower, middle, halfWidth, lowerValue, middleValue, left, reducedTolerance, minimumStep, accumulator);
        AdaptiveTrapezoidStep(middle, upper, halfWidth, middleValue, upperValue, right, reducedTolerance, minimumStep, accumulator);
    }

    /// <summary>
    /// Applies Romberg-style extrapolation to the halving trapezoid loop. It stops when the two
    /// highest-order entries of the newest row differ by less than tolerance, or after 13 passes.
    /// The 14-slot table holds a single row and is overwritten in place.
    /// </summary>
    public double IntegrateRomberg(double lowerBound, double upperBound, double tolerance)
    {
        double result = 0.0;
        double[] table = new double[14];
        double step = upperBound - lowerBound;
        // table[0] always holds the latest trapezoid estimate, which the next pass refines.
        table[0] = step * (Evaluate(lowerBound) + Evaluate(upperBound)) / 2.0;
        int level = 1;
        int count = 1;
        double error = tolerance + 1.0;
        while (error >= tolerance && level <= 13)
        {
            double sum = 0.0;
            for (int k = 0; k <= count - 1; k++)
            {
                double x = lowerBound + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            sum = (table[0] + step * sum) / 2.0;
            double factor = 1.0;
            // Each j reads the old table[j-1] and then overwrites it with the new row's entry,
            // while factor runs 4, 16, 64 and so on. For example, at level 1, result = (4*T2 -
            // T1)/3 and table[0] becomes T2.
            for (int j = 1; j <= level; j++)
            {
                factor = 4.0 * factor;
                result = (factor * sum - table[j - 1]) / (factor - 1.0);
                table[j - 1] = sum;
                sum = result;
            }
            // Compares the new top entry with the new row's previous column, then stores the top
            // entry one slot further along for the next row.
            error = Math.Abs(result - table[level - 1]);
            level++;
            table[level - 1] = result;
            count += count;
            step /= 2.0;
        }
        return result;
    }

    /// <summary>
    /// Extrapolates the halving trapezoid estimates toward zero step size with a rational continued
    /// fraction, where steps holds the step sizes and coefficients the inverse differences. It
    /// stops when successive extrapolated values differ by less than tolerance, or after 9 passes.
    /// </summary>
    public double IntegrateEpsilonAlgorithm(double lowerBound, double upperBound, double tolerance)
    {
        double result = 0.0;
        double[] steps = new double[10];
        double[] coefficients = new double[10];
        int level = 1;
        int count = 1;
        double step = upperBound - lowerBound;
        steps[0] = step;
        double trapezoid = step * (Evaluate(lowerBound) + Evaluate(upperBound)) / 2.0;
        double previous = trapezoid;
        coefficients[0] = previous;
        double error = 1.0 + tolerance;
        while (error >= tolerance && level <= 9)
        {
            double sum = 0.0;
            for (int k = 0; k <= count - 1; k++)
            {
                double x = lowerBound + (k + 0.5) * step;
                sum += Evaluate(x);
            }
            double refined = (trapezoid + step * sum) / 2.0;
            level++;
            steps[level - 1] = steps[level - 2] / 2.0;
            result = refined;
            bool degenerate = false;
            // Builds the new inverse difference by chaining the new trapezoid value against each
            // stored coefficient in turn.
            for (int j = 2; j <= level; j++)
            {
                double difference = result - coefficients[j - 2];
                // A difference too small to change 1.0 in double arithmetic would make the
                // division blow up, so the chain stops there.
                if (Math.Abs(difference) + 1.0 == 1.0)
                {
                    degenerate = true;
                    break;
                }
                result = (steps[level - 1] - steps[j - 2]) / difference;
            }
            coefficients[level - 1] = result;
            if (degenerate)
            {
                // A huge coefficient makes steps[level-2]/result nearly zero in the first
                // evaluation step, so the degenerate tail drops out of the fraction.
                coefficients[level - 1] = 1e+35;
            }
            result = coefficients[level - 1];
            // Evaluates the continued fraction at zero step from the innermost term outward, as
            // coefficients[0] - steps[0]/(coefficients[1] - steps[1]/(...)).
            for (int j = level; j >= 2; j--)
            {
                result = coefficients[j - 2] - steps[j - 2] / result;
            }
            error = Math.Abs(result - previous);
            previous = result;
            trapezoid = refined;
            step /= 2.0;
            count += count;
        }
        return result;
    }

    /// <summary>
    /// Sums the integration-by-parts series for the integrals of f(x)cos(frequency*x) and
    /// f(x)sin(frequency*x), using the first derivativeCount derivatives at each end, where index k
    /// holds the k-th derivative. result[0] receives the cosine integral, which is also returned,
    /// and result[1] the sine integral. Evaluate is not called.
    /// </summary>
    public double IntegrateOscillatory(double lowerBound, double upperBound, int frequency, int derivativeCount, double[] lowerDerivatives, double[] upperDerivatives, double[] result)
    {
        double[] lowerSine = new double[4];
        double[] upperSine = new double[4];
        double[] lowerCosine = new double[4];
        double[] upperCosine = new double[4];
        double sinLower = Math.Sin(frequency * lowerBound);
        double sinUpper = Math.Sin(frequency * upperBound);
        double cosLower = Math.Cos(frequency * lowerBound);
        double cosUpper = Math.Cos(frequency * upperBound);
        // Slot i holds sin(wx + i*pi/2), so the term for the k-th derivative uses slot k mod 4.
        lowerSine[0] = sinLower;
        lowerSine[1] = cosLower;
        lowerSine[2] = -sinLower;
        lowerSine[3] = -cosLower;
        upperSine[0] = sinUpper;
        upperSine[1] = cosUpper;
        upperSine[2] = -sinUpper;
        upperSine[3] = -cosUpper;
        // This is the same quarter-turn cycle for cos(wx + i*pi/2).
        lowerCosine[0] = cosLower;
        lowerCosine[1] = -sinLower;
        lowerCosine[2] = -cosLower;
        lowerCosine[3] = sinLower;
        upperCosine[0] = cosUpper;
        upperCosine[1] = -sinUpper;
        upperCosine[2] = -cosUpper;
        upperCosine[3] = sinUpper;
        result[0] = 0.0;
        result[1] = 0.0;
        int power = 1;
        for (int k = 0; k <= derivativeCount - 1; k++)
        {
            int index = k;
            while (index >= 4)
            {
                index -= 4;
            }
            // power equals frequency^(k+1), because it is multiplied before use; for the k=0 term
            // it is just frequency.
            power *= frequency;
            result[0] = result[0] + (upperDerivatives[k] * upperSine[index] - lowerDerivatives[k] * lowerSine[index]) / (1.0 * power);
            result[1] = result[1] + (upperDerivatives[k] * upperCosine[index] - lowerDerivatives[k] * lowerCosine[index]) / (1.0 * power);
        }
        // The cosine-shifted sum gives the negative of the sine integral, hence the sign flip.
        result[1] = -result[1];
        return result[0];
    }

    /// <summary>
    /// Sums a fixed five-point rule over 1, 2, 3 and more equal panels, adding one panel per pass.
    /// It stops when the relative change falls below tolerance or the panel width reaches a
    /// thousandth of the interval, so it makes at most 999 passes. A zero-width interval skips the
    /// loop and returns 0.
    /// </summary>
    public double IntegrateAdaptiveGauss(double lowerBound, double upperBound, double tolerance)
    {
        double result = 0.0;
        double[] nodes = new double[] { -0.9061798459, -0.5384693101, 0.0, 0.5384693101, 0.9061798459 };
        double[] weights = new double[] { 0.2369268851, 0.4786286705, 0.5688888889, 0.4786286705, 0.2369268851 };
        int panels = 1;
        double width = upperBound - lowerBound;
        double minimumWidth = Math.Abs(0.001 * width);
        // A huge starting value makes the first relative change large, so a second pass normally
        // follows.
        double previous = 1e+35;
        double error = tolerance + 1.0;
        while (error >= tolerance && Math.Abs(width) > minimumWidth)
        {
            result = 0.0;
            for (int k = 1; k <= panels; k++)
            {
                double panelLower = lowerBound + (k - 1.0) * width;
                double panelUpper = lowerBound + k * width;
                double panelSum = 0.0;
                for (int j = 0; j <= 4; j++)
                {
                    // Maps node t in [-1,1] onto the panel as the panel midpoint plus t times the
                    // half-width.
                    double x = ((panelUpper - panelLower) * nodes[j] + (panelUpper + panelLower)) / 2.0;
                    panelSum += Evaluate(x) * weights[j];
                }
                result += panelSum;
            }
            // All panels share one width, so the half-width scaling is applied once, to the total.
            result = result * width / 2.0;
            error = Math.Abs(result - previous) / (1.0 + Math.Abs(result));
            previous = result;
            panels++;
            width = (upperBound - lowerBound) / panels;
        }
        return result;
    }

    /// <summary>
    /// Returns a weighted sum of Evaluate at five fixed nodes. No bounds are taken, so the range is
    /// implied by the node and weight tables.
    /// </summary>
    public double IntegrateLaguerre()
    {
        double[] nodes = new double[] { 0.2635599, 1.4134029, 3.596426, 7.0858099, 12.6408 };
        double[] weights = new double[] { 0.6790941054, 1.638487956, 2.769426772, 4.315944, 7.10489623 };
        double result = 0.0;
        for (int k = 0; k <= 4; k++)
        {
            double x = nodes[k];
            result += weights[k] * Evaluate(x);
        }
        return result;
    }

    /// <summary>
    /// Uses the same fixed five-point sum, here with nodes symmetric about zero and mirrored
    /// weights.
    /// </summary>
    public double IntegrateHermite()
    {
        double[] nodes = new double[] { -2.020182, -0.9585719, 0.0, 0.9585719, 2.020182 };
        double[] weights = new double[] { 1.181469599, 0.9865791417, 0.9453089237, 0.9865791417, 1.181469599 };
        double result = 0.0;
        for (int k = 0; k <= 4; k++)
        {
            double x = nodes[k];
            result += weights[k] * Evaluate(x);
        }
        return result;
    }
}
