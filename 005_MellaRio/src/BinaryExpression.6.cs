/// <summary>
/// An expression node with an operator and two operands.
/// </summary>
internal class BinaryExpression : RepeatMatcher
{
	/// <summary>
	/// Set once per instance and passed unchanged to every copy that Substitute and Instantiate
	/// build.
	/// </summary>
	private byte operatorCode;
	private PrintScope scope;

	public BinaryExpression(ArgumentSource source, FormulaContext formulaContext, PrintScope printScope)
		: base(formulaContext, BuildOperands(source.rsy(), source.rta(), formulaContext, printScope))
	{
		scope = printScope;
		operatorCode = source.__n7902699be42c8a8e46fbbb45();
	}

	public BinaryExpression(byte code, Operand left, Operand right, FormulaContext formulaContext, PrintScope printScope)
		: base(formulaContext, BuildOperands(left, right, formulaContext, printScope))
	{
		scope = printScope;
		operatorCode = code;
	}

	/// <summary>
	/// Takes children that are already converted, so Substitute and Instantiate can rebuild a node
	/// without converting the operands again.
	/// </summary>
	private BinaryExpression(byte code, FormulaContext formulaContext, Expression left, Expression right, PrintScope printScope)
		: base(formulaContext, new Expression[] { left, right })
	{
		scope = printScope;
		operatorCode = code;
	}

	// Converts both operands into expressions; a missing operand stays null.
	private static Expression[] BuildOperands(Operand left, Operand right, FormulaContext formulaContext, PrintScope printScope)
	{
		// Slot 0 holds the left operand and slot 1 the right; a null operand leaves its slot null,
		// and the copy methods keep it null.
		Expression[] operands = new Expression[2];

		if (left != null)
		{
			operands[0] = left.__n5feceb66ffc86f38d952786c(formulaContext, printScope);
		}
		if (right != null)
		{
			operands[1] = right.__n5feceb66ffc86f38d952786c(formulaContext, printScope);
		}
		return operands;
	}

	// Returns the kind of this expression.
	public override ValueKind3 Kind()
	{
		return ValueKind3.Operation;
	}

	public override Expression Substitute(int index)
	{
		// When fmf is 1 the node is returned as is; otherwise a new node with the same operator
		// and scope gets each non-null child mapped with index.
		if (fmf == 1)
		{
			return this;
		}
		return new BinaryExpression(operatorCode, owner,
			children[0] == null ? null : children[0].__nc6f3ac57944a531490cd3990(index),
			children[1] == null ? null : children[1].__nc6f3ac57944a531490cd3990(index),
			scope);
	}

	public override Expression Instantiate(int index)
	{
		// Follows the same pattern as Substitute, but checks fmg and maps the children with the
		// other child method.
		if (fmg == 1)
		{
			return this;
		}
		return new BinaryExpression(operatorCode, owner,
			children[0] == null ? null : children[0].__n86e50149658661312a9e0b35(index),
			children[1] == null ? null : children[1].__n86e50149658661312a9e0b35(index),
			scope);
	}
}
