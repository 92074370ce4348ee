/*
 * Reads and writes a two-byte BIFF record tagged DateWindow1904. The same bytes are held twice: as
 * the raw 16-bit word and as a bool for bit 0. ParseStructure fills both from the record's offset.
 * InfillInternalData writes the word and then the bit, so the two fields can be set independently.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.DateWindow1904)]
internal class OptionsRecord : BiffRecordRaw
{
	[FieldLayout(0, 2)]
	private ushort m_options;

	/// <summary>
	/// This field overlays bit 0 of the word at offset 0, the same storage as m_options. The
	/// setters do not keep the two fields in sync.
	/// </summary>
	[FieldLayout(0, 0, TFieldType.Bit)]
	private bool m_isEnabled;

	[System.Runtime.CompilerServices.SpecialName]
	public ushort GetRawOptions()
	{
		return m_options;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRawOptions(ushort value)
	{
		m_options = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsEnabled()
	{
		return m_isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsEnabled(bool value)
	{
		m_isEnabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordSize()
	{
		return 2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetDataLength()
	{
		return 2;
	}

	public OptionsRecord()
	{
	}

	public OptionsRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public OptionsRecord(int reserve)
		: base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_options = provider.ReadUInt16(offset);
		m_isEnabled = provider.ReadBit(offset, 0);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_options);
		// The bit is written after the word, so m_isEnabled decides bit 0 when it disagrees with
		// m_options. For example, m_options 0x0001 with m_isEnabled false is written with bit 0
		// taken from the bool.
		provider.WriteBit(offset, m_isEnabled, 0);
		m_iLength = 2;
	}
}
