using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class ValueSolver : NumericFunction
{
	private double periods;

	private double presentValue;

	private double payment;

	private double futureValue;

	private double paymentType;

	public ValueSolver()
	{
	}

	/// <summary>
	/// Exact derivative of the balance below with respect to rate A_0; the -payment/A_0 and -ratio
	/// terms split out payment*(1+A_0)^periods/A_0² so that ratio can be added back outside the
	/// power.
	/// </summary>
	public override double Derivative(double A_0)
	{
		double num = Math.Pow(1 + A_0, periods - 1);
		double ratio = this.payment / (A_0 * A_0);
		double num1 = this.periods * this.presentValue + this.periods * this.payment * (this.paymentType + 1 / A_0) - this.payment / A_0 - ratio;
		return num1 * num + ratio;
	}

	/// <summary>
	/// Balance at rate A_0, zero when present value, payments and future value agree; a rate of 0
	/// divides by zero.
	/// </summary>
	public override double __n5feceb66ffc86f38d952786c(double A_0)
	{
		double num1 = Math.Pow(1 + A_0, periods);
		return presentValue * num1 + payment * (1 + A_0 * paymentType) * (num1 - 1) / A_0 + futureValue;
	}

	internal object __n5feceb66ffc86f38d952786c(double A_0, double A_1, double A_2, double A_3, double A_4, double A_5)
	{
		periods = A_0;
		payment = A_1;
		presentValue = A_2;
		futureValue = A_3;
		paymentType = A_4;
		int d = 0;
		// Searches from guess A_5 with tolerance 0.0000001 and limit 20; a nonzero d yields the
		// error value instead.
		object obj = __n5feceb66ffc86f38d952786c(A_5, 0.0000001, 20, out d);
		if (d != 0)
		{
			return RecordTableEnumerator.b("", 6);
		}
		return obj;
	}
}
