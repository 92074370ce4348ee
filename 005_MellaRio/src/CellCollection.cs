/*
 * Keeps an ordered list of cell records tied to one workbook context, which supplies the current
 * worksheet, workbook and a kind value. The Add methods parse a text range with CellRangeParser
 * and create one or more records, while FillFrom writes parsed values into records that already
 * exist. Before a record joins through AddRecord, it gets defaults that depend on the context's
 * kind and on its position in the list. Other members reorder, copy or query records and hold no
 * state beyond the list and the context.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellCollection : CollectionBase
{
	private WorkbookContext2 context;

	internal CellCollection(WorkbookContext2 A_0)
	{
		context = A_0;
	}

	internal Worksheet2 Worksheet
	{
		get
		{
			return context.rps();
		}
	}

	internal Workbook2 Workbook
	{
		get
		{
			return context.rpr();
		}
	}

	public CellRecord3 this[int index]
	{
		get
		{
			return (CellRecord3)base.InnerList[index];
		}
	}

	public void Remove(int index)
	{
		base.InnerList.RemoveAt(index);
	}

	internal void RemoveRange(int index, int count)
	{
		base.InnerList.RemoveRange(index, count);
	}

	public string PrimaryText
	{
		get
		{
			foreach (CellRecord3 item in this)
			{
				if (!item.aulk())
				{
					return item.auki();
				}
			}
			return "";
		}
		set
		{
			string text = value.Trim();
			foreach (CellRecord3 item in this)
			{
				if (!item.aulk())
				{
					item.aujk(text);
				}
			}
		}
	}

	public string SecondaryText
	{
		get
		{
			foreach (CellRecord3 item in this)
			{
				if (item.aulk())
				{
					return item.auki();
				}
			}
			return "";
		}
		set
		{
			string text = value.Trim();
			foreach (CellRecord3 item in this)
			{
				if (item.aulk())
				{
					item.aujk(text);
				}
			}
		}
	}

	/// <summary>
	/// Runs before the record is added, so InnerList.Count is the index the new record will take.
	/// For StockVolumeHighLowClose, index 0 gets mkq(0) and auji(3), indexes 1 and 2 get mkq(1)
	/// with auji(0) and auji(1), index 3 also gets the Marked black format with auji(2), and later
	/// indexes only get the first two calls.
	/// </summary>
	private void ApplyKindDefaults(CellRecord3 record)
	{
		TokenKind5 kind = context.rpx();
		switch (kind)
		{
		case TokenKind5.StockHighLowClose:
			record.aujq().argg(false);
			if (base.InnerList.Count == 2)
			{
				record.auju(CellFormatKind.Marked);
				record.auju(Color.Black);
				record.aujk(Color.Black);
			}
			break;
		case TokenKind5.StockOpenHighLowClose:
			record.aujq().argg(false);
			break;
		case TokenKind5.StockVolumeHighLowClose:
			record.aujq().argg(false);
			record.auju(CellFormatKind.Unmarked);
			if (base.InnerList.Count == 0)
			{
				record.auju(context.rni.mkq(0));
				record.auji(3);
			}
			else if (base.InnerList.Count < 3)
			{
				record.auju(context.rni.mkq(1));
				record.auji(base.InnerList.Count - 1);
			}
			else if (base.InnerList.Count == 3)
			{
				record.auju(context.rni.mkq(1));
				record.auju(CellFormatKind.Marked);
				record.auju(Color.Black);
				record.aujk(Color.Black);
				record.auji(base.InnerList.Count - 1);
			}
			break;
		// Index 0 gets mkq(0) and auji(4), and indexes 1 to 4 get auji(0) to auji(3). From index 5
		// on, this case changes nothing.
		case TokenKind5.StockVolumeOpenHighLowClose:
			if (base.InnerList.Count == 0)
			{
				record.auju(context.rni.mkq(0));
				record.auji(4);
			}
			else if (base.InnerList.Count < 5)
			{
				record.aujq().argg(false);
				record.auju(CellFormatKind.Unmarked);
				record.auju(context.rni.mkq(1));
				record.auju((short)100);
				record.auji(base.InnerList.Count - 1);
			}
			break;
		}
	}

	private void PrepareRecord(CellRecord3 record)
	{
		ApplyKindDefaults(record);
		if (record.auky() == TokenKind5.Line)
		{
			record.aukg(true);
		}
	}

	/// <summary>
	/// Append, Insert and CopyFrom write to the list directly, so records added through them get no
	/// kind defaults.
	/// </summary>
	private void AddRecord(CellRecord3 record)
	{
		PrepareRecord(record);
		base.InnerList.Add(record);
	}

	public void Swap(int first, int second)
	{
		object value = base.InnerList[second];
		object value2 = base.InnerList[first];
		base.InnerList[second] = value2;
		base.InnerList[first] = value;
	}

	/// <summary>
	/// Insert shifts the moved item up by one, so it is removed at from + 1. For example, from 5
	/// and to 2 puts the item at index 2 and removes the old copy, now at 6.
	/// </summary>
	internal void MoveBackward(int from, int to)
	{
		object value = base.InnerList[from];
		base.InnerList.Insert(to, value);
		base.InnerList.RemoveAt(from + 1);
	}

	/// <summary>
	/// The target lies past the source, so the source index is still valid after Insert. For
	/// example, from 2 and to 5 inserts at 5 and removes index 2, leaving the item at index 4.
	/// </summary>
	internal void MoveForward(int from, int to)
	{
		object value = base.InnerList[from];
		base.InnerList.Insert(to, value);
		base.InnerList.RemoveAt(from);
	}

	/// <summary>
	/// Any index at or past Count appends instead of throwing.
	/// </summary>
	internal void Insert(int index, CellRecord3 record)
	{
		if (index < Count)
		{
			base.InnerList.Insert(index, record);
		}
		else
		{
			base.InnerList.Add(record);
		}
	}

	internal void Append(CellRecord3 record)
	{
		base.InnerList.Add(record);
	}

	/// <summary>
	/// Only overwrites records from index up to Count and never adds new ones, so extra parsed
	/// values are dropped.
	/// </summary>
	internal void FillFrom(int index, string source)
	{
		if (index >= Count)
		{
			return;
		}
		source = source.Trim();
		CellRange6 range = CellRangeParser.apju(Workbook, Worksheet, source);
		switch (range.__ne629fa6598d732768f7c726b())
		{
		case PrintOrientation.ValueList:
		case PrintOrientation.ArrayConstant:
		{
			ArrayList values = range.__n4e07408562bedb8b60ce05c1();
			if (values == null || values.Count == 0)
			{
				return;
			}
			for (int i = 0; index < Count && i < values.Count; i++)
			{
				this[index++].auka(values[i].ToString());
			}
			break;
		}
		case PrintOrientation.SingleValue:
			this[index].auju((object)range.__n4b227777d4dd1fc61c6f884f());
			break;
		case PrintOrientation.CellReference:
		{
			int row = range.__n4fc82b26aecb47d2868c4efb();
			int column = range.__n6b51d431df5d7f141cbececc();
			int lastRow = range.__n3fdba35f04dc8c462986c992();
			int lastColumn = range.__n8527a891e224136950ff32ca();
			// A range on a single row is spread across columns, and any other range runs down its
			// first column only.
			if (row == lastRow)
			{
				while (column <= lastColumn && index < Count)
				{
					this[index++].auka(RecordTableEnumerator.b("", 0) + DateConverter.avgo(row, column));
					column++;
				}
			}
			else
			{
				while (row <= lastRow && index < Count)
				{
					this[index++].auka(RecordTableEnumerator.b("", 0) + DateConverter.avgo(row, column));
					row++;
				}
			}
			break;
		}
		case PrintOrientation.Area:
		{
			CellRange3 area = range.__n4a44dc15364204a80fe80e90();
			if (area == null)
			{
				break;
			}
			// The bounds members are read as first row, first column, last row and last column,
			// the same order Add passes to AddRangeRecords.
			CellBounds bounds = area.Bounds();
			int row = bounds.Left;
			int column = bounds.aees;
			int lastRow = bounds.aeer;
			int lastColumn = bounds.Bottom;
			if (row == lastRow)
			{
				while (column <= lastColumn && index < Count)
				{
					this[index++].auka(RecordTableEnumerator.b("", 0) + DateConverter.avgo(row, column));
					column++;
				}
			}
			else
			{
				while (row <= lastRow && index < Count)
				{
					this[index++].auka(RecordTableEnumerator.b("", 0) + DateConverter.avgo(row, column));
					row++;
				}
			}
			break;
		}
		case PrintOrientation.Union:
		{
			// Splits the trimmed source text on commas and drops a leading '=' from the first
			// piece only.
			string[] array = source.Split(',');
			for (int m = 0; m < array.Length; m++)
			{
				array[m] = array[m].Trim();
			}
			if (array.Length > 0 && array[0][0] == '=')
			{
				array[0] = array[0].Substring(1);
			}
			for (int n = 0; n < array.Length && index < Count; n++)
			{
				this[index++].auka(RecordTableEnumerator.b("", 0) + array[n]);
			}
			break;
		}
		}
	}

	public int AddFormula(string value, bool byColumns)
	{
		value = TokenSplitter.ayot(value, 0, 0);
		return Add(value, byColumns);
	}

	/// <summary>
	/// Returns the index of the first record added, taken before any record is created, or -1 for
	/// null input.
	/// </summary>
	public int Add(string value, bool byColumns)
	{
		CellRecord3 record = null;
		if (value == null)
		{
			return -1;
		}
		value = value.Trim();
		CellRange6 range = CellRangeParser.apju(Workbook, Worksheet, value);
		int count = Count;
		PrintOrientation kind = range.__ne629fa6598d732768f7c726b();
		switch (kind)
		{
		case PrintOrientation.ValueList:
		case PrintOrientation.ArrayConstant:
		case PrintOrientation.SingleValue:
		case PrintOrientation.Union:
			record = new CellRecord3(Workbook, this, Count);
			record.aukg(value);
			record.auju(context.rpx());
			AddRecord(record);
			break;
		case PrintOrientation.Area:
		{
			CellRange3 area = range.__n4a44dc15364204a80fe80e90();
			if (area == null)
			{
				break;
			}
			// A single row when byColumns is set, or a single column otherwise, becomes one record
			// holding the parsed range. For example, A1:A5 with byColumns false gives one record,
			// while A1:C5 gives five.
			if (byColumns ? area.Height() == 1 : area.Width() == 1)
			{
				record = new CellRecord3(Workbook, this, Count);
				record.aukg(range);
				record.auju(context.rpx());
				AddRecord(record);
				return count;
			}
			CellBounds bounds = area.Bounds();
			AddRangeRecords(byColumns, area.Workbook().loo(), bounds.Left, bounds.aees, bounds.aeer, bounds.Bottom, false);
			break;
		}
		case PrintOrientation.CellReference:
		{
			string sheetName = "";
			int first = 0;
			int sheetIndex = 0;
			// A sheet name is prefixed only when the reference points to another sheet. A
			// reference to the current sheet throws when that sheet is a ChartSheet.
			range.__n5feceb66ffc86f38d952786c(out first, out sheetIndex);
			if (sheetIndex != Worksheet.lpq())
			{
				sheetName = Workbook.tdj(sheetIndex).loo();
			}
			else if (Workbook.tdj(Worksheet.lpq()).lon() == SheetKind2.ChartSheet)
			{
				throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 19));
			}
			AddRangeRecords(byColumns, sheetName, range.__n4fc82b26aecb47d2868c4efb(), range.__n6b51d431df5d7f141cbececc(), range.__n3fdba35f04dc8c462986c992(), range.__n8527a891e224136950ff32ca(), false);
			break;
		}
		default:
			throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 19));
		}
		// The limit is checked after the records are added, so they are already in the list when
		// this throws.
		if (Count >= 256)
		{
			throw new FormulaException(ErrorCode3.LimitExceeded, RecordTableEnumerator.b("", 19));
		}
		return count;
	}

	internal int Add(string A_0, bool A_1, bool A_2, bool A_3, bool A_4, bool A_5)
	{
		return 0;
	}

	/// <summary>
	/// byColumns false creates one record per row spanning colFrom to colTo, and true creates one
	/// per column spanning rowFrom to rowTo. For example, rows 1 to 3 give three records.
	/// </summary>
	private void AddRangeRecords(bool byColumns, string sheetName, int rowFrom, int colFrom, int rowTo, int colTo, bool reserved)
	{
		if (sheetName != "")
		{
			// When NameValidator.bbkh accepts the name, it is wrapped in the same separator string
			// that is then appended after it.
			if (NameValidator.bbkh(sheetName))
			{
				sheetName = RecordTableEnumerator.b("", 1) + sheetName + RecordTableEnumerator.b("", 1);
			}
			sheetName += RecordTableEnumerator.b("", 1);
		}
		string text;
		string text2;
		if (!byColumns)
		{
			for (int row = rowFrom; row <= rowTo; row++)
			{
				text = DateConverter.avgo(row, colFrom);
				text2 = DateConverter.avgo(row, colTo);
				CellRecord3 record = new CellRecord3(Workbook, this, Count);
				record.aukg(sheetName + text + RecordTableEnumerator.b("", 1) + text2);
				record.auju(context.rpx());
				// Once Count reaches 65535, further records are built but not added.
				if (Count < 65535)
				{
					AddRecord(record);
				}
			}
		}
		else
		{
			for (int column = colFrom; column <= colTo; column++)
			{
				text = DateConverter.avgo(rowFrom, column);
				text2 = DateConverter.avgo(rowTo, column);
				CellRecord3 record2 = new CellRecord3(Workbook, this, Count);
				record2.aukg(sheetName + text + RecordTableEnumerator.b("", 1) + text2);
				record2.auju(context.rpx());
				if (Count < 65535)
				{
					AddRecord(record2);
				}
			}
		}
	}

	/// <summary>
	/// Each copy is bound to this collection at index Count and is added without kind defaults.
	/// </summary>
	internal void CopyFrom(CellCollection source, RenderState state)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			CellRecord3 o = (CellRecord3)source.InnerList[i];
			CellRecord3 o2 = new CellRecord3(Workbook, this, Count);
			o2.auju(o, state);
			InnerList.Add(o2);
		}
	}

	public bool FirstFlag
	{
		get
		{
			return context.rni.mkq(0).akvr();
		}
		set
		{
			// For the pie kinds the flag is always written. For other kinds it is written only
			// when the list holds exactly one record, although the getter reads it in every case.
			switch (context.rpx())
			{
			case TokenKind5.Pie:
			case TokenKind5.Pie3D:
			case TokenKind5.PieOfPie:
			case TokenKind5.PieExploded:
			case TokenKind5.PieExploded3D:
			case TokenKind5.PieBar:
				context.rni.mkq(0).akvs(value);
				break;
			default:
				if (Count == 1)
				{
					context.rni.mkq(0).akvs(value);
				}
				break;
			}
		}
	}

	internal WorkbookContext2 Context
	{
		get
		{
			return context;
		}
	}

	internal int CountMatching(bool flag)
	{
		int num = 0;
		foreach (CellRecord3 item in this)
		{
			if (item.aujl().akvb() == flag)
			{
				num++;
			}
		}
		return num;
	}

	internal void ApplyBorder(CellData data, BorderOptions options)
	{
		foreach (CellRecord3 item in this)
		{
			// Matches on reference identity with the given data, and only for records whose aukw()
			// is null.
			if ((object)item.aujl() == data && item.aukw() == null)
			{
				item.aukv().aebn(options);
			}
		}
	}
}
