/// <summary>
/// Joins the text of two operands for the '&amp;' operator, which has code 8 and precedence 5.
/// ResolveConcat resolves each side with GetBelow, left before right. An operand of kind
/// CellKind3.const_0 is returned unchanged, and one with no StringNode form yields
/// ErrorNode.class1931_6. A missing side adds no text, and when both are missing the result is
/// StringNode.class1934_0.
/// </summary>
class ConcatOperator : OperatorBase
{
	public override byte Code()
	{
		return 8;
	}

	public override void AppendSymbol(System.Text.StringBuilder builder, EvaluationContext context)
	{
		builder.Append("&");
	}

	public override int Precedence()
	{
		return 5;
	}

	protected override IGridRange ResolveConcat(EvaluationContext context)
	{
		string text = null;
		IGridRange operand = Left();
		if (operand != null)
		{
			operand = operand.GetBelow(context);
			if (operand != null)
			{
				if (operand.GetCellStyleKind() == CellKind3.const_0)
				{
					return operand;
				}
				StringNode stringNode = operand.imethod_12(context);
				if (stringNode == null)
				{
					return ErrorNode.class1931_6;
				}
				text = stringNode.method_0();
			}
		}
		string text2 = null;
		operand = Right();
		if (operand != null)
		{
			operand = operand.GetBelow(context);
			if (operand != null)
			{
				if (operand.GetCellStyleKind() == CellKind3.const_0)
				{
					return operand;
				}
				StringNode stringNode = operand.imethod_12(context);
				if (stringNode == null)
				{
					return ErrorNode.class1931_6;
				}
				text2 = stringNode.method_0();
			}
		}
		if (text == null)
		{
			if (text2 == null)
			{
				return StringNode.class1934_0;
			}
			return new StringNode(text2);
		}
		if (text2 == null)
		{
			return new StringNode(text);
		}
		// For example, left text "ab" and right text "c" give a new StringNode holding "abc".
		return new StringNode(text + text2);
	}
}
