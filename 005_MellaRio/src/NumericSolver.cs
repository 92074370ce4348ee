/*
 * Finds roots, fixed points and target crossings of a one-variable function that subclasses supply
 * by overriding the virtual Evaluate(double) or EvaluateWithDerivative hooks. The scanning
 * searches walk an interval in fixed steps and bisect each sign change. The single-root methods
 * (Newton, secant, Aitken, continued-fraction interpolation, widening bisection) start from a
 * guess or a bracket. RefineRoots chains CollectPoints and SecantRoot: the coarse estimates become
 * fallbacks and the centres of ±0.5 brackets for secant refinement.
 */
using System;

/// <summary>
/// Base class of numeric root finding for functions of one variable.
/// </summary>
internal abstract class NumericSolver
{
	internal double Tolerance;

	public NumericSolver()
	{
	}

	#region Virtual methods

	/// <summary>
	/// Returns 0 unless overridden. Every search here except NewtonRoot samples the function
	/// through this overload.
	/// </summary>
	protected virtual double Evaluate(double x)
	{
		return 0;
	}

	protected virtual double Evaluate(double[] x)
	{
		return 0;
	}

	/// <summary>
	/// NewtonRoot expects the override to write the function value into values[0] and the
	/// derivative into values[1].
	/// </summary>
	protected virtual void EvaluateWithDerivative(double x, double[] values)
	{
	}

	protected virtual double Evaluate(double x, double y)
	{
		return 0;
	}

	protected virtual double Evaluate(double[] x, double[] y)
	{
		return 0;
	}

	protected virtual void Record(double[] x, double[] y)
	{
	}
	#endregion

	#region Root finding
	/// <summary>
	/// Finds the roots of a function of one variable on the specified interval by stepping and bisection.
	/// </summary>	
	public int CollectRoots(int maxCount, double[] roots, double start, double end, double step, double tolerance)
	{
		int count = 0;
		double left = start;
		double leftValue = Evaluate(left);

		// Running to end + step/2 lets the last step reach end despite rounding. Finding maxCount
		// roots also stops the scan, so roots needs at least maxCount slots.
		while (left <= end + step/2.0 && count != maxCount)
		{
			if (Math.Abs(leftValue) < tolerance)
			{
				count++;
				roots[count - 1] = left;
				// After a root, the scan jumps half a step past it so that point's near-zero value
				// is not counted again.
				left += step/2.0;
				leftValue = Evaluate(left);
				continue;
			}

			double right = left + step;
			double rightValue = Evaluate(right);
			if (Math.Abs(rightValue) < tolerance)
			{
				count++;
				roots[count - 1] = right;
				left = right + step/2.0;
				leftValue = Evaluate(left);
				continue;
			}

			// The same sign at both ends means no bracketed crossing, so the window slides one
			// step right. Example with f(x)=x-2.5, start 0, step 1: windows [0,1] and [1,2] slide
			// on, [2,3] bisects to about 2.5, and the scan resumes at 3.5.
			if (leftValue*rightValue > 0.0)
			{
				leftValue = rightValue;
				left = right;
				continue;
			}

			bool found = false;
			while (!found)
			{
				// The bracket has shrunk below tolerance, so its midpoint is stored as the root.
				if (Math.Abs(right - left) < tolerance)
				{
					count++;
					roots[count - 1] = (right + left)/2.0;
					left = right + step/2.0;
					leftValue = Evaluate(left);
					found = true;
					continue;
				}

				double middle = (right + left)/2.0;
				double middleValue = Evaluate(middle);
				if (Math.Abs(middleValue) < tolerance)
				{
					roots[count] = middle;
					count++;
					found = true;
					left = middle + step/2.0;
					leftValue = Evaluate(left);
				}
				else if (leftValue*middleValue < 0.0)
				{
					right = middle;
					rightValue = middleValue;
				}
				else
				{
					left = middle;
					leftValue = middleValue;
				}
			}
		}

		return count;
	}
		
	/// <summary>
	/// Finds an isolated root of a function of one variable. Newton's method is used.
	/// </summary>	
	public bool NewtonRoot(ref double root, int maxIterations, double tolerance)
	{
		double next = 0.0;
		double[] values = new double[2];
		int remaining = maxIterations;
		double current = root;
		EvaluateWithDerivative(current, values);
		double error = tolerance + 1;
		while (error >= tolerance && remaining != 0)
		{
			// A zero derivative is replaced by double.MaxValue, so the step becomes almost nothing
			// rather than a division by zero.
			if (values[1] == 0.0)
			{
				values[1] = Math.Abs(double.MinValue);
			}
			next = current - values[0]/values[1];
			// Non-positive iterates are reset to 0.1, which keeps the search on the positive axis.
			if (next <= 0.0)
			{
				next = Math.Abs(0.1);
			}
			EvaluateWithDerivative(next, values);
			error = Math.Abs(next - current);
			double residual = Math.Abs(values[0]);
			// The error is the larger of the step size and |f(next)|, so both must fall below
			// tolerance.
			if (residual > error)
			{
				error = residual;
			}
			current = next;
			remaining--;
		}

		root = next;
			
		// Returns true even when maxIterations runs out; root then holds the last iterate.
		return true;
	}

	/// <summary>
	/// Finds the point where the function crosses the target value. The interval is widened
	/// until it brackets the target, then bisected.
	/// </summary>	
	public bool BisectRoot(ref double root, double target, double low, double high)
	{
		double width = high - low;
		double precision = 0.00000000001;
		int maxIterations = 300;
		int iterations = 0;

		// While both ends lie above the target, the window shifts right by its original width, up
		// to 300 shifts in all phases combined.
		while (Evaluate(low) > target && Evaluate(high) > target && iterations < maxIterations)
		{
			low = high;
			high += width;
			iterations++;
		}

		while (Evaluate(low) < target && Evaluate(high) < target && iterations < maxIterations)
		{
			high = low;
			low -= width;
			iterations++;
			// Left shifts clamp low at zero, so the bracket never extends below zero.
			if (low < 0.0)
			{
				low = 0.0;
			}
		}

		// Bisection stops once the bracket is narrower than 1e-11 times the original width.
		while (Math.Abs(low - high) > width*precision && iterations < maxIterations)
		{
			root = (low + high)/2.0;
			// Treats the function as decreasing across the bracket: a value above the target moves
			// low up to the midpoint.
			if (Evaluate(root) > target)
			{
				low = root;
			}
			else
			{
				high = root;
			}
			iterations++;
		}

		// Returns false only when the shared 300-iteration budget was exhausted.
		return iterations != maxIterations;
	}

	/// <summary>
	/// Finds a fixed point of the function. Aitken's acceleration is used.
	/// </summary>	
	public bool TryConverge(ref double root, int maxIterations, double tolerance)
	{
		double current = root;
		bool converged = false;
		int iterations = 0;
		while (!converged && iterations != maxIterations)
		{
			iterations++;
			double first = Evaluate(current);
			double second = Evaluate(first);
			if (Math.Abs(first - second) < tolerance)
			{
				current = second;
				converged = true;
				continue;
			}
			// Aitken's delta-squared step from x, g(x) and g(g(x)). Example: for g(x)=x/2+1 from
			// 0, first=1 and second=1.5, giving 1.5-0.25/(-0.5)=2, the exact fixed point.
			current = second - (second - first)*(second - first)/(second - 2*first + current);
		}
		root = current;
		return maxIterations > iterations;
	}

	/// <summary>
	/// Finds an isolated root of a function of one variable by continued-fraction interpolation.
	/// </summary>	
	public bool InterpolateRoot(ref double root, double tolerance)
	{
		int attempts = 0;
		double[] coefficients = new double[10];
		double[] values = new double[10];
		int remaining = 10;
		double huge = 1e+35;
		double start = root;
		double estimate = 0.0;

		while (remaining != 0)
		{
			remaining--;
			int index = 0;
			attempts = remaining;
			// Each round samples up to eight points: start, start+0.1 and start+0.2, then each new
			// interpolated estimate.
			while (index <= 7)
			{
				double point;
				if (index > 2)
				{
					point = estimate;
				}
				else
				{
					point = start + 0.1*index;
				}
				values[index] = Evaluate(point);
				estimate = point;

				if (index == 0)
				{
					coefficients[0] = point;
				}
				else
				{
					bool degenerate = false;
					for (int j = 0; !degenerate && j <= index - 1; j++)
					{
						// Adding 1.0 and comparing against 1.0 treats differences below double
						// precision near 1 as zero. Such a point gets the 1e35 coefficient instead
						// of a division by almost nothing.
						if (Math.Abs(estimate - coefficients[j]) + 1.0 == 1.0)
						{
							degenerate = true;
						}
						else
						{
							estimate = (values[index] - values[j])/(estimate - coefficients[j]);
						}
					}
					coefficients[index] = estimate;
					if (degenerate)
					{
						coefficients[index] = huge;
					}

					estimate = 0.0;
					// Evaluates the continued fraction from its innermost term outward to get the
					// next abscissa estimate.
					for (int j = index - 1; j >= 0; j--)
					{
						if (Math.Abs(coefficients[j + 1] + estimate) + 1.0 == 1.0)
						{
							estimate = huge;
						}
						else
						{
							estimate = -values[j]/(coefficients[j + 1] + estimate);
						}
					}
					estimate += coefficients[0];
				}

				// A sample with |f| below tolerance ends both the inner and outer loops. Otherwise
				// the next round restarts from the last estimate.
				if (Math.Abs(values[index]) >= tolerance)
				{
					index++;
				}
				else
				{
					index = 10;
					remaining = 0;
				}
			}
			start = estimate;
		}

		root = estimate;
			
		return 10 > attempts;
	}

	/// <summary>
	/// Finds an isolated root of a function of one variable. The secant method is used.
	/// </summary>	
	public double SecantRoot(double fallback, double first, double second, int maxIterations, double tolerance)
	{
		double previous = first;
		double current = second;
		int iterations = 0;
		while (iterations < maxIterations)
		{
			// The secant step through (previous, f(previous)) and (current, f(current)). Equal
			// function values make the denominator zero.
			double next = current - Evaluate(current)*(current - previous)/(Evaluate(current) - Evaluate(previous));
			if (double.IsNaN(next) || current == previous)
			{
				return previous;
			}
			// Returns current, not next, once a step falls below tolerance.
			if (Math.Abs(next - current) < tolerance)
			{
				return current;
			}
			previous = current;
			current = next;
			iterations++;
		}

		// The caller's fallback is returned when maxIterations pass without convergence.
		return fallback;
	}

	///  <summary>
	/// Finds approximate roots of a function of one variable on the specified interval by stepping and coarse bisection.
	/// </summary>	
	public int CollectPoints(int maxCount, double[] roots, double start, double end, double step, double tolerance)
	{
		int count = 0;
		double left = start;
		double leftValue = Evaluate(left);

		while (left <= end + step/2.0 && count != maxCount)
		{
			if (Math.Abs(leftValue) < tolerance)
			{
				count++;
				roots[count - 1] = left;
				left += step/2.0;
				leftValue = Evaluate(left);
				continue;
			}

			double right = left + step;
			double rightValue = Evaluate(right);
			if (Math.Abs(rightValue) < tolerance)
			{
				count++;
				roots[count - 1] = right;
				left = right + step/2.0;
				leftValue = Evaluate(left);
				continue;
			}

			if (leftValue*rightValue > 0.0)
			{
				leftValue = rightValue;
				left = right;
				continue;
			}

			bool found = false;
			while (!found)
			{
				// Unlike CollectRoots, bisection stops once the bracket is narrower than 2.0. With
				// a step below 2, a sign change therefore yields the step's midpoint at once.
				if (Math.Abs(right - left) < 2.0)
				{
					count++;
					roots[count - 1] = (right + left)/2.0;
					left = right + step/2.0;
					leftValue = Evaluate(left);
					found = true;
					continue;
				}

				double middle = (right + left)/2.0;
				double middleValue = Evaluate(middle);
				if (Math.Abs(middleValue) < tolerance)
				{
					roots[count] = middle;
					count++;
					found = true;
					left = middle + step/2.0;
					leftValue = Evaluate(left);
				}
				else if (leftValue*middleValue < 0.0)
				{
					right = middle;
					rightValue = middleValue;
				}
				else
				{
					left = middle;
					leftValue = middleValue;
				}
			}
		}

		return count;
	}

	/// <summary>
	/// Finds the roots of a function of one variable on the specified interval and refines each with the secant method.
	/// </summary>	
	public bool RefineRoots(int maxCount, double[] roots, double start, double end, double step, double tolerance)
	{
		// A tolerance of 1e-20 makes only near-exact zeros count at sample points, so roots come
		// mainly from sign changes.
		if (CollectPoints(maxCount, roots, start, end, step, 1e-20) == 0)
		{
			return false;
		}

		int index = 0;
		while (index < maxCount)
		{
			// Each estimate is refined by the secant method started from ±0.5 around it, clipped
			// to [start, end]. The coarse estimate is kept if the secant method does not converge
			// in 100 iterations.
			double low = roots[index] - 0.5;
			double high = roots[index] + 0.5;
			if (low < start)
			{
				low = start;
			}
			if (high > end)
			{
				high = end;
			}

			roots[index] = SecantRoot(roots[index], low, high, 100, tolerance);
			index++;
		}

		return true;
	}
	#endregion
}
