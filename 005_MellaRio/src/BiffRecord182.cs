/*
 * Holds the page-break entries of one record, each three 16-bit values (break index, first column,
 * last column) taking six bytes. ReadBreaks walks the record body in six-byte steps and appends
 * entries. WriteBreaks lays the list back out in the same field order into a fresh buffer. Clone
 * gives the copy its own entries.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using TBIFFRecord = MellaRio.Core.Parser.Biff_Records.TBIFFRecord;

[RecordTypeAttribute2(TBIFFRecord.PageItem),CLSCompliant(false)]
internal class BiffRecord182 : BiffRecordBase, ICloneable
{
	internal class PageBreak
	{
		[FieldLayout(0, 2)]
		public ushort BreakIndex;

		[FieldLayout(2, 2)]
		public ushort FirstColumn;

		[FieldLayout(4, 2)]
		public ushort LastColumn;

        internal BiffRecord182.PageBreak CloneBreak()
        {
            return (BiffRecord182.PageBreak)MemberwiseClone();
        }
    }

	private List<BiffRecord182.PageBreak> breaks = new List<BiffRecord182.PageBreak>();

	/// <summary>
	/// Returns the live list, so entries a caller adds or changes are the ones WriteBreaks later
	/// writes.
	/// </summary>
	public List<PageBreak> GetBreaks()
	{
		return breaks;
	}

	public BiffRecord182()
	{
	}

	public BiffRecord182(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public BiffRecord182(int A_0)
		: base(A_0)
	{
	}

	public override void ReadBreaks()
	{
		BiffRecord182.PageBreak item;
		// Entries are appended to the current list, which is not cleared first; a 12-byte body
		// yields two entries.
		for (int i = 0; i < m_iLength; )
		{
			item = new BiffRecord182.PageBreak();
			item.BreakIndex = (ushort)ᜌ(i);
			i += 2;
			item.FirstColumn = (ushort)ᜌ(i);
			i += 2;
			item.LastColumn = (ushort)ᜌ(i);
			i += 2;
			breaks.Add(item);
		}
	}

	public override void WriteBreaks(ExcelVersion A_0)
	{
		int num = breaks.Count;
		// m_iLength serves as the write offset: with three breaks the buffer is 18 bytes, fields
		// go at offsets 0 through 16, and m_iLength ends at 18.
		m_iLength = 0;
		eie = new byte[num * 6];
		for (int i = 0; i < num; i++)
		{
			BiffRecord182.PageBreak pageBreak = breaks[i];
			ᜀ(m_iLength, pageBreak.BreakIndex);
            m_iLength += 2;
			ᜀ(m_iLength, pageBreak.FirstColumn);
            m_iLength += 2;
			ᜀ(m_iLength, pageBreak.LastColumn);
            m_iLength += 2;
		}
	}

	public override object Clone()
	{
		BiffRecord182 obj = (BiffRecord182)base.Clone();
		obj.breaks = new List<BiffRecord182.PageBreak>();
		int i = 0;
		for (int count = breaks.Count; i < count; i++)
		{
			obj.breaks.Add(breaks[i].CloneBreak());
		}
		return obj;
	}

	object ICloneable.Clone()
	{
		return Clone();
	}
}
