/// <summary>
/// The union operator has code 16 and precedence 6, and its symbol comes from context.method_11().
/// It resolves to itself rather than to a value, and it binds as a DeferredExpression over itself.
/// </summary>
class UnionOperator : OperatorBase
{
	public override byte Code()
	{
		return 16;
	}

	public override void AppendSymbol(System.Text.StringBuilder builder, EvaluationContext context)
	{
		builder.Append(context.method_11());
	}

	public override int Precedence()
	{
		return 6;
	}

	public override IGridRange ResolveSelf(EvaluationContext context)
	{
		return this;
	}

	protected override IGridRange ResolveValue(EvaluationContext context)
	{
		return this;
	}

	public override IRangeSet Bind(EvaluationContext context, WrapMode4 mode)
	{
		return new DeferredExpression(this, context, mode);
	}
}
