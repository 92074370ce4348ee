/// <summary>
/// Represents a bracketed subexpression with code 21 and precedence 0. Evaluate, ResolveGroup and
/// Bind use only the right operand. When that operand is missing they give Code1, null or an empty
/// ResultWrapper; otherwise they pass through its data type, its GetAbove result or its iterator.
/// </summary>
class ParenthesisGroup : OperatorBase
{
	public override byte Code()
	{
		return 21;
	}

	public bool IsGroup()
	{
		return true;
	}

	public override void AppendSymbol(System.Text.StringBuilder builder, EvaluationContext context)
	{
		builder.Append("()");
	}

	public override int Precedence()
	{
		return 0;
	}

	public override WrapMode4 Evaluate(EvaluationContext context)
	{
		IGridRange inner = Right();
		if (inner == null)
		{
			return WrapMode4.Code1;
		}
		return inner.GetDataType(context);
	}

	protected override IGridRange ResolveGroup(EvaluationContext context)
	{
		IGridRange inner = Right();
		if (inner == null)
		{
			return null;
		}
		return inner.GetAbove(context);
	}

	public override IRangeSet Bind(EvaluationContext context, WrapMode4 mode)
	{
		IGridRange inner = Right();
		if (inner == null)
		{
			return new ResultWrapper(null);
		}
		return inner.CreateIterator(context, mode);
	}

	/// <summary>
	/// Prints both operands inside the brackets, left then right, although only the right one takes
	/// part in evaluation.
	/// </summary>
	public override void AppendTo(System.Text.StringBuilder builder, EvaluationContext context)
	{
		builder.Append('(');
		IGridRange inner = Left();
		if (inner != null)
		{
			inner.AppendTo(builder, context);
		}
		inner = Right();
		if (inner != null)
		{
			inner.AppendTo(builder, context);
		}
		builder.Append(')');
	}
}
