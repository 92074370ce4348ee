/*
 * Stores an 8-byte fixed-size record made of a 32-bit stream position, a 16-bit bucket offset and
 * a 16-bit reserved word. ParseStructure reads the three values at offsets 0, 4 and 6 from
 * iOffset, and InfillInternalData writes them back in the same layout. FixedLength, StoredLength
 * and GetStoreSize all report 8 bytes whatever the version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Sub record of the extended shared string table info: stream position and bucket offset.
/// </summary>
[RecordAttribute(TBIFFRecord.ExtSSTInfoSub)]
[CLSCompliant(false)]
internal class ExtSstInfoSubRecord : BiffRecordRaw, IRecordStorage
{
	private const int DEF_FIXED_SIZE = 8;

	/// <summary>
	/// The first two arguments match the byte offset and width that ParseStructure and
	/// InfillInternalData use for this field.
	/// </summary>
	[FieldAttribute(0, 4, true)]
	private int m_iStreamPosition;
	[FieldAttribute(4, 2)]
	private ushort m_usBucketOffset;
	[FieldAttribute(6, 2)]
	private ushort m_usReserved;

	public int StreamPosition
	{
		get { return m_iStreamPosition; }
		set { m_iStreamPosition = value; }
	}

	public ushort BucketOffset
	{
		get { return m_usBucketOffset; }
		set
		{
			// Only this setter checks the range; an out-of-range value throws and leaves the
			// stored offset unchanged.
			if (value > DEF_RECORD_MAX_SIZE_WITH_HADER)
			{
				throw new ArgumentOutOfRangeException("value", "Bucket offset is greater than the maximum record size.");
			}
			m_usBucketOffset = value;
		}
	}

	public ushort Reserved
	{
		get { return m_usReserved; }
	}

	public override int FixedLength
	{
		get { return DEF_FIXED_SIZE; }
	}

	public override int StoredLength
	{
		get { return DEF_FIXED_SIZE; }
	}

	public ExtSstInfoSubRecord()
	{
	}

	public ExtSstInfoSubRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ExtSstInfoSubRecord(int iReserve)
		: base(iReserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		m_iStreamPosition = provider.ReadInt32(iOffset);
		m_usBucketOffset = provider.ReadUInt16(iOffset + 4);
		m_usReserved = provider.ReadUInt16(iOffset + 6);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		provider.WriteInt32(iOffset, m_iStreamPosition);
		provider.WriteUInt16(iOffset + 4, m_usBucketOffset);
		provider.WriteUInt16(iOffset + 6, m_usReserved);
		// Records the 8 bytes just written in the inherited length field.
		m_iLength = DEF_FIXED_SIZE;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return DEF_FIXED_SIZE;
	}
}
