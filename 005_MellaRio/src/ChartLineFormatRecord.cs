/*
 * Maps a fixed 12-byte line-format layout: a 32-bit color value at offset 0, 16-bit pattern and
 * weight values at offsets 4 and 6, a 16-bit flag word at offset 8, and a 16-bit value at offset
 * 10. Bits 0, 2 and 3 of the flag word are also kept as separate booleans. ParseStructure reads
 * the fields in this order and InfillInternalData writes them back in the same order.
 * MaxRecordSize, MinRecordSize and GetStoreSize all report 12 bytes.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[RecordType(TBIFFRecord.ChartLineFormat)]
internal partial class ChartLineFormatRecord : BiffRecordRaw, IRecordStorage
{
	#region Private Members

	[RecordField(0, 4, true)]
	int m_iColorIndex;

	[RecordField(4, 2)]
	UInt16 m_usPatternType;

	[RecordField(6, 2)]
	UInt16 m_usLineWeight;

	[RecordField(8, 2)]
	UInt16 m_usFlags;

	/// <summary>
	/// Visible and Shadow start as true, so a newly built record has these bits on until a parse
	/// replaces them.
	/// </summary>
	[RecordField(8, 0, TFieldType.Bit)]
	bool m_bVisible = true;

	[RecordField(8, 2, TFieldType.Bit)]
	bool m_bAuto;

	[RecordField(8, 3, TFieldType.Bit)]
	private bool m_bShadow = true;

	[RecordField(10, 2)]
	UInt16 m_usTRGBIndex;

	#endregion

	#region Consts

	public const int RecordSize = 12;

	#endregion

	#region Public Properties

	public int Color
	{
		get { return m_iColorIndex; }
		set
		{
			// The comparison has no side effect, so this behaves like a plain assignment.
			if (value != m_iColorIndex)
				m_iColorIndex = value;
		}
	}

	public ChartLinePatternType LinePattern
	{
		get { return (ChartLinePatternType)m_usPatternType; }
		set { m_usPatternType = (UInt16)value; }
	}

	public ChartLineWeightType LineWeight
	{
		get { return (ChartLineWeightType)m_usLineWeight; }
		set { m_usLineWeight = (UInt16)value; }
	}

	public UInt16 Flags
	{
		// This returns the raw word as last parsed. Changes made through Visible, Auto or Shadow
		// do not show up here, because only the written bytes combine them.
		get { return m_usFlags; }
	}

	public bool Visible
	{
		get { return m_bVisible; }
		set { m_bVisible = value; }
	}

	public bool Auto
	{
		get { return m_bAuto; }
		set { m_bAuto = value; }
	}

	public bool Shadow
	{
		get { return m_bShadow; }
		set { m_bShadow = value; }
	}

	public UInt16 Transparency
	{
		get { return m_usTRGBIndex; }
		set { m_usTRGBIndex = value; }
	}

	public override int MaxRecordSize
	{
		get { return RecordSize; }
	}

	public override int MinRecordSize
	{
		get { return RecordSize; }
	}

	#endregion

	#region Constructors

	public ChartLineFormatRecord()
	{ }

    public ChartLineFormatRecord(Stream arrBuffer, out int iOffset)
		: base(arrBuffer, out iOffset)
	{ }

	public ChartLineFormatRecord(int iRecordCode)
		: base(iRecordCode)
	{ }

	#endregion

	#region Public Methods

	public override void ParseStructure(DataProvider arrBuffer, int iOffset, int iLength, ExcelVersion version)
	{
		m_iColorIndex = arrBuffer.ReadInt32(iOffset);
		iOffset += 4;
		m_usPatternType = arrBuffer.ReadUInt16(iOffset);
		iOffset += 2;
		m_usLineWeight = arrBuffer.ReadUInt16(iOffset);
		iOffset += 2;
		m_usFlags = arrBuffer.ReadUInt16(iOffset);
		// The three flags are read as bits of the same word at offset 8 that was just captured
		// whole.
		m_bVisible = arrBuffer.ReadBit(iOffset, 0);
		m_bAuto = arrBuffer.ReadBit(iOffset, 2);
		m_bShadow = arrBuffer.ReadBit(iOffset, 3);
		iOffset += 2;
		m_usTRGBIndex = arrBuffer.ReadUInt16(iOffset);

	}

	public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
	{
		arrData.WriteInt32(iOffset, m_iColorIndex);
		iOffset += 4;
		arrData.WriteUInt16(iOffset, m_usPatternType);
		iOffset += 2;
		arrData.WriteUInt16(iOffset, m_usLineWeight);
		iOffset += 2;
		arrData.WriteUInt16(iOffset, m_usFlags);
		// The whole word is written first so that bits not modelled here keep their parsed values.
		// The three WriteBit calls then overwrite bits 0, 2 and 3 from the booleans, which must
		// come after the word.
		arrData.WriteBit(iOffset, m_bVisible, 0);
		arrData.WriteBit(iOffset, m_bAuto, 2);
		arrData.WriteBit(iOffset, m_bShadow, 3);
		iOffset += 2;
		arrData.WriteUInt16(iOffset, m_usTRGBIndex);
		// The length is fixed at 12, matching the offsets advanced above (4+2+2+2+2).
		m_iLength = GetStoreSize(version);
	}
    public override int GetStoreSize(ExcelVersion version)
    {
        return 12;
    }
	#endregion
}
