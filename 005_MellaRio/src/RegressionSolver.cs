/*
 * Computes an internal rate of return for dated cash flows: Xirr stores the values and dates in
 * fields, then FindRoot looks for the rate where Npv is zero, first halving the guess and then
 * taking Newton steps with NpvDerivative. Npv and NpvDerivative read those fields, so Xirr must
 * set them first.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class RegressionSolver
{
    public RegressionSolver()
    {

    }

    public double FindRoot(double guess, double tolerance, int maxIterations, out bool converged)
    {
        double sum = 0.0;
        double previous = 0.0;
        double npv = 0.0;
        for (int index = 0; index < values.Length; index++)
        {
            sum += values[index];
        }
        // Npv at rate 0 equals the plain sum of values, so a zero sum means rate 0 is already a
        // root.
        if (sum == 0.0)
        {
            converged = true;
            return 0.0;
        }
        for (int attempt = 0; attempt < maxIterations; attempt++)
        {
            npv = Npv(guess);
            if (npv == 0.0)
            {
                converged = true;
                return guess;
            }
            // An Npv sign opposite to the sign at rate 0 moves the guess toward 0, for example 0.4
            // to 0.2 to 0.1, and the first guess with a matching sign ends this phase.
            if ((sum > 0.0 && npv < 0.0) || (sum < 0.0 && npv > 0.0))
            {
                guess /= 2.0;
            }
            else
            {
                break;
            }
        }
        converged = false;
        for (int iteration = 0; iteration < maxIterations; iteration++)
        {
            previous = guess;
            // Newton step; converged stays false if no step shrinks to the tolerance within
            // maxIterations.
            guess = previous - Npv(previous) / NpvDerivative(previous);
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
        for (int index = 0; index < values.Length; index++)
        {
            // Each date is truncated to whole days, and the gap from the first date is divided by
            // 365, so 730 days later gives 2.0 years.
            years = ((int)dates[index] - (int)dates[0]) / 365.0;
            if (rate >= 0.0)
            {
                result += -years * values[index] * ScalarOperators.Power(rate, -years - 1.0);
            }
            else if ((int)years % 2 != 0)
            {
                result += years * values[index] * ScalarOperators.Power(-rate, -years - 1.0);
            }
            else
            {
                result += -years * values[index] * ScalarOperators.Power(-rate, -years - 1.0);
            }
        }
        return result;
    }

    public double Npv(double rate)
    {
        double result = 0.0;
        double years = 0.0;
        rate += 1.0;
        for (int index = 0; index < values.Length; index++)
        {
            years = ((int)dates[index] - (int)dates[0]) / 365.0;
            if (rate >= 0.0)
            {
                result += values[index] * ScalarOperators.Power(rate, -years);
            }
            else if ((int)years % 2 != 0)
            {
                result -= values[index] * ScalarOperators.Power(-rate, -years);
            }
            else
            {
                result += values[index] * ScalarOperators.Power(-rate, -years);
            }
        }
        return result;
    }

    private double[] values;
    private double[] dates;
    internal object Xirr(double[] values, double[] dates, double guess)
    {
        bool converged;
        double result;
        this.values = values;
        this.dates = dates;
        converged = false;
        result = this.FindRoot(guess, 1E-08, 100, out converged);
        if (converged)
        {
            return result;
        }
        // The call retries once from 0.1, and a failed 0.1 guess does not recurse again.
        if (guess != 0.1)
        {
            return Xirr(values, dates, 0.1);
        }
        return RecordTableEnumerator.b("", 10);
    }
}
