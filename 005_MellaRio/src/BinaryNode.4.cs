/// <summary>
/// A binary operator node holding an operator byte and two evaluated operand results. The public
/// constructors evaluate both operand expressions through EvaluateOperands before the base
/// constructor runs, and hand the results to the base as a two-slot array, index 0 left and index 1
/// right. Rewrite and RewriteReversed return this node when their inherited mode flag equals 1.
/// Otherwise they rebuild the node through the private constructor, passing already-rewritten
/// results so nothing is evaluated again.
/// </summary>
internal class BinaryNode : ExpressionBase
{
	private byte operatorCode;
	private TokenKind6 owner;

	public BinaryNode (ParameterList parameters, EvalContext context, TokenKind6 owner) : base (context, BinaryNode.EvaluateOperands (parameters.GetFirst (), parameters.GetSecond (), context, owner))
	{
		this.owner = owner;
		// The operator byte is read only after the base constructor has received the evaluated
		// operands.
		operatorCode = parameters.GetOperator ();
	}

	public BinaryNode (byte operatorCode, Expression left, Expression right, EvalContext context, TokenKind6 owner) : base (context, BinaryNode.EvaluateOperands (left, right, context, owner))
	{
		this.owner = owner;
		this.operatorCode = operatorCode;
	}

	private BinaryNode (byte operatorCode, EvalContext context, EvalResult left, EvalResult right, TokenKind6 owner) : base (context, new EvalResult[]
	{
		left,
		right
	})
	{
		this.owner = owner;
		this.operatorCode = operatorCode;
	}

	/// <summary>
	/// Runs inside the base-constructor call, so no instance field is set yet; left is evaluated
	/// before right, and a null operand leaves its slot null.
	/// </summary>
	private static EvalResult[] EvaluateOperands (Expression left, Expression right, EvalContext context, TokenKind6 owner)
	{
		EvalResult[] array = new EvalResult[2];
		if (left != null) {
			array [0] = left.Evaluate (context, owner);
		}
		if (right != null) {
			array [1] = right.Evaluate (context, owner);
		}
		return array;
	}

	public override TokenKind NodeKind
	{
		get {
			return TokenKind.Binary;
		}
	}

	public override EvalResult Rewrite (int offset)
	{
		if (rewriteMode != 1) {
			// Null slots stay null in the copy; operator, context and owner are carried over
			// unchanged.
			return new BinaryNode (this.operatorCode, this.context, (this.operands [0] == null) ? null : this.operands [0].Rewrite (offset), (this.operands [1] == null) ? null : this.operands [1].Rewrite (offset), this.owner);
		}
		return this;
	}

	public override EvalResult RewriteReversed (int offset)
	{
		if (reverseMode != 1) {
			return new BinaryNode (this.operatorCode, this.context, (this.operands [0] == null) ? null : this.operands [0].RewriteReversed (offset), (this.operands [1] == null) ? null : this.operands [1].RewriteReversed (offset), this.owner);
		}
		return this;
	}
}
