using System;
using LanvoDex;
using System.Drawing.Printing;

internal class BondSolver : RateFunction
{
	private double periods;

	private double presentValue;

	private double payment;

	private double futureValue;

	private double paymentType;

	public BondSolver()
	{
	}

	public override double EvaluateDerivative(double rate)
	{
		double num = Math.Pow(1.0 + rate, periods - 1.0);
		double num2 = payment / (rate * rate);
		// Multiplier of (1+rate)^(periods-1): the present-value and annuity derivative terms, less
		// the payment/rate part of the -payment/rate² correction.
		double num3 = periods * presentValue + periods * payment * (paymentType + 1.0 / rate) - payment / rate - num2;
		return num3 * num + num2;
	}

	public override double __n5feceb66ffc86f38d952786c(double rate)
	{
		double num = Math.Pow(1.0 + rate, periods);
		return presentValue * num + payment * (1.0 + rate * paymentType) * (num - 1.0) / rate + futureValue;
	}

	internal object __n5feceb66ffc86f38d952786c(double nper, double pmt, double pv, double fv, double type, double guess)
	{
		int stringId = 17;
		periods = nper;
		payment = pmt;
		presentValue = pv;
		futureValue = fv;
		paymentType = type;
		int status = 0;
		// Starts from guess. Only status 0 returns the computed rate; any other status falls
		// through to the value below.
		object result = __n5feceb66ffc86f38d952786c(guess, 1E-07, 20, out status);
		if (status == 0)
		{
			return result;
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId);
	}
}
