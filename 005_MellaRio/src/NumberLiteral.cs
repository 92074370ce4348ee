/*
 * Holds one double constant as an expression node that reports the Number kind and constant
 * status. It converts its value to text or a boolean, writes it into a formula string, and equals
 * another node only when that node is a number with the same value.
 */
using System;
using System.Text;

partial class NumberLiteral : ExpressionNode
{
	public NumberLiteral(double value)
	{
		this.vrc = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public double Value()
	{
		return this.vrc;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind2 Kind()
	{
		return ValueKind2.Number;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override object __n4e07408562bedb8b60ce05c1()
	{
		return this.vrc;
	}
	/// <summary>
	/// Returns 30 only for whole numbers from 0 to 65535 and 31 otherwise: 3.0 gives 30, while 3.5,
	/// -1 and 70000 give 31.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override byte __n5feceb66ffc86f38d952786c()
	{
		int whole = (int)this.vrc;
		if (this.vrc != whole)
		{
			return 31;
		}
		if (whole < 0)
		{
			return 31;
		}
		if (whole > 65535)
		{
			return 31;
		}
		return 30;
	}
	public override bool __n5feceb66ffc86f38d952786c(CellRecord3 record)
	{
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsConstant()
	{
		return true;
	}
	public override NumberLiteral __n5feceb66ffc86f38d952786c(FormulaContext context, ArrayFlags flags)
	{
		return this;
	}
	public override StringOperand ToText(FormulaContext context)
	{
		return new StringOperand(this.vrc.ToString());
	}
	/// <summary>
	/// Any nonzero value yields true, and so does NaN, since NaN never equals 0.0.
	/// </summary>
	public override BoolToken __n4e07408562bedb8b60ce05c1(FormulaContext context)
	{
		return new BoolToken(!(this.vrc == 0.0));
	}
	/// <summary>
	/// Values of 1e21 and above, and those within 1e-21 of zero including 0, use plain ToString.
	/// The upper test is one-sided, so -1e25 goes to NameCodec.astn.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, FormulaContext context)
	{
		if (this.vrc >= 1e+21 || Math.Abs(this.vrc) <= 1e-21)
		{
			builder.Append(this.vrc.ToString());
			return;
		}
		builder.Append(NameCodec.astn(this.vrc));
	}
	/// <summary>
	/// The kind is checked before the cast, so a node that is not a number returns false without
	/// being cast.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(Cell other)
	{
		return other.__nc2356069e9d1e79ca9243781() == ValueKind2.Number && ((NumberLiteral)other).vrc == this.vrc;
	}
	static NumberLiteral()
	{
		NumberLiteral.Zero2 = new NumberLiteral(0.0);
	}
}
