/*
 * Numerical integration routines over an Evaluate function that each subclass supplies, using only
 * arguments and locals. Most of them refine trapezoid estimates by halving the step and adding the
 * new midpoint values, and stop when two successive results differ by less than tolerance. The
 * Gauss rules instead sum fixed weighted samples, and OscillatoryIntegrate uses endpoint
 * derivatives rather than sampling.
 */
using System;

internal abstract partial class NumericalIntegrator
{
	public abstract double Evaluate(double x);

	/// <summary>
	/// Each pass is a trapezoid refinement: it averages the old estimate with step times the sum of
	/// the new midpoints. There is no pass limit, so it runs until two estimates are closer than
	/// tolerance.
	/// </summary>
	public double SimpsonIntegrate(double lower, double upper, double tolerance)
	{
		double result = 0.0;
		double fLower = Evaluate(lower);
		double fUpper = Evaluate(upper);
		int count = 1;
		double step = upper - lower;
		double previous = step * (fLower + fUpper) / 2.0;
		double error = tolerance + 1.0;
		while (error >= tolerance)
		{
			double sum = 0.0;
			int i = 0;
			while (i <= count - 1)
			{
				double x = lower + ((double)i + 0.5) * step;
				sum += Evaluate(x);
				i++;
			}
			result = (previous + step * sum) / 2.0;
			error = Math.Abs(previous - result);
			previous = result;
			count += count;
			step /= 2.0;
		}
		return result;
	}

	/// <summary>
	/// Applies (4·T2n − Tn)/3 to each pair of trapezoid estimates. For x² on [0,1], T1 = 0.5 and
	/// the midpoint value 0.25 gives T2 = 0.375, so (1.5 − 0.5)/3 = 1/3 exactly and the next pass
	/// ends the loop.
	/// </summary>
	public double BooleIntegrate(double lower, double upper, double tolerance)
	{
		double result = 0.0;
		int count = 1;
		double step = upper - lower;
		double trapezoid = step * (Evaluate(lower) + Evaluate(upper)) / 2.0;
		double previous = trapezoid;
		double error = tolerance + 1.0;
		while (error >= tolerance)
		{
			double sum = 0.0;
			int i = 0;
			while (i <= count - 1)
			{
				double x = lower + ((double)i + 0.5) * step;
				sum += Evaluate(x);
				i++;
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
	/// results is a single accumulator shared by every AdaptiveStep call, which adds each accepted
	/// piece into results[0].
	/// </summary>
	public double AdaptiveIntegrate(double lower, double upper, double minStep, double tolerance)
	{
		double[] results = new double[2];
		double width = upper - lower;
		results[0] = 0.0;
		double fLower = Evaluate(lower);
		double fUpper = Evaluate(upper);
		double whole = width * (fLower + fUpper) / 2.0;
		AdaptiveStep(lower, upper, width, fLower, fUpper, whole, tolerance, minStep, results);
		return results[0];
	}

	/// <summary>
	/// Compares the trapezoid over the whole interval with its two halves, each width/4 times an
	/// endpoint sum. If they agree, or another halving would fall below minStep, it keeps the
	/// halves; otherwise it recurses with tolerance/1.4 and reuses the known endpoint values.
	/// </summary>
	private void AdaptiveStep(double lower, double upper, double width, double fLower, double fUpper, double whole, double tolerance, double minStep, double[] results)
	{
		double middle = lower + width / 2.0;
		double fMiddle = Evaluate(middle);
		double left = width * (fLower + fMiddle) / 4.0;
		double right = width * (fMiddle + fUpper) / 4.0;
		double error = Math.Abs(whole - (left + right));
		if (error < tolerance || width / 2.0 < minStep)
		{
			results[0] += left + right;
		}
		else
		{
			double half = width / 2.0;
			double halfTolerance = tolerance / 1.4;
			AdaptiveStep(lower, middle, half, fLower, fMiddle, left, halfTolerance, minStep, results);
			AdaptiveStep(middle, upper, half, fMiddle, fUpper, right, halfTolerance, minStep, results);
		}
	}

	/// <summary>
	/// Keeps one row of the Romberg table in place, extrapolating each new trapezoid estimate with
	/// factors 4, 16, 64 and so on over the old entries. The error is the gap between the top value
	/// and the one just below it in the new row. There are at most 13 passes, and the last adds
	/// 4096 midpoints.
	/// </summary>
	public double RombergIntegrate(double lower, double upper, double tolerance)
	{
		double result = 0.0;
		double[] table = new double[14];
		double step = upper - lower;
		table[0] = step * (Evaluate(lower) + Evaluate(upper)) / 2.0;
		int level = 1;
		int count = 1;
		double error = tolerance + 1.0;
		while (error >= tolerance && level <= 13)
		{
			double estimate = 0.0;
			for (int j = 0; j <= count - 1; j++)
			{
				double x = lower + ((double)j + 0.5) * step;
				estimate += Evaluate(x);
			}
			estimate = (table[0] + step * estimate) / 2.0;
			double factor = 1.0;
			for (int k = 1; k <= level; k++)
			{
				factor = 4.0 * factor;
				result = (factor * estimate - table[k - 1]) / (factor - 1.0);
				table[k - 1] = estimate;
				estimate = result;
			}
			error = Math.Abs(result - table[level - 1]);
			level++;
			table[level - 1] = result;
			count += count;
			step /= 2.0;
		}
		return result;
	}

	/// <summary>
	/// Builds inverted differences of each trapezoid estimate against its step width, then
	/// evaluates the resulting continued fraction backward at zero step. A difference too small to
	/// change 1.0 stores 1E+35, which makes steps/result almost zero and cuts the fraction there.
	/// The method makes at most 9 passes.
	/// </summary>
	public double WynnEpsilon(double lower, double upper, double tolerance)
	{
		double result = 0.0;
		double[] steps = new double[10];
		double[] table = new double[10];
		int level = 1;
		int count = 1;
		double step = upper - lower;
		steps[0] = step;
		double trapezoid = step * (Evaluate(lower) + Evaluate(upper)) / 2.0;
		double previous = trapezoid;
		table[0] = previous;
		double error = 1.0 + tolerance;
		while (error >= tolerance && level <= 9)
		{
			double sum = 0.0;
			for (int j = 0; j <= count - 1; j++)
			{
				double x = lower + ((double)j + 0.5) * step;
				sum += Evaluate(x);
			}
			double estimate = (trapezoid + step * sum) / 2.0;
			level++;
			steps[level - 1] = steps[level - 2] / 2.0;
			result = estimate;
			bool degenerate = false;
			for (int k = 2; !degenerate && k <= level; k++)
			{
				double difference = result - table[k - 2];
				if (Math.Abs(difference) + 1.0 == 1.0)
				{
					degenerate = true;
				}
				else
				{
					result = (steps[level - 1] - steps[k - 2]) / difference;
				}
			}
			table[level - 1] = result;
			if (degenerate)
			{
				table[level - 1] = 1E+35;
			}
			result = table[level - 1];
			for (int k = level; k >= 2; k--)
			{
				result = table[k - 2] - steps[k - 2] / result;
			}
			error = Math.Abs(result - previous);
			previous = result;
			trapezoid = estimate;
			step /= 2.0;
			count += count;
		}
		return result;
	}

	/// <summary>
	/// Sums the integration-by-parts series from the derivatives of f at both ends. Term n uses the
	/// sign pattern chosen by n mod 4 and frequency to the power n+1. results[0] ends up holding
	/// the integral of f·cos(frequency·x), and results[1] holds the f·sin integral after the final
	/// sign flip.
	/// </summary>
	public double OscillatoryIntegrate(double lower, double upper, int frequency, int termCount, double[] lowerDerivatives, double[] upperDerivatives, double[] results)
	{
		double[] lowerSine = new double[4];
		double[] upperSine = new double[4];
		double[] lowerCosine = new double[4];
		double[] upperCosine = new double[4];
		double sinLower = Math.Sin((double)frequency * lower);
		double sinUpper = Math.Sin((double)frequency * upper);
		double cosLower = Math.Cos((double)frequency * lower);
		double cosUpper = Math.Cos((double)frequency * upper);
		lowerSine[0] = sinLower;
		lowerSine[1] = cosLower;
		lowerSine[2] = 0.0 - sinLower;
		lowerSine[3] = 0.0 - cosLower;
		upperSine[0] = sinUpper;
		upperSine[1] = cosUpper;
		upperSine[2] = 0.0 - sinUpper;
		upperSine[3] = 0.0 - cosUpper;
		lowerCosine[0] = cosLower;
		lowerCosine[1] = 0.0 - sinLower;
		lowerCosine[2] = 0.0 - cosLower;
		lowerCosine[3] = sinLower;
		upperCosine[0] = cosUpper;
		upperCosine[1] = 0.0 - sinUpper;
		upperCosine[2] = 0.0 - cosUpper;
		upperCosine[3] = sinUpper;
		results[0] = 0.0;
		results[1] = 0.0;
		int power = 1;
		int term = 0;
		while (term <= termCount - 1)
		{
			int index = term;
			while (index >= 4)
			{
				index -= 4;
			}
			power *= frequency;
			results[0] += (upperDerivatives[term] * upperSine[index] - lowerDerivatives[term] * lowerSine[index]) / (1.0 * (double)power);
			results[1] += (upperDerivatives[term] * upperCosine[index] - lowerDerivatives[term] * lowerCosine[index]) / (1.0 * (double)power);
			term++;
		}
		results[1] = 0.0 - results[1];
		return results[0];
	}

	/// <summary>
	/// Splits the range into one more equal segment on each pass and maps the 5-point
	/// Gauss–Legendre nodes into every segment. It scales once by step/2 because all segments share
	/// that width. The start value of 1E+35 forces a second pass for ordinary results, and the step
	/// floor stops the loop before 1000 segments. Equal bounds return 0.
	/// </summary>
	public double GaussLegendre(double lower, double upper, double tolerance)
	{
		double result = 0.0;
		double[] nodes = new double[5]
		{
			-0.9061798459,
			-0.5384693101,
			0.0,
			0.5384693101,
			0.9061798459
		};
		double[] weights = new double[5]
		{
			0.2369268851,
			0.4786286705,
			0.5688888889,
			0.4786286705,
			0.2369268851
		};
		int segments = 1;
		double step = upper - lower;
		double minStep = Math.Abs(0.001 * step);
		double previous = 1E+35;
		double error = tolerance + 1.0;
		while (error >= tolerance && Math.Abs(step) > minStep)
		{
			result = 0.0;
			int j = 1;
			while (j <= segments)
			{
				double left = lower + ((double)j - 1.0) * step;
				double right = lower + (double)j * step;
				double sum = 0.0;
				int k = 0;
				while (k <= 4)
				{
					double x = ((right - left) * nodes[k] + (right + left)) / 2.0;
					sum += Evaluate(x) * weights[k];
					k++;
				}
				result += sum;
				j++;
			}
			result = result * step / 2.0;
			error = Math.Abs(result - previous) / (1.0 + Math.Abs(result));
			previous = result;
			segments++;
			step = (upper - lower) / (double)segments;
		}
		return result;
	}

	/// <summary>
	/// Takes no bounds and always sums the same five samples. Its weights are the 5-point
	/// Gauss–Laguerre weights times e^x at their nodes, so Evaluate is the whole integrand over 0
	/// to infinity.
	/// </summary>
	public double GaussLaguerre()
	{
		double[] nodes = new double[5]
		{
			0.2635599,
			1.4134029,
			3.596426,
			7.0858099,
			12.6408
		};
		double[] weights = new double[5]
		{
			0.6790941054,
			1.638487956,
			2.769426772,
			4.315944,
			7.10489623
		};
		double sum = 0.0;
		for (int i = 0; i <= 4; i++)
		{
			double x = nodes[i];
			sum += weights[i] * Evaluate(x);
		}
		return sum;
	}

	/// <summary>
	/// Uses Gauss–Hermite nodes whose weights include e^(x²), which gives an integral over the
	/// whole real line.
	/// </summary>
	public double GaussHermite()
	{
		double[] nodes = new double[5]
		{
			-2.020182,
			-0.9585719,
			0.0,
			0.9585719,
			2.020182
		};
		double[] weights = new double[5]
		{
			1.181469599,
			0.9865791417,
			0.9453089237,
			0.9865791417,
			1.181469599
		};
		double sum = 0.0;
		for (int i = 0; i <= 4; i++)
		{
			double x = nodes[i];
			sum += weights[i] * Evaluate(x);
		}
		return sum;
	}
}
