internal partial class ParenthesizedList : ScopedExpression
{
	/// <summary>
	/// Keeps the function whose data supplies the name, kind, descriptor and argument limits that
	/// the other members read.
	/// </summary>
	public ParenthesizedList(FunctionCache function)
	{
		source = function;
	}

	public FunctionCache GetSource()
	{
		return source;
	}

	public override ValueKind __n5feceb66ffc86f38d952786c()
	{
		return ValueKind.POWER_RECORD;
	}

	public override object Root()
	{
		return source;
	}

	/// <summary>
	/// Starts from the function's own descriptor and returns VOLATILE only when that descriptor is
	/// not already VOLATILE, at least one argument is stored, and some argument turns out volatile.
	/// </summary>
	public override ElementDescriptor Evaluate(CellContext2 context)
	{
		BaseConverter data = source.Data();
		ElementDescriptor descriptor = ((ValueExpression)data).__n5feceb66ffc86f38d952786c();
		if (descriptor == ElementDescriptor.VOLATILE)
		{
			return descriptor;
		}
		if (items == null)
		{
			return descriptor;
		}
		if (items.Length <= 0)
		{
			return descriptor;
		}
		if (!HasVolatileArgument(context))
		{
			return descriptor;
		}
		return ElementDescriptor.VOLATILE;
	}

	/// <summary>
	/// Walks the items in order, skipping null items and positions whose parameter the function
	/// data already marks VOLATILE. It returns true at the first remaining item whose own
	/// descriptor in this context is VOLATILE.
	/// </summary>
	private bool HasVolatileArgument(CellContext2 context)
	{
		BaseConverter data = source.Data();
		for (int i = 0; i < items.Length; i++)
		{
			Expression item = items[i];
			if (item == null)
			{
				continue;
			}
			if (data.__n6b86b273ff34fce19d6b804e(i) == ElementDescriptor.VOLATILE)
			{
				continue;
			}
			if (item.__n5feceb66ffc86f38d952786c(context) == ElementDescriptor.VOLATILE)
			{
				return true;
			}
		}
		return false;
	}

	public override byte GetCategory()
	{
		// Gives category 33 when the function data check passes and 34 otherwise.
		if (!source.Data().__n5f9c4ab08cac7457e9111a30())
		{
			return 34;
		}
		return 33;
	}

	public int ItemCount()
	{
		if (items != null)
		{
			return items.Length;
		}
		return 0;
	}

	public Expression[] GetItems()
	{
		return items;
	}

	/// <summary>
	/// A null or empty array stores null, so ItemCount gives 0 and formatting writes empty
	/// parentheses.
	/// </summary>
	public void SetItems(Expression[] arguments)
	{
		if (arguments == null)
		{
			items = arguments;
			return;
		}
		if (arguments.Length < 1)
		{
			arguments = null;
			items = arguments;
			return;
		}
		// The array is stored before the count is checked against the function's upper and lower
		// limits. A count outside those limits therefore stays in items when the RecordException
		// is thrown.
		items = arguments;
		BaseConverter data = source.Data();
		if (arguments.Length > data.__nc2356069e9d1e79ca9243781())
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + source.Name());
		}
		if (arguments.Length < data.__nb7a56873cd771f2c446d369b())
		{
			throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + source.Name());
		}
	}

	/// <summary>
	/// Formats the call as name(a,b), using ';' between arguments when the context is in R1C1 mode.
	/// A null item leaves an empty slot, so items {a, null} give "name(a,)".
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(global::System.Text.StringBuilder builder, CellContext2 context)
	{
		builder.Append(source.Name());
		builder.Append('(');
		if (items != null && items.Length > 0)
		{
			char c = ',';
			if (context != null && context.GetVersion() == ConnectionMode.R1C1)
			{
				c = ';';
			}
			Expression[] array = items;
			foreach (Expression item in array)
			{
				if (item != null)
				{
					item.AppendTo(builder, context);
				}
				builder.Append(c);
			}
			// Each item is followed by a separator, so the last separator is removed here. The
			// loop ran at least once because the array is non-empty.
			builder.Length--;
		}
		builder.Append(')');
	}

	protected override Expression __n5feceb66ffc86f38d952786c(CellContext2 context)
	{
		return null;
	}

	public override BindResult __n5feceb66ffc86f38d952786c(CellContext2 context, ElementDescriptor descriptor)
	{
		// EXCEL_8_FUNC calls are wrapped unchanged. Other calls go to a CellGroup only if they are
		// not user-command functions, are not VOLATILE, have arguments, and either TestCondition
		// passes or an argument is volatile. Everything else binds its resolved operand.
		ElementKind2 kind = source.Kind();
		if (kind == ElementKind2.EXCEL_8_FUNC)
		{
			return new ExpressionWrapper(this);
		}
		if (kind != ElementKind2.EXCEL_8_USERCOMMANDFUNC && ((ValueExpression)source.Data()).__n5feceb66ffc86f38d952786c() != ElementDescriptor.VOLATILE && items != null && items.Length > 0)
		{
			if (TestCondition(context, descriptor) || HasVolatileArgument(context))
			{
				return new CellGroup(this, context, descriptor);
			}
		}
		Expression resolved = ResolveOperand(context);
		if (resolved == null)
		{
			return new ExpressionWrapper(null);
		}
		return resolved.__n5feceb66ffc86f38d952786c(context, descriptor);
	}

	/// <summary>
	/// With a level, the test always passes; without one, it passes only when VOLATILE is
	/// requested.
	/// </summary>
	internal static bool TestCondition(CellContext2 context, ElementDescriptor descriptor)
	{
		if (!context.HasLevel())
		{
			return descriptor == ElementDescriptor.VOLATILE;
		}
		return true;
	}

	/// <summary>
	/// The POWER_RECORD check guards the cast. Names must match exactly, and CellFactory.auct on
	/// both item arrays then decides the result.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(Expression other)
	{
		if (other.Descriptor() != ValueKind.POWER_RECORD)
		{
			return false;
		}
		ParenthesizedList list = (ParenthesizedList)other;
		if (source.Name() != list.source.Name())
		{
			return false;
		}
		if (CellFactory.auct(items, list.items))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns this node if it matches, otherwise the first match found among the non-null items,
	/// in order, or null.
	/// </summary>
	public override Expression FindMatch(Expression target)
	{
		if (((ExpressionNode)this).__n5feceb66ffc86f38d952786c(target))
		{
			return this;
		}
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == null)
				{
					continue;
				}
				Expression match = items[i].__nd4735e3a265e16eee03f5971(target);
				if (match == null)
				{
					continue;
				}
				return match;
			}
		}
		return null;
	}
}
