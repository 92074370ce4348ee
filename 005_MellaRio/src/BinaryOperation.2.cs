internal partial class BinaryOperation : Expression {
	/// <summary>
	/// Both operands come from the builder and go through BuildOperands with the same context and
	/// flags; the opcode is also read from the builder.
	/// </summary>
	public BinaryOperation(Builder builder, Context context, CellFlag flags) : base(context, BuildOperands(builder.tfc(), builder.tfe(), context, flags)) {
		options = flags;
		opcode = builder.__n535fa30d7e25dd8a49f15367();
	}

	public BinaryOperation(byte code, Operand left, Operand right, Context context, CellFlag flags) : base(context, BuildOperands(left, right, context, flags)) {
		options = flags;
		opcode = code;
	}

	/// <summary>
	/// Takes operands that are already expressions and stores them unchanged, skipping
	/// BuildOperands; Substitute and Specialize use it to rebuild the node from transformed
	/// children.
	/// </summary>
	private BinaryOperation(byte code, Context context, FormulaExpression left, FormulaExpression right, CellFlag flags) : base(context, new FormulaExpression[]{left, right}) {
		options = flags;
		opcode = code;
	}

	/// <summary>
	/// The result always has two slots, left at index 0 and right at index 1; a null operand leaves
	/// its slot null rather than failing.
	/// </summary>
	private static FormulaExpression[] BuildOperands(Operand left, Operand right, Context context, CellFlag flags) {
		FormulaExpression[] operands;
		operands = new FormulaExpression[2];
		if (left != null) {
			operands[0] = left.__n5feceb66ffc86f38d952786c(context, flags);
		}

		if (right != null) {
			operands[1] = right.__n5feceb66ffc86f38d952786c(context, flags);
		}

		return operands;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind3 Kind() {
		return ValueKind3.BinaryOperation;
	}

	/// <summary>
	/// When guk is 1 the node is returned as is; otherwise a new node is built with the same
	/// opcode, context and flags, and each non-null child is transformed with the offset while null
	/// children stay null.
	/// </summary>
	public override FormulaExpression Substitute(int offset) {
		if (guk == 1) {
			return this;
		}

		return new BinaryOperation(opcode, gup, guq[0] == null ? null : guq[0].__naea92132c4cbeb263e6ac2bf(offset), guq[1] == null ? null : guq[1].__naea92132c4cbeb263e6ac2bf(offset), options);
	}

	/// <summary>
	/// Follows the same pattern as Substitute, but the guard is gul and the children use their
	/// other offset-taking method.
	/// </summary>
	public override FormulaExpression Specialize(int offset) {
		if (gul == 1) {
			return this;
		}

		return new BinaryOperation(opcode, gup, guq[0] == null ? null : guq[0].__n0b918943df0962bc7a1824c0(offset), guq[1] == null ? null : guq[1].__n0b918943df0962bc7a1824c0(offset), options);
	}
}
