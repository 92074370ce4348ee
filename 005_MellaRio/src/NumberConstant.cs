/*
 * Represents a numeric literal: it holds one double, reports itself as a constant of kind Number,
 * returns itself when evaluated, and turns its value into text, a boolean (non-zero is true) or
 * builder output.
 */
using System;
using System.Text;

internal partial class NumberConstant : ExpressionBase
{
	public NumberConstant(double number)
	{
		this.number = number;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double Value()
	{
		return this.number;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override TokenType Kind()
	{
		return TokenType.Number;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override object __n4e07408562bedb8b60ce05c1()
	{
		return this.number;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override byte __n5feceb66ffc86f38d952786c()
	{
		// Classifies the value: whole numbers from 0 to 65535 give 30, so 3.0 gives 30, while 2.5,
		// -1 and 70000 each give 31.
		int num = (int)this.number;
		if ((double)num != this.number)
		{
			return 31;
		}
		if (num < 0)
		{
			return 31;
		}
		if (num <= 65535)
		{
			return 30;
		}
		return 31;
	}
	public override bool __n5feceb66ffc86f38d952786c(Expression expression)
	{
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsConstant()
	{
		return true;
	}
	public override NumberConstant __n5feceb66ffc86f38d952786c(EvalContext context, EvalContext2 context2)
	{
		return this;
	}
	public override TextOperand Resolve(EvalContext context)
	{
		return new TextOperand(this.number.ToString());
	}
	public override BoolResult __n4e07408562bedb8b60ce05c1(EvalContext context)
	{
		return new BoolResult(this.number != 0.0);
	}
	public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, EvalContext context)
	{
		// Values at or above 1E+21, and those within 1E-21 of zero including 0 itself, use the
		// default double text; all other values go through spr5760.arbe.
		if (this.number >= 1E+21 || System.Math.Abs(this.number) <= 1E-21)
		{
			builder.Append(this.number.ToString());
			return;
		}
		builder.Append(spr5760.arbe(this.number));
	}
	public override bool __n5feceb66ffc86f38d952786c(EvaluatedValue other)
	{
		// The cast runs only after the kind check has passed, so a value of another kind compares
		// unequal without an exception.
		return other.__nf5ca38f748a1d6eaf726b8a4() == TokenType.Number && ((NumberConstant)other).number == this.number;
	}
	static NumberConstant()
	{
		NumberConstant.Zero2 = new NumberConstant(0.0);
	}
}
