/*
 * Builds date grouping for a pivot cache field and writes the workbook's pivot-related records
 * through a PacketWriter. AppendDateItems attaches a new SxRng range to the field's cache and
 * fills it with grouping items. For each further grouping level it appends a child ItemEntry with
 * its own cache. ClearPivotState removes that range again. WriteWorkbookRecords either replays the
 * raw records in Masks or emits layout parts, cache entries, sheet records, style tables,
 * per-entry field records, the source and string table, and then the Metrics records, routing some
 * of them by their first two bytes.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using System.Linq;

internal partial class GridSnapshot
{
	/// <summary>
	/// Accepts only a non-null entry whose source type is Worksheet or External; a null level list
	/// returns quietly after those checks. A_3 is edited in place: Range is removed and the rest
	/// sorted. The first remaining level then drives this field, and each later level becomes a
	/// child field.
	/// </summary>
	public void AppendDateItems(ItemEntry A_0, DateTime A_1, DateTime A_2, System.Collections.ArrayList A_3, int A_4)
	{
		if (A_0 == null)
			throw new System.ArgumentException(RecordTableEnumerator.b("", 15));
		if (A_0.qej != PivotCacheSourceType.Worksheet && A_0.qej != PivotCacheSourceType.External)
			throw new System.ArgumentException(RecordTableEnumerator.b("", 15));
		if (A_3 == null)
			return;
		PivotFieldCache fieldCache = A_0.qee;
		fieldCache.apjo(true);
		fieldCache.apit = new SxRng(fieldCache);
		SxRng range = fieldCache.apit;
		range.enk = false;
		range.eng = false;
		range.ent = A_0.qeq;
		// Both dates are formatted with the same invariant format, so the string comparison below
		// decides ordering; an end that sorts before the start throws.
		string startText = A_1.ToString(RecordTableEnumerator.b("", 15), CultureInfo.InvariantCulture);
		string endText = A_2.ToString(RecordTableEnumerator.b("", 15), CultureInfo.InvariantCulture);
		if (endText.CompareTo(startText) < 0)
			throw new System.ArgumentException(RecordTableEnumerator.b("", 15));
		// If parsing fails, the range start and end keep their previous values and the method
		// carries on.
		try
		{
			A_0.qee.apit.eno = DateTime.Parse(startText);
			A_0.qee.apit.enp = DateTime.Parse(endText);
		}
		catch (Exception)
		{
		}
		if (A_3.Contains(PivotGroupingLevel.Range))
			A_3.Remove(PivotGroupingLevel.Range);
		A_3.Sort();
		// Days as the sole level is the only case that uses A_4 as the step; it must lie in 1 to
		// 32767, so 0 or 32768 throw.
		if (A_3.Count == 1 && (PivotGroupingLevel)A_3[0] == PivotGroupingLevel.Days)
		{
			if (A_4 <= 0 || A_4 >= 32768)
				throw new System.ArgumentException(RecordTableEnumerator.b("", 15));
			A_0.qee.apit.ens = A_4;
			range.enl = PivotGroupingLevel.Days;
			range.enm = new ArrayList();
			A_0.qeb = new PivotCacheStream(A_0);
			object[] dayItems = fieldCache.apjk(startText, endText, A_3, (double)A_4, PivotGroupingLevel.Days);
			foreach (object item in dayItems)
			{
				RecordEntry2 entry = new RecordEntry2();
				entry.lpl = item;
				range.enm.Add(entry);
			}
			A_0.qfd();
			A_0.qfc();
			return;
		}
		// For any other level set, the first sorted level is built on the original field with a
		// step of 0.
		PivotGroupingLevel level = (PivotGroupingLevel)A_3[0];
		range.enl = level;
		range.enm = new ArrayList();
		A_0.qeb = new PivotCacheStream(A_0);
		object[] items = fieldCache.apjk(startText, endText, A_3, 0d, level);
		foreach (object item in items)
		{
			RecordEntry2 entry = new RecordEntry2();
			entry.lpl = item;
			range.enm.Add(entry);
		}
		A_0.qfd();
		A_0.qfc();
		// With three levels left after sorting, indices 1 and 2 each create a child entry appended
		// to gcg(). Its qeq is its own position (Count - 1), while its range's ent points back to
		// the parent's qeq.
		for (int index = 1; index < A_3.Count; index++)
		{
			ItemEntry child = new ItemEntry(gcg());
			gcg().Append(child);
			child.qeq = gcg().Count() - 1;
			child.qfd(true);
			child.qfg(true);
			child.qfl(true);
			// The child goes to position 0 of the table that matches the parent's source type.
			if (A_0.qej == PivotCacheSourceType.Worksheet)
				gcc().InsertEntry(child, 0);
			else
				gcb().InsertEntry(child, 0);
			child.qey(false);
			child.qej = A_0.qej;
			PivotFieldCache childCache = new PivotFieldCache(Node);
			childCache.apjo(true);
			child.qee = childCache;
			level = (PivotGroupingLevel)A_3[index];
			SxRng childRange = new SxRng(childCache);
			childCache.apit = childRange;
			childRange.enl = level;
			childRange.ent = A_0.qeq;
			try
			{
				childRange.eno = DateTime.Parse(startText);
				childRange.enp = DateTime.Parse(endText);
			}
			catch (Exception)
			{
			}
			// Child levels always use a step of 1.
			childRange.ens = 1d;
			string levelName = RecordUtil.fyz(level);
			// Subtracting 32 maps an ASCII lowercase first letter to uppercase; Replace changes
			// every occurrence of that character in the name.
			childCache.apik = levelName.Replace(levelName[0], (char)(levelName[0] - 32));
			childCache.apiv = true;
			childRange.enm = new ArrayList();
			items = childCache.apjk(startText, endText, A_3, 0d, level);
			foreach (object item in items)
			{
				RecordEntry2 entry = new RecordEntry2();
				entry.lpl = item;
				childRange.enm.Add(entry);
			}
			childCache.apim = null;
			child.qfc();
			Node.alce.Add(childCache);
		}
	}

	/// <summary>
	/// An unknown id, or a source type other than Worksheet or External, throws instead of
	/// clearing.
	/// </summary>
	public void WriteCacheById(int A_0)
	{
		ItemEntry entry = gcg().apnx(A_0);
		if (entry == null)
			throw new System.ArgumentException(RecordTableEnumerator.b("", 1));
		if (entry.qej == PivotCacheSourceType.Worksheet || entry.qej == PivotCacheSourceType.External)
			ClearPivotState(entry);
		else
			throw new System.ArgumentException(RecordTableEnumerator.b("", 1));
	}

	/// <summary>
	/// Undoes the range set-up done by AppendDateItems: the SxRng is dropped and apjo is called
	/// with false instead of true.
	/// </summary>
	public void ClearPivotState(ItemEntry A_0)
	{
		if (A_0 == null)
			throw new System.ArgumentException(RecordTableEnumerator.b("", 13));
		if (A_0.qej != PivotCacheSourceType.Worksheet && A_0.qej != PivotCacheSourceType.External)
			throw new System.ArgumentException(RecordTableEnumerator.b("", 13));
		A_0.qee.apit = null;
		A_0.qee.apjo(false);
		A_0.qfd();
		A_0.qfb();
	}

	/// <summary>
	/// Every element must be a byte[]; any other element type makes the foreach cast throw.
	/// </summary>
	private void WriteRawRecords(System.Collections.ArrayList A_0, PacketWriter A_1)
	{
		foreach (byte[] record in A_0)
			A_1.aawh(record);
	}

	internal void WriteWorkbookRecords(PacketWriter A_0)
	{
		// When Masks is set, its records are written as they are and nothing else is generated.
		if (Masks != null)
		{
			WriteRawRecords(Masks, A_0);
			return;
		}
		PivotPartsWriter partsWriter = new PivotPartsWriter(Layout);
		partsWriter.__n5feceb66ffc86f38d952786c(A_0);
		WriteCacheEntries(A_0);
		WriteSheetRecords(A_0);
		StyleTableRecord styleTable = new StyleTableRecord();
		styleTable.aern(RowRecords);
		styleTable.__n5feceb66ffc86f38d952786c(A_0);
		styleTable.aern(Columns);
		styleTable.__n5feceb66ffc86f38d952786c(A_0);
		// The entry count is stored on ColumnFinder before ConditionRecord is built from it.
		ColumnFinder.akzq = (short)Entries.Count;
		ConditionRecord condition = new ConditionRecord(ColumnFinder);
		condition.__n5feceb66ffc86f38d952786c(A_0);
		for (int index = 0; index < Entries.Count; index++)
		{
			CellFormatInfo entry = Entries.aerj(index);
			// Entries with aere 1 and aerf -1 are skipped entirely: no field, page setup or row
			// records are written for them.
			if (entry.aere == 1 && entry.aerf == -1)
				continue;
			PivotFieldRecord fieldRecord = new PivotFieldRecord(entry);
			CellComment comment = entry.aerh();
			PivotFieldWrapper wrapper = new PivotFieldWrapper(comment);
			fieldRecord.qde(wrapper.fyi());
			fieldRecord.__n5feceb66ffc86f38d952786c(A_0);
			RowBlock block = entry.aerg;
			PageSetupRecord pageSetup = new PageSetupRecord(block);
			pageSetup.__n5feceb66ffc86f38d952786c(A_0);
			for (int row = 0; row < block.anke.Count; row++)
			{
				PackedFlags flags = (PackedFlags)block.anke[row];
				SheetRecordPart part = new SheetRecordPart(flags);
				part.__n5feceb66ffc86f38d952786c(A_0);
				// A data field record follows a row part only when that row's flags carry items.
				if (flags.items.Count > 0)
				{
					DataFieldRecord dataField = new DataFieldRecord(flags.items);
					dataField.__n5feceb66ffc86f38d952786c(A_0);
				}
			}
			wrapper.__n5feceb66ffc86f38d952786c(A_0);
		}
		if (ColumnFinder.alab != null)
			WriteRawRecords(ColumnFinder.alab, A_0);
		// Any exception while building or writing the source record is ignored, and writing
		// continues with the string table.
		try
		{
			PivotSourceRecord sourceRecord = new PivotSourceRecord();
			sourceRecord.vjt(Hyperlinks);
			sourceRecord.__n5feceb66ffc86f38d952786c(A_0);
		}
		catch (Exception)
		{
		}
		SharedStringTableRecord stringTable = new SharedStringTableRecord(Formatter);
		stringTable.__n5feceb66ffc86f38d952786c(A_0);
		// With no Metrics records, RecordPatchWriter.ajcv writes the remainder and the method
		// returns.
		if (Metrics.Count <= 0)
		{
			RecordPatchWriter.ajcv(A_0, this);
			return;
		}
		// current carries the entry found by name in the latest record starting 23,0 into later
		// records starting 23,25; it stays null until such a name is found.
		ItemEntry current = null;
		for (int index = 0; index < Metrics.Count; index++)
		{
			byte[] record = Metrics.gfa(index);
			// Records starting 0,30 and 0,2 are regenerated from this snapshot, while other
			// records starting with 0 are copied unchanged.
			if (record[0] == 0x00)
			{
				if (record[1] == 30)
					RecordPatchWriter.ajcu(A_0, 0, 30, this, (ArrayToken)null, (ItemEntry)null);
				else if (record[1] == 2)
					RecordPatchWriter.ajcu(A_0, 0, 2, this, (ArrayToken)null, (ItemEntry)null);
				else
					RecordPatchWriter.ajcu(A_0, Metrics.gfa(index));
			}
			else if (record[0] == 23)
			{
				if (record[1] == 0)
				{
					// The name length is a 16-bit value at byte 8, and the name starts at byte 10;
					// a length of 0 or less keeps the previous current entry.
					int offset = 8;
					int length = BitConverter.ToInt16(record, offset);
					if (length > 0)
					{
						offset += 2;
						string name = RecordUtil.fyx(ref offset, length, record);
						current = gcg().FindByName(name);
					}
					RecordPatchWriter.ajcu(A_0, Metrics.gfa(index));
				}
				else if (record[1] == 25)
					RecordPatchWriter.ajcu(A_0, 23, 25, this, (ArrayToken)null, current);
				else
					RecordPatchWriter.ajcu(A_0, Metrics.gfa(index));
			}
			else
			{
				RecordPatchWriter.ajcu(A_0, Metrics.gfa(index));
			}
		}
	}

	/// <summary>
	/// 序列化<see cref="WriteCacheEntries"/>
	/// </summary>
	/// <param name="A_0"><see cref="PacketWriter"/></param>
	internal void WriteCacheEntries(PacketWriter A_0)
	{
		// Each entry writes its item record, then its stream only when present with a non-zero
		// qdw(), then its name record.
		foreach (ItemEntry entry in gcg().apns)
		{
			CacheItemRecord itemRecord = new CacheItemRecord();
			itemRecord.apkb(entry.qdz);
			itemRecord.__n5feceb66ffc86f38d952786c(A_0);
			if (entry.qeb != null && entry.qeb.qdw() != 0)
				entry.qeb.qdv(A_0);
			CacheNameRecord nameRecord = new CacheNameRecord();
			nameRecord.arwn(entry.qea);
			nameRecord.__n5feceb66ffc86f38d952786c(A_0);
		}
	}

	internal void WriteSheetRecords(PacketWriter A_0)
	{
		RecordTable firstTable = Layout.lpc;
		RecordTable secondTable = Layout.lpd;
		RecordTable itemTable = Layout.lpe;
		RecordTable sheetTable = Layout.lpb;
		int firstCount = firstTable.Count();
		int secondCount = secondTable.Count();
		RecordAccumulator accumulator = new RecordAccumulator();
		// One accumulator is reused for both tables, and each table is written only when it has
		// rows.
		if (firstCount != 0)
		{
			accumulator.acmf(firstTable);
			accumulator.__n5feceb66ffc86f38d952786c(A_0);
		}
		if (secondCount != 0)
		{
			accumulator.acmf(secondTable);
			accumulator.__n5feceb66ffc86f38d952786c(A_0);
		}
		if (itemTable.Count() != 0)
		{
			ItemListRecord itemList = new ItemListRecord();
			itemList.WriteItems(itemTable);
			itemList.__n5feceb66ffc86f38d952786c(A_0);
		}
		if (sheetTable.Count() != 0)
		{
			SheetEntryRecord sheetEntry = new SheetEntryRecord();
			// One SheetEntryRecord is reused and written once per sheet-table entry, each time
			// carrying that entry's qef.
			for (int index = 0; index < sheetTable.Count(); index++)
			{
				sheetEntry.lpn(sheetTable.apnx(index).qef);
				sheetEntry.__n5feceb66ffc86f38d952786c(A_0);
			}
		}
	}
}
