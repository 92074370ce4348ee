/*
 * Wraps a Workbook2 or DefinedName source as a formula token and turns the formula data it exposes
 * into an expression or value. The sign of index records which constructor was used, and that
 * choice drives parsing, sheet rebinding and text output. ResolveToken parses the data, classifies
 * the result with GetDimension and caches it in the EvalContext under source. GetValue and
 * ResolveExpression evaluate that result in a read-only child context from CreateContext. When a
 * Worksheet is attached, its value is used and refreshed, with the worksheet field cleared around
 * each SetValue call.
 */
using System;
using System.Text;

internal class ExternalReferenceToken : FormulaToken2
{
	public ExternalReferenceToken(Workbook2 workbook, int sheetIndex)
	{
		source = workbook;
		// A sheet index maps to a negative index: 0 becomes -1, 3 becomes -4. Otherwise index is
		// left unchanged, and IsSheetQualified stays false either way.
		if (sheetIndex > -1)
		{
			index = -sheetIndex - 1;
		}
	}

	public ExternalReferenceToken(DefinedName name, int externSheetIndex)
	{
		// Shifting by one keeps index positive for any externSheetIndex of 0 or more, so later
		// reads use GetEntry(index - 1) to get the original entry back.
		index = externSheetIndex + 1;
		source = name;
	}

	public bool IsSheetQualified() { return index > 0; }

	public override TokenKind Kind() { return TokenKind.ExternalReference; }

	public override object GetSource() { return source; }

	public override ReferenceKind Evaluate(EvalContext context)
	{
		// Sheet-qualified tokens report Value without parsing; the rest take the kind of their
		// cached or freshly parsed expression.
		if (IsSheetQualified())
		{
			return ReferenceKind.Value;
		}
		Expression expression = GetCachedOrParse(context);
		if (expression != null)
		{
			return expression.Evaluate(context);
		}
		return ReferenceKind.Value;
	}

	public override byte GetSheetIndex()
	{
		return (this.index == 0) ? (byte)35 : (byte)57;
	}

	public override ValueToken ReadValueNode()
	{
		return valueToken;
	}

	public override void SetValueNode(ValueToken value)
	{
		valueToken = value;
	}

	public override Worksheet ReadEvaluator()
	{
		return worksheet;
	}

	public override bool TrySetFormula(Worksheet sheet)
	{
		worksheet = sheet;
		return true;
	}

	public virtual Expression GetValue(EvalContext context)
	{
		Expression result = null;
		// A stored value that is valid for this context short-circuits all work; whatever is
		// computed below is written back into valueToken before returning.
		if (valueToken != null && valueToken.HasValue(context))
		{
			return valueToken.GetValue();
		}
		if (worksheet != null)
		{
			if (worksheet.IsDirty(context))
			{
				Worksheet current = worksheet;
				// worksheet is cleared before the arguments are evaluated, so ResolveToken and
				// ResolveExpression take their non-worksheet paths instead of reading the stale
				// worksheet value back.
				worksheet = null;
				current.SetValue(ResolveExpression(ResolveToken(context), context), context, true);
				worksheet = current;
			}
			result = worksheet.GetValue(context);
		}
		else
		{
			result = ResolveExpression(ResolveToken(context), context);
			// A result that is this token itself is not calculated again, which avoids recursing
			// into the same token.
			if (result != null && result != this)
			{
				result = result.Calculate(context);
			}
		}
		if (valueToken != null)
		{
			valueToken.SetValue(context, result);
		}
		return result;
	}

	public override Expression ResolveToken(EvalContext context)
	{
		Expression result = null;
		// An attached worksheet that is not yet calculated supplies the value directly, and the
		// cache is skipped.
		if (worksheet != null && !worksheet.IsCalculated(context))
		{
			return worksheet.GetValue(context);
		}
		result = context.GetCachedResult(source);
		if (result != null)
		{
			// The Circular sentinel marks a source whose earlier resolution gave null; it is
			// turned back into null here rather than being returned.
			if (result == EmptyValue.Circular)
			{
				result = null;
			}
		}
		else
		{
			result = ParseValue(context, true);
			if (result == null)
			{
				result = EmptyValue.Blank;
				context.SetCachedResult(source, result);
			}
			else if (!context.IsCircular(source))
			{
				result = RebindToCurrentSheet(result, context);
				// The dimension picks the caching rule. With 0 (single value), the scalar is
				// resolved now and cached, or Circular is cached when it resolves to null. With 1
				// (multi-cell), the unresolved expression is cached. With 2 (relative reference),
				// any cached entry is removed because the result depends on the position.
				int dimension = GetDimension(context, result, ReferenceKind.Value);
				switch (dimension)
				{
				case 0:
					result = RebindToCurrentSheet(ResolveExpression(result, context), context);
					if (result != null)
					{
						context.SetCachedResult(source, result);
					}
					else
					{
						context.SetCachedResult(source, (Expression)EmptyValue.Circular);
					}
					break;
				case 1:
					context.SetCachedResult(source, result);
					break;
				case 2:
					context.RemoveCachedResult(source);
					break;
				}
			}
		}
		// Once the worksheet is calculated, the result is first offered as its formula; if that is
		// refused or the result is null, the value is stored instead.
		if (worksheet != null && worksheet.IsCalculated(context))
		{
			if (result != null)
			{
				result = ResolveExpression(result, context);
			}
			if (result == null || !result.TrySetFormula(worksheet))
			{
				Worksheet current = worksheet;
				worksheet = null;
				current.SetValue(result, context, true);
				worksheet = current;
			}
		}
		return result;
	}

	private Expression ResolveExpression(Expression expression, EvalContext context)
	{
		if (worksheet != null)
		{
			// Worksheet evaluation runs in a child context, so the read-only settings do not leak
			// into the caller's context.
			context = CreateContext(context);
			Worksheet current = worksheet;
			worksheet = null;
			current.SetValue(expression, context, false);
			worksheet = current;
			return current.GetValue(context);
		}
		if (expression == null)
		{
			return null;
		}
		switch (expression.Kind())
		{
		case TokenKind.Operator:
		case TokenKind.Function:
			// Only operators and functions get a child context; other kinds resolve in the
			// caller's context.
			context = CreateContext(context);
			break;
		}
		return RebindToCurrentSheet(expression.ResolveToken(context), context);
	}

	private Expression RebindToCurrentSheet(Expression expression, EvalContext context)
	{
		// Only unqualified Workbook2 sources with a sheet position above zero are rebound. The
		// position is 1-based, so a position of 3 targets sheet 2.
		if (expression != null && expression.Kind() == TokenKind.Reference && !IsSheetQualified() && ((Workbook2)source).GetSheetPosition() > 0)
		{
			AreaRef area = ((RangeReferenceToken)expression).Address();
			CellAddress first = area.GetFirstCell();
			if (first != null && first.FirstSheet == 65534 && first.LastSheet == 65534
				&& context.GetWorkbook().GetBooks().GetBook((int)first.BookIndex).GetBookType() == CellType.SelfReference)
			{
				// A new AreaRef and a new token are built, so SetSheet is applied to them rather
				// than to the area returned by Address().
				area = new AreaRef(area);
				int sheet = ((Workbook2)source).GetSheetPosition() - 1;
				area.SetSheet(context.GetSheetReference(context.GetCurrentBook(), sheet, sheet));
				expression = new RangeReferenceToken(area);
			}
		}
		return expression;
	}

	private EvalContext CreateContext(EvalContext parent)
	{
		EvalContext context = new EvalContext(parent);
		if (worksheet != null)
		{
			// The worksheet prepares the context first, so the assignments below override anything
			// it sets for these four properties.
			worksheet.PrepareContext(context);
		}
		context.ReferenceMode = 2;
		context.ValueMode = 2;
		context.Owner = source;
		context.Protection = ProtectionMode.ReadOnly;
		return context;
	}

	private Expression GetCachedOrParse(EvalContext context)
	{
		Expression cached = context.GetCachedResult(source);
		if (cached != null) return cached;
		return new Formula2(context).Parse(GetFormulaData(), 0, -1, false);
	}

	public override CellReader CreateNode(EvalContext context, ReferenceKind kind)
	{
		context = CreateContext(context);
		Expression expression = RebindToCurrentSheet(ResolveToken(context), context);
		return expression == null ? new ErrorResult((Expression)null) : expression.CreateNode(context, kind);
	}

	public override Expression ShiftedBy(int rowOffset, int columnOffset, EvalContext context)
	{
		Expression expression = ResolveToken(context);
		return expression == null ? null : expression.ShiftedBy(rowOffset, columnOffset, context);
	}

	private Expression ParseValue(EvalContext context, bool fullParse)
	{
		byte[] data = GetFormulaData();
		if (data == null)
		{
			return EmptyValue.Blank;
		}
		if (!IsSheetQualified())
		{
			return new Formula2(CreateContext(context)).Parse(data, 0, -1, fullParse);
		}
		// The header before the token byte is 2 or 4 bytes long, depending on HasCompactHeader.
		int offset = context.HasCompactHeader() ? 2 : 4;
		byte token = data[offset];
		switch (token)
		{
		case 28:
			return ArrayHelper.GetErrorValue(data[offset + 1]);

		case 58:
		case 90:
		case 122:
		{
			AreaRef cell = new AreaRef();
			cell.SetSheet(context.GetSheetReference((int)context.GetWorkbook().GetExternSheets().GetEntry(index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
			cell.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
			// The 0x3FFF mask drops the top two bits of the column word. Those bits are read back
			// as the flag byte, where a clear bit means absolute: 0xC005 gives column 5 with row
			// and column both relative.
			cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 0x3FFF);
			byte flags = data[offset + 8];
			cell.SetFirstRowAbsolute((flags & 0x80) == 0);
			cell.SetFirstColumnAbsolute((flags & 0x40) == 0);
			cell.SetSingleCell();
			return new RangeReferenceToken(cell);
		}

		case 59:
		case 91:
		case 123:
		{
			AreaRef area = new AreaRef();
			// The sheet range comes from the book of extern-sheet entry index - 1 plus two 16-bit
			// sheet numbers. Rows and columns follow at fixed offsets, and each column's flag byte
			// is the high byte of its word.
			area.SetSheet(context.GetSheetReference((int)context.GetWorkbook().GetExternSheets().GetEntry(index - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
			area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
			area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
			area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 0x3FFF);
			area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 0x3FFF);
			byte flags = data[offset + 10];
			area.SetFirstRowAbsolute((flags & 0x80) == 0);
			area.SetFirstColumnAbsolute((flags & 0x40) == 0);
			flags = data[offset + 12];
			area.SetLastRowAbsolute((flags & 0x80) == 0);
			area.SetLastColumnAbsolute((flags & 0x40) == 0);
			return new RangeReferenceToken(area);
		}

		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			return new EmptyValue(ErrorCode2.Reference, context.GetWorkbook().GetExternSheets().GetEntry(BitConverter.ToUInt16(data, offset + 1)));
		}
		// Any other token byte yields a blank value.
		return EmptyValue.Blank;
	}

	private byte[] GetFormulaData()
	{
		if (index > 0)
		{
			return ((DefinedName)source).GetFormulaData();
		}
		return ((Workbook2)source).GetFormulaData();
	}

	private int GetDimension(EvalContext context, ReferenceKind kind)
	{
		Expression expression = GetCachedOrParse(context);
		// Lets a nested external reference be classified through its own cached or parsed
		// expression.
		return (expression == null) ? 0 : GetDimension(context, expression, kind);
	}

	/// <summary>
	/// The result is 0 for one value, 1 for several cells and 2 for a position-dependent reference.
	/// Since 2 is the highest, loops return as soon as they reach it.
	/// </summary>
	private int GetDimension(EvalContext context, Expression expression, ReferenceKind kind)
	{
		switch (expression.Kind())
		{
		case TokenKind.Operator:
		{
			ExpressionNode2 node = (ExpressionNode2)expression;
			int result = 0;
			Expression operand = node.GetLeft();
			if (operand != null)
			{
				result = Math.Max(GetDimension(context, operand, kind), result);
				if (result == 2)
				{
					return result;
				}
			}
			operand = node.GetRight();
			if (operand != null)
			{
				result = Math.Max(GetDimension(context, operand, kind), result);
			}
			return result;
		}

		case TokenKind.Array:
		{
			// Under the Array kind, arrays and fully absolute references count as 0, because their
			// shape is expected there.
			if (kind == ReferenceKind.Array)
			{
				return 0;
			}
			Expression[][] cells = ((JaggedCellArray)expression).Cells();
			if (cells.Length > 1)
			{
				return 1;
			}
			return cells[0].Length <= 1 ? 0 : 1;
		}

		case TokenKind.Function:
		{
			int result = 0;
			ArrayConstant function = (ArrayConstant)expression;
			OpCode code = function.GetOwner().GetOpCode();
			// These opcodes count as multi-cell no matter what their arguments are.
			if (code == OpCode.Trend || code == OpCode.Growth || code == OpCode.Random || code == OpCode.ArrayFormula)
			{
				result = 1;
			}
			ArgumentList arguments = function.GetOwner().GetArguments();
			Expression[] elements = function.GetElements();
			if (elements == null)
			{
				return result;
			}
			for (int i = 0; i < elements.Length; ++i)
			{
				if (elements[i] != null)
				{
					// Each argument is checked with the reference kind its function declares for
					// that position, unless Array is already in force.
					ReferenceKind argumentKind = (kind == ReferenceKind.Array) ? kind : arguments.GetReferenceKind(i);
					result = Math.Max(GetDimension(context, elements[i], argumentKind), result);
					if (result == 2)
					{
						return result;
					}
				}
			}
			return result;
		}

		case TokenKind.ExternalReference:
			return ((ExternalReferenceToken)expression).GetDimension(context, kind);

		case TokenKind.Reference:
		{
			AreaRef area = ((RangeReferenceToken)expression).Address();
			// A single relative row or column flag makes the reference relative, e.g. $A$1:B$3
			// returns 2.
			if (!area.IsFirstRowAbsolute() || !area.IsLastRowAbsolute() || !area.IsLastColumnAbsolute() || !area.IsFirstColumnAbsolute())
			{
				return 2;
			}
			if (kind == ReferenceKind.Array)
			{
				return 0;
			}
			if (area.RowCount() > 1)
			{
				return 1;
			}
			return area.ColumnCount() <= 1 ? 0 : 1;
		}

		default:
			return 0;
		}
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		if (index > 0)
		{
			DefinedName name = (DefinedName)source;
			CellType bookType = name.GetBook().GetBookType();
			// For an internal book, the sheet prefix is written only when a context is present,
			// but '!' is always appended.
			if (bookType == CellType.Internal)
			{
				if (context != null)
				{
					CellAddress entry = context.GetWorkbook().GetExternSheets().GetEntry(index - 1);
					FormulaWriter.AppendSheetReference(context, (int)entry.BookIndex, (int)entry.FirstSheet, (int)entry.LastSheet, builder);
				}
				builder.Append('!');
			}
			else if (bookType == CellType.External)
			{
				if (context != null && context.IncludeBookName())
				{
					builder.Append('[');
					builder.Append(context.Escape(context.GetWorkbook().GetExternSheets().GetBookName(index - 1)));
					builder.Append(']');
				}
				else
				{
					string bookName;
					string sheetName;
					name.GetBook().GetNames(out bookName, out sheetName);
					builder.Append(bookName);
					builder.Append("");
					builder.Append(sheetName);
				}
				builder.Append('!');
			}
			// The name is wrapped in single quotes only when a context is available and reports
			// that quoting is needed.
			if (context != null && FormulaWriter.NeedsQuotes(name.GetName(), context))
			{
				builder.Append('\'').Append(name.GetName()).Append('\'');
			}
			else
			{
				builder.Append(name.GetName());
			}
		}
		else
		{
			Workbook2 book = (Workbook2)source;
			if (book.GetSheetPosition() > 0)
			{
				int sheet = book.GetSheetPosition() - 1;
				if (context == null)
				{
					builder.Append(book.GetParentWorkbook().GetSheet(sheet).GetName());
					builder.Append('!');
				}
				else if (index < 0 || context.CurrentSheet != sheet)
				{
					builder.Append(context.Escape(context.GetWorkbook().GetSheet(sheet).GetName()));
					builder.Append('!');
				}
			}
			builder.Append(book.GetName());
		}
	}

	public override bool IsSameAs(Expression other)
	{
		if (other.Kind() != TokenKind.ExternalReference)
		{
			return false;
		}
		ExternalReferenceToken token = (ExternalReferenceToken)other;
		// Tokens match on source identity alone; index is not compared.
		return source == token.source;
	}
}
