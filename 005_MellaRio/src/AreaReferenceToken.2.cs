/*
 * Evaluates and formats a spreadsheet area reference held in an AreaRange, which may point at the
 * current sheet, another sheet in the same book, a span of sheets, or an external book. get_IR
 * first settles the effective sheet reference, and a null result means the current sheet.
 * Compute3dParsedFormula and GetOffsetValue reach single cells through EvaluateIntersection and
 * EvaluateCell. Evaluate builds range results and caches them in the context by area and sheet
 * reference. ToString writes the reference in A1 or R1C1 form.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

internal partial class AreaReferenceToken : Constant
{
	public AreaReferenceToken(AreaRange a_0)
	{
		m_rec = a_0;
	}

	[SpecialName]
	public AreaRange get_Rec() => m_rec;

	/// <summary>
	/// True only when an effective sheet reference exists and names a book other than the context's
	/// SupportBookType; a reference with no sheet part returns false.
	/// </summary>
	internal bool is3dDeletedRef(EvalContext data)
	{
		CellAddress iR = get_IR(data);
		if (iR != null)
		{
			return iR.IR != data.get_SupportBookType();
		}
		return false;
	}

	[SpecialName]
	public override ErrorValue get_Operator() => ErrorValue.Reference;

	[SpecialName]
	public override object get_Value() => m_rec;

	public override EvalMode GetPhoneticText(EvalContext a_0) => EvalMode.Reference;

	[SpecialName]
	public override byte get_ResolveRvaType() => byte.MaxValue;

	[SpecialName]
	public override Expression get_PtgBase() => m_base;

	public override bool set_PtgBase(Expression a_0)
	{
		m_base = a_0;
		return true;
	}

	/// <summary>
	/// A sheet reference spanning several sheets yields the value error, because only one cell can
	/// be chosen. Without an owning expression, the row and column of the evaluation context pick
	/// the cell.
	/// </summary>
	public override EvalResult2 Compute3dParsedFormula(EvalContext a_0)
	{
		CellAddress iR = get_IR(a_0);
		if (iR != null && iR.FirstSheet != iR.LastSheet)
		{
			return ConstantOperand.ValueError;
		}
		if (m_base == null)
		{
			return EvaluateIntersection(a_0, iR, a_0.ContextRow, (int)a_0.ContextColumn, true);
		}
		if (!m_base.NeedsCalculation(a_0))
		{
			return m_base.GetValue(a_0);
		}
		// When the area has no sheet part but the owning expression sits on a sheet other than the
		// current one, a same-index sheet reference is built so the cell is read from the owner's
		// sheet.
		if (iR == null && !ReferenceEquals(m_base.get_Owner().get_Worksheet(), a_0.CurrentSheet))
		{
			int index = m_base.get_Owner().get_Worksheet().get_Index();
			iR = a_0.GetSheetReference(index, index);
		}
		EvalResult2 result = EvaluateIntersection(a_0, iR, m_base.get_Row(), m_base.get_Column(), true);
		// m_base stays null while SetValue runs, so any call back into this token during that time
		// takes the m_base == null path, and it is restored afterwards.
		Expression expression = m_base;
		m_base = null;
		expression.SetValue(result, a_0, true);
		m_base = expression;
		return result;
	}

	/// <summary>
	/// Offsets are relative to the area's top-left corner, with calculate false, so formula cells
	/// are read without being recalculated.
	/// </summary>
	public override EvalResult2 GetOffsetValue(int a_0, int a_1, EvalContext a_2)
	{
		return EvaluateCell(a_2, get_IR(a_2), a_0 + m_rec.get_FirstRow(), a_1 + m_rec.get_FirstColumn(), false);
	}

	/// <summary>
	/// Implicit intersection collapses the area to one cell by using the given row or column where
	/// the area is a single row or column. For example, for rows 0 to 4 in column 0 with row 2 and
	/// column 3, the column becomes 0 and the cell at row 2 is read. For a single-row area covering
	/// columns 1 to 3, column 5 gives the value error.
	/// </summary>
	private EvalResult2 EvaluateIntersection(EvalContext a_0, CellAddress a_1, int row, int column, bool calculate)
	{
		if (m_rec.get_FirstRow() == m_rec.get_LastRow())
		{
			if (m_rec.get_FirstColumn() == m_rec.get_LastColumn())
			{
				row = m_rec.get_FirstRow();
				column = m_rec.get_FirstColumn();
			}
			else
			{
				if (m_rec.get_FirstColumn() > column || m_rec.get_LastColumn() < column)
				{
					return ConstantOperand.ValueError;
				}
				row = m_rec.get_FirstRow();
			}
		}
		else
		{
			if (m_rec.get_FirstRow() > row || m_rec.get_LastRow() < row)
			{
				return ConstantOperand.ValueError;
			}
			if (m_rec.get_FirstColumn() == m_rec.get_LastColumn())
			{
				column = m_rec.get_FirstColumn();
			}
			else if (m_rec.get_FirstColumn() > column || m_rec.get_LastColumn() < column)
			{
				return ConstantOperand.ValueError;
			}
		}
		return EvaluateCell(a_0, a_1, row, column, calculate);
	}

	/// <summary>
	/// A null sheet reference reads the current sheet, a reference to another book goes through
	/// RangeHelper.GetExternalCell, and a same-book reference whose first sheet index is past the
	/// sheet count gives the reference error.
	/// </summary>
	private EvalResult2 EvaluateCell(EvalContext a_0, CellAddress a_1, int row, int column, bool calculate)
	{
		Expression expression;
		if (a_1 == null)
		{
			expression = a_0.CurrentSheet.get_Cells().GetCell(row, column);
		}
		else
		{
			if (a_1.IR != a_0.get_SupportBookType())
			{
				return Evaluator.GetValue(RangeHelper.GetExternalCell(a_0.get_Sheets(), (int)a_1.IR, (int)a_1.FirstSheet, row, column), a_0);
			}
			if (a_1.FirstSheet >= a_0.get_Sheets().Count)
			{
				return ConstantOperand.RefError;
			}
			expression = a_0.get_Sheets().GetSheet((int)a_1.FirstSheet).get_Cells().GetCell(row, column);
		}
		if (calculate)
		{
			return EvaluateExpression(expression, a_0);
		}
		return Evaluator.GetValue(expression, a_0);
	}

	/// <summary>
	/// A missing cell returns null rather than an error. A formula is recalculated first only when
	/// auto-calculation is on and the cell reports that it needs it.
	/// </summary>
	private EvalResult2 EvaluateExpression(Expression a_0, EvalContext a_1)
	{
		if (a_0 == null)
		{
			return null;
		}
		if (a_0.get_IsFormula() && a_1.AutoCalculate && a_0.NeedsCalculation(a_1))
		{
			Evaluator.Calculate(a_0, a_1);
		}
		return a_0.GetValue(a_1);
	}

	/// <summary>
	/// When both first and last sheet equal 65534 and the referenced external book's type is AddIn,
	/// the sheet reference is dropped, so the area is evaluated against the current sheet.
	/// </summary>
	private CellAddress get_IR(EvalContext a_0)
	{
		CellAddress iR = m_rec.get_SheetReference();
		if (iR != null && iR.FirstSheet == 65534 && iR.LastSheet == 65534)
		{
			if (a_0.get_Sheets().get_ExternalBooks().GetBook((int)iR.IR).get_Type() == CellType.AddIn)
			{
				iR = null;
			}
		}
		return iR;
	}

	/// <summary>
	/// Only same-book references can be missing; null and external references always return false.
	/// </summary>
	internal bool IsSheetMissing(CellAddress a_0, EvalContext a_1)
	{
		if (a_0 == null)
		{
			return false;
		}
		if (a_0.IR != a_1.get_SupportBookType())
		{
			return false;
		}
		return a_0.FirstSheet >= a_1.get_Sheets().Count;
	}

	public override EvalResult2 Resolve(EvalContext a_0)
	{
		if (IsSheetMissing(get_IR(a_0), a_0))
		{
			return ConstantOperand.RefError;
		}
		return this;
	}

	public override EvalResult Evaluate(EvalContext a_0, EvalMode a_1)
	{
		CellAddress iR = get_IR(a_0);
		if (IsSheetMissing(iR, a_0))
		{
			return new ErrorResult((EvalResult2)ConstantOperand.RefError);
		}
		// In reference mode the range itself is returned, copied when get_IR replaced the stored
		// sheet reference, so m_rec is never modified.
		if (a_1 == EvalMode.Reference)
		{
			AreaRange range = m_rec;
			if (!ReferenceEquals(iR, m_rec.get_SheetReference()))
			{
				range = new AreaRange(m_rec);
				range.set_SheetReference(iR);
			}
			return new ValueResult(range);
		}
		// A single cell is read without recalculation and wrapped together with the Reference
		// error value.
		if (m_rec.get_IsSingleCell())
		{
			EvalResult2 value;
			if (iR == null || ReferenceEquals(iR, a_0.CurrentSheetReference))
			{
				value = Evaluator.GetValue(a_0.CurrentSheet.get_Cells().GetCell(m_rec.get_FirstRow(), m_rec.get_FirstColumn()), a_0);
			}
			else if (iR.IR != a_0.get_SupportBookType())
			{
				value = Evaluator.GetValue(RangeHelper.GetExternalCell(a_0.get_Sheets(), (int)iR.IR, (int)iR.FirstSheet, m_rec.get_FirstRow(), m_rec.get_FirstColumn()), a_0);
			}
			else
			{
				value = Evaluator.GetValue(a_0.get_Sheets().GetSheet((int)iR.FirstSheet).get_Cells().GetCell(m_rec.get_FirstRow(), m_rec.get_FirstColumn()), a_0);
			}
			return new ErrorResult(value, ErrorValue.Reference);
		}
		if (iR == null)
		{
			iR = a_0.CurrentSheetReference;
		}
		// The cache key is the area plus the effective sheet reference, so the same area on
		// different sheets is cached separately.
		EvalResult result = a_0.GetCachedResult(m_rec, iR);
		if (result != null)
		{
			return result;
		}
		if (ReferenceEquals(iR, a_0.CurrentSheetReference))
		{
			result = CreateRangeResult(a_0, a_0.CurrentSheet.get_Cells());
			a_0.SetCachedResult(m_rec, iR, result);
			return result;
		}
		if (iR.IR != a_0.get_SupportBookType())
		{
			// External areas get an ArrayRangeSource, and null is stored in the cache for this key
			// instead of that result.
			result = new ArrayRangeSource(a_0, m_rec);
			a_0.SetCachedResult(m_rec, iR, (EvalResult)null);
			return result;
		}
		RecordTable sheets = a_0.get_Sheets();
		if (iR.FirstSheet == iR.LastSheet)
		{
			result = CreateRangeResult(a_0, sheets.GetSheet((int)iR.FirstSheet).get_Cells());
		}
		else
		{
			// A 3D reference gets one range result per sheet. For example, sheets 1 to 3 give an
			// array of length 3, combined into a RangeArray with the area's row and column counts.
			EvalResult[] results = new EvalResult[iR.LastSheet - iR.FirstSheet + 1];
			for (int i = 0; i < results.Length; i++)
			{
				results[i] = CreateRangeResult(a_0, sheets.GetSheet(iR.FirstSheet + i).get_Cells());
			}
			result = new RangeArray(results, m_rec.get_RowCount(), m_rec.get_ColumnCount());
		}
		a_0.SetCachedResult(m_rec, iR, result);
		return result;
	}

	/// <summary>
	/// Multi-row areas become a RangeReference. A single row is read through its row object, and a
	/// row that does not exist yields an EmptyResult as wide as the area's column count.
	/// </summary>
	private EvalResult CreateRangeResult(EvalContext a_0, RangeTarget a_1)
	{
		if (m_rec.get_RowCount() != 1)
		{
			return new RangeReference(a_0, a_1, m_rec.get_FirstRow(), m_rec.get_FirstColumn(), m_rec.get_LastRow(), m_rec.get_LastColumn());
		}
		var row = a_1.GetRow(m_rec.get_FirstRow());
		if (row == null)
		{
			return new EmptyResult((EvalResult2[])null, false, 0, m_rec.get_ColumnCount(), 0, 1, ErrorValue.Reference);
		}
		return new OffsetRange(a_0, row, m_rec.get_FirstColumn(), m_rec.get_LastColumn());
	}

	/// <summary>
	/// Without a context the output is always A1 style. With a context, areas covering every
	/// column, or every row, from index 0 to the context maximum are written as whole rows or whole
	/// columns. This applies only when both absolute flags on the spanning axis match.
	/// </summary>
	public override void ToString(StringBuilder a_0, EvalContext a_1)
	{
		int stringKey = 12;
		if (m_rec.get_SheetReference() != null)
		{
			if (a_1 == null)
			{
				CellAddressFormatter.Append(m_rec.get_SheetReference(), a_0);
			}
			else
			{
				CellAddressFormatter.Append(a_1, m_rec.get_SheetReference(), a_0);
			}
			a_0.Append('!');
		}
		if (a_1 != null)
		{
			if (m_rec.get_FirstColumn() == 0 && m_rec.get_IsFirstColumnAbsolute() == m_rec.get_IsLastColumnAbsolute() && m_rec.get_LastColumn() == a_1.get_MaxColumn())
			{
				if (a_1.IsA1Style)
				{
					if (m_rec.get_IsFirstRowAbsolute())
					{
						a_0.Append('$');
					}
					// A1 row numbers are one-based, so stored row 0 prints as 1.
					a_0.Append(m_rec.get_FirstRow() + 1);
					a_0.Append(':');
					if (m_rec.get_IsLastRowAbsolute())
					{
						a_0.Append('$');
					}
					a_0.Append(m_rec.get_LastRow() + 1);
					return;
				}
				a_0.Append('R');
				if (m_rec.get_IsFirstRowAbsolute())
				{
					a_0.Append(m_rec.get_FirstRow() + 1);
				}
				else
				{
					a_0.Append('[');
					// Relative R1C1 parts print the signed distance from the context row without
					// the one-based shift. For example, FirstRow 2 with ContextRow 5 prints R[-3].
					a_0.Append(m_rec.get_FirstRow() - a_1.ContextRow);
					a_0.Append(']');
				}
				// The text between the two row parts comes from RecordTableEnumerator.Decode with
				// key 12; the same call separates the two parts in the whole-column and full R1C1
				// forms.
				a_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
				if (m_rec.get_IsLastRowAbsolute())
				{
					a_0.Append(m_rec.get_LastRow() + 1);
				}
				else
				{
					a_0.Append('[');
					a_0.Append(m_rec.get_LastRow() - a_1.ContextRow);
					a_0.Append(']');
				}
				return;
			}
			if (m_rec.get_FirstRow() == 0 && m_rec.get_IsFirstRowAbsolute() == m_rec.get_IsLastRowAbsolute() && m_rec.get_LastRow() == a_1.get_MaxRow())
			{
				if (a_1.IsA1Style)
				{
					if (m_rec.get_IsFirstColumnAbsolute())
					{
						a_0.Append('$');
					}
					a_0.Append(ColumnLetters.GetName(m_rec.get_FirstColumn()));
					a_0.Append(':');
					if (m_rec.get_IsLastColumnAbsolute())
					{
						a_0.Append('$');
					}
					a_0.Append(ColumnLetters.GetName(m_rec.get_LastColumn()));
					return;
				}
				a_0.Append('C');
				if (m_rec.get_IsFirstColumnAbsolute())
				{
					a_0.Append(m_rec.get_FirstColumn() + 1);
				}
				else
				{
					a_0.Append('[');
					a_0.Append(m_rec.get_FirstColumn() - a_1.ContextColumn);
					a_0.Append(']');
				}
				a_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
				if (m_rec.get_IsLastColumnAbsolute())
				{
					a_0.Append(m_rec.get_LastColumn() + 1);
				}
				else
				{
					a_0.Append('[');
					a_0.Append(m_rec.get_LastColumn() - a_1.ContextColumn);
					a_0.Append(']');
				}
				return;
			}
			if (!a_1.IsA1Style)
			{
				a_0.Append('R');
				if (m_rec.get_IsFirstRowAbsolute())
				{
					a_0.Append(m_rec.get_FirstRow() + 1);
				}
				else
				{
					a_0.Append('[');
					a_0.Append(m_rec.get_FirstRow() - a_1.ContextRow);
					a_0.Append(']');
				}
				a_0.Append('C');
				if (m_rec.get_IsFirstColumnAbsolute())
				{
					a_0.Append(m_rec.get_FirstColumn() + 1);
				}
				else
				{
					a_0.Append('[');
					a_0.Append(m_rec.get_FirstColumn() - a_1.ContextColumn);
					a_0.Append(']');
				}
				// A single cell not flagged as a range stops after its first corner, so only R…C…
				// is written.
				if (!m_rec.get_IsRange() && m_rec.get_FirstRow() == m_rec.get_LastRow() && m_rec.get_FirstColumn() == m_rec.get_LastColumn())
				{
					return;
				}
				a_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
				if (m_rec.get_IsLastRowAbsolute())
				{
					a_0.Append(m_rec.get_LastRow() + 1);
				}
				else
				{
					a_0.Append('[');
					a_0.Append(m_rec.get_LastRow() - a_1.ContextRow);
					a_0.Append(']');
				}
				a_0.Append('C');
				if (m_rec.get_IsLastColumnAbsolute())
				{
					a_0.Append(m_rec.get_LastColumn() + 1);
				}
				else
				{
					a_0.Append('[');
					a_0.Append(m_rec.get_LastColumn() - a_1.ContextColumn);
					a_0.Append(']');
				}
				return;
			}
		}
		// This A1 form is also used whenever no context is given, in which case neither whole-row
		// nor whole-column shortening applies.
		if (m_rec.get_IsFirstColumnAbsolute())
		{
			a_0.Append('$');
		}
		a_0.Append(ColumnLetters.GetName(m_rec.get_FirstColumn()));
		if (m_rec.get_IsFirstRowAbsolute())
		{
			a_0.Append('$');
		}
		a_0.Append(m_rec.get_FirstRow() + 1);
		// As in the R1C1 form, a single cell not flagged as a range prints one corner only, for
		// example $B$3 rather than $B$3:$B$3.
		if (!m_rec.get_IsRange() && m_rec.get_FirstRow() == m_rec.get_LastRow() && m_rec.get_FirstColumn() == m_rec.get_LastColumn())
		{
			return;
		}
		a_0.Append(':');
		if (m_rec.get_IsLastColumnAbsolute())
		{
			a_0.Append('$');
		}
		a_0.Append(ColumnLetters.GetName(m_rec.get_LastColumn()));
		if (m_rec.get_IsLastRowAbsolute())
		{
			a_0.Append('$');
		}
		a_0.Append(m_rec.get_LastRow() + 1);
	}
}
