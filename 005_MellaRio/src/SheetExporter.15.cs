internal partial class SheetExporter
{
	/// <summary>
	/// Counts how many footers directly before index pass both qnk() and qov(), walking backward
	/// and stopping at the first that fails either test. Example: with five footers where 2 and 3
	/// pass but 1 fails, index 4 checks 3, then 2, stops at 1 and returns 2.
	/// </summary>
	private int CountTrailingBlanks(int index)
	{
		int count = 0;
		// An index at or past the end is clamped to the last footer. With no footers the clamped
		// index is -1, the loop never runs, and the result is 0.
		if (index >= workbook.Footers().aqsv())
		{
			index = workbook.Footers().aqsv() - 1;
		}
		for (int position = index - 1; position >= 0; position--)
		{
			PivotField2 cell = workbook.Footers().aqsu(position);
			if (!cell.qnk() || !cell.qov())
			{
				break;
			}
			count++;
		}
		return count;
	}
	/// <summary>
	/// Indexes 0, 1 and 2 map straight to styles 0–2 with kinds 25–27. Above 2, odd indexes reuse
	/// styles[1] with 26 and even ones styles[2] with 27, so 5 gives styles[1]/26 and 6 gives
	/// styles[2]/27.
	/// </summary>
	private object[] BuildCellArgs(int index, CellStyle5[] styles)
	{
		CellStyle5 style;
		int kind;
		if (index == 0)
		{
			style = styles[0];
			kind = 25;
		}
		else if (index == 1)
		{
			style = styles[1];
			kind = 26;
		}
		else if (index == 2)
		{
			style = styles[2];
			kind = 27;
		}
		else if (index % 2 == 1)
		{
			style = styles[1];
			kind = 26;
		}
		else
		{
			style = styles[2];
			kind = 27;
		}

		// The pair comes back in an object array, style first, then kind boxed as an int.
		object[] result = new object[2];

		result[0] = style;
		result[1] = kind;

		return result;
	}
	/// <summary>
	/// Null and empty input both give null, not an empty array. int.Parse throws on any entry that
	/// is not an integer, so one bad value stops the whole conversion.
	/// </summary>
	private int[] ParseIntegers(string[] values)
	{
		if (values == null)
		{
			return null;
		}
		if (values.Length == 0)
		{
			return null;
		}
		int[] result = new int[values.Length];
		for (int index = 0; index < values.Length; index++)
		{
			result[index] = int.Parse(values[index]);
		}
		return result;
	}
	/// <summary>
	/// Clears four flags, then sets them by where position falls in first..last. The first position
	/// sets tli plus tlj if it is also last, or tln if not. The last sets tlj and tlm, and any
	/// inner position sets tln and tlm. Example: range 3..5 at position 4 sets tln and tlm.
	/// </summary>
	private void SetFlagsForRange(BorderStyle5 border, int position, int first, int last)
	{
		border.tli = false;
		border.tlj = false;
		border.tlm = false;
		border.tln = false;
		if (position == first)
		{
			border.tli = true;
			if (position == last)
			{
				border.tlj = true;
			}
			else
			{
				border.tln = true;
			}
		}
		else if (position == last)
		{
			border.tlj = true;
			border.tlm = true;
		}
		else
		{
			border.tln = true;
			border.tlm = true;
		}
	}
	/// <summary>
	/// Uses the same first/last/inner pattern on tlk, tll, tlo and tlp. Clearing all four first
	/// keeps flags from an earlier call from lingering.
	/// </summary>
	private void SetFlagsForMerge(BorderStyle5 border, int position, int first, int last)
	{
		border.tlk = false;
		border.tll = false;
		border.tlo = false;
		border.tlp = false;
		if (position == first)
		{
			border.tlk = true;
			if (position == last)
			{
				border.tll = true;
			}
			else
			{
				border.tlp = true;
			}
		}
		else if (position == last)
		{
			border.tll = true;
			border.tlo = true;
		}
		else
		{
			border.tlo = true;
			border.tlp = true;
		}
	}
	private void WriteRows()
	{
		// Returns at once when atpy is set, the same guard WriteAllRows uses.
		if (atpy)
		{
			return;
		}
		int stringKey = 11;
		int startRow = workbook.StartRow;
		int endRow = workbook.EndRow;
		int bottomOffset = workbook.BottomOffset;
		int caretRow = workbook.CaretRow;

		// When dirty, a lone data record's qnp() text goes to the startRow cell. Its second
		// coordinate is bottomOffset without headers and endRow with them.
		if (IsDirty)
		{
			if (workbook.DataRecords().aqsv() == 1)
			{
				if (workbook.Headers().aqsv() == 0)
				{
					atpk.agqe(startRow, bottomOffset, false).uab(workbook.DataRecords().aqsu(0).qnp());
				}
				else
				{
					atpk.agqe(startRow, endRow, false).uab(workbook.DataRecords().aqsu(0).qnp());
				}
			}
			if (workbook.Headers().aqsv() == 0)
			{
				// With no headers, the key-11 text moves to startRow + 1 when CurrentCellAddress()
				// is null.
				if (IsActive && workbook.DataRecords().aqsv() != 0)
				{
					if (workbook.CurrentCellAddress() != null)
					{
						atpk.agqe(startRow, bottomOffset, false).uab(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					}
					else
					{
						atpk.agqe(startRow + 1, bottomOffset, false).uab(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					}
				}
			}
			else if (workbook.AllowResize)
			{
				if (workbook.Headers().aqsv() == 1 && workbook.DataRecords().aqsv() > 1)
				{
					atpk.agqe(startRow, bottomOffset, false).uab(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				else
				{
					atpk.agqe(startRow, bottomOffset, false).uab(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				// In the resize case the grid starts one past startRow; otherwise it starts at
				// startRow.
				if (IsActive)
				{
					WriteGrid(startRow + 1, bottomOffset);
				}
			}
			else if (IsActive)
			{
				WriteGrid(startRow, bottomOffset);
			}
		}
		else if (IsActive)
		{
			WriteGrid(startRow, bottomOffset);
		}

		// With no footers, this writes the key-11 text at caretRow/endRow and fills from caretRow
		// with atpn. It uses BuildRecords or WriteCells by hasHeader, then returns before the
		// footer and record-list steps.
		if (workbook.Footers().aqsv() == 0)
		{
			if (IsActive && workbook.DataRecords().aqsv() != 0)
			{
				atpk.agqe(caretRow, endRow, false).uab(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				if (hasHeader)
				{
					BuildRecords(caretRow, bottomOffset, null, atpn);
				}
				else
				{
					WriteCells(caretRow, bottomOffset, null, atpn);
				}
			}
			return;
		}

		bool previousFlag = false;
		int column = 0;
		string text = string.Empty;
		// Footers start at startRow, shifted by one only when CurrentCellAddress() is null and
		// gci() is true.
		if (workbook.CurrentCellAddress() != null || !workbook.gci())
		{
			column = startRow;
		}
		else
		{
			column = startRow + 1;
		}

		for (int index = 0; index < workbook.Footers().aqsv(); index++)
		{
			// Once a footer reports qov(), previousFlag stays true and every later footer is
			// skipped. Example: if footer 1 reports qov(), only footers 0 and 1 are written.
			if (previousFlag && index > 0)
			{
				continue;
			}
			previousFlag = workbook.Footers().aqsu(index).qov();
			// Footer 0 gets the key-11 text and the others their own qnn(). Each footer lands at
			// endRow plus its index.
			if (index <= 0)
			{
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
			}
			else
			{
				text = workbook.Footers().aqsu(index).qnn();
			}
			if (workbook.Headers().aqsv() == 0)
			{
				atpk.agqe(column, endRow + index, false).uab(text);
			}
			else if (workbook.IsLocked2())
			{
				// The first coordinate is startRow for a single header with qmo -2 when IsEnabled
				// holds, otherwise startRow plus the header count.
				if (workbook.Headers().aqsv() == 1 && workbook.Headers().aqsu(0).qmo == -2 && workbook.IsEnabled)
				{
					atpk.agqe(startRow, endRow + index, false).uab(text);
				}
				else
				{
					atpk.agqe(startRow + 1 + workbook.Headers().aqsv() - 1, endRow + index, false).uab(text);
				}
			}
		}

		if (IsActive)
		{
			WriteRegion(caretRow, endRow);
		}

		// Unless atps and isDirty are both set, each non-Label record is written at caretRow plus
		// its list index, so skipped labels leave their rows untouched.
		if (!(atps && isDirty))
		{
			for (int index = 0; index < rowRecords.Count; index++)
			{
				Record2 record = (Record2)rowRecords[index];
				if (record.Kind == CellFlag.Label)
				{
					continue;
				}
				WriteCells(caretRow + index, bottomOffset, record, record.Items);
			}
			return;
		}

		// The first pass handles records that are not Label, merged or locked. The second calls
		// IsValid on every unlocked record, including the ones the first pass skipped.
		for (int index = 0; index < rowRecords.Count; index++)
		{
			Record2 record = (Record2)rowRecords[index];
			if (record.Kind == CellFlag.Label || record.IsMerged() || record.IsLocked())
			{
				continue;
			}
			IsCellCovered(record, workbook.Footers());
			record.IsValid();
		}
		for (int index = 0; index < rowRecords.Count; index++)
		{
			Record2 record = (Record2)rowRecords[index];
			if (record.IsLocked())
			{
				continue;
			}
			record.IsValid();
		}
	}
	private void WriteAllRows()
	{
		if (atpy)
		{
			return;
		}
		// Rows are written in FieldList order, one WriteRow call per annotation.
		for (int index = 0; index < workbook.FieldList.Count; index++)
		{
			Annotation annotation = workbook.FieldList.afqd(index);
			WriteRow(annotation);
		}
	}
	private void WriteRow(Annotation annotation)
	{
		CellStyle5 source = annotation.afqb();
		int mode = annotation.afpy;
		// Each element of the returned list is an int array whose entries 0 and 1 are the two cell
		// coordinates passed to agqe.
		System.Collections.ArrayList cells = BuildRanges(annotation.afqa);
		for (int index = 0; index < cells.Count; index++)
		{
			CellValue8 cell = workbook.Context.tke.lnm().agqe(((int[])cells[index])[0], ((int[])cells[index])[1], false);
			// Mode 1 builds a style from the cell's current value and overlays the annotation's
			// formatting when present. Mode 0 assigns a fresh default style, and any other mode
			// leaves the cell as it was.
			if (mode == 1)
			{
				CellStyle5 style = new CellStyle5(workbook.Context.tke.lnj());
				style.apbm(cell.__nc75cb66ae28d8ebc6eded002());
				if (source != null)
				{
					CellWriter4.CopyRecordFormatting(style, source);
				}
				cell.Locate(style);
			}
			else if (mode == 0)
			{
				cell.Locate(new CellStyle5(workbook.Context.tke.lnj()));
			}
		}
	}
}
