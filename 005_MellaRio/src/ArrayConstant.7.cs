/*
 * Wraps a token together with an optional array of argument items, and answers evaluation,
 * binding, text rendering, equality and search queries for it. Most answers start from the
 * FunctionInfo returned by the token's aobn(). AssignElements must run before the element-based
 * paths do anything, because until then the element array is null and those paths fall back to the
 * token alone.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

#pragma warning disable CS8632

internal partial class ArrayConstant : FormulaToken2
{
	/// <summary>
	/// Only the token is set here, so ElementCount returns 0 until AssignElements is called.
	/// </summary>
	public ArrayConstant(Token A_0)
	{
		this.arxi = A_0;
	}

	public Token Source()
	{
		return this.arxi;
	}

	public override TokenKind Kind()
	{
		return TokenKind.const_7;
	}

	public override object __nef2d127de37b942baad06145()
	{
		return this.arxi;
	}

	public override CalcOptions Evaluate(EvalContext context)
	{
		CalcOptions calcOptions;
		FunctionInfo functionInfo;
		functionInfo = this.arxi.aobn();
		calcOptions = ((ConstantToken)functionInfo).__n5feceb66ffc86f38d952786c();
		// The function's own option is kept unless some argument raises it to const_2; with no
		// elements it is returned unchanged.
		if (calcOptions != CalcOptions.const_2 && this.arxj != null && this.arxj.Length > 0 && this.HasValueArgument(context))
		{
			return CalcOptions.const_2;
		}
		return calcOptions;
	}

	/// <summary>
	/// Skips null slots and positions where the function info already gives const_2 for that index,
	/// then returns true at the first remaining argument that evaluates to const_2.
	/// </summary>
	private bool HasValueArgument(EvalContext context)
	{
		FunctionInfo functionInfo = this.arxi.aobn();
		for (int num = 0; num < this.arxj.Length; num++)
		{
			ArrayItem item = this.arxj[num];
			if (item == null)
			{
				continue;
			}
			if (functionInfo.__n6b86b273ff34fce19d6b804e(num) == CalcOptions.const_2)
			{
				continue;
			}
			if (item.__n5feceb66ffc86f38d952786c(context) == CalcOptions.const_2)
			{
				return true;
			}
		}
		return false;
	}

	public override byte ValueClass()
	{
		if (this.arxi.aobn().__n670671cd97404156226e5079())
		{
			return 33;
		}
		return 34;
	}

	public int ElementCount()
	{
		if (this.arxj != null)
		{
			return (int)this.arxj.Length;
		}
		return 0;
	}

	public ArrayItem[] Elements()
	{
		return this.arxj;
	}

	public void AssignElements(ArrayItem[] elements)
	{
		// An empty array is stored as null, so every null check elsewhere treats "no arguments"
		// the same way.
		if (elements != null && elements.Length < 1)
		{
			elements = null;
		}
		// The field is set before the bounds checks below, so it keeps the new array even when one
		// of the exceptions is thrown.
		this.arxj = elements;
		if (elements == null)
		{
			return;
		}
		FunctionInfo functionInfo = this.arxi.aobn();
		// The count is checked against the function info's upper bound: three elements against a
		// bound of two throws.
		if (elements.Length > functionInfo.__nb7a56873cd771f2c446d369b())
		{
			throw new FormulaException(ErrorCode.const_5, MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("\u008B\u0090 – ¦ – “ « ¶ – “ – ’ ¢ « ¹ § \u009C – ª   ¡ §1", 18) + this.arxi.aobl());
		}
		if (elements.Length < functionInfo.__n5f9c4ab08cac7457e9111a30())
		{
			throw new FormulaException(ErrorCode.const_5, MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("\u0088\u0089 – § – ’ « ¶ – “ – ’ ¢ « º § \u009C – ª   ¡ §1", 18) + this.arxi.aobl());
		}
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		char separator;
		builder.Append(this.arxi.aobl());
		builder.Append('(');
		if (this.arxj != null && this.arxj.Length > 0)
		{
			// The separator is ';' only when the context's cell type is const_14, and ','
			// otherwise, including when the context is null.
			if (context != null && context.adst() == CellType.const_14)
			{
				separator = ';';
			}
			else
			{
				separator = ',';
			}
			for (int num = 0; num < this.arxj.Length; num++)
			{
				ArrayItem item = this.arxj[num];
				// A null element still gets a separator, so elements (null, b) render as "(,b)"
				// with the aobl() text in front.
				if (item != null)
				{
					item.__ne629fa6598d732768f7c726b(builder, context);
				}
				builder.Append(separator);
			}
			// Removes the separator left after the last element; this runs only when at least one
			// element exists, so the '(' is never cut.
			builder.Length = builder.Length - 1;
		}
		builder.Append(')');
	}

	protected override ArrayItem ResolveElement(EvalContext context)
	{
		return null;
	}

	public override AreaSubset BindValue(EvalContext context, CalcOptions options)
	{
		ArrayItem item;
		OpCode opCode = this.arxi.aobm();
		if (opCode == OpCode.const_63)
		{
			return new BindResult((ArrayItem)this);
		}
		// Opcode const_78, or a function whose option is already const_2, skips the array
		// reference and goes to base resolution instead.
		if (opCode != OpCode.const_78
			&& ((ConstantToken)this.arxi.aobn()).__n5feceb66ffc86f38d952786c() != CalcOptions.const_2
			&& this.arxj != null
			&& this.arxj.Length > 0
			&& (IsNullOrError(context, options) || this.HasValueArgument(context)))
		{
			return new ArrayReference(this, context, options);
		}
		item = base.__nd4735e3a265e16eee03f5971(context);
		if (item == null)
		{
			// When the base resolves nothing, the result is a BindResult wrapping null rather than
			// a null return.
			return new BindResult((ArrayItem)null);
		}
		return item.__n5feceb66ffc86f38d952786c(context, options);
	}

	internal static bool IsNullOrError(EvalContext context, CalcOptions options)
	{
		if (context.adsi())
		{
			return true;
		}
		return options == CalcOptions.const_2;
	}

	public override bool IsEquivalentTo(ArrayItem other)
	{
		// The kind is checked before the cast, so a different kind returns false instead of
		// failing the cast.
		if (other.__n4523540f1504cd17100c4835() != TokenKind.const_7)
		{
			return false;
		}
		ArrayConstant otherConstant = (ArrayConstant)other;
		if (this.arxi.aobl() != otherConstant.arxi.aobl())
		{
			return false;
		}
		return ArrayComparer.vqx(this.arxj, otherConstant.arxj);
	}

	public override ArrayItem FindMatch(ArrayItem target)
	{
		// The search runs depth first: this item, then each non-null element in order, and the
		// first match wins.
		if (base.__n5feceb66ffc86f38d952786c(target))
		{
			return this;
		}
		if (this.arxj == null)
		{
			return null;
		}
		for (int i = 0; i < (int)this.arxj.Length; i++)
		{
			if (this.arxj[i] != null)
			{
				ArrayItem match = this.arxj[i].__nd4735e3a265e16eee03f5971(target);
				if (match != null)
				{
					return match;
				}
			}
		}
		return null;
	}
}
