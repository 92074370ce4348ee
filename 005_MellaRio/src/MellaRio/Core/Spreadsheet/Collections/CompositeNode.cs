/*
 * Binary expression node that pairs an operator token with two operand expressions. The public
 * constructors bind raw Operands in the given scope through BuildOperands; the private constructor
 * takes operands that are already bound and serves the substitution methods, which build a new
 * node with the same operator, context and scope around rewritten operands.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal partial class CompositeNode : ExpressionBase
	{
		public CompositeNode(SourceNode source, EvalContext context, ArgumentScope scope)
			: base(context, BuildOperands(source.GetLeft(), source.GetRight(), context, scope))
		{
			this.scope = scope;
			operatorToken = source.GetOperatorToken();
		}

		public CompositeNode(byte operatorToken, Operand left, Operand right, EvalContext context, ArgumentScope scope)
			: base(context, BuildOperands(left, right, context, scope))
		{
			this.scope = scope;
			this.operatorToken = operatorToken;
		}

		private CompositeNode(byte operatorToken, EvalContext context, Expression left, Expression right, ArgumentScope scope)
			: base(context, new Expression[2] { left, right })
		{
			this.scope = scope;
			this.operatorToken = operatorToken;
		}

		/// <summary>
		/// A null operand leaves a null slot, which the substitution methods pass over through ?.
		/// </summary>
		private static Expression[] BuildOperands(Operand left, Operand right, EvalContext context, ArgumentScope scope)
		{
			Expression[] array = new Expression[2];
			if (left != null)
			{
				array[0] = left.Bind(context, scope);
			}
			if (right != null)
			{
				array[1] = right.Bind(context, scope);
			}
			return array;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override ValueKind NodeKind()
		{
			return ValueKind.Composite;
		}

		public override Expression SubstituteArgument(int index)
		{
			// When argumentMode is 1 the node is returned as is; otherwise each operand is
			// rewritten with ReplaceArgument into a new node.
			if (argumentMode == 1)
			{
				return this;
			}
			return new CompositeNode(operatorToken, evalContext, operands[0]?.ReplaceArgument(index), operands[1]?.ReplaceArgument(index), scope);
		}

		public override Expression SubstituteArgumentValue(int index)
		{
			if (argumentValueMode != 1)
			{
				return new CompositeNode(operatorToken, evalContext, operands[0]?.ReplaceArgumentValue(index), operands[1]?.ReplaceArgumentValue(index), scope);
			}
			return this;
		}
	}
}
