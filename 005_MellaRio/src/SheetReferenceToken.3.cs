using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetReferenceToken : AreaTokenBase
{
	/// <summary>
	/// Either a CellRecord2 (local definition) or a CellRecord (external), depending on which
	/// constructor built the token; the sign of sheetIndex tells later casts which one it is.
	/// </summary>
	private object sourceObject;

	/// <summary>
	/// Encodes the source kind and sheet: positive values are external indexes plus one, negative
	/// values are a local sheet as -sheet-1 (sheet 2 becomes -3), and zero is a local record built
	/// with a negative sheet.
	/// </summary>
	private int sheetIndex;

	/// <summary>
	/// When set, holds a per-context result cache that Resolve checks first and fills on return.
	/// </summary>
	private OperandToken operand;

	/// <summary>
	/// When set, results are routed through this object; several methods detach it temporarily so
	/// nested calls take their parser-free branches.
	/// </summary>
	private Cell2 parser;

	public SheetReferenceToken(CellRecord2 record, int sheet)
	{
		sourceObject = record;
		if (sheet > -1)
		{
			// Kept negative so IsExternal stays false and GetFormulaData casts the source to
			// CellRecord2.
			sheetIndex = -sheet - 1;
		}
	}

	public SheetReferenceToken(CellRecord record, int index)
	{
		// The +1 keeps index 0 positive; later lookups subtract 1 to get the external reference
		// index back.
		sheetIndex = index + 1;
		sourceObject = record;
	}

	public bool IsExternal()
	{
		return sheetIndex > 0;
	}

	public override ExpressionKind GetExpressionKind()
	{
		return ExpressionKind.Name;
	}

	public override object GetSource()
	{
		return sourceObject;
	}

	/// <summary>
	/// External names always report Default; local ones take the scope of their cached or freshly
	/// parsed expression, and Default when that is null.
	/// </summary>
	public override BindingScope GetBindingScope(ParseContext context)
	{
		Cell value = null;
		if (IsExternal())
		{
			return BindingScope.Default;
		}
		value = GetCachedOrParsed(context);
		if (value == null)
		{
			return BindingScope.Default;
		}
		return value.GetBindingScope(context);
	}

	public override byte GetValueKind()
	{
		// A zero sheetIndex selects the first value; local tokens built with a sheet and external
		// tokens both get the second.
		if (sheetIndex == 0)
		{
			return 35;
		}
		return 57;
	}

	public override OperandToken GetOperand()
	{
		return operand;
	}

	public override void SetOperand(OperandToken value)
	{
		operand = value;
	}

	public override Cell2 GetParser()
	{
		return parser;
	}

	public override bool AssignSheet(Cell2 value)
	{
		parser = value;
		return true;
	}

	public virtual Cell Resolve(ParseContext context)
	{
		Cell result = null;
		// A cached result for this context short-circuits all evaluation.
		if (operand != null && operand.HasCachedResult(context))
		{
			return operand.GetCachedResult();
		}
		if (parser == null)
		{
			// With no parser, the simplified value is evaluated, and the result is resolved again
			// unless it is null or this same token, which would recurse forever.
			result = EvaluateResult(Simplify(context), context);
			if (result != null && (object)result != this)
			{
				result = result.Resolve(context);
			}
		}
		else
		{
			if (parser.IsDirty(context))
			{
				// Detaching the parser before the argument is built makes Simplify and
				// EvaluateResult take their parser-free paths, so the parser receives a directly
				// computed value; it is reattached afterwards.
				Cell2 saved = parser;
				parser = null;
				saved.SetResult(EvaluateResult(Simplify(context), context), context, true);
				parser = saved;
			}
			result = parser.GetResult(context);
		}
		if (operand != null)
		{
			operand.SetCachedResult(context, result);
		}
		return result;
	}

	public override Cell Simplify(ParseContext context)
	{
		Cell value = null;
		// A parser that no longer needs evaluation already holds the answer, so the cache and
		// definition are skipped.
		if (parser != null && !parser.NeedsEvaluation(context))
		{
			return parser.GetResult(context);
		}
		value = context.GetCachedValue(sourceObject);
		if (value != null)
		{
			// Pending marks an entry whose eager evaluation produced null; it is reported as null
			// rather than as a value.
			if (value == ErrorToken.Pending)
			{
				value = null;
			}
		}
		else
		{
			value = ParseDefinition(context, true);
			if (value == null)
			{
				// A definition that yields nothing is cached as a reference error, so it is not
				// parsed again for this source.
				value = ErrorToken.Reference;
				context.SetCachedValue(sourceObject, value);
			}
			else if (!context.IsResolving(sourceObject))
			{
				value = AdjustSheet(value, context);
				// Shape 0 (single value) is evaluated and cached now, shape 1 (multi-cell or one
				// of the listed functions) is cached unevaluated, and shape 2 (unusable reference)
				// is removed from the cache.
				switch (GetResultShape(context, value, BindingScope.Default))
				{
				case 0:
					value = AdjustSheet(EvaluateResult(value, context), context);
					if (value != null)
					{
						context.SetCachedValue(sourceObject, value);
						return value;
					}
					context.SetCachedValue(sourceObject, (Cell)ErrorToken.Pending);
					break;
				case 1:
					context.SetCachedValue(sourceObject, value);
					break;
				case 2:
					context.RemoveCachedValue(sourceObject);
					break;
				}
			}
		}
		if (parser != null && parser.NeedsEvaluation(context))
		{
			if (value != null)
			{
				value = EvaluateResult(value, context);
			}
			// If the value cannot take the parser itself, the parser is handed the value directly,
			// detached for the same reason as in Resolve.
			if (value == null || !value.AssignSheet(parser))
			{
				Cell2 saved = parser;
				parser = null;
				saved.SetResult(value, context, true);
				parser = saved;
			}
		}
		return value;
	}

	private Cell EvaluateResult(Cell value, ParseContext context)
	{
		// With a parser, evaluation happens inside a named-range child context and the parser's
		// stored result is returned instead of the input.
		if (parser != null)
		{
			context = CreateContext(context);
			Cell2 saved = parser;
			parser = null;
			saved.SetResult(value, context, false);
			parser = saved;
			return saved.GetResult(context);
		}
		if (value == null)
		{
			return null;
		}
		ExpressionKind kind = value.GetExpressionKind();
		// Array formulas and functions get the named-range child context; other expressions
		// simplify in the caller's context.
		if (kind == ExpressionKind.ArrayFormula || kind == ExpressionKind.Function)
		{
			context = CreateContext(context);
		}
		value = value.Simplify(context);
		return AdjustSheet(value, context);
	}

	private Cell AdjustSheet(Cell value, ParseContext context)
	{
		// Only local references from a name with a positive sheet number are candidates for
		// rewriting.
		if (value == null || value.GetExpressionKind() != ExpressionKind.Reference || IsExternal())
		{
			return value;
		}
		if (((CellRecord2)sourceObject).GetSheetNumber() <= 0)
		{
			return value;
		}
		CellRange7 range = ((AreaReferenceToken)(object)value).Area();
		CellLocation location = range.GetSheet();
		// Only a range whose first and last sheet both equal this marker value, in an internal
		// supporting book, is retargeted.
		if (location == null || location.FirstSheet != 65534 || location.LastSheet != 65534)
		{
			return value;
		}
		if (context.GetWorkbook().GetSupportingBooks().GetBook((int)location.BookIndex).GetKind() != ArgKind.Internal)
		{
			return value;
		}
		// The sheet is set on a new range built from the original, and a new token is returned,
		// rather than changing the input range. Sheet number 3 becomes sheet 2 on the local book.
		range = new CellRange7(range);
		int sheet = ((CellRecord2)sourceObject).GetSheetNumber() - 1;
		range.SetSheet(context.GetSheetReference(context.GetLocalBookIndex(), sheet, sheet));
		return new AreaReferenceToken(range);
	}

	private ParseContext CreateContext(ParseContext context)
	{
		// ApplyTo runs before the four settings below, so those settings override anything the
		// parser applies.
		ParseContext result = new ParseContext(context);
		if (parser != null)
		{
			parser.ApplyTo(result);
		}
		result.ReferenceMode = 2;
		result.ValueMode = 2;
		result.Owner = sourceObject;
		result.Stream = StreamKind.NamedRange;
		return result;
	}

	private Cell GetCachedOrParsed(ParseContext context)
	{
		Cell value = context.GetCachedValue(sourceObject);
		if (value != null)
		{
			return value;
		}
		// Unlike ParseDefinition, this parses in the caller's context rather than a named-range
		// child, and it never retargets sheets.
		return new RefTokenFactory(context).Parse(GetFormulaData(), 0, -1, false);
	}

	public override ArgumentEvaluator BuildArgument(ParseContext context, BindingScope scope)
	{
		// The argument is built from the simplified, sheet-adjusted value in the named-range
		// context; a null value becomes a constant null expression.
		context = CreateContext(context);
		Cell value = AdjustSheet(Simplify(context), context);
		if (value == null)
		{
			return new ConstantExpression((Cell)null);
		}
		return value.BuildArgument(context, scope);
	}

	public override Cell EvaluateOffset(int row, int column, ParseContext context)
	{
		Cell value = Simplify(context);
		if (value == null)
		{
			return null;
		}
		return value.EvaluateOffset(row, column, context);
	}

	private Cell ParseDefinition(ParseContext context, bool strict)
	{
		byte[] data = GetFormulaData();
		if (data == null)
		{
			return ErrorToken.Reference;
		}
		if (!IsExternal())
		{
			// Local definitions are parsed as whole formulas; external ones are decoded below from
			// a single token.
			return new RefTokenFactory(CreateContext(context)).Parse(GetFormulaData(), 0, -1, strict);
		}
		// The token starts after a header whose length depends on the context.
		int i = (context.HasShortNameHeader() ? 2 : 4);
		switch (data[i])
		{
		case 28:
			return ArrayFactory.FromErrorCode(data[i + 1]);
		case 58:
		case 90:
		case 122:
		{
			CellRange7 range = new CellRange7();
			// The sheet range is read from the two words after the token byte, in the book of
			// external reference sheetIndex - 1.
			range.SetSheet(context.GetSheetReference((int)context.GetWorkbook().GetExternalReferences().GetLocation(sheetIndex - 1).BookIndex, System.BitConverter.ToUInt16(data, i + 1), System.BitConverter.ToUInt16(data, i + 3)));
			range.SetFirstRow((int)System.BitConverter.ToUInt16(data, i + 5));
			// The column word's top two bits are flags, so they are masked off; byte i+8 is the
			// high byte of that word and holds those same flags, and a clear bit means relative.
			range.SetFirstColumn(System.BitConverter.ToUInt16(data, i + 7) & 0x3FFF);
			byte flags = data[i + 8];
			range.SetFirstRowRelative((flags & 0x80 & 0xFF) == 0);
			range.SetFirstColumnRelative((flags & 0x40 & 0xFF) == 0);
			range.MakeSingleCell();
			return new AreaReferenceToken(range);
		}
		case 59:
		case 91:
		case 123:
		{
			CellRange7 area = new CellRange7();
			area.SetSheet(context.GetSheetReference((int)context.GetWorkbook().GetExternalReferences().GetLocation(sheetIndex - 1).BookIndex, System.BitConverter.ToUInt16(data, i + 1), System.BitConverter.ToUInt16(data, i + 3)));
			area.SetFirstRow((int)System.BitConverter.ToUInt16(data, i + 5));
			area.SetLastRow(System.BitConverter.ToUInt16(data, i + 7));
			// The area form has rows at i+5 and i+7 and columns at i+9 and i+11; each column
			// word's high byte supplies that end's relative flags.
			area.SetFirstColumn(System.BitConverter.ToUInt16(data, i + 9) & 0x3FFF);
			area.SetLastColumn(System.BitConverter.ToUInt16(data, i + 11) & 0x3FFF);
			byte flags = data[i + 10];
			area.SetFirstRowRelative((flags & 0x80 & 0xFF) == 0);
			area.SetFirstColumnRelative((flags & 0x40 & 0xFF) == 0);
			flags = data[i + 12];
			area.SetLastRowRelative((flags & 0x80 & 0xFF) == 0);
			area.SetLastColumnRelative((flags & 0x40 & 0xFF) == 0);
			return new AreaReferenceToken(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// These tokens become a reference error carrying the external location at the index
			// stored after the token byte.
			return new ErrorToken(ErrorKind.Reference, context.GetWorkbook().GetExternalReferences().GetLocation(System.BitConverter.ToUInt16(data, i + 1)));
		default:
			return ErrorToken.Reference;
		}
	}

	private byte[] GetFormulaData()
	{
		// Zero or negative marks a CellRecord2 source, matching the constructors' encoding.
		if (sheetIndex <= 0)
		{
			return ((CellRecord2)sourceObject).GetFormulaData();
		}
		return ((CellRecord)sourceObject).Payload();
	}

	private int GetResultShape(ParseContext context, BindingScope scope)
	{
		Cell value = GetCachedOrParsed(context);
		if (value == null)
		{
			return 0;
		}
		return GetResultShape(context, value, scope);
	}

	private int GetResultShape(ParseContext context, Cell value, BindingScope scope)
	{
		switch (value.GetExpressionKind())
		{
		case ExpressionKind.Function:
		{
			// The result is the largest shape among the function kind and its arguments, stopping
			// early at 2 because nothing ranks higher.
			int result = 0;
			FunctionExpression function = (FunctionExpression)(object)value;
			TokenKind2 kind = function.Owner().GetFunctionKind();
			if (kind == TokenKind2.Trend || kind == TokenKind2.Growth || kind == TokenKind2.Rand || kind == TokenKind2.RandBetween)
			{
				result = 1;
			}
			CellValueSource source = function.Owner().GetArgumentSource();
			Cell[] arguments = function.Arguments();
			if (arguments == null)
			{
				return result;
			}
			for (int i = 0; i < arguments.Length; i++)
			{
				if (arguments[i] == null)
				{
					continue;
				}
				// Array scope is forced onto every argument; otherwise each argument position
				// takes the scope the function declares for it.
				BindingScope argumentScope = ((scope != BindingScope.Array) ? source.GetArgumentScope(i) : scope);
				result = Math.Max(GetResultShape(context, arguments[i], argumentScope), result);
				if (result == 2)
				{
					return result;
				}
			}
			return result;
		}
		case ExpressionKind.ArrayFormula:
		{
			int result = 0;
			ArrayFormulaToken token = (ArrayFormulaToken)(object)value;
			Cell inner = token.GetFirstOperand();
			if (inner != null)
			{
				result = Math.Max(GetResultShape(context, inner, scope), result);
				if (result == 2)
				{
					return result;
				}
			}
			inner = token.GetSecondOperand();
			if (inner != null)
			{
				result = Math.Max(GetResultShape(context, inner, scope), result);
			}
			return result;
		}
		case ExpressionKind.Array:
		{
			if (scope == BindingScope.Array)
			{
				return 0;
			}
			Cell[][] cells = ((ValueGrid)(object)value).Cells();
			// More than one row, or a single row with more than one cell, counts as multi-valued;
			// a 1x1 grid is 0.
			if (cells.Length > 1)
			{
				return 1;
			}
			if (cells[0].Length <= 1)
			{
				return 0;
			}
			return 1;
		}
		case ExpressionKind.Name:
			return ((SheetReferenceToken)(object)value).GetResultShape(context, scope);
		case ExpressionKind.Reference:
		{
			CellRange7 range = ((AreaReferenceToken)(object)value).Area();
			// An invalid, unresolved, non-local or non-area reference ranks 2, ahead of the scope
			// check.
			if (!range.IsValid() || !range.IsResolved() || !range.IsLocal() || !range.IsArea())
			{
				return 2;
			}
			if (scope == BindingScope.Array)
			{
				return 0;
			}
			// For example, a 1-row by 3-column range gives ColumnCount 3, so 1; a single cell
			// gives 0.
			if (range.ColumnCount() > 1)
			{
				return 1;
			}
			if (range.RowCount() <= 1)
			{
				return 0;
			}
			return 1;
		}
		default:
			return 0;
		}
	}

	public override void AppendAddress(StringBuilder builder, ParseContext context)
	{
		if (sheetIndex <= 0)
		{
			CellRecord2 local = (CellRecord2)sourceObject;
			// A positive sheet number means the name is sheet-scoped and gets a sheet prefix.
			if (local.GetSheetNumber() > 0)
			{
				int sheet = local.GetSheetNumber() - 1;
				if (context == null)
				{
					builder.Append(local.GetWorkbook().GetSheet(sheet).GetName());
					builder.Append('!');
				}
				else if (sheetIndex < 0 || context.CurrentSheetIndex != sheet)
				{
					builder.Append(context.QuoteSheetName(context.GetWorkbook().GetSheet(sheet).GetName()));
					builder.Append('!');
				}
			}
			builder.Append(local.GetName());
			return;
		}
		CellRecord record = (CellRecord)sourceObject;
		switch (record.Owner().GetKind())
		{
		case ArgKind.External:
			if (context != null)
			{
				CellLocation location = context.GetWorkbook().GetExternalReferences().GetLocation(sheetIndex - 1);
				FormulaWriter2.AppendSheetRange(context, (int)location.BookIndex, (int)location.FirstSheet, (int)location.LastSheet, builder);
			}
			builder.Append('!');
			break;
		case ArgKind.DdeLink:
			if (context != null && context.UsesBracketedBookNames())
			{
				builder.Append('[');
				builder.Append(context.QuoteSheetName(context.GetWorkbook().GetExternalReferences().GetBookName(sheetIndex - 1)));
				builder.Append(']');
			}
			else
			{
				string application;
				string topic;
				record.Owner().GetLinkParts(out application, out topic);
				builder.Append(application);
				builder.Append(RecordTableEnumerator.DecodeString("⡓", 2));
				builder.Append(topic);
			}
			builder.Append('!');
			break;
		}
		// The reference is wrapped in single quotes only when a context is given and the writer
		// says quoting is required.
		if (context != null && FormulaWriter2.RequiresQuotes(record.Reference(), context))
		{
			builder.Append('\'').Append(record.Reference()).Append('\'');
			return;
		}
		builder.Append(record.Reference());
	}

	public override bool IsEquivalent(Cell other)
	{
		if (other.GetExpressionKind() != ExpressionKind.Name)
		{
			return false;
		}
		// Equivalence is identity of the underlying record, so two tokens on the same record match
		// even with different sheetIndex values.
		return sourceObject == ((SheetReferenceToken)(object)other).sourceObject;
	}
}
