/*
 * Solves for the rate at which irregularly dated cash flows have a net present value of zero. Xirr
 * stores the values and dates in fields that Npv and NpvDerivative read, so it must run before
 * they are used. NewtonSolve then runs Newton steps from the guess. If those do not converge, Xirr
 * tries once more with a guess of 0.1.
 */
using System;

internal class XirrSolver
{
	private double[] dates;

	private double[] values;

	public XirrSolver()
	{
	}

	public double NewtonSolve(double guess, double tolerance, int maxIterations, out bool converged)
	{
		double total = 0.0;
		double previous = 0.0;
		double npv = 0.0;
		for (int i = 0; i < this.values.Length; i++)
		{
			total += this.values[i];
		}
		// Cash flows that sum to zero return a rate of 0 as converged.
		if (total == 0.0)
		{
			converged = true;
			return 0.0;
		}
		for (int halvings = 0; halvings < maxIterations; halvings++)
		{
			npv = this.Npv(guess);
			if (npv == 0.0)
			{
				converged = true;
				return guess;
			}
			// The guess is halved while the NPV's sign is opposite to the sum of the values, for
			// at most maxIterations halvings.
			bool wrongSign = (total > 0.0 && npv < 0.0) || (total < 0.0 && npv > 0.0);
			if (!wrongSign)
			{
				break;
			}
			guess /= 2.0;
		}
		converged = false;
		for (int iteration = 0; iteration < maxIterations; iteration++)
		{
			previous = guess;
			guess = previous - this.Npv(previous) / this.NpvDerivative(previous);
			if (Math.Abs(guess - previous) <= tolerance)
			{
				converged = true;
				return guess;
			}
		}
		return guess;
	}

	public double NpvDerivative(double rate)
	{
		double result = 0.0;
		double years = 0.0;
		rate += 1.0;
		for (int i = 0; i < this.values.Length; i++)
		{
			// Dates are truncated to whole days and counted from the first date, so 730 days later
			// gives 2.0 years.
			years = ((int)this.dates[i] - (int)this.dates[0]) / 365.0;
			if (rate >= 0.0)
			{
				result += -years * this.values[i] * WorksheetMath.Power(rate, -years - 1.0);
			}
			else if ((int)years % 2 != 0)
			{
				result += years * this.values[i] * WorksheetMath.Power(-rate, -years - 1.0);
			}
			else
			{
				result += -years * this.values[i] * WorksheetMath.Power(-rate, -years - 1.0);
			}
		}
		return result;
	}

	public double Npv(double rate)
	{
		double result = 0.0;
		double years = 0.0;
		rate += 1.0;
		for (int i = 0; i < this.values.Length; i++)
		{
			years = ((int)this.dates[i] - (int)this.dates[0]) / 365.0;
			if (rate >= 0.0)
			{
				result += this.values[i] * WorksheetMath.Power(rate, -years);
			}
			else if ((int)years % 2 != 0)
			{
				result -= this.values[i] * WorksheetMath.Power(-rate, -years);
			}
			else
			{
				result += this.values[i] * WorksheetMath.Power(-rate, -years);
			}
		}
		return result;
	}

	internal object Xirr(double[] values, double[] dates, double guess)
	{
		this.values = values;
		this.dates = dates;
		bool converged = false;
		double result = this.NewtonSolve(guess, 1E-08, 100, out converged);
		if (converged)
		{
			return result;
		}
		// The retry is made only once, because the second call already has a guess of 0.1.
		if (guess != 0.1)
		{
			return this.Xirr(values, dates, 0.1);
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
	}
}
