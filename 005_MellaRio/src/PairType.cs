/// <summary>
/// Expression node that holds a pair of operands combined into one dimension.
/// </summary>
internal class PairType : ExpressionNode
{
	private TokenKind6 tokenKind;
	private byte pairKind;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="dimension">The given dimension</param>
	/// <param name="context">The given context</param>
	/// <param name="tokenKind">The given token kind</param>
	public PairType(Dimension dimension, EvaluationContext2 context, TokenKind6 tokenKind)
		: base(context, BuildOperands(dimension.Left, dimension.Right, context, tokenKind))
	{
		this.tokenKind = tokenKind;
		// The pair kind comes from the dimension's rank, so rebuilt dimensions are created with
		// the same kind.
		pairKind = dimension.Rank;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="kind">The given pair kind</param>
	/// <param name="left">The given left operand</param>
	/// <param name="right">The given right operand</param>
	/// <param name="context">The given context</param>
	/// <param name="tokenKind">The given token kind</param>
	public PairType(byte kind, ArrayElement left, ArrayElement right, EvaluationContext2 context, TokenKind6 tokenKind)
		: base(context, BuildOperands(left, right, context, tokenKind))
	{
		this.tokenKind = tokenKind;
		pairKind = kind;
	}

	/// <summary>
	/// Takes operands that are already tokens, so no ToNode conversion happens here; Instantiate
	/// and Resolve build copies through it.
	/// </summary>
	private PairType(byte kind, EvaluationContext2 context, FormulaToken left, FormulaToken right, TokenKind6 tokenKind)
		: base(context, new FormulaToken[] { left, right })
	{
		this.tokenKind = tokenKind;
		pairKind = kind;
	}

	private static FormulaToken[] BuildOperands(ArrayElement left, ArrayElement right, EvaluationContext2 context, TokenKind6 tokenKind)
	{
		// The array always has two slots. A null half leaves its slot null, and Instantiate and
		// Resolve carry that null through.
		FormulaToken[] result = new FormulaToken[2];
		if (left != null)
			result[0] = left.ToNode(context, tokenKind);
		if (right != null)
			result[1] = right.ToNode(context, tokenKind);
		return result;
	}

	/// <summary>
	/// Get the operand kind.
	/// </summary>
	public override OperandKind Kind
	{
		get
		{
			return OperandKind.Pair;
		}
	}

	/// <summary>
	/// Evaluates both operands at the given position and combines them.
	/// </summary>
	/// <param name="row">The row</param>
	/// <param name="column">The column</param>
	/// <param name="modifier">The modifier to attach</param>
	/// <returns>The combined dimension</returns>
	protected override ArrayElement BuildWithRange(int row, int column, ValueModifier modifier)
	{
		// Both halves are evaluated at the same row and column with the pair's token kind.
		Dimension result = Dimension.Create(pairKind);
		result.SetLeft(ExpressionHelper.Evaluate(operands[0], ownerContext, tokenKind, row, column), false);
		result.SetRight(ExpressionHelper.Evaluate(operands[1], ownerContext, tokenKind, row, column), false);
		result.Attach(modifier);
		return result;
	}

	/// <summary>
	/// Combines already evaluated operands.
	/// </summary>
	/// <param name="values">The evaluated operands</param>
	/// <param name="modifier">The modifier to attach</param>
	/// <returns>The combined dimension</returns>
	protected override ArrayElement BuildFromOperands(ArrayElement[] values, ValueModifier modifier)
	{
		Dimension result = Dimension.Create(pairKind);
		// With no values, the dimension keeps no halves but still gets the modifier. Otherwise at
		// least two values are read.
		if (values != null)
		{
			result.SetLeft(values[0], false);
			result.SetRight(values[1], false);
		}
		result.Attach(modifier);
		return result;
	}

	public override FormulaToken Instantiate(int index)
	{
		// A state of 1 returns this node unchanged. Otherwise a new pair is built from the
		// instantiated halves.
		if (instantiateState == 1)
			return this;
		return new PairType(pairKind, ownerContext,
			operands[0] == null ? null : operands[0].Instantiate(index),
			operands[1] == null ? null : operands[1].Instantiate(index),
			tokenKind);
	}

	public override FormulaToken Resolve(int index)
	{
		if (resolveState == 1)
			return this;
		return new PairType(pairKind, ownerContext,
			operands[0] == null ? null : operands[0].Resolve(index),
			operands[1] == null ? null : operands[1].Resolve(index),
			tokenKind);
	}
}
