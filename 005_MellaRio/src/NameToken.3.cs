/*
 * Evaluates to the concatenation of the text of its left and right operands. An operand error is
 * passed through unchanged, and an operand that cannot be normalized to text gives a value error.
 */
using System.Text;

/// <summary>
/// Operator token that joins the text of its two operands.
/// </summary>
internal class NameToken : ParsedTokenBase
{
	public override byte GetTagByte()
	{
		return 8;
	}

	public override void AppendFormula( StringBuilder builder, EvalContext context )
	{
		builder.Append( "" );
	}

	public override int Precedence
	{
		get { return 5; }
	}

	protected override Expression EvaluateCore( EvalContext context )
	{
		// A missing operand, or one that evaluates to null, leaves its side null and adds nothing
		// to the result.
		string left = null;
		Expression operand = GetLeftOperand();
		if ( operand != null )
		{
			operand = operand.Evaluate( context );
			if ( operand != null )
			{
				// An error in the left operand is returned before the right operand is evaluated.
				if ( operand.GetValueKind() == ValueKind.Error )
				{
					return operand;
				}
				TextLiteral text = operand.Normalize( context );
				if ( text == null )
				{
					return ErrorValues.Value;
				}
				left = text.Text;
			}
		}

		string right = null;
		operand = GetRightOperand();
		if ( operand != null )
		{
			operand = operand.Evaluate( context );
			if ( operand != null )
			{
				if ( operand.GetValueKind() == ValueKind.Error )
				{
					return operand;
				}
				TextLiteral text = operand.Normalize( context );
				if ( text == null )
				{
					return ErrorValues.Value;
				}
				right = text.Text;
			}
		}

		// For example, "ab" and "cd" give "abcd". If only one side is present, its text is
		// returned; with neither, the result is TextLiteral.Empty.
		if ( left != null )
		{
			if ( right != null )
			{
				return new TextLiteral( string.Concat( left, right ) );
			}
			return new TextLiteral( left );
		}
		if ( right != null )
		{
			return new TextLiteral( right );
		}
		return TextLiteral.Empty;
	}

	public NameToken()
	{
	}
}
