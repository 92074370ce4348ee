/*
 * Models one formula function call: owner supplies the function's name, id and signature, and
 * arguments holds the operand expressions. Argument counts are checked against the signature when
 * set. A function that does not return an array is treated as array-valued when an argument
 * produces an array where the signature expects a scalar, and CreateEvaluator uses that same test
 * to choose an array-aware evaluator. AppendFormula renders the call back to text, and
 * ResolveReference searches the call and its arguments for a matching expression.
 */
using System.Text;

internal partial class FunctionCallExpression : FormulaExpressionBase
{
	public FunctionCallExpression(FormulaOwner owner)
	{
		this.owner = owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FormulaOwner Owner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ExpressionKind ResultKind()
	{
		return ExpressionKind.FunctionCall;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Tag()
	{
		return owner;
	}

	public override ResultClass EvaluateClass(EvaluationContext context)
	{
		// Example: a scalar-returning function given a range where its signature wants a scalar
		// takes the Array class, because the call is applied per element.
		ResultClass result = owner.GetSignature().GetReturnClass();
		if (result != ResultClass.Array && arguments != null && arguments.Length > 0 && HasArrayArgument(context))
		{
			return ResultClass.Array;
		}
		return result;
	}

	private bool HasArrayArgument(EvaluationContext context)
	{
		FunctionSignature signature = owner.GetSignature();
		for (int i = 0; i < arguments.Length; i++)
		{
			FormulaExpression argument = arguments[i];
			// Arguments whose declared class is already Array take arrays natively, so only a
			// mismatch lifts the call.
			if (argument != null && signature.GetArgumentClass(i) != ResultClass.Array && argument.GetResultClass(context) == ResultClass.Array)
			{
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte ReturnClass()
	{
		// Signatures with a fixed argument count give 33 and all others give 34.
		if (owner.GetSignature().HasFixedArguments())
		{
			return 33;
		}
		return 34;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ArgumentCount()
	{
		if (arguments != null)
		{
			return arguments.Length;
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FormulaExpression[] Arguments()
	{
		return arguments;
	}

	public void SetArguments(FormulaExpression[] values)
	{
		// An empty array is stored as null, so ArgumentCount reports 0 and AppendFormula writes
		// "NAME()".
		if (values != null && values.Length < 1)
		{
			values = null;
		}
		// The array is stored before the count checks, so it stays in place even when a check
		// throws.
		arguments = values;
		if (values == null)
		{
			return;
		}
		FunctionSignature signature = owner.GetSignature();
		if (values.Length > signature.MaxArgumentCount())
		{
			throw new FormulaException(FormulaErrorCode.WrongArgumentCount, "You have entered too many parameters for function " + owner.GetName());
		}
		if (values.Length < signature.MinArgumentCount())
		{
			throw new FormulaException(FormulaErrorCode.WrongArgumentCount, "You have entered too few parameters for function " + owner.GetName());
		}
	}

	public override void AppendFormula(StringBuilder builder, EvaluationContext context)
	{
		builder.Append(owner.GetName());
		builder.Append('(');
		if (arguments != null && arguments.Length > 0)
		{
			// Each argument is followed by a separator and the final one is trimmed afterward; a
			// null argument leaves an empty slot, e.g. A1, null, B1 under SUM gives "SUM(A1,,B1)".
			char separator = ((context != null && context.GetSyntax() == FormulaSyntax.SemicolonSeparated) ? ';' : ',');
			FormulaExpression[] array = arguments;
			foreach (FormulaExpression argument in array)
			{
				if (argument != null)
				{
					argument.WriteFormula(builder, context);
				}
				builder.Append(separator);
			}
			builder.Length--;
		}
		builder.Append(')');
	}

	protected override FormulaExpression GetDefaultOperand(EvaluationContext context)
	{
		return null;
	}

	public override EvaluatorResult CreateEvaluator(EvaluationContext context, ResultClass resultClass)
	{
		// Offset skips the array check and goes straight to operand resolution, and Rand always
		// gets an evaluator wrapping this call itself.
		switch (owner.GetFunctionId())
		{
		case FunctionId.Offset:
			break;
		case FunctionId.Rand:
			return new ExpressionEvaluator(this);
		default:
			// Array evaluation is used only when the function itself does not return an array, it
			// has arguments, and either the context demands an array or an argument supplies one
			// where a scalar is expected.
			if (owner.GetSignature().GetReturnClass() != ResultClass.Array && arguments != null && arguments.Length > 0 && (RequiresArrayEvaluation(context, resultClass) || HasArrayArgument(context)))
			{
				return new ArrayFunctionEvaluator(this, context, resultClass);
			}
			break;
		}
		FormulaExpression operand = ResolveOperand(context);
		if (operand != null)
		{
			return operand.GetEvaluator(context, resultClass);
		}
		// When no operand resolves, an evaluator over null is returned rather than null.
		return new ExpressionEvaluator(null);
	}

	internal static bool RequiresArrayEvaluation(EvaluationContext context, ResultClass resultClass)
	{
		// Inside an array formula, evaluation is always array-wise; otherwise it is array-wise
		// only when the caller asks for the Array class.
		if (!context.IsArrayFormula())
		{
			return resultClass == ResultClass.Array;
		}
		return true;
	}

	public override bool IsEqualTo(FormulaExpression expression)
	{
		// The kind check comes first so the cast below cannot fail; calls are equal when names
		// match and argument arrays compare equal.
		if (expression.GetKind() != ExpressionKind.FunctionCall)
		{
			return false;
		}
		FunctionCallExpression other = (FunctionCallExpression)expression;
		if (owner.GetName() != other.owner.GetName())
		{
			return false;
		}
		if (!ExpressionUtil.ArraysEqual(arguments, other.arguments))
		{
			return false;
		}
		return true;
	}

	public override FormulaExpression ResolveReference(FormulaExpression expression)
	{
		if (Matches(expression))
		{
			return this;
		}
		// Arguments are searched left to right and the first non-null match wins, so nested calls
		// are searched depth-first.
		if (arguments != null && arguments.Length > 0)
		{
			for (int i = 0; i < arguments.Length; i++)
			{
				if (arguments[i] != null)
				{
					FormulaExpression found = arguments[i].FindReference(expression);
					if (found != null)
					{
						return found;
					}
				}
			}
		}
		return null;
	}
}
