/*
 * Wraps a fixed double as an expression constant. The constant reports itself as constant,
 * evaluates to itself, converts to text, and turns into true when nonzero. It equals only another
 * Number node with the same value. Zero is a shared instance created by the static constructor.
 */
using System;
using System.Text;

internal class NumberConstant : RangeReferenceBase
{
	internal static readonly NumberConstant Zero;

	private double value;

	public NumberConstant(double A_0)
	{
		value = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Value()
	{
		return value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TileKind NodeKind()
	{
		return TileKind.Number;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object __n4e07408562bedb8b60ce05c1()
	{
		return value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte __n5feceb66ffc86f38d952786c()
	{
		// Whole values from 0 to 65535 return 30, all others 31; 3.0 gives 30, while 3.5 and 70000
		// give 31.
		int intValue = (int)value;
		if (value != intValue || intValue < 0 || intValue > 65535)
		{
			return 31;
		}
		return 30;
	}

	public override bool __n5feceb66ffc86f38d952786c(FieldValue A_0)
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsConstant()
	{
		return true;
	}

	public override NumberConstant __n5feceb66ffc86f38d952786c(EvaluationContext A_0, spr7848 A_1)
	{
		return this;
	}

	public override spr1038 ToStringConstant(EvaluationContext A_0)
	{
		return new spr1038(value.ToString());
	}

	public override spr7209 __n4e07408562bedb8b60ce05c1(EvaluationContext A_0)
	{
		return new spr7209(value != 0d);
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder A_0, EvaluationContext A_1)
	{
		// Values at or above 1e21, or with magnitude at most 1e-21 (zero included), use
		// double.ToString; all others, large negatives included, go through spr7383.aqub.
		if (value >= 1e+21 || Math.Abs(value) <= 1e-21)
		{
			A_0.Append(value.ToString());
			return;
		}
		A_0.Append(spr7383.aqub(value));
	}

	public override bool __n5feceb66ffc86f38d952786c(ExpressionNode A_0)
	{
		if (A_0.__ne7f6c011776e8db7cd330b54() == TileKind.Number)
		{
			// Uses == on doubles, so NaN never matches and 0 matches -0.
			return ((NumberConstant)(object)A_0).value == value;
		}
		return false;
	}

	static NumberConstant()
	{
		Zero = new NumberConstant(0d);
	}
}
