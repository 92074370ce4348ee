/*
 * Wraps one double as a constant formula node. It evaluates to itself, depends on no evaluator,
 * and derives its text, boolean and token code from the stored number.
 */
using System;
using System.Text;

internal class DoubleConstant : FormulaNode
{
	private static readonly DoubleConstant Zero = new DoubleConstant (0.0);

	private double number;

	public DoubleConstant (double number)
	{
		this.number = number;
	}

	public double Value
	{
		get {
			return number;
		}
	}

	public override TokenKind ValueKind
	{
		get {
			return TokenKind.Number;
		}
	}

	public override object ValueObject
	{
		get {
			return number;
		}
	}

	public override byte TokenCode
	{
		get {
			// The cast truncates, so comparing back detects fractions: 42.5 casts to 42, differs,
			// and yields 31, while 42.0 passes on to the range check.
			int num = (int)number;
			if (number != (double)num) {
				return 31;
			}
			// Only whole numbers from 0 to 65535 get code 30; for example -1 and 70000 both get
			// 31.
			if (num >= 0) {
				if (num <= 65535) {
					return 30;
				}
				return 31;
			}
			else
			{
				return 31;
			}
		}
	}

	public override bool DependsOn (Evaluator evaluator)
	{
		return false;
	}

	public override bool IsConstant
	{
		get {
			return true;
		}
	}

	public override DoubleConstant Evaluate (EvalContext context, Scope scope)
	{
		return this;
	}

	public override TextMatcher ToTextNode (EvalContext context)
	{
		return new TextMatcher (number.ToString ());
	}

	public override BooleanLiteral ToBoolean (EvalContext context)
	{
		// Any nonzero value gives true, NaN included, since NaN != 0.0 holds.
		return new BooleanLiteral (number != 0.0);
	}

	public override void AppendTo (StringBuilder builder, EvalContext context)
	{
		// Numbers below 1E+21 whose absolute value exceeds 1E-21 go through NumberFormatter2; 0.0,
		// tiny magnitudes and values of 1E+21 or more use double.ToString.
		if (!(number >= 1E+21) && !(Math.Abs (number) <= 1E-21)) {
			builder.Append (NumberFormatter2.Format (number));
			return;
		}
		builder.Append (number.ToString ());
	}

	public override bool Matches (Expression other)
	{
		// Uses ==, so a NaN constant never matches, not even itself.
		return other.ValueKind == TokenKind.Number && ((DoubleConstant)other).number == number;
	}
}
