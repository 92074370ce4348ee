/*
 * Static numeric routines for statistics and finance: normal, exponential and negative binomial
 * probabilities, the F-distribution upper tail and its inverse, sum-of-years depreciation, annuity
 * period counts and date-weighted discounting. The F routines form a chain. Degrees of freedom are
 * rounded and passed to an upper-tail function built on a regularized incomplete beta, which uses
 * a continued fraction and a log-gamma series. The inverse brackets and then bisects that tail.
 * The normal CDF adds 0.5 to piecewise series for the area between 0 and z, and no state is kept
 * between calls.
 */
using System;
using System.Collections;

internal class ArrayAggregator
{
    /// <summary>
    /// Rational approximations to the inverse standard normal CDF. When |probability - 0.5| ≤
    /// 0.425, q multiplies a ratio of polynomials in 0.180625 - q². Otherwise r = sqrt(-ln(smaller
    /// tail)) picks one of two tail fits split at r = 5, and the sign of q is applied last.
    /// Example: 0.5 gives q = 0 and returns 0, while 0.975 takes the tail with r ≈ 1.92 and yields
    /// about 1.96.
    /// </summary>
    public static double StandardNormalQuantile(double probability)
    {
        double q = probability - 0.5;
        double r;
        double result;
        if (Math.Abs(q) <= 0.425)
        {
            r = 0.180625 - q * q;
            return q * (((((((r * 2509.0809287301227 + 33430.57558358813) * r + 67265.7709270087) * r + 45921.95393154987) * r + 13731.69376550946) * r + 1971.5909503065513) * r + 133.14166789178438) * r + 3.3871328727963665)
                / (((((((r * 5226.495278852854 + 28729.085735721943) * r + 39307.89580009271) * r + 21213.794301586597) * r + 5394.196021424751) * r + 687.1870074920579) * r + 42.31333070160091) * r + 1d);
        }

        // Using the smaller tail area lets one positive fit serve both sides; the logarithm is
        // finite only for probability strictly between 0 and 1.
        r = q > 0d ? 1d - probability : probability;
        r = Math.Sqrt(-Math.Log(r));
        if (r <= 5d)
        {
            r += -1.6;
            result = (((((((r * 0.0007745450142783414 + 0.022723844989269184) * r + 0.2417807251774506) * r + 1.2704582524523684) * r + 3.6478483247632045) * r + 5.769497221460691) * r + 4.630337846156546) * r + 1.4234371107496835)
                / (((((((r * 1.0507500716444169e-09 + 0.0005475938084995345) * r + 0.015198666563616457) * r + 0.14810397642748008) * r + 0.6897673349851) * r + 1.6763848301838038) * r + 2.053191626637759) * r + 1d);
        }
        else
        {
            r += -5d;
            result = (((((((r * 2.0103343992922881e-07 + 2.7115555687434876e-05) * r + 0.0012426609473880784) * r + 0.026532189526576124) * r + 0.29656057182850487) * r + 1.7848265399172913) * r + 5.463784911164114) * r + 6.657904643501103)
                / (((((((r * 2.0442631033899397e-15 + 1.421511758316446e-07) * r + 1.8463183175100548e-05) * r + 0.0007868691311456133) * r + 0.014875361290850615) * r + 0.1369298809227358) * r + 0.599832206555888) * r + 1d);
        }

        if (q < 0d)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Scales and shifts the standard quantile, so probability 0.5 returns the mean.
    /// </summary>
    public static double NormalQuantile(double probability, double mean, double standardDeviation)
    {
        return StandardNormalQuantile(probability) * standardDeviation + mean;
    }

    /// <summary>
    /// With cumulative false this returns the density, divided by the standard deviation to keep
    /// unit area in x. Otherwise it returns 0.5 plus the signed area up to the z-score.
    /// </summary>
    public static double NormalDistribution(double x, double mean, double standardDeviation, bool cumulative)
    {
        if (!cumulative)
        {
            return StandardNormalDensity((x - mean) / standardDeviation) / standardDeviation;
        }
        return 0.5 + StandardNormalHalfArea((x - mean) / standardDeviation);
    }

    public static double StandardNormalCdf(double z)
    {
        return 0.5 + StandardNormalHalfArea(z);
    }

    /// <summary>
    /// Upper-tail probability P(F &gt; x). Degrees of freedom are floored, except that values
    /// within rounding error below an integer go up to it.
    /// </summary>
    public static double ScaleBetween(double x, double degreesFreedom1, double degreesFreedom2)
    {
        double df1 = RoundNearInteger(degreesFreedom1);
        double df2 = RoundNearInteger(degreesFreedom2);
        return FDistributionUpperTail(x, df1, df2);
    }

    /// <summary>
    /// Inverse of ScaleBetween: searches for the x whose upper tail equals probability, starting
    /// from the bracket [df1/2, df1].
    /// </summary>
    public static double InterpolatedProbability(double probability, double degreesFreedom1, double degreesFreedom2)
    {
        double df1 = RoundNearInteger(degreesFreedom1);
        double df2 = RoundNearInteger(degreesFreedom2);
        return FindRoot(probability, df1, df2, df1 * 0.5, df1);
    }

    /// <summary>
    /// The density is lambda at x = 0 and zero for negative x; the CDF is zero for x ≤ 0.
    /// </summary>
    public static double ExponentialDistribution(double x, double lambda, bool cumulative)
    {
        if (!cumulative)
        {
            if (x >= 0d)
            {
                return lambda * Math.Exp(-lambda * x);
            }
            return 0d;
        }
        if (x > 0d)
        {
            return 1d - Math.Exp(-lambda * x);
        }
        return 0d;
    }

    /// <summary>
    /// Builds p^s times the product over k &lt; failures of (k+s)/(k+1)·(1-p), which is C(f+s-1,
    /// f)·p^s·(1-p)^f without factorials. Example: failures 2, successes 3, p 0.5 gives 0.125·1.5·1
    /// = 0.1875. Zero failures leaves p^s.
    /// </summary>
    public static double NegativeBinomialProbability(double failures, double successes, double probability)
    {
        double complement = 1d - probability;
        double result = Math.Pow(probability, successes);
        for (double k = 0d; k < failures; k++)
        {
            result *= (k + successes) / (k + 1d) * complement;
        }
        return result;
    }

    public static double Standardize(double x, double mean, double standardDeviation)
    {
        return (x - mean) / standardDeviation;
    }

    /// <summary>
    /// Sum-of-years-digits depreciation for one period: the depreciable amount times (life - period
    /// + 1), over 1+2+…+life. Example: cost 1000, salvage 100, life 5 gives 900·5/15 = 300 for
    /// period 1 and 60 for period 5.
    /// </summary>
    public static double SumRangeFraction(double cost, double salvage, double life, double period)
    {
        return (cost - salvage) * (life - period + 1d) / (life * (life + 1d) / 2d);
    }

    /// <summary>
    /// Number of periods at which present value, payments and future value balance, with their
    /// signs opposed. A positive type treats payments as made at the start of each period, scaling
    /// them by (1 + rate). Example with type 0: rate 0.1, payment -100, presentValue 0, futureValue
    /// 1000 gives ln(200/100)/ln 1.1 ≈ 7.27. A non-positive log argument makes Math.Log return NaN.
    /// </summary>
    public static double SolveRate(double rate, double payment, double presentValue, double futureValue, short type)
    {
        // With no interest the balance is linear, so presentValue 1000, futureValue 0 and payment
        // -100 give 10.
        if (rate == 0d)
        {
            return -(presentValue + futureValue) / payment;
        }
        if (type > 0)
        {
            return Math.Log(-(rate * futureValue - payment * (1d + rate)) / (rate * presentValue + payment * (1d + rate))) / Math.Log(1d + rate);
        }
        return Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / Math.Log(1d + rate);
    }

    /// <summary>
    /// Same end-of-period count as SolveRate with type 0.
    /// </summary>
    public static double SolveTerm(double rate, double payment, double presentValue, double futureValue)
    {
        if (rate == 0d)
        {
            return -(presentValue + futureValue) / payment;
        }
        return Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / Math.Log(1d + rate);
    }

    /// <summary>
    /// Special case of SolveTerm with futureValue 0.
    /// </summary>
    public static double SolveTermAlternate(double rate, double payment, double presentValue)
    {
        if (rate == 0d)
        {
            return -presentValue / payment;
        }
        return Math.Log(payment / (rate * presentValue + payment)) / Math.Log(1d + rate);
    }

    /// <summary>
    /// Discounts each value by (1 + rate) raised to its days since dates[0] over 365, so the first
    /// flow is undiscounted. Example: rate 0.1, values [-1000, 1100] and dates [0, 365] sum to 0.
    /// The unboxing casts need boxed doubles, and dates needs at least as many entries as values.
    /// </summary>
    public static double PresentValue(double rate, ArrayList values, ArrayList dates)
    {
        int count = values.Count;
        double sum = 0d;
        double firstDate = (double)dates[0];
        double factor = rate + 1d;
        for (int i = 0; i < count; i++)
        {
            sum += (double)values[i] / Math.Pow(factor, ((double)dates[i] - firstDate) / 365d);
        }
        return sum;
    }

    /// <summary>
    /// Array form of the same sum; dates must be non-empty and no shorter than values.
    /// </summary>
    public static double PresentValue(double rate, double[] values, double[] dates)
    {
        int count = values.Length;
        double sum = 0d;
        double firstDate = dates[0];
        double factor = rate + 1d;
        for (int i = 0; i < count; i++)
        {
            sum += values[i] / Math.Pow(factor, (dates[i] - firstDate) / 365d);
        }
        return sum;
    }

    /// <summary>
    /// Standard normal density at z; at z = 0 it returns the leading constant.
    /// </summary>
    private static double StandardNormalDensity(double z)
    {
        return 0.3989422804014327 * Math.Exp(-(z * z) / 2d);
    }

    /// <summary>
    /// Signed area under the standard normal density between 0 and z. The size of |z| selects the
    /// method: below 1 an odd series in z, from 1 to below 3 a series in |z| - 2, and from 3 to
    /// below 5 a series in |z| - 4. Beyond that it uses 0.5 minus the density over |z| times a
    /// series in 1/z². Example: z = 2.5 evaluates the series around 2 at 0.5.
    /// </summary>
    private static double StandardNormalHalfArea(double z)
    {
        double[] nearZero = new double[] { 0.3989422804014327, -0.06649038006690546, 0.00997355701003582, -0.00118732821548045, 0.00011543468761616, -9.4446562595e-06, 6.6596935163e-07, -4.122667415e-08, 2.27352982e-09, 1.1301172e-10, 5.11243e-12, -2.1218e-13 };
        double[] nearTwo = new double[] { 0.4772498680518208, 0.05399096651318805, -0.05399096651318805, 0.02699548325659403, -0.00449924720943234, -0.00224962360471617, 0.0013497741628297, -0.0001178374269137, -0.00011515930357476, 3.704737285544e-05, 2.82690796889e-06, -3.54513195524e-06, 3.7669563126e-07, 1.9202407921e-07, -5.22690859e-08, -4.91799345e-09, 3.66377919e-09, -1.5981997e-10, -1.7381238e-10, 2.624031e-11, 5.60919e-12, -1.72127e-12, -8.634e-14, 7.894e-14 };
        double[] nearFour = new double[] { 0.4999683287581669, 0.00013383022576489, -0.00026766045152977, 0.00033457556441221, -0.00028996548915725, 0.00018178605666397, -8.252863922168e-05, 2.551802519049e-05, -3.91665839292e-06, -7.4018205222e-07, 6.4422023359e-07, -1.737015534e-07, 9.09595465e-09, 9.44943118e-09, -3.29957075e-09, 2.9492075e-10, 1.1874477e-10, -4.420396e-11, 3.61422e-12, 1.43638e-12, -4.5848e-13 };
        double[] asymptotic = new double[] { -1d, 1d, -3d, 15d, -105d };

        double absolute = Math.Abs(z);
        // RoundNearInteger floors apart from a snap-up just below an integer. So 0.7 maps to 0 and
        // 2.9 to 2, which puts the branch boundaries at 1, 3 and 5.
        double rounded = (short)RoundNearInteger(absolute);
        double result;
        if (rounded == 0d)
        {
            // A series in z² times |z|, so the area is 0 at z = 0.
            result = EvaluatePolynomial(nearZero, 11, absolute * absolute) * absolute;
        }
        else if (rounded >= 1d && rounded <= 2d)
        {
            result = EvaluatePolynomial(nearTwo, 23, absolute - 2d);
        }
        else if (rounded >= 3d && rounded <= 4d)
        {
            result = EvaluatePolynomial(nearFour, 20, absolute - 4d);
        }
        else
        {
            result = 0.5 + StandardNormalDensity(absolute) * EvaluatePolynomial(asymptotic, 4, 1d / (absolute * absolute)) / absolute;
        }

        if (z < 0d)
        {
            return -result;
        }
        return result;
    }

    /// <summary>
    /// Floor of value, but returns the next integer when value sits within relative rounding error
    /// below it. Example: 2.9999999999999996 gives 3, while 2.7 gives 2.
    /// </summary>
    private static double RoundNearInteger(double value)
    {
        double floor = Math.Floor(value);
        if (NearlyEqual(value - 1d, floor) && !NearlyEqual(value, floor))
        {
            return floor + 1d;
        }
        return floor;
    }

    /// <summary>
    /// The tolerance scales only with the first argument, so a zero first argument matches only an
    /// exact zero.
    /// </summary>
    private static bool NearlyEqual(double value, double other)
    {
        if (value == other)
        {
            return true;
        }
        double difference = Math.Abs(value - other);
        return difference < Math.Abs(value) * 3.552713678800501e-15;
    }

    /// <summary>
    /// Horner evaluation where coefficients[0] is the constant term and coefficients[degree] the
    /// highest, so the array needs degree + 1 entries.
    /// </summary>
    private static double EvaluatePolynomial(double[] coefficients, int degree, double x)
    {
        double result = coefficients[degree];
        for (int i = degree - 1; i >= 0; i--)
        {
            result = coefficients[i] + result * x;
        }
        return result;
    }

    /// <summary>
    /// Through the ref parameter, shifts x to x - 1 when x ≥ 1, or to 1 - x with reflected set. It
    /// then sums a fixed six-term series at the shifted value and scales it. LogGamma uses the
    /// shifted x left behind.
    /// </summary>
    private static double LanczosSeries(ref double x, ref bool reflected)
    {
        double[] coefficients = new double[] { 76.18009173, -86.50532033, 24.01409822, -1.231739516, 0.00120858003, -5.36382e-06 };
        if (x >= 1d)
        {
            reflected = false;
            x = x - 1d;
        }
        else
        {
            reflected = true;
            x = 1d - x;
        }

        double sum = 1d;
        double denominator = x;
        for (int i = 0; i < 6; i++)
        {
            denominator++;
            sum += coefficients[i] / denominator;
        }
        sum *= 2.506628275;
        return sum;
    }

    /// <summary>
    /// Combines the shifted argument with the series sum; inputs below 1 are mapped back through
    /// the sine reflection relation.
    /// </summary>
    private static double LogGamma(double x)
    {
        bool reflected = false;
        double result = LanczosSeries(ref x, ref reflected);
        result = (x + 0.5) * Math.Log(x + 5.5) + Math.Log(result) - (x + 5.5);
        if (reflected)
        {
            result = Math.Log(Math.PI * x) - result - Math.Log(Math.Sin(Math.PI * x));
        }
        return result;
    }

    /// <summary>
    /// Uses P(F &gt; x) = I_r(df2/2, df1/2) with r = df2/(df2 + df1·x). Example: x = 0 gives r = 1
    /// and a tail of 1.
    /// </summary>
    private static double FDistributionUpperTail(double x, double degreesFreedom1, double degreesFreedom2)
    {
        double ratio = degreesFreedom2 / (degreesFreedom2 + degreesFreedom1 * x);
        double alpha = degreesFreedom2 / 2d;
        double beta = degreesFreedom1 / 2d;
        return IncompleteBeta(ratio, alpha, beta);
    }

    /// <summary>
    /// Regularized incomplete beta I_x(alpha, beta), with closed forms when either parameter is 1.
    /// Otherwise, from (alpha+1)/(alpha+beta+1) upward, it computes the mirrored I_(1-x)(beta,
    /// alpha) and subtracts it from 1. It then runs a continued fraction for at most 100 steps and
    /// scales it by x^p(1-x)^q/(p·B(p,q)).
    /// </summary>
    private static double IncompleteBeta(double x, double alpha, double beta)
    {
        if (beta == 1d)
        {
            return Math.Pow(x, alpha);
        }
        if (alpha == 1d)
        {
            return 1d - Math.Pow(1d - x, beta);
        }

        double tolerance = 1e-08;
        bool swapped;
        double p;
        double q;
        if (x < (alpha + 1d) / (alpha + beta + 1d))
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
            x = 1d - x;
        }

        double result;
        // An x below the tolerance counts as zero area, which becomes 1 after the mirror.
        if (x < tolerance)
        {
            result = 0d;
        }
        else
        {
            // g and h hold the previous convergent's numerator and denominator, and l and n the
            // current ones. Each step divides by the current denominator through o so the terms
            // stay bounded.
            double g = 1d;
            double h = 1d;
            double n = 1d - (p + q) * x / (p + 1d);
            double l;
            double o;
            if (n != 0d)
            {
                l = 1d;
                o = 1d / n;
                result = l * o;
            }
            else
            {
                l = n;
                o = 1d;
                result = 1d;
            }

            for (int step = 1; step <= 100; step++)
            {
                double r = step;
                double s = p + 2d * r;
                // t and w are the even and odd partial numerators for step r, so each pass
                // advances the fraction two levels.
                double t = r * (q - r) * x / ((s - 1d) * s);
                double w = -(p + r) * (p + q + r) * x / (s * (s + 1d));
                g = (l + t * g) * o;
                h = (n + t * h) * o;
                l = g + w * l * o;
                n = h + w * n * o;
                if (n != 0d)
                {
                    o = 1d / n;
                    double next = l * o;
                    // Stops once successive convergents differ by a relative amount below 1e-8.
                    if (Math.Abs(result - next) / result < tolerance)
                    {
                        break;
                    }
                    result = next;
                }
            }

            // Log of the beta function via LogGamma; a q below the tolerance gets a fixed value
            // instead.
            double logBeta = q < tolerance ? 69d : LogGamma(p) + LogGamma(q) - LogGamma(p + q);
            result *= Math.Exp(Math.Log(x) * p + Math.Log(1d - x) * q - logBeta) / p;
        }

        return swapped ? 1d - result : result;
    }

    /// <summary>
    /// Zero where the upper tail equals target, and rising with x because the tail falls.
    /// </summary>
    private static double FDistributionResidual(double x, double target, double degreesFreedom1, double degreesFreedom2)
    {
        return target - FDistributionUpperTail(x, degreesFreedom1, degreesFreedom2);
    }

    /// <summary>
    /// Widens [low, high] until the residuals differ in sign, at most 1000 times, then bisects for
    /// up to 100 halvings. If no early exit happens, it returns 0.
    /// </summary>
    private static double FindRoot(double target, double degreesFreedom1, double degreesFreedom2, double low, double high)
    {
        double tolerance = 1e-07;
        double fLow = FDistributionResidual(low, target, degreesFreedom1, degreesFreedom2);
        double fHigh = FDistributionResidual(high, target, degreesFreedom1, degreesFreedom2);

        int iteration = 0;
        while (iteration < 1000 && fLow * fHigh > 0d)
        {
            double previous;
            // Moves the end whose residual is nearer zero outward by twice the width, and the old
            // end becomes the other bound. Example: low 2 and high 4, with the smaller residual at
            // low, give low = -2 clamped to 0 and high = 2.
            if (Math.Abs(fLow) <= Math.Abs(fHigh))
            {
                previous = low;
                low += 2d * (low - high);
                if (low < 0d)
                {
                    low = 0d;
                }
                high = previous;
                fHigh = fLow;
                fLow = FDistributionResidual(low, target, degreesFreedom1, degreesFreedom2);
            }
            else
            {
                previous = high;
                high += 2d * (high - low);
                low = previous;
                fLow = fHigh;
                fHigh = FDistributionResidual(high, target, degreesFreedom1, degreesFreedom2);
            }
            iteration++;
        }

        if (fLow == 0d)
        {
            return low;
        }
        if (fHigh == 0d)
        {
            return high;
        }

        // The bracket as bisection starts limits where a secant estimate is accepted.
        double lowerBound = low;
        double upperBound = high;
        double fMid = 0d;
        for (int step = 0; step < 100; step++)
        {
            double mid = 0.5 * (low + high);
            // Once the end residuals differ by under 1e-7, a secant step through both ends is
            // tried. It is kept only if it lies inside the starting bracket and beats the last
            // midpoint's residual, else the midpoint is returned. On the first pass fMid is still
            // 0, so the midpoint wins.
            if (Math.Abs(fHigh - fLow) < tolerance)
            {
                if (low == high)
                {
                    return mid;
                }
                double slope = (fHigh - fLow) / (high - low);
                if (slope == 0d)
                {
                    return mid;
                }
                double secant = high - fHigh / slope;
                if (secant >= lowerBound && secant <= upperBound)
                {
                    double fSecant = FDistributionResidual(secant, target, degreesFreedom1, degreesFreedom2);
                    if (Math.Abs(fSecant) < Math.Abs(fMid))
                    {
                        return secant;
                    }
                }
                return mid;
            }

            fMid = FDistributionResidual(mid, target, degreesFreedom1, degreesFreedom2);
            // Keeps the half whose ends still straddle the sign change.
            if (fLow * fMid <= 0d)
            {
                high = mid;
                fHigh = fMid;
            }
            else
            {
                low = mid;
                fLow = fMid;
            }
        }
        return 0d;
    }

    public ArrayAggregator()
    {
    }
}
