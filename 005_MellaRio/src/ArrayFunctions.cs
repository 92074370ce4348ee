/*
 * Computes probability functions and descriptive statistics over doubles and double arrays. The
 * distribution methods validate and rescale their inputs, then either delegate to SpecialFunctions
 * or evaluate closed forms, series or continued fractions directly. Two error styles are used:
 * methods with an out bool failed flag fall back to 0.0 or NaN, and methods returning object give
 * a boxed double or an ErrorValue such as Div0, Num or NA. Quantiles are found by nested
 * NumericSolver subclasses, which receive the target probability through Tolerance and call back
 * into this class's probability methods. The Student t area is integrated through a nested
 * Integrator subclass. Several array methods sort or overwrite the caller's array in place.
 */
using System;

internal class ArrayFunctions
{
	/// <summary>
	/// Relative stopping tolerance read by both GammaContinuedFraction and GammaSeries, so it
	/// governs every cumulative gamma result computed through RegularizedGammaP.
	/// </summary>
	private static double convergenceTolerance;

	/// <summary>
	/// Unit-interval form of ScaledBetaCdf; with lower 0 and upper 1, the rescaling leaves x
	/// unchanged.
	/// </summary>
	public static double BetaCdf(double x, double alpha, double beta, out bool failed)
	{
		return ArrayFunctions.ScaledBetaCdf(x, alpha, beta, 0.0, 1.0, out failed);
	}

	public static double ScaledBetaCdf(double x, double alpha, double beta, double lower, double upper, out bool failed)
	{
		// failed starts true so every early return reports failure, and it is cleared only once
		// the inputs pass the checks.
		failed = true;
		// Rejects x outside [lower, upper], an empty or reversed interval and negative shapes;
		// zero shapes pass here, unlike in ScaledBetaQuantile.
		if (x < lower || x > upper || upper <= lower || alpha < 0.0 || beta < 0.0)
		{
			return 0.0;
		}
		// Maps x linearly onto [0, 1]; for example, lower 2, upper 6 and x 3 give (3 − 2) / 4 =
		// 0.25.
		x = (x - lower) / (upper - lower);
		double result;
		try
		{
			// Cleared before the call, so only an exception from SpecialFunctions.apaf turns it
			// back on.
			failed = false;
			result = SpecialFunctions.apaf(x, alpha, beta);
		}
		catch (Exception)
		{
			failed = true;
			result = 0.0;
		}
		return result;
	}

	public static double BetaQuantile(double probability, double alpha, double beta, out bool failed)
	{
		return ArrayFunctions.ScaledBetaQuantile(probability, alpha, beta, 0.0, 1.0, out failed);
	}

	public static double ScaledBetaQuantile(double probability, double alpha, double beta, double lower, double upper, out bool failed)
	{
		failed = true;
		// Stricter than ScaledBetaCdf: probability must lie in (0, 1] and both shapes must be
		// positive.
		if (probability <= 0.0 || probability > 1.0 || alpha <= 0.0 || beta <= 0.0 || upper <= lower)
		{
			return 0.0;
		}
		double result = 0.0;
		failed = false;
		// No handler surrounds this call, so anything SpecialFunctions.apag throws reaches the
		// caller with failed already false.
		result = SpecialFunctions.apag(probability, alpha, beta);
		// Maps the unit-interval value back onto [lower, upper]; 0.25 with lower 2 and upper 6
		// gives 3.
		result = result * (upper - lower) + lower;
		return result;
	}

	private static double StudentTDensity(double x, double degreesOfFreedom)
	{
		// Scale factor: the exponential of SpecialFunctions.aozx at (ν + 1)/2 minus aozx at ν/2,
		// divided by √(νπ).
		double scale = Math.Exp(SpecialFunctions.aozx((degreesOfFreedom + 1.0) / 2.0) - SpecialFunctions.aozx(degreesOfFreedom / 2.0)) / Math.Sqrt(degreesOfFreedom * Math.PI);
		// The kernel (1 + x²/ν)^(−(ν + 1)/2) is even in x, so the density depends only on |x|.
		double kernel = Math.Pow(1.0 + x * x / degreesOfFreedom, -(degreesOfFreedom + 1.0) / 2.0);
		return scale * kernel;
	}

	/// <summary>
	/// Computes the area beyond x as 0.5 minus the density integrated from 0 to x, then multiplies
	/// by tails; x = 0 therefore gives 0.5 for one tail and 1.0 for two.
	/// </summary>
	public static double StudentTIntegral(double x, double degreesOfFreedom, int tails, out bool failed)
	{
		failed = true;
		// Only nonnegative x, at least one degree of freedom and a tail count of 1 or 2 are
		// accepted; anything else returns NaN with failed true.
		if (degreesOfFreedom < 1.0 || tails > 2 || tails < 1 || x < 0.0)
		{
			return double.NaN;
		}
		double result;
		try
		{
			ArrayFunctions.StudentTDensityFunction density = new ArrayFunctions.StudentTDensityFunction(degreesOfFreedom);
			double area;
			// Below 5, one Romberg integration from 0 covers the range; beyond 5 the span is split
			// at 5 and the two pieces are added, each call asking for 1E-20.
			if (x < 5.0)
			{
				area = density.IntegrateRomberg(0.0, x, 1E-20);
			}
			else
			{
				area = density.IntegrateRomberg(0.0, 5.0, 1E-20) + density.IntegrateRomberg(5.0, x, 1E-20);
			}
			failed = false;
			area = 0.5 - area;
			// If the integral from 0 to x is 0.45, one tail gives 0.05 and two tails give 0.1.
			result = area * tails;
		}
		catch (Exception)
		{
			failed = true;
			result = double.NaN;
		}
		return result;
	}

	/// <summary>
	/// Inverts the two-tailed StudentTIntegral by finding the x whose two-tailed area equals
	/// probability, with the solver started at x = 1.
	/// </summary>
	public static double InverseStudentTIntegral(double probability, double degreesOfFreedom, out bool failed)
	{
		failed = true;
		if (degreesOfFreedom < 1.0 || probability < 0.0 || probability > 1.0)
		{
			return 0.0;
		}
		// The ends are answered without solving: probability 0 returns the fixed value 10000000.0,
		// and probability 1 returns 0, where the two-tailed area is 1.0.
		if (probability == 0.0)
		{
			failed = false;
			return 10000000.0;
		}
		if (probability == 1.0)
		{
			failed = false;
			return 0.0;
		}
		double result;
		try
		{
			ArrayFunctions.InverseStudentTObjective objective = new ArrayFunctions.InverseStudentTObjective(degreesOfFreedom);
			// Tolerance carries the target probability into the objective, which subtracts it from
			// the computed area, so it must be set before solving.
			objective.Tolerance = probability;
			double estimate = 1.0;
			// The solver gets the estimate by reference plus 100 and 1E-12; on true the refined
			// estimate is returned, on false 0 is returned with failed still true.
			if (objective.__n5feceb66ffc86f38d952786c(ref estimate, 100, 1E-12))
			{
				failed = false;
				result = estimate;
			}
			else
			{
				result = 0.0;
			}
		}
		catch (Exception)
		{
			failed = true;
			result = 0.0;
		}
		return result;
	}

	public static double ChiSquareUpperTail(double x, double degreesOfFreedom, out bool failed)
	{
		failed = true;
		// Degrees of freedom must lie in [1, 1E10]; negative x is rejected with 0.0 and failed
		// true.
		if (x < 0.0 || degreesOfFreedom < 1.0 || degreesOfFreedom > 10000000000.0)
		{
			return 0.0;
		}
		double result;
		try
		{
			// Halves both arguments, passes them to SpecialFunctions.apah and subtracts its value
			// from 1.
			double value = 1.0 - SpecialFunctions.apah(degreesOfFreedom / 2.0, x / 2.0);
			failed = false;
			result = value;
		}
		catch (Exception)
		{
			// An exception returns 0.0 directly, leaving failed true.
			return 0.0;
		}
		return result;
	}

	public static double ChiSquareQuantile(double probability, double degreesOfFreedom, out bool failed)
	{
		failed = true;
		if (probability <= 0.0 || probability > 1.0 || degreesOfFreedom > 10000000000.0 || degreesOfFreedom < 1.0)
		{
			return 0.0;
		}
		// The search starts from 0 and receives the target probability, half the degrees of
		// freedom and the degrees of freedom; a false result gives NaN and an exception gives 0,
		// both with failed still true.
		double estimate = 0.0;
		double result;
		try
		{
			ArrayFunctions.ChiSquareTailObjective objective = new ArrayFunctions.ChiSquareTailObjective(degreesOfFreedom);
			if (objective.__n5feceb66ffc86f38d952786c(ref estimate, probability, 0.5 * degreesOfFreedom, degreesOfFreedom))
			{
				failed = false;
				result = estimate;
			}
			else
			{
				result = double.NaN;
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Forms (d1·x)^d1 · d2^d2 / (d1·x + d2)^(d1+d2), takes its square root, then divides by x and
	/// by SpecialFunctions.apag(d1/2, d2/2); x at or below 0 gives 0.
	/// </summary>
	public static double FisherDensity(double x, double numeratorDegrees, double denominatorDegrees)
	{
		if (x <= 0.0)
		{
			return 0.0;
		}
		double ratio = Math.Pow(numeratorDegrees * x, numeratorDegrees) * Math.Pow(denominatorDegrees, denominatorDegrees) / Math.Pow(numeratorDegrees * x + denominatorDegrees, numeratorDegrees + denominatorDegrees);
		double result = Math.Sqrt(ratio) / x / SpecialFunctions.apag(numeratorDegrees / 2.0, denominatorDegrees / 2.0);
		return result;
	}

	public static double FisherCdf(double x, double numeratorDegrees, double denominatorDegrees, out bool failed)
	{
		failed = true;
		if (x < 0.0 || numeratorDegrees < 1.0 || denominatorDegrees < 1.0 || numeratorDegrees >= 10000000000.0 || denominatorDegrees >= 10000000000.0)
		{
			return 0.0;
		}
		// x = 0 returns 1.0 with failed false without calling BetaCdf, which matches
		// FisherQuantile returning 0 for probability 1.
		if (x == 0.0)
		{
			failed = false;
			return 1.0;
		}
		double result;
		try
		{
			// Maps x to d2/(d2 + d1·x), which falls from 1 toward 0 as x grows, and passes the
			// halved degrees of freedom in swapped order; BetaCdf sets failed itself. d1 = 2, d2 =
			// 4 and x = 2 give 4/8 = 0.5 with shapes 2 and 1.
			double value = ArrayFunctions.BetaCdf(denominatorDegrees / (denominatorDegrees + numeratorDegrees * x), denominatorDegrees / 2.0, numeratorDegrees / 2.0, out failed);
			result = value;
		}
		catch (Exception)
		{
			failed = true;
			result = 0.0;
		}
		return result;
	}

	public static double FisherQuantile(double probability, double numeratorDegrees, double denominatorDegrees, out bool failed)
	{
		failed = true;
		if (probability < 0.0 || probability > 1.0 || numeratorDegrees < 1.0 || denominatorDegrees < 1.0 || numeratorDegrees >= 10000000000.0 || denominatorDegrees >= 10000000000.0)
		{
			return double.NaN;
		}
		// Probability 0 returns 1000000000.0 and probability 1 returns 0 without running the
		// solver.
		if (probability == 0.0)
		{
			failed = false;
			return 1000000000.0;
		}
		if (probability == 1.0)
		{
			failed = false;
			return 0.0;
		}
		double result;
		try
		{
			ArrayFunctions.FisherQuantileObjective objective = new ArrayFunctions.FisherQuantileObjective(numeratorDegrees, denominatorDegrees);
			objective.Tolerance = probability;
			double estimate;
			// Very small targets start the search at 2000 instead of 1.
			if (probability < 1E-05)
			{
				estimate = 2000.0;
			}
			else
			{
				estimate = 1.0;
			}
			// The solver gets 100 and 1E-10; a false result gives NaN with failed true, and an
			// exception gives 0.
			if (objective.__n5feceb66ffc86f38d952786c(ref estimate, 100, 1E-10))
			{
				failed = false;
				result = estimate;
			}
			else
			{
				result = double.NaN;
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	private static double GammaDensity(double x, double alpha, double beta)
	{
		double gammaLimit = 171.624376956302;
		if (x <= 0.0)
		{
			return 0.0;
		}
		double result;
		try
		{
			// The density is evaluated in terms of x / beta; x = 6 with beta = 2 gives scaled = 3.
			double scaled = x / beta;
			if (scaled > 1.0)
			{
				double maxLog = Math.Log(double.MaxValue);
				// Direct powers are used only when (alpha − 1)·ln(scaled) stays below
				// ln(double.MaxValue), so Math.Pow cannot overflow, and alpha is below gammaLimit;
				// otherwise the whole expression is formed as one exponent using
				// SpecialFunctions.aozx.
				if (Math.Log(scaled) * (alpha - 1.0) < maxLog && alpha < gammaLimit)
				{
					result = Math.Pow(scaled, alpha - 1.0) * Math.Exp(-scaled) / beta / SpecialFunctions.apah(alpha);
				}
				else
				{
					result = Math.Exp((alpha - 1.0) * Math.Log(scaled) - scaled - Math.Log(beta) - SpecialFunctions.aozx(alpha));
				}
			}
			else if (alpha < gammaLimit)
			{
				result = Math.Pow(scaled, alpha - 1.0) * Math.Exp(-scaled) / beta / SpecialFunctions.apah(alpha);
			}
			else
			{
				result = Math.Pow(scaled, alpha - 1.0) * Math.Exp(-scaled) / beta / Math.Exp(SpecialFunctions.aozx(alpha));
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Unit-scale cumulative gamma: x ≤ 0 gives 0, any exception also gives 0, and alpha is not
	/// checked.
	/// </summary>
	public static double GammaCdf(double x, double alpha)
	{
		double result;
		try
		{
			if (x <= 0.0)
			{
				result = 0.0;
			}
			else
			{
				result = ArrayFunctions.RegularizedGammaP(alpha, x / 1.0);
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Same as GammaCdf with x divided by beta first; beta is not checked, so the caller must keep
	/// it positive.
	/// </summary>
	public static double ScaledGammaCdf(double x, double alpha, double beta)
	{
		double result;
		try
		{
			if (x <= 0.0)
			{
				result = 0.0;
			}
			else
			{
				result = ArrayFunctions.RegularizedGammaP(alpha, x / beta);
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Evaluates the continued fraction that RegularizedGammaP uses when x &gt; alpha + 1. It
	/// tracks the numerator and denominator of successive convergents with a three-term recurrence
	/// and returns their ratio once two consecutive ratios agree within convergenceTolerance, or 0
	/// after 10000 steps.
	/// </summary>
	private static double GammaContinuedFraction(double alpha, double x)
	{
		// tiny is 1/√MaxValue, so huge · huge stays within double range while the recurrence terms
		// are bounded by huge.
		double tiny = 1.0 / Math.Sqrt(double.MaxValue);
		double huge = 1.0 / tiny;
		double iteration = 0.0;
		double term;
		double factor = 1.0 - alpha;
		double denominatorStep = x + 2.0 - alpha;
		double numerator;
		double numeratorPrevious = x + 1.0;
		double numeratorBefore = 1.0;
		double denominator;
		double denominatorPrevious = denominatorStep * x;
		double denominatorBefore = x;
		// First convergent: (x + 1) / ((x + 2 − alpha) · x).
		double result = numeratorPrevious / denominatorPrevious;
		bool converged = false;
		while (true)
		{
			iteration += 1.0;
			factor += 1.0;
			term = factor * iteration;
			denominatorStep += 2.0;
			numerator = numeratorPrevious * denominatorStep - numeratorBefore * term;
			denominator = denominatorPrevious * denominatorStep - denominatorBefore * term;
			// A zero denominator skips the ratio update and leaves converged unchanged.
			if (denominator != 0.0)
			{
				double candidate = numerator / denominator;
				converged = (Math.Abs((result - candidate) / candidate) <= ArrayFunctions.convergenceTolerance);
				result = candidate;
			}
			numeratorBefore = numeratorPrevious;
			numeratorPrevious = numerator;
			denominatorBefore = denominatorPrevious;
			denominatorPrevious = denominator;
			// When the numerator passes huge, all four stored terms are multiplied by tiny;
			// numerators and denominators shrink together, so later ratios are unchanged.
			if (Math.Abs(numerator) > huge)
			{
				numeratorBefore *= tiny;
				numeratorPrevious *= tiny;
				denominatorBefore *= tiny;
				denominatorPrevious *= tiny;
			}
			if (converged)
			{
				return result;
			}
			// Giving up returns 0, which RegularizedGammaP turns into 1.0 − 0 = 1.0.
			if (iteration >= 10000.0)
			{
				return 0.0;
			}
		}
	}

	/// <summary>
	/// Sums 1/alpha + x/(alpha(alpha+1)) + x²/(alpha(alpha+1)(alpha+2)) + … until the newest term
	/// is within convergenceTolerance of the sum in relative terms; passing 10000 terms returns 0.
	/// </summary>
	private static double GammaSeries(double alpha, double x)
	{
		double denominator = alpha;
		double term = 1.0 / alpha;
		double sum = term;
		int iterations = 1;
		do
		{
			denominator += 1.0;
			// Each term is the previous one times x/(alpha + n); alpha = 2 and x = 1 give 0.5,
			// 0.1667, 0.0417 and so on.
			term = term * x / denominator;
			sum += term;
			iterations++;
		}
		while (term / sum > ArrayFunctions.convergenceTolerance && iterations <= 10000);
		if (iterations <= 10000)
		{
			return sum;
		}
		return 0.0;
	}

	/// <summary>
	/// Multiplies exp(alpha·ln x − x − SpecialFunctions.aozx(alpha)) by the series when x ≤ alpha +
	/// 1, or subtracts its product with the continued fraction from 1 beyond that. With alpha = 2,
	/// x = 2 goes to the series and x = 5 to the fraction. x must be positive, since Math.Log(0) is
	/// −∞.
	/// </summary>
	private static double RegularizedGammaP(double alpha, double x)
	{
		double logPrefix = alpha * Math.Log(x) - x - SpecialFunctions.aozx(alpha);
		double prefix = Math.Exp(logPrefix);
		if (x > alpha + 1.0)
		{
			return 1.0 - prefix * ArrayFunctions.GammaContinuedFraction(alpha, x);
		}
		return prefix * ArrayFunctions.GammaSeries(alpha, x);
	}

	public static double GammaProbability(double x, double alpha, double beta, bool cumulative)
	{
		// Invalid arguments give NaN; the density path is outside this try, but GammaDensity
		// catches its own exceptions.
		if (x < 0.0 || alpha <= 0.0 || beta <= 0.0)
		{
			return double.NaN;
		}
		if (!cumulative)
		{
			return ArrayFunctions.GammaDensity(x, alpha, beta);
		}
		double result;
		try
		{
			// x = 0 passes the guard above and is handled here as 0.
			if (x <= 0.0)
			{
				result = 0.0;
			}
			else
			{
				result = ArrayFunctions.RegularizedGammaP(alpha, x / beta);
			}
		}
		catch (Exception)
		{
			result = double.NaN;
		}
		return result;
	}

	/// <summary>
	/// Checks that x is in [0, 1] and both shapes are positive, then returns
	/// SpecialFunctions.apab's value; invalid input gives NaN, but an exception gives 0.
	/// </summary>
	public static double GeneralizedIncompleteBeta(double x, double alpha, double beta)
	{
		if (x < 0.0 || x > 1.0 || alpha <= 0.0 || beta <= 0.0)
		{
			return double.NaN;
		}
		double result;
		try
		{
			result = SpecialFunctions.apab(x, alpha, beta);
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Density λe^(−λx) or cumulative 1 − e^(−λx); λ = 2 and x = 0.5 give 2e^(−1) ≈ 0.7358 and 1 −
	/// e^(−1) ≈ 0.6321.
	/// </summary>
	public static double ExponentialProbability(double x, double lambda, bool cumulative, out bool failed)
	{
		failed = true;
		if (x < 0.0 || lambda <= 0.0)
		{
			return double.NaN;
		}
		double result;
		if (!cumulative)
		{
			try
			{
				double value = lambda * Math.Exp(-lambda * x);
				failed = false;
				result = value;
			}
			catch (Exception)
			{
				return double.NaN;
			}
		}
		else
		{
			try
			{
				double value = 1.0 - Math.Exp(-lambda * x);
				failed = false;
				result = value;
			}
			catch (Exception)
			{
				return double.NaN;
			}
		}
		return result;
	}

	/// <summary>
	/// The point value multiplies SpecialFunctions.apag(trials, successes) by p^k(1 − p)^(n−k); the
	/// cumulative form adds that same term for every i from successes down to 0.
	/// </summary>
	public static double BinomialProbability(int successes, int trials, double probability, bool cumulative, out bool failed)
	{
		failed = true;
		// Negative counts, successes above trials, or p outside [0, 1] give NaN with failed true.
		if (successes < 0 || successes > trials || probability < 0.0 || probability > 1.0)
		{
			return double.NaN;
		}
		double sum = 0.0;
		double result;
		if (!cumulative)
		{
			try
			{
				sum = SpecialFunctions.apag(trials, successes) * Math.Pow(probability, (double)successes) * Math.Pow(1.0 - probability, (double)(trials - successes));
				failed = false;
				result = sum;
			}
			catch (Exception)
			{
				return double.NaN;
			}
		}
		else
		{
			try
			{
				for (int i = successes; i >= 0; i--)
				{
					sum += SpecialFunctions.apag(trials, i) * Math.Pow(probability, (double)i) * Math.Pow(1.0 - probability, (double)(trials - i));
				}
				failed = false;
				result = sum;
			}
			catch (Exception)
			{
				return double.NaN;
			}
		}
		return result;
	}

	/// <summary>
	/// Sorts both arrays in place, then counts samples into one bucket per bin edge plus an
	/// overflow bucket; bucket k holds samples above bins[k−1] and at most bins[k]. Samples {1, 2,
	/// 3, 7} with bins {2, 5} give 2, 1 and 1.
	/// </summary>
	internal static double[][] EmpiricalCountTable(double[] samples, double[] bins, out bool failed)
	{
		Array.Sort(samples);
		Array.Sort(bins);
		// Each bucket is a one-element row, giving a single-column table with bins.Length + 1
		// rows.
		double[][] counts = new double[bins.Length + 1][];
		for (int i = 0; i < counts.Length; i++)
		{
			counts[i] = new double[1];
		}
		int sampleIndex = 0;
		for (int binIndex = 0; binIndex < bins.Length; binIndex++)
		{
			// Both arrays are sorted, so one pass with a shared sampleIndex is enough; a sample
			// equal to an edge goes into that edge's bucket.
			while (sampleIndex < samples.Length && samples[sampleIndex] <= bins[binIndex])
			{
				counts[binIndex][0] += 1.0;
				sampleIndex++;
			}
		}
		// Whatever the last edge did not take lands in the final bucket.
		counts[bins.Length][0] = (double)(samples.Length - sampleIndex);
		failed = false;
		return counts;
	}

	/// <summary>
	/// Evaluates the least-squares line through the known pairs at x. Only knownY.Length pairs are
	/// read, so knownX must be at least that long. x {1, 2, 3} and y {2, 4, 6} give divisor 6,
	/// slope 2 and intercept 0, so x = 4 predicts 8.
	/// </summary>
	internal static object PredictLinearRegression(double x, double[] knownY, double[] knownX)
	{
		double sumX = 0.0;
		double sumXSquared = 0.0;
		double sumXY = 0.0;
		double sumY = 0.0;
		for (int i = 0; i < knownY.Length; i++)
		{
			sumX += knownX[i];
			sumXSquared += knownX[i] * knownX[i];
			sumXY += knownX[i] * knownY[i];
			sumY += knownY[i];
		}
		double divisor = knownY.Length * sumXSquared - sumX * sumX;
		// Empty arrays and all-equal x values make the divisor 0 and return Div0 instead of
		// dividing.
		if (Math.Abs(divisor) < double.Epsilon)
		{
			return ErrorValue.Div0;
		}
		double slope = (knownY.Length * sumXY - sumX * sumY) / divisor;
		double intercept = (sumY - slope * sumX) / knownY.Length;
		return slope * x + intercept;
	}

	internal static double Sum(double[] values)
	{
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
		}
		return sum;
	}

	internal static object Mean(double[] values)
	{
		// Empty input gives Div0 rather than 0/0.
		if (values.Length != 0)
		{
			return ArrayFunctions.Sum(values) / values.Length;
		}
		return ErrorValue.Div0;
	}

	internal static double Minimum(double[] values)
	{
		// An empty array returns 0.0 rather than an error; Maximum and Product do the same.
		if (values.Length == 0)
		{
			return 0.0;
		}
		double minimum = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] < minimum)
			{
				minimum = values[i];
			}
		}
		return minimum;
	}

	internal static double Maximum(double[] values)
	{
		if (values.Length == 0)
		{
			return 0.0;
		}
		double maximum = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] > maximum)
			{
				maximum = values[i];
			}
		}
		return maximum;
	}

	internal static double Product(double[] values)
	{
		if (values.Length == 0)
		{
			return 0.0;
		}
		double product = 1.0;
		for (int i = 0; i < values.Length; i++)
		{
			product *= values[i];
		}
		return product;
	}

	/// <summary>
	/// Uses the one-pass form (nΣx² − (Σx)²) / (n(n − 1)); {2, 4, 6} gives (168 − 144)/6 = 4, so
	/// the deviation is 2. Fewer than two values give Div0.
	/// </summary>
	internal static object SampleStandardDeviation(double[] values)
	{
		if (values.Length < 2)
		{
			return ErrorValue.Div0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		return Math.Sqrt((values.Length * sumSquares - sum * sum) / ((double)values.Length * (values.Length - 1)));
	}

	internal static object SampleVariance(double[] values)
	{
		if (values.Length < 2)
		{
			return ErrorValue.Div0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		// The same quantity as SampleStandardDeviation without the square root.
		return (values.Length * sumSquares - sum * sum) / ((double)values.Length * (values.Length - 1));
	}

	/// <summary>
	/// Divides by n² instead of n(n − 1), so a single value is enough.
	/// </summary>
	internal static object PopulationStandardDeviation(double[] values)
	{
		if (values.Length == 0)
		{
			return ErrorValue.Div0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		return Math.Sqrt((values.Length * sumSquares - sum * sum) / ((double)values.Length * values.Length));
	}

	internal static object PopulationVariance(double[] values)
	{
		if (values.Length == 0)
		{
			return ErrorValue.Div0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		return (values.Length * sumSquares - sum * sum) / ((double)values.Length * values.Length);
	}

	/// <summary>
	/// Cumulative 1 − exp(−(x/scale)^shape); density shape/scale^shape · x^(shape−1) times the same
	/// exponential. x = scale gives a cumulative value of 1 − e^(−1) ≈ 0.632.
	/// </summary>
	internal static object WeibullProbability(double x, double shape, double scale, bool cumulative)
	{
		if (x < 0.0 || shape <= 0.0 || scale <= 0.0)
		{
			return ErrorValue.Num;
		}
		double factor = Math.Pow(x / scale, shape);
		factor = Math.Exp(-factor);
		if (cumulative)
		{
			return 1.0 - factor;
		}
		return shape / Math.Pow(scale, shape) * Math.Pow(x, shape - 1.0) * factor;
	}

	/// <summary>
	/// Returns NA for empty or mismatched arrays and when all x are equal, which zeroes the
	/// denominator nΣx² − (Σx)².
	/// </summary>
	internal static object LinearRegressionSlope(double[] knownY, double[] knownX)
	{
		double sumXY = 0.0;
		double sumXSquared = 0.0;
		double sumX = 0.0;
		double sumY = 0.0;
		int count = knownX.Length;
		if (knownX.Length == 0 || knownY.Length == 0 || knownX.Length != knownY.Length)
		{
			return ErrorValue.NA;
		}
		for (int i = 0; i < count; i++)
		{
			sumXY += knownX[i] * knownY[i];
			sumXSquared += knownX[i] * knownX[i];
			sumX += knownX[i];
			sumY += knownY[i];
		}
		if (count * sumXSquared - sumX * sumX != 0.0)
		{
			return (count * sumXY - sumX * sumY) / (count * sumXSquared - sumX * sumX);
		}
		return ErrorValue.NA;
	}

	/// <summary>
	/// BinomialCoefficient returns a falling product, so dividing by that product taken over chosen
	/// itself (chosen!) gives n choose k; 5 and 2 give 20 / 2 = 10.
	/// </summary>
	internal static double NormalizedBinomialCoefficient(double total, double chosen)
	{
		return ArrayFunctions.BinomialCoefficient(total, chosen) / ArrayFunctions.BinomialCoefficient(chosen, chosen);
	}

	/// <summary>
	/// Multiplies floor(total) down through floor(chosen) factors, total(total−1)…(total−chosen+1);
	/// chosen 0 gives 1, and 5.7 with 2.2 floors to 5 · 4 = 20.
	/// </summary>
	internal static double BinomialCoefficient(double total, double chosen)
	{
		double result = 1.0;
		total = Math.Floor(total);
		chosen = Math.Floor(chosen);
		for (double factor = total; factor > total - chosen; factor -= 1.0)
		{
			result *= factor;
		}
		return result;
	}

	internal static object StandardScore(double x, double mean, double standardDeviation)
	{
		if (standardDeviation <= 0.0)
		{
			return ErrorValue.Num;
		}
		return (x - mean) / standardDeviation;
	}

	/// <summary>
	/// Validates the arguments, then returns BinomialCoefficient's falling product unchanged.
	/// </summary>
	internal static object BinomialCoefficientChecked(double total, double chosen)
	{
		if (total < 0.0 || chosen < 0.0 || total < chosen)
		{
			return ErrorValue.Num;
		}
		return ArrayFunctions.BinomialCoefficient(total, chosen);
	}

	/// <summary>
	/// Computes √((Syy − Sxy²/Sxx)/(n − 2)) from sums centred on each array's mean. x {1, 2, 3} and
	/// y {1, 2, 4} give Sxx 2, Syy 4.667 and Sxy 3, so (4.667 − 4.5)/1 ≈ 0.1667 and the result is
	/// about 0.408.
	/// </summary>
	internal static object RegressionStandardError(double[] knownY, double[] knownX)
	{
		double meanY = ArrayFunctions.StridedMean(knownY, 1, knownY.Length);
		double meanX = ArrayFunctions.StridedMean(knownX, 1, knownX.Length);
		double sumXX = 0.0;
		double sumYY = 0.0;
		double sumXY = 0.0;
		if (knownX.Length == 0 || knownY.Length == 0 || knownX.Length != knownY.Length)
		{
			return ErrorValue.NA;
		}
		int count = knownX.Length;
		for (int i = 0; i < count; i++)
		{
			sumXX += (knownX[i] - meanX) * (knownX[i] - meanX);
			sumYY += (knownY[i] - meanY) * (knownY[i] - meanY);
			sumXY += (knownX[i] - meanX) * (knownY[i] - meanY);
		}
		double result = sumYY - sumXY * sumXY / sumXX;
		result /= count - 2;
		return Math.Sqrt(result);
	}

	/// <summary>
	/// Running mean over every stride-th element, using mean += (v − mean)/(i + 1); {2, 4, 6} steps
	/// through 2, 3, 4. count 0 gives 0, and values must reach index (count − 1)·stride.
	/// </summary>
	internal static double StridedMean(double[] values, int stride, int count)
	{
		double mean = 0.0;
		for (int i = 0; i < count; i++)
		{
			mean += (values[i * stride] - mean) / (i + 1);
		}
		return mean;
	}

	internal static double RunningSum(double[] values)
	{
		// Needs at least one element: values[0] is read before the loop, so an empty array throws
		// IndexOutOfRangeException.
		double sum = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			sum += values[i];
		}
		return sum;
	}

	internal static object TrimmedMean(double[] values, double fraction)
	{
		if (fraction < 0.0 || fraction >= 1.0)
		{
			return ErrorValue.Num;
		}
		// Sorts the caller's array in place; the trimmed ends are later overwritten with 0 in that
		// same array.
		Array.Sort(values);
		double result = 0.0;
		int length = values.Length;
		// trimmed = floor(n · fraction), then perSide = trimmed / 2 in integer division. With n =
		// 10 and fraction 0.2, one value is zeroed at each end and the remaining sum is divided by
		// 8, so 1…10 gives 44 / 8 = 5.5.
		int trimmed = (int)(values.Length * fraction);
		if (trimmed == 0)
		{
			result = ArrayFunctions.StridedMean(values, 1, values.Length);
			return result;
		}
		int perSide = trimmed / 2;
		for (int i = 0; i < perSide; i++)
		{
			values[i] = 0.0;
			values[length - 1 - i] = 0.0;
		}
		result = ArrayFunctions.Sum(values) / (length - perSide * 2);
		return result;
	}

	/// <summary>
	/// Intercept = mean y − slope · mean x, passing on LinearRegressionSlope's NA for empty,
	/// mismatched or constant x.
	/// </summary>
	internal static object LinearRegressionIntercept(double[] knownY, double[] knownX)
	{
		double meanY = ArrayFunctions.StridedMean(knownY, 1, knownY.Length);
		double meanX = ArrayFunctions.StridedMean(knownX, 1, knownX.Length);
		object slope = ArrayFunctions.LinearRegressionSlope(knownY, knownX);
		if (slope.Equals(ErrorValue.NA))
		{
			return ErrorValue.NA;
		}
		return meanY - (double)slope * meanX;
	}

	/// <summary>
	/// Computes n(n+1)/((n−1)(n−2)(n−3)) Σz⁴ − 3(n−1)²/((n−2)(n−3)), with z standardised by the
	/// sample deviation; fewer than four values or zero spread give Div0.
	/// </summary>
	internal static object SampleExcessKurtosis(double[] values)
	{
		int count = values.Length;
		if (count < 4)
		{
			return ErrorValue.Div0;
		}
		double mean = ArrayFunctions.StridedMean(values, 1, count);
		double deviation = Math.Sqrt(ArrayFunctions.StridedVariance(values, 1, count));
		if (deviation == 0.0)
		{
			return ErrorValue.Div0;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double standardized = (values[i] - mean) / deviation;
			sum += standardized * standardized * standardized * standardized;
		}
		return (double)(count * (count + 1)) / (double)((count - 1) * (count - 2) * (count - 3)) * sum - (double)(3 * ((count - 1) * (count - 1))) / (double)((count - 2) * (count - 3));
	}

	/// <summary>
	/// Computes n/((n−1)(n−2)) Σz³ with the sample deviation; it needs three values and nonzero
	/// spread.
	/// </summary>
	internal static object SampleSkewness(double[] values)
	{
		int count = values.Length;
		if (count < 3)
		{
			return ErrorValue.Div0;
		}
		double mean = ArrayFunctions.StridedMean(values, 1, count);
		double deviation = Math.Sqrt(ArrayFunctions.StridedVariance(values, 1, count));
		if (deviation == 0.0)
		{
			return ErrorValue.Div0;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double standardized = (values[i] - mean) / deviation;
			sum += standardized * standardized * standardized;
		}
		return (double)count / (double)((count - 1) * (count - 2)) * sum;
	}

	/// <summary>
	/// The mean squared deviation about the running mean, scaled by n/(n − 1).
	/// </summary>
	internal static double StridedVariance(double[] values, int stride, int count)
	{
		double mean = ArrayFunctions.StridedMean(values, stride, count);
		return ArrayFunctions.StridedVarianceAbout(values, stride, count, mean);
	}

	internal static double StridedVarianceAbout(double[] values, int stride, int count, double center)
	{
		// count must be at least 2 for the n/(n − 1) factor to be finite.
		return ArrayFunctions.MeanSquaredDeviation(values, stride, count, center) * ((double)count / (double)(count - 1));
	}

	internal static double MeanSquaredDeviation(double[] values, int stride, int count, double center)
	{
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			double deviation = values[i * stride] - center;
			// Running average of squared deviations, updated the same way as StridedMean.
			result += (deviation * deviation - result) / (i + 1);
		}
		return result;
	}

	/// <summary>
	/// Checks matching lengths (NA), then that each probability is in (0, 1] and that they total at
	/// most 1 (Num), and finally adds the probabilities whose values lie in [lower, upper].
	/// </summary>
	internal static object SumWithinRange(double[] values, double[] probabilities, double lower, double upper)
	{
		int valueCount = values.Length;
		int probabilityCount = probabilities.Length;
		if (valueCount != probabilityCount)
		{
			return ErrorValue.NA;
		}
		double result = 0.0;
		for (int i = 0; i < probabilityCount; i++)
		{
			if (probabilities[i] <= 0.0 || probabilities[i] > 1.0)
			{
				return ErrorValue.Num;
			}
		}
		if (ArrayFunctions.Sum(probabilities) > 1.0)
		{
			return ErrorValue.Num;
		}
		for (int i = 0; i < valueCount; i++)
		{
			if (values[i] <= upper && values[i] >= lower)
			{
				result += probabilities[i];
			}
		}
		return result;
	}

	internal static object SumMatchingValues(double[] values, double[] probabilities, double target)
	{
		int valueCount = values.Length;
		int probabilityCount = probabilities.Length;
		if (valueCount != probabilityCount)
		{
			return ErrorValue.NA;
		}
		double result = 0.0;
		for (int i = 0; i < probabilityCount; i++)
		{
			if (probabilities[i] <= 0.0 || probabilities[i] > 1.0)
			{
				return ErrorValue.Num;
			}
		}
		if (ArrayFunctions.Sum(probabilities) > 1.0)
		{
			return ErrorValue.Num;
		}
		// Only the first value equal to target counts; later duplicates are ignored, and no match
		// gives 0.
		for (int i = 0; i < valueCount; i++)
		{
			if (values[i] == target)
			{
				result = probabilities[i];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Exponentiates mean + standardDeviation ·
	/// StatisticalFunctions2.InverseNormalCdf(probability), so mean and standardDeviation apply to
	/// ln of the variable.
	/// </summary>
	internal static object LogNormalQuantile(double probability, double mean, double standardDeviation)
	{
		if (probability < 0.0 || probability > 1.0 || standardDeviation <= 0.0)
		{
			return ErrorValue.Num;
		}
		double z = StatisticalFunctions2.InverseNormalCdf(probability);
		return Math.Exp(mean + standardDeviation * z);
	}

	internal static object LogNormalCdf(double x, double mean, double standardDeviation)
	{
		if (x <= 0.0 || standardDeviation <= 0.0)
		{
			return ErrorValue.Num;
		}
		// Standardises ln x, the inverse of LogNormalQuantile's mapping.
		double z = (Math.Log(x) - mean) / standardDeviation;
		return StatisticalFunctions2.StandardNormalCdf(z);
	}

	internal static object NormalConfidenceMargin(double alpha, double standardDeviation, int size)
	{
		if (alpha <= 0.0 || alpha >= 1.0 || standardDeviation <= 0.0 || size < 1)
		{
			return ErrorValue.Num;
		}
		// Takes the 1 − alpha/2 point, leaving alpha/2 in each tail, then scales by
		// standardDeviation / √size.
		double z = StatisticalFunctions2.InverseNormalCdf(1.0 - alpha / 2.0);
		return z * standardDeviation / Math.Sqrt((double)size);
	}

	/// <summary>
	/// Centred cross-products divided by n, not n − 1; empty input gives Div0 and unequal lengths
	/// give NA.
	/// </summary>
	internal static object Covariance(double[] first, double[] second)
	{
		if (first.Length == 0 || second.Length == 0)
		{
			return ErrorValue.Div0;
		}
		if (first.Length != second.Length)
		{
			return ErrorValue.NA;
		}
		double meanFirst = ArrayFunctions.StridedMean(first, 1, first.Length);
		double meanSecond = ArrayFunctions.StridedMean(second, 1, second.Length);
		double sum = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			double deviationFirst = first[i] - meanFirst;
			double deviationSecond = second[i] - meanSecond;
			sum += deviationFirst * deviationSecond;
		}
		return sum / first.Length;
	}

	/// <summary>
	/// Adds point probabilities from 0 upward and returns the first count at which the running
	/// total reaches alpha; if the total never reaches it, the count is capped at trials.
	/// </summary>
	internal static object BinomialCumulative(int trials, double probability, double alpha)
	{
		if (trials < 0 || probability < 0.0 || probability > 1.0 || alpha < 0.0 || alpha > 1.0)
		{
			return ErrorValue.Num;
		}
		int successes = 0;
		double cumulative = 0.0;
		bool failed = false;
		while (successes <= trials)
		{
			cumulative += ArrayFunctions.BinomialProbability(successes, trials, probability, false, out failed);
			if (cumulative >= alpha)
			{
				break;
			}
			successes++;
		}
		if (successes > trials)
		{
			successes = trials;
		}
		return (double)successes;
	}

	internal static object MeanAbsoluteDeviation(double[] values)
	{
		if (values.Length == 0)
		{
			return ErrorValue.Num;
		}
		// Mean's Div0 cannot occur after the empty check, but a non-double result would still map
		// to Num.
		object meanValue = ArrayFunctions.Mean(values);
		if (!(meanValue is double))
		{
			return ErrorValue.Num;
		}
		double mean = (double)meanValue;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += Math.Abs(values[i] - mean);
		}
		return sum / values.Length;
	}

	/// <summary>
	/// Σ(x − mean)²; an empty array gives 0.
	/// </summary>
	internal static object SumOfSquaredDeviations(double[] values)
	{
		int count = values.Length;
		double mean = ArrayFunctions.StridedMean(values, 1, count);
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double square = (values[i] - mean) * (values[i] - mean);
			sum += square;
		}
		return sum;
	}

	/// <summary>
	/// Half of ln((1 + x)/(1 − x)) for x strictly inside (−1, 1); x = 0.5 gives ½ ln 3 ≈ 0.5493.
	/// </summary>
	internal static object FisherZTransform(double x)
	{
		if (x <= -1.0 || x >= 1.0)
		{
			return ErrorValue.Num;
		}
		double logRatio = Math.Log((1.0 + x) / (1.0 - x));
		return logRatio / 2.0;
	}

	internal static object HyperbolicTangentTransform(double x)
	{
		// (e^(2x) − 1)/(e^(2x) + 1) maps real x into (−1, 1) and undoes FisherZTransform; 0.5493
		// maps back to about 0.5.
		double result = (Math.Exp(2.0 * x) - 1.0) / (Math.Exp(2.0 * x) + 1.0);
		return result;
	}

	/// <summary>
	/// Returns ChiSquareUpperTail's value for Σ(O − E)²/E, not the sum itself; unequal row counts
	/// give NA.
	/// </summary>
	internal static object ChiSquareStatistic(double[][] observed, double[][] expected)
	{
		int rows = observed.Length;
		if (rows != expected.Length)
		{
			return ErrorValue.NA;
		}
		double statistic = 0.0;
		bool failed = false;
		// Degrees of freedom come from the first row's width; a single row or column uses the
		// other dimension less one. Each expected row must be at least as long as its
		// observed row.
		int degreesOfFreedom = (rows == 1 || observed[0].Length == 1) ? rows * observed[0].Length - 1 : (rows - 1) * (observed[0].Length - 1);
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < observed[row].Length; column++)
			{
				// Each row is walked by its observed length, so expected[row] must have at least
				// that many cells.
				statistic += (observed[row][column] - expected[row][column]) * (observed[row][column] - expected[row][column]) / expected[row][column];
			}
		}
		// A 2×3 table uses (2 − 1)(3 − 1) = 2 degrees of freedom, and a single row of four cells
		// uses 3.
		statistic = ArrayFunctions.ChiSquareUpperTail(statistic, (double)degreesOfFreedom, out failed);
		return statistic;
	}

	/// <summary>
	/// Rejects negative x with Num and passes anything else, including 0, to SpecialFunctions.aozx.
	/// </summary>
	internal static object LogGammaOrError(double x)
	{
		if (x < 0.0)
		{
			return ErrorValue.Num;
		}
		return SpecialFunctions.aozx(x);
	}

	/// <summary>
	/// n divided by the sum of reciprocals; any value ≤ 0 gives Num. {1, 2, 4} gives 3 / 1.75 ≈
	/// 1.714.
	/// </summary>
	internal static object HarmonicMean(double[] values)
	{
		int count = values.Length;
		if (count <= 0)
		{
			return ErrorValue.Num;
		}
		double reciprocalSum = 0.0;
		for (int i = 0; i < count; i++)
		{
			if (values[i] <= 0.0)
			{
				return ErrorValue.Num;
			}
			reciprocalSum += 1.0 / values[i];
		}
		return count / reciprocalSum;
	}

	internal static object HypergeometricProbability(double sampleSuccesses, double sampleSize, double populationSuccesses, double populationSize)
	{
		if (sampleSuccesses < 0.0)
		{
			return ErrorValue.Num;
		}
		// k may not exceed the smaller of n and K; these range checks run on the raw values,
		// before flooring.
		double limit = (sampleSize < populationSuccesses) ? sampleSize : populationSuccesses;
		if (sampleSuccesses > limit)
		{
			return ErrorValue.Num;
		}
		if (sampleSize < 0.0 || sampleSize > populationSize || populationSuccesses < 0.0 || populationSuccesses > populationSize || populationSize < 0.0)
		{
			return ErrorValue.Num;
		}
		sampleSuccesses = Math.Floor(sampleSuccesses);
		sampleSize = Math.Floor(sampleSize);
		populationSuccesses = Math.Floor(populationSuccesses);
		populationSize = Math.Floor(populationSize);
		// Evaluates C(K, k)·C(N − K, n − k)/C(N, n) with NormalizedBinomialCoefficient; k = 1, n =
		// 4, K = 8 and N = 20 give 8 · 220 / 4845 ≈ 0.3633.
		double result = ArrayFunctions.NormalizedBinomialCoefficient(populationSuccesses, sampleSuccesses) * ArrayFunctions.NormalizedBinomialCoefficient(populationSize - populationSuccesses, sampleSize - sampleSuccesses) / ArrayFunctions.NormalizedBinomialCoefficient(populationSize, sampleSize);
		return result;
	}

	/// <summary>
	/// Starts from p^successes and, for each i below failures, multiplies in (i + successes)/(i +
	/// 1)·(1 − p), building C(f + s − 1, f)·p^s·(1 − p)^f term by term. 2 failures, 3 successes and
	/// p = 0.5 give 0.125 · 1.5 · 1 = 0.1875.
	/// </summary>
	internal static object NegativeBinomialProbability(double failures, double successes, double probability)
	{
		if (failures < 0.0 || successes < 0.0 || probability < 0.0 || probability > 1.0)
		{
			return ErrorValue.Num;
		}
		double complement = 1.0 - probability;
		double result = Math.Pow(probability, successes);
		for (double i = 0.0; i < failures; i += 1.0)
		{
			result *= (i + successes) / (i + 1.0) * complement;
		}
		return result;
	}

	/// <summary>
	/// Sorts values in place, then finds x's relative rank in [0, 1]. An exact match uses its first
	/// index over n − 1, another x is interpolated between its neighbours, and an x outside the
	/// data range gives NA.
	/// </summary>
	internal static object SampleQuantileRounded(double[] values, double x, double significance)
	{
		if (significance < 1.0)
		{
			return ErrorValue.Num;
		}
		int below = -1;
		bool found = false;
		double rank = 0.0;
		int count = values.Length;
		Array.Sort(values);
		int index;
		// Because the array is sorted, below ends as the index of the last value smaller than x.
		for (index = 0; index < count; index++)
		{
			if (values[index] < x)
			{
				below++;
			}
			else if (values[index] == x)
			{
				found = true;
				break;
			}
		}
		if (found)
		{
			rank = (double)index / (double)(count - 1);
		}
		else
		{
			if (below < 0 || below + 1 >= count)
			{
				return ErrorValue.NA;
			}
			// {1, 2, 3, 4, 5} with x = 2.5 gives below = 1 and rank = (1 + 0.5/1)/4 = 0.375.
			rank = (below + (x - values[below]) / (values[below + 1] - values[below])) / (count - 1);
		}
		double scale = Math.Pow(10.0, significance);
		// Truncates rather than rounds to significance decimal places: 0.6667 with significance 3
		// becomes 666/1000 = 0.666.
		return (int)(scale * rank) / scale;
	}

	internal static object SampleQuantile(double[] values, double x)
	{
		// Fixes the precision at three decimal places.
		return ArrayFunctions.SampleQuantileRounded(values, x, 3.0);
	}

	/// <summary>
	/// Computes z = (sample mean − mean)/(standardDeviation/√n) and returns 1 −
	/// StatisticalFunctions2.StandardNormalCdf(z).
	/// </summary>
	internal static object OneSampleZProbability(double[] values, double mean, double standardDeviation)
	{
		if (values.Length == 0)
		{
			return ErrorValue.NA;
		}
		double sampleMean = ArrayFunctions.StridedMean(values, 1, values.Length);
		double z = (sampleMean - mean) / (standardDeviation / Math.Sqrt((double)values.Length));
		double result = 1.0 - StatisticalFunctions2.StandardNormalCdf(z);
		return result;
	}

	/// <summary>
	/// Same as OneSampleZProbability, but the deviation comes from the sample variance, which needs
	/// at least two values.
	/// </summary>
	internal static object OneSampleEstimatedPValue(double[] values, double mean)
	{
		if (values.Length == 0)
		{
			return ErrorValue.NA;
		}
		double sampleMean = ArrayFunctions.StridedMean(values, 1, values.Length);
		double variance = ArrayFunctions.StridedVariance(values, 1, values.Length);
		double z = (sampleMean - mean) / Math.Sqrt(variance / values.Length);
		double result = 1.0 - StatisticalFunctions2.StandardNormalCdf(z);
		return result;
	}

	public ArrayFunctions()
	{
	}

	/// <summary>
	/// Supplies the Student t density as the integrand that IntegrateRomberg evaluates, with the
	/// degrees of freedom held fixed.
	/// </summary>
	private class StudentTDensityFunction : Integrator
	{
		private double degreesOfFreedom;

		public StudentTDensityFunction(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		public override double __n5feceb66ffc86f38d952786c(double x)
		{
			return ArrayFunctions.StudentTDensity(x, this.degreesOfFreedom);
		}
	}

	private class InverseStudentTObjective : NumericSolver
	{
		private double degreesOfFreedom;

		public InverseStudentTObjective(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		/// <summary>
		/// Writes the two-tailed StudentTIntegral minus the target in Tolerance to output[0], and
		/// −2 times the density, its derivative in x since the area is 2(0.5 − ∫₀ˣ f), to
		/// output[1].
		/// </summary>
		protected override void __n5feceb66ffc86f38d952786c(double x, double[] output)
		{
			bool failed = true;
			output[0] = ArrayFunctions.StudentTIntegral(x, this.degreesOfFreedom, 2, out failed) - this.Tolerance;
			output[1] = -2.0 * ArrayFunctions.StudentTDensity(x, this.degreesOfFreedom);
		}
	}

	private class ChiSquareTailObjective : NumericSolver
	{
		private double degreesOfFreedom;

		public ChiSquareTailObjective(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		/// <summary>
		/// Returns the upper-tail value itself; ChiSquareQuantile passes the target probability to
		/// the solver call instead of subtracting it here.
		/// </summary>
		protected override double __n5feceb66ffc86f38d952786c(double x)
		{
			bool failed = true;
			double result = ArrayFunctions.ChiSquareUpperTail(x, this.degreesOfFreedom, out failed);
			return result;
		}
	}

	private class FisherQuantileObjective : NumericSolver
	{
		private double numeratorDegrees;

		private double denominatorDegrees;

		public FisherQuantileObjective(double numeratorDegrees, double denominatorDegrees)
		{
			this.numeratorDegrees = numeratorDegrees;
			this.denominatorDegrees = denominatorDegrees;
		}

		/// <summary>
		/// Writes FisherCdf minus the target in Tolerance to output[0] and the negated
		/// FisherDensity at x to output[1].
		/// </summary>
		protected override void __n5feceb66ffc86f38d952786c(double x, double[] output)
		{
			bool failed = true;
			output[0] = ArrayFunctions.FisherCdf(x, this.numeratorDegrees, this.denominatorDegrees, out failed) - this.Tolerance;
			output[1] = -ArrayFunctions.FisherDensity(x, this.numeratorDegrees, this.denominatorDegrees);
		}
	}
}
