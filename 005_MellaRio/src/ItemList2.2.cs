/*
 * Represents a function call and its argument list in a parsed formula. It holds the owning
 * function context and the argument items, and checks the argument count against the evaluator's
 * limits. It also works out whether the call yields an array, writes the call back as text, and
 * binds it either to a per-cell array expression or to the compiled result of evaluating it.
 */
using System.Text;

internal class ItemList2 : ExpressionBase
{
	private ParentContext parent;

	private CellItem[] items;

	public ItemList2(ParentContext parent)
	{
		this.parent = parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ParentContext Owner()
	{
		return this.parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind3 Kind()
	{
		return ValueKind3.Function;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object GetTarget()
	{
		return this.parent;
	}

	/// <summary>
	/// The result is the function's own return flag, raised to Array when at least one argument
	/// passes an array into a parameter that does not take one.
	/// </summary>
	public override CellFlag Resolve(Context context)
	{
		Evaluator evaluator = this.parent.GetEvaluator();
		CellFlag result = ((Formula2)evaluator).GetReturnFlag();
		if (result != CellFlag.Array && this.items != null && this.items.Length > 0 && this.HasArrayArgument(context))
		{
			result = CellFlag.Array;
		}
		return result;
	}

	private bool HasArrayArgument(Context context)
	{
		Evaluator evaluator = this.parent.GetEvaluator();
		// An argument counts only if its slot is non-null, its parameter is not declared Array,
		// and the argument itself resolves to Array.
		for (int i = 0; i < this.items.Length; i++)
		{
			CellItem item = this.items[i];
			if (item != null && evaluator.GetParameterFlag(i) != CellFlag.Array && item.GetFlag(context) == CellFlag.Array)
			{
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte Priority()
	{
		// Calls with a fixed argument count get 33; all other calls get 34.
		if (this.parent.GetEvaluator().HasFixedArgumentCount())
		{
			return 33;
		}
		return 34;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ItemCount()
	{
		if (this.items != null)
		{
			return this.items.Length;
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellItem[] Items()
	{
		return this.items;
	}

	public void SetItems(CellItem[] value)
	{
		// An empty array is stored as null, so a non-null items field always has at least one
		// argument.
		if (value != null && value.Length < 1)
		{
			value = null;
		}
		this.items = value;
		if (value != null)
		{
			Evaluator evaluator = this.parent.GetEvaluator();
			// Both limits come from the evaluator; for example, with MinArguments 1 and
			// MaxArguments 3, four arguments throw a parse error, and so does any count below 1.
			if (value.Length > evaluator.MaxArguments())
			{
				throw new FormulaException(ErrorCode.ParseError, "表达式解析错误：" + this.parent.GetName());
			}
			if (value.Length < evaluator.MinArguments())
			{
				throw new FormulaException(ErrorCode.ParseError, "表达式解析错误：" + this.parent.GetName());
			}
		}
	}

	public override void AppendTo(StringBuilder builder, Context context)
	{
		// Localized output separates arguments with semicolons; otherwise commas are used.
		char separator = ',';
		if (context != null && context.GetOutputFormat() == OutputFormat.Localized)
		{
			separator = ';';
		}
		builder.Append(this.parent.GetName());
		builder.Append('(');
		if (this.items != null)
		{
			if (this.items.Length > 0)
			{
				CellItem[] array = this.items;
				for (int i = 0; i < array.Length; i++)
				{
					CellItem item = array[i];
					// A null slot still gets its separator, so an empty argument keeps its place,
					// as in F(a,,b).
					if (item != null)
					{
						item.WriteTo(builder, context);
					}
					builder.Append(separator);
				}
				// Drops the separator written after the last argument.
				builder.Length--;
			}
		}
		builder.Append(')');
	}

	protected override CellItem GetDefault(Context context)
	{
		return null;
	}

	public override FormulaExpression Bind(Context context, CellFlag flag)
	{
		ItemCode code = this.parent.GetCode();
		// Rand always binds to an error result.
		if (code == ItemCode.Rand)
		{
			return new ErrorResult(this);
		}
		// Offset and array-returning functions are excluded; other calls with arguments become
		// per-cell ranges in an array context or when an array reaches a scalar parameter.
		if (code != ItemCode.Offset && ((Formula2)this.parent.GetEvaluator()).GetReturnFlag() != CellFlag.Array && this.items != null && this.items.Length > 0 && (ItemList2.IsSatisfied(context, flag) || this.HasArrayArgument(context)))
		{
			return new FormattedRange(this, context, flag);
		}
		// Otherwise the call is evaluated now, and the resulting value is compiled.
		CellItem item = this.Evaluate(context);
		if (item != null)
		{
			return item.Compile(context, flag);
		}
		return new ErrorResult((CellItem)null);
	}

	internal static bool IsSatisfied(Context context, CellFlag flag)
	{
		return context.IsArrayFormula() || flag == CellFlag.Array;
	}

	public override bool IsEqualTo(CellItem other)
	{
		if (other.GetKind() != ValueKind3.Function)
		{
			return false;
		}
		// A Function kind is assumed to mean an ItemList2; calls are equal when their function
		// names and argument arrays match.
		ItemList2 list = (ItemList2)other;
		return !(this.parent.GetName() != list.parent.GetName()) && ArrayComparer.AreEqual(this.items, list.items);
	}

	public override CellItem Locate(CellItem target)
	{
		// Searches the call itself first, then each argument in order, returning the first match
		// found.
		if (((ParsedToken)this).Matches(target))
		{
			return this;
		}
		if (this.items != null && this.items.Length > 0)
		{
			for (int i = 0; i < this.items.Length; i++)
			{
				if (this.items[i] != null)
				{
					CellItem found = this.items[i].Find(target);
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
