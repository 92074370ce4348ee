/*
 * Stores a BIFF record's list of page-break entries, each three 16-bit values (Index, First, Last)
 * taking 6 bytes. ParseRecordData reads entries from the record bytes, Serialize writes them back,
 * and CloneRecord copies the list entry by entry.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.PageItem)]
internal partial class PageBreakRecord : BiffRecordBase, ICloneable
{
	internal partial class PageBreakEntry
	{
		internal PageBreakEntry CloneEntry()
		{
			return (PageBreakEntry)MemberwiseClone();
		}
	}

	public PageBreakRecord()
	{
		items = new List<PageBreakEntry>();
	}

	public PageBreakRecord(int length)
		: base(length)
	{
		items = new List<PageBreakEntry>();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public List<PageBreakEntry> PageItems()
	{
		return items;
	}

	public override void ParseRecordData()
	{
		int offset = 0;
		// Each pass consumes 6 bytes; entries are added to the existing list.
		while (offset < m_iLength)
		{
			PageBreakEntry item = new PageBreakEntry();
			item.Index = GetUInt16(offset);
			offset += 2;
			item.First = GetUInt16(offset);
			offset += 2;
			item.Last = GetUInt16(offset);
			offset += 2;
			items.Add(item);
		}
	}

	public override void Serialize(MellaRio.ExcelVersion version)
	{
		int count = items.Count;
		m_iLength = 0;
		// Size is 2 + 4 bytes per entry; three entries give 18 bytes, and m_iLength ends at 18 as
		// the written length.
		m_data = new byte[count * 2 + count * 4];
		for (int i = 0; i < count; i++)
		{
			PageBreakEntry entry = items[i];
			SetUInt16(m_iLength, entry.Index);
			m_iLength += 2;
			SetUInt16(m_iLength, entry.First);
			m_iLength += 2;
			SetUInt16(m_iLength, entry.Last);
			m_iLength += 2;
		}
	}

	public override object CloneRecord()
	{
		PageBreakRecord clone = (PageBreakRecord)base.Clone();
		// The base clone would share the items list, so a new list of copied entries keeps edits
		// to the clone from reaching the original.
		clone.items = new List<PageBreakEntry>();
		int i = 0;
		for (int count = items.Count; i < count; i++)
		{
			clone.items.Add(items[i].CloneEntry());
		}
		return clone;
	}
}
