/*
 * Holds a rectangular reference in an AreaRef and turns it into a value, a reader node or formula
 * text. Evaluation checks the sheet part returned by GetSheetReference, intersects the area with a
 * position in IntersectAt, then reads the cell in EvaluateCell from one of three sources: the
 * current sheet, RangeHelper.jtp when jua differs from the context, or a sheet picked by index
 * from A_0.gvl(). CreateNode builds readers and caches them through A_0.gvj(area, sheet, reader).
 * AppendTo writes the reference either with column letters and '$' markers or in R/C form with
 * bracketed offsets, depending on A_1.gux.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RangeReferenceToken : FormulaToken2
{
	public RangeReferenceToken(AreaRef A_0)
	{
		this.address = A_0;
	}
	public AreaRef Address()
	{
		return this.address;
	}
	/// <summary>
	/// True only when a sheet part exists and its jua differs from A_0.gvo().
	/// </summary>
	internal bool IsDifferentRow(EvalContext A_0)
	{
		CellAddress cellReference = this.GetSheetReference(A_0);
		return cellReference != null && cellReference.jua != A_0.gvo();
	}
	public override TokenKind Kind()
	{
		return TokenKind.Reference;
	}
	public override object __n4e07408562bedb8b60ce05c1()
	{
		return this.address;
	}
	public override ReferenceKind Resolve(EvalContext A_0)
	{
		return ReferenceKind.Value;
	}
	public override byte Precedence()
	{
		return 255;
	}
	public override Worksheet Formula()
	{
		return this.formula;
	}
	public override bool TrySetFormula(Worksheet A_0)
	{
		this.formula = A_0;
		return true;
	}
	public override Expression __nef2d127de37b942baad06145(EvalContext A_0)
	{
		CellAddress cellReference = this.GetSheetReference(A_0);
		// A sheet part spanning several indices (jub != juc) cannot give a single value, so it
		// yields EmptyValue.tee.
		if (cellReference != null && cellReference.jub != cellReference.juc)
		{
			return EmptyValue.tee;
		}
		// With no attached formula, the area is intersected with the context position gva/gvb.
		if (this.formula == null)
		{
			return this.IntersectAt(A_0, cellReference, A_0.gva, (int)A_0.gvb, true);
		}
		// When toq(A_0) is false, the formula's existing result from tom is returned without
		// reading the cell.
		if (!this.formula.toq(A_0))
		{
			return this.formula.tom(A_0);
		}
		// With no sheet part, and a formula owner other than A_0.guy, a sheet reference is built
		// from that owner's lhf() used as both bounds.
		if (cellReference == null && !object.ReferenceEquals(this.formula.tos().afnu(), A_0.guy))
		{
			int lhf = this.formula.tos().afnu().lhf();
			cellReference = A_0.gvj(lhf, lhf);
		}
		Expression result = this.IntersectAt(A_0, cellReference, this.formula.toz(), this.formula.tpa(), true);
		Worksheet current = this.formula;
		this.formula = null;
		current.toq(result, A_0, true);
		this.formula = current;
		return result;
	}
	public override Expression ShiftedBy(int A_0, int A_1, EvalContext A_2)
	{
		// The offsets are added to acrl() and acro(), and A_4 is false, so the worksheet is
		// wrapped by ArrayHelper.astx rather than evaluated.
		return this.EvaluateCell(A_2, this.GetSheetReference(A_2), A_0 + this.address.acrl(), A_1 + this.address.acro(), false);
	}
	/// <summary>
	/// A span of one value pins that coordinate; a wider span requires the given coordinate to lie
	/// inside it or returns EmptyValue.tef. Example: acrl..acrr = 3..3 and acro..acrt = 2..5 with
	/// A_3 = 4 reads (3, 4); with A_3 = 7 it returns tef.
	/// </summary>
	private Expression IntersectAt(EvalContext A_0, CellAddress A_1, int A_2, int A_3, bool A_4)
	{
		if (this.address.acrl() == this.address.acrr())
		{
			if (this.address.acro() == this.address.acrt())
			{
				A_2 = this.address.acrl();
				A_3 = this.address.acro();
			}
			else
			{
				if (this.address.acro() > A_3 || A_3 > this.address.acrt())
				{
					return EmptyValue.tef;
				}
				A_2 = this.address.acrl();
			}
		}
		else
		{
			if (this.address.acrl() > A_2 || A_2 > this.address.acrr())
			{
				return EmptyValue.tef;
			}
			if (this.address.acro() == this.address.acrt())
			{
				A_3 = this.address.acro();
			}
			else
			{
				if (this.address.acro() > A_3 || A_3 > this.address.acrt())
				{
					return EmptyValue.tef;
				}
			}
		}
		return this.EvaluateCell(A_0, A_1, A_2, A_3, A_4);
	}
	/// <summary>
	/// A_4 chooses between evaluating the worksheet through EvaluateFormula and only wrapping it
	/// with ArrayHelper.astx.
	/// </summary>
	private Expression EvaluateCell(EvalContext A_0, CellAddress A_1, int A_2, int A_3, bool A_4)
	{
		if (A_1 == null)
		{
			Worksheet worksheet = A_0.guy.lex().afno(A_2, A_3);
			if (!A_4)
			{
				return ArrayHelper.astx(worksheet, A_0);
			}
			return this.EvaluateFormula(worksheet, A_0);
		}
		if (A_1.jua != A_0.gvo())
		{
			return ArrayHelper.astx(RangeHelper.jtp(A_0.gvl(), (int)A_1.jua, (int)A_1.jub, A_2, A_3), A_0);
		}
		// A sheet index jub at or beyond gvl().Count reads nothing and yields EmptyValue.tee.
		if (A_1.jub < A_0.gvl().Count)
		{
			Worksheet worksheet = A_0.gvl().srd((int)A_1.jub).lex().afno(A_2, A_3);
			if (!A_4)
			{
				return ArrayHelper.astx(worksheet, A_0);
			}
			return this.EvaluateFormula(worksheet, A_0);
		}
		return EmptyValue.tee;
	}
	private Expression EvaluateFormula(Worksheet A_0, EvalContext A_1)
	{
		// A null worksheet yields null; asty runs first only when tpc(), A_1.gvh and toq(A_1) all
		// hold.
		if (A_0 == null)
		{
			return null;
		}
		if (A_0.tpc() && A_1.gvh && A_0.toq(A_1))
		{
			ArrayHelper.asty(A_0, A_1);
		}
		return A_0.tom(A_1);
	}
	private CellAddress GetSheetReference(EvalContext A_0)
	{
		CellAddress cellReference = this.address.acrk();
		// When jub and juc both equal 65534 and the entry at jua has CellType.AddIn, the sheet
		// part is dropped and treated as null.
		if (cellReference != null && cellReference.jub == 65534 && cellReference.juc == 65534 && A_0.gvl().sqx().aitv((int)cellReference.jua).ancb() == CellType.AddIn)
		{
			cellReference = null;
		}
		return cellReference;
	}
	internal bool IsInside(CellAddress A_0, EvalContext A_1)
	{
		// True when the sheet part has the context's jua but its jub indexes past the end of
		// gvl().
		return A_0 != null && A_0.jua == A_1.gvo() && A_0.jub >= A_1.gvl().Count;
	}
	public override Expression Simplify(EvalContext A_0)
	{
		if (this.IsInside(this.GetSheetReference(A_0), A_0))
		{
			return EmptyValue.tee;
		}
		return this;
	}
	public override CellReader CreateNode(EvalContext A_0, ReferenceKind A_1)
	{
		CellAddress cellReference = this.GetSheetReference(A_0);
		if (this.IsInside(cellReference, A_0))
		{
			return new ErrorResult((Expression)EmptyValue.tee);
		}
		// If GetSheetReference replaced the sheet part, a copy of the AreaRef is given it via
		// acrj, leaving this.address unchanged.
		if (A_1 == ReferenceKind.Value)
		{
			AreaRef area = this.address;
			if (!object.ReferenceEquals(cellReference, this.address.acrk()))
			{
				area = new AreaRef(this.address);
				area.acrj(cellReference);
			}
			return new AddressNode(area);
		}
		// When acru() holds, the single cell at acrl()/acro() is read from the source that matches
		// the sheet part and wrapped in an ErrorResult.
		if (this.address.acru())
		{
			Expression operand;
			if (cellReference == null || object.ReferenceEquals(cellReference, A_0.gvf))
			{
				operand = ArrayHelper.astx(A_0.guy.lex().afno(this.address.acrl(), this.address.acro()), A_0);
			}
			else if (cellReference.jua != A_0.gvo())
			{
				operand = ArrayHelper.astx(RangeHelper.jtp(A_0.gvl(), (int)cellReference.jua, (int)cellReference.jub, this.address.acrl(), this.address.acro()), A_0);
			}
			else
			{
				operand = ArrayHelper.astx(A_0.gvl().srd((int)cellReference.jub).lex().afno(this.address.acrl(), this.address.acro()), A_0);
			}
			return new ErrorResult(operand, TokenKind.Reference);
		}
		if (cellReference == null)
		{
			cellReference = A_0.gvf;
		}
		// A cached reader for this area and sheet part is reused; new readers are stored under the
		// same key.
		CellReader reader = A_0.gvj(this.address, cellReference);
		if (reader != null)
		{
			return reader;
		}
		if (object.ReferenceEquals(cellReference, A_0.gvf))
		{
			reader = this.CreateSheetNode(A_0, A_0.guy.lex());
			A_0.gvj(this.address, cellReference, reader);
			return reader;
		}
		if (cellReference.jua != A_0.gvo())
		{
			reader = new CellGrid(A_0, this.address);
			// Null is stored here instead of the grid, so a later lookup misses and a fresh
			// CellGrid is built on each call.
			A_0.gvj(this.address, cellReference, (CellReader)null);
			return reader;
		}
		CellTable sheetReferences = A_0.gvl();
		if (cellReference.jub == cellReference.juc)
		{
			reader = this.CreateSheetNode(A_0, sheetReferences.srd((int)cellReference.jub).lex());
		}
		else
		{
			// One node per sheet index; for example, jub = 2 and juc = 4 give three nodes for
			// sheets 2, 3 and 4.
			CellReader[] array = new CellReader[cellReference.juc - cellReference.jub + 1];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = this.CreateSheetNode(A_0, sheetReferences.srd(cellReference.jub + i).lex());
			}
			reader = new ArrayNode(array, this.address.acrv(), this.address.acrj());
		}
		A_0.gvj(this.address, cellReference, reader);
		return reader;
	}
	private CellReader CreateSheetNode(EvalContext A_0, SheetRange A_1)
	{
		// Unless acrv() is 1, a RangeNode covers all four bounds; otherwise a named range is
		// looked up by acrl(), and a missing one gives an empty ArrayResult.
		if (this.address.acrv() != 1)
		{
			return new RangeNode(A_0, A_1, this.address.acrl(), this.address.acro(), this.address.acrr(), this.address.acrt());
		}
		NamedRange namedRange = A_1.afod(this.address.acrl());
		if (namedRange == null)
		{
			return new ArrayResult((Expression[])null, false, 0, this.address.acrj(), 0, 1, TokenKind.Reference);
		}
		return new CellValueNode(A_0, namedRange, this.address.acro(), this.address.acrt());
	}
	public override void AppendTo(StringBuilder A_0, EvalContext A_1)
	{
		int separatorKey = 17;
		if (this.address.acrk() != null)
		{
			if (A_1 == null)
			{
				FormulaWriter.jtj(this.address.acrk(), A_0);
			}
			else
			{
				FormulaWriter.jtj(A_1, this.address.acrk(), A_0);
			}
			A_0.Append('!');
		}
		// This case applies when acro() is 0, acrp() equals acrq() and acrt() equals A_1.gvt();
		// only the acrl/acrr values are written. Example with gux: acrl 4 and acrr 9 give "5:10",
		// with '$' where acrn/acrs hold.
		if (A_1 != null && this.address.acro() == 0 && this.address.acrp() == this.address.acrq() && this.address.acrt() == A_1.gvt())
		{
			if (A_1.gux)
			{
				if (this.address.acrn())
				{
					A_0.Append('$');
				}
				A_0.Append(this.address.acrl() + 1);
				A_0.Append(':');
				if (this.address.acrs())
				{
					A_0.Append('$');
				}
				A_0.Append(this.address.acrr() + 1);
				return;
			}
			A_0.Append('R');
			if (this.address.acrn())
			{
				A_0.Append(this.address.acrl() + 1);
			}
			else
			{
				A_0.Append('[');
				// A relative value is written as an offset from gva; for example, acrl 5 with gva
				// 2 gives "[3]".
				A_0.Append(this.address.acrl() - A_1.gva);
				A_0.Append(']');
			}
			A_0.Append(RecordTableEnumerator.b("", separatorKey));
			if (this.address.acrs())
			{
				A_0.Append(this.address.acrr() + 1);
				return;
			}
			A_0.Append('[');
			A_0.Append(this.address.acrr() - A_1.gva);
			A_0.Append(']');
			return;
		}
		// The mirror case applies when acrl() is 0, acrn() equals acrs() and acrr() equals
		// A_1.gvs(); only the acro/acrt values are written.
		if (A_1 != null && this.address.acrl() == 0 && this.address.acrn() == this.address.acrs() && this.address.acrr() == A_1.gvs())
		{
			if (A_1.gux)
			{
				if (this.address.acrp())
				{
					A_0.Append('$');
				}
				A_0.Append(ColumnLetters.atwu(this.address.acro()));
				A_0.Append(':');
				if (this.address.acrq())
				{
					A_0.Append('$');
				}
				A_0.Append(ColumnLetters.atwu(this.address.acrt()));
				return;
			}
			A_0.Append('C');
			if (this.address.acrp())
			{
				A_0.Append(this.address.acro() + 1);
			}
			else
			{
				A_0.Append('[');
				A_0.Append(this.address.acro() - A_1.gvb);
				A_0.Append(']');
			}
			A_0.Append(RecordTableEnumerator.b("", separatorKey));
			if (this.address.acrq())
			{
				A_0.Append(this.address.acrt() + 1);
				return;
			}
			A_0.Append('[');
			A_0.Append(this.address.acrt() - A_1.gvb);
			A_0.Append(']');
			return;
		}
		// With no context, or when gux is set, column letters from atwu come first; a one-cell
		// area ends after its first corner unless acrw() holds.
		if (A_1 == null || A_1.gux)
		{
			if (this.address.acrp())
			{
				A_0.Append('$');
			}
			A_0.Append(ColumnLetters.atwu(this.address.acro()));
			if (this.address.acrn())
			{
				A_0.Append('$');
			}
			A_0.Append(this.address.acrl() + 1);
			if (!this.address.acrw() && this.address.acrl() == this.address.acrr() && this.address.acro() == this.address.acrt())
			{
				return;
			}
			A_0.Append(':');
			if (this.address.acrq())
			{
				A_0.Append('$');
			}
			A_0.Append(ColumnLetters.atwu(this.address.acrt()));
			if (this.address.acrs())
			{
				A_0.Append('$');
			}
			A_0.Append(this.address.acrr() + 1);
			return;
		}
		// R/C form: each bound is written as value + 1 when its flag is set, otherwise as a
		// bracketed offset from gva or gvb.
		A_0.Append('R');
		if (this.address.acrn())
		{
			A_0.Append(this.address.acrl() + 1);
		}
		else
		{
			A_0.Append('[');
			A_0.Append(this.address.acrl() - A_1.gva);
			A_0.Append(']');
		}
		A_0.Append('C');
		if (this.address.acrp())
		{
			A_0.Append(this.address.acro() + 1);
		}
		else
		{
			A_0.Append('[');
			A_0.Append(this.address.acro() - A_1.gvb);
			A_0.Append(']');
		}
		if (!this.address.acrw() && this.address.acrl() == this.address.acrr() && this.address.acro() == this.address.acrt())
		{
			return;
		}
		A_0.Append(RecordTableEnumerator.b("", separatorKey));
		if (this.address.acrs())
		{
			A_0.Append(this.address.acrr() + 1);
		}
		else
		{
			A_0.Append('[');
			A_0.Append(this.address.acrr() - A_1.gva);
			A_0.Append(']');
		}
		A_0.Append('C');
		if (this.address.acrq())
		{
			A_0.Append(this.address.acrt() + 1);
			return;
		}
		A_0.Append('[');
		A_0.Append(this.address.acrt() - A_1.gvb);
		A_0.Append(']');
	}
}
