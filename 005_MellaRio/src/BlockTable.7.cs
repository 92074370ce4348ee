/*
 * Partial BlockTable methods that copy caller arrays into the table's cells at a given zero-based
 * row and column offset, either as a two-dimensional grid or as a single run laid out down a
 * column or across a row. Each method first calls ResumeUpdateStep on the table from
 * Settings().GetTypedTable(), then checks the offsets, then clips the range so no cell goes past
 * row 1048575 or column 16383. Values outside the clipped range are skipped without an error. The
 * methods differ in how each element reaches its cell: SetValue, SetTyped, SetString or Assign.
 */
using System;
using System.Collections;

internal partial class BlockTable : IEnumerable
{
	/// <summary>
	/// Writes a zero-based grid and, when commentRecord is given, a comment from the same [i, j]
	/// position onto each cell. A string that starts with "=" goes to Assign, any other string goes
	/// to SetString with bLimit, and any non-string goes to SetValue. commentRecord must cover at
	/// least the clipped range of sourceRecord, and each non-null entry must be a CellComment or
	/// the cast throws.
	/// </summary>
	public void WriteCellGridWithStyles(object[,] sourceRecord, object[,] commentRecord, int rowOffset, int columnOffset, bool bLimit)
	{
		// ResumeUpdateStep runs before the offset checks, so it has already run even when an
		// ArgumentException follows.
		this.Settings().GetTypedTable().ResumeUpdateStep();
		if (rowOffset < 0)
		{
			throw new ArgumentException("rowOffset");
		}
		if (rowOffset > 1048575)
		{
			throw new ArgumentException("rowOffset");
		}
		if (columnOffset < 0)
		{
			throw new ArgumentException("columnOffset");
		}
		if (columnOffset > 16383)
		{
			throw new ArgumentException("columnOffset");
		}
		// GetUpperBound gives the last index rather than a count, so the loops use <=. This
		// assumes both dimensions start at zero.
		int num = sourceRecord.GetUpperBound(0);
		int num2 = sourceRecord.GetUpperBound(1);
		// Clipping keeps the last written row at 1048575. For example, rowOffset 1048570 with
		// upper bound 9 becomes upper bound 5, so rows 1048570 to 1048575 (six rows) are written.
		if (num + rowOffset > 1048575)
		{
			num = 1048575 - rowOffset;
		}
		if (num2 + columnOffset > 16383)
		{
			num2 = 16383 - columnOffset;
		}
		for (int i = 0; i <= num; i++)
		{
			// The row is fetched once and reused for every column in it. Its cells are then
			// reached through row.GetCell instead of through this.GetCell.
			Row2 row = this.GetRows().GetRow(i + rowOffset, false, false);
			for (int j = 0; j <= num2; j++)
			{
				Cell2 cell = row.GetCell(columnOffset + j, false, true);
				if (sourceRecord[i, j] is string)
				{
					string text = (string)sourceRecord[i, j];
					if (text.StartsWith("="))
					{
						cell.Assign(text);
					}
					else
					{
						cell.SetString(text, bLimit);
					}
				}
				else
				{
					cell.SetValue(sourceRecord[i, j]);
				}
				if (commentRecord != null && commentRecord[i, j] != null)
				{
					cell.Assign((CellComment)commentRecord[i, j]);
				}
			}
		}
	}

	/// <summary>
	/// Writes a one-dimensional array down one column when isVertical is true, otherwise across one
	/// row, using SetValue for each element.
	/// </summary>
	public void WriteObjectRow(object[] sourceRecord, int rowOffset, int columnOffset, bool isVertical)
	{
		this.Settings().GetTypedTable().ResumeUpdateStep();
		if (rowOffset < 0)
		{
			throw new ArgumentException("rowOffset");
		}
		if (rowOffset > 1048575)
		{
			throw new ArgumentException("rowOffset");
		}
		if (columnOffset < 0)
		{
			throw new ArgumentException("columnOffset");
		}
		if (columnOffset > 16383)
		{
			throw new ArgumentException("columnOffset");
		}
		int num = sourceRecord.Length;
		if (isVertical)
		{
			if (rowOffset + num > 1048575)
			{
				// num is a count here, not an upper bound, hence the +1. For example, rowOffset
				// 1048570 with 10 items writes 6 items, ending at row 1048575.
				num = 1048575 - rowOffset + 1;
			}
			for (int i = 0; i < num; i++)
			{
				this.GetCell(rowOffset + i, columnOffset, false).SetValue(sourceRecord[i]);
			}
			return;
		}
		if (columnOffset + num > 16383)
		{
			num = 16383 - columnOffset + 1;
		}
		for (int j = 0; j < num; j++)
		{
			this.GetCell(rowOffset, columnOffset + j, false).SetValue(sourceRecord[j]);
		}
	}

	public void WriteArrayListRow(ArrayList sourceRecord, int rowOffset, int columnOffset, bool isVertical)
	{
		// Offset checking is handed to RangeHelper.CheckBounds, and it runs before
		// ResumeUpdateStep, unlike in the other methods.
		RangeHelper.CheckBounds(rowOffset, columnOffset);
		this.Settings().GetTypedTable().ResumeUpdateStep();
		int count = sourceRecord.Count;
		if (isVertical)
		{
			if (rowOffset + count > 1048575)
			{
				count = 1048575 - rowOffset + 1;
			}
			for (int i = 0; i < count; i++)
			{
				this.GetCell(rowOffset + i, columnOffset, false).SetValue(sourceRecord[i]);
			}
			return;
		}
		if (columnOffset + count > 16383)
		{
			count = 16383 - columnOffset + 1;
		}
		for (int j = 0; j < count; j++)
		{
			this.GetCell(rowOffset, columnOffset + j, false).SetValue(sourceRecord[j]);
		}
	}

	/// <summary>
	/// Writes elements spaced nMerged + 1 cells apart, leaving a gap of nMerged cells between them.
	/// For example, nRowIndex 2 with nMerged 1 vertically uses rows 2, 4 and 6. Writing stops at
	/// the first position past the row or column limit.
	/// </summary>
	public void WriteObjectBlock(object[] arrContentObj, int nRowIndex, int columnOffset, bool isVertical, int nMerged)
	{
		this.Settings().GetTypedTable().ResumeUpdateStep();
		if (nRowIndex < 0)
		{
			throw new ArgumentException();
		}
		if (nMerged < 0)
		{
			throw new ArgumentException();
		}
		int num = arrContentObj.Length;
		if (isVertical)
		{
			for (int i = 0; i < num; i++)
			{
				// The target position grows by the stride on each step, so once it exceeds the
				// limit every later one would too, which is why the loop returns instead of
				// continuing.
				int num2 = nRowIndex + i * (nMerged + 1);
				if (num2 > 1048575)
				{
					return;
				}
				this.GetCell(num2, columnOffset, false).SetValue(arrContentObj[i]);
			}
			return;
		}
		for (int j = 0; j < num; j++)
		{
			int num3 = columnOffset + j * (nMerged + 1);
			if (num3 > 16383)
			{
				return;
			}
			this.GetCell(nRowIndex, num3, false).SetValue(arrContentObj[j]);
		}
	}

	/// <summary>
	/// Grid variant for strings that uses SetTyped per cell, with the same zero-based bounds and
	/// clipping as WriteCellGridWithStyles but without the "=" or comment handling.
	/// </summary>
	public void WriteStringGrid(string[,] sourceRecord, int rowOffset, int columnOffset)
	{
		this.Settings().GetTypedTable().ResumeUpdateStep();
		if (rowOffset < 0)
		{
			throw new ArgumentException("rowOffset");
		}
		if (rowOffset > 1048575)
		{
			throw new ArgumentException("rowOffset");
		}
		if (columnOffset < 0)
		{
			throw new ArgumentException("columnOffset");
		}
		if (columnOffset > 16383)
		{
			throw new ArgumentException("columnOffset");
		}
		int num = sourceRecord.GetUpperBound(0);
		int num2 = sourceRecord.GetUpperBound(1);
		if (num + rowOffset > 1048575)
		{
			num = 1048575 - rowOffset;
		}
		if (num2 + columnOffset > 16383)
		{
			num2 = 16383 - columnOffset;
		}
		for (int i = 0; i <= num; i++)
		{
			for (int j = 0; j <= num2; j++)
			{
				this.GetCell(rowOffset + i, columnOffset + j, false).SetTyped(sourceRecord[i, j]);
			}
		}
	}

	/// <summary>
	/// Unlike the neighbouring methods, this one checks no offsets and passes each string to Assign
	/// instead of SetTyped.
	/// </summary>
	public void WriteStringRowValues(string[] records, int rowOffset, int columnOffset, bool isVertical)
	{
		this.Settings().GetTypedTable().ResumeUpdateStep();
		int num = records.Length;
		if (isVertical)
		{
			if (rowOffset + num > 1048575)
			{
				num = 1048575 - rowOffset + 1;
			}
			for (int i = 0; i < num; i++)
			{
				this.GetCell(rowOffset + i, columnOffset, false).Assign(records[i]);
			}
			return;
		}
		if (columnOffset + num > 16383)
		{
			num = 16383 - columnOffset + 1;
		}
		for (int j = 0; j < num; j++)
		{
			this.GetCell(rowOffset, columnOffset + j, false).Assign(records[j]);
		}
	}

	/// <summary>
	/// Same layout and clipping as WriteObjectRow, but each string goes through SetTyped.
	/// </summary>
	public void WriteStringRowCells(string[] records, int rowOffset, int columnOffset, bool isVertical)
	{
		this.Settings().GetTypedTable().ResumeUpdateStep();
		if (rowOffset < 0)
		{
			throw new ArgumentException("rowOffset");
		}
		if (rowOffset > 1048575)
		{
			throw new ArgumentException("rowOffset");
		}
		if (columnOffset < 0)
		{
			throw new ArgumentException("columnOffset");
		}
		if (columnOffset > 16383)
		{
			throw new ArgumentException("columnOffset");
		}
		int num = records.Length;
		if (isVertical)
		{
			if (rowOffset + num > 1048575)
			{
				num = 1048575 - rowOffset + 1;
			}
			for (int i = 0; i < num; i++)
			{
				this.GetCell(rowOffset + i, columnOffset, false).SetTyped(records[i]);
			}
			return;
		}
		if (columnOffset + num > 16383)
		{
			num = 16383 - columnOffset + 1;
		}
		for (int j = 0; j < num; j++)
		{
			this.GetCell(rowOffset, columnOffset + j, false).SetTyped(records[j]);
		}
	}

	/// <summary>
	/// Integer grid variant that uses SetTyped with the same zero-based upper-bound clipping.
	/// </summary>
	public void WriteIntGrid(int[,] sourceRecord, int rowOffset, int columnOffset)
	{
		this.Settings().GetTypedTable().ResumeUpdateStep();
		if (rowOffset < 0)
		{
			throw new ArgumentException("rowOffset");
		}
		if (rowOffset > 1048575)
		{
			throw new ArgumentException("rowOffset");
		}
		if (columnOffset < 0)
		{
			throw new ArgumentException("columnOffset");
		}
		if (columnOffset > 16383)
		{
			throw new ArgumentException("columnOffset");
		}
		int num = sourceRecord.GetUpperBound(0);
		int num2 = sourceRecord.GetUpperBound(1);
		if (num + rowOffset > 1048575)
		{
			num = 1048575 - rowOffset;
		}
		if (num2 + columnOffset > 16383)
		{
			num2 = 16383 - columnOffset;
		}
		for (int i = 0; i <= num; i++)
		{
			for (int j = 0; j <= num2; j++)
			{
				this.GetCell(i + rowOffset, j + columnOffset, false).SetTyped(sourceRecord[i, j]);
			}
		}
	}

	/// <summary>
	/// Integer run variant, written vertically or horizontally, with the same count-based clipping
	/// as WriteObjectRow.
	/// </summary>
	public void WriteIntRow(int[] records, int rowOffset, int columnOffset, bool isVertical)
	{
		this.Settings().GetTypedTable().ResumeUpdateStep();
		if (rowOffset < 0)
		{
			throw new ArgumentException("rowOffset");
		}
		if (rowOffset > 1048575)
		{
			throw new ArgumentException("rowOffset");
		}
		if (columnOffset < 0)
		{
			throw new ArgumentException("columnOffset");
		}
		if (columnOffset > 16383)
		{
			throw new ArgumentException("columnOffset");
		}
		int num = records.Length;
		if (isVertical)
		{
			if (rowOffset + num > 1048575)
			{
				num = 1048575 - rowOffset + 1;
			}
			for (int i = 0; i < num; i++)
			{
				this.GetCell(rowOffset + i, columnOffset, false).SetTyped(records[i]);
			}
			return;
		}
		if (columnOffset + num > 16383)
		{
			num = 16383 - columnOffset + 1;
		}
		for (int j = 0; j < num; j++)
		{
			this.GetCell(rowOffset, columnOffset + j, false).SetTyped(records[j]);
		}
	}
}
