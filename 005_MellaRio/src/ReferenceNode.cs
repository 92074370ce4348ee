internal partial class ReferenceNode : ReferenceBase
{
	/// <summary>
	/// Builds a name backed by a ChunkNode. A non-negative sheetIndex is stored in asfa as a
	/// negative value, so 0 becomes -1 and 2 becomes -3. A sheetIndex of -1 leaves asfa unassigned
	/// here, and BindToSheet and AppendTo later read the sheet from the chunk's ywa() instead.
	/// </summary>
	public ReferenceNode(ChunkNode chunk, int sheetIndex)
	{
		asez = chunk;
		if (sheetIndex > -1)
		{
			asfa = -sheetIndex - 1;
		}
	}

	/// <summary>
	/// Builds a name backed by a CellRange4. For a non-negative index, asfa is index + 1, so index
	/// 0 is stored as 1. That positive value marks the range form, and later code recovers the
	/// entry index as asfa - 1.
	/// </summary>
	public ReferenceNode(CellRange4 range, int index)
	{
		asfa = index + 1;
		asez = range;
	}

	/// <summary>
	/// Only the CellRange4 constructor produces a positive asfa, so zero and negative values mean
	/// asez holds a ChunkNode.
	/// </summary>
	public bool IsWorkbookScoped()
	{
		return asfa > 0;
	}

	public override TokenKind NodeType()
	{
		return TokenKind.Name;
	}

	public override object Target()
	{
		return asez;
	}

	/// <summary>
	/// Only chunk-backed names are evaluated: the definition comes from the context cache or is
	/// parsed, then asked for its style. Range-backed names and definitions that fail to parse both
	/// yield Default.
	/// </summary>
	public override BorderStyle Evaluate(ParseContext context)
	{
		if (!IsWorkbookScoped())
		{
			ArrayElement element = ParseDefinition(context);
			if (element != null)
			{
				return element.__n5feceb66ffc86f38d952786c(context);
			}
			return BorderStyle.Default;
		}
		return BorderStyle.Default;
	}

	public override byte TokenCode()
	{
		// Any nonzero asfa gives 57, which covers range-backed names and chunk names built with a
		// sheet index; only an asfa of zero gives 35.
		if (asfa != 0)
		{
			return 57;
		}
		return 35;
	}

	public override RangeOptions Cache()
	{
		return asfb;
	}

	public override void SetCache(RangeOptions cache)
	{
		asfb = cache;
	}

	public override Cell2 Pending()
	{
		return asfc;
	}

	public override bool SetPending(Cell2 pending)
	{
		asfc = pending;
		return true;
	}

	/// <summary>
	/// Order of precedence: a cached value in asfb that is valid for this context, then the pending
	/// object asfc, then a fresh Fetch and Dereference. Whatever is produced is written back to
	/// asfb when a cache exists.
	/// </summary>
	public virtual ArrayElement Resolve(ParseContext context)
	{
		ArrayElement result = null;
		if (asfb != null && asfb.qdj(context))
		{
			return asfb.qdj();
		}
		if (asfc == null)
		{
			result = Dereference(Fetch(context), context);
			// The follow-up call is skipped when Dereference handed back this very node.
			if (result != null && (object)result != (object)this)
			{
				result = result.__n4e07408562bedb8b60ce05c1(context);
			}
		}
		else
		{
			if (asfc.tdi(context))
			{
				Cell2 pending = asfc;
				// asfc is cleared before the argument is evaluated, so Fetch and Dereference take
				// their plain paths instead of recursing into the pending object. It is then
				// restored once tcz returns.
				asfc = null;
				pending.tcz(Dereference(Fetch(context), context), context, true);
				asfc = pending;
			}
			result = asfc.tdd(context);
		}
		if (asfb != null)
		{
			asfb.qdj(context, result);
		}
		return result;
	}

	public override ArrayElement Fetch(ParseContext context)
	{
		ArrayElement result;
		// A pending object not in the tcv state already holds the value, so the lookup and parse
		// below are bypassed.
		if (asfc != null && !asfc.tcv(context))
		{
			result = asfc.tdd(context);
			return result;
		}
		result = context.gov(asez);
		if (result != null)
		{
			// The ssn sentinel is what an earlier failed binding stored for asez, and it is
			// returned to callers as null.
			if ((object)result == (object)ErrorValues.ssn)
			{
				result = null;
			}
		}
		else
		{
			result = ParseReference(context, true);
			if (result == null)
			{
				// A definition that cannot be parsed is cached as brasatec, so later calls hit the
				// cache instead of parsing again.
				result = ErrorValues.brasatec;
				context.goj(asez, result);
			}
			else if (!context.gou(asez))
			{
				result = BindToSheet(result, context);
				// Measure's verdict picks the caching: 0 dereferences, binds and caches (ssn when
				// that yields null), 1 caches the bound result as is, and 2 calls gop(asez)
				// without caching.
				switch (Measure(context, result, BorderStyle.Default))
				{
				case 0:
					result = BindToSheet(Dereference(result, context), context);
					if (result != null)
					{
						context.goj(asez, result);
					}
					else
					{
						context.goj(asez, (ArrayElement)ErrorValues.ssn);
					}
					break;
				case 1:
					context.goj(asez, result);
					break;
				case 2:
					context.gop(asez);
					break;
				}
			}
		}
		// When the pending object is in the tcv state, it is refreshed with the dereferenced
		// result unless that result reports a match with it. asfc is cleared during tcz for the
		// same reentrancy reason as in Resolve.
		if (asfc != null && asfc.tcv(context))
		{
			if (result != null)
			{
				result = Dereference(result, context);
			}
			if (result == null || !result.__n5feceb66ffc86f38d952786c(asfc))
			{
				Cell2 pending = asfc;
				asfc = null;
				pending.tcz(result, context, true);
				asfc = pending;
			}
		}
		return result;
	}

	private ArrayElement Dereference(ArrayElement element, ParseContext context)
	{
		// With a pending object, evaluation is delegated to it under a derived context, and its
		// value is returned unbound.
		if (asfc != null)
		{
			context = CreateContext(context);
			Cell2 pending = asfc;
			asfc = null;
			pending.tcz(element, context, false);
			asfc = pending;
			return pending.tdd(context);
		}
		if (element == null)
		{
			return null;
		}
		switch (element.__n0b918943df0962bc7a1824c0())
		{
		// Binary and Function elements are evaluated under the named-definition context from
		// CreateContext, while other kinds keep the caller's context.
		case TokenKind.Binary:
		case TokenKind.Function:
			context = CreateContext(context);
			break;
		}
		element = element.__nd4735e3a265e16eee03f5971(context);
		return BindToSheet(element, context);
	}

	/// <summary>
	/// Rewrites only Reference elements of chunk names whose ywa() is positive, whose address has
	/// jka and jkb both equal to 65534, and whose sheet entry kind is SelfReference. Everything
	/// else is returned untouched.
	/// </summary>
	private ArrayElement BindToSheet(ArrayElement element, ParseContext context)
	{
		if (element == null)
		{
			return element;
		}
		if (element.__n0b918943df0962bc7a1824c0() != TokenKind.Reference)
		{
			return element;
		}
		if (IsWorkbookScoped())
		{
			return element;
		}
		if (((ChunkNode)asez).ywa() <= 0)
		{
			return element;
		}
		CellCursor cursor = ((SheetReferenceFormatter)element).GetCursor();
		CellAddress address = cursor.acen();
		if (address == null)
		{
			return element;
		}
		if (address.jka != 65534)
		{
			return element;
		}
		if (address.jkb != 65534)
		{
			return element;
		}
		if (context.gol().sgm().aigs((int)address.jjz).amog() != ValueKind5.SelfReference)
		{
			return element;
		}
		// The cursor is copied so the element passed in keeps its original cursor. Both sheet
		// bounds become ywa() - 1, so ywa() = 3 targets sheet index 2.
		cursor = new CellCursor(cursor);
		int sheetIndex = ((ChunkNode)asez).ywa() - 1;
		cursor.aceo(context.goj(context.goo(), sheetIndex, sheetIndex));
		element = new SheetReferenceFormatter(cursor);
		return element;
	}

	/// <summary>
	/// The copy gets the pending object's settings first, then fixed values: goc and god set to 2,
	/// gnz set to this name's target, and gnv set to Named.
	/// </summary>
	private ParseContext CreateContext(ParseContext context)
	{
		ParseContext result = new ParseContext(context);
		if (asfc != null)
		{
			asfc.tei(result);
		}
		result.goc = 2;
		result.god = 2;
		result.gnz = asez;
		result.gnv = RecordFlags.Named;
		return result;
	}

	private ArrayElement ParseDefinition(ParseContext context)
	{
		// Unlike ParseReference, this uses the caller's context unchanged and passes false as the
		// last argument to ssx.
		ArrayElement element = context.gov(asez);
		if (element != null)
		{
			return element;
		}
		return new ReferenceResolver(context).ssx(GetDefinition(), 0, -1, false);
	}

	public override Expression2 CreateMatch(ParseContext context, BorderStyle style)
	{
		context = CreateContext(context);
		ArrayElement element = BindToSheet(Fetch(context), context);
		// A null fetch result becomes an EmptyMatch rather than null.
		if (element == null)
		{
			return new EmptyMatch((ArrayElement)null);
		}
		return element.__n5feceb66ffc86f38d952786c(context, style);
	}

	public override ArrayElement GetElement(int row, int column, ParseContext context)
	{
		ArrayElement element = Fetch(context);
		if (element == null)
		{
			return null;
		}
		return element.__n5feceb66ffc86f38d952786c(row, column, context);
	}

	private ArrayElement ParseReference(ParseContext context, bool resolveNames)
	{
		byte[] definition = GetDefinition();
		if (definition == null)
		{
			return ErrorValues.brasatec;
		}
		if (!IsWorkbookScoped())
		{
			return new ReferenceResolver(CreateContext(context)).ssx(GetDefinition(), 0, -1, resolveNames);
		}
		// Range definitions hold a single token at offset 2 or 4, depending on gom(), and the
		// bytes after it are read relative to that offset.
		int offset = context.gom() ? 2 : 4;
		byte token = definition[offset];
		switch (token)
		{
		case 28:
			return ArrayComparer.asfs((int)definition[offset + 1]);
		case 58:
		case 90:
		case 122:
		{
			CellCursor cursor = new CellCursor();
			// The sheet comes from entry asfa - 1, and the 16-bit values at +1 and +3 go to goj.
			// Byte +8 is the high byte of the value at +7, so masking with 0x3FFF strips the two
			// flag bits that are then read separately. A clear 0x80 or 0x40 bit sets the flag
			// true.
			cursor.aceo(context.goj((int)context.gol().sft().lla(asfa - 1).jjz, (int)System.BitConverter.ToUInt16(definition, offset + 1), (int)System.BitConverter.ToUInt16(definition, offset + 3)));
			cursor.aceq((int)System.BitConverter.ToUInt16(definition, offset + 5));
			cursor.acen(System.BitConverter.ToUInt16(definition, offset + 7) & 0x3FFF);
			byte flags = definition[offset + 8];
			cursor.acen((flags & 0x80) == 0);
			cursor.aceu((flags & 0x40) == 0);
			cursor.aceo();
			return new SheetReferenceFormatter(cursor);
		}
		case 59:
		case 91:
		case 123:
		{
			CellCursor cursor = new CellCursor();
			cursor.aceo(context.goj((int)context.gol().sft().lla(asfa - 1).jjz, (int)System.BitConverter.ToUInt16(definition, offset + 1), (int)System.BitConverter.ToUInt16(definition, offset + 3)));
			cursor.aceq((int)System.BitConverter.ToUInt16(definition, offset + 5));
			cursor.aceo((int)System.BitConverter.ToUInt16(definition, offset + 7));
			// As in the single-cell form, bytes +10 and +12 are the high bytes of the values at +9
			// and +11, so each carries the flag bits that the 0x3FFF mask removed.
			cursor.acen(System.BitConverter.ToUInt16(definition, offset + 9) & 0x3FFF);
			cursor.aceu(System.BitConverter.ToUInt16(definition, offset + 11) & 0x3FFF);
			byte flags = definition[offset + 10];
			cursor.acen((flags & 0x80) == 0);
			cursor.aceu((flags & 0x40) == 0);
			flags = definition[offset + 12];
			cursor.acex((flags & 0x80) == 0);
			cursor.aceo((flags & 0x40) == 0);
			return new SheetReferenceFormatter(cursor);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			return new ErrorValues(ErrorCode.Reference, context.gol().sft().lla((int)System.BitConverter.ToUInt16(definition, offset + 1)));
		default:
			return ErrorValues.brasatec;
		}
	}

	private byte[] GetDefinition()
	{
		// Range-backed names read their bytes from the CellRange4 and all other names from the
		// ChunkNode.
		return (asfa > 0) ? ((CellRange4)asez).avvx() : ((ChunkNode)asez).yvd();
	}

	private int MeasureDefinition(ParseContext context, BorderStyle style)
	{
		ArrayElement element = ParseDefinition(context);
		if (element == null)
		{
			return 0;
		}
		return Measure(context, element, style);
	}

	/// <summary>
	/// Returns 0, 1 or 2, and callers treat 2 as final. Binary and Function nodes take the maximum
	/// over their children and stop as soon as a child gives 2.
	/// </summary>
	private int Measure(ParseContext context, ArrayElement element, BorderStyle style)
	{
		switch (element.__n0b918943df0962bc7a1824c0())
		{
		case TokenKind.Binary:
		{
			BinaryPattern pattern = (BinaryPattern)element;
			ArrayElement child = pattern.PrimaryChild();
			int result = 0;
			if (child != null)
			{
				result = System.Math.Max(Measure(context, child, style), result);
				if (result == 2)
				{
					return result;
				}
			}
			child = pattern.SecondaryChild();
			if (child != null)
			{
				result = System.Math.Max(Measure(context, child, style), result);
			}
			return result;
		}
		case TokenKind.ArrayConstant:
		{
			if (style == BorderStyle.Array)
			{
				return 0;
			}
			ArrayElement[][] rows = ((ArrayConstant)element).Rows();
			// Gives 1 for any constant wider or taller than one cell: 2x1 and 1x3 give 1, and 1x1
			// gives 0.
			if (rows.Length > 1)
			{
				return 1;
			}
			if (rows[0].Length <= 1)
			{
				return 0;
			}
			return 1;
		}
		case TokenKind.Function:
		{
			int result = 0;
			UnionReference union = (UnionReference)element;
			switch (union.Source().gnq())
			{
			case OperatorKind.Trend:
			case OperatorKind.Growth:
			case OperatorKind.Rand:
			case OperatorKind.ArrayFunction:
				result = 1;
				break;
			}
			Expression expression = union.Source().gnr();
			ArrayElement[] items = union.Items();
			if (items == null || items.Length <= 0)
			{
				return result;
			}
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == null)
				{
					continue;
				}
				// Each argument is measured with the style its expression gives for position i,
				// unless the whole call is already measured as Array.
				BorderStyle itemStyle = (style == BorderStyle.Array) ? style : expression.__n6b86b273ff34fce19d6b804e(i);
				result = System.Math.Max(Measure(context, items[i], itemStyle), result);
				if (result == 2)
				{
					return result;
				}
			}
			return result;
		}
		case TokenKind.Name:
			return ((ReferenceNode)element).MeasureDefinition(context, style);
		case TokenKind.Reference:
		{
			CellCursor cursor = ((SheetReferenceFormatter)element).GetCursor();
			// If any of the four cursor flags is false, the result is 2 at once, regardless of
			// style.
			if (!cursor.acer() || !cursor.acet() || !cursor.acew() || !cursor.aceu())
			{
				return 2;
			}
			if (style == BorderStyle.Array)
			{
				return 0;
			}
			if (cursor.acfa() > 1)
			{
				return 1;
			}
			if (cursor.acez() <= 1)
			{
				return 0;
			}
			return 1;
		}
		default:
			return 0;
		}
	}

	public override void AppendTo(global::System.Text.StringBuilder builder, ParseContext context)
	{
		// Range-backed names get a Sheet prefix (the sheet text only when a context exists) or an
		// External prefix in brackets when context.gov() holds. The name is quoted when jji asks
		// for it.
		if (asfa > 0)
		{
			CellRange4 range = (CellRange4)asez;
			ValueKind5 kind = range.avvr().amog();
			if (kind == ValueKind5.Sheet)
			{
				if (context != null)
				{
					CellAddress address = context.gol().sft().lla(asfa - 1);
					FormulaHelper.jji(context, (int)address.jjz, (int)address.jka, (int)address.jkb, builder);
				}
				builder.Append('!');
			}
			else if (kind == ValueKind5.External)
			{
				if (context != null && context.gov())
				{
					builder.Append('[');
					builder.Append(context.goj(context.gol().sft().lkz(asfa - 1)));
					builder.Append(']');
				}
				else
				{
					string prefix;
					string suffix;
					range.avvr().amoh(out prefix, out suffix);
					builder.Append(prefix);
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
					builder.Append(suffix);
				}
				builder.Append('!');
			}
			if (context != null && FormulaHelper.jji(range.avvw(), context))
			{
				builder.Append('\'').Append(range.avvw()).Append('\'');
				return;
			}
			builder.Append(range.avvw());
			return;
		}
		ChunkNode chunk = (ChunkNode)asez;
		// For ywa() = 2, sheet index 1 is printed whenever there is no context or asfa is
		// negative. It is left out only when asfa is zero and context.goe equals 1.
		if (chunk.ywa() > 0)
		{
			int sheetIndex = chunk.ywa() - 1;
			if (context == null)
			{
				builder.Append(chunk.yvp().sfk(sheetIndex).kuo());
				builder.Append('!');
			}
			else if (asfa < 0 || context.goe != sheetIndex)
			{
				builder.Append(context.goj(context.gol().sfk(sheetIndex).kuo()));
				builder.Append('!');
			}
		}
		builder.Append(chunk.yvq());
	}

	/// <summary>
	/// Only Name elements can match, and two names are the same when their asez targets compare
	/// equal with ==.
	/// </summary>
	public override bool IsSameReference(ArrayElement element)
	{
		if (element.__n0b918943df0962bc7a1824c0() != TokenKind.Name)
		{
			return false;
		}
		ReferenceNode other = (ReferenceNode)element;
		return asez == other.asez;
	}
}
