/*
 * Represents a rectangular cell reference inside a parsed formula and turns it into single values,
 * cached evaluation nodes or formula text. Evaluate and ResolveAt pick one cell of the range,
 * either projected from the current row and column or at an explicit offset. They read it from the
 * context's own sheet, from a sheet of fmf(), or through RangeHelper.ihp when the reference's iia
 * differs from fmi(). BuildNode instead builds a node for the whole range and caches it in the
 * context, keyed by range and sheet reference. Almost every path starts with GetSheetReference,
 * and AppendTo writes A1 or R1C1 text depending on context.flr.
 */
using System;
using System.Text;

internal class RangeReferenceNode : ExpressionBase
{
	/// <summary>
	/// The referenced area. BuildNode copies it rather than changing it when it needs to substitute
	/// a different sheet reference.
	/// </summary>
	private AreaReference range;

	/// <summary>
	/// Optional attached expression; when it is set, Evaluate takes its row and column from sat()
	/// and sau() instead of from the context.
	/// </summary>
	private Expression expression;

	public RangeReferenceNode(AreaReference range)
	{
		this.range = range;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AreaReference Range()
	{
		return this.range;
	}

	/// <summary>
	/// True only when an effective sheet reference exists and its iia differs from context.fmi(); a
	/// null reference gives false.
	/// </summary>
	internal bool IsDifferentRow(EvalContext context)
	{
		CellRef sheetRef = this.GetSheetReference(context);
		if (sheetRef != null)
		{
			return sheetRef.iia != context.fmi();
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TokenType Kind()
	{
		return TokenType.Reference;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object GetValue()
	{
		return this.range;
	}

	public override FormulaValue TryGetResult(EvalContext context)
	{
		return FormulaValue.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte NoIndex()
	{
		return byte.MaxValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override Expression CurrentExpression()
	{
		return this.expression;
	}

	/// <summary>
	/// Always accepts the new expression, including null, which restores the context-based path in
	/// Evaluate.
	/// </summary>
	public override bool TrySetExpression(Expression expression)
	{
		this.expression = expression;
		return true;
	}

	public override EvaluatedValue Evaluate(EvalContext context)
	{
		CellRef sheetRef = this.GetSheetReference(context);
		// A sheet reference spanning more than one sheet (iib != iic) cannot give one value here,
		// so rpy is returned at once.
		if (sheetRef != null && sheetRef.iib != sheetRef.iic)
		{
			return ErrorOperand.rpy;
		}
		if (this.expression == null)
		{
			// Without an attached expression, the cell is chosen by the context's flu row and flv
			// column.
			return this.ResolveInRange(context, sheetRef, context.flu, (int)context.flv, true);
		}
		if (!this.expression.sak(context))
		{
			return this.expression.sah(context);
		}
		// With no explicit sheet, an expression whose adym() sheet is not the context's fls is
		// pinned to that sheet through a single-sheet reference built from its jus() index.
		if (sheetRef == null && !object.ReferenceEquals(this.expression.sam().adym(), context.fls))
		{
			int sheetIndex = this.expression.sam().adym().jus();
			sheetRef = context.fmd(sheetIndex, sheetIndex);
		}
		EvaluatedValue result = this.ResolveInRange(context, sheetRef, this.expression.sat(), this.expression.sau(), true);
		// The field is cleared while sak receives the result, so any re-entrant Evaluate on this
		// node during that call takes the context-based path; it is restored afterwards.
		Expression current = this.expression;
		this.expression = null;
		current.sak(result, context, true);
		this.expression = current;
		return result;
	}

	public override EvaluatedValue ResolveAt(int rowOffset, int columnOffset, EvalContext context)
	{
		// Offsets count from the range's top-left corner without bounds checks or evaluation:
		// offsets (1,2) on a range starting at (3,0) read cell (4,2).
		return this.ResolveCell(context, this.GetSheetReference(context), rowOffset + this.range.abbn(), columnOffset + this.range.abbq(), false);
	}

	/// <summary>
	/// Projects the requested position onto the range. A multi-row range needs the row inside
	/// abbn()..abbt(); a single column then forces its column, while a multi-column range needs the
	/// column inside abbq()..abbv(). For rows 2..5 in column 3, a request at (4,7) reads (4,3), and
	/// (6,3) gives rpz.
	/// </summary>
	private EvaluatedValue ResolveInRange(EvalContext context, CellRef sheetRef, int row, int column, bool evaluate)
	{
		if (this.range.abbn() != this.range.abbt())
		{
			if (this.range.abbn() > row || this.range.abbt() < row)
			{
				return ErrorOperand.rpz;
			}
			if (this.range.abbq() == this.range.abbv())
			{
				column = this.range.abbq();
			}
			else if (this.range.abbq() > column || this.range.abbv() < column)
			{
				return ErrorOperand.rpz;
			}
		}
		else if (this.range.abbq() == this.range.abbv())
		{
			row = this.range.abbn();
			column = this.range.abbq();
		}
		else
		{
			// A single-row range keeps an in-bounds column and forces its row: row 2, columns
			// 1..4, and a request at (9,3) reads (2,3).
			if (this.range.abbq() > column || this.range.abbv() < column)
			{
				return ErrorOperand.rpz;
			}
			row = this.range.abbn();
		}
		return this.ResolveCell(context, sheetRef, row, column, evaluate);
	}

	/// <summary>
	/// Only the fmf() sheet and fls branches honour evaluate; the RangeHelper.ihp branch always
	/// goes through arct.
	/// </summary>
	private EvaluatedValue ResolveCell(EvalContext context, CellRef sheetRef, int row, int column, bool evaluate)
	{
		if (sheetRef != null)
		{
			if (sheetRef.iia != context.fmi())
			{
				return ParseHelper.arct(RangeHelper.ihp(context.fmf(), (int)sheetRef.iia, (int)sheetRef.iib, row, column), context);
			}
			// A sheet index at or past fmf().Count gives rpy instead of indexing out of range.
			if (sheetRef.iib >= context.fmf().Count)
			{
				return ErrorOperand.rpy;
			}
			Expression sheetCell = context.fmf().rcs((int)sheetRef.iib).jsl().adyg(row, column);
			if (!evaluate)
			{
				return ParseHelper.arct(sheetCell, context);
			}
			return this.EvaluateExpression(sheetCell, context);
		}
		Expression cell = context.fls.jsl().adyg(row, column);
		if (!evaluate)
		{
			return ParseHelper.arct(cell, context);
		}
		return this.EvaluateExpression(cell, context);
	}

	/// <summary>
	/// An absent cell gives null. When saw() holds, context.fmb is set and sak passes, arcu runs on
	/// the cell before its sah value is read.
	/// </summary>
	private EvaluatedValue EvaluateExpression(Expression cell, EvalContext context)
	{
		if (cell == null)
		{
			return null;
		}
		if (cell.saw() && context.fmb && cell.sak(context))
		{
			ParseHelper.arcu(cell, context);
		}
		return cell.sah(context);
	}

	private CellRef GetSheetReference(EvalContext context)
	{
		CellRef sheetRef = this.range.abbm();
		// A reference whose iib and iic both equal 65534 and whose ahej entry for iia is
		// CellKind.Internal counts as no sheet reference, so it resolves against the context's own
		// sheet.
		if (sheetRef != null && sheetRef.iib == 65534 && sheetRef.iic == 65534)
		{
			if (context.fmf().rct().ahej((int)sheetRef.iia).allu() == CellKind.Internal)
			{
				sheetRef = null;
			}
		}
		return sheetRef;
	}

	internal bool IsOutOfRange(CellRef sheetRef, EvalContext context)
	{
		// Null references are never out of range; otherwise the reference must point within fmi()
		// at a sheet index not below fmf().Count.
		return sheetRef != null && sheetRef.iia == context.fmi() && sheetRef.iib >= context.fmf().Count;
	}

	public override EvaluatedValue Normalize(EvalContext context)
	{
		if (this.IsOutOfRange(this.GetSheetReference(context), context))
		{
			return ErrorOperand.rpy;
		}
		return this;
	}

	public override EvalResult BuildNode(EvalContext context, FormulaValue mode)
	{
		CellRef sheetRef = this.GetSheetReference(context);
		if (this.IsOutOfRange(sheetRef, context))
		{
			return new ErrorResult((EvaluatedValue)ErrorOperand.rpy);
		}
		// With mode None the reference itself becomes a constant; when a substituted sheet
		// reference differs from the stored one, a copy receives it through abbl.
		if (mode == FormulaValue.None)
		{
			AreaReference reference = this.range;
			if (!object.ReferenceEquals(sheetRef, this.range.abbm()))
			{
				reference = new AreaReference(this.range);
				reference.abbl(sheetRef);
			}
			return new ConstantNode(reference);
		}
		// When abbw() holds, only the top-left cell (abbn(), abbq()) is read, from the same three
		// sources as ResolveCell.
		if (this.range.abbw())
		{
			EvaluatedValue value;
			if (sheetRef == null || object.ReferenceEquals(sheetRef, context.flz))
			{
				value = ParseHelper.arct(context.fls.jsl().adyg(this.range.abbn(), this.range.abbq()), context);
			}
			else if (sheetRef.iia != context.fmi())
			{
				value = ParseHelper.arct(RangeHelper.ihp(context.fmf(), (int)sheetRef.iia, (int)sheetRef.iib, this.range.abbn(), this.range.abbq()), context);
			}
			else
			{
				value = ParseHelper.arct(context.fmf().rcs((int)sheetRef.iib).jsl().adyg(this.range.abbn(), this.range.abbq()), context);
			}
			return new ErrorResult(value, TokenType.Reference);
		}
		if (sheetRef == null)
		{
			// context.flz stands in for a missing sheet reference, so the cache lookup and the
			// same-sheet test below have a key to compare.
			sheetRef = context.flz;
		}
		// A cache hit for this range and sheet reference skips building.
		EvalResult node = context.fmd(this.range, sheetRef);
		if (node != null)
		{
			return node;
		}
		if (object.ReferenceEquals(sheetRef, context.flz))
		{
			node = this.CreateSourceNode(context, context.fls.jsl());
			context.fmd(this.range, sheetRef, node);
			return node;
		}
		if (sheetRef.iia != context.fmi())
		{
			// For a reference whose iia differs, a fresh ExternalReferenceNode is returned and a
			// null entry is stored for the key, so later lookups build again.
			node = new ExternalReferenceNode(context, this.range);
			context.fmd(this.range, sheetRef, (EvalResult)null);
			return node;
		}
		SheetData sheets = context.fmf();
		if (sheetRef.iib == sheetRef.iic)
		{
			node = this.CreateSourceNode(context, sheets.rcs((int)sheetRef.iib).jsl());
		}
		else
		{
			// Sheets iib..iic each get one node: iib 2 and iic 4 give three nodes combined into an
			// ArrayNode.
			EvalResult[] nodes = new EvalResult[sheetRef.iic - sheetRef.iib + 1];
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes[i] = this.CreateSourceNode(context, sheets.rcs(sheetRef.iib + i).jsl());
			}
			node = new ArrayNode(nodes, this.range.abbx(), this.range.abbl());
		}
		context.fmd(this.range, sheetRef, node);
		return node;
	}

	private EvalResult CreateSourceNode(EvalContext context, AreaSource source)
	{
		// When abbx() is not 1 the full bounds become a RangeNode. Otherwise only row abbn() is
		// fetched, and it is wrapped in an AreaNode over columns abbq()..abbv(), or in an
		// EmptyNode when the source has no such row.
		if (this.range.abbx() != 1)
		{
			return new RangeNode(context, source, this.range.abbn(), this.range.abbq(), this.range.abbt(), this.range.abbv());
		}
		ReferenceSource rowSource = source.adyv(this.range.abbn());
		if (rowSource != null)
		{
			return new AreaNode(context, rowSource, this.range.abbq(), this.range.abbv());
		}
		return new EmptyNode((EvaluatedValue[])null, false, 0, this.range.abbl(), 0, 1, TokenType.Reference);
	}

	/// <summary>
	/// The sheet prefix and '!' come first. With a context, a range from column 0 to fmn() whose
	/// abbr() and abbs() agree is written as rows only, and one from row 0 to fmm() as columns
	/// only.
	/// </summary>
	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		if (this.range.abbm() != null)
		{
			if (context == null)
			{
				FormatUtil.ihj(this.range.abbm(), builder);
			}
			else
			{
				FormatUtil.ihj(context, this.range.abbm(), builder);
			}
			builder.Append('!');
		}
		if (context != null)
		{
			if (this.range.abbq() == 0 && this.range.abbr() == this.range.abbs() && this.range.abbv() == context.fmn())
			{
				// context.flr selects plain numbering: an absolute row 4 writes $5. Otherwise
				// relative rows are bracketed offsets from flu, so row 4 with flu 2 writes [2].
				if (context.flr)
				{
					if (this.range.abbp())
					{
						builder.Append('$');
					}
					builder.Append(this.range.abbn() + 1);
					builder.Append(':');
					if (this.range.abbu())
					{
						builder.Append('$');
					}
					builder.Append(this.range.abbt() + 1);
				}
				else
				{
					builder.Append('R');
					if (this.range.abbp())
					{
						builder.Append(this.range.abbn() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(this.range.abbn() - context.flu);
						builder.Append(']');
					}
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
					if (this.range.abbu())
					{
						builder.Append(this.range.abbt() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(this.range.abbt() - context.flu);
						builder.Append(']');
					}
				}
				return;
			}
			if (this.range.abbn() == 0 && this.range.abbp() == this.range.abbu() && this.range.abbt() == context.fmm())
			{
				// Columns use ColumnLabel.asfn labels in the flr form, and 1-based numbers or
				// bracketed offsets from flv otherwise.
				if (context.flr)
				{
					if (this.range.abbr())
					{
						builder.Append('$');
					}
					builder.Append(ColumnLabel.asfn(this.range.abbq()));
					builder.Append(':');
					if (this.range.abbs())
					{
						builder.Append('$');
					}
					builder.Append(ColumnLabel.asfn(this.range.abbv()));
				}
				else
				{
					builder.Append('C');
					if (this.range.abbr())
					{
						builder.Append(this.range.abbq() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(this.range.abbq() - context.flv);
						builder.Append(']');
					}
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
					if (this.range.abbs())
					{
						builder.Append(this.range.abbv() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(this.range.abbv() - context.flv);
						builder.Append(']');
					}
				}
				return;
			}
		}
		// Both corners are written when abby() holds or the corners differ; otherwise only the
		// first corner is written.
		bool isArea = this.range.abby() || this.range.abbn() != this.range.abbt() || this.range.abbq() != this.range.abbv();
		// A null context always takes this lettered form, with 1-based rows and '$' before each
		// part whose absolute flag is set.
		if (context == null || context.flr)
		{
			if (this.range.abbr())
			{
				builder.Append('$');
			}
			builder.Append(ColumnLabel.asfn(this.range.abbq()));
			if (this.range.abbp())
			{
				builder.Append('$');
			}
			builder.Append(this.range.abbn() + 1);
			if (isArea)
			{
				builder.Append(':');
				if (this.range.abbs())
				{
					builder.Append('$');
				}
				builder.Append(ColumnLabel.asfn(this.range.abbv()));
				if (this.range.abbu())
				{
					builder.Append('$');
				}
				builder.Append(this.range.abbt() + 1);
			}
			return;
		}
		// In R1C1 form, absolute parts are 1-based numbers and relative parts are bracketed
		// differences from flu and flv: relative column 5 with flv 3 writes C[2].
		builder.Append('R');
		if (this.range.abbp())
		{
			builder.Append(this.range.abbn() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.range.abbn() - context.flu);
			builder.Append(']');
		}
		builder.Append('C');
		if (this.range.abbr())
		{
			builder.Append(this.range.abbq() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.range.abbq() - context.flv);
			builder.Append(']');
		}
		if (!isArea)
		{
			return;
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		if (this.range.abbu())
		{
			builder.Append(this.range.abbt() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.range.abbt() - context.flu);
			builder.Append(']');
		}
		builder.Append('C');
		if (this.range.abbs())
		{
			builder.Append(this.range.abbv() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.range.abbv() - context.flv);
			builder.Append(']');
		}
	}
}
