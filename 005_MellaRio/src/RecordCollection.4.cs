/// <summary>
/// Holds a SheetContext owner and an optional array of argument expressions. SetItems stores the
/// arguments and checks their count against bounds taken from owner.gvh(). Resolve and Bind switch
/// to ReturnValue handling when the owner's index is not ReturnValue but some argument resolves to
/// ReturnValue. AppendTo writes owner.gvf() followed by the arguments in parentheses.
/// </summary>
internal class RecordCollection : ResultBase
{
	private SheetContext owner;

	private FormulaExpression[] items;

	public RecordCollection(SheetContext owner)
	{
		this.owner = owner;
	}

	public SheetContext Owner()
	{
		return owner;
	}

	public override ValueKind Kind()
	{
		return ValueKind.Function;
	}

	public override object Value()
	{
		return owner;
	}

	public override ArgumentIndex Resolve(EvalContext context)
	{
		Dimensions dimensions = owner.gvh();
		ArgumentIndex index = ((Worksheet)dimensions).__n5feceb66ffc86f38d952786c();
		// The owner's index is kept unless there are arguments and at least one of them resolves
		// to ReturnValue.
		if (index != ArgumentIndex.ReturnValue && items != null && items.Length > 0 && HasReturnValueArgument(context))
		{
			return ArgumentIndex.ReturnValue;
		}
		return index;
	}

	private bool HasReturnValueArgument(EvalContext context)
	{
		Dimensions dimensions = owner.gvh();
		for (int i = 0; i < items.Length; i++)
		{
			FormulaExpression item = items[i];
			if (item == null)
			{
				continue;
			}
			// Slots that the Dimensions already maps to ReturnValue are skipped, so only an
			// argument that resolves to ReturnValue in some other slot counts.
			if (dimensions.__n6b86b273ff34fce19d6b804e(i) == ArgumentIndex.ReturnValue)
			{
				continue;
			}
			if (item.__n5feceb66ffc86f38d952786c(context) == ArgumentIndex.ReturnValue)
			{
				return true;
			}
		}
		return false;
	}

	public override byte Status()
	{
		if (owner.gvh().__neb1e33e8a81b697b75855af6())
		{
			return 33;
		}
		return 34;
	}

	public int Count()
	{
		if (items != null)
		{
			return items.Length;
		}
		return 0;
	}

	public FormulaExpression[] Items()
	{
		return items;
	}

	public void SetItems(FormulaExpression[] newItems)
	{
		// An empty array is stored as null, so the null checks elsewhere cover both cases and
		// Count returns 0.
		if (newItems != null && newItems.Length < 1)
		{
			newItems = null;
		}
		items = newItems;
		if (newItems == null)
		{
			return;
		}
		Dimensions dimensions = owner.gvh();
		// The first call is the upper bound and the second the lower: with 3 and 1, four arguments
		// throw and two pass. The check runs after items is assigned.
		if (newItems.Length > dimensions.__n35135aaa6cc23891b40cb3f3() || newItems.Length < dimensions.__n624b60c58c9d8bfb6ff1886c())
		{
			throw new FormulaException(ErrorCode.InternalError, "Internal error occurred at storing array size " + owner.gvf());
		}
	}

	public override void AppendTo(System.Text.StringBuilder builder, EvalContext context)
	{
		builder.Append(owner.gvf());
		builder.Append('(');
		FormulaExpression[] array = items;
		if (array != null && array.Length > 0)
		{
			char c = ',';
			// Localized contexts separate arguments with ';' and all others with ','.
			if (context != null && context.gwk() == CellKind.Localized)
			{
				c = ';';
			}
			for (int i = 0; i < array.Length; i++)
			{
				// A null argument writes nothing but still gets a separator, so a, null, b gives
				// "a,,b".
				array[i]?.__n4ec9599fc203d176a301536c(builder, context);
				builder.Append(c);
			}
			// Drops the separator after the last argument, which exists because this branch needs
			// at least one element.
			builder.Length--;
		}
		builder.Append(')');
	}

	protected override FormulaExpression GetChild(EvalContext context)
	{
		return null;
	}

	public override Binding Bind(EvalContext context, ArgumentIndex index)
	{
		FunctionCode code = owner.gvg();
		// Rand binds to an ErrorResult before any other check.
		if (code == FunctionCode.Rand)
		{
			return new ErrorResult(this);
		}
		// Offset never takes this path. Otherwise it needs arguments, an owner index that is not
		// ReturnValue, and IsSatisfied or a ReturnValue argument.
		if (code != FunctionCode.Offset && ((Worksheet)owner.gvh()).__n5feceb66ffc86f38d952786c() != ArgumentIndex.ReturnValue && items != null && items.Length > 0 && (IsSatisfied(context, index) || HasReturnValueArgument(context)))
		{
			return new ArgumentExpressionSet(this, context, index);
		}
		FormulaExpression child = __nd4735e3a265e16eee03f5971(context);
		if (child == null)
		{
			return new ErrorResult((FormulaExpression)null);
		}
		return child.__n5feceb66ffc86f38d952786c(context, index);
	}

	internal static bool IsSatisfied(EvalContext context, ArgumentIndex index)
	{
		// When context.gvz() is false only ReturnValue is accepted, and when it is true every
		// index is.
		if (!context.gvz())
		{
			return index == ArgumentIndex.ReturnValue;
		}
		return true;
	}

	public override bool IsEqualTo(FormulaExpression other)
	{
		// Only another ValueKind.Function expression is compared, and both its owner.gvf() and its
		// items, checked by ArrayHelper.astg, must match.
		if (other.__nf5ca38f748a1d6eaf726b8a4() == ValueKind.Function)
		{
			RecordCollection collection = (RecordCollection)other;
			if (owner.gvf() != collection.owner.gvf())
			{
				return false;
			}
			if (ArrayHelper.astg(items, collection.items))
			{
				return true;
			}
		}
		return false;
	}

	public override FormulaExpression FindMatch(FormulaExpression other)
	{
		// Returns this on a match; otherwise it searches the non-null arguments in order and
		// returns the first match, or null.
		if (__n5feceb66ffc86f38d952786c(other))
		{
			return this;
		}
		if (items == null || items.Length <= 0)
		{
			return null;
		}
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] == null)
			{
				continue;
			}
			FormulaExpression match = items[i].__nd4735e3a265e16eee03f5971(other);
			if (match != null)
			{
				return match;
			}
		}
		return null;
	}
}
