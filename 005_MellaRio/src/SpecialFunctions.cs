/*
 * Numerical helpers for statistics and integer arithmetic: gamma, beta and normal-distribution
 * functions, their quantiles, factorials, binomials, harmonic numbers, GCD/LCM and power-of-two
 * sizing. Most gamma and beta work runs through LogGamma, which the factorial, beta,
 * incomplete-gamma and density methods build on. The quantile methods pick a starting guess, then
 * refine it with damped Newton steps that call the matching distribution and density functions.
 * The only shared mutable state is the lazily allocated log-factorial cache. The inverse-beta pair
 * call each other, but at most two levels deep.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpecialFunctions {
    /// <summary>
    /// Lazily allocated cache of ln(n!) for n below logFactorialCacheSize; an entry of 0 means not
    /// yet computed, which works because ln(n!) &gt; 0 for every cached n (n &gt;= 2).
    /// </summary>
    private static double[] logFactorialCache;

    /// <summary>
    /// Must equal the length of the factorials table: Factorial indexes that table for every n
    /// below this value.
    /// </summary>
    private static int factorialTableSize = 32;

    /// <summary>
    /// Static initializers run in textual order, so this reads factorialTableSize as 32 and becomes
    /// 64; declaring it above factorialTableSize would make it 0 and turn off caching.
    /// </summary>
    private static int logFactorialCacheSize = 2 * factorialTableSize;

    /// <summary>
    /// Exact n! for n = 0..31, indexed directly by n (index 31 holds about 8.22e33).
    /// </summary>
    private static double[] factorials = new double[] { 1d, 1d, 2d, 6d, 24d, 120d, 720d, 5040d, 40320d, 362880d, 3.6288e+06, 3.99168e+07, 4.790016e+08, 6.2270208e+09, 8.71782912e+10, 1.307674368e+12, 2.0922789888e+13, 3.55687428096e+14, 6.402373705728e+15, 1.21645100408832e+17, 2.43290200817664e+18, 5.109094217170944e+19, 1.1240007277776077e+21, 2.585201673888498e+22, 6.204484017332394e+23, 1.5511210043330986e+25, 4.0329146112660565e+26, 1.0888869450418352e+28, 3.0488834461171387e+29, 8.841761993739702e+30, 2.6525285981219107e+32, 8.222838654177922e+33 };

    /// <summary>
    /// Coefficients for the central region of AcklamInverseNormal: six numerator terms here and
    /// five in acklamB, with an implicit constant 1 closing the denominator.
    /// </summary>
    private static double[] acklamA = new double[] { -39.69683028665376, 220.9460984245205, -275.9285104469687, 138.357751867269, -30.66479806614716, 2.506628277459239 };

    private static double[] acklamB = new double[] { -54.47609879822406, 161.5858368580409, -155.6989798598866, 66.80131188771972, -13.28068155288572 };

    /// <summary>
    /// Tail-region coefficients for AcklamInverseNormal: six numerator terms here and four in
    /// acklamD, again with an implicit trailing 1 in the denominator.
    /// </summary>
    private static double[] acklamC = new double[] { -0.007784894002430293, -0.3223964580411365, -2.400758277161838, -2.549732539343734, 4.374664141464968, 2.938163982698783 };

    private static double[] acklamD = new double[] { 0.007784695709041462, 0.3224671290700398, 2.445134137142996, 3.754408661907416 };

    /// <summary>
    /// Must equal the length of harmonicNumbers, since Digamma indexes that table directly below
    /// this bound.
    /// </summary>
    private static int harmonicTableSize = 32;

    /// <summary>
    /// H(n) = 1 + 1/2 + ... + 1/n for n = 0..31, with H(0) = 0.
    /// </summary>
    private static double[] harmonicNumbers = new double[] { 0d, 1d, 1.5, 1.8333333333333333, 2.0833333333333335, 2.283333333333333, 2.45, 2.592857142857143, 2.717857142857143, 2.828968253968254, 2.9289682539682538, 3.019877344877345, 3.103210678210678, 3.180133755133755, 3.2515623265623264, 3.3182289932289932, 3.3807289932289932, 3.4395525226407577, 3.4951080781963135, 3.547739657143682, 3.597739657143682, 3.6453587047627294, 3.690813250217275, 3.73429151108684, 3.7759581777535067, 3.8159581777535068, 3.8544197162150455, 3.8914567532520823, 3.927171038966368, 3.961653797587058, 3.994987130920391, 4.02724519543652 };

    /// <summary>
    /// Computes sqrt(a^2 + b^2) without under/overflow.
    /// </summary>
    public static double Hypot(double a, double b) {
        // Divides by the larger magnitude so the squared ratio stays at most 1 and never
        // overflows; for a=3, b=4 the second branch gives 4*sqrt(1+0.5625) = 5.
        if (Math.Abs(a) > Math.Abs(b)) {
            double ratio = b / a;
            return Math.Abs(a) * Math.Sqrt(1d + ratio * ratio);
        }
        if (b != 0d) {
            double ratio = a / b;
            return Math.Abs(b) * Math.Sqrt(1d + ratio * ratio);
        }
        // Reached only when |a| <= |b| and b is 0, so both are zero.
        return 0d;
    }

    /// <summary>
    /// Computes an integral power of a number.
    /// </summary>
    public static long IntegerPower(long value, uint exponent) {
        // Computed in floating point via Math.Pow and rounded to the nearest value before the cast
        // to long.
        return (long)Math.Round(Math.Pow(value, exponent));
    }

    /// <summary>
    /// Writes a diagnostic message followed by a code to the console.
    /// </summary>
    private static void WriteMessage(string message, int code) {
        // The code is appended directly after the message, with no separator.
        Console.WriteLine(message + code);
    }

    /// <summary>
    /// Evaluates the ratio of two polynomials, given by their coefficients in ascending order.
    /// </summary>
    private static double EvaluateRational(double[] numerator, int numeratorLength, double[] denominator, int denominatorLength, double x) {
        // Horner's scheme from the highest coefficient down; for numerator {1,2,3} at x=2 it
        // computes (3*2+2)*2+1 = 17.
        double top = numerator[numeratorLength - 1];
        for (int i = numeratorLength - 1; i > 0; i--) {
            top = x * top + numerator[i - 1];
        }

        double bottom = denominator[denominatorLength - 1];
        for (int i = denominatorLength - 1; i > 0; i--) {
            bottom = x * bottom + denominator[i - 1];
        }
        return top / bottom;
    }

    /// <summary>
    /// Rational approximation of the normal quantile for probabilities close to one half.
    /// </summary>
    /// <param name="q">probability minus one half</param>
    private static double InverseNormalCentral(double q) {
        double[] numerator = new double[8] { 3.3871328727963665, 133.14166789178438, 1971.5909503065513, 13731.69376550946, 45921.95393154987, 67265.7709270087, 33430.57558358813, 2509.0809287301227 };
        double[] denominator = new double[8] { 1d, 42.31333070160091, 687.1870074920579, 5394.196021424751, 21213.794301586597, 39307.89580009271, 28729.085735721943, 5226.495278852854 };
        // The polynomials are evaluated in 0.180625 - q*q, and 0.180625 is 0.425 squared, so the
        // argument is non-negative throughout the central range |q| <= 0.425.
        double r = 0.180625 - q * q;
        double result = q * EvaluateRational(numerator, 8, denominator, 8, r);
        return result;
    }

    /// <summary>
    /// Rational approximation of the normal quantile in the intermediate tail.
    /// </summary>
    /// <param name="r">sqrt(-ln(p)) for the smaller tail probability p</param>
    private static double InverseNormalIntermediateTail(double r) {
        double[] numerator = new double[8] { 1.4234371107496835, 4.630337846156546, 5.769497221460691, 3.6478483247632045, 1.2704582524523684, 0.2417807251774506, 0.022723844989269184, 0.0007745450142783414 };
        double[] denominator = new double[8] { 1d, 2.053191626637759, 1.6763848301838038, 0.6897673349851, 0.14810397642748008, 0.015198666563616457, 0.0005475938084995345, 1.0507500716444169E-09 };
        // The intermediate-tail fit is centred by evaluating it at r - 1.6.
        double result = EvaluateRational(numerator, 8, denominator, 8, r - 1.6);
        return result;
    }

    /// <summary>
    /// Rational approximation of the normal quantile in the far tail.
    /// </summary>
    /// <param name="r">sqrt(-ln(p)) for the smaller tail probability p</param>
    private static double InverseNormalFarTail(double r) {
        double[] numerator = new double[8] { 6.657904643501103, 5.463784911164114, 1.7848265399172913, 0.29656057182850487, 0.026532189526576124, 0.0012426609473880784, 2.7115555687434876E-05, 2.0103343992922881E-07 };
        double[] denominator = new double[8] { 1d, 0.599832206555888, 0.1369298809227358, 0.014875361290850615, 0.0007868691311456133, 1.8463183175100548E-05, 1.421511758316446E-07, 2.0442631033899397E-15 };
        // Same scheme as the intermediate tail, centred at r = 5 and used for r above 5.
        double result = EvaluateRational(numerator, 8, denominator, 8, r - 5d);
        return result;
    }

    /// <summary>
    /// Quantile of the standard normal distribution; returns +/-100000 for probabilities 1 and 0.
    /// </summary>
    private static double NormalQuantile(double p) {
        double q = p - 0.5;
        // The exact endpoints are checked before any logarithm, because the tail branch would take
        // Math.Log(0).
        if (p == 1d) {
            return 100000d;
        }
        if (p == 0d) {
            return -100000d;
        }
        // The central branch covers p in [0.075, 0.925] and returns q times the rational fit, so
        // its sign already matches q.
        if (Math.Abs(q) <= 0.425) {
            return InverseNormalCentral(q);
        }

        // The tail fits work on the smaller tail probability and give a positive magnitude; the
        // sign is restored below. For p = 0.01, tail = 0.01, r = sqrt(4.605) ≈ 2.15, so the
        // intermediate fit applies and the result is negated.
        double tail = p < 0.5 ? p : 1d - p;
        double r = Math.Sqrt(-Math.Log(tail));
        double result;
        // r <= 5 means the tail probability is at least exp(-25).
        if (r <= 5d) {
            result = InverseNormalIntermediateTail(r);
        } else {
            result = InverseNormalFarTail(r);
        }
        if (p < 0.5) {
            return -result;
        }
        return result;
    }

    /// <summary>
    /// Negated standard normal quantile; returns +/-100000 for probabilities 1 and 0.
    /// </summary>
    private static double NormalQuantileUpper(double p) {
        double q = p - 0.5;
        if (p == 1d) {
            return 100000d;
        }
        if (p == 0d) {
            return -100000d;
        }
        // Same region split as NormalQuantile, with every returned sign flipped, so p = 0.975
        // gives about -1.96.
        if (Math.Abs(q) <= 0.425) {
            return -InverseNormalCentral(q);
        }

        double tail = p < 0.5 ? p : 1d - p;
        double r = Math.Sqrt(-Math.Log(tail));
        double result;
        if (r <= 5d) {
            result = InverseNormalIntermediateTail(r);
        } else {
            result = InverseNormalFarTail(r);
        }
        // For p below one half the positive tail magnitude is returned as is, the opposite of
        // NormalQuantile.
        if (p < 0.5) {
            return result;
        }
        return -result;
    }

    /// <summary>
    /// Returns 2 raised to the given exponent, which must lie in 0..30.
    /// </summary>
    public static int PowerOfTwo(int exponent) {
        // The upper limit of 30 keeps 1 << exponent positive in a 32-bit int; 1 << 31 would wrap
        // to int.MinValue.
        if (exponent < 0 || exponent >= 31) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 9));
        }
        return 1 << exponent;
    }

    /// <summary>
    /// Returns the smallest exponent e (at most 31) with 2^e &gt;= value; 0 for values up to 1.
    /// </summary>
    public static int SizeClassIndex(int value) {
        int exponent = 0;
        // The exponent < 31 test comes first, so 1 << 31 is never evaluated. Values above 2^30
        // yield 31, which PowerOfTwo rejects. Example: value 5 checks 1, 2, 4 and stops at
        // exponent 3.
        while (exponent < 31 && (1 << exponent) < value) {
            exponent++;
        }
        return exponent;
    }

    /// <summary>
    /// Returns the smallest power of two that is not less than the value, or 0 for non-positive values.
    /// </summary>
    public static int NextPowerOfTwo(int value) {
        if (value > 0) {
            return PowerOfTwo(SizeClassIndex(value));
        }
        return 0;
    }

    /// <summary>
    /// Returns the largest power of two that does not exceed the value.
    /// </summary>
    public static int FloorPowerOfTwo(int value) {
        // For value 5 the exponent is 3 and lower is 4; for value 8 the exponent is also 3,
        // because 2^3 is not less than 8.
        int exponent = SizeClassIndex(value);
        int lower;
        if (exponent == 0) {
            lower = 0;
        } else {
            lower = PowerOfTwo(exponent - 1);
        }
        // Detects an exact power of two: for 8, lower = 4 = 8 >> 1, so 8 itself is returned. For
        // 6, 6 >> 1 = 3 differs from 4, so 4 is returned. For 1 and 0 both sides are 0 and the
        // value comes back unchanged; negative inputs give 0.
        if (lower == value >> 1) {
            return value;
        }
        return lower;
    }

    /// <summary>
    /// Return the greatest common divisor of integers a and b, using Euclid's algorithm.
    /// </summary>
    public static long GreatestCommonDivisor(long a, long b) {
        // With C#'s remainder, the sign follows the dividend, so intermediate values can be
        // negative; gcd(12, 18) goes 12,18 → 18,12 → 12,6 → 6,0 and returns 6.
        while (b != 0) {
            long remainder = a % b;
            a = b;
            b = remainder;
        }

        // The absolute value makes the result non-negative for negative inputs; gcd(0, 0) returns
        // 0.
        return Math.Abs(a);
    }

    /// <summary>
    /// Returns the greatest common divisor of a and b together with coefficients x and y such that a*x + b*y equals it.
    /// </summary>
    public static long ExtendedGreatestCommonDivisor(long a, long b, out long x, out long y) {
        long previousX = 1L;
        long previousY = 0L;
        long currentX = 0L;
        long currentY = 1L;
        // Keeps the invariant that, for the original inputs A and B, A*previousX + B*previousY
        // equals the current a and A*currentX + B*currentY equals the current b. For 240 and 46
        // this ends with gcd 2, x = -9, y = 47.
        while (b != 0) {
            long quotient = a / b;
            long remainder = a % b;
            a = b;
            b = remainder;
            long temp = currentX;
            currentX = previousX - quotient * currentX;
            previousX = temp;
            temp = currentY;
            currentY = previousY - quotient * currentY;
            previousY = temp;
        }

        // A negative final remainder chain (from negative inputs) is flipped together with both
        // coefficients, so the identity still holds with a positive divisor.
        if (a < 0) {
            x = -previousX;
            y = -previousY;
            return -a;
        }

        x = previousX;
        y = previousY;
        return a;
    }

    /// <summary>
    /// Return the least common multiple of integers a and b.
    /// </summary>
    public static long LeastCommonMultiple(long a, long b) {
        if (a == 0 || b == 0) {
            return 0L;
        }

        // Uses |a*b| / gcd; for 4 and 6 that is 24 / 2 = 12. Any zero argument has already
        // returned 0 above.
        return Math.Abs(a * b) / GreatestCommonDivisor(a, b);
    }

    /// <summary>
    /// The normalized sinc function sin(pi x) / (pi x).
    /// </summary>
    public static double Sinc(double x) {
        if (double.IsNaN(x)) {
            return double.NaN;
        }

        if (double.IsInfinity(x)) {
            return 0d;
        }

        // Infinite x was handled above, because Math.Sin of an infinity yields NaN and would
        // otherwise fall into the x = 0 case below.
        double angle = Math.PI * x;
        double result = Math.Sin(angle) / angle;
        // At x = 0 the division is 0/0 = NaN, and the function is replaced by its limit 1.
        if (double.IsInfinity(result) || double.IsNaN(result)) {
            return 1d;
        }
        return result;
    }

    /// <summary>
    /// Returns the natural logarithm of n!, caching values for small n.
    /// </summary>
    public static double LogFactorial(int n) {
        if (n < 0) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 15), RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 15));
        }
        if (n <= 1) {
            return 0d;
        }
        // Values at or beyond the cache size go straight to LogGamma and are never stored.
        if (n >= logFactorialCacheSize) {
            return LogGamma(n + 1d);
        }
        // The cache is created on the first call that needs it; all later calls share the same
        // static array.
        if (logFactorialCache == null) {
            logFactorialCache = new double[logFactorialCacheSize];
        }
        if (logFactorialCache[n] != 0d) {
            return logFactorialCache[n];
        }
        // Stores and returns in one expression; a result of exactly 0 would not be seen as cached,
        // which cannot happen for n >= 2.
        return logFactorialCache[n] = LogGamma(n + 1d);
    }

    /// <summary>
    /// Returns n!, from a table for small n.
    /// </summary>
    public static double Factorial(int n) {
        if (n < 0) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14), RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14));
        }
        // The table is used for n up to 31; larger n go through exp(LogGamma(n+1)), which becomes
        // positive infinity once n! passes the double range, around n = 171.
        if (n < factorialTableSize) {
            return factorials[n];
        }
        return Math.Exp(LogGamma(n + 1d));
    }

    /// <summary>
    /// Computes the binomial coefficient.
    /// </summary>
    public static double BinomialCoefficient(int n, int k) {
        if (n >= 0 && k >= 0 && k <= n) {
            // Works in log space so large factorials do not overflow, then rounds to the nearest
            // integer with floor(x + 0.5); C(5,2) gives exp(ln 120 - ln 2 - ln 6) = 10.
            return Math.Floor(0.5 + Math.Exp(LogFactorial(n) - LogFactorial(k) - LogFactorial(n - k)));
        }

        return 0.0;
    }

    /// <summary>
    /// Computes the log binomial coefficient.
    /// </summary>
    public static double LogBinomialCoefficient(int n, int k) {
        if (n >= 0 && k >= 0 && k <= n) {
            return LogFactorial(n) - LogFactorial(k) - LogFactorial(n - k);
        }

        return 1.0;
    }

    /// <summary>
    /// Implements the natural logarithm of the gamma function.
    /// </summary>
    /// <param name="x">argument is any positive value</param>
    /// <returns>natural logarithm of Gamma(x)</returns>
    public static double LogGamma(double x) {
        double[] coefficients = new double[6] { 76.18009172947146, -86.50532032941678, 24.01409824083091, -1.231739572450155, 0.001208650973866179, -5.395239384953E-06 };
        double value = x;
        double shifted = value;
        // tmp becomes (x + 5.5) - (x + 0.5) * ln(x + 5.5), and it is subtracted at the end.
        double tmp = value + 5.5;
        tmp -= (value + 0.5) * Math.Log(tmp);
        double series = 1.000000000190015;
        for (int i = 0; i <= 5; i++) {
            // The pre-increment divides the coefficients by x+1 through x+6 in turn; x itself
            // appears only in the final division.
            series += coefficients[i] / ++shifted;
        }
        // The result is -tmp + ln(constant * series / x), which holds only for positive x, as the
        // parameter note requires.
        return -tmp + Math.Log(2.5066282746310007 * series / value);
    }

    /// <summary>
    /// Computes the Gamma function, using the reflection formula for non-positive arguments.
    /// </summary>
    public static double Gamma(double x) {
        if (x > 0.0) {
            return Math.Exp(LogGamma(x));
        }
        // Reflection: Gamma(x) = pi / (sin(pi*(1-x)) * Gamma(1-x)), with 1 - x positive so
        // LogGamma is valid. At non-positive integers the sine vanishes, and the check just below
        // returns NaN before that division.
        double reflected = 1.0 - x;
        double sine = Math.Sin(Math.PI * reflected);
        if (NumericLimits.ᜀ(0d, sine)) {
            return double.NaN;
        }
        return Math.PI / (sine * Math.Exp(LogGamma(reflected)));
    }

    /// <summary>
    /// Computes the regularized lower incomplete gamma function P(a, x).
    /// </summary>
    public static double RegularizedGammaLower(double a, double x) {
        int maxIterations = 1000;
        double epsilon = NumericLimits.kac;
        // A floor that stands in for zero in the continued fraction below, so its divisions stay
        // finite.
        double tiny = double.Epsilon / epsilon;
        if (a < 0.0 || x < 0.0) {
            throw new ArgumentOutOfRangeException(a.ToString() + RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 15) + x.ToString());
        }
        double logGammaA = LogGamma(a);
        // Below a + 1 the power series converges quickly; otherwise a continued fraction for the
        // upper function Q is used and P = 1 - Q is returned.
        if (x < a + 1.0) {
            if (x <= 0.0) {
                return 0.0;
            }
            double denominator = a;
            double term = 1.0 / a;
            double sum = term;
            // Adds the terms x^n / (a(a+1)...(a+n)) to the sum. The loop also returns on its last
            // pass, so it always returns without reaching the throw after the branches.
            for (int n = 0; n < maxIterations; n++) {
                denominator++;
                term *= x / denominator;
                sum += term;
                // The sum is multiplied by the prefactor exp(-x + a ln x - ln Gamma(a)); with a =
                // 0.5 and x = 1 this gives about 0.8427.
                if (Math.Abs(term) < Math.Abs(sum) * epsilon || n == maxIterations - 1) {
                    return sum * Math.Exp(-x + a * Math.Log(x) - logGammaA);
                }
            }
        } else {
            // Modified Lentz evaluation: c and d carry the continued-fraction recursions, and each
            // is clamped to tiny whenever it nears zero.
            double b = x + 1.0 - a;
            double c = 1.0 / tiny;
            double d = 1.0 / b;
            double h = d;
            for (int n = 1; n <= maxIterations; n++) {
                double an = -n * (n - a);
                b += 2.0;
                d = an * d + b;
                if (Math.Abs(d) < tiny) {
                    d = tiny;
                }
                c = b + an / c;
                if (Math.Abs(c) < tiny) {
                    c = tiny;
                }
                d = 1.0 / d;
                double delta = d * c;
                h *= delta;
                // Stops once a factor changes h by at most epsilon, or on the pass where n =
                // maxIterations - 1, so this loop also always returns.
                if (Math.Abs(delta - 1.0) <= epsilon || n == maxIterations - 1) {
                    return 1.0 - Math.Exp(-x + a * Math.Log(x) - logGammaA) * h;
                }
            }
        }
        throw new ArgumentException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 15), RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 15));
    }

    /// <summary>
    /// Probability density of the gamma distribution with the given shape and scale.
    /// </summary>
    internal static double GammaDensity(double x, double shape, double scale) {
        if (x < 0.0) {
            return 0.0;
        }

        // At x = 0 only shape 1 (the exponential case) has a nonzero density, 1/scale; every other
        // shape gives 0 here.
        if (x == 0.0) {
            if (shape == 1.0) {
                return 1.0 / scale;
            }
            return 0.0;
        }

        if (shape == 1.0) {
            return Math.Exp(-x / scale) / scale;
        }

        double logGammaShape = LogGamma(shape);
        // Evaluated in log space as (shape-1) ln(x/scale) - x/scale - ln Gamma(shape), then
        // divided by scale.
        double result = Math.Exp((shape - 1.0) * Math.Log(x / scale) - x / scale - logGammaShape) / scale;
        return result;
    }

    /// <summary>
    /// Quantile of the gamma distribution with the given shape and scale, refined by Newton steps.
    /// </summary>
    public static double GammaQuantile(double p, double shape, double scale) {
        // p = 1 is moved just below 1 so the start guess and residual stay finite.
        if (p == 1.0) {
            p -= 1E-06;
        } else if (p == 0.0) {
            return 0.0;
        }

        double x;
        // Start guesses: for small p, x = (p * Gamma(shape))^(1/shape); near 1, -ln(1-p) + ln
        // Gamma(shape); otherwise a normal approximation with mean shape and standard deviation
        // sqrt(shape).
        if (p < 0.05) {
            x = Math.Exp((LogGamma(shape) + Math.Log(p)) / shape);
        } else if (p > 0.95) {
            x = -Math.Log(1.0 - p, Math.E) + LogGamma(shape);
        } else {
            double z = NormalQuantile(p);
            // A normal guess below half the mean would be too close to 0, so it is replaced by
            // shape itself.
            if (z < -0.5 * Math.Sqrt(shape)) {
                x = shape;
            } else {
                x = Math.Sqrt(shape) * z + shape;
            }
        }

        int iteration = 0;
        double error;
        while (true) {
            // The iteration works on unit scale and multiplies by scale only on return; the
            // residual is p minus ArrayConverters.ᜅ at the current x.
            error = p - ArrayConverters.ᜅ(x, shape, 1.0);
            double density = GammaDensity(x, shape, 1.0);
            // The post-increment allows at most 65 update steps before the loop gives up.
            if (error == 0.0 || iteration++ > 64) {
                break;
            }
            // The denominator is at least 2|error|/x, which caps |step| at x/2; otherwise the step
            // is the residual over the density, as in Newton's method.
            double step = error / Math.Max(2.0 * Math.Abs(error / x), density);
            // Second-order correction from the slope of the log density, (shape-1)/x - 1 on unit
            // scale; it is added only when smaller than half the step.
            double correction = -((shape - 1.0) / x - 1.0) * step * step / 4.0;
            double total = step;
            if (Math.Abs(correction) < 0.5 * Math.Abs(step)) {
                total += correction;
            }
            // Keeps x positive: an overshoot past zero halves x instead.
            if (x + total > 0.0) {
                x += total;
            } else {
                x /= 2.0;
            }
            // Written as a negated comparison so a NaN step also ends the loop.
            if (!(Math.Abs(step) > 1E-10 * x)) {
                break;
            }
        }

        // A residual above 1e-10 * p writes a console message, but the current estimate is still
        // returned.
        if (Math.Abs(error) > 1E-10 * p) {
            Console.WriteLine(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14));
        }
        return scale * x;
    }

    /// <summary>
    /// Quantile of the gamma distribution for an upper tail probability, refined by Newton steps.
    /// </summary>
    public static double GammaQuantileUpper(double p, double shape, double scale) {
        // p is an upper-tail probability here, so p = 1 maps to 0 and p = 0 to the fixed cap
        // 20000.
        if (p == 1.0) {
            return 0.0;
        }

        if (p == 0.0) {
            return 20000.0;
        }

        double x;
        // The start-guess branches are mirrored from GammaQuantile, since a small upper tail means
        // a large x.
        if (p < 0.05) {
            x = -Math.Log(p) + LogGamma(shape);
        } else if (p > 0.95) {
            x = Math.Exp((LogGamma(shape) + Math.Log(1.0 - p)) / shape);
        } else {
            double z = NormalQuantileUpper(p);
            if (z < -0.5 * Math.Sqrt(shape)) {
                x = shape;
            } else {
                x = Math.Sqrt(shape) * z + shape;
            }
        }

        int iteration = 0;
        while (true) {
            // The residual compares p with 1 minus ArrayConverters.ᜅ; because the upper tail falls
            // as x grows, the step below is negated, and the limit here is 33 steps.
            double error = p - (1.0 - ArrayConverters.ᜅ(x, shape, 1.0));
            double density = GammaDensity(x, shape, 1.0);
            if (error == 0.0 || iteration++ > 32) {
                break;
            }
            double step = -error / Math.Max(2.0 * Math.Abs(error / x), density);
            double correction = -((shape - 1.0) / x - 1.0) * step * step / 4.0;
            double total = step;
            if (Math.Abs(correction) < 0.5 * Math.Abs(step)) {
                total += correction;
            }
            if (x + total > 0.0) {
                x += total;
            } else {
                x /= 2.0;
            }
            if (!(Math.Abs(step) > 1E-10 * x)) {
                break;
            }
        }

        return scale * x;
    }

    /// <summary>
    /// Implements the Beta function.
    /// </summary>
    public static double Beta(double a, double b) {
        return Math.Exp(LogGamma(a) + LogGamma(b) - LogGamma(a + b));
    }

    /// <summary>
    /// Implements the natural log of the Beta function.
    /// </summary>
    public static double LogBeta(double a, double b) {
        return LogGamma(a) + LogGamma(b) - LogGamma(a + b);
    }

    /// <summary>
    /// Computes the regularized incomplete beta function I(x; a, b).
    /// </summary>
    public static double RegularizedIncompleteBeta(double a, double b, double x) {
        return IncompleteBetaCore(a, b, x);
    }

    /// <summary>
    /// Computes the regularized incomplete beta function I(x; a, b) by a continued fraction.
    /// </summary>
    public static double IncompleteBetaCore(double a, double b, double x) {
        if (a < 0.0 || b < 0.0) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14), RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14));
        }
        if (x < 0.0 || x > 1.0) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14), RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14));
        }

        double front;
        // At the endpoints the front factor is 0, which makes the result 0 at x = 0 and, after the
        // swap below, 1 - 0 = 1 at x = 1.
        if (x == 0.0 || x == 1.0) {
            front = 0.0;
        } else {
            front = Math.Exp(LogGamma(a + b) - LogGamma(a) - LogGamma(b) + a * Math.Log(x) + b * Math.Log(1.0 - x));
        }

        // Past (a+1)/(a+b+2) the fraction converges slowly, so it uses I_x(a,b) = 1 -
        // I_{1-x}(b,a). The front factor x^a(1-x)^b / B(a,b) is symmetric under this swap, so it
        // is computed before the swap.
        bool swapped = x >= (a + 1.0) / (a + b + 2.0);
        int maxIterations = 100;
        double epsilon = NumericLimits.kac;
        double tiny = double.Epsilon / epsilon;
        if (swapped) {
            x = 1.0 - x;
            double temp = a;
            a = b;
            b = temp;
        }

        double sumAB = a + b;
        double aPlusOne = a + 1.0;
        double aMinusOne = a - 1.0;
        double c = 1.0;
        // Lentz setup: d starts as the reciprocal of the first denominator, clamped away from
        // zero, and h accumulates the product of the correction factors.
        double d = 1.0 - sumAB * x / aPlusOne;
        if (Math.Abs(d) < tiny) {
            d = tiny;
        }
        d = 1.0 / d;
        double h = d;
        // Each pass applies one even-indexed and one odd-indexed coefficient; m2 tracks 2m.
        for (int m = 1, m2 = 2; m <= maxIterations; m++, m2 += 2) {
            double coefficient = m * (b - m) * x / ((aMinusOne + m2) * (a + m2));
            d = 1.0 + coefficient * d;
            if (Math.Abs(d) < tiny) {
                d = tiny;
            }
            c = 1.0 + coefficient / c;
            if (Math.Abs(c) < tiny) {
                c = tiny;
            }
            d = 1.0 / d;
            h *= d * c;
            // The odd-indexed coefficient; its convergence factor delta is tested below.
            coefficient = -(a + m) * (sumAB + m) * x / ((a + m2) * (aPlusOne + m2));
            d = 1.0 + coefficient * d;
            if (Math.Abs(d) < tiny) {
                d = tiny;
            }
            c = 1.0 + coefficient / c;
            if (Math.Abs(c) < tiny) {
                c = tiny;
            }
            d = 1.0 / d;
            double delta = d * c;
            h *= delta;
            // A converged value is front * h / a, complemented when the arguments were swapped. If
            // 100 passes do not converge, the throw below is reached.
            if (Math.Abs(delta - 1.0) <= epsilon) {
                if (swapped) {
                    return 1.0 - front * h / a;
                }
                return front * h / a;
            }
        }
        throw new ArgumentException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14), RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14));
    }

    /// <summary>
    /// Cumulative distribution function of the beta distribution with parameters alpha and beta.
    /// </summary>
    /// <param name="x">value to evaluate the distribution for</param>
    /// <param name="alpha">first shape parameter</param>
    /// <param name="beta">second shape parameter</param>
    /// <returns>probability in the range 0.0 to 1.0</returns>
    public static double BetaCdf(double x, double alpha, double beta) {
        if (x <= 0.0) {
            return 0.0;
        }
        if (x >= 1.0) {
            return 1.0;
        }
        // Scale 1 and offset 0 make BetaTransform return I_x(alpha, beta) itself.
        return BetaTransform(1.0, 0.0, alpha, beta, x);
    }

    /// <summary>
    /// Upper tail of the beta distribution with parameters alpha and beta, that is 1 - CDF(x).
    /// </summary>
    public static double SymmetricBetaCdf(double x, double alpha, double beta) {
        if (x >= 1.0) {
            return 0.0;
        }
        if (x <= 0.0) {
            return 1.0;
        }
        // Scale -1 and offset 1 give 1 - I_x(alpha, beta).
        return BetaTransform(-1.0, 1.0, alpha, beta, x);
    }

    /// <summary>
    /// Evaluates the continued fraction of the incomplete beta function.
    /// </summary>
    private static double BetaContinuedFraction(double a, double b, double x, double tolerance) {
        int maxIterations = 512;
        int iteration = 0;
        double c = 1.0;
        // Same Lentz scheme as IncompleteBetaCore, without the tiny clamps and with a
        // caller-supplied stopping tolerance.
        double d = 1.0 - (a + b) * x / (a + 1.0);
        d = 1.0 / d;
        double result = d;
        for (; iteration < maxIterations; iteration++) {
            int m = iteration + 1;
            double coefficient = m * (b - m) * x / ((a - 1.0 + 2 * m) * (a + 2 * m));
            d = 1.0 + coefficient * d;
            c = 1.0 + coefficient / c;
            d = 1.0 / d;
            double delta = d * c;
            result *= delta;
            coefficient = -(a + m) * (a + b + m) * x / ((a + 2 * m) * (a + 2 * m + 1.0));
            d = 1.0 + coefficient * d;
            c = 1.0 + coefficient / c;
            d = 1.0 / d;
            delta = d * c;
            result *= delta;
            // Stops when the factor is indistinguishable from 1 or when the change it makes to the
            // result drops below tolerance.
            if (Math.Abs(delta - 1.0) < 1E-323 || result * Math.Abs(delta - 1.0) < tolerance) {
                return result;
            }
        }

        // Non-convergence within 512 passes is reported as NaN rather than an exception.
        return double.NaN;
    }

    /// <summary>
    /// Returns scale * I(x; alpha, beta) + offset, where I is the regularized incomplete beta function.
    /// </summary>
    private static double BetaTransform(double scale, double offset, double alpha, double beta, double x) {
        if (x == 0.0) {
            return scale * 0.0 + offset;
        }
        if (x == 1.0) {
            return scale * 1.0 + offset;
        }
        // For very large alpha with small beta, above the mean, the result comes from
        // ArrayConverters.ᜇ with beta and -(alpha + (beta-1)/2) ln x instead of the continued
        // fraction.
        if (alpha > 100000.0 && beta < 10.0 && x > alpha / (alpha + beta)) {
            double upperShift = alpha + (beta - 1.0) / 2.0;
            return scale * (1.0 - ArrayConverters.ᜇ(beta, -upperShift * Math.Log(x))) + offset;
        }
        // The mirrored case, for very large beta with small alpha below the mean, uses alpha and
        // the logarithm of 1 - x.
        if (beta > 100000.0 && alpha < 10.0 && x < beta / (alpha + beta)) {
            double lowerShift = beta + (alpha - 1.0) / 2.0;
            return scale * ArrayConverters.ᜇ(alpha, -lowerShift * Math.Log(1.0 - x)) + offset;
        }

        double logBeta = LogBeta(alpha, beta);
        double front = Math.Exp(-logBeta + alpha * Math.Log(x) + beta * Math.Log(1.0 - x));
        // Below (alpha+1)/(alpha+beta+2) the fraction is evaluated directly, and I = front *
        // fraction / alpha.
        if (x < (alpha + 1.0) / (alpha + beta + 2.0)) {
            // The tolerance is relative to the ratio of offset to the leading term, times
            // double.Epsilon, the smallest positive subnormal double.
            double lowerTolerance = Math.Abs(offset / (scale * front / alpha)) * double.Epsilon;
            double lowerFraction = BetaContinuedFraction(alpha, beta, x, lowerTolerance);
            return scale * (front * lowerFraction / alpha) + offset;
        }

        // Above that point it evaluates the complement with the arguments swapped, so tail = 1 -
        // I.
        double tolerance = Math.Abs((scale + offset) / (scale * front / beta)) * double.Epsilon;
        double fraction = BetaContinuedFraction(beta, alpha, 1.0 - x, tolerance);
        double tail = front * fraction / beta;
        // When scale = -offset (as in SymmetricBetaCdf, -1 and 1), scale*(1-tail)+offset reduces
        // to -scale*tail, which is returned directly without forming 1 - tail first.
        if (scale == -offset) {
            return -scale * tail;
        }
        return scale * (1.0 - tail) + offset;
    }

    /// <summary>
    /// Finds x in [0, 1] with BetaCdf(x, alpha, beta) close to the target probability by bisection.
    /// </summary>
    private static double BisectBeta(double x, double target, double alpha, double beta, double xTolerance, double valueTolerance) {
        double low = 0.0;
        double high = 1.0;
        // Assumes BetaCdf rises with x. The first test uses the caller's x rather than a midpoint,
        // and later tests bisect the remaining bracket.
        while (Math.Abs(high - low) > xTolerance) {
            double value = BetaCdf(x, alpha, beta);
            if (Math.Abs(value - target) < valueTolerance) {
                return x;
            }
            // If the value equals the target exactly, neither bound moves, but the early return
            // above has already fired, since valueTolerance is positive.
            if (value < target) {
                low = x;
            } else if (value > target) {
                high = x;
            }
            x = 0.5 * (low + high);
        }

        return x;
    }

    /// <summary>
    /// Probability density of the beta distribution with parameters a and b.
    /// </summary>
    /// <param name="x">value to evaluate the density for</param>
    /// <param name="a">first shape parameter</param>
    /// <param name="b">second shape parameter</param>
    /// <returns>density at x, or 0 outside [0, 1]</returns>
    private static double BetaDensity(double x, double a, double b) {
        if (x < 0.0 || x > 1.0) {
            return 0.0;
        }

        double logGammaSum = LogGamma(a + b);
        double logGammaA = LogGamma(a);
        double logGammaB = LogGamma(b);
        // At the endpoints Math.Pow is used because Math.Log(0) would be -infinity; the general
        // case below works in log space.
        if (x == 0.0 || x == 1.0) {
            return Math.Exp(logGammaSum - logGammaA - logGammaB) * Math.Pow(x, a - 1.0) * Math.Pow(1.0 - x, b - 1.0);
        }
        return Math.Exp(logGammaSum - logGammaA - logGammaB + Math.Log(x) * (a - 1.0) + Math.Log(1.0 - x) * (b - 1.0));
    }

    /// <summary>
    /// Inverse of the beta cumulative distribution function with parameters alpha and beta.
    /// </summary>
    public static double InverseRegularizedBeta(double p, double alpha, double beta) {
        // Out-of-range arguments only write a console message; the computation continues
        // regardless.
        if (p < 0.0 || p > 1.0) {
            WriteMessage(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 7), 1);
        }
        if (alpha < 0.0) {
            WriteMessage(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 7), 1);
        }
        if (beta < 0.0) {
            WriteMessage(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 7), 1);
        }
        if (p == 0.0) {
            return 0.0;
        }
        if (p == 1.0) {
            return 1.0;
        }
        // p above one half is solved as an upper-tail problem, whose own branch calls back here
        // with a probability below one half, so the recursion is at most two levels deep.
        if (p > 0.5) {
            return InverseBetaFromUpperTail(1.0 - p, alpha, beta);
        }

        double mean = alpha / (alpha + beta);
        double x;
        if (p < 0.1) {
            double logGammaSum = LogGamma(alpha + beta);
            double logGammaAlpha = LogGamma(alpha);
            double logGammaBeta = LogGamma(beta);
            // Leading-term estimate for small p: I_x ≈ x^alpha / (alpha * B(alpha, beta)), solved
            // for ln x.
            double logStart = (Math.Log(alpha) + logGammaAlpha + logGammaBeta - logGammaSum + Math.Log(p)) / alpha;
            if (logStart <= 0.0) {
                x = Math.Exp(logStart);
                // Multiplies by (1-x)^(-(beta-1)/alpha) to account for the (1-x)^beta factor
                // dropped from that estimate; the guess is then capped at the mean.
                x *= Math.Pow(1.0 - x, -(beta - 1.0) / alpha);
            } else {
                x = mean;
            }
            if (x > mean) {
                x = mean;
            }
        } else {
            x = mean;
        }

        // A coarse bisection to within 0.01 in x or in probability gives Newton a start inside the
        // interval.
        x = BisectBeta(x, p, alpha, beta, 0.01, 0.01);
        int iteration = 0;
        double error;
        while (true) {
            error = p - BetaCdf(x, alpha, beta);
            double density = BetaDensity(x, alpha, beta);
            if (error == 0.0 || iteration++ > 64) {
                break;
            }
            // The max() term keeps |step| at most x/2, as in the gamma quantile.
            double step = error / Math.Max(2.0 * Math.Abs(error / x), density);
            // Halley-style correction using the slope of the log beta density, (alpha-1)/x -
            // (beta-1)/(1-x).
            double correction = -((alpha - 1.0) / x - (beta - 1.0) / (1.0 - x)) * step * step / 2.0;
            double total = step;
            // When the correction is not smaller than the step, the step is scaled by
            // 2|step/correction| instead, which is below 2 and shrinks further as the correction
            // grows.
            if (Math.Abs(correction) < Math.Abs(step)) {
                total += correction;
            } else {
                total *= 2.0 * Math.Abs(step / correction);
            }
            // A step that would leave (0, 1) is replaced by the geometric mean of x and the
            // distribution mean.
            if (x + total > 0.0 && x + total < 1.0) {
                x += total;
            } else {
                x = Math.Sqrt(x) * Math.Sqrt(mean);
            }
            if (!(Math.Abs(step) > 1E-10 * x)) {
                break;
            }
        }

        // As with the gamma quantile, an unconverged residual writes a message, but x is still
        // returned.
        if (Math.Abs(error) > 1E-10 * p) {
            WriteMessage(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 7), 1);
        }
        return x;
    }

    /// <summary>
    /// Inverse of the beta distribution for an upper tail probability.
    /// </summary>
    /// <param name="q">upper tail probability</param>
    /// <param name="alpha">first shape parameter</param>
    /// <param name="beta">second shape parameter</param>
    public static double InverseBetaFromUpperTail(double q, double alpha, double beta) {
        if (q < 0.0 || q > 1.0) {
            WriteMessage(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 17), 1);
        }

        if (alpha < 0.0) {
            WriteMessage(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 17), 1);
        }

        if (beta < 0.0) {
            WriteMessage(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 17), 1);
        }

        if (q == 0.0) {
            return 1.0;
        }

        if (q == 1.0) {
            return 0.0;
        }

        // For q above one half the lower-tail probability 1 - q is below one half and is solved
        // directly.
        if (q > 0.5) {
            return InverseRegularizedBeta(1.0 - q, alpha, beta);
        }
        // Uses the symmetry I_x(a, b) = 1 - I_{1-x}(b, a): the lower-tail quantile for the swapped
        // shapes is complemented. For example, p = 0.9 arrives as q = 0.1 and returns 1 -
        // InverseRegularizedBeta(0.1, beta, alpha).
        return 1.0 - InverseRegularizedBeta(q, beta, alpha);
    }

    /// <summary>
    /// Computes the error function.
    /// </summary>
    public static double ErrorFunction(double x) {
        if (double.IsNegativeInfinity(x)) {
            return -1.0;
        }
        if (double.IsPositiveInfinity(x)) {
            return 1.0;
        }
        // erf(x) = P(1/2, x^2) for x >= 0, and erf is odd, so negative x negate the same value.
        if (x < 0.0) {
            return -RegularizedGammaLower(0.5, x * x);
        }
        return RegularizedGammaLower(0.5, x * x);
    }

    /// <summary>
    /// Inverse error function, computed from the normal quantile by Acklam's rational approximation.
    /// </summary>
    /// <param name="y">value in [-1, 1]</param>
    public static double AcklamInverseNormal(double y) {
        if (y < -1.0 || y > 1.0) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14), y, RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 14));
        }

        // Maps y in [-1, 1] to the probability p = (y + 1)/2; the closing constant factor in each
        // branch turns the normal quantile for p into the inverse error function value.
        double p = 0.5 * (y + 1.0);
        double low = 0.02425;
        double high = 1.0 - low;
        double q;
        // Below 0.02425 the lower-tail fit in q = sqrt(-2 ln p) is used; the upper tail mirrors it
        // through 1 - p with the sign flipped.
        if (p < low) {
            q = Math.Sqrt(-2.0 * Math.Log(p));
            return (((((acklamC[0] * q + acklamC[1]) * q + acklamC[2]) * q + acklamC[3]) * q + acklamC[4]) * q + acklamC[5]) / ((((acklamD[0] * q + acklamD[1]) * q + acklamD[2]) * q + acklamD[3]) * q + 1.0) * 0.7071067811865476;
        }
        if (high < p) {
            q = Math.Sqrt(-2.0 * Math.Log(1.0 - p));
            return -(((((acklamC[0] * q + acklamC[1]) * q + acklamC[2]) * q + acklamC[3]) * q + acklamC[4]) * q + acklamC[5]) / ((((acklamD[0] * q + acklamD[1]) * q + acklamD[2]) * q + acklamD[3]) * q + 1.0) * 0.7071067811865476;
        }

        q = p - 0.5;
        double r = q * q;
        // Central region: a rational function of q^2 multiplied by q = p - 0.5, so y = 0 returns
        // 0.
        return (((((acklamA[0] * r + acklamA[1]) * r + acklamA[2]) * r + acklamA[3]) * r + acklamA[4]) * r + acklamA[5]) * q / (((((acklamB[0] * r + acklamB[1]) * r + acklamB[2]) * r + acklamB[3]) * r + acklamB[4]) * r + 1.0) * 0.7071067811865476;
    }

    /// <summary>
    /// Returns the harmonic number H(n), from a table for small n and an asymptotic expansion otherwise.
    /// </summary>
    public static double Digamma(int n) {
        if (n < 0) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 6), RecordTableEnumerator.b("𥣿˂㆜韦㱎ᾲ", 6));
        }
        // Values 0..31 come from the exact table.
        if (n < harmonicTableSize) {
            return harmonicNumbers[n];
        }

        double square = (double)n * n;
        double fourth = square * square;
        // Asymptotic expansion of H(n): a constant plus ln n + 1/(2n) - 1/(12n^2) + 1/(120n^4).
        // For n = 32 it gives about 4.05850, close to the exact 4.058495 (H(31) + 1/32).
        return 0.5772156649015329 + Math.Log(n) + 0.5 / n - 1.0 / (12.0 * square) + 1.0 / (120.0 * fourth);
    }
}
