/*
 * Resolves a reference to a defined name, either a formula-level name or an indexed name entry,
 * into the expression it stands for. It also renders that reference back to formula text. The
 * definition's tokens are parsed on demand and cached in the CellContext2 under the source object.
 * GetDependencyLevel decides whether the cached entry is the resolved value, the unresolved
 * expression, or nothing, with the key only marked pending. The optional filter and reader fields
 * change how results are produced and cached. Recursive calls avoid re-entering the filter by
 * clearing it while it writes and then restoring it.
 */
using System;
using System.Text;

internal class NameReference : ExpressionNode
{
	private object source;

	private int index;

	private OperationException reader;

	private CellValue8 filter;

	/// <summary>
	/// A non-negative index is stored as -index - 1, so index 3 becomes -4. A negative argument
	/// leaves the field at 0. Either way IsIndexed() is false and GetTokens reads the Formula3.
	/// </summary>
	public NameReference(Formula3 formula, int index)
	{
		source = formula;
		if (index > -1)
		{
			this.index = -index - 1;
		}
	}

	/// <summary>
	/// The index is stored as index + 1, so 0 becomes 1 and every value from 0 upward makes
	/// IsIndexed() true. Later lookups use meg(index - 1) to get back the original position.
	/// </summary>
	public NameReference(DefinedName name, int index)
	{
		this.index = index + 1;
		source = name;
	}

	public bool IsIndexed()
	{
		return index > 0;
	}

	public override ValueKind Root()
	{
		return ValueKind.Name;
	}

	public override object Scope()
	{
		return source;
	}

	/// <summary>
	/// Indexed names always give the default descriptor. Otherwise the descriptor comes from the
	/// cached or freshly parsed definition.
	/// </summary>
	public override ElementDescriptor Evaluate(CellContext2 context)
	{
		if (IsIndexed())
		{
			return ElementDescriptor.Default;
		}
		Expression definition = LookupDefinition(context);
		if (definition != null)
		{
			return definition.__n5feceb66ffc86f38d952786c(context);
		}
		return ElementDescriptor.Default;
	}

	/// <summary>
	/// Returns one byte code for any nonzero index and another when the index field stayed 0.
	/// </summary>
	public override byte __nef2d127de37b942baad06145()
	{
		if (index != 0)
		{
			return 57;
		}
		return 35;
	}

	public override OperationException Reader()
	{
		return reader;
	}

	public override void __n5feceb66ffc86f38d952786c(OperationException value)
	{
		reader = value;
	}

	public override CellValue8 Filter()
	{
		return filter;
	}

	public override bool __n5feceb66ffc86f38d952786c(CellValue8 value)
	{
		filter = value;
		return true;
	}

	/// <summary>
	/// When the reader's check passes for this context, its stored result is returned. Otherwise
	/// the result is computed and then handed to the reader.
	/// </summary>
	public virtual Expression __n4e07408562bedb8b60ce05c1(CellContext2 context)
	{
		if (reader != null && reader.qyz(context))
		{
			return reader.qyz();
		}
		Expression result;
		if (filter == null)
		{
			result = ResolveTarget(ResolveOperand(context), context);
			// The result is resolved again recursively, except when it is this same node, where
			// recursion would never end.
			if (result != null && !object.ReferenceEquals(result, this))
			{
				result = result.__n4e07408562bedb8b60ce05c1(context);
			}
		}
		else
		{
			if (filter.TryWrite(context))
			{
				// The filter is cleared so the nested ResolveOperand and ResolveTarget take the
				// unfiltered path. It is then restored before the filter builds the record.
				CellValue8 current = filter;
				filter = null;
				current.WriteRecord(ResolveTarget(ResolveOperand(context), context), context, true);
				filter = current;
			}
			result = filter.CreateRecord(context);
		}
		if (reader != null)
		{
			reader.qyz(context, result);
		}
		return result;
	}

	/// <summary>
	/// Results are cached in the context keyed by source. A cached FormulaErrorValue.Div0 marks a
	/// definition that resolved to null. Because FindRecordByKey returning null means "not cached",
	/// that marker is turned back into null at the end.
	/// </summary>
	public override Expression ResolveOperand(CellContext2 context)
	{
		if (filter != null && !filter.CanRead(context))
		{
			return filter.CreateRecord(context);
		}
		Expression result = context.FindRecordByKey(source);
		if (result == null)
		{
			result = ParseDefinition(context, true);
			if (result == null)
			{
				result = FormulaErrorValue.Ref;
				context.StoreRecordByKey(source, result);
			}
			else if (!context.HasPendingKey(source))
			{
				result = AdjustReference(result, context);
				// At level 0 the definition is evaluated now and its value cached. At level 1 the
				// unevaluated expression is cached. At level 2 nothing is cached, only a pending
				// mark, so later calls parse again.
				switch (GetDependencyLevel(context, result, ElementDescriptor.Default))
				{
				case 0:
					result = AdjustReference(ResolveTarget(result, context), context);
					if (result != null)
					{
						context.StoreRecordByKey(source, result);
					}
					else
					{
						context.StoreRecordByKey(source, FormulaErrorValue.Div0);
					}
					break;
				case 1:
					context.StoreRecordByKey(source, result);
					break;
				case 2:
					context.AddPendingKey(source);
					break;
				}
			}
		}
		else if (object.ReferenceEquals(result, FormulaErrorValue.Div0))
		{
			result = null;
		}
		// While a readable filter is attached, the result is evaluated and offered to the filter.
		// If the result does not accept it, the filter records it itself, with the filter cleared
		// to avoid re-entry.
		if (filter == null || !filter.CanRead(context))
		{
			return result;
		}
		if (result != null)
		{
			result = ResolveTarget(result, context);
		}
		if (result != null && result.__n5feceb66ffc86f38d952786c(filter))
		{
			return result;
		}
		CellValue8 current = filter;
		filter = null;
		current.WriteRecord(result, context, true);
		filter = current;
		return result;
	}

	/// <summary>
	/// With a filter, evaluation happens in a child context through the filter. Without one, binary
	/// and function expressions get a child context before evaluation, and the output goes through
	/// AdjustReference.
	/// </summary>
	private Expression ResolveTarget(Expression expression, CellContext2 context)
	{
		if (filter != null)
		{
			context = CreateChildContext(context);
			CellValue8 current = filter;
			filter = null;
			current.WriteRecord(expression, context, false);
			filter = current;
			return current.CreateRecord(context);
		}
		if (expression == null)
		{
			return null;
		}
		ValueKind kind = expression.__n98010bd9270f9b100b6214a2();
		if (kind == ValueKind.Binary || kind == ValueKind.Function)
		{
			context = CreateChildContext(context);
		}
		expression = expression.__nd4735e3a265e16eee03f5971(context);
		return AdjustReference(expression, context);
	}

	/// <summary>
	/// Only applies to non-indexed names whose formula's aaey() is positive. It touches only
	/// reference expressions whose address has kcs and kct both 65534 and whose reference kind is
	/// Self. For example, aaey() = 3 rebinds the copied range to sheet 2 on both ends.
	/// </summary>
	private Expression AdjustReference(Expression expression, CellContext2 context)
	{
		if (expression == null || expression.__n98010bd9270f9b100b6214a2() != ValueKind.Reference || IsIndexed() || ((Formula3)source).aaey() <= 0)
		{
			return expression;
		}
		CellRange12 range = ((ReferenceResolver2)expression).Context();
		CellAddress address = range.Key();
		if (address == null || address.kcs != 65534 || address.kct != 65534 || context.GetBook().tdq().ajxz((int)address.kcr).aoiw() != ReferenceKind3.Self)
		{
			return expression;
		}
		// The range is copied so the expression passed in keeps its original range.
		range = new CellRange12(range);
		int sheetIndex = ((Formula3)source).aaey() - 1;
		range.Key(context.GetOrCreateRange(context.GetSheetIndex(), sheetIndex, sheetIndex));
		return new ReferenceResolver2(range);
	}

	/// <summary>
	/// The child copies the parent context and carries the attached filter. It is tagged with this
	/// name's source and the Name kind.
	/// </summary>
	private CellContext2 CreateChildContext(CellContext2 context)
	{
		CellContext2 child = new CellContext2(context);
		if (filter != null)
		{
			filter.Attach(child);
		}
		child.Level = 2;
		child.Flags = 2;
		child.Tag = source;
		child.Kind = Key.Name;
		return child;
	}

	private Expression LookupDefinition(CellContext2 context)
	{
		Expression cached = context.FindRecordByKey(source);
		if (cached != null)
		{
			return cached;
		}
		return new ExpressionParser(context).tqa(GetTokens(), 0, -1, false);
	}

	/// <summary>
	/// Binding runs in a child context. A missing target gives a wrapper around null instead of a
	/// null result.
	/// </summary>
	public override BindResult __n5feceb66ffc86f38d952786c(CellContext2 context, ElementDescriptor descriptor)
	{
		context = CreateChildContext(context);
		Expression target = AdjustReference(ResolveOperand(context), context);
		if (target == null)
		{
			return new ExpressionWrapper((Expression)null);
		}
		return target.__n5feceb66ffc86f38d952786c(context, descriptor);
	}

	public override Expression __n5feceb66ffc86f38d952786c(int row, int column, CellContext2 context)
	{
		Expression target = ResolveOperand(context);
		if (target == null)
		{
			return null;
		}
		return target.__n5feceb66ffc86f38d952786c(row, column, context);
	}

	/// <summary>
	/// Indexed names are decoded straight from the token bytes after a header whose length depends
	/// on the format. With the 2007 format, offset is 2, so the token byte is tokens[2] and a
	/// single cell's row is read from tokens[7] and tokens[8].
	/// </summary>
	private Expression ParseDefinition(CellContext2 context, bool flag)
	{
		byte[] tokens = GetTokens();
		if (tokens == null)
		{
			return FormulaErrorValue.Ref;
		}
		if (!IsIndexed())
		{
			return new ExpressionParser(CreateChildContext(context)).tqa(GetTokens(), 0, -1, flag);
		}
		int offset = context.Is2007Format() ? 2 : 4;
		byte token = tokens[offset];
		switch (token)
		{
		case 28:
			return CellFactory.auct((int)tokens[offset + 1]);
		case 58:
		case 90:
		case 122:
		{
			CellRange12 range = new CellRange12();
			range.Key(context.GetOrCreateRange((int)context.GetBook().tcx().meg(index - 1).kcr, BitConverter.ToUInt16(tokens, offset + 1), BitConverter.ToUInt16(tokens, offset + 3)));
			range.StartRow(BitConverter.ToUInt16(tokens, offset + 5));
			// The mask keeps the low 14 bits. On a little-endian platform, byte offset + 8 is the
			// high byte of this value, so its top two bits are read separately as the Visible and
			// Active flags.
			range.StartColumn2(BitConverter.ToUInt16(tokens, offset + 7) & 16383);
			byte flags = tokens[offset + 8];
			range.Visible((flags & 128) == 0);
			range.Active((flags & 64) == 0);
			range.Collapse();
			return new ReferenceResolver2(range);
		}
		case 59:
		case 91:
		case 123:
		{
			// This group reads two rows and two columns instead of one of each. The flag bytes at
			// offset + 10 and offset + 12 are the high bytes of the two column fields. Unlike the
			// single-cell case, the range is not collapsed.
			CellRange12 range = new CellRange12();
			range.Key(context.GetOrCreateRange((int)context.GetBook().tcx().meg(index - 1).kcr, BitConverter.ToUInt16(tokens, offset + 1), BitConverter.ToUInt16(tokens, offset + 3)));
			range.StartRow(BitConverter.ToUInt16(tokens, offset + 5));
			range.EndRow(BitConverter.ToUInt16(tokens, offset + 7));
			range.StartColumn2(BitConverter.ToUInt16(tokens, offset + 9) & 16383);
			range.EndColumn(BitConverter.ToUInt16(tokens, offset + 11) & 16383);
			byte flags = tokens[offset + 10];
			range.Visible((flags & 128) == 0);
			range.Active((flags & 64) == 0);
			flags = tokens[offset + 12];
			range.Editable((flags & 128) == 0);
			range.Expandable((flags & 64) == 0);
			return new ReferenceResolver2(range);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			return new FormulaErrorValue(ErrorValue.Ref, context.GetBook().tcx().meg(BitConverter.ToUInt16(tokens, offset + 1)));
		default:
			return FormulaErrorValue.Ref;
		}
	}

	private byte[] GetTokens()
	{
		if (index <= 0)
		{
			return ((Formula3)source).aaeb();
		}
		return ((DefinedName)source).axud();
	}

	/// <summary>
	/// Looks up this name's own definition and scores it. A missing definition counts as level 0.
	/// </summary>
	private int GetDependencyLevel(CellContext2 context, ElementDescriptor descriptor)
	{
		Expression definition = LookupDefinition(context);
		if (definition == null)
		{
			return 0;
		}
		return GetDependencyLevel(context, definition, descriptor);
	}

	/// <summary>
	/// Returns the highest level in the expression tree and stops early once any part reaches 2.
	/// The order is 0 below 1 below 2, and ResolveOperand turns these into value caching,
	/// expression caching or deferral.
	/// </summary>
	private int GetDependencyLevel(CellContext2 context, Expression expression, ElementDescriptor descriptor)
	{
		switch (expression.__n98010bd9270f9b100b6214a2())
		{
		case ValueKind.Binary:
		{
			PatternNode node = (PatternNode)expression;
			int level = 0;
			Expression operand = node.GetFirst();
			if (operand != null)
			{
				level = Math.Max(GetDependencyLevel(context, operand, descriptor), level);
				if (level == 2)
				{
					return level;
				}
			}
			operand = node.GetSecond();
			if (operand != null)
			{
				level = Math.Max(GetDependencyLevel(context, operand, descriptor), level);
			}
			return level;
		}
		case ValueKind.Array:
		{
			// With the Value descriptor, arrays and references score 0. Otherwise anything larger
			// than one cell scores 1.
			if (descriptor == ElementDescriptor.Value)
			{
				return 0;
			}
			Expression[][] cells = ((ArrayConstant)expression).Cells();
			if (cells.Length > 1 || cells[0].Length > 1)
			{
				return 1;
			}
			return 0;
		}
		case ValueKind.Function:
		{
			int level = 0;
			ParenthesizedList call = (ParenthesizedList)expression;
			ElementKind2 kind = call.GetSource().gxd();
			// These four function kinds give at least level 1 whatever their arguments are.
			if (kind == ElementKind2.Trend || kind == ElementKind2.Growth || kind == ElementKind2.Rand || kind == ElementKind2.RandBetween)
			{
				level = 1;
			}
			BaseConverter converter = call.GetSource().gxe();
			Expression[] items = call.GetItems();
			if (items == null)
			{
				return level;
			}
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == null)
				{
					continue;
				}
				// Each argument is scored with the descriptor the function's converter gives for
				// that position, unless the caller already asked for Value.
				ElementDescriptor itemDescriptor = descriptor == ElementDescriptor.Value ? descriptor : converter.__n6b86b273ff34fce19d6b804e(i);
				level = Math.Max(GetDependencyLevel(context, items[i], itemDescriptor), level);
				if (level == 2)
				{
					return level;
				}
			}
			return level;
		}
		case ValueKind.Name:
			return ((NameReference)expression).GetDependencyLevel(context, descriptor);
		case ValueKind.Reference:
		{
			CellRange12 range = ((ReferenceResolver2)expression).Context();
			// A range with any of its four flags cleared always scores 2, even under the Value
			// descriptor.
			if (!range.Visible() || !range.Active() || !range.Editable() || !range.Expandable())
			{
				return 2;
			}
			if (descriptor == ElementDescriptor.Value)
			{
				return 0;
			}
			if (range.RowCount() > 1 || range.ColumnCount() > 1)
			{
				return 1;
			}
			return 0;
		}
		default:
			return 0;
		}
	}

	/// <summary>
	/// Indexed names write an optional prefix by reference kind, then the name, quoted when the
	/// formatter's check says so. Formula names get a sheet prefix only when their aaey() is
	/// positive.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, CellContext2 context)
	{
		if (index > 0)
		{
			DefinedName name = (DefinedName)source;
			ReferenceKind3 kind = name.axtx().aoiw();
			if (kind == ReferenceKind3.Internal)
			{
				if (context != null)
				{
					CellAddress address = context.GetBook().tcx().meg(index - 1);
					CellAddressFormatter.kca(context, (int)address.kcr, (int)address.kcs, (int)address.kct, builder);
				}
				builder.Append('!');
			}
			else if (kind == ReferenceKind3.External)
			{
				if (context != null && context.IsPlainValueType())
				{
					builder.Append('[');
					builder.Append(context.ResolveString(context.GetBook().tcx().mef(index - 1)));
					builder.Append(']');
				}
				else
				{
					string application;
					string topic;
					name.axtx().aoix(out application, out topic);
					builder.Append(application);
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
					builder.Append(topic);
				}
				builder.Append('!');
			}
			if (context != null && CellAddressFormatter.kca(name.axuc(), context))
			{
				builder.Append('\'').Append(name.axuc()).Append('\'');
				return;
			}
			builder.Append(name.axuc());
			return;
		}
		Formula3 formula = (Formula3)source;
		if (formula.aaey() > 0)
		{
			int sheetIndex = formula.aaey() - 1;
			if (context == null)
			{
				builder.Append(formula.aaen().tco(sheetIndex).lns());
				builder.Append('!');
			}
			else if (index < 0 || context.Index != sheetIndex)
			{
				builder.Append(context.ResolveString(context.GetBook().tco(sheetIndex).lns()));
				builder.Append('!');
			}
		}
		builder.Append(formula.aaeo());
	}

	/// <summary>
	/// Two name references are equal only when they share the same source object. The other
	/// expression is cast only after its kind is checked as Name.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(Expression other)
	{
		if (other.__n98010bd9270f9b100b6214a2() != ValueKind.Name)
		{
			return false;
		}
		NameReference reference = (NameReference)other;
		return source == reference.source;
	}
}
