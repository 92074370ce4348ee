/*
 * Resolves a reference whose formula text lives either in a Cell's formula data or in a
 * ByteSource, turning it into a token tree that is parsed, classified, cached and evaluated. The
 * sign of index selects the source kind and also records whether a cell reference named its sheet
 * explicitly. Evaluation runs through Rebind, which finds or parses the token and uses Measure to
 * decide how the result is cached in the ParseContext, and then through Prepare, which rebinds the
 * token under the array-mode context built by CreateContext. Around every Store call the cache
 * field is set to null and restored afterwards, so nested Rebind or Prepare calls made while
 * storing see no cache.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellArrayReference : CellReferenceBase, Token
{
	/// <summary>
	/// Holds either a Cell or a ByteSource, chosen by the sign of index; it is also the key for the
	/// ParseContext cache and for IsSameAs.
	/// </summary>
	private object source;

	/// <summary>
	/// Zero means a cell with no sheet given, negative means -sheetIndex-1 (sheetIndex 2 gives -3),
	/// and positive means an extern index plus one, so Get(index - 1) recovers it.
	/// </summary>
	private int index;

	private ValueSlot slot;

	private EvaluationContext cache;

	public CellArrayReference(Cell cell, int sheetIndex)
	{
		this.source = cell;
		if (sheetIndex > -1)
		{
			// Even sheetIndex 0 maps to -1, so any supplied sheet makes index negative, while -1
			// leaves it at 0.
			this.index = -sheetIndex - 1;
		}
	}

	public CellArrayReference(ByteSource bytes, int externIndex)
	{
		// The offset of one keeps index positive even for extern index 0, which is what
		// IsMultiCell tests.
		this.index = externIndex + 1;
		this.source = bytes;
	}

	public bool IsMultiCell()
	{
		return this.index > 0;
	}

	public override CellKind TokenType()
	{
		return CellKind.ArrayReference;
	}

	public override object Target()
	{
		return this.source;
	}

	/// <summary>
	/// Only cell-backed references are looked up here; byte-backed ones, and lookups that yield
	/// null, report PageSource.Default.
	/// </summary>
	public override PageSource Resolve(ParseContext context)
	{
		if (!this.IsMultiCell())
		{
			Token value = this.Lookup(context);
			if (value != null)
			{
				return value.PageSourceOf(context);
			}
		}
		return PageSource.Default;
	}

	/// <summary>
	/// The size depends only on whether index is nonzero, so byte sources and cells with an
	/// explicit sheet both give 57.
	/// </summary>
	public override byte ExtraSize()
	{
		if (this.index != 0)
		{
			return 57;
		}
		return 35;
	}

	public override ValueSlot Child()
	{
		return this.slot;
	}

	public override void Child(ValueSlot value)
	{
		this.slot = value;
	}

	public override EvaluationContext Cache()
	{
		return this.cache;
	}

	public override bool TrySetCache(EvaluationContext value)
	{
		this.cache = value;
		return true;
	}

	/// <summary>
	/// A slot already set for this context wins. Without a cache, the rebound token is prepared and
	/// then evaluated, unless Prepare returned this same reference, which would recurse. With a
	/// cache, it is refreshed when needed and its result is used. The result is written back into
	/// the slot.
	/// </summary>
	Token Token.Evaluate(ParseContext context)
	{
		if (this.slot != null && this.slot.IsSetFor(context))
		{
			return this.slot.Value();
		}
		Token result;
		if (this.cache == null)
		{
			result = this.Prepare(this.Rebind(context), context);
			if (result != null && result != this)
			{
				result = result.Evaluate(context);
			}
		}
		else
		{
			if (this.cache.NeedsRefresh(context))
			{
				EvaluationContext saved = this.cache;
				this.cache = null;
				saved.Store(this.Prepare(this.Rebind(context), context), context, true);
				this.cache = saved;
			}
			result = this.cache.Result(context);
		}
		if (this.slot != null)
		{
			this.slot.Assign(context, result);
		}
		return result;
	}

	/// <summary>
	/// When the cache exists but is not valid for the context, its stored result is returned at
	/// once. Otherwise the context cache is consulted; on a miss the source is parsed, and a null
	/// parse is cached as Invalid.
	/// </summary>
	public override Token Rebind(ParseContext context)
	{
		if (this.cache != null && !this.cache.IsValidFor(context))
		{
			return this.cache.Result(context);
		}
		Token value = context.GetCached(this.source);
		if (value == null)
		{
			value = this.Parse(context, true);
			if (value == null)
			{
				value = ResultKind.Invalid;
				context.SetCached(this.source, value);
			}
			else if (!context.IsResolving(this.source))
			{
				// While the source is already being resolved, the parsed value is returned
				// uncached. Otherwise Measure picks the policy: 0 prepares and caches, with a null
				// result cached as Pending; 1 caches the value as parsed; 2 removes any entry.
				value = this.ApplyImplicitSheet(value, context);
				switch (this.Measure(context, value, PageSource.Default))
				{
				case 0:
					value = this.ApplyImplicitSheet(this.Prepare(value, context), context);
					if (value != null)
					{
						context.SetCached(this.source, value);
					}
					else
					{
						context.SetCached(this.source, (Token)ResultKind.Pending);
					}
					break;
				case 1:
					context.SetCached(this.source, value);
					break;
				case 2:
					context.RemoveCached(this.source);
					break;
				}
			}
		}
		else if (value == ResultKind.Pending)
		{
			value = null;
		}
		// With a valid cache the value is prepared and offered to the token's own TrySetCache; if
		// the value is null or refuses, it is stored in this reference's cache instead.
		if (this.cache != null && this.cache.IsValidFor(context))
		{
			if (value != null)
			{
				value = this.Prepare(value, context);
			}
			if (value == null || !value.TrySetCache(this.cache))
			{
				EvaluationContext saved = this.cache;
				this.cache = null;
				saved.Store(value, context, true);
				this.cache = saved;
			}
		}
		return value;
	}

	/// <summary>
	/// With a cache, the value, possibly null, is stored under a fresh array-mode context and the
	/// cache's result is returned. Without one, only Binary and Function tokens get the array-mode
	/// context before rebinding.
	/// </summary>
	private Token Prepare(Token value, ParseContext context)
	{
		if (this.cache != null)
		{
			context = this.CreateContext(context);
			EvaluationContext saved = this.cache;
			this.cache = null;
			saved.Store(value, context, false);
			this.cache = saved;
			return saved.Result(context);
		}
		if (value == null)
		{
			return null;
		}
		CellKind kind = value.TokenType();
		if (kind == CellKind.Binary || kind == CellKind.Function)
		{
			context = this.CreateContext(context);
		}
		value = value.Rebind(context);
		return this.ApplyImplicitSheet(value, context);
	}

	private Token ApplyImplicitSheet(Token value, ParseContext context)
	{
		// Applies only to a Reference token from a cell-backed reference whose cell has a sheet
		// number; SheetNumber is one-based, hence the minus one below.
		if (value != null && value.TokenType() == CellKind.Reference && !this.IsMultiCell() && ((Cell)this.source).SheetNumber() > 0)
		{
			CellAnchor anchor = ((ReferenceCellRecord)value).Anchor();
			ArrayBounds bounds = anchor.Bounds();
			if (bounds != null && bounds.FirstSheet == 65534 && bounds.LastSheet == 65534 && context.Workbook().ExternalBooks().Get((int)bounds.Book).Kind() == TokenKind.Unbound)
			{
				// The anchor is copied rather than changed in place, so the token passed in keeps
				// its own anchor.
				anchor = new CellAnchor(anchor);
				int sheet = ((Cell)this.source).SheetNumber() - 1;
				anchor.SetSheets(context.SheetRange(context.CurrentBook(), sheet, sheet));
				value = new ReferenceCellRecord(anchor);
			}
		}
		return value;
	}

	/// <summary>
	/// Builds a copy of the context with cache settings applied, both styles set to 2, this source
	/// as owner and Array mode.
	/// </summary>
	private ParseContext CreateContext(ParseContext context)
	{
		ParseContext result = new ParseContext(context);
		if (this.cache != null)
		{
			this.cache.ApplyTo(result);
		}
		result.ReferenceStyle = 2;
		result.AreaStyle = 2;
		result.Owner = this.source;
		result.Mode = ParseMode.Array;
		return result;
	}

	/// <summary>
	/// Returns the cached token if present; otherwise it parses afresh without storing the result.
	/// </summary>
	private Token Lookup(ParseContext context)
	{
		Token value = context.GetCached(this.source);
		if (value != null)
		{
			return value;
		}
		FormulaParser parser = new FormulaParser(context);
		return parser.Parse(this.GetData(), 0, -1, false);
	}

	public override ComputedResult Compute(ParseContext context, PageSource pageSource)
	{
		// The context is replaced before Rebind, so the rebinding and the final Compute both run
		// under the array-mode context.
		context = this.CreateContext(context);
		Token value = this.ApplyImplicitSheet(this.Rebind(context), context);
		if (value == null)
		{
			return new ResultNode((Token)null);
		}
		return value.Compute(context, pageSource);
	}

	public override Token Slice(int row, int column, ParseContext context)
	{
		Token value = this.Rebind(context);
		if (value == null)
		{
			return null;
		}
		return value.Slice(row, column, context);
	}

	/// <summary>
	/// Byte sources hold one token after a header of 2 or 4 bytes, depending on HasShortHeader;
	/// cell sources are parsed as a whole formula.
	/// </summary>
	private Token Parse(ParseContext context, bool flag)
	{
		byte[] data = this.GetData();
		if (data == null)
		{
			return ResultKind.Invalid;
		}
		if (!this.IsMultiCell())
		{
			return new FormulaParser(this.CreateContext(context)).Parse(this.GetData(), 0, -1, flag);
		}
		int offset = context.HasShortHeader() ? 2 : 4;
		byte token = data[offset];
		switch (token)
		{
		case 28:
			return TokenFactory.FromError(data[offset + 1]);
		case 58:
		case 90:
		case 122:
		{
			CellAnchor anchor = new CellAnchor();
			// Sheets come from two UInt16 values at offset+1 and offset+3, resolved against the
			// book of extern sheet index-1; the column keeps its low 14 bits, and the flag byte at
			// offset+8 is the second byte of the column word.
			anchor.SetSheets(context.SheetRange((int)context.Workbook().ExternalSheets().Get(this.index - 1).Book, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
			anchor.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
			anchor.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
			byte flags = data[offset + 8];
			anchor.SetFirstRowAbsolute((flags & 128) == 0);
			anchor.SetFirstColumnAbsolute((flags & 64) == 0);
			anchor.MakeSingleCell();
			return new ReferenceCellRecord(anchor);
		}
		case 59:
		case 91:
		case 123:
		{
			// The area layout is first and last row at +5 and +7, then first and last column at +9
			// and +11, with flag bytes taken from the second byte of each column word.
			CellAnchor area = new CellAnchor();
			area.SetSheets(context.SheetRange((int)context.Workbook().ExternalSheets().Get(this.index - 1).Book, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
			area.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
			area.SetLastRow(BitConverter.ToUInt16(data, offset + 7));
			area.SetFirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
			area.SetLastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
			byte flags = data[offset + 10];
			area.SetFirstRowAbsolute((flags & 128) == 0);
			area.SetFirstColumnAbsolute((flags & 64) == 0);
			flags = data[offset + 12];
			area.SetLastRowAbsolute((flags & 128) == 0);
			area.SetLastColumnAbsolute((flags & 64) == 0);
			return new ReferenceCellRecord(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			return new ResultKind(ErrorValue.Reference, context.Workbook().ExternalSheets().Get(BitConverter.ToUInt16(data, offset + 1)));
		default:
			return ResultKind.Invalid;
		}
	}

	/// <summary>
	/// A positive index means a ByteSource; zero or negative means a Cell.
	/// </summary>
	private byte[] GetData()
	{
		if (this.index > 0)
		{
			return ((ByteSource)this.source).Bytes();
		}
		return ((Cell)this.source).FormulaData();
	}

	private int Measure(ParseContext context, PageSource pageSource)
	{
		Token value = this.Lookup(context);
		// An unparseable lookup counts as 0.
		if (value == null)
		{
			return 0;
		}
		return this.Measure(context, value, pageSource);
	}

	/// <summary>
	/// Ranks a token tree as 0, 1 or 2 and returns the maximum over its children; reaching 2 stops
	/// the walk early.
	/// </summary>
	private int Measure(ParseContext context, Token value, PageSource pageSource)
	{
		switch (value.TokenType())
		{
		case CellKind.Binary:
		{
			BinaryNode node = (BinaryNode)value;
			int result = 0;
			Token operand = node.Left();
			if (operand != null)
			{
				result = Math.Max(this.Measure(context, operand, pageSource), result);
				if (result == 2)
				{
					return result;
				}
			}
			operand = node.Right();
			if (operand != null)
			{
				result = Math.Max(this.Measure(context, operand, pageSource), result);
			}
			return result;
		}
		case CellKind.Array:
		{
			if (pageSource == PageSource.Scalar)
			{
				return 0;
			}
			Token[][] rows = ((ArrayNode)value).Rows();
			// A 1x3 array has rows.Length 1 and rows[0].Length 3, so it ranks 1.
			if (rows.Length > 1 || rows[0].Length > 1)
			{
				return 1;
			}
			return 0;
		}
		case CellKind.Function:
		{
			int result = 0;
			FunctionNode function = (FunctionNode)value;
			FunctionId id = function.Info().Id();
			// These four functions rank at least 1 whatever their arguments are.
			if (id == FunctionId.Trend || id == FunctionId.Growth || id == FunctionId.Rand || id == FunctionId.Offset)
			{
				result = 1;
			}
			ArgumentSourceList sources = function.Info().ArgumentSources();
			Token[] arguments = function.Arguments();
			if (arguments == null)
			{
				return result;
			}
			for (int i = 0; i < arguments.Length; i++)
			{
				if (arguments[i] != null)
				{
					// Once the page source is Scalar it stays Scalar for every descendant;
					// otherwise each argument takes its declared source.
					PageSource argumentSource = pageSource == PageSource.Scalar ? pageSource : sources.Get(i);
					result = Math.Max(this.Measure(context, arguments[i], argumentSource), result);
					if (result == 2)
					{
						return result;
					}
				}
			}
			return result;
		}
		case CellKind.ArrayReference:
			return ((CellArrayReference)value).Measure(context, pageSource);
		case CellKind.Reference:
		{
			CellAnchor anchor = ((ReferenceCellRecord)value).Anchor();
			// An invalid sheet, row, column or book ranks 2 even in a scalar position.
			if (!anchor.IsSheetValid() || !anchor.IsRowValid() || !anchor.IsColumnValid() || !anchor.IsBookValid())
			{
				return 2;
			}
			if (pageSource == PageSource.Scalar)
			{
				return 0;
			}
			if (anchor.RowCount() > 1 || anchor.ColumnCount() > 1)
			{
				return 1;
			}
			return 0;
		}
		default:
			return 0;
		}
	}

	public override void AppendTo(StringBuilder builder, ParseContext context)
	{
		// A cell name gets a sheet prefix when there is no context, when the sheet was given
		// explicitly (index < 0), or when it differs from the context's current sheet.
		if (this.index <= 0)
		{
			Cell cell = (Cell)this.source;
			if (cell.SheetNumber() > 0)
			{
				int sheet = cell.SheetNumber() - 1;
				if (context == null)
				{
					builder.Append(cell.Workbook().Sheet(sheet).Name());
					builder.Append('!');
				}
				else if (this.index < 0 || context.SheetIndex != sheet)
				{
					builder.Append(context.QuoteName(context.Workbook().Sheet(sheet).Name()));
					builder.Append('!');
				}
			}
			builder.Append(cell.Name());
			return;
		}
		ByteSource bytes = (ByteSource)this.source;
		TokenKind kind = bytes.ExternalBook().Kind();
		// For an internal book the sheet range is written only when a context exists, but the '!'
		// is always written.
		if (kind == TokenKind.Internal)
		{
			if (context != null)
			{
				ArrayBounds bounds = context.Workbook().ExternalSheets().Get(this.index - 1);
				ReferenceWriter.AppendSheetRange(context, (int)bounds.Book, (int)bounds.FirstSheet, (int)bounds.LastSheet, builder);
			}
			builder.Append('!');
		}
		else if (kind == TokenKind.External)
		{
			if (context != null && context.UsesBracketedBook())
			{
				builder.Append('[');
				builder.Append(context.QuoteName(context.Workbook().ExternalSheets().BookName(this.index - 1)));
				builder.Append(']');
			}
			else
			{
				string bookName;
				string sheetName;
				bytes.ExternalBook().GetNames(out bookName, out sheetName);
				builder.Append(bookName);
				builder.Append(RecordTableEnumerator.b("", 4));
				builder.Append(sheetName);
			}
			builder.Append('!');
		}
		// The name is quoted only when a context exists and the writer reports that quotes are
		// needed.
		if (context == null || !ReferenceWriter.NeedsQuotes(bytes.Name(), context))
		{
			builder.Append(bytes.Name());
			return;
		}
		builder.Append('\'').Append(bytes.Name()).Append('\'');
	}

	public override bool IsSameAs(Token value)
	{
		if (value.TokenType() != CellKind.ArrayReference)
		{
			return false;
		}
		CellArrayReference other = (CellArrayReference)value;
		// Sources are compared by reference, so two references to the same cell with different
		// sheet indexes still count as the same.
		return this.source == other.source;
	}
}
