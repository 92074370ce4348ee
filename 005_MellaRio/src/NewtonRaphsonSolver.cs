/*
 * Newton-Raphson iteration for a root of Evaluate, with Derivative giving the slopes. Status is 0
 * once a step falls within tolerance, 2 if the slope is too close to zero, and 1 if maxIterations
 * runs out.
 */
using System;


internal abstract class NewtonRaphsonSolver
{
	public NewtonRaphsonSolver()
	{
	}

	public double Solve(double guess, double tolerance, int maxIterations, out int status)
	{
		status = 1;
		double previous;
		for (int i = 0; i < maxIterations; i++)
		{
			previous = guess;
			double slope = this.Derivative(previous);
			if (!(Math.Abs(slope) >= double.Epsilon))
			{
				status = 2;
				return guess;
			}
			guess = previous - this.Evaluate(previous) / slope;
			// A NaN step fails this comparison, so it is never treated as converged.
			if (Math.Abs(guess - previous) <= tolerance)
			{
				status = 0;
				return guess;
			}
		}
		return guess;
	}

	public abstract double Evaluate(double x);

	public abstract double Derivative(double x);
}
