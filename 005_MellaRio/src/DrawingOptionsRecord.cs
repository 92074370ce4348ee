/*
 * Converts a drawing record between raw bytes and a list of option entries. Bytes 0–3 hold a
 * header and bytes 4–7 a size, followed by each entry's fixed part, then the complex data of the
 * entries in list order, then a trailer. ClearState parses the bytes into m_entries, and
 * SplitIntoRecords rebuilds the bytes from m_entries and cuts them into record-sized chunks.
 * ApplyFillOptions and SetEntries change the list between those two steps, and GetEntries hands
 * out the live list.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Record holding the drawing option entries of a chart gel frame.
/// </summary>
[RecordType(TBIFFRecord.ChartGelFrame)]
[CLSCompliant(false)]
internal class DrawingOptionsRecord : RecordBase2
{
	/// <summary>
	/// Written at offset 0 on serialization, ahead of the size field at bytes 4–7.
	/// </summary>
	private byte[] m_header;

	/// <summary>
	/// Written at the very end of the serialized data and left out of the size field; it is empty
	/// after construction.
	/// </summary>
	private byte[] m_trailer;

	private List<OptionTable.OptionEntry> m_entries;

	public override bool CanContinue
	{
		get
		{
			return true;
		}
	}

	public List<OptionTable.OptionEntry> GetEntries()
	{
		return m_entries;
	}

	/// <summary>
	/// Stores the given list itself rather than a copy, so later changes the caller makes to it
	/// show up in this record.
	/// </summary>
	public void SetEntries(List<OptionTable.OptionEntry> value)
	{
		if (value == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

		m_entries = value;
	}

	public DrawingOptionsRecord()
	{
		m_header = new byte[] { 227, 1, 11, 240 };
		m_trailer = new byte[] { };
		m_entries = new List<OptionTable.OptionEntry>();
	}

	public DrawingOptionsRecord(int size) : base(size)
	{
		m_header = new byte[] { 227, 1, 11, 240 };
		m_trailer = new byte[] { };
		m_entries = new List<OptionTable.OptionEntry>();
	}

	/// <summary>
	/// Parses only when m_source is set. ParseEntries appends to m_entries without clearing it, so
	/// any entries already in the list stay ahead of the parsed ones.
	/// </summary>
	public override void ClearState()
	{
		if (m_source != null)
		{
			CheckTypeCode(TypeCode);
			base.ClearState();
			ParseEntries();
			m_items.Clear();
		}
	}

	/// <summary>
	/// Reads the option entries and their complex data from the record data.
	/// </summary>
	private void ParseEntries()
	{
		// Parsing starts after the header and size field, and the loop bound never exceeds the
		// buffer length.
		int offset = 8;
		uint size = BitConverter.ToUInt32(m_data, 4);
		long end = Math.Min((long)size + offset, m_data.Length);

		while (offset < end)
		{
			OptionTable.OptionEntry entry = new OptionTable.OptionEntry(m_data, ref offset);
			m_entries.Add(entry);

			// A complex entry's value is the length of its data, which sits after all fixed parts,
			// so shrinking end stops the loop where the fixed parts end. For example, with size
			// 22, 6-byte entries and one complex value of 10, end drops from 30 to 20 and two
			// entries are read.
			if (entry.GetIsComplex())
				end -= entry.GetValue();
		}

		// Complex data is read in list order, starting where the fixed parts ended.
		for (int i = 0, count = m_entries.Count; i < count; i++)
		{
			m_entries[i].ReadData(m_data, ref offset);
		}
	}

	public override void SetVersion(ExcelVersion version)
	{
	}

	/// <summary>
	/// Writes the header, the option entries and their complex data into the record data.
	/// </summary>
	private void SerializeEntries()
	{
		// Length counts every entry's fixed part and data, plus the trailer and 8 header bytes.
		// For example, two 6-byte entries, one of them with 10 data bytes, give 30, a size field
		// of 22 and data starting at offset 20.
		m_iLength = 0;
		// By the end of the loop dataOffset points past all fixed parts, where the first entry's
		// data is written.
		int dataOffset = 8;

		for (int i = 0, count = m_entries.Count; i < count; i++)
		{
			OptionTable.OptionEntry entry = m_entries[i];
			m_iLength += entry.ToBytes().Length;
			dataOffset += entry.ToBytes().Length;

			if (entry.GetData() != null && entry.GetData().Length > 0)
				m_iLength += entry.GetData().Length;
		}

		m_iLength += m_trailer.Length + 8;
		m_data = new byte[m_iLength];
		m_header.CopyTo(m_data, 0);
		m_trailer.CopyTo(m_data, m_iLength - m_trailer.Length);
		// The size field leaves out the header, the size field itself and the trailer.
		Array.Copy(BitConverter.GetBytes(m_iLength - 8 - m_trailer.Length), 0, m_data, 4, 4);

		int entryOffset = 8;

		for (int i = 0, count = m_entries.Count; i < count; i++)
		{
			OptionTable.OptionEntry entry = m_entries[i];
			entry.ToBytes().CopyTo(m_data, entryOffset);
			entryOffset += entry.ToBytes().Length;

			if (entry.GetData() != null && entry.GetData().Length > 0)
			{
				entry.GetData().CopyTo(m_data, dataOffset);
				dataOffset += entry.GetData().Length;
			}
		}
	}

	/// <summary>
	/// Splits the record data into records no larger than the maximum record size.
	/// </summary>
	public List<BiffRecordRaw> SplitIntoRecords()
	{
		// Rebuilds m_data from the current entries before splitting it.
		SerializeEntries();

		List<BiffRecordRaw> records = new List<BiffRecordRaw>();
		int remaining = m_data.Length;
		BiffRecord2 record = this;
		int offset = 0;
		int chunkCount = 0;

		// Each full chunk becomes a new record; the first two get this record's type and later
		// ones the Continue type. For example, data of 2.5 times the maximum gives two full chunks
		// of this type and one Continue record for the rest.
		while (remaining > DEF_RECORD_MAX_SIZE)
		{
			TBIFFRecord chunkType = chunkCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
			record = (BiffRecord2)RecordFactory.GetRecord(chunkType);

			byte[] chunk = new byte[DEF_RECORD_MAX_SIZE];
			Array.Copy(m_data, offset, chunk, 0, DEF_RECORD_MAX_SIZE);
			record.SetInternalData(chunk);
			record.Length = DEF_RECORD_MAX_SIZE;
			records.Add(record);

			offset += DEF_RECORD_MAX_SIZE;
			chunkCount++;
			remaining -= DEF_RECORD_MAX_SIZE;
		}

		// When the data fits in one record, the list holds this record itself; otherwise this
		// record is not in the list.
		if (offset == 0)
		{
			records.Add(record);
			return records;
		}

		TBIFFRecord lastType = chunkCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
		record = (BiffRecord2)RecordFactory.GetRecord(lastType);

		int lastLength = m_data.Length - offset;
		byte[] lastChunk = new byte[lastLength];
		Array.Copy(m_data, offset, lastChunk, 0, lastLength);
		record.SetInternalData(lastChunk);
		record.Length = lastLength;
		records.Add(record);

		return records;
	}

	/// <summary>
	/// Entries are cloned one by one, so changing the clone's entries does not affect this record.
	/// </summary>
	public override object Clone()
	{
		DrawingOptionsRecord clone = (DrawingOptionsRecord)base.Clone();
		clone.m_entries = new List<OptionTable.OptionEntry>();

		for (int i = 0, count = m_entries.Count; i < count; i++)
		{
			clone.m_entries.Add((OptionTable.OptionEntry)m_entries[i].Clone());
		}

		return clone;
	}

	/// <summary>
	/// Adds every missing fill option with its default value.
	/// </summary>
	public void ApplyFillOptions()
	{
		int index;
		m_iLength = -1;

		// Walks option ids 384 through 412 in order. Each missing one is appended at the end of
		// the list, since TryFindOption returns the entry count as index on a miss.
		for (int option = 384; option <= 412; option++)
		{
			MsoOptions optionId = (MsoOptions)option;

			if (TryFindOption(optionId, out index))
				continue;

			OptionTable.OptionEntry entry = new OptionTable.OptionEntry();
			entry.SetOption(optionId);

			// Transparency options default to 65535 and the gradient color type to 1; other added
			// entries keep the value set by the OptionEntry constructor.
			if (entry.GetOption() == MsoOptions.Transparency || entry.GetOption() == MsoOptions.GradientTransparency)
				entry.SetValue(65535u);

			if (entry.GetOption() == MsoOptions.GradientColorType)
				entry.SetValue(1u);

			m_entries.Insert(index, entry);
		}

		if (!TryFindOption(MsoOptions.NoFillHitTest, out index))
		{
			OptionTable.OptionEntry hitTest = new OptionTable.OptionEntry();
			hitTest.SetOption(MsoOptions.NoFillHitTest);
			m_entries.Insert(index, hitTest);
		}
	}

	/// <summary>
	/// Linear search. On a miss, index equals the entry count, which callers use as the append
	/// position.
	/// </summary>
	private bool TryFindOption(MsoOptions option, out int index)
	{
		index = 0;
		int count = m_entries.Count;

		while (index < count)
		{
			if (m_entries[index].GetOption() == option)
				break;

			index = index + 1;
		}

		return index < m_entries.Count;
	}
}
