partial class BinaryOperation : NodeBase
	{
		/// <summary>
		/// Compiles the node's left and right operands into the two-slot reader array handed to the
		/// base, then keeps the reference kind and the node's opcode.
		/// </summary>
		public BinaryOperation(ExpressionNode2 node, EvalContext evalContext, ReferenceKind referenceKind)
			: base(evalContext, BindOperands(node.GetLeft(), node.GetRight(), evalContext, referenceKind))
		{
			context = referenceKind;
			opcode = node.GetOpcode();
		}

		/// <summary>
		/// Same as the node-based constructor, but the opcode and operands are passed in directly.
		/// </summary>
		public BinaryOperation(byte code, Expression left, Expression right, EvalContext evalContext, ReferenceKind referenceKind)
			: base(evalContext, BindOperands(left, right, evalContext, referenceKind))
		{
			context = referenceKind;
			opcode = code;
		}

		/// <summary>
		/// Takes readers that are already resolved, so nothing is compiled. Resolve and
		/// ResolveRelative use it to build their copies.
		/// </summary>
		BinaryOperation(byte code, EvalContext evalContext, CellReader left, CellReader right, ReferenceKind referenceKind)
			: base(evalContext, new CellReader[2]
                {
                    left,
                    right
                })
		{
			context = referenceKind;
			opcode = code;
		}

		/// <summary>
		/// Always returns two slots. A null operand leaves its slot null, and both resolve methods
		/// check for that before calling into it.
		/// </summary>
		static CellReader[] BindOperands(Expression left, Expression right, EvalContext evalContext, ReferenceKind referenceKind)
		{
			CellReader[] result = new CellReader[2];
			if (left != null)
			{
				result[0] = left.Compile(evalContext, referenceKind);
			}
			if (right != null)
			{
				result[1] = right.Compile(evalContext, referenceKind);
			}
			return result;
		}

		public override TokenKind Kind
		{
			get { return TokenKind.BINARY; }
		}

		/// <summary>
		/// When state is 1 this node is returned as is. Otherwise a new node with the same opcode
		/// and reference kind wraps each non-null operand resolved at offset, and this instance is
		/// left unchanged.
		/// </summary>
		public override CellReader Resolve(int offset)
		{
			CellReader result;
			if (state == 1)
			{
				result = this;
			}
			else
			{
				result = new BinaryOperation(opcode, evalContext, (operands[0] == null) ? null : operands[0].ResolveAt(offset), (operands[1] == null) ? null : operands[1].ResolveAt(offset), context);
			}
			return result;
		}

		/// <summary>
		/// Mirrors Resolve, but it is driven by relativeState and uses each operand's
		/// ResolveRelativeAt.
		/// </summary>
		public override CellReader ResolveRelative(int offset)
		{
			CellReader result;
			if (relativeState == 1)
			{
				result = this;
			}
			else
			{
				result = new BinaryOperation(opcode, evalContext, (operands[0] == null) ? null : operands[0].ResolveRelativeAt(offset), (operands[1] == null) ? null : operands[1].ResolveRelativeAt(offset), context);
			}
			return result;
		}
	}
