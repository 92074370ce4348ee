/*
 * Static numeric routines for the normal, exponential, negative binomial and F distributions. They
 * also cover closed-form annuity period counts, a sum-of-digits depreciation amount and
 * date-weighted discounting of cash flows. The normal cumulative functions add 0.5 to a signed
 * area measured from zero, which banded polynomials compute, while the inverse normal uses its own
 * rational approximations. The F routines snap degrees of freedom to integers, express the right
 * tail through a regularized incomplete beta continued fraction, and invert it by bracketing and
 * bisection. No state is shared: each method uses only its arguments and local coefficient arrays.
 */
using System;
using System.Collections;

internal class StatisticalFunctions2
{
    /// <summary>
    /// Splits the input by its distance from 0.5 into a central band and two tail bands, each with
    /// its own ratio of degree-seven polynomials. Example: probability 0.5 gives q = 0, so the
    /// central numerator is multiplied by zero and the result is exactly 0.
    /// </summary>
    public static double InverseNormalCdf(double probability)
    {
        double q = probability - 0.5;
        double r;
        double result;

        if (Math.Abs(q) <= 0.425)
        {
            // 0.180625 is 0.425 squared, so r stays nonnegative throughout this band.
            r = 0.180625 - q * q;
            return q * (((((((r * 2509.0809287301227 + 33430.57558358813) * r + 67265.7709270087) * r + 45921.95393154987) * r + 13731.69376550946) * r + 1971.5909503065513) * r + 133.14166789178438) * r + 3.3871328727963665)
                / (((((((r * 5226.495278852854 + 28729.085735721943) * r + 39307.89580009271) * r + 21213.794301586597) * r + 5394.196021424751) * r + 687.1870074920579) * r + 42.31333070160091) * r + 1.0);
        }

        // Both tails use the smaller of probability and its complement, so the upper tail is
        // handled as a mirror of the lower. Example: 0.975 gives r = sqrt(-ln 0.025) ≈ 1.921,
        // which falls in the r ≤ 5 branch.
        r = q > 0.0 ? 1.0 - probability : probability;
        r = Math.Sqrt(-Math.Log(r));

        if (r <= 5.0)
        {
            r -= 1.6;
            result = (((((((r * 0.0007745450142783414 + 0.022723844989269184) * r + 0.2417807251774506) * r + 1.2704582524523684) * r + 3.6478483247632045) * r + 5.769497221460691) * r + 4.630337846156546) * r + 1.4234371107496835)
                / (((((((r * 1.0507500716444169e-09 + 0.0005475938084995345) * r + 0.015198666563616457) * r + 0.14810397642748008) * r + 0.6897673349851) * r + 1.6763848301838038) * r + 2.053191626637759) * r + 1.0);
        }
        else
        {
            r -= 5.0;
            result = (((((((r * 2.0103343992922881e-07 + 2.7115555687434876e-05) * r + 0.0012426609473880784) * r + 0.026532189526576124) * r + 0.29656057182850487) * r + 1.7848265399172913) * r + 5.463784911164114) * r + 6.657904643501103)
                / (((((((r * 2.0442631033899397e-15 + 1.421511758316446e-07) * r + 1.8463183175100548e-05) * r + 0.0007868691311456133) * r + 0.014875361290850615) * r + 0.1369298809227358) * r + 0.599832206555888) * r + 1.0);
        }

        // The tail formulas yield a magnitude, so the sign comes from which side of 0.5 the input
        // lay.
        if (q < 0.0)
        {
            result = -result;
        }
        return result;
    }

    public static double ScaledInverseNormal(double probability, double mean, double standardDeviation)
    {
        // Maps a standard-normal quantile to the given mean and spread.
        return InverseNormalCdf(probability) * standardDeviation + mean;
    }

    public static double NormalDensityOrCdf(double x, double mean, double standardDeviation, bool cumulative)
    {
        if (!cumulative)
        {
            // Dividing by standardDeviation rescales the standard density, since the variable was
            // divided by it.
            return NormalDensity((x - mean) / standardDeviation) / standardDeviation;
        }
        // Adds the lower half of the area to the signed area between zero and the standardized
        // value.
        return 0.5 + NormalCdfFromCenter((x - mean) / standardDeviation);
    }

    public static double StandardNormalCdf(double x)
    {
        return 0.5 + NormalCdfFromCenter(x);
    }

    public static double DiscountedQuantity(double x, double numeratorDegrees, double denominatorDegrees)
    {
        // Snapping lets a value a few ulps below an integer count as that integer, so
        // 3.9999999999999996 acts as 4 degrees of freedom.
        double first = SnapToInteger(numeratorDegrees);
        double second = SnapToInteger(denominatorDegrees);
        return FDistributionRightTail(x, first, second);
    }

    public static double PeriodicAverage(double probability, double numeratorDegrees, double denominatorDegrees)
    {
        double first = SnapToInteger(numeratorDegrees);
        double second = SnapToInteger(denominatorDegrees);
        // Seeds the bracket search with [d1/2, d1]; for 4 numerator degrees that is [2, 4].
        return SolveInverse(probability, first, second, first * 0.5, first);
    }

    public static double ExponentialDensityOrCdf(double x, double lambda, bool cumulative)
    {
        if (!cumulative)
        {
            // The negated comparisons send NaN as well as negative x to zero.
            if (!(x >= 0.0))
            {
                return 0.0;
            }
            return lambda * Math.Exp(-lambda * x);
        }
        // The cumulative value is zero at and below x = 0, and for NaN.
        if (!(x > 0.0))
        {
            return 0.0;
        }
        return 1.0 - Math.Exp(-lambda * x);
    }

    /// <summary>
    /// Builds the binomial coefficient term by term instead of with factorials, which avoids
    /// overflow for large counts. Example: failures 2, successes 3, probability 0.5 gives 0.125,
    /// then 0.125·3·0.5 = 0.1875, then 0.1875·(4/2)·0.5 = 0.1875. A fractional failures value runs
    /// the loop up to its ceiling.
    /// </summary>
    public static double NegativeBinomialProbability(double failures, double successes, double probability)
    {
        double complement = 1.0 - probability;
        double result = Math.Pow(probability, successes);
        for (double step = 0.0; step < failures; step++)
        {
            result *= (step + successes) / (step + 1.0) * complement;
        }
        return result;
    }

    public static double Standardize(double x, double mean, double standardDeviation)
    {
        return (x - mean) / standardDeviation;
    }

    public static double ArithmeticSeriesRatio(double cost, double salvage, double life, double period)
    {
        // Example: cost 1000, salvage 100, life 5, period 1 gives 900·5 / 15 = 300, and each later
        // period drops by 60.
        return (cost - salvage) * (life - period + 1.0) / (life * (life + 1.0) / 2.0);
    }

    public static double LogRootSolver(double rate, double payment, double presentValue, double futureValue, short type)
    {
        // With zero rate, the logarithmic formula would divide by log(1) = 0, so the count becomes
        // the linear balance divided by the payment.
        if (rate == 0.0)
        {
            return -(presentValue + futureValue) / payment;
        }
        // A positive type scales the payment by (1 + rate), which treats it as paid at the start
        // of each period.
        if (type > 0)
        {
            return Math.Log(-(rate * futureValue - payment * (1.0 + rate)) / (rate * presentValue + payment * (1.0 + rate))) / Math.Log(1.0 + rate);
        }
        return Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / Math.Log(1.0 + rate);
    }

    public static double LogRateSolver(double rate, double payment, double presentValue, double futureValue)
    {
        if (rate == 0.0)
        {
            return -(presentValue + futureValue) / payment;
        }
        // Same expression as the type-zero path of LogRootSolver.
        return Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / Math.Log(1.0 + rate);
    }

    public static double LogDecayRate(double rate, double payment, double presentValue)
    {
        if (rate == 0.0)
        {
            return -presentValue / payment;
        }
        // Equals LogRateSolver with futureValue fixed at zero.
        return Math.Log(payment / (rate * presentValue + payment)) / Math.Log(1.0 + rate);
    }

    public static double DiscountedCashFlowsList(double rate, ArrayList values, ArrayList dates)
    {
        // The count comes from values, so dates needs at least as many entries. An empty list
        // fails on dates[0], and elements that are not boxed doubles fail the unboxing cast.
        int count = values.Count;
        double total = 0.0;
        double firstDate = (double)dates[0];
        // Turns the rate into a growth factor, so each term is value / (1 + rate)^(days elapsed /
        // 365). The first flow is therefore never discounted.
        rate++;
        for (int index = 0; index < count; index++)
        {
            total += (double)values[index] / Math.Pow(rate, ((double)dates[index] - firstDate) / 365.0);
        }
        return total;
    }

    public static double DiscountedCashFlowsArray(double rate, double[] values, double[] dates)
    {
        int count = values.Length;
        double total = 0.0;
        double firstDate = dates[0];
        // Same computation as the ArrayList overload, over plain arrays.
        rate++;
        for (int index = 0; index < count; index++)
        {
            total += values[index] / Math.Pow(rate, (dates[index] - firstDate) / 365.0);
        }
        return total;
    }

    private static double NormalDensity(double x)
    {
        return 0.3989422804014327 * Math.Exp(-(x * x) / 2.0);
    }

    /// <summary>
    /// Returns the signed area from zero to x, not the full cumulative value; callers add 0.5. The
    /// band is |x| snapped to an integer, so each polynomial covers a two-unit span around its
    /// centre. Example: x = 2.7 gives band 2, and the middle series is evaluated at 0.7.
    /// </summary>
    private static double NormalCdfFromCenter(double x)
    {
        double[] nearCoefficients = new double[] { 0.3989422804014327, -0.06649038006690546, 0.00997355701003582, -0.00118732821548045, 0.00011543468761616, -9.4446562595e-06, 6.6596935163e-07, -4.122667415e-08, 2.27352982e-09, 1.1301172e-10, 5.11243e-12, -2.1218e-13 };
        double[] middleCoefficients = new double[] { 0.4772498680518208, 0.05399096651318805, -0.05399096651318805, 0.02699548325659403, -0.00449924720943234, -0.00224962360471617, 0.0013497741628297, -0.0001178374269137, -0.00011515930357476, 3.704737285544e-05, 2.82690796889e-06, -3.54513195524e-06, 3.7669563126e-07, 1.9202407921e-07, -5.22690859e-08, -4.91799345e-09, 3.66377919e-09, -1.5981997e-10, -1.7381238e-10, 2.624031e-11, 5.60919e-12, -1.72127e-12, -8.634e-14, 7.894e-14 };
        double[] farCoefficients = new double[] { 0.4999683287581669, 0.00013383022576489, -0.00026766045152977, 0.00033457556441221, -0.00028996548915725, 0.00018178605666397, -8.252863922168e-05, 2.551802519049e-05, -3.91665839292e-06, -7.4018205222e-07, 6.4422023359e-07, -1.737015534e-07, 9.09595465e-09, 9.44943118e-09, -3.29957075e-09, 2.9492075e-10, 1.1874477e-10, -4.420396e-11, 3.61422e-12, 1.43638e-12, -4.5848e-13 };
        double[] tailCoefficients = new double[] { -1.0, 1.0, -3.0, 15.0, -105.0 };

        double absolute = Math.Abs(x);
        short band = (short)SnapToInteger(absolute);
        double result;

        if (band == 0)
        {
            // Only odd powers appear near zero, because the series runs in x² and the result is
            // then multiplied by |x|.
            result = EvaluatePolynomial(nearCoefficients, 11, absolute * absolute) * absolute;
        }
        else if (band >= 1 && band <= 2)
        {
            result = EvaluatePolynomial(middleCoefficients, 23, absolute - 2.0);
        }
        else if (band >= 3 && band <= 4)
        {
            result = EvaluatePolynomial(farCoefficients, 20, absolute - 4.0);
        }
        else
        {
            // Past the table range, subtracts from 0.5 a density-times-series term in 1/x².
            result = 0.5 + NormalDensity(absolute) * EvaluatePolynomial(tailCoefficients, 4, 1.0 / (absolute * absolute)) / absolute;
        }

        // The area is odd in x, so negative inputs just flip the sign.
        if (x < 0.0)
        {
            return -result;
        }
        return result;
    }

    /// <summary>
    /// Rounds up only values that fall a relative hair below the next integer. Example:
    /// 2.9999999999999996 has floor 2, and x − 1 lies within tolerance of 2 while x does not, so
    /// the result is 3. Ordinary fractions such as 2.5 keep their floor.
    /// </summary>
    private static double SnapToInteger(double x)
    {
        double floor = Math.Floor(x);
        if (NearlyEqual(x - 1.0, floor))
        {
            if (NearlyEqual(x, floor))
            {
                return floor;
            }
            return floor + 1.0;
        }
        return floor;
    }

    private static bool NearlyEqual(double first, double second)
    {
        if (first == second)
        {
            return true;
        }
        double difference = first - second;
        double magnitude = difference < 0.0 ? -difference : difference;
        // The tolerance is relative to |first| alone, so the test is not symmetric, and when first
        // is zero only exact equality passes.
        return magnitude < (first < 0.0 ? -first : first) * 3.552713678800501e-15;
    }

    /// <summary>
    /// Horner evaluation with coefficients in ascending power order; degree is the highest index
    /// used, so the array must hold degree + 1 entries.
    /// </summary>
    private static double EvaluatePolynomial(double[] coefficients, int degree, double x)
    {
        double result = coefficients[degree];
        for (int index = degree - 1; index >= 0; index--)
        {
            result = coefficients[index] + result * x;
        }
        return result;
    }

    /// <summary>
    /// Changes x through ref: it is shifted down by one for x ≥ 1, otherwise reflected to 1 − x,
    /// and reflected records which case applied. LogGamma depends on seeing that changed x.
    /// </summary>
    private static double LanczosSeries(ref double x, ref bool reflected)
    {
        double[] coefficients = new double[] { 76.18009173, -86.50532033, 24.01409822, -1.231739516, 0.00120858003, -5.36382e-06 };

        if (x >= 1.0)
        {
            reflected = false;
            x = x - 1.0;
        }
        else
        {
            reflected = true;
            x = 1.0 - x;
        }

        double sum = 1.0;
        double denominator = x;
        for (int index = 0; index < 6; index++)
        {
            denominator++;
            sum += coefficients[index] / denominator;
        }
        // The series sum starts at 1 and adds six coefficient terms over successive denominators x
        // + 1 … x + 6.
        return sum * 2.506628275;
    }

    private static double LogGamma(double x)
    {
        bool reflected = false;
        double result = LanczosSeries(ref x, ref reflected);
        // Uses the x that LanczosSeries has shifted or reflected, not the caller's value.
        result = (x + 0.5) * Math.Log(x + 5.5) + Math.Log(result) - (x + 5.5);
        if (reflected)
        {
            // For inputs below one, converts the value computed at 1 − x back through the
            // reflection relation using sin(πx).
            result = Math.Log(Math.PI * x) - result - Math.Log(Math.Sin(Math.PI * x));
        }
        return result;
    }

    private static double FDistributionRightTail(double x, double numeratorDegrees, double denominatorDegrees)
    {
        // Maps x onto (0, 1]. Example: x = 1 with 2 and 2 degrees gives 0.5, and because alpha is
        // 1 the beta function returns 1 − 0.5 = 0.5.
        double point = denominatorDegrees / (denominatorDegrees + numeratorDegrees * x);
        return RegularizedIncompleteBeta(point, denominatorDegrees / 2.0, numeratorDegrees / 2.0);
    }

    private static double RegularizedIncompleteBeta(double x, double alpha, double beta)
    {
        // Closed forms for a unit parameter skip the continued fraction entirely.
        if (beta == 1.0)
        {
            return Math.Pow(x, alpha);
        }
        if (alpha == 1.0)
        {
            return 1.0 - Math.Pow(1.0 - x, beta);
        }

        double epsilon = 1e-08;
        bool swapped;
        double p;
        double q;
        // Past this split point the complementary form converges faster, so the parameters are
        // swapped, x is mirrored, and the final result is subtracted from 1.
        if (x < (alpha + 1.0) / (alpha + beta + 1.0))
        {
            swapped = false;
            p = alpha;
            q = beta;
        }
        else
        {
            swapped = true;
            p = beta;
            q = alpha;
            x = 1.0 - x;
        }

        double result;
        // Near-zero arguments return 0 before the swap is undone, so a swapped call yields 1.
        if (x < epsilon)
        {
            result = 0.0;
        }
        else
        {
            double previousNumerator = 1.0;
            double previousDenominator = 1.0;
            double denominator = 1.0 - (p + q) * x / (p + 1.0);
            double numerator;
            double scale;
            // A zero starting denominator would make scale infinite, so the recurrence starts
            // unscaled instead.
            if (denominator != 0.0)
            {
                numerator = 1.0;
                scale = 1.0 / denominator;
                result = numerator * scale;
            }
            else
            {
                numerator = denominator;
                scale = 1.0;
                result = 1.0;
            }

            // Each pass applies an even and an odd continued-fraction step. scale renormalizes
            // numerator and denominator by the latest denominator so they stay bounded. The loop
            // stops after 100 terms or once the relative change falls below 1e-8, and a zero
            // denominator leaves result unchanged for that pass.
            for (int term = 1; term <= 100; term++)
            {
                double step = term;
                double twice = p + 2.0 * step;
                double evenFactor = step * (q - step) * x / ((twice - 1.0) * twice);
                double oddFactor = -(p + step) * (p + q + step) * x / (twice * (twice + 1.0));
                previousNumerator = (numerator + evenFactor * previousNumerator) * scale;
                previousDenominator = (denominator + evenFactor * previousDenominator) * scale;
                numerator = previousNumerator + oddFactor * numerator * scale;
                denominator = previousDenominator + oddFactor * denominator * scale;
                if (denominator != 0.0)
                {
                    scale = 1.0 / denominator;
                    double next = numerator * scale;
                    if (Math.Abs(result - next) / result < epsilon)
                    {
                        break;
                    }
                    result = next;
                }
            }

            double logBeta = q < epsilon ? 69.0 : LogGamma(p) + LogGamma(q) - LogGamma(p + q);
            // Multiplies the fraction by x^p (1 − x)^q / (p·B(p, q)), computed in log space to
            // avoid underflow.
            result *= Math.Exp(Math.Log(x) * p + Math.Log(1.0 - x) * q - logBeta) / p;
        }

        return swapped ? 1.0 - result : result;
    }

    private static double FDistributionResidual(double x, double target, double numeratorDegrees, double denominatorDegrees)
    {
        // Zero at the point whose right tail equals target, so root finding on it inverts the
        // tail.
        return target - FDistributionRightTail(x, numeratorDegrees, denominatorDegrees);
    }

    private static double SolveInverse(double target, double numeratorDegrees, double denominatorDegrees, double low, double high)
    {
        double tolerance = 1e-07;
        double lowValue = FDistributionResidual(low, target, numeratorDegrees, denominatorDegrees);
        double highValue = FDistributionResidual(high, target, numeratorDegrees, denominatorDegrees);
        double middle = 0.0;
        int iteration = 0;

        // Widens the bracket until the residuals change sign, moving the end with the smaller
        // residual outward by twice the width. Example: low 2, high 4 becomes low −2, clamped to
        // 0, with high 2. The loop gives up after 1000 expansions.
        while (iteration < 1000 && lowValue * highValue > 0.0)
        {
            if (Math.Abs(lowValue) <= Math.Abs(highValue))
            {
                middle = low;
                low += 2.0 * (low - high);
                if (low < 0.0)
                {
                    low = 0.0;
                }
                high = middle;
                highValue = lowValue;
                lowValue = FDistributionResidual(low, target, numeratorDegrees, denominatorDegrees);
            }
            else
            {
                middle = high;
                high += 2.0 * (high - low);
                low = middle;
                lowValue = highValue;
                highValue = FDistributionResidual(high, target, numeratorDegrees, denominatorDegrees);
            }
            iteration++;
        }

        if (lowValue == 0.0)
        {
            return low;
        }
        if (highValue == 0.0)
        {
            return high;
        }

        // Records the expanded bracket; a secant candidate outside it is rejected.
        double lowerLimit = low;
        double upperLimit = high;
        double middleValue = 0.0;

        for (iteration = 0; iteration < 100; iteration++)
        {
            middle = 0.5 * (low + high);
            // Once the end residuals differ by less than 1e-7, it offers one secant step and
            // returns. Because middleValue is still 0 on the first pass, a candidate cannot win
            // there.
            if (Math.Abs(highValue - lowValue) < tolerance)
            {
                if (low != high)
                {
                    double slope = (highValue - lowValue) / (high - low);
                    if (slope != 0.0)
                    {
                        double candidate = high - highValue / slope;
                        if (candidate >= lowerLimit && candidate <= upperLimit
                            && Math.Abs(FDistributionResidual(candidate, target, numeratorDegrees, denominatorDegrees)) < Math.Abs(middleValue))
                        {
                            middle = candidate;
                        }
                    }
                }
                return middle;
            }

            middleValue = FDistributionResidual(middle, target, numeratorDegrees, denominatorDegrees);
            // Keeps the half whose ends still straddle zero.
            if (lowValue * middleValue <= 0.0)
            {
                high = middle;
                highValue = middleValue;
            }
            else
            {
                low = middle;
                lowValue = middleValue;
            }
        }
        // Returns 0 when 100 halvings never meet the tolerance.
        return 0.0;
    }

    /// <summary>
    /// All members are static, so an instance carries no state.
    /// </summary>
    public StatisticalFunctions2()
    {
    }
}
