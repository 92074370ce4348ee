/*
 * Computes probability distributions, regression and descriptive statistics. Most methods return
 * either a double with an isError out flag, or an object that holds a double or a FormulaError
 * value. Special-function work goes to SpecialFunctions and Distributions. Quantiles are found by
 * giving nested RootFunction subclasses to base-class solvers; each subclass stores its degrees of
 * freedom, and the target probability goes in double_0. The gamma series and continued fraction
 * share convergenceTolerance. BuildCumulativeCountTable, ComputeTrimmedMean and ComputePercentile
 * sort the caller's arrays in place, so callers see those arrays reordered.
 */
using System;
using System.Collections.Generic;

internal class DistributionFunctions
{
	/// <summary>
	/// Wraps the Student t density as an Integrand, so ComputeStudentTTailProbability can pass it
	/// to the base class's method_4 over a range of x.
	/// </summary>
	private class StudentTIntegrand : Integrand
	{
		private double degreesOfFreedom;

		public StudentTIntegrand(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		public override double Evaluate(double x)
		{
			return ComputeStudentTDensity(x, degreesOfFreedom);
		}
	}

	/// <summary>
	/// Root function for ComputeStudentTQuantile; it pairs the two-tailed area, shifted by the
	/// target in double_0, with its slope.
	/// </summary>
	private class StudentTQuantileRoot : RootFunction
	{
		private double degreesOfFreedom;

		public StudentTQuantileRoot(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		protected override void EvaluateWithDerivative(double x, double[] result)
		{
			bool isError = true;
			// The two-tailed area is (0.5 − ∫₀ˣ density)·2, so subtracting double_0 makes the root
			// the point where that area equals the requested probability.
			result[0] = ComputeStudentTTailProbability(x, degreesOfFreedom, 2, out isError) - double_0;
			// The slope of (0.5 − ∫₀ˣ f)·2 in x is −2·f(x), which is what this slot carries.
			result[1] = -2.0 * ComputeStudentTDensity(x, degreesOfFreedom);
		}
	}

	/// <summary>
	/// Supplies only a value, not a derivative, so it is used through method_2 in
	/// ComputeChiSquareQuantile rather than method_1.
	/// </summary>
	private class ChiSquareCdfRoot : RootFunction
	{
		private double degreesOfFreedom;

		public ChiSquareCdfRoot(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		protected override double Evaluate(double x)
		{
			bool isError = true;
			return ComputeChiSquareCdf(x, degreesOfFreedom, out isError);
		}
	}

	/// <summary>
	/// Root function for ComputeFQuantile: the result of ComputeFCdf minus the target in double_0,
	/// paired with the negated F density.
	/// </summary>
	private class FCdfRoot : RootFunction
	{
		private double numeratorDegrees;

		private double denominatorDegrees;

		public FCdfRoot(double numeratorDegrees, double denominatorDegrees)
		{
			this.numeratorDegrees = numeratorDegrees;
			this.denominatorDegrees = denominatorDegrees;
		}

		protected override void EvaluateWithDerivative(double x, double[] result)
		{
			bool isError = true;
			result[0] = ComputeFCdf(x, numeratorDegrees, denominatorDegrees, out isError) - double_0;
			// The slope is negated because ComputeFQuantile treats its target as falling with x:
			// probability 0 maps to a large x and probability 1 maps to 0.
			result[1] = 0.0 - ComputeFDensity(x, numeratorDegrees, denominatorDegrees);
		}
	}

	/// <summary>
	/// Relative stopping threshold read by both ComputeGammaSeries and
	/// ComputeGammaContinuedFraction.
	/// </summary>
	private static double convergenceTolerance;

	public static double ComputeCdfOnUnitInterval(double x, double alpha, double beta, out bool isError)
	{
		return ComputeScaledCdf(x, alpha, beta, 0.0, 1.0, out isError);
	}

	/// <summary>
	/// Maps x from [lowerBound, upperBound] onto [0, 1] and passes it to
	/// SpecialFunctions.smethod_34. It returns 0 with isError true when the range is empty or
	/// reversed, when x lies outside it, or when alpha or beta is negative or NaN.
	/// </summary>
	public static double ComputeScaledCdf(double x, double alpha, double beta, double lowerBound, double upperBound, out bool isError)
	{
		isError = true;
		if (x < lowerBound || x > upperBound || !(upperBound > lowerBound))
		{
			return 0.0;
		}
		if (alpha < 0.0 || !(beta >= 0.0))
		{
			return 0.0;
		}
		// Rescaling example: x = 3 on [2, 6] becomes (3−2)/(6−2) = 0.25.
		x = (x - lowerBound) / (upperBound - lowerBound);
		try
		{
			isError = false;
			// isError is cleared before the call, so the catch block must set it back to true.
			return SpecialFunctions.smethod_34(x, alpha, beta);
		}
		catch (Exception)
		{
			isError = true;
			return 0.0;
		}
	}

	public static double ComputeQuantileOnUnitInterval(double probability, double alpha, double beta, out bool isError)
	{
		return ComputeScaledQuantile(probability, alpha, beta, 0.0, 1.0, out isError);
	}

	/// <summary>
	/// Inverse of ComputeScaledCdf: it gets a unit-interval value from smethod_40 and stretches it
	/// back onto the bounds. For example, 0.25 on [2, 6] gives 0.25·4 + 2 = 3.
	/// </summary>
	public static double ComputeScaledQuantile(double probability, double alpha, double beta, double lowerBound, double upperBound, out bool isError)
	{
		isError = true;
		if (probability <= 0.0 || probability > 1.0 || alpha <= 0.0 || beta <= 0.0 || !(upperBound > lowerBound))
		{
			return 0.0;
		}
		isError = false;
		return SpecialFunctions.smethod_40(probability, alpha, beta) * (upperBound - lowerBound) + lowerBound;
	}

	private static double ComputeStudentTDensity(double x, double degreesOfFreedom)
	{
		// The coefficient depends only on degrees of freedom; it is recomputed on every call,
		// including on every integration sample.
		double coefficient = Math.Exp(SpecialFunctions.smethod_24((degreesOfFreedom + 1.0) / 2.0) - SpecialFunctions.smethod_24(degreesOfFreedom / 2.0)) / Math.Sqrt(degreesOfFreedom * Math.PI);
		double kernel = Math.Pow(1.0 + x * x / degreesOfFreedom, -(degreesOfFreedom + 1.0) / 2.0);
		return coefficient * kernel;
	}

	/// <summary>
	/// Area beyond x ≥ 0 for one or both tails. It is found as 0.5 minus the integral of the
	/// density from 0 to x, then multiplied by tails. For example, an integral of 0.3 with tails =
	/// 2 gives 0.4. Invalid input returns NaN with isError true.
	/// </summary>
	public static double ComputeStudentTTailProbability(double x, double degreesOfFreedom, int tails, out bool isError)
	{
		isError = true;
		// The negated comparison rejects NaN x as well as negative x. tails must be exactly 1 or
		// 2.
		if (degreesOfFreedom < 1.0 || tails > 2 || tails < 1 || !(x >= 0.0))
		{
			return double.NaN;
		}
		try
		{
			StudentTIntegrand integrand = new StudentTIntegrand(degreesOfFreedom);
			double area;
			if (x < 5.0)
			{
				area = integrand.method_4(0.0, x, 1E-20);
				isError = false;
				area = 0.5 - area;
				return area * tails;
			}
			// For x of 5 or more the integral is taken as two calls, [0, 5] and [5, x], with the
			// same tolerance.
			area = integrand.method_4(0.0, 5.0, 1E-20) + integrand.method_4(5.0, x, 1E-20);
			isError = false;
			area = 0.5 - area;
			return area * tails;
		}
		catch (Exception)
		{
			isError = true;
			return double.NaN;
		}
	}

	/// <summary>
	/// Finds x such that the two-tailed area equals probability, starting from 1.0 with up to 100
	/// iterations at 1E-12. The edge probabilities are answered directly: 0 gives the large value
	/// 1E7 and 1 gives 0.
	/// </summary>
	public static double ComputeStudentTQuantile(double probability, double degreesOfFreedom, out bool isError)
	{
		isError = true;
		if (degreesOfFreedom < 1.0 || probability < 0.0 || !(probability <= 1.0))
		{
			return 0.0;
		}
		if (probability == 0.0)
		{
			isError = false;
			return 10000000.0;
		}
		if (probability == 1.0)
		{
			isError = false;
			return 0.0;
		}
		try
		{
			StudentTQuantileRoot root = new StudentTQuantileRoot(degreesOfFreedom);
			root.double_0 = probability;
			double result = 1.0;
			// A false return from method_1 leaves isError true and returns 0.
			if (root.method_1(ref result, 100, 1E-12))
			{
				isError = false;
				return result;
			}
			return 0.0;
		}
		catch (Exception)
		{
			isError = true;
			return 0.0;
		}
	}

	/// <summary>
	/// Returns 1 minus SpecialFunctions.smethod_26 at (df/2, x/2). Degrees of freedom must be in
	/// [1, 1E10] and x must not be negative. Any exception gives 0 with isError still true.
	/// </summary>
	public static double ComputeChiSquareCdf(double x, double degreesOfFreedom, out bool isError)
	{
		isError = true;
		if (x < 0.0 || degreesOfFreedom < 1.0 || !(degreesOfFreedom <= 1E+10))
		{
			return 0.0;
		}
		try
		{
			double result = 1.0 - SpecialFunctions.smethod_26(degreesOfFreedom / 2.0, x / 2.0);
			isError = false;
			return result;
		}
		catch (Exception)
		{
			return 0.0;
		}
	}

	/// <summary>
	/// Inverts ComputeChiSquareCdf through ChiSquareCdfRoot.method_2, passing probability, df/2 and
	/// df. Bad arguments or an exception return 0; a solver failure returns NaN. Both leave isError
	/// true.
	/// </summary>
	public static double ComputeChiSquareQuantile(double probability, double degreesOfFreedom, out bool isError)
	{
		isError = true;
		if (probability <= 0.0 || probability > 1.0 || degreesOfFreedom > 1E+10 || !(degreesOfFreedom >= 1.0))
		{
			return 0.0;
		}
		double result = 0.0;
		try
		{
			ChiSquareCdfRoot root = new ChiSquareCdfRoot(degreesOfFreedom);
			if (root.method_2(ref result, probability, 0.5 * degreesOfFreedom, degreesOfFreedom))
			{
				isError = false;
				return result;
			}
			return double.NaN;
		}
		catch (Exception)
		{
			return 0.0;
		}
	}

	/// <summary>
	/// F density built from powers of ν₁x, ν₂ and ν₁x+ν₂, divided by x and by
	/// SpecialFunctions.smethod_30(ν₁/2, ν₂/2). It returns 0 for x ≤ 0.
	/// </summary>
	public static double ComputeFDensity(double x, double numeratorDegrees, double denominatorDegrees)
	{
		if (x <= 0.0)
		{
			return 0.0;
		}
		return Math.Sqrt(Math.Pow(numeratorDegrees * x, numeratorDegrees) * Math.Pow(denominatorDegrees, denominatorDegrees) / Math.Pow(numeratorDegrees * x + denominatorDegrees, numeratorDegrees + denominatorDegrees)) / x / SpecialFunctions.smethod_30(numeratorDegrees / 2.0, denominatorDegrees / 2.0);
	}

	/// <summary>
	/// Rewrites the F value as w = ν₂/(ν₂+ν₁x) and evaluates ComputeCdfOnUnitInterval at w with
	/// parameters ν₂/2 and ν₁/2. For example, x = 1, ν₁ = 2, ν₂ = 4 gives w = 4/6 ≈ 0.667 with
	/// parameters 2 and 1.
	/// </summary>
	public static double ComputeFCdf(double x, double numeratorDegrees, double denominatorDegrees, out bool isError)
	{
		isError = true;
		if (x < 0.0 || numeratorDegrees < 1.0 || denominatorDegrees < 1.0 || !(denominatorDegrees < 1E+10) || numeratorDegrees >= 1E+10)
		{
			return 0.0;
		}
		// x = 0 is answered as 1 without calling the beta routine, where w would be exactly 1.
		if (x == 0.0)
		{
			isError = false;
			return 1.0;
		}
		try
		{
			return ComputeCdfOnUnitInterval(denominatorDegrees / (denominatorDegrees + numeratorDegrees * x), denominatorDegrees / 2.0, numeratorDegrees / 2.0, out isError);
		}
		catch (Exception)
		{
			isError = true;
			return 0.0;
		}
	}

	/// <summary>
	/// Solves ComputeFCdf(x) = probability with FCdfRoot.method_1 (100 iterations, 1E-10).
	/// Probability 0 maps to 1E9 and 1 maps to 0. Out-of-range input returns NaN, and an exception
	/// returns 0, both with isError true.
	/// </summary>
	public static double ComputeFQuantile(double probability, double numeratorDegrees, double denominatorDegrees, out bool isError)
	{
		isError = true;
		if (probability < 0.0 || probability > 1.0 || numeratorDegrees < 1.0 || denominatorDegrees < 1.0 || !(denominatorDegrees < 1E+10) || numeratorDegrees >= 1E+10)
		{
			return double.NaN;
		}
		if (probability == 0.0)
		{
			isError = false;
			return 1E+09;
		}
		if (probability == 1.0)
		{
			isError = false;
			return 0.0;
		}
		try
		{
			FCdfRoot root = new FCdfRoot(numeratorDegrees, denominatorDegrees);
			root.double_0 = probability;
			// Very small targets lie far out in x, so the search starts from 2000 instead of 1.
			if (probability < 1E-05)
			{
				double estimate = 2000.0;
				if (root.method_1(ref estimate, 100, 1E-10))
				{
					isError = false;
					return estimate;
				}
				return double.NaN;
			}
			double result = 1.0;
			if (root.method_1(ref result, 100, 1E-10))
			{
				isError = false;
				return result;
			}
			return double.NaN;
		}
		catch (Exception)
		{
			return 0.0;
		}
	}

	/// <summary>
	/// Gamma density with shape alpha and scale beta, using y = x/beta. It uses the direct form
	/// y^(α−1)·e^(−y)/β/smethod_25(α) while the power stays below double.MaxValue and alpha is
	/// under the 171.624376956302 cutoff. Otherwise it switches to exp of logarithms, using
	/// smethod_24. Exceptions give 0.
	/// </summary>
	private static double ComputeGammaDensity(double x, double alpha, double beta)
	{
		if (x <= 0.0)
		{
			return 0.0;
		}
		try
		{
			double scaled = x / beta;
			if (scaled > 1.0)
			{
				double logMaxValue = Math.Log(double.MaxValue);
				if (Math.Log(scaled) * (alpha - 1.0) < logMaxValue && alpha < 171.624376956302)
				{
					return Math.Pow(scaled, alpha - 1.0) * Math.Exp(-scaled) / beta / SpecialFunctions.smethod_25(alpha);
				}
				// Log-space branch, reached when y > 1 and either the power term or alpha is too
				// large for the direct form.
				return Math.Exp((alpha - 1.0) * Math.Log(scaled) - scaled - Math.Log(beta) - SpecialFunctions.smethod_24(alpha));
			}
			if (alpha < 171.624376956302)
			{
				return Math.Pow(scaled, alpha - 1.0) * Math.Exp(-scaled) / beta / SpecialFunctions.smethod_25(alpha);
			}
			// For y ≤ 1 and alpha at or above the cutoff, only the divisor moves into
			// exp(smethod_24(α)).
			return Math.Pow(scaled, alpha - 1.0) * Math.Exp(-scaled) / beta / Math.Exp(SpecialFunctions.smethod_24(alpha));
		}
		catch (Exception)
		{
			return 0.0;
		}
	}

	public static double ComputeGammaCdfUnitScale(double x, double alpha)
	{
		try
		{
			if (x <= 0.0)
			{
				return 0.0;
			}
			// Same as ComputeGammaCdf with beta fixed at 1.
			return ComputeRegularizedLowerGamma(alpha, x / 1.0);
		}
		catch (Exception)
		{
			return 0.0;
		}
	}

	public static double ComputeGammaCdf(double x, double alpha, double beta)
	{
		try
		{
			if (x <= 0.0)
			{
				return 0.0;
			}
			return ComputeRegularizedLowerGamma(alpha, x / beta);
		}
		catch (Exception)
		{
			return 0.0;
		}
	}

	/// <summary>
	/// Evaluates a continued fraction for the upper part of the regularized gamma. It keeps two
	/// previous numerators and denominators of the convergents and updates them with the three-term
	/// recurrence A = b·A₋₁ − a·A₋₂ and the matching one for B. It stops when the relative change
	/// between successive ratios is within convergenceTolerance. If it does not converge within
	/// 10000 steps it returns 0, and the caller then returns 1.
	/// </summary>
	private static double ComputeGammaContinuedFraction(double alpha, double x)
	{
		double tiny = 1.0 / float.MaxValue;
		double huge = float.MaxValue;
		double iteration = 0.0;
		double factor = 0.0;
		double aTerm = 1.0 - alpha;
		double bTerm = x + 2.0 - alpha;
		double numerator = 0.0;
		double previousNumerator = x + 1.0;
		double olderNumerator = 1.0;
		double denominator = 1.0;
		double previousDenominator = bTerm * x;
		double olderDenominator = x;
		double result = previousNumerator / previousDenominator;
		bool converged = false;
		double ratio = 0.0;
		do
		{
			iteration += 1.0;
			aTerm += 1.0;
			factor = aTerm * iteration;
			bTerm += 2.0;
			numerator = previousNumerator * bTerm - olderNumerator * factor;
			denominator = previousDenominator * bTerm - olderDenominator * factor;
			if (denominator != 0.0)
			{
				ratio = numerator / denominator;
				converged = Math.Abs((result - ratio) / ratio) <= convergenceTolerance;
				result = ratio;
			}
			olderNumerator = previousNumerator;
			previousNumerator = numerator;
			olderDenominator = previousDenominator;
			previousDenominator = denominator;
			// When values grow past float.MaxValue, all four stored terms are scaled by the same
			// tiny factor. This keeps them finite and leaves every later ratio
			// numerator/denominator unchanged.
			if (Math.Abs(numerator) > huge)
			{
				olderNumerator *= tiny;
				previousNumerator *= tiny;
				olderDenominator *= tiny;
				previousDenominator *= tiny;
			}
		}
		while (!converged && iteration < 10000.0);
		if (!converged)
		{
			return 0.0;
		}
		return result;
	}

	/// <summary>
	/// Sums the series 1/α + x/(α(α+1)) + x²/(α(α+1)(α+2)) + …, building each term from the
	/// previous one. For example, α = 2, x = 1 gives 0.5, 0.1667, 0.0417, and so on. It stops when
	/// a term is at most convergenceTolerance of the sum, and returns 0 after more than 10000
	/// terms.
	/// </summary>
	private static double ComputeGammaSeries(double alpha, double x)
	{
		double denominator = alpha;
		double term = 1.0 / alpha;
		double sum = term;
		int iteration = 1;
		do
		{
			denominator += 1.0;
			term = term * x / denominator;
			sum += term;
			iteration++;
		}
		while (!(term / sum <= convergenceTolerance) && iteration <= 10000);
		if (iteration > 10000)
		{
			return 0.0;
		}
		return sum;
	}

	/// <summary>
	/// Regularized lower gamma P(α, x). The prefactor x^α·e^(−x)/exp(smethod_24(α)) multiplies the
	/// series when x ≤ α+1, or the continued fraction as 1 − prefactor·fraction when x &gt; α+1.
	/// For example, α = 2 uses the series at x = 2 and the fraction at x = 5. Callers must keep x
	/// &gt; 0, since Math.Log(x) is needed.
	/// </summary>
	private static double ComputeRegularizedLowerGamma(double alpha, double x)
	{
		double prefactor = Math.Exp(alpha * Math.Log(x) - x - SpecialFunctions.smethod_24(alpha));
		if (x > alpha + 1.0)
		{
			return 1.0 - prefactor * ComputeGammaContinuedFraction(alpha, x);
		}
		return prefactor * ComputeGammaSeries(alpha, x);
	}

	/// <summary>
	/// Gamma density or CDF with shape alpha and scale beta. Invalid parameters give NaN, and x = 0
	/// passes validation and yields 0 in both modes.
	/// </summary>
	public static double ComputeGammaProbability(double x, double alpha, double beta, bool cumulative)
	{
		if (x < 0.0 || alpha <= 0.0 || !(beta > 0.0))
		{
			return double.NaN;
		}
		if (!cumulative)
		{
			return ComputeGammaDensity(x, alpha, beta);
		}
		try
		{
			if (x <= 0.0)
			{
				return 0.0;
			}
			return ComputeRegularizedLowerGamma(alpha, x / beta);
		}
		catch (Exception)
		{
			return double.NaN;
		}
	}

	/// <summary>
	/// Checks that x is in [0, 1] and both shapes are positive (NaN fails), then returns
	/// SpecialFunctions.smethod_28; an exception gives 0.
	/// </summary>
	public static double ComputeBetaPdf(double x, double alpha, double beta)
	{
		if (x < 0.0 || x > 1.0 || alpha <= 0.0 || !(beta > 0.0))
		{
			return double.NaN;
		}
		try
		{
			return SpecialFunctions.smethod_28(x, alpha, beta);
		}
		catch (Exception)
		{
			return 0.0;
		}
	}

	/// <summary>
	/// CDF 1 − e^(−λx) or density λe^(−λx). For example, λ = 2 and x = 0.5 give 0.632 and 0.736.
	/// Negative x or non-positive λ return NaN with isError true.
	/// </summary>
	public static double ComputeExponentialProbability(double x, double lambda, bool cumulative, out bool isError)
	{
		isError = true;
		if (x < 0.0 || !(lambda > 0.0))
		{
			return double.NaN;
		}
		if (cumulative)
		{
			try
			{
				double result = 1.0 - Math.Exp(-lambda * x);
				isError = false;
				return result;
			}
			catch (Exception)
			{
				return double.NaN;
			}
		}
		try
		{
			double result = lambda * Math.Exp(-lambda * x);
			isError = false;
			return result;
		}
		catch (Exception)
		{
			return double.NaN;
		}
	}

	/// <summary>
	/// Each term is SpecialFunctions.smethod_22(trials, k)·p^k·(1−p)^(trials−k). Cumulative mode
	/// adds the terms for k = successes down to 0. Math.Pow(0, 0) is 1, so p = 0 or p = 1 still
	/// gives a finite term at the boundary k.
	/// </summary>
	public static double ComputeBinomialProbability(int successes, int trials, double probability, bool cumulative, out bool isError)
	{
		isError = true;
		if (successes < 0 || successes > trials || probability < 0.0 || !(probability <= 1.0))
		{
			return double.NaN;
		}
		double result = 0.0;
		if (cumulative)
		{
			try
			{
				for (int k = successes; k >= 0; k--)
				{
					result += SpecialFunctions.smethod_22(trials, k) * Math.Pow(probability, k) * Math.Pow(1.0 - probability, trials - k);
				}
				isError = false;
				return result;
			}
			catch (Exception)
			{
				return double.NaN;
			}
		}
		try
		{
			result = SpecialFunctions.smethod_22(trials, successes) * Math.Pow(probability, successes) * Math.Pow(1.0 - probability, trials - successes);
			isError = false;
			return result;
		}
		catch (Exception)
		{
			return double.NaN;
		}
	}

	/// <summary>
	/// For each bin, counts the data in (previous sorted bin, bin] and returns one single-element
	/// row per original bin position, plus a final row for data above the largest bin. For example,
	/// data {1,2,2,5,9} with bins {4,2} gives rows {0,3,2}. Both input arrays are sorted in place,
	/// and isError is always false.
	/// </summary>
	internal static double[][] BuildCumulativeCountTable(double[] data, double[] bins, out bool isError)
	{
		// Records every original index of each bin value in order. When bin values repeat, the
		// first index gets the count and later copies get the 0 left in their sorted slot.
		Dictionary<double, Queue<int>> binPositions = new Dictionary<double, Queue<int>>();
		for (int i = 0; i < bins.Length; i++)
		{
			if (binPositions.ContainsKey(bins[i]))
			{
				Queue<int> queue = binPositions[bins[i]];
				queue.Enqueue(i);
			}
			else
			{
				Queue<int> newQueue = new Queue<int>();
				newQueue.Enqueue(i);
				binPositions.Add(bins[i], newQueue);
			}
		}
		Array.Sort(data);
		Array.Sort(bins);
		double[][] sortedCounts = new double[bins.Length + 1][];
		double[][] counts = new double[bins.Length + 1][];
		for (int j = 0; j < sortedCounts.Length; j++)
		{
			sortedCounts[j] = new double[1];
			counts[j] = new double[1];
		}
		int dataIndex = 0;
		int binIndex = 0;
		int start;
		// Array.Sort places NaN before every number, so the leading NaNs are skipped and are never
		// counted in a bin.
		for (start = 0; start < data.Length && double.IsNaN(data[start]); start++)
		{
		}
		binIndex = 0;
		for (; binIndex < bins.Length; binIndex++)
		{
			// start moves past each counted element, so a value is counted in the first sorted bin
			// that is not below it, and only once.
			for (dataIndex = start; dataIndex < data.Length && data[dataIndex] <= bins[binIndex]; dataIndex++)
			{
				sortedCounts[binIndex][0]++;
				start = dataIndex + 1;
			}
		}
		for (int k = 0; k < bins.Length; k++)
		{
			binPositions.TryGetValue(bins[k], out var positions);
			if (positions.Count > 0)
			{
				counts[positions.Dequeue()][0] = sortedCounts[k][0];
			}
		}
		// dataIndex stops at the first element above the last bin, and everything from there on is
		// the overflow count. With no bins it stays 0, so the whole array, NaNs included, lands
		// here.
		sortedCounts[bins.Length][0] = data.Length - dataIndex;
		counts[bins.Length][0] = data.Length - dataIndex;
		isError = false;
		return counts;
	}

	/// <summary>
	/// Fits least-squares y = slope·x + intercept from running sums and evaluates it at x. knownX
	/// must have at least knownY.Length entries. For example, x {1,2,3} and y {2,4,6} give divisor
	/// 6, slope 2, intercept 0, and predict 8 at x = 4.
	/// </summary>
	internal static object PredictLinearRegression(double x, double[] knownY, double[] knownX)
	{
		double sumX = 0.0;
		double sumXSquares = 0.0;
		double sumProducts = 0.0;
		double sumY = 0.0;
		for (int i = 0; i < knownY.Length; i++)
		{
			sumX += knownX[i];
			sumXSquares += knownX[i] * knownX[i];
			sumProducts += knownX[i] * knownY[i];
			sumY += knownY[i];
		}
		// The divisor n·Σx² − (Σx)² is 0 when all x are equal or the arrays are empty, and that
		// returns FormulaError.const_0.
		double divisor = (double)knownY.Length * sumXSquares - sumX * sumX;
		if (Math.Abs(divisor) < double.Epsilon)
		{
			return FormulaError.const_0;
		}
		double slope = ((double)knownY.Length * sumProducts - sumX * sumY) / divisor;
		double intercept = (sumY - slope * sumX) / (double)knownY.Length;
		return slope * x + intercept;
	}

	internal static double ComputeSum(double[] values)
	{
		double result = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			result += values[i];
		}
		return result;
	}

	internal static object ComputeMean(double[] values)
	{
		if (values.Length == 0)
		{
			return FormulaError.const_0;
		}
		return ComputeSum(values) / (double)values.Length;
	}

	/// <summary>
	/// An empty array returns 0 rather than an error; ComputeMaximum and ComputeProduct follow the
	/// same rule.
	/// </summary>
	internal static double ComputeMinimum(double[] values)
	{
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

	internal static double ComputeMaximum(double[] values)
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

	internal static double ComputeProduct(double[] values)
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
	/// Uses the one-pass form (nΣx² − (Σx)²)/(n(n−1)) and needs at least 2 values. For example,
	/// {2,4,6} gives (168−144)/6 = 4, so the deviation is 2. The population versions below divide
	/// by n² instead, giving 24/9 for the same data.
	/// </summary>
	internal static object ComputeSampleStandardDeviation(double[] values)
	{
		if (values.Length < 2)
		{
			return FormulaError.const_0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		return Math.Sqrt(((double)values.Length * sumSquares - sum * sum) / ((double)values.Length * (double)(values.Length - 1)));
	}

	internal static object ComputeSampleVariance(double[] values)
	{
		if (values.Length < 2)
		{
			return FormulaError.const_0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		return ((double)values.Length * sumSquares - sum * sum) / ((double)values.Length * (double)(values.Length - 1));
	}

	internal static object ComputePopulationStandardDeviation(double[] values)
	{
		if (values.Length == 0)
		{
			return FormulaError.const_0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		return Math.Sqrt(((double)values.Length * sumSquares - sum * sum) / ((double)values.Length * (double)values.Length));
	}

	internal static object ComputePopulationVariance(double[] values)
	{
		if (values.Length == 0)
		{
			return FormulaError.const_0;
		}
		double sumSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumSquares += values[i] * values[i];
		}
		return ((double)values.Length * sumSquares - sum * sum) / ((double)values.Length * (double)values.Length);
	}

	/// <summary>
	/// Computes e^(−(x/β)^α) once and reuses it for both modes. For example, x = β gives e^(−1), so
	/// the CDF is 0.632.
	/// </summary>
	internal static object ComputeWeibullProbability(double x, double alpha, double beta, bool cumulative)
	{
		if (x < 0.0 || alpha <= 0.0 || !(beta > 0.0))
		{
			return FormulaError.const_5;
		}
		double value = Math.Pow(x / beta, alpha);
		value = Math.Exp(-value);
		if (cumulative)
		{
			return 1.0 - value;
		}
		return alpha / Math.Pow(beta, alpha) * Math.Pow(x, alpha - 1.0) * value;
	}

	/// <summary>
	/// Least-squares slope (nΣxy − ΣxΣy)/(nΣx² − (Σx)²). Empty or unequal arrays, or zero spread in
	/// x, return FormulaError.const_2.
	/// </summary>
	internal static object ComputeRegressionSlope(double[] knownY, double[] knownX)
	{
		double sumProducts = 0.0;
		double sumXSquares = 0.0;
		double sumX = 0.0;
		double sumY = 0.0;
		int count = knownX.Length;
		if (knownX.Length == 0 || knownY.Length == 0 || knownX.Length != knownY.Length)
		{
			return FormulaError.const_2;
		}
		for (int i = 0; i < count; i++)
		{
			sumProducts += knownX[i] * knownY[i];
			sumXSquares += knownX[i] * knownX[i];
			sumX += knownX[i];
			sumY += knownY[i];
		}
		if ((double)count * sumXSquares - sumX * sumX == 0.0)
		{
			return FormulaError.const_2;
		}
		return ((double)count * sumProducts - sumX * sumY) / ((double)count * sumXSquares - sumX * sumX);
	}

	/// <summary>
	/// Divides the falling product n·(n−1)… of k factors by k!. For example, n = 5, k = 2 gives
	/// 20/2 = 10.
	/// </summary>
	internal static double ComputeCombinationRatio(double n, double k)
	{
		return ComputeFallingFactorial(n, k) / ComputeFallingFactorial(k, k);
	}

	/// <summary>
	/// Floors both arguments, then multiplies n, n−1, … for k factors. For example, 5 and 2 give
	/// 5·4 = 20, and k ≤ 0 gives 1.
	/// </summary>
	internal static double ComputeFallingFactorial(double n, double k)
	{
		double result = 1.0;
		n = Math.Floor(n);
		k = Math.Floor(k);
		for (double factor = n; factor > n - k; factor -= 1.0)
		{
			result *= factor;
		}
		return result;
	}

	internal static object ComputeStandardScore(double x, double mean, double standardDeviation)
	{
		if (standardDeviation <= 0.0)
		{
			return FormulaError.const_5;
		}
		return (x - mean) / standardDeviation;
	}

	/// <summary>
	/// Validation runs on the raw values and flooring happens afterwards, so n = 3.5, k = 3.7 is
	/// accepted and yields 3·2·1 = 6.
	/// </summary>
	internal static object ComputePermutations(double n, double k)
	{
		if (n < 0.0 || k < 0.0 || !(n >= k))
		{
			return FormulaError.const_5;
		}
		return ComputeFallingFactorial(n, k);
	}

	/// <summary>
	/// Standard error of y about the fitted line: sqrt((Syy − Sxy²/Sxx)/(n−2)), built from
	/// deviations about the means of the two arrays.
	/// </summary>
	internal static object ComputeRegressionStandardError(double[] knownY, double[] knownX)
	{
		double meanY = ComputeStridedMean(knownY, 1, knownY.Length);
		double meanX = ComputeStridedMean(knownX, 1, knownX.Length);
		double sumXDeviations = 0.0;
		double sumYDeviations = 0.0;
		double sumCrossDeviations = 0.0;
		if (knownX.Length == 0 || knownY.Length == 0 || knownX.Length != knownY.Length)
		{
			return FormulaError.const_2;
		}
		int count = knownX.Length;
		for (int i = 0; i < count; i++)
		{
			sumXDeviations += (knownX[i] - meanX) * (knownX[i] - meanX);
			sumYDeviations += (knownY[i] - meanY) * (knownY[i] - meanY);
			sumCrossDeviations += (knownX[i] - meanX) * (knownY[i] - meanY);
		}
		return Math.Sqrt((sumYDeviations - sumCrossDeviations * sumCrossDeviations / sumXDeviations) / (double)(count - 2));
	}

	/// <summary>
	/// Incremental mean that reads values[i·stride] for count items. For example, {2,4,6} steps
	/// through 2, 3, 4. A count of 0 returns 0.
	/// </summary>
	internal static double ComputeStridedMean(double[] values, int stride, int count)
	{
		double mean = 0.0;
		for (int i = 0; i < count; i++)
		{
			mean += (values[i * stride] - mean) / (double)(i + 1);
		}
		return mean;
	}

	/// <summary>
	/// Seeds the total with values[0], so an empty array throws IndexOutOfRangeException.
	/// </summary>
	internal static double ComputeTotal(double[] values)
	{
		double total = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			total += values[i];
		}
		return total;
	}

	/// <summary>
	/// Sorts values in place and drops ⌊n·percent⌋/2 values (integer division) from each end before
	/// averaging. The dropped values are set to 0, and the sum is divided by the remaining count.
	/// For example, n = 10 and percent 0.3 excludes 3, so 1 value is dropped per end and the
	/// divisor is 8.
	/// </summary>
	internal static object ComputeTrimmedMean(double[] values, double percent)
	{
		if (percent >= 0.0 && percent < 1.0)
		{
			Array.Sort(values);
			double mean = 0.0;
			int count = values.Length;
			int excluded = (int)((double)values.Length * percent);
			if (excluded == 0)
			{
				mean = ComputeStridedMean(values, 1, values.Length);
			}
			else
			{
				int trimEach = excluded / 2;
				for (int i = 0; i < trimEach; i++)
				{
					values[i] = 0.0;
					values[count - 1 - i] = 0.0;
				}
				mean = ComputeSum(values) / (double)(count - trimEach * 2);
			}
			return mean;
		}
		return FormulaError.const_5;
	}

	/// <summary>
	/// Intercept ȳ − slope·x̄, passing on const_2 from ComputeRegressionSlope.
	/// </summary>
	internal static object ComputeRegressionIntercept(double[] knownY, double[] knownX)
	{
		double meanY = ComputeStridedMean(knownY, 1, knownY.Length);
		double meanX = ComputeStridedMean(knownX, 1, knownX.Length);
		object slope = ComputeRegressionSlope(knownY, knownX);
		if (slope.Equals(FormulaError.const_2))
		{
			return FormulaError.const_2;
		}
		return meanY - (double)slope * meanX;
	}

	/// <summary>
	/// Sample excess kurtosis from standardized fourth powers, using the n−1 deviation. It needs at
	/// least 4 values that are not all equal.
	/// </summary>
	internal static object ComputeExcessKurtosis(double[] values)
	{
		int count = values.Length;
		if (count < 4)
		{
			return FormulaError.const_0;
		}
		double mean = ComputeStridedMean(values, 1, count);
		double standardDeviation = Math.Sqrt(ComputeStridedVariance(values, 1, count));
		if (standardDeviation == 0.0)
		{
			return FormulaError.const_0;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double score = (values[i] - mean) / standardDeviation;
			sum += score * score * score * score;
		}
		// The count products are computed in int before being converted to double.
		return (double)(count * (count + 1)) / (double)((count - 1) * (count - 2) * (count - 3)) * sum - (double)(3 * ((count - 1) * (count - 1))) / (double)((count - 2) * (count - 3));
	}

	/// <summary>
	/// Sample skewness n/((n−1)(n−2))·Σz³, with z based on the n−1 deviation. It needs 3 or more
	/// values with nonzero spread.
	/// </summary>
	internal static object ComputeSkewness(double[] values)
	{
		int count = values.Length;
		if (count < 3)
		{
			return FormulaError.const_0;
		}
		double mean = ComputeStridedMean(values, 1, count);
		double standardDeviation = Math.Sqrt(ComputeStridedVariance(values, 1, count));
		if (standardDeviation == 0.0)
		{
			return FormulaError.const_0;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double score = (values[i] - mean) / standardDeviation;
			sum += score * score * score;
		}
		return (double)count / (double)((count - 1) * (count - 2)) * sum;
	}

	internal static double ComputeStridedVariance(double[] values, int stride, int count)
	{
		double mean = ComputeStridedMean(values, stride, count);
		return ComputeStridedSampleVariance(values, stride, count, mean);
	}

	internal static double ComputeStridedSampleVariance(double[] values, int stride, int count, double mean)
	{
		// Multiplies the n-divisor variance by n/(n−1). For example, {2,4,6} gives 8/3·3/2 = 4.
		return ComputeStridedBiasedVariance(values, stride, count, mean) * ((double)count / (double)(count - 1));
	}

	internal static double ComputeStridedBiasedVariance(double[] values, int stride, int count, double mean)
	{
		double variance = 0.0;
		for (int i = 0; i < count; i++)
		{
			double deviation = values[i * stride] - mean;
			// A running average of squared deviations, so no large sum builds up. For example,
			// deviations 4, 0, 4 step through 4, 2, 2.667.
			variance += (deviation * deviation - variance) / (double)(i + 1);
		}
		return variance;
	}

	/// <summary>
	/// Adds the probabilities whose values lie in [lowerLimit, upperLimit], both ends inclusive.
	/// For example, {1,2,3} with {0.2,0.3,0.5} on [2,3] gives 0.8.
	/// </summary>
	internal static object ComputeWeightedSumInRange(double[] values, double[] probabilities, double lowerLimit, double upperLimit)
	{
		int valueCount = values.Length;
		int probabilityCount = probabilities.Length;
		if (valueCount != probabilityCount)
		{
			return FormulaError.const_2;
		}
		double sum = 0.0;
		for (int i = 0; i < probabilityCount; i++)
		{
			// Each probability must be in (0, 1] and their total must not pass 1, or const_5 is
			// returned before anything is summed.
			if (probabilities[i] <= 0.0 || !(probabilities[i] <= 1.0))
			{
				return FormulaError.const_5;
			}
		}
		if (ComputeSum(probabilities) > 1.0)
		{
			return FormulaError.const_5;
		}
		for (int j = 0; j < valueCount; j++)
		{
			if (values[j] <= upperLimit && values[j] >= lowerLimit)
			{
				sum += probabilities[j];
			}
		}
		return sum;
	}

	internal static object ComputeWeightAtValue(double[] values, double[] probabilities, double value)
	{
		int valueCount = values.Length;
		int probabilityCount = probabilities.Length;
		if (valueCount != probabilityCount)
		{
			return FormulaError.const_2;
		}
		double result = 0.0;
		for (int i = 0; i < probabilityCount; i++)
		{
			if (probabilities[i] <= 0.0 || !(probabilities[i] <= 1.0))
			{
				return FormulaError.const_5;
			}
		}
		if (ComputeSum(probabilities) > 1.0)
		{
			return FormulaError.const_5;
		}
		for (int j = 0; j < valueCount; j++)
		{
			// Only the first exact match counts; a value that is not found yields 0.
			if (values[j] == value)
			{
				result = probabilities[j];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Computes exp(mean + sd·z), with z taken from Distributions.smethod_0(probability).
	/// </summary>
	internal static object ComputeLogNormalQuantile(double probability, double mean, double standardDeviation)
	{
		if (probability < 0.0 || probability > 1.0 || !(standardDeviation > 0.0))
		{
			return FormulaError.const_5;
		}
		double z = Distributions.smethod_0(probability);
		return Math.Exp(mean + standardDeviation * z);
	}

	internal static object ComputeLogNormalCdf(double x, double mean, double standardDeviation)
	{
		if (x <= 0.0 || !(standardDeviation > 0.0))
		{
			return FormulaError.const_5;
		}
		// Standardizes ln x with the given mean and deviation and hands the result to
		// Distributions.smethod_3.
		return Distributions.smethod_3((Math.Log(x) - mean) / standardDeviation);
	}

	internal static object ComputeConfidenceMargin(double alpha, double standardDeviation, int size)
	{
		if (alpha <= 0.0 || alpha >= 1.0 || standardDeviation <= 0.0 || size < 1)
		{
			return FormulaError.const_5;
		}
		// Margin Distributions.smethod_0(1 − α/2)·σ/√size. For example, α = 0.05 evaluates at
		// 0.975.
		return Distributions.smethod_0(1.0 - alpha / 2.0) * standardDeviation / Math.Sqrt(size);
	}

	internal static object ComputeCovariance(double[] first, double[] second)
	{
		if (first.Length == 0 || second.Length == 0)
		{
			return FormulaError.const_0;
		}
		if (first.Length != second.Length)
		{
			return FormulaError.const_2;
		}
		double firstMean = ComputeStridedMean(first, 1, first.Length);
		double secondMean = ComputeStridedMean(second, 1, second.Length);
		double sum = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			double firstDeviation = first[i] - firstMean;
			double secondDeviation = second[i] - secondMean;
			sum += firstDeviation * secondDeviation;
		}
		// Divides by n, not n−1. For example, {1,2,3} with {2,4,6} gives 4/3.
		return sum / (double)first.Length;
	}

	/// <summary>
	/// Adds probabilities from ComputeBinomialProbability for 0, 1, 2, … until the running total
	/// reaches alpha. For example, terms 0.25, 0.5, 0.25 with alpha 0.6 stop at 1.
	/// </summary>
	internal static object ComputeBinomialQuantile(int trials, double probability, double alpha)
	{
		if (trials < 0 || probability < 0.0 || probability > 1.0 || alpha < 0.0 || !(alpha <= 1.0))
		{
			return FormulaError.const_5;
		}
		int successes = 0;
		double cumulative = 0.0;
		while (successes <= trials)
		{
			cumulative += ComputeBinomialProbability(successes, trials, probability, false, out _);
			if (cumulative >= alpha)
			{
				break;
			}
			successes++;
		}
		// If the total never reaches alpha, for example because a term came back NaN, the loop
		// ends at trials+1 and the answer is clamped to trials.
		successes = ((successes > trials) ? trials : successes);
		return (double)successes;
	}

	internal static object ComputeMeanAbsoluteDeviation(double[] values)
	{
		if (values.Length == 0)
		{
			return FormulaError.const_5;
		}
		object meanResult = ComputeMean(values);
		if (!(meanResult is double))
		{
			return FormulaError.const_5;
		}
		double mean = (double)meanResult;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += Math.Abs(values[i] - mean);
		}
		return sum / (double)values.Length;
	}

	/// <summary>
	/// An empty array gives a mean of 0 and a sum of 0, not an error.
	/// </summary>
	internal static object ComputeSumOfSquaredDeviations(double[] values)
	{
		int count = values.Length;
		double mean = ComputeStridedMean(values, 1, count);
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double squaredDeviation = (values[i] - mean) * (values[i] - mean);
			sum += squaredDeviation;
		}
		return sum;
	}

	/// <summary>
	/// Computes ½·ln((1+x)/(1−x)) on the open interval (−1, 1). For example, 0.5 gives 0.549.
	/// </summary>
	internal static object ComputeFisherZ(double x)
	{
		if (x <= -1.0 || !(x < 1.0))
		{
			return FormulaError.const_5;
		}
		return Math.Log((1.0 + x) / (1.0 - x)) / 2.0;
	}

	/// <summary>
	/// Computes (e^(2y)−1)/(e^(2y)+1), which undoes ComputeFisherZ. For example, 0.549 returns
	/// about 0.5.
	/// </summary>
	internal static object ComputeHyperbolicTangent(double y)
	{
		return (Math.Exp(2.0 * y) - 1.0) / (Math.Exp(2.0 * y) + 1.0);
	}

	internal static object ComputeChiSquareTest(double[][] actual, double[][] expected)
	{
		int rowCount = actual.Length;
		int expectedRowCount = expected.Length;
		if (rowCount != expectedRowCount)
		{
			return FormulaError.const_2;
		}
		double statistic = 0.0;
		bool isError = false;
		// Degrees of freedom (rows-1)(cols-1), or cells-1 for a single row or column, use the width
		// of the first row only.
		int degreesOfFreedom = (rowCount == 1 || actual[0].Length == 1) ? rowCount * actual[0].Length - 1 : (rowCount - 1) * (actual[0].Length - 1);
		// Rows take their widths from actual, and expected must have at least as many cells in
		// each row.
		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < actual[i].Length; j++)
			{
				statistic += (actual[i][j] - expected[i][j]) * (actual[i][j] - expected[i][j]) / expected[i][j];
			}
		}
		// The statistic and degrees of freedom go through ComputeChiSquareCdf, and its error flag
		// is turned into const_2.
		double pValue = ComputeChiSquareCdf(statistic, degreesOfFreedom, out isError);
		if (isError)
		{
			return FormulaError.const_2;
		}
		return pValue;
	}

	/// <summary>
	/// Rejects negative x, then returns SpecialFunctions.smethod_24(x).
	/// </summary>
	internal static object ComputeGammaFunction(double x)
	{
		if (x < 0.0)
		{
			return FormulaError.const_5;
		}
		return SpecialFunctions.smethod_24(x);
	}

	/// <summary>
	/// Computes n/Σ(1/x). For example, {1,2,4} gives 3/1.75 ≈ 1.714. Any value that is zero,
	/// negative or NaN returns const_5.
	/// </summary>
	internal static object ComputeHarmonicMean(double[] values)
	{
		int count = values.Length;
		if (count <= 0)
		{
			return FormulaError.const_5;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			if (!(values[i] > 0.0))
			{
				return FormulaError.const_5;
			}
			sum += 1.0 / values[i];
		}
		return (double)count / sum;
	}

	/// <summary>
	/// Checks the raw arguments, floors them, then forms C(K,k)·C(N−K,n−k)/C(N,n) with
	/// ComputeCombinationRatio. For example, k = 1, n = 2, K = 3, N = 5 gives 3·2/10 = 0.6.
	/// </summary>
	internal static object ComputeHypergeometricProbability(double sampleSuccesses, double sampleSize, double populationSuccesses, double populationSize)
	{
		if (!(sampleSuccesses < 0.0) && !(sampleSuccesses > ((sampleSize < populationSuccesses) ? sampleSize : populationSuccesses)) && !(sampleSize < 0.0) && !(sampleSize > populationSize) && !(populationSuccesses < 0.0) && !(populationSuccesses > populationSize) && populationSize >= 0.0)
		{
			sampleSuccesses = Math.Floor(sampleSuccesses);
			sampleSize = Math.Floor(sampleSize);
			populationSuccesses = Math.Floor(populationSuccesses);
			populationSize = Math.Floor(populationSize);
			return ComputeCombinationRatio(populationSuccesses, sampleSuccesses) * ComputeCombinationRatio(populationSize - populationSuccesses, sampleSize - sampleSuccesses) / ComputeCombinationRatio(populationSize, sampleSize);
		}
		return FormulaError.const_5;
	}

	/// <summary>
	/// Starts from p^s and multiplies in (k+s)/(k+1)·(1−p) for each k below failures. For example,
	/// f = 1, s = 2, p = 0.5 gives 0.25·2·0.5 = 0.25. Fractional failures round up the number of
	/// factors.
	/// </summary>
	internal static object ComputeNegativeBinomialProbability(double failures, double successes, double probability)
	{
		if (failures < 0.0 || successes < 0.0 || probability < 0.0 || !(probability <= 1.0))
		{
			return FormulaError.const_5;
		}
		double failureProbability = 1.0 - probability;
		double result = Math.Pow(probability, successes);
		for (double k = 0.0; k < failures; k += 1.0)
		{
			result *= (k + successes) / (k + 1.0) * failureProbability;
		}
		return result;
	}

	/// <summary>
	/// Sorts values in place and finds x's relative rank as index/(n−1). When x is absent, it
	/// interpolates between the neighbours around it. The rank is truncated, not rounded, to
	/// significance decimal digits. For example, {1,2,3,4,5} gives 0.25 at x = 2 and (1+0.5)/4 =
	/// 0.375 at x = 2.5.
	/// </summary>
	internal static object ComputePercentile(double[] values, double x, double significance)
	{
		if (significance < 1.0)
		{
			return FormulaError.const_5;
		}
		int index = 0;
		int lowerIndex = -1;
		bool found = false;
		double rank = 0.0;
		int count = values.Length;
		Array.Sort(values);
		// lowerIndex ends as the position of the last value below x. A match takes the first equal
		// element.
		while (index < count)
		{
			if (values[index] < x)
			{
				lowerIndex++;
			}
			else if (values[index] == x)
			{
				found = true;
				break;
			}
			index++;
		}
		if (found)
		{
			rank = (double)index / (double)(count - 1);
		}
		else
		{
			// An x below the smallest value or above the largest has no neighbour to interpolate
			// from and returns const_2.
			if (lowerIndex < 0 || lowerIndex + 1 >= count)
			{
				return FormulaError.const_2;
			}
			rank = ((double)lowerIndex + (x - values[lowerIndex]) / (values[lowerIndex + 1] - values[lowerIndex])) / (double)(count - 1);
		}
		double scale = Math.Pow(10.0, significance);
		return (double)(int)(scale * rank) / scale;
	}

	/// <summary>
	/// Calls ComputePercentile with 3 decimal digits.
	/// </summary>
	internal static object ComputeRoundedPercentile(double[] values, double x)
	{
		return ComputePercentile(values, x, 3.0);
	}

	/// <summary>
	/// Forms z = (x̄ − μ)/(σ/√n) and returns 1 − Distributions.smethod_3(z).
	/// </summary>
	internal static object ComputeZTestPValue(double[] values, double mean, double sigma)
	{
		if (values.Length == 0)
		{
			return FormulaError.const_2;
		}
		double z = (ComputeStridedMean(values, 1, values.Length) - mean) / (sigma / Math.Sqrt(values.Length));
		return 1.0 - Distributions.smethod_3(z);
	}

	internal static object ComputeTTestPValue(double[] values, double mean)
	{
		if (values.Length == 0)
		{
			return FormulaError.const_2;
		}
		double sampleMean = ComputeStridedMean(values, 1, values.Length);
		// Same as the z-test, but with the sample variance (n−1 divisor) taken from the data in
		// place of a known σ.
		double variance = ComputeStridedVariance(values, 1, values.Length);
		double z = (sampleMean - mean) / Math.Sqrt(variance / (double)values.Length);
		return 1.0 - Distributions.smethod_3(z);
	}
}
