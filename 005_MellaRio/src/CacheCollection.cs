/*
 * Groups a pivot data sheet by date ranges, removes that grouping, and writes the pivot cache
 * collection out as a record stream. GroupDates puts a new SxRng on the sheet's view and fills its
 * item list from the view's generator. Each grouping level after the first gets a new sheet whose
 * range points back at the source sheet. Serialize either replays stored raw records, or writes
 * header, sheets, lists, settings, each cache with its fields, and then the trailing records, some
 * of them rewritten through axh.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class spr᪱
{
	public void GroupDates(wa sheet, DateTime startDate, DateTime endDate, ArrayList groupBy, int days)
	{
		// Only sheets of kind sprᤑ.ᜁ or sprᤑ.ᜂ are accepted, and this check runs before a null
		// groupBy turns the call into a no-op.
		if (sheet == null || (sheet.isp != sprᤑ.ᜁ && sheet.isp != sprᤑ.ᜂ)) throw new ArgumentException();
		if (groupBy == null) return;
		spr⃯ view = sheet.isk;
		view.ᜆ(true);
		view.tej = new SxRng(view);
		SxRng range = view.tej;
		range.ᜁ = false;
		range.ᜀ = false;
		range.ᜊ = sheet.isw;
		// The fixed-width format makes string comparison follow time order, so an end before the
		// start throws; e.g. 2020-01-04T23:59:59 compares below 2020-01-05T00:00:00.
		string start = startDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
		string end = endDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
		if (end.CompareTo(start) < 0) throw new ArgumentException();
		// A parse failure leaves the range bounds unset and is not reported.
		try { sheet.isk.tej.ᜅ = DateTime.Parse(start); sheet.isk.tej.ᜆ = DateTime.Parse(end); } catch (Exception) { }
		// The caller's list is changed in place: one aat.ᜀ entry is removed and the rest is
		// sorted, so index 0 is the lowest remaining level, and at least one level must remain.
		if (groupBy.Contains(aat.ᜀ)) groupBy.Remove(aat.ᜀ);
		groupBy.Sort();
		// A lone aat.ᜄ level uses days as its interval, which must be between 1 and 32767; e.g.
		// days = 7 stores 7 in ᜉ and passes 7.0 to the generator.
		if (groupBy.Count == 1 && (aat)groupBy[0] == aat.ᜄ)
		{
			if (days <= 0 || days >= 32768) throw new ArgumentException();
			sheet.isk.tej.ᜉ = days;
			range.ᜂ = aat.ᜄ;
			range.ᜃ = new ArrayList();
			sheet.ish = new spr᫆(sheet);
			foreach (object item in view.ᜀ(start, end, groupBy, (double)days, aat.ᜄ))
			{
				lv entry = new lv();
				entry.ᜀ = item;
				range.ᜃ.Add(entry);
			}
			sheet.ᜇ(); sheet.ᜋ();
			return;
		}
		// Otherwise the lowest level groups this sheet with interval 0.
		aat grouping = (aat)groupBy[0];
		range.ᜂ = grouping;
		range.ᜃ = new ArrayList();
		sheet.ish = new spr᫆(sheet);
		foreach (object item in view.ᜀ(start, end, groupBy, 0d, grouping))
		{
			lv entry = new lv();
			entry.ᜀ = item;
			range.ᜃ.Add(entry);
		}
		sheet.ᜇ(); sheet.ᜋ();
		for (int index = 1; index < groupBy.Count; index++)
		{
			// The new sheet is appended, so its index is the count minus one. It is registered in
			// the list that matches the source sheet's kind.
			wa groupSheet = new wa(ᝐ());
			ᝐ().ᜄ(groupSheet);
			groupSheet.isw = ᝐ().ᜀ() - 1;
			groupSheet.ᜇ(true);
			groupSheet.ᜎ(true);
			groupSheet.ᜃ(true);
			if (sheet.isp == sprᤑ.ᜁ) ety().ᜁ(groupSheet, 0);
			else ᜈ().ᜁ(groupSheet, 0);
			groupSheet.ᜐ(false);
			groupSheet.isp = sheet.isp;
			spr⃯ groupView = new spr⃯(erm);
			groupView.ᜆ(true);
			groupSheet.isk = groupView;
			grouping = (aat)groupBy[index];
			SxRng groupRange = new SxRng(groupView);
			groupView.tej = groupRange;
			groupRange.ᜂ = grouping;
			// ᜊ points at the source sheet, not the new one, and the interval is fixed at 1.
			groupRange.ᜊ = sheet.isw;
			try { groupRange.ᜅ = DateTime.Parse(start); groupRange.ᜆ = DateTime.Parse(end); } catch (Exception) { }
			groupRange.ᜉ = 1d;
			string groupName = cd.ᜁ(grouping);
			// Subtracting 32 turns a lowercase ASCII first letter into uppercase, e.g. 'q' (113)
			// becomes 'Q' (81). Replace changes every occurrence of that character.
			groupView.tea = groupName.Replace(groupName[0], (char)(groupName[0] - 32));
			groupView.tel = true;
			groupRange.ᜃ = new ArrayList();
			foreach (object item in groupView.ᜀ(start, end, groupBy, 0d, grouping))
			{
				lv entry = new lv();
				entry.ᜀ = item;
				groupRange.ᜃ.Add(entry);
			}
			groupView.tec = null;
			groupSheet.ᜋ();
			erm.ᜍ.Add(groupView);
		}
	}

	public void Ungroup(int sheetIndex)
	{
		wa sheet = ᝐ().ᜂ(sheetIndex);
		if (sheet == null || (sheet.isp != sprᤑ.ᜁ && sheet.isp != sprᤑ.ᜂ)) throw new ArgumentException();
		Ungroup(sheet);
	}

	public void Ungroup(wa sheet)
	{
		if (sheet == null || (sheet.isp != sprᤑ.ᜁ && sheet.isp != sprᤑ.ᜂ)) throw new ArgumentException();
		sheet.isk.tej = null; sheet.isk.ᜆ(false);
		sheet.ᜇ(); sheet.ᜟ();
	}

	private void WriteRecords(ArrayList records, sprᦆ writer)
	{
		foreach (byte[] record in records) writer.ᜀ(record);
	}

	internal void Serialize(sprᦆ writer)
	{
		// When raw records are held in etb, they are written unchanged and nothing else is
		// emitted.
		if (etb != null) { WriteRecords(etb, writer); return; }
		ca header;
		header = new ca(erk);
		header.ᜀ(writer);
		SerializeSheets(writer);
		SerializeLists(writer);
		aso lists = new aso();
		lists.ᜀ(erq);
		lists.ᜀ(writer);
		lists.ᜀ(err);
		lists.ᜀ(writer);
		// The count covers every cache in eti, including the ones skipped below.
		erl.rom = (short)eti.Count;
		rw settings = new rw(erl);
		settings.ᜀ(writer);
		for (int cacheIndex = 0; cacheIndex < eti.Count; cacheIndex++)
		{
			asm cache = eti.ᜀ(cacheIndex);
			if (cache.ᜁ == 1 && cache.ᜂ == -1) continue;
			vy cacheHeader = new vy(cache);
			bfo source = cache.ᜀ();
			cc sourceWriter = new cc(source);
			cacheHeader.ᜀ(sourceWriter.ᜋ());
			cacheHeader.ᜀ(writer);
			bez fields = cache.ᜃ;
			sprⳠ fieldsHeader = new sprⳠ(fields);
			fieldsHeader.ᜀ(writer);
			for (int fieldIndex = 0; fieldIndex < fields.sll.Count; fieldIndex++)
			{
				hf field = (hf)fields.sll[fieldIndex];
				aom fieldWriter = new aom(field);
				fieldWriter.ᜀ(writer);
				if (field.gfw.Count > 0)
				{
					sprᢑ items = new sprᢑ(field.gfw);
					items.ᜀ(writer);
				}
			}
			sourceWriter.ᜀ(writer);
		}
		if (erl.ᜋ != null) WriteRecords(erl.ᜋ, writer);
		// Any exception while writing the extension block is swallowed, and serialization goes on.
		try
		{
			aet extension = new aet();
			extension.ᜀ(etc);
			extension.ᜀ(writer);
		}
		catch (Exception) { }
		biz settingsWriter = new biz(ero);
		settingsWriter.ᜀ(writer);
		// With no stored trailing records, axh.ᜁ writes the tail. Otherwise each record is matched
		// on its first two bytes.
		if (ete.Count <= 0)
		{
			axh.ᜁ(writer, this);
			return;
		}
		wa targetSheet = null;
		for (int recordIndex = 0; recordIndex < ete.Count; recordIndex++)
		{
			byte[] record = ete.ᜀ(recordIndex);
			if (record[0] == 0 && record[1] == 30)
			{
				axh.ᜀ(writer, 0, 30, this, (sprᨵ)null, (wa)null);
			}
			else if (record[0] == 0 && record[1] == 2)
			{
				axh.ᜀ(writer, 0, 2, this, (sprᨵ)null, (wa)null);
			}
			else if (record[0] == 23 && record[1] == 0)
			{
				// A 16-bit name length sits at byte 8, and the name starts at byte 10. The sheet
				// found here is kept for later (23, 25) records.
				int offset = 8;
				int nameLength = BitConverter.ToInt16(record, offset);
				if (nameLength > 0)
				{
					offset += 2;
					string sheetName = cd.ᜀ(ref offset, nameLength, record);
					targetSheet = ᝐ().ᜀ(sheetName);
				}
				axh.ᜀ(writer, ete.ᜀ(recordIndex));
			}
			else if (record[0] == 23 && record[1] == 25)
			{
				axh.ᜀ(writer, 23, 25, this, (sprᨵ)null, targetSheet);
			}
			else
			{
				axh.ᜀ(writer, ete.ᜀ(recordIndex));
			}
		}
	}

	internal void SerializeSheets(sprᦆ writer)
	{
		foreach (wa sheet in ᝐ().tgf)
		{
			sprᩞ sheetHeader;
			sheetHeader = new sprᩞ();
			sheetHeader.ᜀ(sheet.isf);
			sheetHeader.ᜀ(writer);
			// The spr᫆ content sits between header and footer, and only when it is present and ᜁ()
			// is nonzero.
			if (sheet.ish != null && sheet.ish.ᜁ() != 0)
			{
				sheet.ish.ᜀ(writer);
			}
			sprᝏ sheetFooter = new sprᝏ();
			sheetFooter.ᜀ(sheet.isg);
			sheetFooter.ᜀ(writer);
		}
	}

	internal void SerializeLists(sprᦆ writer)
	{
		bjc firstList = erk.ᜃ, secondList = erk.ᜄ, thirdList = erk.ᜅ, sheetList = erk.ᜂ;
		int firstCount = firstList.ᜀ();
		int secondCount = secondList.ᜀ();
		// One sprᷚ is reused for both lists and reloaded before each write. A list is skipped when
		// its count is zero.
		sprᷚ listWriter = new sprᷚ();
		if (firstCount != 0)
		{
			listWriter.ᜀ(firstList);
			listWriter.ᜀ(writer);
		}
		if (secondCount != 0)
		{
			listWriter.ᜀ(secondList);
			listWriter.ᜀ(writer);
		}
		if (thirdList.ᜀ() != 0)
		{
			ru thirdWriter = new ru();
			thirdWriter.ᜀ(thirdList);
			thirdWriter.ᜀ(writer);
		}
		if (sheetList.ᜀ() == 0) return;
		lw sheetWriter;
		sheetWriter = new lw();
		for (int index = 0; index < sheetList.ᜀ(); index++)
		{
			sheetWriter.ᜀ(sheetList.ᜂ(index).isl);
			sheetWriter.ᜀ(writer);
		}
	}
}
