/*
 * Represents a named reference inside a parsed formula and evaluates it on demand from either a
 * Workbook source or a Worksheet source, telling the two apart by the sign of sheetIndex.
 * Evaluation runs from ResolveValue through Simplify into ParseDefinition and Prepare. Parsed
 * definitions are cached per source in the EvalContext, and values pass through the attached store
 * Operand when one exists. GetReferenceClass ranks a definition so Simplify can choose whether to
 * cache the evaluated result, the raw definition, or nothing. AppendAddress writes the name back
 * as text with its sheet or book qualifier.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class NameToken : BaseToken
{
	/// <summary>
	/// A non-negative index is stored negated and shifted so it is always negative (index 0 gives
	/// -1, index 3 gives -4), which keeps IsLocal false; a negative index leaves sheetIndex
	/// untouched.
	/// </summary>
	public NameToken(Workbook workbook, int index)
	{
		this.source = workbook;
		if (index > -1)
		{
			this.sheetIndex = -index - 1;
		}
	}

	/// <summary>
	/// Storing index + 1 makes any index of 0 or more positive, so IsLocal is true; later code
	/// subtracts 1 to get back the extern-sheet entry.
	/// </summary>
	public NameToken(Worksheet worksheet, int index)
	{
		this.sheetIndex = index + 1;
		this.source = worksheet;
	}

	/// <summary>
	/// A positive value marks a Worksheet source, and the casts in GetFormulaData and AppendAddress
	/// depend on that.
	/// </summary>
	public bool IsLocal()
	{
		return this.sheetIndex > 0;
	}

	public override TokenKind GetTokenKind()
	{
		return TokenKind.Name;
	}

	public override object GetSource()
	{
		return this.source;
	}

	/// <summary>
	/// Local tokens return default options without parsing; otherwise the options come from the
	/// cached or freshly parsed definition.
	/// </summary>
	public override CalcOptions GetOptions(EvalContext context)
	{
		if (this.IsLocal())
		{
			return CalcOptions.Default;
		}
		ArrayItem item = this.GetDefinition(context);
		if (item != null)
		{
			return item.GetOptions(context);
		}
		return CalcOptions.Default;
	}

	/// <summary>
	/// Any nonzero sheetIndex returns 57, including the negative values set by the Workbook
	/// constructor; only zero returns 35.
	/// </summary>
	public override byte GetKind()
	{
		if (this.sheetIndex != 0)
		{
			return 57;
		}
		return 35;
	}

	public override TokenNode GetInner()
	{
		return this.inner;
	}

	public override void SetInner(TokenNode node)
	{
		this.inner = node;
	}

	public override Operand GetStore()
	{
		return this.store;
	}

	/// <summary>
	/// Always accepts the operand and replaces any earlier one; a non-null store switches
	/// ResolveValue, Simplify and Prepare onto their store paths.
	/// </summary>
	public override bool SetCache(Operand operand)
	{
		this.store = operand;
		return true;
	}

	/// <summary>
	/// Takes the value from inner when it already holds one. Otherwise it evaluates freshly when
	/// there is no store, or reads the store after refreshing it when it is dirty. The result is
	/// written back to inner so the next call takes the first branch.
	/// </summary>
	public virtual ArrayItem ResolveValue(EvalContext context)
	{
		if (this.inner != null && this.inner.HasValue(context))
		{
			return this.inner.GetValue();
		}
		ArrayItem item;
		if (this.store == null)
		{
			item = this.Prepare(this.Simplify(context), context);
			// Skips re-resolving when Prepare hands back this same token, which would otherwise
			// call itself again.
			if (item != null && (object)item != this)
			{
				item = item.ResolveValue(context);
			}
		}
		else
		{
			if (this.store.IsDirty(context))
			{
				// store stays null while the definition is evaluated and written, so Simplify and
				// Prepare take their no-store paths instead of going back into this operand; it is
				// restored afterward.
				Operand saved = this.store;
				this.store = null;
				saved.SetValue(this.Prepare(this.Simplify(context), context), context, true);
				this.store = saved;
			}
			item = this.store.GetValue(context);
		}
		if (this.inner != null)
		{
			this.inner.SetValue(context, item);
		}
		return item;
	}

	/// <summary>
	/// Returns the store's value once it is no longer pending. Otherwise it uses the per-source
	/// cache in the context, parsing and classifying the definition on a miss, and finally passes
	/// the result into a pending store.
	/// </summary>
	public override ArrayItem Simplify(EvalContext context)
	{
		if (this.store != null && !this.store.IsPending(context))
		{
			return this.store.GetValue(context);
		}
		// A cached EmptyCells.Empty marks a definition that evaluated to null, which differs from
		// a cache miss; it is turned back into null below.
		ArrayItem item = context.GetCachedName(this.source);
		if (item == null)
		{
			item = this.ParseDefinition(context, true);
			if (item == null)
			{
				// A missing definition is cached as a name error so later lookups skip parsing.
				item = EmptyCells.NameError;
				context.SetCachedName(this.source, item);
			}
			else if (!context.IsNameInProgress(this.source))
			{
				// When the context reports this source as in progress, the raw parsed definition
				// is returned without adjustment or caching.
				item = this.AdjustWorkbookScope(item, context);
				// Class 0 caches the evaluated result, or the Empty marker when that result is
				// null. Class 1 caches the unevaluated definition, and class 2 removes any entry
				// so every use evaluates again.
				int referenceClass = this.GetReferenceClass(context, item, CalcOptions.Default);
				switch (referenceClass)
				{
				case 0:
					item = this.AdjustWorkbookScope(this.Prepare(item, context), context);
					if (item != null)
					{
						context.SetCachedName(this.source, item);
					}
					else
					{
						context.SetCachedName(this.source, EmptyCells.Empty);
					}
					break;
				case 1:
					context.SetCachedName(this.source, item);
					break;
				case 2:
					context.RemoveCachedName(this.source);
					break;
				}
			}
		}
		else if (item == EmptyCells.Empty)
		{
			item = null;
		}
		if (this.store != null && this.store.IsPending(context))
		{
			if (item != null)
			{
				item = this.Prepare(item, context);
			}
			// If the item does not take the store through SetCache, the value is set directly,
			// with store briefly null as in ResolveValue.
			if (item == null || !item.SetCache(this.store))
			{
				Operand saved = this.store;
				this.store = null;
				saved.SetValue(item, context, true);
				this.store = saved;
			}
		}
		return item;
	}

	/// <summary>
	/// With a store, the item is written into it under a name context and the store's value is
	/// returned. Without one, a null item gives null, and list and function items are simplified
	/// under a name context while other kinds use the caller's context; the result is then
	/// scope-adjusted.
	/// </summary>
	private ArrayItem Prepare(ArrayItem item, EvalContext context)
	{
		if (this.store != null)
		{
			context = this.CreateContext(context);
			Operand saved = this.store;
			this.store = null;
			saved.SetValue(item, context, false);
			this.store = saved;
			return saved.GetValue(context);
		}
		if (item == null)
		{
			return null;
		}
		switch (item.GetNodeKind())
		{
		case TokenKind.List:
		case TokenKind.Function:
			context = this.CreateContext(context);
			break;
		}
		item = item.Simplify(context);
		return this.AdjustWorkbookScope(item, context);
	}

	private ArrayItem AdjustWorkbookScope(ArrayItem item, EvalContext context)
	{
		if (item != null)
		{
			// Only a Reference from a non-local Workbook source with a positive sheet index is
			// rewritten, and only when both sheet bounds are 65534 and the link is the workbook
			// itself. It then points at that source's sheet, so a sheet index of 3 gives sheet 2.
			if (item.GetNodeKind() == TokenKind.Reference && !this.IsLocal() && ((Workbook)this.source).GetSheetIndex() > 0)
			{
				AreaBuilder area = ((BorderFormatter)item).GetRange();
				CellCoordinate sheets = area.GetSheets();
				if (sheets != null && sheets.FirstSheet == 65534 && sheets.LastSheet == 65534 && context.GetBook().GetSupBooks().GetItem(sheets.BookIndex).GetLinkType() == FieldType.SelfBook)
				{
					area = new AreaBuilder(area);
					int localSheet = ((Workbook)this.source).GetSheetIndex() - 1;
					area.SetSheets(context.CreateSheetRange(context.GetSelfBookIndex(), localSheet, localSheet));
					item = new BorderFormatter(area);
				}
			}
		}
		return item;
	}

	private EvalContext CreateContext(EvalContext context)
	{
		// The store, if any, configures the child context first, so the four assignments below
		// override whatever it set for those properties.
		EvalContext result = new EvalContext(context);
		if (this.store != null)
		{
			this.store.Configure(result);
		}
		result.ReferenceMode = 2;
		result.ValueMode = 2;
		result.Owner = this.source;
		result.Mode = AccessMode.DefinedName;
		return result;
	}

	private ArrayItem GetDefinition(EvalContext context)
	{
		// Unlike ParseDefinition, this parses with the caller's context rather than a name context
		// and never writes the parse into the cache.
		ArrayItem item = context.GetCachedName(this.source);
		if (item != null)
		{
			return item;
		}
		return new TokenParser(context).Parse(this.GetFormulaData(), 0, -1, false);
	}

	public override AreaSubset BuildBorders(EvalContext context, CalcOptions options)
	{
		context = this.CreateContext(context);
		ArrayItem item = this.AdjustWorkbookScope(this.Simplify(context), context);
		if (item != null)
		{
			return item.BuildBorders(context, options);
		}
		// A definition that evaluates to null yields a BindResult wrapping null rather than
		// throwing.
		return new BindResult((ArrayItem)null);
	}

	public override ArrayItem ApplyAt(int row, int column, EvalContext context)
	{
		ArrayItem item = this.Simplify(context);
		if (item != null)
		{
			return item.ApplyAt(row, column, context);
		}
		return null;
	}

	/// <summary>
	/// Non-local names go through TokenParser. Local names read one token directly from the raw
	/// bytes at offset 2 for an external context or 4 otherwise, then read 16-bit unsigned values
	/// at fixed distances from it. Unknown codes give a name error.
	/// </summary>
	private ArrayItem ParseDefinition(EvalContext context, bool inDefinition)
	{
		byte[] data = this.GetFormulaData();
		if (data == null)
		{
			return EmptyCells.NameError;
		}
		if (!this.IsLocal())
		{
			return new TokenParser(this.CreateContext(context)).Parse(this.GetFormulaData(), 0, -1, inDefinition);
		}
		int offset = context.IsExternalContext() ? 2 : 4;
		byte code = data[offset];
		switch (code)
		{
		case 28:
			return ArrayComparer.FromErrorCode(data[offset + 1]);
		case 58:
		case 90:
		case 122:
		{
			AreaBuilder cell = new AreaBuilder();
			cell.SetSheets(context.CreateSheetRange(context.GetBook().GetExternSheets().GetEntry(this.sheetIndex - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
			cell.SetFirstRow(BitConverter.ToUInt16(data, offset + 5));
			// The mask keeps the low 14 bits of the column word.
			cell.SetFirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
			byte flags = data[offset + 8];
			// A clear 128 bit makes the row absolute, and a clear 64 bit makes the column
			// absolute.
			cell.SetFirstRowAbsolute((flags & 128) == 0);
			cell.SetFirstColumnAbsolute((flags & 64) == 0);
			cell.MakeSingleCell();
			return new BorderFormatter(cell);
		}
		case 59:
		case 91:
		case 123:
		{
			AreaBuilder area = new AreaBuilder();
			area.SetSheets(context.CreateSheetRange(context.GetBook().GetExternSheets().GetEntry(this.sheetIndex - 1).BookIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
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
			return new BorderFormatter(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// The error carries the extern-sheet entry named by the word just after the token
			// byte.
			return new EmptyCells(ErrorCode2.Ref, context.GetBook().GetExternSheets().GetEntry(BitConverter.ToUInt16(data, offset + 1)));
		}
		return EmptyCells.NameError;
	}

	private byte[] GetFormulaData()
	{
		if (this.sheetIndex > 0)
		{
			return ((Worksheet)this.source).GetFormulaData();
		}
		return ((Workbook)this.source).GetFormulaData();
	}

	/// <summary>
	/// A name with no definition ranks as class 0.
	/// </summary>
	private int GetReferenceClass(EvalContext context, CalcOptions options)
	{
		ArrayItem item = this.GetDefinition(context);
		if (item != null)
		{
			return this.GetReferenceClass(context, item, options);
		}
		return 0;
	}

	/// <summary>
	/// Classes rank 0 &lt; 1 &lt; 2 and combine by maximum, returning early at 2 since nothing
	/// ranks higher. Any relative row or column in a reference gives 2. Outside array options, an
	/// absolute multi-cell range gives 1, as does a multi-cell array or a Trend, Growth, Rand or
	/// RandBetween call; for example, an absolute one-row, two-column range ranks 1.
	/// </summary>
	private int GetReferenceClass(EvalContext context, ArrayItem item, CalcOptions options)
	{
		switch (item.GetNodeKind())
		{
		case TokenKind.List:
		{
			ExpressionSource expression = (ExpressionSource)item;
			int result = 0;
			ArrayItem operand = expression.GetFirst();
			if (operand != null)
			{
				result = Math.Max(this.GetReferenceClass(context, operand, options), result);
				if (result == 2)
				{
					return result;
				}
			}
			operand = expression.GetSecond();
			if (operand != null)
			{
				result = Math.Max(this.GetReferenceClass(context, operand, options), result);
			}
			return result;
		}
		case TokenKind.Array:
		{
			if (options == CalcOptions.Array)
			{
				return 0;
			}
			ArrayItem[][] cells = ((CellGrid)item).Cells();
			if (cells.Length > 1 || cells[0].Length > 1)
			{
				return 1;
			}
			return 0;
		}
		case TokenKind.Function:
		{
			int result = 0;
			ArrayConstant function = (ArrayConstant)item;
			OpCode opCode = function.Source().GetOpCode();
			if (opCode == OpCode.Trend || opCode == OpCode.Growth || opCode == OpCode.Rand || opCode == OpCode.RandBetween)
			{
				result = 1;
			}
			FunctionInfo info = function.Source().GetFunctionInfo();
			ArrayItem[] elements = function.Elements();
			if (elements == null || elements.Length <= 0)
			{
				return result;
			}
			for (int i = 0; i < elements.Length; i++)
			{
				if (elements[i] == null)
				{
					continue;
				}
				// Array options pass down to every argument; otherwise each argument takes the
				// function's options for its position.
				CalcOptions elementOptions = (options == CalcOptions.Array) ? options : info.GetParameterOptions(i);
				result = Math.Max(this.GetReferenceClass(context, elements[i], elementOptions), result);
				if (result == 2)
				{
					return result;
				}
			}
			return result;
		}
		case TokenKind.Name:
			return ((NameToken)item).GetReferenceClass(context, options);
		case TokenKind.Reference:
		{
			AreaBuilder area = ((BorderFormatter)item).GetRange();
			if (!area.IsFirstRowAbsolute() || !area.IsFirstColumnAbsolute() || !area.IsLastRowAbsolute() || !area.IsLastColumnAbsolute())
			{
				return 2;
			}
			if (options == CalcOptions.Array)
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
		}
		return 0;
	}

	/// <summary>
	/// Worksheet sources write a qualifier chosen by link type, then the sheet name in quotes when
	/// needed. Workbook sources with a sheet index write that sheet first, except when sheetIndex
	/// is not negative and the context is already on that sheet.
	/// </summary>
	public override void AppendAddress(StringBuilder builder, EvalContext context)
	{
		int num = 0;
		if (this.sheetIndex > 0)
		{
			Worksheet worksheet = (Worksheet)this.source;
			FieldType linkType = worksheet.GetLink().GetLinkType();
			if (linkType == FieldType.Sheet)
			{
				// Without a context the sheet range is left out, but the '!' is still appended.
				if (context != null)
				{
					CellCoordinate entry = context.GetBook().GetExternSheets().GetEntry(this.sheetIndex - 1);
					RefFormatter.AppendSheetRange(context, entry.BookIndex, entry.FirstSheet, entry.LastSheet, builder);
				}
				builder.Append('!');
			}
			else if (linkType == FieldType.External)
			{
				// The book name goes in brackets only when the context asks for it; otherwise the
				// link's two name parts are written.
				if (context != null && context.IncludeBookName())
				{
					builder.Append('[');
					builder.Append(context.FormatSheetName(context.GetBook().GetExternSheets().GetBookName(this.sheetIndex - 1)));
					builder.Append(']');
				}
				else
				{
					string text;
					string str;
					worksheet.GetLink().GetNames(out text, out str);
					builder.Append(text);
					builder.Append(BordersCollectionArrayWrapper.b("", num));
					builder.Append(str);
				}
				builder.Append('!');
			}
			if (context != null && RefFormatter.NeedsQuotes(worksheet.GetName(), context))
			{
				builder.Append('\'').Append(worksheet.GetName()).Append('\'');
				return;
			}
			builder.Append(worksheet.GetName());
			return;
		}
		Workbook workbook = (Workbook)this.source;
		if (workbook.GetSheetIndex() > 0)
		{
			int localSheet = workbook.GetSheetIndex() - 1;
			if (context == null)
			{
				builder.Append(workbook.GetOwnerBook().GetSheet(localSheet).GetName());
				builder.Append('!');
			}
			else if (this.sheetIndex < 0 || context.CurrentSheet != localSheet)
			{
				builder.Append(context.FormatSheetName(context.GetBook().GetSheet(localSheet).GetName()));
				builder.Append('!');
			}
		}
		builder.Append(workbook.GetName());
	}

	public override bool IsSameAs(ArrayItem item)
	{
		if (item.GetNodeKind() != TokenKind.Name)
		{
			return false;
		}
		NameToken other = (NameToken)item;
		// Compares by source object alone, so two tokens built from one Workbook with different
		// indexes still count as the same.
		return this.source == other.source;
	}
}
