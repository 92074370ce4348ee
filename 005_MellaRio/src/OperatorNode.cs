/// <summary>
/// Operator node built from two operand expressions, each compiled with the same context and
/// CompositionMode, together with a byte operator code. Substitute and Reduce never change the node
/// in place: they return this when the inherited state flag is 1, and otherwise return a new node
/// with the same code and mode whose non-null operands have been transformed. A null left or right
/// operand stays null in every copy.
/// </summary>
internal class OperatorNode : CompoundBase
{
	private byte operatorCode;

	private CompositionMode mode;

	public override NodeKind NodeKind()
	{
		return global::NodeKind.Operator;
	}

	/// <summary>
	/// Compiles each side in order and leaves a null side null in the two-slot array.
	/// </summary>
	private static ComputeResult[] CompileOperands(Expression left, Expression right, EvalContext context, CompositionMode mode)
	{
		ComputeResult[] array = new ComputeResult[2];
		if (left != null)
		{
			array[0] = left.Compile(context, mode);
		}
		if (right != null)
		{
			array[1] = right.Compile(context, mode);
		}
		return array;
	}

	public OperatorNode(ArrayToken token, EvalContext context, CompositionMode mode)
		: base(context, CompileOperands(token.GetLeft(), token.GetRight(), context, mode))
	{
		operatorCode = token.GetOperatorCode();
		this.mode = mode;
	}

	public OperatorNode(byte code, Expression left, Expression right, EvalContext context, CompositionMode mode)
		: base(context, CompileOperands(left, right, context, mode))
	{
		operatorCode = code;
		this.mode = mode;
	}

	/// <summary>
	/// Takes operands that are already computed, so Substitute and Reduce can rebuild the node
	/// without compiling again.
	/// </summary>
	private OperatorNode(byte code, EvalContext context, ComputeResult left, ComputeResult right, CompositionMode mode)
		: base(context, new ComputeResult[2] { left, right })
	{
		operatorCode = code;
		this.mode = mode;
	}

	public override ComputeResult Substitute(int index)
	{
		if (substitutionState == 1)
		{
			return this;
		}
		return new OperatorNode(operatorCode, context, (operands[0] == null) ? null : operands[0].ApplySubstitution(index), (operands[1] == null) ? null : operands[1].ApplySubstitution(index), mode);
	}

	public override ComputeResult Reduce(int index)
	{
		if (reductionState == 1)
		{
			return this;
		}
		return new OperatorNode(operatorCode, context, (operands[0] == null) ? null : operands[0].ApplyReduction(index), (operands[1] == null) ? null : operands[1].ApplyReduction(index), mode);
	}
}
