/*
 * Represents a call-shaped token: the text from the owner's gup() followed by a parenthesized list
 * of element expressions. SetElements stores the elements and checks their count against limits
 * read from the owner's argument list. GetValueClass and CreateEvaluator both rely on
 * HasArrayArgument to decide whether the token yields an array, and in that case CreateEvaluator
 * wraps evaluation in a WrappedNodeCollection. Otherwise CreateEvaluator resolves the token and
 * delegates to the resolved expression. FindToken searches this token and then its elements, while
 * IsEqualTo compares the gup() text and the element arrays.
 */
using System.Text;

internal class ArrayConstant : TokenBase
{
	private FormulaContext context;

	private Expression[] elements;

	public ArrayConstant(FormulaContext owner)
	{
		context = owner;
	}

	[System.Runtime.CompilerServices.SpecialName] public FormulaContext GetOwner()
	{
		return context;
	}

	[System.Runtime.CompilerServices.SpecialName] public override TokenKind GetKind()
	{
		return TokenKind.FunctionCall;
	}

	[System.Runtime.CompilerServices.SpecialName] public override object __nef2d127de37b942baad06145()
	{
		return context;
	}

	public override ReferenceKind GetValueClass(EvalContext evalContext)
	{
		ArgumentList list = context.gur();
		ReferenceKind kind = ((ExpressionNode)list).__n5feceb66ffc86f38d952786c();
		// If the argument list's own class is already Array, that class is returned as it is.
		if (kind == ReferenceKind.Array)
		{
			return kind;
		}
		// With no elements there is nothing to promote, so the list's class is returned unchanged.
		if (elements == null || elements.Length <= 0)
		{
			return kind;
		}
		if (!HasArrayArgument(evalContext))
		{
			return kind;
		}
		return ReferenceKind.Array;
	}

	/// <summary>
	/// Scans elements in order and returns true at the first non-null element that evaluates to
	/// Array where the list's class for that index is not Array. For example, if only index 0
	/// expects Array and element 1 evaluates to Array, the result is true.
	/// </summary>
	private bool HasArrayArgument(EvalContext evalContext)
	{
		ArgumentList list = context.gur();
		for (int i = 0; i < elements.Length; i++)
		{
			Expression element = elements[i];
			if (element == null)
			{
				continue;
			}
			if (list.__n6b86b273ff34fce19d6b804e(i) == ReferenceKind.Array)
			{
				continue;
			}
			if (element.__n5feceb66ffc86f38d952786c(evalContext) == ReferenceKind.Array)
			{
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName] public override byte GetTypeCode()
	{
		if (context.gur().__n9f14025af0065b30e47e23eb())
		{
			return 33;
		}
		return 34;
	}

	[System.Runtime.CompilerServices.SpecialName] public int ElementCount()
	{
		if (elements != null)
		{
			return elements.Length;
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName] public Expression[] GetElements()
	{
		return elements;
	}

	public void SetElements(Expression[] values)
	{
		int stringKey = 12;
		// An empty array is stored as null, so ElementCount returns 0 and the other methods only
		// need to test for null.
		if (values != null && values.Length < 1)
		{
			values = null;
		}
		// The elements are assigned before the count checks, so they stay stored even when an
		// exception follows.
		elements = values;
		if (values == null)
		{
			return;
		}
		ArgumentList list = context.gur();
		// The first value is the largest count allowed and the second is the smallest. Either
		// breach raises a DataError whose message ends with the gup() text.
		if (values.Length > list.__nc6f3ac57944a531490cd3990())
		{
			throw new FormulaException(ErrorCode.DataError, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<", stringKey), context.gup()));
		}
		if (values.Length < list.__n86e50149658661312a9e0b35())
		{
			throw new FormulaException(ErrorCode.DataError, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<-", stringKey), context.gup()));
		}
	}

	public override void AppendTo(StringBuilder builder, EvalContext evalContext)
	{
		builder.Append(context.gup());
		builder.Append('(');
		if (elements != null && elements.Length > 0)
		{
			char separator;
			// Localized mode joins arguments with ';' and any other mode, or a null context, uses
			// ','.
			if (evalContext != null && evalContext.gvu() == ContextMode.Localized)
			{
				separator = ';';
			}
			else
			{
				separator = ',';
			}
			Expression[] array = elements;
			for (int i = 0; i < array.Length; i++)
			{
				Expression element = array[i];
				if (element != null)
				{
					element.__n785f3ec7eb32f30b90cd0fcf(builder, evalContext);
				}
				// A separator follows every slot, including null ones. The last separator is then
				// trimmed, so elements a, null, c render as "a,,c".
				builder.Append(separator);
			}
			builder.Length = builder.Length - 1;
		}
		builder.Append(')');
	}

	protected override Expression ResolveToken(EvalContext evalContext)
	{
		return null;
	}

	public override CellReader CreateEvaluator(EvalContext evalContext, ReferenceKind kind)
	{
		OpCode code = context.guq();
		// A QuestionMark opcode short-circuits to an error result tied to this token.
		if (code == OpCode.QuestionMark)
		{
			return new ErrorResult(this);
		}
		// Array wrapping is considered only when the opcode is not Natural, the list is not
		// Array-valued and elements exist.
		if (code != OpCode.Natural
			&& ((ExpressionNode)context.gur()).__n5feceb66ffc86f38d952786c() != ReferenceKind.Array
			&& elements != null
			&& elements.Length > 0)
		{
			if (IsCompatibleValue(evalContext, kind) || HasArrayArgument(evalContext))
			{
				return new WrappedNodeCollection(this, evalContext, kind);
			}
		}
		// Without wrapping, evaluation goes through the resolved expression, and a null resolution
		// becomes an error result with no expression.
		Expression resolved = __nd4735e3a265e16eee03f5971(evalContext);
		if (resolved == null)
		{
			return new ErrorResult((Expression)null);
		}
		return resolved.__n5feceb66ffc86f38d952786c(evalContext, kind);
	}

	internal static bool IsCompatibleValue(EvalContext evalContext, ReferenceKind kind)
	{
		// When the context flag is false, only a requested Array kind qualifies. When it is true,
		// every kind does.
		if (!evalContext.gvj())
		{
			return kind == ReferenceKind.Array;
		}
		return true;
	}

	public override bool IsEqualTo(Expression other)
	{
		// The kind check guards the cast below, because GetKind reports FunctionCall for this
		// class.
		if (other.__nc2356069e9d1e79ca9243781() != TokenKind.FunctionCall)
		{
			return false;
		}
		ArrayConstant call = (ArrayConstant)other;
		if (context.gup() != call.context.gup())
		{
			return false;
		}
		if (ArrayHelper.astx(elements, call.elements))
		{
			return true;
		}
		return false;
	}

	public override Expression FindToken(Expression target)
	{
		// A match on the token itself wins first. After that, the first match found in a non-null
		// element is returned, and null means no match.
		if (((FormulaToken2)this).__n5feceb66ffc86f38d952786c(target))
		{
			return this;
		}
		if (elements == null || elements.Length <= 0)
		{
			return null;
		}
		for (int i = 0; i < elements.Length; i++)
		{
			if (elements[i] == null)
			{
				continue;
			}
			Expression found = elements[i].__nd4735e3a265e16eee03f5971(target);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
