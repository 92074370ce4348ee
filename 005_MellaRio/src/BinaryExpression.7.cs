internal partial class BinaryExpression : BinaryBase
{
	/// <summary>
	/// Both operands are evaluated from the token's rpp() and rpr() before the base constructor
	/// runs, and the operator code is taken from the token.
	/// </summary>
	public BinaryExpression(NameToken token, EvalContext context, FormulaValue formula) : base(context, BinaryExpression.EvaluateOperands(token.rpp(), token.rpr(), context, formula))
	{
		this.formula = formula;
		this.operatorCode = token.__n9400f1b21cb527d7fa3d3eab();
	}
	public BinaryExpression(byte operatorCode, EvaluatedValue left, EvaluatedValue right, EvalContext context, FormulaValue formula) : base(context, BinaryExpression.EvaluateOperands(left, right, context, formula))
	{
		this.formula = formula;
		this.operatorCode = operatorCode;
	}
	/// <summary>
	/// Takes already evaluated results as they stand, so Specialize and Reduce can rebuild the
	/// expression without evaluating the operands again.
	/// </summary>
	private BinaryExpression(byte operatorCode, EvalContext context, EvalResult left, EvalResult right, FormulaValue formula) : base(context, new EvalResult[]
	{
		left,
		right
	})
	{
		this.formula = formula;
		this.operatorCode = operatorCode;
	}
	/// <summary>
	/// Fills a two-slot array with left at index 0 and right at index 1; a null operand leaves its
	/// slot null instead of failing.
	/// </summary>
	private static EvalResult[] EvaluateOperands(EvaluatedValue left, EvaluatedValue right, EvalContext context, FormulaValue formula)
	{
		EvalResult[] array = new EvalResult[2];
		if (left != null)
		{
			array[0] = left.__n5feceb66ffc86f38d952786c(context, formula);
		}
		if (right != null)
		{
			array[1] = right.__n5feceb66ffc86f38d952786c(context, formula);
		}
		return array;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override TokenType Kind()
	{
		return TokenType.Binary;
	}
	public override EvalResult Specialize(int level)
	{
		// When fka is 1 this instance is returned unchanged; otherwise each non-null operand in
		// fkg is mapped through the level into a new expression that keeps the operator code, fkf
		// and formula.
		if (this.fka == 1)
		{
			return this;
		}
		return new BinaryExpression(this.operatorCode, this.fkf, (this.fkg[0] == null) ? null : this.fkg[0].__ne29c9c180c6279b0b02abd6a(level), (this.fkg[1] == null) ? null : this.fkg[1].__ne29c9c180c6279b0b02abd6a(level), this.formula);
	}
	public override EvalResult Reduce(int level)
	{
		// Follows the same pattern as Specialize, but checks fkb and maps the operands through the
		// other per-level method.
		if (this.fkb == 1)
		{
			return this;
		}
		return new BinaryExpression(this.operatorCode, this.fkf, (this.fkg[0] == null) ? null : this.fkg[0].__nc6f3ac57944a531490cd3990(level), (this.fkg[1] == null) ? null : this.fkg[1].__nc6f3ac57944a531490cd3990(level), this.formula);
	}
}
