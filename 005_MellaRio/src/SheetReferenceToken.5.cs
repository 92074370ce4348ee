/*
 * Represents a formula token that stands for a defined name, backed either by a workbook-level
 * Cell or by a SheetReference reached through an extern-sheet entry, and evaluates it on demand.
 * Convert is the central path: it checks the optional operand, then the context cache, and
 * otherwise parses the name's formula bytes, applies sheet scope and caches according to
 * GetCacheMode. ResolveValue, Evaluate and Resolve all build on Convert, and AppendTo writes the
 * name back as text. The sign of offsetValue records which constructor was used and selects the
 * source type in every member that casts sourceValue.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;
using System;

internal class SheetReferenceToken : ExpressionBase, ArrayElement
{
	/// <summary>
	/// Holds either a Cell or a SheetReference. Which one it is follows from the sign of
	/// offsetValue, not from a type check.
	/// </summary>
	private object sourceValue;

	/// <summary>
	/// Positive values mean a SheetReference source, and the extern-sheet index is offsetValue - 1.
	/// Negative values mean a Cell built with a sheet index, and zero means a Cell without one.
	/// </summary>
	private int offsetValue;

	private ExpressionPrefix prefixNode;

	private EvaluationContext operandNode;

	public SheetReferenceToken(Cell cell, int sheetIndex)
	{
		sourceValue = cell;
		if (sheetIndex > -1)
		{
			// Maps sheet index 0 to -1 and 3 to -4, so any non-negative index yields a negative
			// value. An index of -1 or lower leaves the field at zero.
			offsetValue = -sheetIndex - 1;
		}
	}

	public SheetReferenceToken(SheetReference reference, int externIndex)
	{
		// Stores the extern index shifted by one, so extern index 0 is kept as 1 and recovered
		// later as Get(offsetValue - 1).
		offsetValue = externIndex + 1;
		sourceValue = reference;
	}

	public bool IsRange
	{
		get { return offsetValue > 0; }
	}

	public override OperandKind Kind
	{
		get { return OperandKind.Name; }
	}

	public override object Source
	{
		get { return sourceValue; }
	}

	/// <summary>
	/// Returns Reference without parsing when the source is a SheetReference or the definition
	/// cannot be parsed. Otherwise the parsed expression decides, and a cached value is preferred
	/// over a fresh parse.
	/// </summary>
	public override TokenKind6 GetValueClass(EvaluationContext2 context)
	{
		if (IsRange)
		{
			return TokenKind6.Reference;
		}
		ArrayElement expression = GetExpression(context);
		if (expression == null)
		{
			return TokenKind6.Reference;
		}
		return expression.GetResultClass(context);
	}

	public override byte EncodedSize
	{
		get
		{
			// Any token built with a sheet or extern index reports 57, and a Cell built without
			// one reports 35.
			if (offsetValue != 0)
			{
				return 57;
			}
			return 35;
		}
	}

	public override ExpressionPrefix Prefix
	{
		get { return prefixNode; }
		set { prefixNode = value; }
	}

	public override EvaluationContext Operand
	{
		get { return operandNode; }
	}

	public override bool SetOperand(EvaluationContext operand)
	{
		operandNode = operand;
		return true;
	}

	/// <summary>
	/// Returns the prefix owner when the prefix applies to this context. Otherwise the result comes
	/// from the operand, refreshed first if it needs it, or from a direct evaluation that is
	/// resolved again unless it returned this same token.
	/// </summary>
	ArrayElement ArrayElement.ResolveValue(EvaluationContext2 context)
	{
		ArrayElement result;
		if (prefixNode != null && prefixNode.IsApplicableTo(context))
		{
			return prefixNode.GetOwner();
		}
		if (operandNode != null)
		{
			if (operandNode.NeedsRefresh(context))
			{
				EvaluationContext operand = operandNode;
				// Clearing operandNode while Update runs sends any re-entrant call into this token
				// down the path without an operand. The field is restored afterwards.
				operandNode = null;
				operand.Update(EvaluateOperand(Convert(context), context), context, true);
				operandNode = operand;
			}
			result = operandNode.GetResult(context);
		}
		else
		{
			result = EvaluateOperand(Convert(context), context);
			if (result != null && !ReferenceEquals(result, this))
			{
				result = result.ResolveValue(context);
			}
		}
		if (prefixNode != null)
		{
			prefixNode.Apply(context, result);
		}
		return result;
	}

	/// <summary>
	/// Checks a fresh operand result first, then the context cache, where the Pending sentinel is
	/// turned into null. On a cache miss it parses the definition, and the outcome is cached only
	/// when this source is not already being calculated, which keeps recursive names from caching
	/// partial values.
	/// </summary>
	public override ArrayElement Convert(EvaluationContext2 context)
	{
		if (operandNode != null && !operandNode.IsStale(context))
		{
			return operandNode.GetResult(context);
		}
		ArrayElement result = context.GetCachedValue(sourceValue);
		if (result != null)
		{
			if (ReferenceEquals(result, CellResult.Pending))
			{
				result = null;
			}
		}
		else
		{
			result = ParseDefinition(context, true);
			if (result == null)
			{
				result = CellResult.ReferenceError;
				context.SetCachedValue(sourceValue, result);
			}
			else if (!context.IsCalculating(sourceValue))
			{
				result = ApplySheetScope(result, context);
				// Mode 0 evaluates now and caches the value, or caches Pending when evaluation
				// gives null. Mode 1 caches the unevaluated expression. Mode 2 removes any cache
				// entry so the value is rebuilt on each use.
				switch (GetCacheMode(context, result, TokenKind6.Reference))
				{
					case 0:
						result = ApplySheetScope(EvaluateOperand(result, context), context);
						if (result != null)
						{
							context.SetCachedValue(sourceValue, result);
						}
						else
						{
							context.SetCachedValue(sourceValue, (ArrayElement)CellResult.Pending);
						}
						break;
					case 1:
						context.SetCachedValue(sourceValue, result);
						break;
					case 2:
						context.RemoveCachedValue(sourceValue);
						break;
				}
			}
		}
		// A stale operand is handed the evaluated result if the result accepts it through
		// SetOperand. Otherwise the operand is updated directly, with the same re-entrancy guard
		// used in ResolveValue.
		if (operandNode != null && operandNode.IsStale(context))
		{
			if (result != null)
			{
				result = EvaluateOperand(result, context);
			}
			if (result == null || !result.SetOperand(operandNode))
			{
				EvaluationContext operand = operandNode;
				operandNode = null;
				operand.Update(result, context, true);
				operandNode = operand;
			}
		}
		return result;
	}

	/// <summary>
	/// With an operand present, the operand computes the result in a child context. Without one,
	/// Binary and Function values get a child context before Convert, and other values are
	/// converted in the caller's context.
	/// </summary>
	private ArrayElement EvaluateOperand(ArrayElement value, EvaluationContext2 context)
	{
		if (operandNode != null)
		{
			context = CreateContext(context);
			EvaluationContext operand = operandNode;
			operandNode = null;
			operand.Update(value, context, false);
			operandNode = operand;
			return operand.GetResult(context);
		}
		if (value == null)
		{
			return null;
		}
		switch (value.Kind)
		{
			case OperandKind.Binary:
			case OperandKind.Function:
				context = CreateContext(context);
				break;
		}
		value = value.Convert(context);
		return ApplySheetScope(value, context);
	}

	/// <summary>
	/// Rewrites a reference only when the source is a sheet-scoped Cell, the reference's first and
	/// last sheet are both 65534, and its book is an AddIn supporting book. The new area points at
	/// the scope sheet, so scope 3 gives sheet index 2.
	/// </summary>
	private ArrayElement ApplySheetScope(ArrayElement value, EvaluationContext2 context)
	{
		if (value == null || value.Kind != OperandKind.Reference || IsRange || ((Cell)sourceValue).GetSheetScope() <= 0)
		{
			return value;
		}
		CellArea area = ((CellReference)value).Store();
		CellRange4 sheets = area.GetSheetRange();
		if (sheets == null || sheets.FirstSheet != 65534 || sheets.LastSheet != 65534)
		{
			return value;
		}
		if (context.GetWorkbook().GetSupBooks().Get((int)sheets.BookIndex).GetKind() != TokenKind2.AddIn)
		{
			return value;
		}
		// Copies the area before changing its sheet range so that the reference held by the cached
		// value stays unchanged.
		area = new CellArea(area);
		int sheetIndex = ((Cell)sourceValue).GetSheetScope() - 1;
		area.SetSheetRange(context.FindSheetRange(context.GetBookIndex(), sheetIndex, sheetIndex));
		return new CellReference(area);
	}

	/// <summary>
	/// The child context records this name's source as CurrentName and uses the General format, and
	/// the operand, if any, can prepare it before use.
	/// </summary>
	private EvaluationContext2 CreateContext(EvaluationContext2 context)
	{
		EvaluationContext2 result = new EvaluationContext2(context);
		if (operandNode != null)
		{
			operandNode.Prepare(result);
		}
		result.ResultMode = 2;
		result.ReferenceMode = 2;
		result.CurrentName = sourceValue;
		result.Format = FormatInfo.General;
		return result;
	}

	/// <summary>
	/// Parses in the caller's context with expand false and without CreateContext, so this serves
	/// only for inspecting the expression's shape.
	/// </summary>
	private ArrayElement GetExpression(EvaluationContext2 context)
	{
		ArrayElement cached = context.GetCachedValue(sourceValue);
		if (cached != null)
		{
			return cached;
		}
		return new TokenParser(context).Parse(FormulaBytes, 0, -1, false);
	}

	public override EvaluatedValue Evaluate(EvaluationContext2 context, TokenKind6 valueClass)
	{
		context = CreateContext(context);
		ArrayElement value = ApplySheetScope(Convert(context), context);
		if (value == null)
		{
			return new EvaluationResult((ArrayElement)null);
		}
		return value.Evaluate(context, valueClass);
	}

	public override ArrayElement Resolve(int row, int column, EvaluationContext2 context)
	{
		ArrayElement value = Convert(context);
		if (value == null)
		{
			return null;
		}
		return value.Resolve(row, column, context);
	}

	/// <summary>
	/// Cell sources are parsed in full. SheetReference sources decode one token from the raw bytes,
	/// which start 2 bytes in for the compact format and 4 bytes in otherwise.
	/// </summary>
	private ArrayElement ParseDefinition(EvaluationContext2 context, bool expand)
	{
		byte[] data = FormulaBytes;
		if (data == null)
		{
			return CellResult.ReferenceError;
		}
		if (!IsRange)
		{
			return new TokenParser(CreateContext(context)).Parse(FormulaBytes, 0, -1, expand);
		}
		int offset = context.IsCompactFormat() ? 2 : 4;
		byte token = data[offset];
		switch (token)
		{
			case 28:
				return ExpressionHelper.FromInt(data[offset + 1]);
			case 58:
			case 90:
			case 122:
			{
				CellArea cell = new CellArea();
				// The book index comes from the extern-sheet entry, and the first and last sheet
				// are the two 16-bit words at offset + 1 and offset + 3.
				cell.SetSheetRange(context.FindSheetRange((int)context.GetWorkbook().GetExternSheets().Get(offsetValue - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
				cell.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
				// The mask keeps the low 14 bits of the column word. Its second byte, read next as
				// flags, holds the relative bits.
				cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
				byte flags = data[offset + 8];
				// A clear bit 7 (128) marks the row as absolute and a clear bit 6 (64) marks the
				// column as absolute.
				cell.SetFirstRowAbsolute((flags & 128) == 0);
				cell.SetFirstColumnAbsolute((flags & 64) == 0);
				cell.Normalize();
				return new CellReference(cell);
			}
			case 59:
			case 91:
			case 123:
			{
				CellArea area = new CellArea();
				area.SetSheetRange(context.FindSheetRange((int)context.GetWorkbook().GetExternSheets().Get(offsetValue - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
				area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
				area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
				area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
				area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
				// The flags at offset + 10 and offset + 12 are the second bytes of the first- and
				// last-column words read just above.
				byte flags = data[offset + 10];
				area.SetFirstRowAbsolute((flags & 128) == 0);
				area.SetFirstColumnAbsolute((flags & 64) == 0);
				flags = data[offset + 12];
				area.SetLastRowAbsolute((flags & 128) == 0);
				area.SetLastColumnAbsolute((flags & 64) == 0);
				return new CellReference(area);
			}
			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				// Yields a Reference error that carries the extern-sheet entry indexed by the
				// 16-bit word at offset + 1.
				return new CellResult(ErrorValue.Reference, context.GetWorkbook().GetExternSheets().Get(BitConverter.ToUInt16(data, offset + 1)));
			default:
				return CellResult.ReferenceError;
		}
	}

	private byte[] FormulaBytes
	{
		get
		{
			if (offsetValue > 0)
			{
				return ((SheetReference)sourceValue).GetFormulaBytes();
			}
			return ((Cell)sourceValue).GetFormulaBytes();
		}
	}

	private int GetCacheMode(EvaluationContext2 context, TokenKind6 valueClass)
	{
		ArrayElement expression = GetExpression(context);
		if (expression == null)
		{
			return 0;
		}
		return GetCacheMode(context, expression, valueClass);
	}

	/// <summary>
	/// Returns 0, 1 or 2 and combines children by taking the maximum, stopping early once 2 is
	/// reached. For example, a Binary whose left side is an absolute single cell (0) and whose
	/// right side is a relative reference (2) yields 2.
	/// </summary>
	private int GetCacheMode(EvaluationContext2 context, ArrayElement expression, TokenKind6 valueClass)
	{
		switch (expression.Kind)
		{
			case OperandKind.Binary:
			{
				Dimension binary = (Dimension)expression;
				ArrayElement operand = binary.GetLeft();
				int mode = 0;
				if (operand != null)
				{
					mode = Math.Max(GetCacheMode(context, operand, valueClass), mode);
					if (mode == 2)
					{
						return mode;
					}
				}
				operand = binary.GetRight();
				if (operand != null)
				{
					mode = Math.Max(GetCacheMode(context, operand, valueClass), mode);
				}
				return mode;
			}
			case OperandKind.Array:
			{
				if (valueClass == TokenKind6.Array)
				{
					return 0;
				}
				ArrayElement[][] rows = ((ArrayFormula)expression).GetRows();
				// A literal array with more than one row or column gives 1 unless the array value
				// class is requested.
				if (rows.Length > 1 || rows[0].Length > 1)
				{
					return 1;
				}
				return 0;
			}
			case OperandKind.Function:
			{
				int mode = 0;
				ValueArrayRecord function = (ValueArrayRecord)expression;
				OperatorKind operatorKind = function.Source.GetOperator();
				// These functions force at least mode 1 whatever their arguments are.
				if (operatorKind == OperatorKind.Trend || operatorKind == OperatorKind.Growth || operatorKind == OperatorKind.Rand || operatorKind == OperatorKind.RandBetween)
				{
					mode = 1;
				}
				ArgumentList arguments = function.Source.GetArguments();
				ArrayElement[] items = function.Items;
				if (items == null || items.Length <= 0)
				{
					return mode;
				}
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
					{
						continue;
					}
					// An array value class is passed down to every argument. Otherwise each
					// argument uses the class declared for its position.
					TokenKind6 argumentClass = valueClass == TokenKind6.Array ? valueClass : arguments.GetArgumentClass(i);
					mode = Math.Max(GetCacheMode(context, items[i], argumentClass), mode);
					if (mode == 2)
					{
						return mode;
					}
				}
				return mode;
			}
			case OperandKind.Name:
				return ((SheetReferenceToken)expression).GetCacheMode(context, valueClass);
			case OperandKind.Reference:
			{
				CellArea area = ((CellReference)expression).Store();
				if (!area.IsFirstRowAbsolute() || !area.IsLastRowAbsolute() || !area.IsLastColumnAbsolute() || !area.IsFirstColumnAbsolute())
				{
					return 2;
				}
				if (valueClass == TokenKind6.Array)
				{
					return 0;
				}
				if (area.GetRowCount() > 1)
				{
					return 1;
				}
				if (area.GetColumnCount() <= 1)
				{
					return 0;
				}
				return 1;
			}
			default:
				return 0;
		}
	}

	public override void AppendTo(System.Text.StringBuilder builder, EvaluationContext2 context)
	{
		if (offsetValue > 0)
		{
			SheetReference reference = (SheetReference)sourceValue;
			TokenKind2 kind = reference.GetSupBook().GetKind();
			// Internal names get their sheet prefix only when a context is available, but the '!'
			// is written in either case.
			if (kind == TokenKind2.Internal)
			{
				if (context != null)
				{
					CellRange4 sheets = context.GetWorkbook().GetExternSheets().Get(offsetValue - 1);
					RangeWriter.AppendSheets(context, (int)sheets.BookIndex, (int)sheets.FirstSheet, (int)sheets.LastSheet, builder);
				}
				builder.Append('!');
			}
			else if (kind == TokenKind2.External)
			{
				if (context != null && context.UseBookNames())
				{
					builder.Append('[');
					builder.Append(context.QuoteName(context.GetWorkbook().GetExternSheets().GetBookName(offsetValue - 1)));
					builder.Append(']');
				}
				else
				{
					string bookPart, sheetPart;
					reference.GetSupBook().GetParts(out bookPart, out sheetPart);
					builder.Append(bookPart);
					builder.Append(RecordTableEnumerator.b("", 18));
					builder.Append(sheetPart);
				}
				builder.Append('!');
			}
			if (context != null && RangeWriter.NeedsQuoting(reference.GetName(), context))
			{
				builder.Append('\'').Append(reference.GetName()).Append('\'');
				return;
			}
			builder.Append(reference.GetName());
			return;
		}
		Cell cell = (Cell)sourceValue;
		// Scope 2 maps to sheet index 1. With a context, the sheet prefix is skipped only for a
		// token built without a sheet index whose context is already on that sheet.
		if (cell.GetSheetScope() > 0)
		{
			int sheetIndex = cell.GetSheetScope() - 1;
			if (context == null)
			{
				builder.Append(cell.GetWorkbook().GetSheet(sheetIndex).GetName());
				builder.Append('!');
			}
			else if (offsetValue < 0 || context.SheetIndex != sheetIndex)
			{
				builder.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheetIndex).GetName()));
				builder.Append('!');
			}
		}
		builder.Append(cell.GetName());
	}

	/// <summary>
	/// Compares sources by reference, so two tokens match only if they hold the same Cell or
	/// SheetReference object. Any other kind returns false.
	/// </summary>
	public override bool IsSameSource(ArrayElement other)
	{
		if (other.Kind == OperandKind.Name)
		{
			SheetReferenceToken token = (SheetReferenceToken)other;
			return sourceValue == token.sourceValue;
		}
		return false;
	}
}
