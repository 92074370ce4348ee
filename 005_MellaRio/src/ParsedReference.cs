/*
 * Wraps a formula object and resolves it into a grid range on demand, from one of two sources. A
 * CellFormula2 is parsed through ReferenceResolver, while a CellFormula3 record has its reference
 * token decoded directly. int_0 records the source and its index. Results are cached per formula
 * object in the evaluation context and optionally in a CacheEntry, and ClassifyExpression decides
 * whether a parsed result is cached as it is, resolved first, or handed to method_30. An attached
 * Cell is recalculated with the resolved target.
 */
using System;

partial class ParsedReference : OperandBase, IGridRange
{
	/// <summary>
	/// An index of 0 or more is stored as -index - 1, so index 3 becomes -4; a negative index
	/// leaves int_0 unset.
	/// </summary>
	public ParsedReference(CellFormula2 formula, int index)
	{
		object_0 = formula;
		if (index > -1)
		{
			int_0 = -index - 1;
		}
	}

	/// <summary>
	/// Stored as index + 1, so index 0 becomes 1 and UsesRecordSource is true for any index of 0 or
	/// more.
	/// </summary>
	public ParsedReference(CellFormula3 formula, int index)
	{
		int_0 = index + 1;
		object_0 = formula;
	}

	public bool UsesRecordSource()
	{
		return int_0 > 0;
	}

	public override CellKind3 Kind()
	{
		return CellKind3.const_8;
	}

	public override object Value()
	{
		return object_0;
	}

	public override WrapMode4 EvaluateValue(EvaluationContext context)
	{
		if (UsesRecordSource())
		{
			return WrapMode4.Code0;
		}
		IGridRange expression = GetParsedExpression(context);
		if (expression == null)
		{
			return WrapMode4.Code0;
		}
		return expression.GetDataType(context);
	}

	public override byte Code()
	{
		if (int_0 == 0)
		{
			return 35;
		}
		return 57;
	}

	public override CacheEntry Link()
	{
		return class1935_0;
	}

	public override void __n8ab0a1e00fbd78daab72addc(CacheEntry entry)
	{
		class1935_0 = entry;
	}

	public override Cell Chain()
	{
		return class1530_0;
	}

	public override bool __n6ffece8596bd859e1fb24876(Cell cell)
	{
		class1530_0 = cell;
		return true;
	}

	/// <summary>
	/// A ready CacheEntry payload wins. Otherwise an attached Cell supplies the value, and without
	/// one the target is resolved and moved down with GetBelow unless it resolved to this node
	/// itself. The result is then stored in the CacheEntry.
	/// </summary>
	public virtual IGridRange ResolveLinked(EvaluationContext context)
	{
		if (class1935_0 != null && class1935_0.CheckInitialized(context))
		{
			return class1935_0.GetPayload();
		}
		IGridRange result;
		if (class1530_0 != null)
		{
			if (class1530_0.CheckCalculated(context))
			{
				Cell cell = class1530_0;
				// Clearing the field before the arguments are evaluated makes ResolveTarget take
				// its direct path instead of going through this same cell; the field is restored
				// afterwards.
				class1530_0 = null;
				cell.CalculateFormulaValue(ResolveTarget(ResolveSelf(context), context), context, true);
				class1530_0 = cell;
			}
			result = class1530_0.EvaluateFormulaStatic(context);
		}
		else
		{
			result = ResolveTarget(ResolveSelf(context), context);
			if (result != null && result != this)
			{
				result = result.GetBelow(context);
			}
		}
		if (class1935_0 != null)
		{
			class1935_0.Initialize(context, result);
		}
		return result;
	}

	public override IGridRange ResolveCached(EvaluationContext context)
	{
		if (class1530_0 != null && !class1530_0.IsCalculated(context))
		{
			return class1530_0.EvaluateFormulaStatic(context);
		}
		IGridRange result = context.method_31(object_0);
		if (result != null)
		{
			// class1931_7 is the marker stored when resolution gave null, so finding it means null
			// rather than a reason to parse again.
			if (result == ErrorNode.class1931_7)
			{
				result = null;
			}
		}
		else
		{
			result = ParseReference(context, true);
			if (result == null)
			{
				result = ErrorNode.class1931_2;
				context.method_32(object_0, result);
			}
			else if (!context.method_29(object_0))
			{
				result = ApplyDefaultSheet(result, context);
				// Classification 1 caches the parsed expression itself, 2 hands the formula to
				// method_30, and 0 resolves the target now and caches that value, or the null
				// marker.
				switch (ClassifyExpression(context, result, WrapMode4.Code0))
				{
				case 1:
					context.method_32(object_0, result);
					break;
				case 2:
					context.method_30(object_0);
					break;
				case 0:
					result = ApplyDefaultSheet(ResolveTarget(result, context), context);
					if (result == null)
					{
						context.method_32(object_0, ErrorNode.class1931_7);
					}
					else
					{
						context.method_32(object_0, result);
					}
					break;
				}
			}
		}
		// For a calculated Cell, the value is resolved and the cell is recalculated with it,
		// unless the value is non-null and IsFormula already matches the cell.
		if (class1530_0 != null && class1530_0.IsCalculated(context))
		{
			if (result != null)
			{
				result = ResolveTarget(result, context);
			}
			if (result == null || !result.IsFormula(class1530_0))
			{
				Cell cell = class1530_0;
				class1530_0 = null;
				cell.CalculateFormulaValue(result, context, true);
				class1530_0 = cell;
			}
		}
		return result;
	}

	private IGridRange ResolveTarget(IGridRange target, EvaluationContext context)
	{
		if (class1530_0 != null)
		{
			// With a Cell attached, the target is given to the cell under a derived context and
			// the cell's value is returned; GetAbove and the default sheet are not applied on this
			// path.
			context = CreateContext(context);
			Cell cell = class1530_0;
			class1530_0 = null;
			cell.CalculateFormulaValue(target, context, false);
			class1530_0 = cell;
			return cell.EvaluateFormulaStatic(context);
		}
		if (target == null)
		{
			return null;
		}
		CellKind3 kind = target.GetCellStyleKind();
		// Only operator and function nodes get a derived context; other kinds resolve under the
		// caller's context.
		if (kind == CellKind3.const_5 || kind == CellKind3.const_7)
		{
			context = CreateContext(context);
		}
		target = target.GetAbove(context);
		return ApplyDefaultSheet(target, context);
	}

	private IGridRange ApplyDefaultSheet(IGridRange target, EvaluationContext context)
	{
		// Applies only to an AreaReference from a CellFormula2 whose method_45 is positive. The
		// sheet is replaced only when both ushort_1 and ushort_2 equal 65534 and the workbook
		// entry for ushort_0 has kind CellKind2.const_5.
		if (target != null && target.GetCellStyleKind() == CellKind3.const_9 && !UsesRecordSource() && ((CellFormula2)object_0).method_45() > 0)
		{
			CellArea area = ((AreaReference)target).method_0();
			SheetReference sheet = area.method_1();
			if (sheet != null && sheet.ushort_1 == 65534 && sheet.ushort_2 == 65534 && context.method_3().method_88().method_0(sheet.ushort_0)
				.method_0() == CellKind2.const_5)
			{
				area = new CellArea(area);
				// method_45 minus one is used as both ends of the sheet range, so a value of 3
				// gives index 2.
				int index = ((CellFormula2)object_0).method_45() - 1;
				area.method_2(context.method_43(context.method_6(), index, index));
				target = new AreaReference(area);
			}
		}
		return target;
	}

	private EvaluationContext CreateContext(EvaluationContext context)
	{
		EvaluationContext copy = new EvaluationContext(context);
		if (class1530_0 != null)
		{
			// The Cell prepares the new context first, so the values set below override whatever
			// it set in these fields.
			class1530_0.PrepareEvaluation(copy);
		}
		copy.int_1 = 2;
		copy.short_1 = 2;
		copy.object_0 = object_0;
		copy.enum595_0 = EvalMode.const_1;
		return copy;
	}

	private IGridRange GetParsedExpression(EvaluationContext context)
	{
		IGridRange cached = context.method_31(object_0);
		if (cached != null)
		{
			return cached;
		}
		// Unlike ParseReference, this parses under the caller's context with flag false and does
		// not store the result.
		return new ReferenceResolver(context).method_1(GetFormulaData(), 0, -1, false);
	}

	public override IRangeSet Bind(EvaluationContext context, WrapMode4 mode)
	{
		context = CreateContext(context);
		IGridRange resolved = ApplyDefaultSheet(ResolveSelf(context), context);
		if (resolved == null)
		{
			return new ResultWrapper(null);
		}
		return resolved.CreateIterator(context, mode);
	}

	public override IGridRange ResolveAt(int row, int column, EvaluationContext context)
	{
		IGridRange resolved = ResolveSelf(context);
		if (resolved == null)
		{
			return null;
		}
		return resolved.GetSubRange(row, column, context);
	}

	private IGridRange ParseReference(EvaluationContext context, bool flag)
	{
		byte[] data = GetFormulaData();
		if (data == null)
		{
			return ErrorNode.class1931_2;
		}
		if (UsesRecordSource())
		{
			// The token and its fields are read from this offset: 2 when method_4 is true,
			// otherwise 4.
			int offset = (context.method_4() ? 2 : 4);
			byte token = data[offset];
			switch (token)
			{
			case 58:
			case 90:
			case 122:
			{
				CellArea area = new CellArea();
				// The sheet reference is taken at int_0 - 1, so an int_0 of 1 reads entry 0, and
				// it is combined with the words at offset+1 and offset+3.
				area.method_2(context.method_43(context.method_3().method_45().method_2(int_0 - 1)
					.ushort_0, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
				area.method_4(BitConverter.ToUInt16(data, offset + 5));
				// The word at offset+7 overlaps the flag byte at offset+8, so the mask keeps only
				// its low 14 bits; a word of 0xC005 gives 5, and both flag tests then see set bits
				// and pass false.
				area.method_8((ushort)((uint)BitConverter.ToUInt16(data, offset + 7) & 0x3FFFu));
				byte flags = data[offset + 8];
				area.method_6((flags & 0x80) == 0);
				area.method_10((flags & 0x40) == 0);
				area.method_25();
				return new AreaReference(area);
			}
			case 59:
			case 91:
			case 123:
			{
				CellArea area = new CellArea();
				area.method_2(context.method_43(context.method_3().method_45().method_2(int_0 - 1)
					.ushort_0, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
				area.method_4(BitConverter.ToUInt16(data, offset + 5));
				// The two-corner form uses words at +5, +7, +9 and +11; the flag bytes at +10 and
				// +12 are the high bytes of the last two words, hence the masks.
				area.method_12(BitConverter.ToUInt16(data, offset + 7));
				area.method_8((ushort)((uint)BitConverter.ToUInt16(data, offset + 9) & 0x3FFFu));
				area.method_16((ushort)((uint)BitConverter.ToUInt16(data, offset + 11) & 0x3FFFu));
				byte flags = data[offset + 10];
				area.method_6((flags & 0x80) == 0);
				area.method_10((flags & 0x40) == 0);
				flags = data[offset + 12];
				area.method_14((flags & 0x80) == 0);
				area.method_18((flags & 0x40) == 0);
				return new AreaReference(area);
			}
			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				// These tokens give a FormulaError.const_6 error carrying the sheet reference
				// whose index is the word at offset+1.
				return new ErrorNode(FormulaError.const_6, context.method_3().method_45().method_2(BitConverter.ToUInt16(data, offset + 1)));
			case 28:
				return FormulaHelpers.ErrorFromCode(data[offset + 1]);
			default:
				return ErrorNode.class1931_2;
			}
		}
		return new ReferenceResolver(CreateContext(context)).method_1(GetFormulaData(), 0, -1, flag);
	}

	private byte[] GetFormulaData()
	{
		if (int_0 > 0)
		{
			return ((CellFormula3)object_0).method_10();
		}
		return ((CellFormula2)object_0).method_2();
	}

	private int ClassifyReference(EvaluationContext context, WrapMode4 mode)
	{
		IGridRange expression = GetParsedExpression(context);
		if (expression == null)
		{
			return 0;
		}
		return ClassifyExpression(context, expression, mode);
	}

	private int ClassifyExpression(EvaluationContext context, IGridRange node, WrapMode4 mode)
	{
		// Returns 0, 1 or 2 as the highest level found in the tree, and stops early once any part
		// gives 2; mode is Code2 or the declared type of the enclosing function parameter.
		CellKind3 kind = node.GetCellStyleKind();
		switch (kind)
		{
		case CellKind3.const_5:
		{
			OperatorBase op = (OperatorBase)node;
			IGridRange operand = op.Left();
			int level = 0;
			if (operand != null)
			{
				level = Math.Max(ClassifyExpression(context, operand, mode), level);
				if (level == 2)
				{
					return level;
				}
			}
			operand = op.Right();
			if (operand != null)
			{
				level = Math.Max(ClassifyExpression(context, operand, mode), level);
			}
			return level;
		}
		case CellKind3.const_6:
			if (mode != WrapMode4.Code2)
			{
				// Expects at least one row; a 1 by 1 literal, or any literal under Code2, falls
				// through to 0.
				IGridRange[][] rows = ((ArrayLiteral)node).method_0();
				if (rows.Length > 1 || rows[0].Length > 1)
				{
					return 1;
				}
			}
			break;
		case CellKind3.const_7:
		{
			int level = 0;
			FunctionCall call = (FunctionCall)node;
			switch (call.Function().method_1())
			{
			case FunctionKind.const_50:
			case FunctionKind.const_52:
			case FunctionKind.const_63:
			case FunctionKind.const_456:
				level = 1;
				break;
			}
			IRowColumnInfo info = call.Function().method_2();
			IGridRange[] arguments = call.Arguments();
			if (arguments != null && arguments.Length != 0)
			{
				for (int i = 0; i < arguments.Length; i++)
				{
					if (arguments[i] != null)
					{
						// Code2 mode passes down to every argument; otherwise each argument is
						// classified under its parameter's declared type from imethod_2.
						level = Math.Max(ClassifyExpression(context, arguments[i], (mode == WrapMode4.Code2) ? mode : info.imethod_2(i)), level);
						if (level == 2)
						{
							return level;
						}
					}
				}
			}
			return level;
		}
		case CellKind3.const_8:
			return ((ParsedReference)node).ClassifyReference(context, mode);
		case CellKind3.const_9:
		{
			CellArea area = ((AreaReference)node).method_0();
			// An area gives 2 unless all four flags method_5, method_9, method_13 and method_17
			// are true. In that case, outside Code2, a method_21 or method_20 above 1 gives 1 (for
			// example, method_20 of 3 in Code0 mode), and anything else gives 0.
			if (area.method_5() && area.method_9() && area.method_13() && area.method_17())
			{
				if (mode != WrapMode4.Code2 && (area.method_21() > 1 || area.method_20() > 1))
				{
					return 1;
				}
				return 0;
			}
			return 2;
		}
		}
		return 0;
	}

	public override void AppendTo18(System.Text.StringBuilder builder, EvaluationContext context)
	{
		// The CellFormula3 form writes a prefix chosen by the record's kind, then the name, quoted
		// when smethod_7 says so; kinds other than const_0 and const_3 get no prefix.
		if (int_0 > 0)
		{
			CellFormula3 external = (CellFormula3)object_0;
			switch (external.method_0().method_0())
			{
			case CellKind2.const_0:
				if (context != null)
				{
					SheetReference sheet = context.method_3().method_45().method_2(int_0 - 1);
					FormulaUtils.smethod_3(context, sheet.ushort_0, sheet.ushort_1, sheet.ushort_2, builder);
				}
				builder.Append('!');
				break;
			case CellKind2.const_3:
				if (context != null && context.method_15())
				{
					builder.Append('[');
					builder.Append(context.method_16(context.method_3().method_45().method_15(int_0 - 1)));
					builder.Append(']');
				}
				else
				{
					external.method_0().method_24(out var prefix, out var suffix);
					builder.Append(prefix);
					builder.Append("|");
					builder.Append(suffix);
				}
				builder.Append('!');
				break;
			}
			string text = external.method_8();
			if (context != null && FormulaUtils.smethod_7(text, context))
			{
				builder.Append('\'').Append(text).Append('\'');
			}
			else
			{
				builder.Append(text);
			}
		}
		else
		{
			CellFormula2 formula = (CellFormula2)object_0;
			if (formula.method_45() > 0)
			{
				int index = formula.method_45() - 1;
				if (context != null)
				{
					// The sheet prefix is skipped only when int_0 is 0 and context.int_2 already
					// equals the index; for example, method_45 of 2 with int_2 of 1 prints no
					// prefix. Without a context the prefix is always written.
					if (int_0 < 0 || context.int_2 != index)
					{
						builder.Append(context.method_17(context.method_3().method_35(index).method_19()));
						builder.Append('!');
					}
				}
				else
				{
					builder.Append(formula.method_16().method_35(index).method_19());
					builder.Append('!');
				}
			}
			builder.Append(formula.method_19());
		}
	}

	public override bool __na44bdbc4f5485adaa42db404(IGridRange other)
	{
		if (other.GetCellStyleKind() != CellKind3.const_8)
		{
			return false;
		}
		ParsedReference reference = (ParsedReference)other;
		// Two references are equal only when they wrap the same formula object.
		return object_0 == reference.object_0;
	}
}
