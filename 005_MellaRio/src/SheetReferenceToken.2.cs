/*
 * Represents a rectangular cell reference held in a DocumentRange (lsc), optionally paired with a
 * Cell3 expression (lsd). Evaluate reduces the range to one cell by intersecting it with a row and
 * column, then reads that cell from the current sheet, from a sheet chosen by the anchor's juq, or
 * through OffsetCalculator2 when the anchor's jup differs from context.gwc(). ResolveValue instead
 * builds a whole-range result and caches it through context.gvx, keyed by range and anchor.
 * AppendReference writes the reference as A1 or R1C1 text, depending on context.gvl. Most members
 * first call GetSheetAddress, which may replace the anchor with null.
 */
using System;
using System.Text;

internal partial class SheetReferenceToken : Element3
{
	public SheetReferenceToken(DocumentRange range)
	{
		this.lsc = range;
	}

	public DocumentRange Sheet()
	{
		return this.lsc;
	}

	/// <summary>
	/// A null sheet address, including one that GetSheetAddress replaced with null, counts as the
	/// local sheet and gives false.
	/// </summary>
	internal bool IsForeignSheet(EvalContext context)
	{
		CellAddress rect;
		rect = this.GetSheetAddress(context);
		if (rect != null)
		{
			return rect.jup != context.gwc();
		}
		return false;
	}

	public override NodeKind3 ResultType()
	{
		return NodeKind3.Reference;
	}

	public override object Payload()
	{
		return this.lsc;
	}

	public override CellFormat8 GetErrorOperand(EvalContext context)
	{
		return CellFormat8.None;
	}

	public override byte MaxIndex()
	{
		return 255;
	}

	public override Cell3 Expression()
	{
		return this.lsd;
	}

	/// <summary>
	/// Every expression is accepted, including null, which sends Evaluate back to the context's gvo
	/// and gvp position.
	/// </summary>
	public override bool SetExpression(Cell3 expression)
	{
		this.lsd = expression;
		return true;
	}

	/// <summary>
	/// An anchor whose juq and jur differ spans several sheets and cannot yield a single value, so
	/// tev is returned at once.
	/// </summary>
	public override CellValue6 Evaluate(EvalContext context)
	{
		CellAddress rect = this.GetSheetAddress(context);
		CellValue6 result;
		if (rect != null && rect.juq != rect.jur)
		{
			return EmptyValue2.tev;
		}
		if (this.lsd == null)
		{
			return this.EvaluateIntersection(context, rect, context.gvo, (int)context.gvp, true);
		}
		if (!this.lsd.CheckState(context))
		{
			return this.lsd.CreateDefault(context);
		}
		// With no anchor and an owner other than gvm, an address is built from that owner's lhu()
		// value, used as both bounds through gvx(num, num).
		if (rect == null && this.lsd.tpj().afoo() != context.gvm)
		{
			int num = this.lsd.tpj().afoo().lhu();
			rect = context.gvx(num, num);
		}
		result = this.EvaluateIntersection(context, rect, this.lsd.Row2(), this.lsd.Column2(), true);
		// lsd is cleared while SaveRecord runs and restored afterwards, so Expression() returns
		// null for the duration of that call.
		Cell3 expression = this.lsd;
		this.lsd = null;
		expression.SaveRecord(result, context, true);
		this.lsd = expression;
		return result;
	}

	public override CellValue6 EvaluateAt(int row, int column, EvalContext context)
	{
		return this.GetCellValue(context, this.GetSheetAddress(context), this.lsc.StartLine() + row, this.lsc.StartColumn() + column, false);
	}

	/// <summary>
	/// A single-cell range ignores row and column entirely. A single-row range pins the row and
	/// requires the column to lie inside it. For example, row 2 with columns 1 to 4 and column 3
	/// reads (2, 3), while column 5 gives tew. A multi-row range requires the row to be inside and
	/// pins the column only when the range is one column wide.
	/// </summary>
	private CellValue6 EvaluateIntersection(EvalContext context, CellAddress address, int row, int column, bool resolve)
	{
		if (this.lsc.StartLine() == this.lsc.EndLine())
		{
			if (this.lsc.StartColumn() == this.lsc.EndColumn())
			{
				row = this.lsc.StartLine();
				column = this.lsc.StartColumn();
			}
			else
			{
				if (this.lsc.StartColumn() > column || this.lsc.EndColumn() < column)
				{
					return EmptyValue2.tew;
				}
				row = this.lsc.StartLine();
			}
		}
		else
		{
			if (this.lsc.StartLine() > row || this.lsc.EndLine() < row)
			{
				return EmptyValue2.tew;
			}
			if (this.lsc.StartColumn() == this.lsc.EndColumn())
			{
				column = this.lsc.StartColumn();
			}
			else if (this.lsc.StartColumn() > column || this.lsc.EndColumn() < column)
			{
				return EmptyValue2.tew;
			}
		}
		return this.GetCellValue(context, address, row, column, resolve);
	}

	/// <summary>
	/// A null address reads from gvm. A foreign jup goes through OffsetCalculator2.jue. Otherwise
	/// juq selects an entry of gvz(), and an index at or past Count yields tev. resolve chooses
	/// between ResolveCell and plain asux conversion.
	/// </summary>
	private CellValue6 GetCellValue(EvalContext context, CellAddress address, int row, int column, bool resolve)
	{
		Cell3 cell;
		if (address == null)
		{
			cell = context.gvm.lfm().afoi(row, column);
		}
		else if (address.jup != context.gwc())
		{
			return ArrayHelper2.asux(OffsetCalculator2.jue(context.gvz(), (int)address.jup, (int)address.juq, row, column), context);
		}
		else if (address.juq < context.gvz().Count)
		{
			cell = context.gvz().sru((int)address.juq).lfm().afoi(row, column);
		}
		else
		{
			return EmptyValue2.tev;
		}
		if (resolve)
		{
			return this.ResolveCell(cell, context);
		}
		return ArrayHelper2.asux(cell, context);
	}

	/// <summary>
	/// A null cell returns null rather than an empty value. asuy runs first only when the cell has
	/// a record, gvv is set and CheckState passes.
	/// </summary>
	private CellValue6 ResolveCell(Cell3 cell, EvalContext context)
	{
		if (cell == null)
		{
			return null;
		}
		if (cell.HasCellRecord() && context.gvv && cell.CheckState(context))
		{
			ArrayHelper2.asuy(cell, context);
		}
		return cell.CreateDefault(context);
	}

	/// <summary>
	/// When both juq and jur equal 65534 and the block at jup is External, the anchor is dropped.
	/// Callers then take their null-address path.
	/// </summary>
	private CellAddress GetSheetAddress(EvalContext context)
	{
		CellAddress rect = this.lsc.Anchor();
		if (rect != null && rect.juq == 65534 && rect.jur == 65534 && context.gvz().sro().aiuq((int)rect.jup).ancw() == BlockKind.External)
		{
			return null;
		}
		return rect;
	}

	/// <summary>
	/// True when the address is on the local jup but juq points past the end of gvz(). Reduce and
	/// ResolveValue map that case to tev.
	/// </summary>
	internal bool IsInRange(CellAddress address, EvalContext context)
	{
		return address != null && address.jup == context.gwc() && address.juq >= context.gvz().Count;
	}

	public override CellValue6 Reduce(EvalContext context)
	{
		if (this.IsInRange(this.GetSheetAddress(context), context))
		{
			return EmptyValue2.tev;
		}
		return this;
	}

	public override BuildResult ResolveValue(EvalContext context, CellFormat8 format)
	{
		CellAddress rect = this.GetSheetAddress(context);
		if (this.IsInRange(rect, context))
		{
			return new NodeEnumeratorResult((CellValue6)EmptyValue2.tev);
		}
		// With no format, the range is copied only when GetSheetAddress changed the anchor, so lsc
		// itself is never re-anchored.
		if (format == CellFormat8.None)
		{
			DocumentRange range = this.lsc;
			if (rect != this.lsc.Anchor())
			{
				range = new DocumentRange(this.lsc);
				range.Anchor(rect);
			}
			return new ArrayResult(range);
		}
		// For an empty range, only the start cell is read, using the same three-way sheet choice
		// as GetCellValue.
		if (this.lsc.IsEmpty())
		{
			CellValue6 value;
			if (rect == null || rect == context.gvt)
			{
				value = ArrayHelper2.asux(context.gvm.lfm().afoi(this.lsc.StartLine(), this.lsc.StartColumn()), context);
			}
			else if (rect.jup != context.gwc())
			{
				value = ArrayHelper2.asux(OffsetCalculator2.jue(context.gvz(), (int)rect.jup, (int)rect.juq, this.lsc.StartLine(), this.lsc.StartColumn()), context);
			}
			else
			{
				value = ArrayHelper2.asux(context.gvz().sru((int)rect.juq).lfm().afoi(this.lsc.StartLine(), this.lsc.StartColumn()), context);
			}
			return new NodeEnumeratorResult(value, NodeKind3.Reference);
		}
		if (rect == null)
		{
			rect = context.gvt;
		}
		// A cache hit for this range and anchor is returned before anything is built.
		BuildResult result = context.gvx(this.lsc, rect);
		if (result != null)
		{
			return result;
		}
		if (rect == context.gvt)
		{
			result = this.BuildRange(context, context.gvm.lfm());
			context.gvx(this.lsc, rect, result);
			return result;
		}
		// A foreign sheet gets a fresh RangeView, and a null entry is cached for it instead of the
		// view.
		if (rect.jup != context.gwc())
		{
			result = new RangeView(context, this.lsc);
			context.gvx(this.lsc, rect, (BuildResult)null);
			return result;
		}
		RowCollection sheets = context.gvz();
		if (rect.juq == rect.jur)
		{
			result = this.BuildRange(context, sheets.sru((int)rect.juq).lfm());
		}
		else
		{
			// One result per sheet from juq to jur inclusive. For example, juq 2 and jur 4 gives
			// three results, built from sheets 2, 3 and 4.
			BuildResult[] results = new BuildResult[rect.jur - rect.juq + 1];
			for (int i = 0; i < results.Length; i++)
			{
				results[i] = this.BuildRange(context, sheets.sru(rect.juq + i).lfm());
			}
			result = new ArrayValue(results, this.lsc.LineCount(), this.lsc.ColumnCount());
		}
		context.gvx(this.lsc, rect, result);
		return result;
	}

	/// <summary>
	/// A one-line range walks a single row cursor. A missing row yields an EmptyValue that is
	/// ColumnCount wide and one high. Taller ranges use RangeValue over the full rectangle.
	/// </summary>
	private BuildResult BuildRange(EvalContext context, Workbook2 cells)
	{
		if (this.lsc.LineCount() == 1)
		{
			CellCursor cursor = cells.afox(this.lsc.StartLine());
			if (cursor == null)
			{
				return new EmptyValue((CellValue6[])null, false, 0, this.lsc.ColumnCount(), 0, 1, NodeKind3.Reference);
			}
			return new IndexRangeCursor(context, cursor, this.lsc.StartColumn(), this.lsc.EndColumn());
		}
		return new RangeValue(context, cells, this.lsc.StartLine(), this.lsc.StartColumn(), this.lsc.EndLine(), this.lsc.EndColumn());
	}

	/// <summary>
	/// The anchor and '!' come first. A null context skips both the whole-row and whole-column
	/// forms and writes the plain A1 form.
	/// </summary>
	public override void AppendReference(StringBuilder builder, EvalContext context)
	{
		int stringKey = 6;
		if (this.lsc.Anchor() != null)
		{
			if (context == null)
			{
				FormulaTextHelper.jty(this.lsc.Anchor(), builder);
			}
			else
			{
				FormulaTextHelper.jty(context, this.lsc.Anchor(), builder);
			}
			builder.Append('!');
		}
		// A whole-row reference spans column 0 to gwh() with matching IsExpanded and IsAnnotated
		// flags. Rows are written 1-based, so StartLine 3 to EndLine 5 gives "4:6" in A1 style.
		if (context != null && this.lsc.StartColumn() == 0 && this.lsc.IsExpanded() == this.lsc.IsAnnotated() && this.lsc.EndColumn() == context.gwh())
		{
			if (context.gvl)
			{
				if (this.lsc.IsVisible())
				{
					builder.Append('$');
				}
				builder.Append(this.lsc.StartLine() + 1);
				builder.Append(':');
				if (this.lsc.IsSelectable())
				{
					builder.Append('$');
				}
				builder.Append(this.lsc.EndLine() + 1);
				return;
			}
			builder.Append('R');
			if (this.lsc.IsVisible())
			{
				builder.Append(this.lsc.StartLine() + 1);
			}
			else
			{
				builder.Append('[');
				// Relative rows are written as offsets from gvo. For example, StartLine 5 with gvo
				// 3 gives "[2]".
				builder.Append(this.lsc.StartLine() - context.gvo);
				builder.Append(']');
			}
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			if (this.lsc.IsSelectable())
			{
				builder.Append(this.lsc.EndLine() + 1);
			}
			else
			{
				builder.Append('[');
				builder.Append(this.lsc.EndLine() - context.gvo);
				builder.Append(']');
			}
			return;
		}
		if (context != null && this.lsc.StartLine() == 0 && this.lsc.IsVisible() == this.lsc.IsSelectable() && this.lsc.EndLine() == context.gwg())
		{
			if (context.gvl)
			{
				if (this.lsc.IsExpanded())
				{
					builder.Append('$');
				}
				builder.Append(DateConverter3.atxu(this.lsc.StartColumn()));
				builder.Append(':');
				if (this.lsc.IsAnnotated())
				{
					builder.Append('$');
				}
				builder.Append(DateConverter3.atxu(this.lsc.EndColumn()));
				return;
			}
			builder.Append('C');
			if (this.lsc.IsExpanded())
			{
				builder.Append(this.lsc.StartColumn() + 1);
			}
			else
			{
				builder.Append('[');
				builder.Append(this.lsc.StartColumn() - context.gvp);
				builder.Append(']');
			}
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			if (this.lsc.IsAnnotated())
			{
				builder.Append(this.lsc.EndColumn() + 1);
			}
			else
			{
				builder.Append('[');
				builder.Append(this.lsc.EndColumn() - context.gvp);
				builder.Append(']');
			}
			return;
		}
		// A single cell that is not marked stops after the first corner. Otherwise the second
		// corner is appended.
		bool isArea = this.lsc.IsMarked() || this.lsc.StartLine() != this.lsc.EndLine() || this.lsc.StartColumn() != this.lsc.EndColumn();
		if (context == null || context.gvl)
		{
			if (this.lsc.IsExpanded())
			{
				builder.Append('$');
			}
			builder.Append(DateConverter3.atxu(this.lsc.StartColumn()));
			if (this.lsc.IsVisible())
			{
				builder.Append('$');
			}
			builder.Append(this.lsc.StartLine() + 1);
			if (!isArea)
			{
				return;
			}
			builder.Append(':');
			if (this.lsc.IsAnnotated())
			{
				builder.Append('$');
			}
			builder.Append(DateConverter3.atxu(this.lsc.EndColumn()));
			if (this.lsc.IsSelectable())
			{
				builder.Append('$');
			}
			builder.Append(this.lsc.EndLine() + 1);
			return;
		}
		// In R1C1 form, absolute parts are written 1-based, and relative parts as bracketed
		// offsets from gvo for rows and gvp for columns.
		builder.Append('R');
		if (this.lsc.IsVisible())
		{
			builder.Append(this.lsc.StartLine() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.lsc.StartLine() - context.gvo);
			builder.Append(']');
		}
		builder.Append('C');
		if (this.lsc.IsExpanded())
		{
			builder.Append(this.lsc.StartColumn() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.lsc.StartColumn() - context.gvp);
			builder.Append(']');
		}
		if (!isArea)
		{
			return;
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		if (this.lsc.IsSelectable())
		{
			builder.Append(this.lsc.EndLine() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.lsc.EndLine() - context.gvo);
			builder.Append(']');
		}
		builder.Append('C');
		if (this.lsc.IsAnnotated())
		{
			builder.Append(this.lsc.EndColumn() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.lsc.EndColumn() - context.gvp);
			builder.Append(']');
		}
	}
}
