/*
 * Turns each record of the export context's record collection into a CellRecord6 and places it in
 * one of two lists chosen by anhe(). Cell and row data are deduplicated into shared key tables,
 * and each record stores the index of its entries there. Create seeds those tables and fixes the
 * processing order. AddCellRecord depends on index maps filled by earlier calls.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRecordBuilder
{
	private ExportContext2 context;

	internal static SheetRecordBuilder Create(ExportContext2 exportContext)
	{
		SheetRecordBuilder builder = new SheetRecordBuilder();
		builder.context = exportContext;
		// The two placeholders take cell-key indices 0 and 1, and the default row takes row index
		// 0, so GetCellKeyIndex and GetRowKeyIndex can return 0 for records with no such data.
		builder.AddPlaceholderCells();
		builder.AddDefaultRow();
		RecordCollection records = exportContext.aajt.adzh().sgw();
		CellXfData cell = records.zpq(0);
		cell.anhf(false);
		// Records 0 and 15 go in first, so recordIndexMap may already hold them when later records
		// look up anhg(). The loop skips 15 because a second Hashtable.Add of the same index would
		// throw.
		builder.AddCellRecord(cell, 0);
		cell = records.zpq(15);
		cell.anhf(true);
		builder.AddCellRecord(cell, 15);
		for (int i = 1; i < records.Count; i++)
		{
			if (i == 15)
			{
				continue;
			}
			cell = records.zpq(i);
			builder.AddCellRecord(cell, i);
		}
		return builder;
	}

	internal void AddPlaceholderCells()
	{
		CellKey first = new CellKey();
		first.RecordValue = new RecordValue();
		first.RecordValue.adla = RecordTableEnumerator.b("", 7);
		first.Index = this.cellKeys.Add(first);
		CellKey second = new CellKey();
		second.RecordValue = new RecordValue();
		second.RecordValue.adla = RecordTableEnumerator.b("", 7);
		second.Index = this.cellKeys.Add(second);
	}

	internal void AddDefaultRow()
	{
		RowRecord row = new RowRecord();
		row.mgp = new RowEntry();
		row.mgr = new RowEntry();
		row.mgo = new RowEntry();
		row.mgq = new RowEntry();
		row.mgs = new RowEntry();
		row.mgn = this.rowKeys.Add(row);
	}

	internal void AddCellRecord(CellXfData cell, int index)
	{
		CellRecord6 record = new CellRecord6();
		record.hkz = cell;
		record.hkj = cell.anhe();
		// hkm is always copied, but hkt marks it as set only when anic() is neither -1 nor 0.
		if (cell.anic() != -1 && cell.anic() != 0)
		{
			record.hkt = true;
		}
		record.hkm = (short)cell.anic();
		if (cell.anhu() != null)
		{
			record.hkn = (short)cell.anhv().whl();
			record.hku = true;
		}
		if ((int)cell.angy() != 0 || cell.anik())
		{
			record.hko = this.GetCellKeyIndex(cell);
			record.hkv = true;
		}
		if (cell.angz() != null)
		{
			record.hkp = this.GetRowKeyIndex(cell);
			record.hkw = true;
		}
		record.hkk = ValueReader.anwq(cell);
		if (record.hkk != null)
		{
			record.hkx = true;
		}
		record.hkl = FormulaReader.aajb(cell);
		if (record.hkl != null)
		{
			record.hky = true;
		}
		record.hkr = (short)index;
		if (cell.anhe())
		{
			// The anhg() reference resolves only if that record was already added to
			// formatRecords; otherwise hkq keeps its default.
			if (cell.anhg() != 0 && this.recordIndexMap.ContainsKey(cell.anhg()))
			{
				record.hkq = ValueConverter2.ToInt16((int)this.recordIndexMap[cell.anhg()]);
			}
			int num = this.fontRecords.Add(record);
			record.hki = num;
			// When context.aakk is set, the stored value is the list position passed through
			// XmlHelper.alpk rather than the raw position.
			if (this.context.aakk)
			{
				this.indexMap.Add(index, XmlHelper.alpk(num));
			}
			else
			{
				this.indexMap.Add(index, num);
			}
		}
		else
		{
			int num = this.formatRecords.Add(record);
			record.hki = num;
			this.recordIndexMap.Add(index, num);
			// Record 0 always gets a name entry; other records get one only when angv() returns a
			// name.
			if (index == 0)
			{
				this.AddNameRecord(cell, RecordTableEnumerator.b("", 0), record.hki);
			}
			else if (cell.angv() != null)
			{
				this.AddNameRecord(cell, cell.angv(), record.hki);
			}
		}
	}

	internal void AddNameRecord(CellXfData cell, string name, int recordIndex)
	{
		NameEntry entry = new NameEntry();
		entry.jxq = name;
		entry.jxr = recordIndex;
		this.nameRecords.Add(entry);
	}

	private short GetCellKeyIndex(CellXfData cell)
	{
		if ((int)cell.angy() == 0 && !cell.anik())
		{
			return 0;
		}
		CellKey key = CellKey.CreateFromRecord(cell);
		// A linear search returns the index of an equal existing key, so identical data shares one
		// entry. For example, with only the two placeholders present, the first new key gets index
		// 2.
		for (int i = 0; i < this.cellKeys.Count; i++)
		{
			CellKey existing = (CellKey)this.cellKeys[i];
			if (CellKey.KeysEqual(key, existing))
			{
				return (short)existing.Index;
			}
		}
		int num = this.cellKeys.Add(key);
		key.Index = num;
		return (short)num;
	}

	private short GetRowKeyIndex(CellXfData cell)
	{
		// Falls back to the default row at index 0 when anhd() is false.
		if (!cell.anhd())
		{
			return 0;
		}
		RowRecord row = RowRecord.mgx(cell);
		for (int i = 0; i < this.rowKeys.Count; i++)
		{
			RowRecord existing = (RowRecord)this.rowKeys[i];
			if (RowRecord.mgx(row, existing))
			{
				return (short)existing.mgn;
			}
		}
		int num = this.rowKeys.Add(row);
		row.mgn = num;
		return (short)num;
	}

	public SheetRecordBuilder()
	{
	}

	/// <summary>
	/// ArrayList.Add returns the new position, and that position is also written into each entry's
	/// Index or mgn, so entries and list positions stay in step.
	/// </summary>
	internal ArrayList cellKeys = new ArrayList();

	internal ArrayList rowKeys = new ArrayList();

	internal ArrayList formatRecords = new ArrayList();

	internal ArrayList fontRecords = new ArrayList();

	internal ArrayList nameRecords = new ArrayList();

	internal Hashtable indexMap = new Hashtable();

	internal Hashtable recordIndexMap = new Hashtable();
}
