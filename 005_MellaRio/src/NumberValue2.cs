/*
 * Holds a double constant used as an array or formula value. Converting to a number returns the
 * same instance, converting to a string uses double.ToString, and converting to a boolean is true
 * for any non-zero value. The static constructor creates a shared zero instance in xct.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class NumberValue2 : ArrayValueBase
{
	public NumberValue2(double value)
	{
		this.xcu = value;
	}

	[SpecialName]
	public double GetValue()
	{
		return this.xcu;
	}

	[SpecialName]
	public override DataType GetDataType()
	{
		return DataType.Number;
	}

	[SpecialName]
	public override object ToObject()
	{
		return this.xcu;
	}

	[SpecialName]
	public override byte GetTokenCode()
	{
		int intValue = (int)this.xcu;
		// Whole numbers from 0 to 65535 return 30, so 5.0 gives 30, while 5.5, -1 or 70000 give
		// 31.
		if (this.xcu == intValue && intValue >= 0 && intValue <= 65535)
		{
			return 30;
		}
		return 31;
	}

	public override bool DependsOn(Cell3 cell)
	{
		return false;
	}

	[SpecialName]
	public override bool IsConstant()
	{
		return true;
	}

	public override NumberValue2 ToNumber(FormulaContext context, EvalContext evalContext)
	{
		return this;
	}

	public override StringToken ToStringValue(FormulaContext context)
	{
		return new StringToken(this.xcu.ToString());
	}

	public override BoolResult ToBooleanValue(FormulaContext context)
	{
		return new BoolResult(this.xcu != 0.0);
	}

	public override void AppendText(StringBuilder builder, FormulaContext context)
	{
		// Values of at least 1E+21, and values of magnitude at most 1E-21 (zero included), use
		// double.ToString; all others go through NumberFormatter.xbu.
		if (this.xcu >= 1E+21 || Math.Abs(this.xcu) <= 1E-21)
		{
			builder.Append(this.xcu.ToString());
			return;
		}
		builder.Append(NumberFormatter.xbu(this.xcu));
	}

	public override bool ValueEquals(ArrayElement other)
	{
		// The data type is checked first, so the cast runs only on number elements, and other
		// kinds compare unequal.
		if (other.__n59e19706d51d39f66711c265() != DataType.Number)
		{
			return false;
		}
		return ((NumberValue2)other).xcu == this.xcu;
	}

	static NumberValue2()
	{
		xct = new NumberValue2(0.0);
	}
}
