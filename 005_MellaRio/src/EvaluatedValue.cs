/*
 * Wraps an immutable double as a constant numeric operand that converts to text, a boolean or
 * itself, with a shared Zero instance built in the static constructor.
 */
using System;
using System.Text;

internal class EvaluatedValue : BaseRecord
{
	internal static readonly EvaluatedValue Zero;

	private readonly double number;

	public EvaluatedValue(double A_0)
	{
		number = A_0;
	}

	public double Value()
	{
		return number;
	}

	public override ValueKind __n5feceb66ffc86f38d952786c()
	{
		return ValueKind.Number;
	}

	public override object AsObject()
	{
		return number;
	}

	/// <summary>
	/// Returns 30 only for a whole number in 0..65535; 5.0 gives 30, while 2.5, -1 or 70000 give
	/// 31.
	/// </summary>
	public override byte __n4e07408562bedb8b60ce05c1()
	{
		int num = (int)number;
		if ((double)num != number)
		{
			return 31;
		}
		if (num >= 0)
		{
			if (num <= 65535)
			{
				return 30;
			}
			return 31;
		}
		return 31;
	}

	public override bool __n5feceb66ffc86f38d952786c(Cell5 A_0)
	{
		return false;
	}

	public override bool IsConstant()
	{
		return true;
	}

	public override EvaluatedValue __n5feceb66ffc86f38d952786c(EvalContext3 A_0, ConvertFlags A_1)
	{
		return this;
	}

	public override TextLiteral __n4e07408562bedb8b60ce05c1(EvalContext3 A_0)
	{
		return new TextLiteral(number.ToString());
	}

	public override BooleanOperand ToBool(EvalContext3 A_0)
	{
		// Any nonzero value, negative included, converts to true.
		return new BooleanOperand(number != 0.0);
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder A_0, EvalContext3 A_1)
	{
		// Values of at least 1E+21, or of magnitude up to 1E-21 (zero included), use default
		// ToString; the rest go through NumberFormatter.
		if (number >= 1E+21 || Math.Abs(number) <= 1E-21)
		{
			A_0.Append(number.ToString());
		}
		else
		{
			A_0.Append(NumberFormatter.auan(number));
		}
	}

	public override bool __n5feceb66ffc86f38d952786c(Cell A_0)
	{
		// The cast relies on cells reporting Number being EvaluatedValue instances.
		return A_0.__n98010bd9270f9b100b6214a2() == ValueKind.Number && ((EvaluatedValue)(object)A_0).number == number;
	}

	static EvaluatedValue()
	{
		Zero = new EvaluatedValue(0.0);
	}
}
