internal partial class StatisticalFunctions {
    /// <summary>
    /// Gives the standard normal quantile with two rational approximations. If p is within 0.425 of
    /// one half, it uses a central formula. Otherwise it uses a tail formula in sqrt(-ln(smaller
    /// tail)). The tail branch needs probability strictly between 0 and 1, so that Log gets a
    /// positive argument. Example: 0.975 gives q = 0.475, which is outside the central band, so r =
    /// sqrt(-ln 0.025) ≈ 1.92 and the result is about 1.96.
    /// </summary>
    public static double InverseNormalCdf(double probability) {
        double q = probability - 0.5;
        double r;
        double result;
        // 0.180625 is 0.425 squared, so r stays non-negative across this band and the ratio is a
        // polynomial in r times q, which keeps the result odd around one half.
        if (System.Math.Abs(q) <= 0.425) {
            r = 0.180625 - q * q;
            return q * (((((((r * 2509.0809287301227 + 33430.57558358813) * r + 67265.7709270087) * r + 45921.95393154987) * r + 13731.69376550946) * r + 1971.5909503065513) * r + 133.14166789178438) * r + 3.3871328727963665) / (((((((r * 5226.495278852854 + 28729.085735721943) * r + 39307.89580009271) * r + 21213.794301586597) * r + 5394.196021424751) * r + 687.1870074920579) * r + 42.31333070160091) * r + 1d);
        }
        // The tail formula only sees the smaller of p and 1 - p; the sign is restored at the end.
        if (q > 0d) {
            r = 1d - probability;
        } else {
            r = probability;
        }
        r = System.Math.Sqrt(-System.Math.Log(r));
        // r <= 5 means the tail probability is at least e^-25. Smaller tails use the second,
        // far-tail coefficient set, shifted by 5 instead of 1.6.
        if (r <= 5d) {
            r += -1.6;
            result = (((((((r * 0.0007745450142783414 + 0.022723844989269184) * r + 0.2417807251774506) * r + 1.2704582524523684) * r + 3.6478483247632045) * r + 5.769497221460691) * r + 4.630337846156546) * r + 1.4234371107496835) / (((((((r * 1.0507500716444169e-09 + 0.0005475938084995345) * r + 0.015198666563616457) * r + 0.14810397642748008) * r + 0.6897673349851) * r + 1.6763848301838038) * r + 2.053191626637759) * r + 1d);
        } else {
            r += -5d;
            result = (((((((r * 2.0103343992922881e-07 + 2.7115555687434876e-05) * r + 0.0012426609473880784) * r + 0.026532189526576124) * r + 0.29656057182850487) * r + 1.7848265399172913) * r + 5.463784911164114) * r + 6.657904643501103) / (((((((r * 2.0442631033899397e-15 + 1.421511758316446e-07) * r + 1.8463183175100548e-05) * r + 0.0007868691311456133) * r + 0.014875361290850615) * r + 0.1369298809227358) * r + 0.599832206555888) * r + 1d);
        }
        // Negative q means the lower tail, so the magnitude from the upper-tail formula is
        // mirrored.
        if (q < 0d) {
            result = -result;
        }
        return result;
    }
    /// <summary>
    /// Rescales the standard quantile. Example: 0.975 with mean 10 and deviation 2 gives 10 + 2 *
    /// 1.96 ≈ 13.92.
    /// </summary>
    public static double NormalQuantile(double probability, double mean, double standardDeviation) {
        return InverseNormalCdf(probability) * standardDeviation + mean;
    }
    /// <summary>
    /// The density is divided by standardDeviation to account for standardizing x. The cumulative
    /// case adds one half to the integral from 0 to the z-score, which is negative below the mean.
    /// </summary>
    public static double NormalProbability(double x, double mean, double standardDeviation, bool cumulative) {
        if (!cumulative) {
            return StandardNormalDensity((x - mean) / standardDeviation) / standardDeviation;
        }
        return 0.5 + NormalIntegralFromZero((x - mean) / standardDeviation);
    }
    public static double StandardNormalCdf(double x) {
        return 0.5 + NormalIntegralFromZero(x);
    }
    /// <summary>
    /// Returns the F-distribution upper-tail probability at x. Both degrees of freedom first pass
    /// through ApproximateFloor, so values a rounding error below an integer count as that integer.
    /// </summary>
    public static double WeightedBlend(double x, double degreesOfFreedom1, double degreesOfFreedom2) {
        double first = ApproximateFloor(degreesOfFreedom1);
        double second = ApproximateFloor(degreesOfFreedom2);
        double value = x;
        return FDistributionUpperTail(value, first, second);
    }
    /// <summary>
    /// Inverts the F upper tail: it searches for the x whose upper tail equals probability,
    /// starting from the bracket [df1 / 2, df1].
    /// </summary>
    public static double ScaledBlend(double probability, double degreesOfFreedom1, double degreesOfFreedom2) {
        double first = ApproximateFloor(degreesOfFreedom1);
        double second = ApproximateFloor(degreesOfFreedom2);
        double target = probability;
        return FindFDistributionRoot(target, first, second, first * 0.5, first);
    }
    /// <summary>
    /// The negated comparisons also send NaN to 0. The density includes x = 0 and gives lambda
    /// there, while the cumulative form returns 0 for every x up to and including 0.
    /// </summary>
    public static double ExponentialProbability(double x, double lambda, bool cumulative) {
        if (!cumulative) {
            if (!(x >= 0d)) {
                return 0d;
            }
            return lambda * System.Math.Exp(-lambda * x);
        }
        if (!(x > 0d)) {
            return 0d;
        }
        return 1d - System.Math.Exp(-lambda * x);
    }
    /// <summary>
    /// Builds p^s times C(f + s - 1, f) (1 - p)^f one factor at a time, which avoids large
    /// factorials. Example: f = 2, s = 3, p = 0.5 gives 0.125 * 1.5 * 1 = 0.1875. A non-integer f
    /// runs the loop ceil(f) times, and f &lt;= 0 returns p^s.
    /// </summary>
    public static double BinomialSeries(double failures, double successes, double probability) {
        double failureProbability = 1d - probability;
        double result = System.Math.Pow(probability, successes);
        for (double k = 0d; k < failures; k++) {
            result *= (k + successes) / (k + 1d) * failureProbability;
        }
        return result;
    }
    public static double RatioOfLinearForms(double x, double mean, double standardDeviation) {
        return (x - mean) / standardDeviation;
    }
    /// <summary>
    /// Sum-of-years'-digits depreciation for one period. Example: cost 1000, salvage 100, life 5,
    /// period 1 gives 900 * 5 / 15 = 300.
    /// </summary>
    public static double SumRangeRatio(double cost, double salvage, double life, double period) {
        return (cost - salvage) * (life - period + 1d) / (life * (life + 1d) / 2d);
    }
    /// <summary>
    /// Solves for the number of periods. A zero rate falls back to the linear count, for example pv
    /// 1000, payment -100, fv 0 gives 10. Example: rate 0.1, payment -100, pv 500, fv 0, type 0
    /// gives ln(-100 / -50) / ln 1.1 ≈ 7.27.
    /// </summary>
    public static double SolveLogRatio(double rate, double payment, double presentValue, double futureValue, short paymentType) {
        if (rate == 0d) {
            return -(presentValue + futureValue) / payment;
        }
        // A positive paymentType treats each payment as made one period earlier, so payment is
        // grown by (1 + rate) in both numerator and denominator.
        if (paymentType > 0) {
            return System.Math.Log(-(rate * futureValue - payment * (1d + rate)) / (rate * presentValue + payment * (1d + rate))) / System.Math.Log(1d + rate);
        }
        return System.Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / System.Math.Log(1d + rate);
    }
    /// <summary>
    /// Same formula with payments at period end only.
    /// </summary>
    public static double SolveLogRatioSimple(double rate, double payment, double presentValue, double futureValue) {
        if (rate == 0d) {
            return -(presentValue + futureValue) / payment;
        }
        return System.Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / System.Math.Log(1d + rate);
    }
    /// <summary>
    /// Same end-of-period formula with the future value held at zero.
    /// </summary>
    public static double SolveLogRatioNoShort(double rate, double payment, double presentValue) {
        double futureValue = 0d;
        if (rate == 0d) {
            return -(presentValue + futureValue) / payment;
        }
        return System.Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / System.Math.Log(1d + rate);
    }
    /// <summary>
    /// Discounts each value by (1 + rate) raised to its age in 365-day years, counted from the
    /// first date. Both lists must hold boxed doubles, because unboxing another numeric type to
    /// double throws. They must also have at least as many dates as values.
    /// </summary>
    public static double NetPresentValue(double rate, System.Collections.ArrayList values, System.Collections.ArrayList dates) {
        int count = values.Count;
        double total = 0d;
        double startDate = (double)dates[0];
        // Turns the rate into the growth factor used as the power's base. Example: rate 0.1 with
        // values -1000 and 1100 on days 0 and 365 gives -1000 + 1100 / 1.1 = 0.
        rate++;
        for (int i = 0; i < count; i++) {
            total += (double)values[i] / System.Math.Pow(rate, ((double)dates[i] - startDate) / 365d);
        }
        return total;
    }
    /// <summary>
    /// Array form of the same calculation; dates must be at least as long as values.
    /// </summary>
    public static double NetPresentValue(double rate, double[] values, double[] dates) {
        int count = values.Length;
        double total = 0d;
        double startDate = dates[0];
        rate++;
        for (int i = 0; i < count; i++) {
            total += values[i] / System.Math.Pow(rate, (dates[i] - startDate) / 365d);
        }
        return total;
    }
    /// <summary>
    /// 0.3989422804014327 is 1 / sqrt(2π), the standard normal density's peak.
    /// </summary>
    private static double StandardNormalDensity(double x) {
        return 0.3989422804014327 * System.Math.Exp(-(x * x) / 2d);
    }
    /// <summary>
    /// Integrates the standard normal density from 0 to x piecewise by the whole part of |x|. Below
    /// 1 it uses an odd series in x. From 1 to 2 and from 3 to 4 it uses polynomials expanded about
    /// 2 and about 4. At 5 and above it uses an asymptotic tail form. The result is odd in x and
    /// approaches ±0.5.
    /// </summary>
    private static double NormalIntegralFromZero(double x) {
        double[] nearZero = new double[] { 0.3989422804014327, -0.06649038006690546, 0.00997355701003582, -0.00118732821548045, 0.00011543468761616, -9.4446562595e-06, 6.6596935163e-07, -4.122667415e-08, 2.27352982e-09, 1.1301172e-10, 5.11243e-12, -2.1218e-13 };
        double[] nearTwo = new double[] { 0.4772498680518208, 0.05399096651318805, -0.05399096651318805, 0.02699548325659403, -0.00449924720943234, -0.00224962360471617, 0.0013497741628297, -0.0001178374269137, -0.00011515930357476, 3.704737285544e-05, 2.82690796889e-06, -3.54513195524e-06, 3.7669563126e-07, 1.9202407921e-07, -5.22690859e-08, -4.91799345e-09, 3.66377919e-09, -1.5981997e-10, -1.7381238e-10, 2.624031e-11, 5.60919e-12, -1.72127e-12, -8.634e-14, 7.894e-14 };
        double[] nearFour = new double[] { 0.4999683287581669, 0.00013383022576489, -0.00026766045152977, 0.00033457556441221, -0.00028996548915725, 0.00018178605666397, -8.252863922168e-05, 2.551802519049e-05, -3.91665839292e-06, -7.4018205222e-07, 6.4422023359e-07, -1.737015534e-07, 9.09595465e-09, 9.44943118e-09, -3.29957075e-09, 2.9492075e-10, 1.1874477e-10, -4.420396e-11, 3.61422e-12, 1.43638e-12, -4.5848e-13 };
        double[] asymptotic = new double[] { -1d, 1d, -3d, 15d, -105d };
        double absX = System.Math.Abs(x);
        // ApproximateFloor lets a value a rounding error below a boundary, such as
        // 0.9999999999999999, pick the next segment.
        short segment = (short)ApproximateFloor(absX);
        double result;
        if (segment == 0) {
            result = EvaluatePolynomial(nearZero, 11, absX * absX) * absX;
        } else if (segment >= 1 && segment <= 2) {
            result = EvaluatePolynomial(nearTwo, 23, absX - 2d);
        } else if (segment >= 3 && segment <= 4) {
            result = EvaluatePolynomial(nearFour, 20, absX - 4d);
        } else {
            // The tail form is 0.5 - φ(x)/x times (1 - 1/x² + 3/x⁴ - ...), which the leading -1
            // coefficient encodes.
            result = 0.5 + StandardNormalDensity(absX) * EvaluatePolynomial(asymptotic, 4, 1d / (absX * absX)) / absX;
        }
        if (x < 0d) {
            return -result;
        }
        return result;
    }
    /// <summary>
    /// Floor that treats x as the next integer when x - 1, not x, is within relative tolerance of
    /// the floor. Example: 2.9999999999999996 floors to 2, but x - 1 matches 2, so the result is 3.
    /// </summary>
    private static double ApproximateFloor(double x) {
        double floor = System.Math.Floor(x);
        if (ApproximatelyEqual(x - 1d, floor) && !ApproximatelyEqual(x, floor)) {
            return floor + 1d;
        }
        return floor;
    }
    /// <summary>
    /// The exact test covers equal infinities and two zeros. Otherwise the tolerance is about
    /// 3.6e-15 times |first| only, so the test is not symmetric, and a zero first never matches a
    /// nonzero second.
    /// </summary>
    private static bool ApproximatelyEqual(double first, double second) {
        if (first == second) {
            return true;
        }
        double difference = first - second;
        double absDifference;
        if (difference < 0d) {
            absDifference = -difference;
        } else {
            absDifference = difference;
        }
        return absDifference < (first < 0d ? -first : first) * 3.552713678800501e-15;
    }
    /// <summary>
    /// Horner evaluation where coefficients[0] is the constant term. The array needs degree + 1
    /// entries, which is why callers pass 11, 23, 20 and 4 for arrays of 12, 24, 21 and 5.
    /// </summary>
    private static double EvaluatePolynomial(double[] coefficients, int degree, double x) {
        double result = coefficients[degree];
        for (int i = degree - 1; i >= 0; i--) {
            result = coefficients[i] + result * x;
        }
        return result;
    }
    /// <summary>
    /// Shifts x through ref, to x - 1 or, below 1, to 1 - x with reflected set. LogGamma depends on
    /// that changed x. The scaled series is then 2.506628275 (about sqrt(2π)) times 1 + Σ c_i / (x
    /// + i + 1).
    /// </summary>
    private static double LanczosSeries(ref double x, ref bool reflected) {
        double[] coefficients = new double[] { 76.18009173, -86.50532033, 24.01409822, -1.231739516, 0.00120858003, -5.36382e-06 };
        if (x >= 1d) {
            reflected = false;
            x = x - 1d;
        } else {
            reflected = true;
            x = 1d - x;
        }
        double sum = 1d;
        double denominator = x;
        for (int i = 0; i < 6; i++) {
            denominator++;
            sum += coefficients[i] / denominator;
        }
        sum *= 2.506628275;
        return sum;
    }
    private static double LogGamma(double x) {
        bool reflected = false;
        double result = LanczosSeries(ref x, ref reflected);
        // With x already reduced by one, this yields ln Γ of the caller's argument.
        result = (x + 0.5) * System.Math.Log(x + 5.5) + System.Math.Log(result) - (x + 5.5);
        // The reflection identity Γ(z)Γ(1 - z) = π / sin(πz) turns the value for 1 - z back into
        // ln Γ(z).
        if (reflected) {
            result = System.Math.Log(System.Math.PI * x) - result - System.Math.Log(System.Math.Sin(System.Math.PI * x));
        }
        return result;
    }
    /// <summary>
    /// Uses the identity that the F upper tail at x equals the regularized incomplete beta at d2 /
    /// (d2 + d1 x), with parameters d2/2 and d1/2. At x = 0 the argument is 1 and the tail is 1.
    /// </summary>
    private static double FDistributionUpperTail(double x, double degreesOfFreedom1, double degreesOfFreedom2) {
        double betaX = degreesOfFreedom2 / (degreesOfFreedom2 + degreesOfFreedom1 * x);
        double alpha = degreesOfFreedom2 / 2d;
        double beta = degreesOfFreedom1 / 2d;
        return IncompleteBeta(betaX, alpha, beta);
    }
    /// <summary>
    /// Regularized incomplete beta. Two parameter values of exactly 1 have closed forms. Otherwise
    /// it evaluates a continued fraction on whichever side the split test picks, using I_x(a, b) =
    /// 1 - I_{1-x}(b, a) for the other side.
    /// </summary>
    private static double IncompleteBeta(double x, double alpha, double beta) {
        if (beta == 1d) {
            return System.Math.Pow(x, alpha);
        }
        if (alpha == 1d) {
            return 1d - System.Math.Pow(1d - x, beta);
        }
        double epsilon = 1e-08;
        bool swapped;
        double p;
        double q;
        if (x < (alpha + 1d) / (alpha + beta + 1d)) {
            swapped = false;
            p = alpha;
            q = beta;
        } else {
            swapped = true;
            p = beta;
            q = alpha;
            x = 1d - x;
        }
        double result;
        // A tiny x after any swap gives 0, or 1 once the swap is undone.
        if (x < epsilon) {
            result = 0d;
        } else {
            double previousNumerator = 1d;
            double previousDenominator = 1d;
            double currentDenominator = 1d - (p + q) * x / (p + 1d);
            double currentNumerator;
            double scale;
            if (currentDenominator != 0d) {
                currentNumerator = 1d;
                scale = 1d / currentDenominator;
                result = currentNumerator * scale;
            } else {
                currentNumerator = currentDenominator;
                scale = 1d;
                result = 1d;
            }
            // Each pass folds in one even and one odd continued-fraction coefficient. Both
            // convergent pairs are multiplied by scale = 1 / currentDenominator to keep them from
            // overflowing. The loop stops once the relative change falls below 1e-8 or after 100
            // passes.
            for (int m = 1; m <= 100; m++) {
                double step = m;
                double twoStep = p + 2d * step;
                double evenTerm = step * (q - step) * x / ((twoStep - 1d) * twoStep);
                double oddTerm = -(p + step) * (p + q + step) * x / (twoStep * (twoStep + 1d));
                previousNumerator = (currentNumerator + evenTerm * previousNumerator) * scale;
                previousDenominator = (currentDenominator + evenTerm * previousDenominator) * scale;
                currentNumerator = previousNumerator + oddTerm * currentNumerator * scale;
                currentDenominator = previousDenominator + oddTerm * currentDenominator * scale;
                if (currentDenominator != 0d) {
                    scale = 1d / currentDenominator;
                    double estimate = currentNumerator * scale;
                    if (System.Math.Abs(result - estimate) / result < epsilon) {
                        break;
                    }
                    result = estimate;
                }
            }
            double logBeta;
            // For q below epsilon a fixed constant stands in for ln B(p, q), so LogGamma is not
            // called there.
            if (q < epsilon) {
                logBeta = 69d;
            } else {
                logBeta = LogGamma(p) + LogGamma(q) - LogGamma(p + q);
            }
            // Multiplies the fraction by x^p (1 - x)^q / (p B(p, q)), computed in logs.
            result *= System.Math.Exp(System.Math.Log(x) * p + System.Math.Log(1d - x) * q - logBeta) / p;
        }
        if (swapped) {
            return 1d - result;
        }
        return result;
    }
    /// <summary>
    /// The upper tail falls as x rises, so this residual changes sign at the sought quantile.
    /// </summary>
    private static double FDistributionResidual(double x, double target, double degreesOfFreedom1, double degreesOfFreedom2) {
        return target - FDistributionUpperTail(x, degreesOfFreedom1, degreesOfFreedom2);
    }
    /// <summary>
    /// Widens the bracket until its ends' residuals differ in sign, for up to 1000 tries. It then
    /// bisects for up to 100 steps and returns 0 if the residual gap never drops below tolerance.
    /// </summary>
    private static double FindFDistributionRoot(double target, double degreesOfFreedom1, double degreesOfFreedom2, double lower, double upper) {
        double tolerance = 1e-07;
        double lowerValue = FDistributionResidual(lower, target, degreesOfFreedom1, degreesOfFreedom2);
        double upperValue = FDistributionResidual(upper, target, degreesOfFreedom1, degreesOfFreedom2);
        int iteration = 0;
        while (iteration < 1000 && lowerValue * upperValue > 0d) {
            double previous;
            if (System.Math.Abs(lowerValue) <= System.Math.Abs(upperValue)) {
                previous = lower;
                // Moves the end nearer the root outward by twice the width. Lower is clamped at 0.
                // Example: lower 2, upper 4 becomes lower 0, upper 2.
                lower += 2d * (lower - upper);
                if (lower < 0d) {
                    lower = 0d;
                }
                upper = previous;
                upperValue = lowerValue;
                lowerValue = FDistributionResidual(lower, target, degreesOfFreedom1, degreesOfFreedom2);
            } else {
                previous = upper;
                upper += 2d * (upper - lower);
                lower = previous;
                lowerValue = upperValue;
                upperValue = FDistributionResidual(upper, target, degreesOfFreedom1, degreesOfFreedom2);
            }
            iteration++;
        }
        // An exact zero at either end is returned without bisecting.
        if (lowerValue == 0d) {
            return lower;
        }
        if (upperValue == 0d) {
            return upper;
        }
        // Remembers the widened bracket so a secant guess can be checked against it.
        double rangeLow = lower;
        double rangeHigh = upper;
        double middleValue = 0d;
        for (iteration = 0; iteration < 100; iteration++) {
            double middle = 0.5 * (lower + upper);
            // On convergence a secant point replaces the midpoint only if it lies in the bracket
            // and has a smaller residual than the last midpoint. middleValue starts at 0, so a gap
            // already small on entry always returns the midpoint.
            if (System.Math.Abs(upperValue - lowerValue) < tolerance) {
                if (lower != upper) {
                    double slope = (upperValue - lowerValue) / (upper - lower);
                    if (slope != 0d) {
                        double candidate = upper - upperValue / slope;
                        if (candidate >= rangeLow && candidate <= rangeHigh && System.Math.Abs(FDistributionResidual(candidate, target, degreesOfFreedom1, degreesOfFreedom2)) < System.Math.Abs(middleValue)) {
                            middle = candidate;
                        }
                    }
                }
                return middle;
            }
            middleValue = FDistributionResidual(middle, target, degreesOfFreedom1, degreesOfFreedom2);
            if (lowerValue * middleValue <= 0d) {
                upper = middle;
                upperValue = middleValue;
            } else {
                lower = middle;
                lowerValue = middleValue;
            }
        }
        return 0d;
    }
}
