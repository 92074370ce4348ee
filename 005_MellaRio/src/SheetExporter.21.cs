/*
 * Works out where an exported pivot-style sheet's regions sit, and builds the row key table used
 * to label them. ComputeBounds reads the workbook's StartRow and EndRow and writes five workbook
 * bounds: ColumnLeft, EndColumn, CaretIndex, CaretRow and BottomOffset. Which formula it uses
 * depends on atpy, IsDirty, whether data is present, and the header and footer counts.
 * InitializeLayout resets entryIndex and the two hashtables, then runs BuildLabelTree over the
 * footer fields and WriteRecords over the header fields. BuildLabelTree walks the group tree
 * recursively and writes keys into rowKeys at the shared entryIndex cursor, so that cursor must be
 * zeroed before each walk.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter
{
	private void ComputeBounds()
	{
		int startRow = this.workbook.StartRow;
		int endRow = this.workbook.EndRow;
		// When atpy is set, fixed offsets are used and nothing else is checked. For example,
		// StartRow 2 and EndRow 10 give ColumnLeft 15, EndColumn 16, CaretIndex and CaretRow 3,
		// and BottomOffset 11.
		if (this.atpy)
		{
			this.workbook.ColumnLeft = startRow + 13;
			this.workbook.EndColumn = endRow + 6;
			this.workbook.CaretIndex = this.workbook.CaretRow = startRow + 1;
			this.workbook.BottomOffset = endRow + 1;
			return;
		}

		// The caret starts one row below StartRow and drops back to StartRow when the cell flag is
		// zero, IsLocked2 is false, or the single-header case with qmo == -2 holds.
		int caret = startRow + 1;
		if (this.GetCellFlag() == 0 || !this.workbook.IsLocked2())
		{
			caret = startRow;
		}
		else if (this.workbook.Headers().aqsv() == 1 && this.workbook.Headers().aqsu(0).qmo == -2 && this.workbook.IsEnabled && !this.workbook.gci())
		{
			caret = startRow;
		}

		// Data counts as present if there are data records or GetTracked reports true.
		bool hasData = this.workbook.DataRecords().aqsv() != 0 || this.workbook.GetTracked();

		if (!this.IsDirty)
		{
			if (!hasData)
			{
				this.workbook.ColumnLeft = startRow + 13;
				this.workbook.CaretIndex = this.workbook.CaretRow = caret;
				this.workbook.BottomOffset = endRow + this.batchIndex;
				this.workbook.EndColumn = endRow + 5 + this.batchIndex;
				return;
			}

			this.workbook.BottomOffset = endRow + this.batchIndex;
			this.workbook.CaretIndex = caret;
			int bottom = this.workbook.BottomOffset;
			// With three data records and a bottom of 12, extent is 2 and EndColumn becomes 14.
			// With no records, extent stays 0 rather than going to -1.
			int extent = this.workbook.DataRecords().aqsv() == 0 ? 0 : this.workbook.DataRecords().aqsv() - 1;
			this.workbook.EndColumn = bottom + extent;
			this.workbook.CaretRow = startRow + 1;
			if (this.workbook.Footers().aqsv() == 0)
			{
				this.workbook.ColumnLeft = this.workbook.CaretRow;
			}
			else
			{
				// With footers, ColumnLeft moves past the groups. For example, CaretRow 5 and
				// three groups give 7.
				this.workbook.ColumnLeft = this.workbook.CaretRow + this.workbook.Groups.Count - 1;
			}
			return;
		}

		if (!hasData)
		{
			this.workbook.ColumnLeft = startRow + 13;
			this.workbook.EndColumn = endRow + this.batchIndex + 5;
			this.workbook.CaretIndex = caret;
			int caretRow = (startRow + this.workbook.Headers().aqsv() == 0) ? 1 : this.workbook.Headers().aqsv();
			this.workbook.CaretRow = caretRow;
			this.workbook.BottomOffset = endRow + this.batchIndex;
			return;
		}

		this.workbook.BottomOffset = endRow + this.batchIndex;

		// The caret moves down one extra row only when there are no headers, gci() is true or the
		// connection is OleDb, and the current layout is not Outline.
		if (this.workbook.Headers().aqsv() == 0
			&& (this.workbook.gci() || this.workbook.Context.tke.lnk().afot() == Connection.OleDb)
			&& (this.workbook.CurrentCellAddress() == null || this.workbook.CurrentCellAddress().qmh != LayoutMode.Outline))
		{
			this.workbook.CaretIndex = caret + 1;
		}
		else
		{
			this.workbook.CaretIndex = caret;
		}

		if (this.workbook.Headers().aqsv() != 0)
		{
			// EndColumn normally spans ColumnFieldList, but falls back to the header count when
			// that list is empty.
			this.workbook.EndColumn = this.workbook.BottomOffset + this.workbook.ColumnFieldList.Count - 1;
			if (this.workbook.ColumnFieldList.Count == 0)
			{
				this.workbook.EndColumn = this.workbook.BottomOffset + this.workbook.Headers().aqsv() - 1;
			}

			// One extra caret row is added for a locked sheet when there is no current cell, when
			// there are several headers, or when one Tabular header is not enabled.
			if (this.workbook.IsLocked2()
				&& (this.workbook.CurrentCellAddress() == null
					|| this.workbook.Headers().aqsv() > 1
					|| (!this.workbook.IsEnabled
						&& this.workbook.Headers().aqsv() == 1
						&& this.workbook.CurrentCellAddress() != null
						&& this.workbook.CurrentCellAddress().qmh == LayoutMode.Tabular)))
			{
				this.workbook.CaretRow = startRow + this.workbook.Headers().aqsv() + 1;
			}
			else
			{
				this.workbook.CaretRow = startRow + this.workbook.Headers().aqsv();
			}
		}
		else
		{
			if (this.workbook.DataRecords().aqsv() == 0 && this.workbook.gci())
			{
				this.workbook.EndColumn = this.workbook.BottomOffset + 6;
			}
			else
			{
				this.workbook.EndColumn = this.workbook.BottomOffset;
			}

			if ((!this.workbook.gci()
					&& (this.workbook.Context.tke.lnk().afot() == Connection.Text || this.workbook.Context.tke.lnk().afot() == Connection.Dsp))
				|| (this.workbook.CurrentCellAddress() != null && this.workbook.CurrentCellAddress().qmh == LayoutMode.Outline))
			{
				this.workbook.CaretRow = caret;
			}
			else
			{
				this.workbook.CaretRow = caret + 1;
			}
		}

		// ColumnLeft is derived from the CaretRow just computed, so it must be set after CaretRow.
		if (this.workbook.Footers().aqsv() != 0)
		{
			this.workbook.ColumnLeft = this.workbook.CaretRow + this.workbook.Groups.Count - 1;
		}
		else if (this.workbook.DataRecords().aqsv() != 0)
		{
			this.workbook.ColumnLeft = this.workbook.CaretRow;
		}
		else
		{
			this.workbook.ColumnLeft = this.workbook.CaretRow + 13;
		}
	}

	private void InitializeLayout()
	{
		// Both cursors must be zero before the walks, because every key is stored at the cursor's
		// current value.
		this.entryIndex = 0;
		this.keyIndex = 0;
		this.rowKeys = new Hashtable();
		this.columnLabels = new Hashtable();
		this.BuildLabelTree(this.atpl, this.workbook.Footers(), 0);
		this.WriteRecords(this.atpm, this.workbook.Headers(), 0);
	}

	/// <summary>
	/// Each rowKeys entry is the marker string from RecordTableEnumerator.b, optionally followed by
	/// level numbers. Entries are keyed by entryIndex, and entryIndex advances as rows are
	/// consumed.
	/// </summary>
	private void BuildLabelTree(ElementGroup group, ArrayPartList fields, int level)
	{
		if (group == null || group.qlm == null || group.qlm.Count == 0)
		{
			return;
		}

		for (int i = 0; i < group.qlm.Count; i++)
		{
			ElementGroup child = (ElementGroup)group.qlm[i];
			// A child at the last field level takes one key slot. A missing Hashtable key reads as
			// null, so the first write starts a fresh marker plus level, and a later write to the
			// same slot appends another marker plus level. For example, level 1 appends "2".
			if (level + 1 == fields.aqsv())
			{
				string previous = (string)this.rowKeys[this.entryIndex];
				if (previous != null && previous.StartsWith(RecordTableEnumerator.b("='\u001c\u0019\f6", 7)))
				{
					this.rowKeys[this.entryIndex] = string.Concat(previous, RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level + 1);
				}
				else
				{
					this.rowKeys[this.entryIndex] = string.Concat(RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level + 1);
				}
				this.entryIndex++;
			}
			else if (child.qlj.ofi())
			{
				string current = (string)this.rowKeys[this.entryIndex];
				if (current != null && current.StartsWith(RecordTableEnumerator.b("='\u001c\u0019\f6", 7)))
				{
					this.rowKeys[this.entryIndex] = string.Concat(current, RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level + 1);
				}
				else
				{
					this.rowKeys[this.entryIndex] = string.Concat(RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level + 1);
				}
				// The slot's index is remembered in pendingItems before the cursor moves on.
				this.pendingItems.Add(this.entryIndex);
				this.entryIndex++;
				PivotField2 field = fields.aqsu(level);
				if (field.qof())
				{
					this.rowKeys[this.entryIndex] = RecordTableEnumerator.b("='\u001c\u0019\f6", 7);
					this.entryIndex++;
				}
			}
			else
			{
				// The key is written, but the cursor only advances when qnk() holds. Otherwise the
				// recursive call below can append to the same slot.
				PivotField2 field = fields.aqsu(level);
				string current = (string)this.rowKeys[this.entryIndex];
				if (current != null && current.StartsWith(RecordTableEnumerator.b("='\u001c\u0019\f6", 7)))
				{
					this.rowKeys[this.entryIndex] = string.Concat(current, RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level + 1);
				}
				else
				{
					this.rowKeys[this.entryIndex] = string.Concat(RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level + 1);
				}
				if (field.qnk())
				{
					this.entryIndex++;
				}
				// The recursion shares entryIndex, so the child's keys follow directly after this
				// group's keys.
				this.BuildLabelTree(child, fields, level + 1);
			}
		}

		// At the top level, trailing marker rows are added only when gch() is true. Non-Outline
		// layouts get one marker row. Outline layouts with several footer fields get one marker
		// row per data record.
		if (level == 0)
		{
			if (!this.workbook.gch())
			{
				return;
			}
			if (this.mode != LayoutMode.Outline)
			{
				this.rowKeys[this.entryIndex] = RecordTableEnumerator.b("='\u001c\u0019\f6", 7);
				this.entryIndex++;
				return;
			}
			if (this.workbook.Footers().aqsv() <= 1)
			{
				return;
			}
			int recordCount = this.workbook.DataRecords().aqsv();
			for (int n = 0; n < recordCount; n++)
			{
				this.rowKeys[this.entryIndex] = RecordTableEnumerator.b("='\u001c\u0019\f6", 7);
				this.entryIndex++;
			}
			return;
		}

		if (level + 1 > fields.aqsv())
		{
			return;
		}

		// Level is at least 1 here, so level - 1 is a valid field index.
		PivotField2 parent = fields.aqsu(level - 1);
		if (!parent.qnq())
		{
			if (this.mode != LayoutMode.Outline)
			{
				if (!parent.qnk() || !parent.qoq())
				{
					this.rowKeys[this.entryIndex] = string.Concat(RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level);
					this.entryIndex++;
				}
			}
			else if (parent.qnm() - this.atpr != -1 && parent.qnm() != this.atpr)
			{
				if (parent.qnm() < this.atpr)
				{
					int recordCount = this.workbook.DataRecords().aqsv();
					for (int s = 0; s < recordCount; s++)
					{
						this.rowKeys[this.entryIndex] = string.Concat(RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level);
						this.entryIndex++;
					}
				}
				else if (!parent.qnk() || !parent.qoq())
				{
					this.rowKeys[this.entryIndex] = string.Concat(RecordTableEnumerator.b("='\u001c\u0019\f6", 7), level);
					this.entryIndex++;
				}
			}
		}

		if (!parent.qof())
		{
			return;
		}
		// A bare marker is appended only if the previous slot is not already a bare marker, so two
		// bare markers never sit next to each other.
		string last = (string)this.rowKeys[this.entryIndex - 1];
		if (last == null || last != RecordTableEnumerator.b("='\u001c\u0019\f6", 7))
		{
			this.rowKeys[this.entryIndex] = RecordTableEnumerator.b("='\u001c\u0019\f6", 7);
			this.entryIndex++;
		}
	}
}
