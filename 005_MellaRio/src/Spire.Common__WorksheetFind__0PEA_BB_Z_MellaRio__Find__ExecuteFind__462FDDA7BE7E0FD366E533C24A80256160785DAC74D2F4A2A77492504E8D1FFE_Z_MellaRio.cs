/*
 * Scans a worksheet's packed cell records for cells that match a search and returns cell keys
 * built from one-based row and column numbers. The three Find methods share one loop: they seek to
 * the first record of firstRow, read each record's type, length, column and row at the current
 * offset, test the record according to its type, then step on with SkipRecord until a row passes
 * lastRow or the data ends. A Formula record can be followed by Array and String records that
 * belong to it, so the loops move past those and do not test them as separate cells. With
 * findFirst set, a method returns as soon as it has one hit. CollectRecordOffsets looks up
 * shared-string cells across the whole block, and AdvanceToNextRecord steps past a record together
 * with its trailing Array and String records.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

internal partial class BiffRecordBlock : IDisposable, IRecordStorage, CellRecordHandle
{
	/// <summary>
	/// Text search over formula text (with a leading '='), a formula's cached string, Label,
	/// LabelSST and BoolErr cells. When options is zero, Label and formula text need exact
	/// equality, but LabelSST text matches on a case-insensitive substring.
	/// </summary>
	public List<long> FindMatchingRecords(int firstRow, int lastRow, string value, FindType findType, ExcelFindOptions options, int errorCode, bool findFirst, XlsWorkbook book)
	{
		List<long> list = null;
		bool found = false;
		bool findText = (findType & FindType.Text) == FindType.Text;
		bool findError = (findType & FindType.Error) == FindType.Error;
		bool findFormula = (findType & FindType.Formula) == FindType.Formula;
		bool findFormulaString = (findType & FindType.FormulaStringValue) == FindType.FormulaStringValue;
		// At least one of the four text-related flags must be set, otherwise an ArgumentException
		// is thrown.
		if (!findText && !findFormula && !findError && !findFormulaString)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		}
		list = new List<long>();
		// With no data, or a row range that lies wholly outside this block's rows, the result is
		// an empty list rather than null.
		if (dataProvider == null || dataLength <= 0 || lastRow < neg || firstRow > LastRow)
		{
			return list;
		}
		// The found value returned by the seek is not used, because found is reset for every
		// record.
		int position = SeekRecord(firstRow, out found);
		while (position < dataLength)
		{
			// Each record starts with a 2-byte type and a 2-byte body length, so a whole record
			// takes length + 4 bytes.
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(position);
			int length = dataProvider.ReadInt16(position + 2);
			int column = ReadVersionedIndex(position);
			int row = ReadRecordField(position);
			found = false;
			// The scan stops at the first record past lastRow instead of skipping it.
			if (row > lastRow)
			{
				return list;
			}
			if (recordType == TBIFFRecord.Formula)
			{
				if (findFormula)
				{
					FormulaRecord formula = (FormulaRecord)(object)RecordFactory.ngw(dataProvider, position, Version2());
					string formulaText = '=' + book.FormulaUtil.cnf(formula);
					if ((int)options == 0)
					{
						found = formulaText == value;
					}
					else
					{
						found = IsTextMatch(formulaText, value, options, book);
					}
				}
				// For example, a formula at offset 100 with body length 30 gives next = 134.
				int next = position + length + 4;
				if (next < dataLength)
				{
					TBIFFRecord nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					// Moving position onto each consumed record makes the SkipRecord call at the
					// end of the loop land after the formula's trailing records.
					if (nextType == TBIFFRecord.Array)
					{
						position = next;
						next = SkipRecord(next);
						nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					}
					if (nextType == TBIFFRecord.String)
					{
						position = next;
						// When this flag is set, the cached string's result replaces the result
						// from the formula text. When it is not set, the formula-text result
						// stands.
						if (findFormulaString)
						{
							StorageRecord storage = (StorageRecord)(object)RecordFactory.ngw(dataProvider, next, Version2());
							if ((int)options == 0)
							{
								found = storage.uuj() == value;
							}
							else
							{
								found = IsTextMatch(storage.uuj(), value, options, book);
							}
						}
					}
				}
			}
			else if (recordType == TBIFFRecord.LabelSST)
			{
				// The record holds an index into the workbook's shared string table, and the cell
				// text is read from that table.
				int index = LabelSstRecord.ReadValue(dataProvider, position, Version2());
				string text = book.InnerSST[index].ikb();
				if ((int)options == 0)
				{
					found = text.ToLower().Contains(value.ToLower());
				}
				else
				{
					found = IsTextMatch(text, value, options, book);
				}
			}
			else if (recordType == TBIFFRecord.Label)
			{
				if (findText)
				{
					LabelRecord label = (LabelRecord)(object)RecordFactory.ngw(dataProvider, position, Version2());
					if ((int)options == 0)
					{
						found = label.Text() == value;
					}
					else
					{
						found = IsTextMatch(label.Text(), value, options, book);
					}
				}
			}
			else if (recordType == TBIFFRecord.BoolErr)
			{
				if (findError)
				{
					CellRecord7 cell = (CellRecord7)(object)RecordFactory.ngw(dataProvider, position, Version2());
					// A hit needs acdz() to be true and acdx() to equal errorCode.
					found = cell.acdz() ? cell.acdx() == errorCode : false;
				}
			}
			if (found)
			{
				// Keys are one-based, so zero-based row 0, column 2 gives iy(1, 3).
				long item = CellKeyFactory.iy(row + 1, column + 1);
				list.Add(item);
				if (findFirst)
				{
					return list;
				}
			}
			position = SkipRecord(position);
		}
		return list;
	}

	/// <summary>
	/// MatchCase picks a case-sensitive current-culture comparison. A null IsStartsOrEndsWith, or
	/// MatchEntireCellContent, turns the check into a prefix test by index 0. Otherwise true means
	/// StartsWith and false means EndsWith, so with false, "Total sum" matches "sum".
	/// </summary>
	private bool IsTextMatch(string text, string value, ExcelFindOptions options, XlsWorkbook book)
	{
		StringComparison stringComparison = ((options & ExcelFindOptions.MatchCase) != 0) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
		bool matchEntire = (options & ExcelFindOptions.MatchEntireCellContent) != 0;
		bool? startsOrEnds = book.IsStartsOrEndsWith;
		if (!startsOrEnds.HasValue || matchEntire)
		{
			return text.IndexOf(value, 0, stringComparison) == 0;
		}
		bool? startsWith = book.IsStartsOrEndsWith;
		if (startsWith.GetValueOrDefault())
		{
			return text.StartsWith(value, stringComparison);
		}
		return text.EndsWith(value, stringComparison);
	}

	/// <summary>
	/// Numeric search compares a formula's cached result, or a Number or RK cell value, with value
	/// by exact double equality, so 0.1 + 0.2 would not match 0.3.
	/// </summary>
	public List<long> FindNumericRecords(int firstRow, int lastRow, double value, FindType findType, bool findFirst, XlsWorkbook book)
	{
		List<long> list = null;
		bool found = false;
		bool findFormulaValue = (findType & FindType.FormulaValue) != 0;
		bool findNumber = (findType & FindType.Number) != 0;
		if (!findFormulaValue && !findNumber)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		}
		list = new List<long>();
		if (dataProvider == null || dataLength <= 0 || lastRow < neg || firstRow > LastRow)
		{
			return list;
		}
		nfh(false, book.ReservedHandle.__n811786ad1ae74adfdd20dd03());
		int position = SeekRecord(firstRow, out found);
		while (position < dataLength)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(position);
			int length = dataProvider.ReadInt16(position + 2);
			int column = ReadVersionedIndex(position);
			int row = ReadRecordField(position);
			found = false;
			if (row > lastRow)
			{
				return list;
			}
			if (recordType == TBIFFRecord.Formula)
			{
				if (findFormulaValue)
				{
					FormulaRecord formula = (FormulaRecord)(object)RecordFactory.ngw(dataProvider, position, Version2());
					found = formula.uyr() == value;
				}
				int next = position + length + 4;
				if (next < dataLength)
				{
					TBIFFRecord nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					// Unlike the text search, this loop steps over every consecutive Array or
					// String record after a formula, not at most one of each.
					while (nextType == TBIFFRecord.Array || nextType == TBIFFRecord.String)
					{
						position = next;
						next = SkipRecord(next);
						nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					}
				}
			}
			else if (recordType == TBIFFRecord.Number || recordType == TBIFFRecord.RK)
			{
				if (findNumber)
				{
					IDoubleValue number = (IDoubleValue)(object)RecordFactory.ngw(dataProvider, position, Version2());
					found = number.__n5feceb66ffc86f38d952786c() == value;
				}
			}
			if (found)
			{
				long item = CellKeyFactory.iy(row + 1, column + 1);
				list.Add(item);
				if (findFirst)
				{
					return list;
				}
			}
			position = SkipRecord(position);
		}
		return list;
	}

	/// <summary>
	/// Reports BoolErr cells where acdz() equals isError and acdx() equals code; formulas are only
	/// stepped past, never tested.
	/// </summary>
	public List<long> FindFlaggedRecords(int firstRow, int lastRow, byte code, bool isError, bool findFirst, XlsWorkbook book)
	{
		List<long> list = new List<long>();
		bool found = false;
		if (dataProvider == null || dataLength <= 0 || lastRow < neg || firstRow > LastRow)
		{
			return list;
		}
		int position = SeekRecord(firstRow, out found);
		while (position < dataLength)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(position);
			int length = dataProvider.ReadInt16(position + 2);
			int column = ReadVersionedIndex(position);
			int row = ReadRecordField(position);
			found = false;
			if (row > lastRow)
			{
				return list;
			}
			if (recordType == TBIFFRecord.Formula)
			{
				int next = position + length + 4;
				if (next < dataLength)
				{
					TBIFFRecord nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					while ((next < dataLength && nextType == TBIFFRecord.Array) || nextType == TBIFFRecord.String)
					{
						position = next;
						next = SkipRecord(next);
						nextType = (TBIFFRecord)dataProvider.ReadInt16(next);
					}
				}
			}
			else if (recordType == TBIFFRecord.BoolErr)
			{
				CellRecord7 cell = (CellRecord7)(object)RecordFactory.ngw(dataProvider, position, Version2());
				found = cell.acdz() == isError && cell.acdx() == code;
			}
			if (found)
			{
				list.Add(CellKeyFactory.iy(row + 1, column + 1));
				if (findFirst)
				{
					return list;
				}
			}
			position = SkipRecord(position);
		}
		return list;
	}

	/// <summary>
	/// Scans from offset 0 with no row limit and appends to the caller's list the keys of LabelSST
	/// cells whose string index is a key in sstIndexes. A null or empty dictionary adds nothing.
	/// </summary>
	public void CollectRecordOffsets(Dictionary<int, object> sstIndexes, List<long> result)
	{
		if (sstIndexes == null || sstIndexes.Count == 0 || dataLength <= 0)
		{
			return;
		}
		int position = 0;
		while (position < dataLength)
		{
			TBIFFRecord recordType = (TBIFFRecord)dataProvider.ReadInt16(position);
			if (recordType == TBIFFRecord.LabelSST)
			{
				int index = LabelSstRecord.ReadValue(dataProvider, position, Version2());
				if (sstIndexes.ContainsKey(index))
				{
					int column = ReadVersionedIndex(position) + 1;
					int row = ReadRecordField(position) + 1;
					result.Add(CellKeyFactory.iy(row, column));
				}
			}
			position = SkipRecord(position);
		}
	}

	/// <summary>
	/// Returns the offset just after the record at position and after any Array or String records
	/// that follow it. The result can equal or exceed dataLength. For example, a record at 0 with
	/// length 10 reaches 14; if a String record of length 6 sits there, the result is 24.
	/// </summary>
	public int AdvanceToNextRecord(int position)
	{
		TBIFFRecord recordType = TBIFFRecord.Unknown;
		// An offset already at or past the end is returned unchanged.
		if (position >= dataLength)
		{
			return position;
		}
		do
		{
			int length = dataProvider.ReadInt16(position + 2);
			position = position + 4 + length;
			if (position >= dataLength)
			{
				return position;
			}
			recordType = (TBIFFRecord)dataProvider.ReadInt16(position);
		}
		while (recordType == TBIFFRecord.Array || recordType == TBIFFRecord.String);
		return position;
	}
}
