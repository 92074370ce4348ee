/*
 * Holds a BIFF rich-string record made of three 16-bit header fields, a text and a list of
 * formatting runs that each pair a character index with a font index. ReadFields parses the record
 * data in a fixed order, and Serialize writes the same layout back while tracking the end position
 * in m_iLength. The Runs setter keeps runCount in step with the array, and Serialize relies on
 * that count.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecordBegin(TBIFFRecord.RString)]
[CLSCompliant(false)]
internal partial class RichString : BiffRecordBase, IRecordCodec, ITextValue
{
	public int Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	public int Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}

	public ushort Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public FormatRun[] Runs
	{
		get
		{
			return runs;
		}
		set
		{
			runs = value;
			// A null array stores a count of zero, and the ushort cast keeps only the low 16 bits
			// of longer lengths.
			runCount = ((value != null) ? ((ushort)value.Length) : ((ushort)0));
		}
	}

	/// <summary>
	/// This is a fixed 8 regardless of text or run count; the written length ends up in m_iLength
	/// after Serialize.
	/// </summary>
	public override int DataSize
	{
		get
		{
			return 8;
		}
	}

	public RichString()
	{
	}

	public RichString(Stream stream, out int length)
		: base(stream, out length)
	{
	}

	public RichString(int length)
		: base(length)
	{
	}

	public override void ReadFields()
	{
		flags = GetUInt16(0);
		padding = GetUInt16(2);
		header = GetUInt16(4);
		int offset = 6;
		// GetString advances offset past the encoded text, so the run count's position depends on
		// the string's encoded length.
		text = GetString(ref offset);
		runCount = GetUInt16(offset);
		offset += 2;
		runs = new FormatRun[runCount];
		// Each run takes 4 bytes, a character index followed by a font index, so two runs occupy 8
		// bytes after the count.
		for (int i = 0; i < runCount; i++)
		{
			runs[i].CharIndex = GetUInt16(offset);
			runs[i].FontIndex = GetUInt16(offset + 2);
			offset += 4;
		}
	}

	public override void Serialize(ExcelVersion version)
	{
		AutoGrowData = true;
		SetUInt16(0, (ushort)flags);
		SetUInt16(2, (ushort)padding);
		SetUInt16(4, header);
		m_iLength = 6;
		// SetString moves m_iLength past the text, mirroring how GetString advances the offset on
		// read.
		SetString(ref m_iLength, text);
		SetUInt16(m_iLength, runCount);
		m_iLength += 2;
		for (int i = 0; i < runCount; i++)
		{
			SetUInt16(m_iLength, runs[i].CharIndex);
			SetUInt16(m_iLength + 2, runs[i].FontIndex);
			m_iLength += 4;
		}
	}

	string ITextValue.GetText()
	{
		return Text;
	}
}
