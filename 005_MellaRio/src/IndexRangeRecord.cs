/*
 * Reads and writes a record made of a first index, a last index and a 16-bit count, with index
 * widths chosen by file version: two bytes each for Version97to2003 and four bytes each for the
 * 2007 to 2016 versions. Subclasses handle the bytes after the count through ReadExtension and
 * WriteExtension, which get the offset just past the count.
 */
using System;
using System.Diagnostics;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

/// <summary>
/// Base record holding a first index, a last index and a count.
/// </summary>
internal abstract partial class IndexRangeRecord
	: BiffRecordRaw, ICellRecord, IRecordStorage
{
	protected int firstIndex;

	protected int lastIndex;

	[CLSCompliant(false)]
	protected ushort count;

	public int FirstIndex
	{
		[DebuggerStepThrough]
		get
		{
			return firstIndex;
		}
		[DebuggerStepThrough]
		set
		{
			firstIndex = value;
		}
	}

	public int LastIndex
	{
		[DebuggerStepThrough]
		get
		{
			return lastIndex;
		}
		[DebuggerStepThrough]
		set
		{
			lastIndex = value;
		}
	}

	public ushort Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// Any version not listed writes no index fields, so the count lands at the starting
		// offset.
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				provider.WriteUInt16(offset, (ushort)firstIndex);
				offset += 2;
				// The casts keep only the low 16 bits; lastIndex is signed, so 65535 is read back
				// as -1.
				provider.WriteInt16(offset, (short)lastIndex);
				offset += 2;
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				provider.WriteInt32(offset, firstIndex);
				offset += 4;
				provider.WriteInt32(offset, lastIndex);
				offset += 4;
				break;
		}
		provider.WriteUInt16(offset, count);
		offset += 2;
		WriteExtension(provider, offset, version);
		// The length is set from GetStoreSize rather than from the final offset.
		m_iLength = GetStoreSize(version);
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				firstIndex = provider.ReadUInt16(offset);
				offset += 2;
				lastIndex = provider.ReadInt16(offset);
				offset += 2;
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				firstIndex = provider.ReadInt32(offset);
				offset += 4;
				lastIndex = provider.ReadInt32(offset);
				offset += 4;
				break;
		}
		// The count always follows the indexes, at offset +4 or +8 depending on version.
		count = provider.ReadUInt16(offset);
		offset += 2;
		ReadExtension(provider, offset, version);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// The 4 or 8 bytes added here are the two index fields, matching the widths written above.
		int num = base.GetStoreSize(version);
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				num += 4;
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				num += 8;
				break;
		}
		return num;
	}

	protected abstract void ReadExtension(DataProvider provider, int offset, ExcelVersion version);

	protected abstract void WriteExtension(DataProvider provider, int offset, ExcelVersion version);
}
