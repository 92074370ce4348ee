/*
 * Represents a defined name inside a parsed formula, backed either by a local workbook name
 * definition or by an external-book name. Evaluation passes through ResolveValue: it parses the
 * stored formula bytes, classifies the result with GetDepth, and caches it in the EvalContext
 * under the owning name object. A bound Cell and an OperandNode can also hold computed values.
 * While a Cell is being written, cachedFormula is cleared so that re-entrant calls take the
 * uncached path. AppendReference writes the name back as text, adding a sheet, book or DDE prefix
 * where needed.
 */
using System;
using System.Text;

internal class ReferenceToken2 : ExpressionBase
{
	/// <summary>
	/// Holds a WorkbookData when ownerIndex &lt;= 0 and an ExternalBookData when ownerIndex &gt; 0;
	/// FormulaBytes and the casts elsewhere depend on this pairing. It also serves as the key for
	/// the context's value cache.
	/// </summary>
	private object workbook;

	/// <summary>
	/// Zero or negative means a local name (negative only when built with doc &gt;= 0, e.g. doc 0
	/// gives -1); positive is a 1-based sheet-reference index for an external name.
	/// </summary>
	private int ownerIndex;

	/// <summary>
	/// Per-context store for the result of GetResult; it is checked before any evaluation.
	/// </summary>
	private OperandNode tokens;

	/// <summary>
	/// Optional cell bound through SetOperand; when present, results are written into it and read
	/// back from it.
	/// </summary>
	private Cell cachedFormula;

	public ReferenceToken2(WorkbookData workbook, int doc)
	{
		this.workbook = workbook;
		if (doc > -1)
		{
			ownerIndex = -doc - 1;
		}
	}

	public ReferenceToken2(ExternalBookData collection, int i)
	{
		ownerIndex = i + 1;
		this.workbook = collection;
	}

	public bool IsExternal
	{
		get
		{
			return ownerIndex > 0;
		}
	}

	public override TokenKind Kind
	{
		get
		{
			return TokenKind.Name;
		}
	}

	public override object Owner
	{
		get
		{
			return workbook;
		}
	}

	public override EvalMode Evaluate(EvalContext environment)
	{
		// External names have no parsed definition here, so they are treated as scalar.
		if (IsExternal)
		{
			return EvalMode.Scalar;
		}
		Expression expression = GetParsedValue(environment);
		if (expression == null)
		{
			return EvalMode.Scalar;
		}
		return expression.Evaluate(environment);
	}

	public override byte TokenCode
	{
		get
		{
			// Any nonzero ownerIndex, including the negative local case, selects the alternate
			// code.
			if (ownerIndex != 0)
			{
				return 57;
			}
			return 35;
		}
	}

	public override OperandNode Operand
	{
		get
		{
			return tokens;
		}
		set
		{
			tokens = value;
		}
	}

	public override Cell Evaluator
	{
		get
		{
			return cachedFormula;
		}
	}

	public override bool SetOperand(Cell value)
	{
		cachedFormula = value;
		return true;
	}

	public virtual Expression GetResult(EvalContext context)
	{
		// A value already stored in the operand node for this context short-circuits all
		// evaluation.
		if (tokens != null && tokens.HasValue(context))
		{
			return tokens.GetValue();
		}
		Expression result;
		if (cachedFormula == null)
		{
			result = EvaluateExpression(ResolveValue(context), context);
			// The reference check stops a name that resolves to itself from recursing forever.
			if (result != null && (object)result != this)
			{
				result = result.GetResult(context);
			}
		}
		else
		{
			if (cachedFormula.NeedsUpdate(context))
			{
				// The cell is detached while it is written so that nested evaluation of this token
				// does not read or overwrite it halfway.
				Cell cell = cachedFormula;
				cachedFormula = null;
				cell.SetValue(EvaluateExpression(ResolveValue(context), context), context, true);
				cachedFormula = cell;
			}
			result = cachedFormula.GetValue(context);
		}
		if (tokens != null)
		{
			tokens.SetValue(context, result);
		}
		return result;
	}

	public override Expression ResolveValue(EvalContext context)
	{
		// A bound cell that is not stale already holds the answer.
		if (cachedFormula != null && !cachedFormula.IsStale(context))
		{
			return cachedFormula.GetValue(context);
		}
		Expression value = context.GetCachedValue(workbook);
		if (value != null)
		{
			// ParseError.Empty is the sentinel for a cached null, which separates "cached as
			// nothing" from "not cached".
			if ((object)value == (object)ParseError.Empty)
			{
				value = null;
			}
		}
		else
		{
			// An unparsable definition is cached as Invalid, so it is not parsed again in this
			// context.
			value = ParseDefinition(context, true);
			if (value == null)
			{
				value = ParseError.Invalid;
				context.SetCachedValue(workbook, value);
			}
			else if (!context.IsEvaluating(workbook))
			{
				value = NormalizeReference(value, context);
				// GetDepth decides the caching policy: 0 evaluates now and caches the result, 1
				// caches the unevaluated expression, and 2 drops any cache entry so the name is
				// resolved again on every call.
				switch (GetDepth(context, value, EvalMode.Scalar))
				{
				case 0:
					value = NormalizeReference(EvaluateExpression(value, context), context);
					if (value != null)
					{
						context.SetCachedValue(workbook, value);
					}
					else
					{
						context.SetCachedValue(workbook, (Expression)ParseError.Empty);
					}
					break;
				case 1:
					context.SetCachedValue(workbook, value);
					break;
				case 2:
					context.RemoveCachedValue(workbook);
					break;
				}
			}
		}
		if (cachedFormula == null || !cachedFormula.IsStale(context))
		{
			return value;
		}
		// From here on the cell exists but is stale, so it is refreshed with the evaluated value.
		if (value != null)
		{
			value = EvaluateExpression(value, context);
		}
		// If the value can bind the cell itself, it is returned without writing into the cell.
		if (value != null && value.SetOperand(cachedFormula))
		{
			return value;
		}
		Cell cell = cachedFormula;
		cachedFormula = null;
		cell.SetValue(value, context, true);
		cachedFormula = cell;
		return value;
	}

	private Expression EvaluateExpression(Expression exampleOf, EvalContext environment)
	{
		// With a bound cell, the expression is written into a child context with the force flag
		// false, and the cell's own view of the value is returned.
		if (cachedFormula != null)
		{
			environment = CreateContext(environment);
			Cell book = cachedFormula;
			cachedFormula = null;
			book.SetValue(exampleOf, environment, false);
			cachedFormula = book;
			return book.GetValue(environment);
		}
		if (exampleOf == null)
		{
			return null;
		}
		switch (exampleOf.Kind)
		{
		// Operators and functions get an isolated child context; plain operands reuse the caller's
		// context.
		case TokenKind.Operator:
		case TokenKind.Function:
			environment = CreateContext(environment);
			break;
		}
		exampleOf = exampleOf.ResolveValue(environment);
		return NormalizeReference(exampleOf, environment);
	}

	/// <summary>
	/// Only local names scoped to a sheet are rewritten. GetSheetScope is 1-based, so 0 means
	/// workbook scope.
	/// </summary>
	private Expression NormalizeReference(Expression exampleOf, EvalContext context)
	{
		if (exampleOf == null || exampleOf.Kind != TokenKind.Reference || IsExternal)
		{
			return exampleOf;
		}
		if (((WorkbookData)workbook).GetSheetScope() <= 0)
		{
			return exampleOf;
		}
		CellReference reference = ((ReferenceToken)(object)exampleOf).Range;
		Sheet sheets = reference.GetSheets();
		// The rewrite applies only when both the first and last sheet equal 65534 and the book is
		// the workbook itself.
		if (sheets == null || sheets.FirstSheet != 65534 || sheets.LastSheet != 65534)
		{
			return exampleOf;
		}
		if (context.GetWorkbook().GetExternalBooks().GetItem((int)sheets.BookIndex).GetKind() != PartKind.Self)
		{
			return exampleOf;
		}
		// The reference is copied before its sheets change, so the original expression stays
		// untouched; e.g. a scope of 3 rebinds it to sheet index 2 of the current book.
		reference = new CellReference(reference);
		int sheetIndex = ((WorkbookData)workbook).GetSheetScope() - 1;
		reference.SetSheets(context.GetSheetRange(context.GetCurrentBookIndex(), sheetIndex, sheetIndex));
		return new ReferenceToken(reference);
	}

	private EvalContext CreateContext(EvalContext context)
	{
		// The child context is prepared by the bound cell first, then marked as a formula
		// evaluation owned by this name.
		EvalContext result = new EvalContext(context);
		if (cachedFormula != null)
		{
			cachedFormula.Prepare(result);
		}
		result.Flags = 2;
		result.Options = 2;
		result.Owner = workbook;
		result.CellType = CellType.Formula;
		return result;
	}

	private Expression GetParsedValue(EvalContext context)
	{
		Expression expression = context.GetCachedValue(workbook);
		if (expression != null)
		{
			return expression;
		}
		// A fresh parse here is not stored in the cache, so GetDepth and Evaluate may parse again
		// on every call.
		return new FormulaParser(context).Parse(FormulaBytes, 0, -1, false);
	}

	public override ExpressionPart CreateExpressionPart(EvalContext context, EvalMode mode)
	{
		context = CreateContext(context);
		Expression expression = NormalizeReference(ResolveValue(context), context);
		if (expression == null)
		{
			// An unresolvable name still yields an outcome object, wrapping null.
			return new EvalOutcome((Expression)null);
		}
		return expression.CreateExpressionPart(context, mode);
	}

	public override Expression EvaluateAt(int row, int column, EvalContext context)
	{
		Expression expression = ResolveValue(context);
		if (expression == null)
		{
			return null;
		}
		return expression.EvaluateAt(row, column, context);
	}

	private Expression ParseDefinition(EvalContext context, bool isVolatile)
	{
		byte[] bytes = FormulaBytes;
		if (bytes == null)
		{
			return ParseError.Invalid;
		}
		if (!IsExternal)
		{
			return new FormulaParser(CreateContext(context)).Parse(FormulaBytes, 0, -1, isVolatile);
		}
		// The record header before the token byte is 2 or 4 bytes long, depending on the context.
		int offset = context.HasShortHeader() ? 2 : 4;
		byte token = bytes[offset];
		if (token == 28)
		{
			return ValueHelper.ErrorFromCode((int)bytes[offset + 1]);
		}
		switch (token)
		{
		case 58:
		case 90:
		case 122:
		{
			CellReference cell = new CellReference();
			// The sheet range comes from two 16-bit words after the token, and the book index from
			// sheet-reference entry ownerIndex - 1.
			cell.SetSheets(context.GetSheetRange((int)context.GetWorkbook().GetSheetReferences().GetReference(ownerIndex - 1).BookIndex, (int)BitConverter.ToUInt16(bytes, offset + 1), (int)BitConverter.ToUInt16(bytes, offset + 3)));
			cell.SetFirstRow((int)BitConverter.ToUInt16(bytes, offset + 5));
			// The mask keeps the low 14 bits of the column word. The high byte of that word, read
			// next, carries the relative flags.
			cell.SetFirstColumn(BitConverter.ToUInt16(bytes, offset + 7) & 16383);
			byte flags = bytes[offset + 8];
			// A set bit marks a relative row or column, so a cleared bit means absolute.
			cell.SetFirstRowAbsolute((flags & 128) == 0);
			cell.SetFirstColumnAbsolute((flags & 64) == 0);
			cell.CollapseToCell();
			return new ReferenceToken(cell);
		}
		case 59:
		case 91:
		case 123:
		{
			CellReference area = new CellReference();
			area.SetSheets(context.GetSheetRange((int)context.GetWorkbook().GetSheetReferences().GetReference(ownerIndex - 1).BookIndex, (int)BitConverter.ToUInt16(bytes, offset + 1), (int)BitConverter.ToUInt16(bytes, offset + 3)));
			area.SetFirstRow((int)BitConverter.ToUInt16(bytes, offset + 5));
			// The layout is first row, last row, first column and last column. Each column word's
			// high byte (offset+10, offset+12) carries that corner's flags.
			area.SetLastRow((int)BitConverter.ToUInt16(bytes, offset + 7));
			area.SetFirstColumn(BitConverter.ToUInt16(bytes, offset + 9) & 16383);
			area.SetLastColumn(BitConverter.ToUInt16(bytes, offset + 11) & 16383);
			byte flags = bytes[offset + 10];
			area.SetFirstRowAbsolute((flags & 128) == 0);
			area.SetFirstColumnAbsolute((flags & 64) == 0);
			flags = bytes[offset + 12];
			area.SetLastRowAbsolute((flags & 128) == 0);
			area.SetLastColumnAbsolute((flags & 64) == 0);
			return new ReferenceToken(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// These codes all produce a reference error tied to the sheet reference read from the
			// word after the token.
			return new ParseError(ErrorCode.Reference, context.GetWorkbook().GetSheetReferences().GetReference((int)BitConverter.ToUInt16(bytes, offset + 1)));
		default:
			return ParseError.Invalid;
		}
	}

	private byte[] FormulaBytes
	{
		get
		{
			if (ownerIndex > 0)
			{
				return ((ExternalBookData)workbook).GetFormulaBytes();
			}
			return ((WorkbookData)workbook).GetFormulaBytes();
		}
	}

	private int GetDepth(EvalContext context, EvalMode mode)
	{
		Expression expression = GetParsedValue(context);
		if (expression == null)
		{
			return 0;
		}
		return GetDepth(context, expression, mode);
	}

	/// <summary>
	/// The result is 0 for a single value, 1 for array-shaped and 2 for a reference that cannot be
	/// cached. Because 2 is the maximum, any walk stops as soon as it reaches 2.
	/// </summary>
	private int GetDepth(EvalContext context, Expression expression, EvalMode mode)
	{
		switch (expression.Kind)
		{
		case TokenKind.Operator:
		{
			NodeSource node = (NodeSource)(object)expression;
			int depth = 0;
			Expression left = node.GetLeft();
			if (left != null)
			{
				depth = Math.Max(GetDepth(context, left, mode), depth);
				if (depth == 2)
				{
					return depth;
				}
			}
			Expression right = node.GetRight();
			if (right == null)
			{
				return depth;
			}
			return Math.Max(GetDepth(context, right, mode), depth);
		}
		case TokenKind.Array:
		{
			// In array mode, array shapes need no special handling and count as 0.
			if (mode == EvalMode.Array)
			{
				return 0;
			}
			Expression[][] rows = ((ArrayConstant)(object)expression).GetRows();
			// Any constant bigger than 1x1 counts as array-shaped: {1,2} gives 1, {1} gives 0.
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
			int depth = 0;
			FunctionCall call = (FunctionCall)(object)expression;
			switch (call.GetFunction().GetId())
			{
			// These functions are forced to at least 1 whatever their arguments are.
			case FunctionId.Trend:
			case FunctionId.Growth:
			case FunctionId.Rand:
			case FunctionId.RandArray:
				depth = 1;
				break;
			}
			FunctionSignature signature = call.GetFunction().GetSignature();
			Expression[] arguments = call.GetArguments();
			if (arguments == null || arguments.Length <= 0)
			{
				return depth;
			}
			for (int i = 0; i < arguments.Length; i++)
			{
				if (arguments[i] == null)
				{
					continue;
				}
				// Each argument is checked in the mode its parameter expects, unless the whole
				// walk is already in array mode.
				EvalMode argumentMode = mode == EvalMode.Array ? mode : signature.GetParameterMode(i);
				depth = Math.Max(GetDepth(context, arguments[i], argumentMode), depth);
				if (depth == 2)
				{
					return depth;
				}
			}
			return depth;
		}
		case TokenKind.Name:
			// A nested name is walked by parsing its own definition.
			return ((ReferenceToken2)(object)expression).GetDepth(context, mode);
		case TokenKind.Reference:
		{
			CellReference range = ((ReferenceToken)(object)expression).Range;
			// An unresolved, out-of-bounds, cross-book or multi-sheet reference forces 2, even in
			// array mode.
			if (!range.IsResolved() || !range.IsInBounds() || !range.IsSameBook() || !range.IsSingleSheet())
			{
				return 2;
			}
			if (mode == EvalMode.Array)
			{
				return 0;
			}
			// Only a single cell gives 0; for example A1:A3 in scalar mode has one column and
			// three rows, so it returns 1.
			if (range.GetColumnCount() > 1)
			{
				return 1;
			}
			if (range.GetRowCount() <= 1)
			{
				return 0;
			}
			return 1;
		}
		default:
			return 0;
		}
	}

	public override void AppendReference(StringBuilder parsedExpresion, EvalContext context)
	{
		if (ownerIndex <= 0)
		{
			WorkbookData book = (WorkbookData)workbook;
			if (book.GetSheetScope() > 0)
			{
				int sheetIndex = book.GetSheetScope() - 1;
				// Without a context the raw sheet name is written unquoted.
				if (context == null)
				{
					parsedExpresion.Append(book.GetWorkbook().GetSheet(sheetIndex).GetName());
					parsedExpresion.Append('!');
				}
				else if (ownerIndex < 0 || context.SheetIndex != sheetIndex)
				{
					parsedExpresion.Append(context.QuoteName(context.GetWorkbook().GetSheet(sheetIndex).GetName()));
					parsedExpresion.Append('!');
				}
			}
			parsedExpresion.Append(book.GetName());
			return;
		}
		ExternalBookData externalBook = (ExternalBookData)workbook;
		PartKind kind = externalBook.GetBook().GetKind();
		if (kind == PartKind.External)
		{
			if (context != null)
			{
				Sheet sheet = context.GetWorkbook().GetSheetReferences().GetReference(ownerIndex - 1);
				FormatHelper.AppendSheets(context, (int)sheet.BookIndex, (int)sheet.FirstSheet, (int)sheet.LastSheet, parsedExpresion);
			}
			parsedExpresion.Append('!');
		}
		else if (kind == PartKind.Dde)
		{
			// A DDE link is written either as a bracketed book name or as application, separator
			// and topic.
			if (context != null && context.IncludesBookName())
			{
				parsedExpresion.Append('[');
				parsedExpresion.Append(context.QuoteName(context.GetWorkbook().GetSheetReferences().GetBookName(ownerIndex - 1)));
				parsedExpresion.Append(']');
			}
			else
			{
				string application;
				string topic;
				externalBook.GetBook().GetLinkParts(out application, out topic);
				parsedExpresion.Append(application);
				parsedExpresion.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6));
				parsedExpresion.Append(topic);
			}
			parsedExpresion.Append('!');
		}
		// The name is wrapped in single quotes when FormatHelper says quoting is needed.
		if (context != null && FormatHelper.NeedsQuotes(externalBook.GetName(), context))
		{
			parsedExpresion.Append('\'').Append(externalBook.GetName()).Append('\'');
			return;
		}
		parsedExpresion.Append(externalBook.GetName());
	}

	public override bool IsEquivalent(Expression other)
	{
		// Two names are equivalent only when they share the same owning object by reference.
		if (other.Kind != TokenKind.Name)
		{
			return false;
		}
		ReferenceToken2 token = (ReferenceToken2)(object)other;
		return workbook == token.workbook;
	}
}
