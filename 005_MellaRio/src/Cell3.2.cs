/*
 * Keeps a cell's position and its attached CellRecord7 in step when rows or columns are inserted,
 * removed or shifted, and sorts the cell's value into categories. Each update method first moves
 * Row or Column, then, only if CellValue holds a CellRecord7, sets its aezh to null and hands aezg
 * to a CellRecordWriter overload together with the old and new position. The range-based shifts
 * all finish in WriteCellRecord, which picks the writer call by kind. The last three methods read
 * CellValue and report a ValueKind5 or a StageKind2 code.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell3
{
	/// <summary>
	/// Merges source, copies its text when valid, and rewrites this record only when the columns
	/// differ. The offset is Column - source.Column, so source column 3 and this column 5 give 2.
	/// </summary>
	internal void SyncColumnsFrom(Cell3 source)
	{
		Merge(source);
		if (!source.HasCellRecord())
		{
			return;
		}
		if (source.IsValid())
		{
			SetText(source.GetText());
		}
		if (source.Column == Column)
		{
			return;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		record.aezh = null;
		CellRecordWriter.ansh(Book.afpv(), 0, 0, 0, Column, Column - source.Column, source.Column, record.aezg, -1, -1);
	}

	/// <summary>
	/// Row version of SyncColumnsFrom: source row 10 and this row 7 pass an offset of -3.
	/// </summary>
	internal void SyncRowsFrom(Cell3 source)
	{
		Merge(source);
		if (!source.HasCellRecord())
		{
			return;
		}
		if (source.IsValid())
		{
			SetText(source.GetText());
		}
		if (source.Row == Row)
		{
			return;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		record.aezh = null;
		CellRecordWriter.ansh(Book.afpv(), Row, Row - source.Row, source.Row, 0, 0, 0, record.aezg, -1, -1);
	}

	/// <summary>
	/// When shift is set, only columns at or after index move, by count. With index 4 and count 2,
	/// column 5 becomes 7 and column 3 stays. The position moves even when there is no record,
	/// because the early return comes after it.
	/// </summary>
	internal void WriteColumnRecord(int index, int count, WorksheetRecord sheet, bool shift)
	{
		int oldColumn = Column;
		if (shift && Column >= index)
		{
			// Column is a short, so the sum is cast back down.
			Column = (short)(Column + count);
		}
		int newColumn = Column;
		if (!HasCellRecord())
		{
			return;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		record.aezh = null;
		if (record.aezl() != null)
		{
			record.aezl().addj(sheet, shift, oldColumn, newColumn, count, index);
		}
		CellRecordWriter.ansh(sheet, shift, index, count, oldColumn, newColumn, -1, -1, record.aezg);
	}

	/// <summary>
	/// Row version of WriteColumnRecord. With index 10 and count 3, row 12 becomes 15.
	/// </summary>
	internal void WriteRowRecord(int index, int count, WorksheetRecord sheet, bool shift)
	{
		int oldRow = Row;
		if (shift && Row >= index)
		{
			Row += count;
		}
		int newRow = Row;
		if (!HasCellRecord())
		{
			return;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		record.aezh = null;
		if (record.aezl() != null)
		{
			record.aezl().addm(sheet, shift, oldRow, newRow, count, index);
		}
		CellRecordWriter.ansj(sheet, shift, index, count, oldRow, newRow, -1, -1, record.aezg);
	}

	/// <summary>
	/// Moves the cell down by count only when its column lies within adda..LastColumn and its row
	/// is at or below adcy. The pre-move row and column go to WriteCellRecord kind 0.
	/// </summary>
	internal void ShiftRowInBounds(CellRange4 range, int count, WorksheetRecord sheet, bool shift)
	{
		int oldRow = Row;
		int oldColumn = Column;
		if (Column >= range.adda && Column <= range.LastColumn && Row >= range.adcy)
		{
			Row += count;
		}
		WriteCellRecord((Criteria3)0, range, count, sheet, shift, oldRow, oldColumn);
	}

	/// <summary>
	/// Returns 2 without any write when the cell falls inside the range's rows and columns. Returns
	/// 1 when the cell sits below LastRow within those columns and moves up, and 0 otherwise. With
	/// rows 5..8 and count 4, row 10 becomes 6 and returns 1, while row 6 returns 2.
	/// </summary>
	internal int TryShiftRowUp(CellRange4 range, int count, WorksheetRecord sheet, bool shift)
	{
		int result = 0;
		int oldRow = Row;
		int oldColumn = Column;
		if (Column >= range.adda && Column <= range.LastColumn && Row >= range.adcy)
		{
			if (Row <= range.LastRow)
			{
				return 2;
			}
			Row -= count;
			result = 1;
		}
		WriteCellRecord((Criteria3)4, range, count, sheet, shift, oldRow, oldColumn);
		return result;
	}

	/// <summary>
	/// Unlike ShiftRowInBounds, this passes the already-moved Row and Column. The kind 3 branch
	/// does not use them.
	/// </summary>
	internal void ShiftColumnInBounds(CellRange4 range, int count, WorksheetRecord sheet, bool shift)
	{
		if (Row >= range.adcy && Row <= range.LastRow && Column >= range.adda)
		{
			Column = (short)(Column + count);
		}
		WriteCellRecord((Criteria3)3, range, count, sheet, shift, Row, Column);
	}

	/// <summary>
	/// Returns true, with no write, when the cell lies inside the range. Cells in the range's rows
	/// to the right of LastColumn move left by count, for example column 9 with count 3 becomes 6.
	/// Every other case writes with kind 1 and returns false.
	/// </summary>
	internal bool TryShiftColumnLeft(CellRange4 range, int count, WorksheetRecord sheet, bool shift)
	{
		if (Row >= range.adcy && Row <= range.LastRow)
		{
			if (Column <= range.LastColumn)
			{
				if (Column >= range.adda)
				{
					return true;
				}
			}
			else
			{
				Column = (short)(Column - count);
			}
		}
		WriteCellRecord((Criteria3)1, range, count, sheet, shift, Row, Column);
		return false;
	}

	/// <summary>
	/// Kinds 0 and 4 also pass both the old and the current coordinates to aezl().addj. Kind 3
	/// rewrites the result of aezl().addm() as well as aezg. Kind 1 touches only aezg. Any other
	/// kind, or a cell with no record, does nothing.
	/// </summary>
	internal void WriteCellRecord(Criteria3 kind, CellRange4 range, int count, WorksheetRecord sheet, bool shift, int row, int column)
	{
		CellRecord7 record;
		switch (kind)
		{
			case (Criteria3)0:
				if (!HasCellRecord())
				{
					return;
				}
				record = (CellRecord7)CellValue;
				CellRecordWriter.ansj(range, count, sheet, shift, record.aezg, -1, -1);
				record.aezh = null;
				if (record.aezl() != null)
				{
					record.aezl().addj(sheet, shift, range, count, (Criteria3)0, row, column, Row, Column);
				}
				return;
			case (Criteria3)1:
				if (!HasCellRecord())
				{
					return;
				}
				record = (CellRecord7)CellValue;
				CellRecordWriter.ansh(range, count, sheet, shift, record.aezg, -1, -1);
				record.aezh = null;
				return;
			case (Criteria3)3:
				if (!HasCellRecord())
				{
					return;
				}
				record = (CellRecord7)CellValue;
				CellRecordWriter.ansh(range, count, sheet, shift, record.aezg, -1, -1, 0, 0, 0, 0);
				record.aezh = null;
				if (record.aezl() != null)
				{
					CellRecordWriter.ansh(range, count, sheet, shift, record.aezl().addm(), -1, -1, 0, 0, 0, 0);
				}
				return;
			case (Criteria3)4:
				if (!HasCellRecord())
				{
					return;
				}
				record = (CellRecord7)CellValue;
				CellRecordWriter.ansk(range, count, sheet, shift, record.aezg, -1, -1);
				record.aezh = null;
				if (record.aezl() != null)
				{
					record.aezl().addj(sheet, shift, range, count, (Criteria3)4, row, column, Row, Column);
				}
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// A null CellValue or any type other than CellRecord7 gives false.
	/// </summary>
	public bool HasCellRecord()
	{
		if (CellValue != null)
		{
			return CellValue is CellRecord7;
		}
		return false;
	}

	/// <summary>
	/// A non-null other delegates to other's own check with null. With null, the record from
	/// aezl().addm() is preferred over aezg. A missing record, or a null aezg with no aezl, gives
	/// false.
	/// </summary>
	internal bool IsRecordEqualTo(Cell3 other)
	{
		if (other != null)
		{
			return other.IsRecordEqualTo(null);
		}
		if (CellValue == null || !(CellValue is CellRecord7))
		{
			return false;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		if (record.aezl() != null)
		{
			return CellRecordWriter.ansk(Book.afpv(), record.aezl().addm(), -1);
		}
		if (record.aezg == null)
		{
			return false;
		}
		return CellRecordWriter.ansk(Book.afpv(), record.aezg, -1);
	}

	/// <summary>
	/// Returns null unless CellValue is a CellRecord7.
	/// </summary>
	internal CellRecord7 CurrentCellRecord()
	{
		if (CellValue == null || !(CellValue is CellRecord7))
		{
			return null;
		}
		return (CellRecord7)CellValue;
	}

	/// <summary>
	/// A CellRecord7 is unwrapped to its aezi first, and a null value at either level gives 3. Bool
	/// gives 0, Int32 or Double gives 4, DateTime gives 1, and DoubleValue gives 5. A string gives
	/// 2 when ValueConverter.xlz accepts it, otherwise 5, and all remaining types give 6.
	/// </summary>
	internal ValueKind5 GetValueCategory()
	{
		object value = CellValue;
		if (value == null)
		{
			return (ValueKind5)3;
		}
		if (value is CellRecord7)
		{
			value = ((CellRecord7)CellValue).aezi;
			if (value == null)
			{
				return (ValueKind5)3;
			}
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
				return (ValueKind5)0;
			case TypeCode.Int32:
			case TypeCode.Double:
				return (ValueKind5)4;
			case TypeCode.DateTime:
				return (ValueKind5)1;
			case TypeCode.String:
				if (ValueConverter.xlz((string)value))
				{
					return (ValueKind5)2;
				}
				return (ValueKind5)5;
			default:
				if (value is DoubleValue)
				{
					return (ValueKind5)5;
				}
				return (ValueKind5)6;
		}
	}

	/// <summary>
	/// Same mapping as GetValueCategory, except that Int32 and Double report 1, like DateTime, when
	/// CurrentCell().anxb() is true.
	/// </summary>
	public ValueKind5 CurrentValueCategory()
	{
		object value = CellValue;
		if (value == null)
		{
			return (ValueKind5)3;
		}
		if (value is CellRecord7)
		{
			value = ((CellRecord7)CellValue).aezi;
			if (value == null)
			{
				return (ValueKind5)3;
			}
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
				return (ValueKind5)0;
			case TypeCode.Int32:
			case TypeCode.Double:
				if (CurrentCell().anxb())
				{
					return (ValueKind5)1;
				}
				return (ValueKind5)4;
			case TypeCode.DateTime:
				return (ValueKind5)1;
			case TypeCode.String:
				if (ValueConverter.xlz((string)value))
				{
					return (ValueKind5)2;
				}
				return (ValueKind5)5;
			default:
				if (value is DoubleValue)
				{
					return (ValueKind5)5;
				}
				return (ValueKind5)6;
		}
	}

	/// <summary>
	/// Reads CellValue without unwrapping a CellRecord7, which returns 4. Out-of-range numbers
	/// still set value but return 3 instead of 2. For example, a double that fails IsRepresentable
	/// keeps its value and returns 3.
	/// </summary>
	internal StageKind2 TryGetNumericValue(out double value)
	{
		value = 0d;
		if (CellValue == null)
		{
			return (StageKind2)6;
		}
		switch (Type.GetTypeCode(CellValue.GetType()))
		{
			case TypeCode.Boolean:
				value = (bool)CellValue ? 1 : 0;
				return (StageKind2)0;
			case TypeCode.Int32:
				int number = (int)CellValue;
				value = number;
				if (!NumberCodec.IsInt29Range(number))
				{
					return (StageKind2)3;
				}
				return (StageKind2)2;
			case TypeCode.Double:
				value = (double)CellValue;
				if (!NumberCodec.IsRepresentable(value))
				{
					return (StageKind2)3;
				}
				return (StageKind2)2;
			case TypeCode.DateTime:
				// The DateTime is turned into a number by DateConverter3.atxt, using a setting
				// read through the book.
				value = DateConverter3.atxt((DateTime)CellValue, Book.afpv().srt().aemp().yuc());
				if (!NumberCodec.IsRepresentable(value))
				{
					return (StageKind2)3;
				}
				return (StageKind2)2;
			case TypeCode.String:
				string text = (string)CellValue;
				if (text != null)
				{
					// The table is built once, on the first string value, and kept in the static
					// LookupTables.bavf for later calls.
					if (LookupTables.bavf == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
						dictionary.Add(RecordTableEnumerator.b("", 16), 0);
						dictionary.Add(RecordTableEnumerator.b("", 16), 1);
						dictionary.Add(RecordTableEnumerator.b("", 16), 2);
						dictionary.Add(RecordTableEnumerator.b("", 16), 3);
						dictionary.Add(RecordTableEnumerator.b("", 16), 4);
						dictionary.Add(RecordTableEnumerator.b("", 16), 5);
						dictionary.Add(RecordTableEnumerator.b("", 16), 6);
						LookupTables.bavf = dictionary;
					}
					int errorIndex;
					// A matched key maps to a fixed number returned with code 1, so index 1 yields
					// 42 and index 3 yields 0.
					if (LookupTables.bavf.TryGetValue(text, out errorIndex))
					{
						switch (errorIndex)
						{
							case 0:
								value = 7d;
								return (StageKind2)1;
							case 1:
								value = 42d;
								return (StageKind2)1;
							case 2:
								value = 29d;
								return (StageKind2)1;
							case 3:
								value = 0d;
								return (StageKind2)1;
							case 4:
								value = 36d;
								return (StageKind2)1;
							case 5:
								value = 23d;
								return (StageKind2)1;
							case 6:
								value = 15d;
								return (StageKind2)1;
						}
					}
				}
				// Null or unmatched text reports -1 with code 5.
				value = -1d;
				return (StageKind2)5;
			default:
				// DoubleValue also returns code 5, but with its ajah as the value.
				if (CellValue is DoubleValue)
				{
					value = ((DoubleValue)CellValue).ajah;
					return (StageKind2)5;
				}
				if (CellValue is CellRecord7)
				{
					return (StageKind2)4;
				}
				return (StageKind2)6;
		}
	}
}
