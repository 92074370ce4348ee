using System;
using System.Text;

/// <summary>
/// A constant number value in a formula.
/// </summary>
internal class NumberLiteral : RecordBase2
{
	private readonly double number;

	public NumberLiteral(double value)
	{ 
		number = value;
	}

	public static readonly NumberLiteral Zero = new NumberLiteral(0d);

	// Get the value of 'this' as 'double'.
	public double Value()
	{
		return number;
	}

	// Returns the type of the value of 'this'.
	public override ValueKind3 Kind()
	{
		return(ValueKind3.Number);
	}
	
	// Returns the value of 'this' as .NET object.
	public override object __n4e07408562bedb8b60ce05c1()
	{
		return number;
	}
	
	// Returns the BIFF8 token id: 0x1E for an integer in 0..65535, otherwise 0x1F.
	public override byte __n5feceb66ffc86f38d952786c()
	{					
		// The cast drops the fraction, so comparing it back with the number detects a non-integer;
		// 3.5 gives 0x1F, 42 gives 0x1E.
		int iInt = (int) number;

		return((byte)((number != iInt || iInt > 0xFFFF || iInt < 0) ? 0x1f : 0x1e));
	}

	// Always returns false.
	public override bool __n5feceb66ffc86f38d952786c(CellRecord2 record)
	{
		return false;
	}
	
	// Always returns true.
	public override bool IsConstant()
	{
		return true;
	}

	// Returns the instance itself.
	public override NumberLiteral __n5feceb66ffc86f38d952786c(FormulaContext formulaContext, EvalOptions options) {return (this);}
	/// <summary>
	/// Uses the current culture's default form of the number.
	/// </summary>
	public override TextToken AsText(FormulaContext formulaContext) {return new TextToken(number.ToString());}
	/// <summary>
	/// Any nonzero number, including a negative one, counts as true.
	/// </summary>
	public override BoolResult __n4e07408562bedb8b60ce05c1(FormulaContext formulaContext) {return new BoolResult((number != 0));}
	
	public override void __n5feceb66ffc86f38d952786c(StringBuilder sb, FormulaContext formulaContext)
	{
		// Very small and very large numbers use the .NET standard string representation,
		// all other numbers the long number pattern.

 		sb.Append(((Math.Abs(number) <= 1e-21 || (number >= 1e+21)) ? number.ToString() : SpreadsheetValueFormatter.FormatDoubleLongPattern(number)));
	}
	
	/// <summary>
	/// The kind is checked before the cast so that a non-number operand gives false without the
	/// cast being reached.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(Operand other) {return (other.__n2c624232cdd221771294dfbb()==ValueKind3.Number && ((NumberLiteral)other).number==number);}
}
