partial class BinaryFormula : FormulaBase
{
	/// <summary>
	/// Builds both operands from the token's two cells through BuildOperands and takes the operator
	/// code from the token itself.
	/// </summary>
	public BinaryFormula(FormulaToken4 token, FormulaContext formulaContext, BindingOptions options)
		: base(formulaContext, BinaryFormula.BuildOperands(token.tep(), token.ter(), formulaContext, options))
	{
		this.context = options;
		this.operatorCode = token.__n535fa30d7e25dd8a49f15367();
	}
	public BinaryFormula(byte code, Cell left, Cell right, FormulaContext formulaContext, BindingOptions options)
		: base(formulaContext, BinaryFormula.BuildOperands(left, right, formulaContext, options))
	{
		this.context = options;
		this.operatorCode = code;
	}
	/// <summary>
	/// Wraps operands that are already expressions; ResolveAt and Simplify use it to rebuild a copy
	/// with the same operator code, gue and options.
	/// </summary>
	private BinaryFormula(byte code, FormulaContext formulaContext, Expression left, Expression right, BindingOptions options)
		: base(formulaContext, new Expression[]
		{
			left,
			right
		})
	{
		this.context = options;
		this.operatorCode = code;
	}
	/// <summary>
	/// Always returns a two-slot array, left at 0 and right at 1; a null cell leaves its slot null
	/// rather than shifting the other operand.
	/// </summary>
	private static Expression[] BuildOperands(Cell left, Cell right, FormulaContext formulaContext, BindingOptions options)
	{
		Expression[] array = new Expression[2];
		if (left != null)
		{
			array[0] = left.__n5feceb66ffc86f38d952786c(formulaContext, options);
		}
		if (right != null)
		{
			array[1] = right.__n5feceb66ffc86f38d952786c(formulaContext, options);
		}
		return array;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind2 OperationKind()
	{
		return ValueKind2.Binary;
	}
	public override Expression ResolveAt(int index)
	{
		// When gtz is 1 the formula is returned unchanged; otherwise each non-null operand goes
		// through __naea92132c4cbeb263e6ac2bf with the same index and a new formula wraps the
		// results.
		if (this.gtz == 1)
		{
			return this;
		}
		return new BinaryFormula(this.operatorCode, this.gue, (this.guf[0] == null) ? null : this.guf[0].__naea92132c4cbeb263e6ac2bf(index), (this.guf[1] == null) ? null : this.guf[1].__naea92132c4cbeb263e6ac2bf(index), this.context);
	}
	public override Expression Simplify(int index)
	{
		// Same pattern as ResolveAt, keyed on gua and using __n0b918943df0962bc7a1824c0 on each
		// operand.
		if (this.gua == 1)
		{
			return this;
		}
		return new BinaryFormula(this.operatorCode, this.gue, (this.guf[0] == null) ? null : this.guf[0].__n0b918943df0962bc7a1824c0(index), (this.guf[1] == null) ? null : this.guf[1].__n0b918943df0962bc7a1824c0(index), this.context);
	}
}
