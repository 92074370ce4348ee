/*
 * Holds a call to a function definition together with an optional operand array. SetOperands
 * checks the operand count against the definition's limits. Evaluate and CreateBinding decide
 * whether the call yields an array result by checking the definition's own flags and then each
 * operand against its parameter's flags through HasMismatchedOperand. AppendText writes the call
 * back as name(args), and MatchesOperand and FindOperand compare the call with another token and
 * search its operand tree.
 */
using System.Text;
using MellaRio.Core;

internal partial class FunctionCallToken : FunctionTokenBase
{
	public FunctionCallToken(IFunctionDefinition name)
	{
		definition = name;
	}

	public IFunctionDefinition Owner()
	{
		return definition;
	}

	public override TokenKind Kind()
	{
		return TokenKind.Function;
	}

	public override object Data()
	{
		return definition;
	}

	/// <summary>
	/// Starts from the definition's own flags and returns them unchanged when they are already
	/// Array or when there are no operands. Otherwise, a single operand that yields Array where its
	/// parameter does not expect Array makes the whole call Array.
	/// </summary>
	public override EvalFlags Evaluate(ParseContext mgr)
	{
		ArgumentList workbook = definition.GetArguments();
		EvalFlags result = ((IEvaluable)workbook).GetFlags();
		if (result == EvalFlags.Array)
		{
			return result;
		}

		if (operands == null || operands.Length <= 0)
		{
			return result;
		}

		if (HasMismatchedOperand(mgr))
		{
			return EvalFlags.Array;
		}

		return result;
	}

	/// <summary>
	/// Returns true at the first non-null operand whose result flags are Array while the parameter
	/// at that same position is not declared Array. Null operands are skipped, and positions are
	/// matched by index.
	/// </summary>
	private bool HasMismatchedOperand(ParseContext mgr)
	{
		ArgumentList workbook = definition.GetArguments();
		for (int num = 0; num < operands.Length; num++)
		{
			Token token = operands[num];
			if (token == null)
			{
				continue;
			}

			if (workbook.GetParameterFlags(num) == EvalFlags.Array)
			{
				continue;
			}

			if (token.GetResultFlags(mgr) != EvalFlags.Array)
			{
				continue;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Picks one of two class bytes, depending only on whether the definition's argument list has a
	/// fixed count.
	/// </summary>
	public override byte TokenClass()
	{
		if (definition.GetArguments().HasFixedCount())
		{
			return 33;
		}

		return 34;
	}

	public int OperandCount()
	{
		if (operands != null)
		{
			return operands.Length;
		}

		return 0;
	}

	public Token[] Operands()
	{
		return operands;
	}

	/// <summary>
	/// An empty array is stored as null, so OperandCount reports 0 and the other methods' null
	/// checks also cover the empty case. The array is stored before the count checks, so a call
	/// that throws still leaves it set. For example, with a maximum of 2, three operands throw
	/// WrongArgumentCount.
	/// </summary>
	public void SetOperands(Token[] value)
	{
		if (value != null && value.Length < 1)
		{
			value = null;
		}

		operands = value;
		if (value == null)
		{
			return;
		}

		ArgumentList workbook = definition.GetArguments();
		if (value.Length > workbook.MaxCount())
		{
			throw new FormulaException(ErrorCode.WrongArgumentCount, definition.GetName());
		}

		if (value.Length < workbook.MinCount())
		{
			throw new FormulaException(ErrorCode.WrongArgumentCount, definition.GetName());
		}
	}

	public override void AppendText(StringBuilder sb, ParseContext mgr)
	{
		sb.Append(definition.GetName());
		sb.Append('(');
		if (operands != null && operands.Length > 0)
		{
			char c = ',';
			// A null context falls back to the comma separator.
			if (mgr != null && mgr.GetSyntax() == TokenType2.Semicolon)
			{
				c = ';';
			}

			Token[] array = operands;
			for (int i = 0; i < array.Length; i++)
			{
				Token token = array[i];
				if (token != null)
				{
					token.WriteText(sb, mgr);
				}

				// A separator follows every slot, including null ones, which leave an empty
				// argument; the trailing separator is then removed, so operands A and B give
				// "A,B,", which becomes "A,B".
				sb.Append(c);
			}

			sb.Length--;
		}

		sb.Append(')');
	}

	protected override Token ResolveReference(ParseContext manager)
	{
		return null;
	}

	/// <summary>
	/// Rand is always bound as a constant result over this token. Other functions, except Offset,
	/// that do not return Array and have operands get a FormulaTokenList when the context wants
	/// array values or an operand mismatches. Every remaining case binds the resolved token's
	/// expression, or a null constant when nothing resolves.
	/// </summary>
	public override Expression CreateBinding(ParseContext mgr, EvalFlags targetCondition)
	{
		OpCode opCode = definition.GetOpCode();
		if (opCode == OpCode.Rand)
		{
			return new ConstantResult(this);
		}

		if (opCode != OpCode.Offset
			&& ((IEvaluable)definition.GetArguments()).GetFlags() != EvalFlags.Array
			&& operands != null
			&& operands.Length > 0)
		{
			if (IsValueTypeMatch(mgr, targetCondition) || HasMismatchedOperand(mgr))
			{
				return new FormulaTokenList(this, mgr, targetCondition);
			}
		}

		Token resolved = GetResolvedToken(mgr);
		if (resolved == null)
		{
			return new ConstantResult((Token)null);
		}

		return resolved.GetExpression(mgr, targetCondition);
	}

	/// <summary>
	/// Inside an array formula any flags match; outside one, only exactly Array matches.
	/// </summary>
	internal static bool IsValueTypeMatch(ParseContext context, EvalFlags flags)
	{
		if (!context.IsArrayFormula())
		{
			return flags == EvalFlags.Array;
		}

		return true;
	}

	/// <summary>
	/// Treats any token of kind Function as a FunctionCallToken. Two calls match when their names
	/// are equal and CellFactory.AreEqual accepts their operand arrays.
	/// </summary>
	public override bool MatchesOperand(Token other)
	{
		if (other.GetKind() != TokenKind.Function)
		{
			return false;
		}

		FunctionCallToken obj = (FunctionCallToken)other;
		if (definition.GetName() != obj.definition.GetName())
		{
			return false;
		}

		if (!CellFactory.AreEqual(operands, obj.operands))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Searches depth first: this token is returned if it accepts the class. Otherwise the first
	/// hit found in the operands, taken left to right, is returned, and null means no token
	/// matched.
	/// </summary>
	public override Token FindOperand(Token operandClass)
	{
		if (Accepts(operandClass))
		{
			return this;
		}

		if (operands == null || operands.Length <= 0)
		{
			return null;
		}

		Token result = null;
		for (int i = 0; i < operands.Length; i++)
		{
			if (operands[i] == null)
			{
				continue;
			}

			result = operands[i].FindToken(operandClass);
			if (result != null)
			{
				return result;
			}
		}

		return null;
	}
}
