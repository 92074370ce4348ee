/// <summary>
/// Finds the rate r at which initialFlow plus each cashFlows[i]/(1+r)^(i+1) sums to zero. It runs
/// the inherited Newton-Raphson loop, with Evaluate as that sum and Derivative as its slope.
/// </summary>
internal class YieldSolver : NewtonRaphsonSolver
{
	private double initialFlow;

	private double[] cashFlows;

	public YieldSolver()
	{
	}

	public override double Derivative(double rate)
	{
		double num = 0.0;
		double num1 = (1 + rate) * (1 + rate);
		for (int i = 0; i < this.cashFlows.Length; i++)
		{
			num -= (i + 1) * this.cashFlows[i] / num1;
			num1 *= 1 + rate;
		}
		return num;
	}

	public override double Evaluate(double rate)
	{
		double num = this.initialFlow;
		double num1 = 1 + rate;
		for (int i = 0; i < this.cashFlows.Length; i++)
		{
			num += this.cashFlows[i] / num1;
			num1 *= 1 + rate;
		}
		return num;
	}

	internal object SolveYield(double initialFlow, double[] cashFlows, double guess)
	{
		// The fields are set before Solve because Evaluate and Derivative read them.
		this.initialFlow = initialFlow;
		this.cashFlows = cashFlows;
		double num = initialFlow;
		for (int i = 0; i < cashFlows.Length; i++)
		{
			num += cashFlows[i];
		}
		// When the undiscounted total is zero, rate 0 is already a root.
		if (num == 0)
		{
			return 0d;
		}
		if (num > 0 && guess < 0)
		{
			guess = 0.1;
		}
		double rate = 0;
		int status = 1;
		rate = this.Solve(guess, 1E-05, 60, out status);
		// A flat slope gets one retry from half the guess, and a converged rate below -1 is
		// rejected.
		if (status == 2)
		{
			rate = this.Solve(guess / 2, 1E-05, 60, out status);
		}
		if (status == 0)
		{
			if (rate + 1 < 0)
			{
				return FormulaError.const_5;
			}
			return rate;
		}
		return FormulaError.const_5;
	}
}
