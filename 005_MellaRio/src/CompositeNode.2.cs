internal partial class CompositeNode : NodeBase
{
	/// <summary>
	/// The operation byte and both operands come from the source.
	/// </summary>
	public CompositeNode(NodeSource source, EvalContext context, EvalMode mode) : base(context, BuildOperands(source.rhr(), source.rht(), context, mode))
	{
		tud = mode;
		tuc = source.__n8527a891e224136950ff32ca();
	}

	public CompositeNode(byte operation, Expression left, Expression right, EvalContext context, EvalMode mode) : base(context, BuildOperands(left, right, context, mode))
	{
		tud = mode;
		tuc = operation;
	}

	/// <summary>
	/// Takes operands that are already built, so Substitute and Reduce can rebuild a node without
	/// going through Expression again.
	/// </summary>
	private CompositeNode(byte operation, EvalContext context, ExpressionPart left, ExpressionPart right, EvalMode mode) : base(context, new ExpressionPart[]
	{
		left,
		right
	})
	{
		tud = mode;
		tuc = operation;
	}

	private static ExpressionPart[] BuildOperands(Expression left, Expression right, EvalContext context, EvalMode mode)
	{
		ExpressionPart[] parts = new ExpressionPart[2];
		// A missing operand leaves its slot null, and Substitute and Reduce keep it null.
		if (left != null)
		{
			parts[0] = left.__n5feceb66ffc86f38d952786c(context, mode);
		}
		if (right != null)
		{
			parts[1] = right.__n5feceb66ffc86f38d952786c(context, mode);
		}
		return parts;
	}

	public override TokenKind NodeKindOf()
	{
		return TokenKind.Composite;
	}

	public override ExpressionPart Substitute(int value)
	{
		// When fcw is 1 the node is returned unchanged; otherwise a new node keeps the operation,
		// fdb and mode and maps each non-null operand.
		if (fcw == 1)
		{
			return this;
		}
		return new CompositeNode(tuc, fdb, fdc[0] == null ? null : fdc[0].__nf5ca38f748a1d6eaf726b8a4(value), fdc[1] == null ? null : fdc[1].__nf5ca38f748a1d6eaf726b8a4(value), tud);
	}

	public override ExpressionPart Reduce(int value)
	{
		// Same pattern as Substitute, but checked against fcx.
		if (fcx == 1)
		{
			return this;
		}
		return new CompositeNode(tuc, fdb, fdc[0] == null ? null : fdc[0].__n6f4b6612125fb3a0daecd279(value), fdc[1] == null ? null : fdc[1].__n6f4b6612125fb3a0daecd279(value), tud);
	}
}
