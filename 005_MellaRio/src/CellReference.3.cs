/*
 * Turns a CellArea, with an optional sheet range from the area, into values, compiled nodes or
 * formula text for the evaluator. Lookup and Offset read a single cell, and ReadCellInArea and
 * ReadCell share the work of fitting a position to the area and picking the sheet to read from.
 * Compile builds nodes and stores them in the context keyed by area and range. AppendFormula
 * writes the reference in A1 form when context.fet is true or there is no context, and in R1C1
 * form otherwise. GetSheetRange filters the range for every one of these paths, and the cursor
 * field set through AssignCursor changes how Lookup picks its position.
 */
using System.Text;

internal class CellReference : ExpressionBase
{
	private CellArea area;

	private EvaluationContext cursor;

	public CellReference(CellArea area)
	{
		this.area = area;
	}

	public CellArea Store()
	{
		return this.area;
	}

	/// <summary>
	/// True only when a filtered range exists and its ghc differs from the context's own ᜑ(), which
	/// is the same test ReadCell uses to send reads through RangeEvaluator.
	/// </summary>
	internal bool IsCurrent(EvaluationContext2 context)
	{
		CellRange4 range = this.GetSheetRange(context);
		return range != null && range.ghc != context.ᜑ();
	}

	public override OperandKind Kind()
	{
		return OperandKind.ᜉ;
	}

	public override object Source()
	{
		return this.area;
	}

	public override TokenKind6 Resolve(EvaluationContext2 context)
	{
		return TokenKind6.ᜀ;
	}

	public override byte Limit()
	{
		return 255;
	}

	public override EvaluationContext Cursor()
	{
		return this.cursor;
	}

	public override bool AssignCursor(EvaluationContext value)
	{
		this.cursor = value;
		return true;
	}

	/// <summary>
	/// Returns CellResult.ᜅ at once when the range's ᜁ and ᜂ differ. Without a cursor it reads at
	/// the context's few/fex position. With a cursor it either returns the cursor's own result or
	/// reads at the cursor's position and passes the value back to it.
	/// </summary>
	public override ArrayElement Lookup(EvaluationContext2 context)
	{
		CellRange4 range = this.GetSheetRange(context);
		if (range != null && range.ᜁ != range.ᜂ)
		{
			return CellResult.ᜅ;
		}
		if (this.cursor == null)
		{
			return this.ReadCellInArea(context, range, context.few, context.fex, true);
		}
		if (!this.cursor.ᜀ(context))
		{
			return this.cursor.ᜁ(context);
		}
		// A cursor whose ouz() is not the context's feu, with no range on the area, is given a
		// range built from that sheet index, so the read comes from the cursor's sheet and not the
		// current one.
		if (range == null && this.cursor.kco().ouz() != context.feu)
		{
			int sheetIndexInternal = this.cursor.kco().ouz().gwu();
			range = context.ᜀ(sheetIndexInternal, sheetIndexInternal);
		}
		ArrayElement result = this.ReadCellInArea(context, range, this.cursor.kcp(), this.cursor.ᜧ(), true);
		EvaluationContext fmla = this.cursor;
		// The cursor is cleared while fmla.ᜀ runs and then restored, so a re-entrant Lookup on
		// this reference during that call takes the cursor-less path.
		this.cursor = null;
		fmla.ᜀ(result, context, true);
		this.cursor = fmla;
		return result;
	}

	/// <summary>
	/// Adds the offsets to the area's ᜄ()/ᜃ() corner and reads without evaluating and without the
	/// bounds check of ReadCellInArea.
	/// </summary>
	public override ArrayElement Offset(int rowOffset, int columnOffset, EvaluationContext2 context)
	{
		return this.ReadCell(context, this.GetSheetRange(context), rowOffset + this.area.ᜄ(), columnOffset + this.area.ᜃ(), false);
	}

	/// <summary>
	/// Fits the requested position to the area. A coinciding bound pair replaces the matching
	/// coordinate, and an open pair requires the coordinate to lie inside it or CellResult.ᜆ is
	/// returned. With ᜄ()=ᜎ()=3, ᜃ()=2 and ᜅ()=5, a call with row 10 and column 4 reads (3, 4), and
	/// column 7 returns ᜆ.
	/// </summary>
	private ArrayElement ReadCellInArea(EvaluationContext2 context, CellRange4 range, int row, int column, bool evaluate)
	{
		if (this.area.ᜄ() == this.area.ᜎ())
		{
			if (this.area.ᜃ() == this.area.ᜅ())
			{
				row = this.area.ᜄ();
				column = this.area.ᜃ();
			}
			else
			{
				if (this.area.ᜃ() > column || this.area.ᜅ() < column)
				{
					return CellResult.ᜆ;
				}
				row = this.area.ᜄ();
			}
		}
		else
		{
			if (this.area.ᜄ() > row || this.area.ᜎ() < row)
			{
				return CellResult.ᜆ;
			}
			if (this.area.ᜃ() == this.area.ᜅ())
			{
				column = this.area.ᜃ();
			}
			else if (this.area.ᜃ() > column || this.area.ᜅ() < column)
			{
				return CellResult.ᜆ;
			}
		}
		return this.ReadCell(context, range, row, column, evaluate);
	}

	/// <summary>
	/// Reads from the current sheet when there is no range. It uses RangeEvaluator when ghc is not
	/// the context's ᜑ(), and otherwise reads the sheet at index ᜁ. When evaluate is true the cell
	/// is evaluated, and when false only its stored value is read.
	/// </summary>
	private ArrayElement ReadCell(EvaluationContext2 context, CellRange4 range, int row, int column, bool evaluate)
	{
		if (range == null)
		{
			EvaluationContext cell = context.feu.gvx().ᜄ(row, column);
			if (evaluate)
			{
				return this.EvaluateCell(cell, context);
			}
			return ExpressionHelper.ReadValue(cell, context);
		}
		if (range.ghc != context.ᜑ())
		{
			return ExpressionHelper.FromObject(RangeEvaluator.FetchRangeElement(context.ᜅ(), (int)range.ghc, (int)range.ᜁ, row, column), context);
		}
		// An index at or past the sheet count gives CellResult.ᜅ rather than an out-of-range
		// access.
		if (range.ᜁ >= context.ᜅ().Count)
		{
			return CellResult.ᜅ;
		}
		EvaluationContext sheetCell = context.ᜅ().ᜊ((int)range.ᜁ).gvx().ᜄ(row, column);
		if (evaluate)
		{
			return this.EvaluateCell(sheetCell, context);
		}
		return ExpressionHelper.ReadValue(sheetCell, context);
	}

	/// <summary>
	/// A null cell gives null. The cell is passed to ExpressionHelper.WriteTo first only when
	/// kcq(), context.ffd and cell.ᜀ(context) all hold.
	/// </summary>
	private ArrayElement EvaluateCell(EvaluationContext cell, EvaluationContext2 context)
	{
		if (cell == null)
		{
			return null;
		}
		if (cell.kcq() && context.ffd && cell.ᜀ(context))
		{
			ExpressionHelper.WriteTo(cell, context);
		}
		return cell.ᜁ(context);
	}

	/// <summary>
	/// A range whose ᜁ and ᜂ both equal 65534 is dropped when the workbook entry at ghc reports
	/// TokenKind2.ᜅ, so callers fall back to the current-sheet path.
	/// </summary>
	private CellRange4 GetSheetRange(EvaluationContext2 context)
	{
		CellRange4 range = this.area.ᜍ();
		if (range != null && range.ᜁ == 65534 && range.ᜂ == 65534 && context.ᜅ().ᜆ().ᜀ((int)range.ghc).ᜉ() == TokenKind2.ᜅ)
		{
			range = null;
		}
		return range;
	}

	/// <summary>
	/// Returns true only for a range on the context's own ᜑ() whose ᜁ is at or past the sheet
	/// count. Normalize and Compile answer CellResult.ᜅ in that case.
	/// </summary>
	internal bool IsWithinBounds(CellRange4 range, EvaluationContext2 context)
	{
		if (range == null || range.ghc != context.ᜑ())
		{
			return false;
		}
		return range.ᜁ >= context.ᜅ().Count;
	}

	public override ArrayElement Normalize(EvaluationContext2 context)
	{
		if (this.IsWithinBounds(this.GetSheetRange(context), context))
		{
			return CellResult.ᜅ;
		}
		return this;
	}

	public override sprᾨ Compile(EvaluationContext2 context, TokenKind6 kind)
	{
		CellRange4 range = this.GetSheetRange(context);
		if (this.IsWithinBounds(range, context))
		{
			return new EvaluationResult(CellResult.ᜅ);
		}
		// For kind ᜀ the reference itself becomes the node. When filtering changed the range, a
		// copy of the area carries the new range so this.area is left untouched.
		if (kind == TokenKind6.ᜀ)
		{
			CellArea reference = this.area;
			if (range != this.area.ᜍ())
			{
				reference = new CellArea(this.area);
				reference.ᜀ(range);
			}
			return new ValueNode(reference);
		}
		// When area.ᜋ() holds, the value is read now through the same three sheet paths as
		// ReadCell, without evaluating.
		if (this.area.ᜋ())
		{
			ArrayElement fmla;
			if (range == null || range == context.ffb)
			{
				fmla = ExpressionHelper.ReadValue(context.feu.gvx().ᜄ(this.area.ᜄ(), this.area.ᜃ()), context);
			}
			else if (range.ghc != context.ᜑ())
			{
				fmla = ExpressionHelper.FromObject(RangeEvaluator.FetchRangeElement(context.ᜅ(), (int)range.ghc, (int)range.ᜁ, this.area.ᜄ(), this.area.ᜃ()), context);
			}
			else
			{
				fmla = ExpressionHelper.ReadValue(context.ᜅ().ᜊ((int)range.ᜁ).gvx().ᜄ(this.area.ᜄ(), this.area.ᜃ()), context);
			}
			return new EvaluationResult(fmla, OperandKind.ᜉ);
		}
		// A null range is replaced by context.ffb before the lookup in the context, so both forms
		// share one entry.
		if (range == null)
		{
			range = context.ffb;
		}
		sprᾨ node = context.ᜀ(this.area, range);
		if (node != null)
		{
			return node;
		}
		if (range == context.ffb)
		{
			node = this.CreateRowNode(context, context.feu.gvx());
			context.ᜀ(this.area, range, node);
			return node;
		}
		if (range.ghc != context.ᜑ())
		{
			// For another ghc a new SubRangeView is built, and null is recorded in the context
			// rather than the node.
			node = new SubRangeView(context, this.area);
			context.ᜀ(this.area, range, null);
			return node;
		}
		WorkbookContext4 workbook = context.ᜅ();
		if (range.ᜁ == range.ᜂ)
		{
			node = this.CreateRowNode(context, workbook.ᜊ((int)range.ᜁ).gvx());
		}
		else
		{
			// One node per sheet index from ᜁ to ᜂ inclusive. With ᜁ=2 and ᜂ=4 the array holds 3
			// nodes for sheets 2, 3 and 4.
			sprᾨ[] array = new sprᾨ[range.ᜂ - range.ᜁ + 1];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = this.CreateRowNode(context, workbook.ᜊ(range.ᜁ + i).gvx());
			}
			node = new spr៍(array, this.area.ᜊ(), this.area.ᜀ());
		}
		context.ᜀ(this.area, range, node);
		return node;
	}

	/// <summary>
	/// When area.ᜊ() is 1 it builds a CellNode over ᜃ()..ᜅ() of row ᜄ(), or a placeholder sprᯧ if
	/// the sheet has no such row. Otherwise it builds a RangeNode over all four bounds.
	/// </summary>
	private sprᾨ CreateRowNode(EvaluationContext2 context, Workbook3 sheet)
	{
		if (this.area.ᜊ() == 1)
		{
			sprᴠ row = sheet.ovd(this.area.ᜄ());
			if (row == null)
			{
				return new sprᯧ(null, false, 0, this.area.ᜀ(), 0, 1, OperandKind.ᜉ);
			}
			return new CellNode(context, row, this.area.ᜃ(), this.area.ᜅ());
		}
		return new RangeNode(context, sheet, this.area.ᜄ(), this.area.ᜃ(), this.area.ᜎ(), this.area.ᜅ());
	}

	public override void AppendFormula(StringBuilder builder, EvaluationContext2 context)
	{
		if (this.area.ᜍ() != null)
		{
			if (context == null)
			{
				RangeWriter.ᜀ(this.area.ᜍ(), builder);
			}
			else
			{
				RangeWriter.ᜀ(context, this.area.ᜍ(), builder);
			}
			builder.Append('!');
		}
		if (context != null)
		{
			// When ᜃ() is 0, ᜅ() equals context.ᜏ() and both column flags agree, only the rows are
			// written. With ᜄ()=2, ᜎ()=4 and both row flags set, the A1 text is $3:$5.
			if (this.area.ᜃ() == 0 && this.area.ᜌ() == this.area.ᜁ() && this.area.ᜅ() == context.ᜏ())
			{
				if (context.fet)
				{
					if (this.area.ᜏ())
					{
						builder.Append('$');
					}
					builder.Append(this.area.ᜄ() + 1);
					builder.Append(':');
					if (this.area.ᜈ())
					{
						builder.Append('$');
					}
					builder.Append(this.area.ᜎ() + 1);
					return;
				}
				builder.Append('R');
				if (this.area.ᜏ())
				{
					builder.Append(this.area.ᜄ() + 1);
				}
				else
				{
					builder.Append('[');
					// Relative rows are written as offsets from context.few. With ᜄ()=5 and few=2
					// the text is R[3].
					builder.Append(this.area.ᜄ() - context.few);
					builder.Append(']');
				}
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
				if (this.area.ᜈ())
				{
					builder.Append(this.area.ᜎ() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.area.ᜎ() - context.few);
					builder.Append(']');
				}
				return;
			}
			// The column counterpart of the branch above, taken when ᜄ() is 0 and ᜎ() equals
			// context.ᜉ(). Columns are written through DateConverter.ᜁ, and relative offsets are
			// taken from context.fex.
			if (this.area.ᜄ() == 0 && this.area.ᜏ() == this.area.ᜈ() && this.area.ᜎ() == context.ᜉ())
			{
				if (context.fet)
				{
					if (this.area.ᜌ())
					{
						builder.Append('$');
					}
					builder.Append(DateConverter.ᜁ(this.area.ᜃ()));
					builder.Append(':');
					if (this.area.ᜁ())
					{
						builder.Append('$');
					}
					builder.Append(DateConverter.ᜁ(this.area.ᜅ()));
					return;
				}
				builder.Append('C');
				if (this.area.ᜌ())
				{
					builder.Append(this.area.ᜃ() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.area.ᜃ() - context.fex);
					builder.Append(']');
				}
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
				if (this.area.ᜁ())
				{
					builder.Append(this.area.ᜅ() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(this.area.ᜅ() - context.fex);
					builder.Append(']');
				}
				return;
			}
		}
		// When area.ᜉ() is false and both bound pairs coincide, only the first corner is written,
		// with no ':' or second part.
		bool singleCell = !this.area.ᜉ() && this.area.ᜄ() == this.area.ᜎ() && this.area.ᜃ() == this.area.ᜅ();
		if (context == null || context.fet)
		{
			if (this.area.ᜌ())
			{
				builder.Append('$');
			}
			builder.Append(DateConverter.ᜁ(this.area.ᜃ()));
			if (this.area.ᜏ())
			{
				builder.Append('$');
			}
			builder.Append(this.area.ᜄ() + 1);
			if (singleCell)
			{
				return;
			}
			builder.Append(':');
			if (this.area.ᜁ())
			{
				builder.Append('$');
			}
			builder.Append(DateConverter.ᜁ(this.area.ᜅ()));
			if (this.area.ᜈ())
			{
				builder.Append('$');
			}
			builder.Append(this.area.ᜎ() + 1);
			return;
		}
		builder.Append('R');
		if (this.area.ᜏ())
		{
			builder.Append(this.area.ᜄ() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.area.ᜄ() - context.few);
			builder.Append(']');
		}
		builder.Append('C');
		if (this.area.ᜌ())
		{
			builder.Append(this.area.ᜃ() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.area.ᜃ() - context.fex);
			builder.Append(']');
		}
		if (singleCell)
		{
			return;
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		if (this.area.ᜈ())
		{
			builder.Append(this.area.ᜎ() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.area.ᜎ() - context.few);
			builder.Append(']');
		}
		builder.Append('C');
		if (this.area.ᜁ())
		{
			builder.Append(this.area.ᜅ() + 1);
		}
		else
		{
			builder.Append('[');
			builder.Append(this.area.ᜅ() - context.fex);
			builder.Append(']');
		}
	}
}
