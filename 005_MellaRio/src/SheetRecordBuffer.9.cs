/*
 * Answers questions about cell records held in a byte store reached through dataProvider, and
 * exposes row settings such as height, format index, outline level and option flags through
 * IRecordStorage. Each cell query finds a record with FindRecord, reads its 16-bit code, and for
 * formulas may step past it to inspect the next record, stopping at neg. Each record starts with a
 * 2-byte code and a 2-byte length, and its data begins 4 bytes in. Attach and SetWorksheet only
 * store the workbook, sheet index and worksheet.
 */
using System;
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
	/// <summary>
	/// The values are distinct powers of two, so any mix can be combined with | and tested with
	/// &amp;.
	/// </summary>
	[Flags()]
	private enum StorageOptions : int
	{
		None = 0,
		HasRKBlank = 1,
		HasMultiRKBlank = 2,
		Disposed = 4
	}
	
	private delegate int KeyComparer(object value);
	
	public delegate void RecordCallback(TBIFFRecord code, int offset, object state);
	
	private class IndexPair
	{
		public int First;
		public int Second;
	}
	
	private class CopyCursor
	{
		public int Offset;
		public int Length;
	}
	
	/// <summary>
	/// Runs once before the type is first used; BlankAndRkRecords lists the four blank and RK
	/// record kinds.
	/// </summary>
	static SheetRecordBuffer()
	{
		SharedRecordCodes = new short[] { 190, 189 };
		BlankAndRkRecords = new TBIFFRecord[]
		{
			TBIFFRecord.MulBlank,
			TBIFFRecord.Blank,
			TBIFFRecord.MulRK,
			TBIFFRecord.RK
		};
	}
	
	internal void Attach(XlsWorkbook book, int index)
	{
		workbook = book;
		sheetIndex = index;
	}
	
	internal void SetWorksheet(IInternalWorksheet sheet)
	{
		worksheet = sheet;
	}
	
	/// <summary>
	/// Indicates whether the cell record at the given offset is a formula.
	/// </summary>
	/// <param name="offset">Offset to a cell record.</param>
	/// <returns>True if the cell record is a formula record.</returns>
	public bool IsFormula(int offset)
	{
		bool flag;
		// The flag comes back false when no record exists for the offset, and then the answer is
		// false.
		int str = FindRecord(offset, out flag);
		if (!flag)
			return false;
		TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16(str);
		if (rec != TBIFFRecord.Formula)
			return false;
		return true;
	}
	
	/// <summary>
	/// True only when the record is a Formula and the record directly after it, still before neg,
	/// is an Array.
	/// </summary>
	public bool HasArrayRecord(int offset)
	{
		bool flag;
		int str = FindRecord(offset, out flag);
		if (!flag)
			return false;
		TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16(str);
		if (rec != TBIFFRecord.Formula)
			return false;
		// SkipRecord moves to the start of the next record; a position at or past neg means there
		// is nothing further to read.
		str = SkipRecord(str);
		if (str >= neg)
			return false;
		rec = (TBIFFRecord)dataProvider.ReadInt16(str);
		if (rec != TBIFFRecord.Array)
			return false;
		return true;
	}
	
	/// <summary>
	/// Starts from Formula and ORs in one result kind chosen from the value read at offset, using
	/// only its top 16 and low 8 bits. For example, a masked value of 0xFFFF000000000002 yields
	/// Formula | Error, while 0xFFFF000000000003 leaves plain Formula.
	/// </summary>
	private XlsWorksheet.TRangeValueType GetCellType(int offset)
	{
		XlsWorksheet.TRangeValueType value = XlsWorksheet.TRangeValueType.Formula;
		ulong num2 = (ulong)FormulaRecord2.uys(dataProvider, offset, Version());
		switch (num2 & 0xFFFF0000000000FFUL)
		{
			case 0xFFFF000000000001UL:
				value |= XlsWorksheet.TRangeValueType.Boolean;
				break;
			case 0xFFFF000000000002UL:
				value |= XlsWorksheet.TRangeValueType.Error;
				break;
			case 0xFFFF000000000003UL:
				break;
			default:
				// The next record starts at offset + 4 + length; a length of 30 at offset 100
				// gives 134. A code of 519 there marks the result as String, and otherwise it is a
				// Number.
				int str = dataProvider.ReadInt16(offset + 2);
				int num3 = (offset + 4) + str;
				bool isString = num3 < neg && dataProvider.ReadInt16(num3) == 519;
				if (isString)
					value |= XlsWorksheet.TRangeValueType.String;
				else
					value |= XlsWorksheet.TRangeValueType.Number;
				break;
		}
		return value;
	}
	
	/// <summary>
	/// Gets value type of the cell record at the given offset.
	/// </summary>
	/// <param name="offset">Offset to a cell record.</param>
	/// <param name="expandFormula">True to expand value type of formulas.</param>
	/// <returns>Value type of cell.</returns>
	public XlsWorksheet.TRangeValueType GetValueType(int offset, bool expandFormula)
	{
		bool flag;
		int str = FindRecord(offset, out flag);
		// No record at the offset is reported as Blank, as is any record kind not listed below.
		if (!flag)
			return XlsWorksheet.TRangeValueType.Blank;
		TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16(str);
		switch (rec)
		{
			case TBIFFRecord.Label:
			case TBIFFRecord.LabelSST:
			case TBIFFRecord.RString:
				return XlsWorksheet.TRangeValueType.String;
			case TBIFFRecord.RK:
			case TBIFFRecord.Number:
			case TBIFFRecord.MulRK:
				return XlsWorksheet.TRangeValueType.Number;
			case TBIFFRecord.BoolErr:
				int num = CellRecord8.acdw(dataProvider, str, Version());
				// A zero high byte means Boolean, so 0x0001 gives Boolean and 0x0107 gives Error.
				if ((num & 0xFF00) == 0)
					return XlsWorksheet.TRangeValueType.Boolean;
				return XlsWorksheet.TRangeValueType.Error;
			case TBIFFRecord.Formula:
				// With expandFormula the result is Formula combined with the cached result kind;
				// without it, just Formula.
				if (expandFormula)
					return GetCellType(str);
				return XlsWorksheet.TRangeValueType.Formula;
		}
		return XlsWorksheet.TRangeValueType.Blank;
	}
	
	internal string GetErrorName(int errorCode)
	{
		IDictionary names = FormulaUtil.ErrorCodeToName;
		// Returns null for codes absent from ErrorCodeToName.
		if (names.Contains(errorCode))
			return (string)names[errorCode];
		return null;
	}
	
	/// <summary>Writes a formula's cached value and optionally replaces its record.</summary>
	/// <param name="offset">Offset to a cell record.</param>
	[CLSCompliant(false)]
	internal void WriteCell(int offset, double value, FormulaRecord formula, int index)
	{
		bool flag;
		int str = FindRecord(offset, out flag);
		// Throws when there is no record at the offset.
		if (!flag)
			throw new ApplicationException();
		FormulaRecord2.uyp(dataProvider, str, Version(), value);
		// Steps to the record after the formula so that records following it can be inspected.
		str += dataProvider.ReadInt16(str + 2) + 4;
		if (str < neg)
		{
			int code = dataProvider.ReadInt16(str);
			// A 545 record is skipped, so the 519 check looks at the record after it.
			if (code == 545)
			{
				str = SkipRecord(str);
				code = dataProvider.ReadInt16(str);
			}
			if (code == 519)
				CompactRecords(str);
		}
		if (formula != null)
		{
			// The size adds 4 for the code and length header to the formula's stored size.
			int size = formula.GetStoreSize(Version()) + 4;
			WriteRecordAt(str, 0, size, formula, index);
		}
	}
	
	#region IRecordStorage Members
	public ushort GetRowHeight()
	{
		return height;
	}
	
	public void SetRowHeight(ushort value)
	{
		// 8190 itself is accepted; only larger values are rejected.
		if (value > 8190)
			throw new ArgumentOutOfRangeException("InvalidXFTypeId");
		height = value;
	}
	
	public ushort GetExtendedFormatIndex()
	{
		return net;
	}
	
	public void SetLevel(ushort value)
	{
		// Stores into the same field that GetExtendedFormatIndex returns, and sets the Formatted
		// bit for any value other than 15.
		net = value;
		if (value != 15)
			SetFormatted(true);
	}
	
	public ushort GetOutlineLevel()
	{
		// The outline level lives in the low three bits of optionFlags, giving a range of 0 to 7.
		return (ushort)((int)optionFlags & 7);
	}
	
	public void SetOutlineLevel(ushort value)
	{
		if (value > 7)
			throw new ArgumentOutOfRangeException();
		// Clears the low three bits before ORing in the level, so flags 0x0105 with a value of 2
		// become 0x0102.
		optionFlags = (RowFlags.OptionFlags)(((int)optionFlags & ~7) | (value & 7));
	}
	
	public bool IsEnabled()
	{
		// Reports the Colapsed bit of optionFlags.
		return (optionFlags & RowFlags.OptionFlags.Colapsed) != 0;
	}
	
	public void SetCollapsed(bool value)
	{
		// Each setter below sets or clears its single bit and leaves every other bit of
		// optionFlags as it was.
		if (value)
			optionFlags |= RowFlags.OptionFlags.Colapsed;
		else
			optionFlags &= ~RowFlags.OptionFlags.Colapsed;
	}
	
	public bool IsZeroHeight()
	{
		return (optionFlags & RowFlags.OptionFlags.ZeroHeight) != 0;
	}
	
	public void SetZeroHeight(bool value)
	{
		if (value)
			optionFlags |= RowFlags.OptionFlags.ZeroHeight;
		else
			optionFlags &= ~RowFlags.OptionFlags.ZeroHeight;
	}
	
	public bool IsBadFontHeight()
	{
		return (optionFlags & RowFlags.OptionFlags.BadFontHeight) != 0;
	}
	
	public void SetBadFontHeight(bool value)
	{
		if (value)
			optionFlags |= RowFlags.OptionFlags.BadFontHeight;
		else
			optionFlags &= ~RowFlags.OptionFlags.BadFontHeight;
	}
	
	public bool IsFormatted()
	{
		return (optionFlags & RowFlags.OptionFlags.Formatted) != 0;
	}
	
	public void SetFormatted(bool value)
	{
		if (value)
			optionFlags |= RowFlags.OptionFlags.Formatted;
		else
			optionFlags &= ~RowFlags.OptionFlags.Formatted;
	}
	
	public bool HasSpaceAbove()
	{
		return (optionFlags & RowFlags.OptionFlags.SpaceAbove) != 0;
	}
	
	public void SetSpaceAbove(bool value)
	{
		if (value)
			optionFlags |= RowFlags.OptionFlags.SpaceAbove;
		else
			optionFlags &= ~RowFlags.OptionFlags.SpaceAbove;
	}
	
	public bool HasSpaceBelow()
	{
		return (optionFlags & RowFlags.OptionFlags.SpaceBelow) != 0;
	}
	
	public void SetSpaceBelow(bool value)
	{
		if (value)
			optionFlags |= RowFlags.OptionFlags.SpaceBelow;
		else
			optionFlags &= ~RowFlags.OptionFlags.SpaceBelow;
	}
	
	public bool ShowsOutlineGroups()
	{
		return (optionFlags & RowFlags.OptionFlags.ShowOutlineGroups) != 0;
	}
	
	public void SetShowOutlineGroups(bool value)
	{
		if (value)
			optionFlags |= RowFlags.OptionFlags.ShowOutlineGroups;
		else
			optionFlags &= ~RowFlags.OptionFlags.ShowOutlineGroups;
	}
	
	ushort IIndexedRecord.Count()
	{
		// Both Count members throw NotSupportedException when called through IIndexedRecord.
		throw new NotSupportedException();
	}
	
	void IIndexedRecord.Count(ushort value)
	{
		throw new NotSupportedException();
	}
	#endregion
}
