/// <summary>
/// Holds a two-operand node with an operator byte, a reference kind and two evaluated children. The
/// public constructors evaluate the left and right expressions up front through EvaluateOperands.
/// Reduce and ReduceAll never change the node: when the base flag they test equals 1 they return it
/// unchanged, otherwise they build a new node from the reduced children through the private
/// constructor, keeping the operator code and reference kind.
/// </summary>
internal class BinaryOperatorNode : CompositeMatcher
{
	private byte operatorCode;
	private ReferenceKind cellValue;

	public BinaryOperatorNode(ExpressionBase A_0, EvaluationContext A_1, ReferenceKind A_2) : base(A_1, EvaluateOperands(A_0.rka(), A_0.rkc(), A_1, A_2))
	{
		cellValue = A_2;
		operatorCode = A_0.__nef2d127de37b942baad06145();
	}

	public BinaryOperatorNode(byte A_0, ExpressionNode A_1, ExpressionNode A_2, EvaluationContext A_3, ReferenceKind A_4) : base(A_3, EvaluateOperands(A_1, A_2, A_3, A_4))
	{
		cellValue = A_4;
		operatorCode = A_0;
	}

	private BinaryOperatorNode(byte A_0, EvaluationContext A_1, EvaluationResult A_2, EvaluationResult A_3, ReferenceKind A_4) : base(A_1, new EvaluationResult[]
	{
		A_2,
		A_3
	})
	{
		cellValue = A_4;
		operatorCode = A_0;
	}

	/// <summary>
	/// Always returns two slots, and a null operand leaves its slot null, so Reduce and ReduceAll
	/// check each child for null before calling it.
	/// </summary>
	private static EvaluationResult[] EvaluateOperands(ExpressionNode left, ExpressionNode right, EvaluationContext context, ReferenceKind value)
	{
		EvaluationResult[] results = new EvaluationResult[2];
		if (left != null)
		{
			results[0] = left.__n5feceb66ffc86f38d952786c(context, value);
		}
		if (right != null)
		{
			results[1] = right.__n5feceb66ffc86f38d952786c(context, value);
		}
		return results;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TileKind NodeKind()
	{
		return TileKind.BinaryOperation;
	}

	public override EvaluationResult Reduce(int A_0)
	{
		if (feu == 1)
		{
			return this;
		}
		return new BinaryOperatorNode(operatorCode, context, children[0] == null ? null : children[0].__nb7a56873cd771f2c446d369b(A_0), children[1] == null ? null : children[1].__nb7a56873cd771f2c446d369b(A_0), cellValue);
	}

	public override EvaluationResult ReduceAll(int A_0)
	{
		if (fev == 1)
		{
			return this;
		}
		return new BinaryOperatorNode(operatorCode, context, children[0] == null ? null : children[0].__n5f9c4ab08cac7457e9111a30(A_0), children[1] == null ? null : children[1].__n5f9c4ab08cac7457e9111a30(A_0), cellValue);
	}
}
