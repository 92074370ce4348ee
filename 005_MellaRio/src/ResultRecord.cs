/*
 * Represents a formula operand for one stored CellRange, possibly qualified by a sheet reference,
 * and can hold an owner cell in khs. Every path that reads or builds from the range first calls
 * ResolveReference, which may drop the reference to null so the current sheet is used. Evaluation
 * then clips the caller's row and column to the range in EvaluateClipped and reads the cell in
 * EvaluateAt. That cell comes from the current sheet, from a sheet in the collection, or through
 * ElementMapper when the reference's ikr differs from context.fon(). CreateOperand builds
 * expression objects for the range and caches them in the context by range and reference.
 * AppendFormula writes the range as text, in letter-and-number form or in R/C form depending on
 * context.fnw.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal partial class ResultRecord : RecordBase2
{
	/// <summary>
	/// Range() and __n4e07408562bedb8b60ce05c1 both return this same stored value.
	/// </summary>
	public ResultRecord(CellRange range)
	{
		khr = range;
	}

	public CellRange Range()
	{
		return khr;
	}

	/// <summary>
	/// A reference that ResolveReference dropped to null counts as the same sheet, so the result is
	/// false.
	/// </summary>
	internal bool IsOnOtherSheet(FormulaContext context)
	{
		CellPosition reference = ResolveReference(context);
		return reference != null && reference.ikr != context.fon();
	}

	public override ValueKind3 ValueType()
	{
		return ValueKind3.rth;
	}

	public override object __n4e07408562bedb8b60ce05c1()
	{
		return khr;
	}

	public override PrintScope EvaluateValue(FormulaContext context)
	{
		return PrintScope.rtf;
	}

	public override byte NullIndex()
	{
		return 255;
	}

	public override CellRecord2 GetOwner()
	{
		return khs;
	}

	/// <summary>
	/// Always accepts and reports success; passing null detaches the owner.
	/// </summary>
	public override bool SetOwner(CellRecord2 owner)
	{
		khs = owner;
		return true;
	}

	/// <summary>
	/// A reference spanning several sheets (iks differs from ikt) gives EmptyCell.rti. Without an
	/// owner, the context's current row fnz and column foa are clipped to the range.
	/// </summary>
	public override Operand __nef2d127de37b942baad06145(FormulaContext context)
	{
		CellPosition reference = ResolveReference(context);
		if (reference != null && reference.iks != reference.ikt)
		{
			return EmptyCell.rti;
		}
		if (khs == null)
		{
			return EvaluateClipped(context, reference, context.fnz, (int)context.foa, true);
		}
		// If the owner's sdt(context) check fails, the owner's own value is returned and no cell
		// is read.
		if (!khs.sdt(context))
		{
			return khs.sdq(context);
		}
		// When there is no reference and the owner's sheet is not context.fnx, a reference to the
		// owner's sheet index is built, so the read targets the owner's sheet.
		if (reference == null && (object)khs.sdv().aecp() != (object)context.fnx)
		{
			int sheetIndex = khs.sdv().aecp().jxk();
			reference = context.foi(sheetIndex, sheetIndex);
		}
		Operand result = EvaluateClipped(context, reference, khs.sec(), khs.sed(), true);
		// khs is cleared while the owner receives the result and is restored afterwards, so any
		// re-entry into this record during that call takes the ownerless path.
		CellRecord2 owner = khs;
		khs = null;
		owner.sdt(result, context, true);
		khs = owner;
		return result;
	}

	/// <summary>
	/// Offsets count from the range's first row and column and are not clipped, so a range starting
	/// at row 4, column 2 with offsets 1 and 3 reads row 5, column 5. The cell value is taken
	/// without ResolveCell.
	/// </summary>
	public override Operand EvaluateOffset(int rowOffset, int columnOffset, FormulaContext context)
	{
		return EvaluateAt(context, ResolveReference(context), rowOffset + khr.abfm(), columnOffset + khr.abfp(), false);
	}

	/// <summary>
	/// A single-row range takes its row and needs the column inside it; a single-column range takes
	/// its column. Example: rows 2–6 of column 3 with the caller at row 4, column 9 reads row 4,
	/// column 3, while a caller at row 8 gets EmptyCell.rtj.
	/// </summary>
	private Operand EvaluateClipped(FormulaContext context, CellPosition reference, int row, int column, bool resolve)
	{
		if (khr.abfm() == khr.abfs())
		{
			if (khr.abfp() == khr.abfu())
			{
				row = khr.abfm();
				column = khr.abfp();
			}
			else if (khr.abfp() <= column && khr.abfu() >= column)
			{
				row = khr.abfm();
			}
			else
			{
				return EmptyCell.rtj;
			}
		}
		else
		{
			if (khr.abfm() > row || khr.abfs() < row)
			{
				return EmptyCell.rtj;
			}
			if (khr.abfp() == khr.abfu())
			{
				column = khr.abfp();
			}
			else if (khr.abfp() > column || khr.abfu() < column)
			{
				return EmptyCell.rtj;
			}
		}
		return EvaluateAt(context, reference, row, column, resolve);
	}

	/// <summary>
	/// Only reference.iks is used, so a multi-sheet reference reads from its first sheet. A sheet
	/// index at or past the collection's Count gives EmptyCell.rti.
	/// </summary>
	private Operand EvaluateAt(FormulaContext context, CellPosition reference, int row, int column, bool resolve)
	{
		if (reference == null)
		{
			CellRecord2 localCell = context.fnx.jvc().aecj(row, column);
			if (!resolve)
			{
				return ArrayComparer.arhq(localCell, context);
			}
			return ResolveCell(localCell, context);
		}
		if (reference.ikr != context.fon())
		{
			return ArrayComparer.arhq(ElementMapper.ikg(context.fok(), (int)reference.ikr, (int)reference.iks, row, column), context);
		}
		if (reference.iks >= context.fok().Count)
		{
			return EmptyCell.rti;
		}
		CellRecord2 cell = context.fok().rgd((int)reference.iks).jvc().aecj(row, column);
		if (!resolve)
		{
			return ArrayComparer.arhq(cell, context);
		}
		return ResolveCell(cell, context);
	}

	/// <summary>
	/// A missing cell yields null, not an empty operand.
	/// </summary>
	private Operand ResolveCell(CellRecord2 cell, FormulaContext context)
	{
		if (cell == null)
		{
			return null;
		}
		// arhr runs on the cell before its value is read, but only when cell.sef() is true,
		// context.fog is set and the cell's sdt(context) check passes.
		if (cell.sef() && context.fog && cell.sdt(context))
		{
			ArrayComparer.arhr(cell, context);
		}
		return cell.sdq(context);
	}

	private CellPosition ResolveReference(FormulaContext context)
	{
		CellPosition reference = khr.abfl();
		// A reference whose first and last sheet indexes are both 65534, and whose ikr entry has
		// RowKind.jkh, is treated as no reference at all.
		if (reference != null && reference.iks == 65534 && reference.ikt == 65534 && context.fok().rge().ahim((int)reference.ikr).alpx() == RowKind.jkh)
		{
			reference = null;
		}
		return reference;
	}

	/// <summary>
	/// A null position, or one whose ikr differs from context.fon(), is never out of range.
	/// </summary>
	internal bool IsOutOfRange(CellPosition position, FormulaContext context)
	{
		if (position == null || position.ikr != context.fon())
		{
			return false;
		}
		return position.iks >= context.fok().Count;
	}

	public override Operand Simplify(FormulaContext context)
	{
		if (IsOutOfRange(ResolveReference(context), context))
		{
			return EmptyCell.rti;
		}
		return this;
	}

	public override Expression CreateOperand(FormulaContext context, PrintScope scope)
	{
		CellPosition reference = ResolveReference(context);
		if (IsOutOfRange(reference, context))
		{
			return new ResultWrapper((Operand)EmptyCell.rti);
		}
		// If ResolveReference changed the reference, a copy of the range carries the new one, so
		// the stored khr keeps its original reference.
		if (scope == PrintScope.rtf)
		{
			CellRange range = khr;
			if ((object)reference != (object)khr.abfl())
			{
				range = new CellRange(khr);
				range.abfk(reference);
			}
			return new NamedOperand(range);
		}
		// When abfv() holds, only the range's top-left cell is read, from the same three sources
		// EvaluateAt uses.
		if (khr.abfv())
		{
			Operand value;
			if (reference == null || (object)reference == (object)context.foe)
			{
				value = ArrayComparer.arhq(context.fnx.jvc().aecj(khr.abfm(), khr.abfp()), context);
			}
			else if (reference.ikr != context.fon())
			{
				value = ArrayComparer.arhq(ElementMapper.ikg(context.fok(), (int)reference.ikr, (int)reference.iks, khr.abfm(), khr.abfp()), context);
			}
			else
			{
				value = ArrayComparer.arhq(context.fok().rgd((int)reference.iks).jvc().aecj(khr.abfm(), khr.abfp()), context);
			}
			return new ResultWrapper(value, ValueKind3.rth);
		}
		if (reference == null)
		{
			reference = context.foe;
		}
		// A cached expression for this range and reference is reused when present.
		Expression operand = context.foi(khr, reference);
		if (operand != null)
		{
			return operand;
		}
		if ((object)reference == (object)context.foe)
		{
			operand = CreateSheetOperand(context, context.fnx.jvc());
			context.foi(khr, reference, operand);
			return operand;
		}
		if (reference.ikr != context.fon())
		{
			operand = new GridView(context, khr);
			// Null is cached for this case, so a new GridView is built on each call.
			context.foi(khr, reference, (Expression)null);
			return operand;
		}
		SheetCollection2 sheets = context.fok();
		if (reference.iks == reference.ikt)
		{
			operand = CreateSheetOperand(context, sheets.rgd((int)reference.iks).jvc());
		}
		else
		{
			// One operand is built per sheet from iks to ikt inclusive, so sheets 2 to 4 give
			// three operands.
			Expression[] operands = new Expression[reference.ikt - reference.iks + 1];
			for (int i = 0; i < operands.Length; i++)
			{
				operands[i] = CreateSheetOperand(context, sheets.rgd(reference.iks + i).jvc());
			}
			operand = new ArrayOperand(operands, khr.abfw(), khr.abfk());
		}
		context.foi(khr, reference, operand);
		return operand;
	}

	/// <summary>
	/// A range whose abfw() is not 1 becomes an AreaOperand over the whole rectangle. Otherwise its
	/// single row is looked up, and a missing row gives an EmptyOperand.
	/// </summary>
	private Expression CreateSheetOperand(FormulaContext context, Measurer sheet)
	{
		if (khr.abfw() != 1)
		{
			return new AreaOperand(context, sheet, khr.abfm(), khr.abfp(), khr.abfs(), khr.abfu());
		}
		CellBlock row = sheet.aecy(khr.abfm());
		if (row == null)
		{
			return new EmptyOperand((Operand[])null, false, 0, khr.abfk(), 0, 1, ValueKind3.rth);
		}
		return new CellOperand(context, row, khr.abfp(), khr.abfu());
	}

	/// <summary>
	/// With a null context, the reference is written with AppendCellPair and the range always falls
	/// through to the letter-and-number form at the end.
	/// </summary>
	public override void AppendFormula(StringBuilder builder, FormulaContext context)
	{
		if (khr.abfl() != null)
		{
			if (context == null)
			{
				RefWriter.AppendCellPair(khr.abfl(), builder);
			}
			else
			{
				RefWriter.AppendReference(context, khr.abfl(), builder);
			}
			builder.Append('!');
		}
		if (context != null)
		{
			// Columns from 0 to context.fot() with matching column flags are written as a row-only
			// range, as "$1:$3" for absolute rows 0–2. In R/C form a relative row is an offset
			// from fnz, so row 7 with fnz 4 gives R[3].
			if (khr.abfp() == 0 && khr.abfq() == khr.abfr() && khr.abfu() == context.fot())
			{
				if (context.fnw)
				{
					if (khr.abfo())
					{
						builder.Append('$');
					}
					builder.Append(khr.abfm() + 1);
					builder.Append(':');
					if (khr.abft())
					{
						builder.Append('$');
					}
					builder.Append(khr.abfs() + 1);
				}
				else
				{
					builder.Append('R');
					if (khr.abfo())
					{
						builder.Append(khr.abfm() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(khr.abfm() - context.fnz);
						builder.Append(']');
					}
					builder.Append(RecordTableEnumerator.b("", 1));
					if (khr.abft())
					{
						builder.Append(khr.abfs() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(khr.abfs() - context.fnz);
						builder.Append(']');
					}
				}
				return;
			}
			// Rows from 0 to context.fos() with matching row flags are written as a column-only
			// range, with relative columns as offsets from foa.
			if (khr.abfm() == 0 && khr.abfo() == khr.abft() && khr.abfs() == context.fos())
			{
				if (context.fnw)
				{
					if (khr.abfq())
					{
						builder.Append('$');
					}
					builder.Append(DateConverter2.ToColumnLetters(khr.abfp()));
					builder.Append(':');
					if (khr.abfr())
					{
						builder.Append('$');
					}
					builder.Append(DateConverter2.ToColumnLetters(khr.abfu()));
				}
				else
				{
					builder.Append('C');
					if (khr.abfq())
					{
						builder.Append(khr.abfp() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(khr.abfp() - context.foa);
						builder.Append(']');
					}
					builder.Append(RecordTableEnumerator.b("", 1));
					if (khr.abfr())
					{
						builder.Append(khr.abfu() + 1);
					}
					else
					{
						builder.Append('[');
						builder.Append(khr.abfu() - context.foa);
						builder.Append(']');
					}
				}
				return;
			}
			if (!context.fnw)
			{
				builder.Append('R');
				if (khr.abfo())
				{
					builder.Append(khr.abfm() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(khr.abfm() - context.fnz);
					builder.Append(']');
				}
				builder.Append('C');
				if (khr.abfq())
				{
					builder.Append(khr.abfp() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(khr.abfp() - context.foa);
					builder.Append(']');
				}
				// A single-cell range stops after its first corner unless abfx() is set.
				if (!khr.abfx() && khr.abfm() == khr.abfs() && khr.abfp() == khr.abfu())
				{
					return;
				}
				builder.Append(RecordTableEnumerator.b("", 1));
				if (khr.abft())
				{
					builder.Append(khr.abfs() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(khr.abfs() - context.fnz);
					builder.Append(']');
				}
				builder.Append('C');
				if (khr.abfr())
				{
					builder.Append(khr.abfu() + 1);
				}
				else
				{
					builder.Append('[');
					builder.Append(khr.abfu() - context.foa);
					builder.Append(']');
				}
				return;
			}
		}
		// Stored row indexes are zero-based and written one higher, so row 0 appears as 1.
		if (khr.abfq())
		{
			builder.Append('$');
		}
		builder.Append(DateConverter2.ToColumnLetters(khr.abfp()));
		if (khr.abfo())
		{
			builder.Append('$');
		}
		builder.Append(khr.abfm() + 1);
		if (!khr.abfx() && khr.abfm() == khr.abfs() && khr.abfp() == khr.abfu())
		{
			return;
		}
		builder.Append(':');
		if (khr.abfr())
		{
			builder.Append('$');
		}
		builder.Append(DateConverter2.ToColumnLetters(khr.abfu()));
		if (khr.abft())
		{
			builder.Append('$');
		}
		builder.Append(khr.abfs() + 1);
	}
}
