/*
 * Holds a BIFF record body made of a 16-bit count followed by that many 16-bit values.
 * ParseStructure reads the count, checks it against the stored record length and then fills the
 * array. InfillInternalData writes the count and values back and recomputes m_iLength. The Entries
 * setter keeps entryCount in step with the array it is given.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;

[CLSCompliant(false), RecordType(TBIFFRecord.ChartSeriesList)]
internal class UShortListRecord : BiffRecordRaw, IRecordStorage, ICloneable
{
	public const int ElementSize = 2;

	[FieldLayout(0, 2)]
	private ushort entryCount;

	private ushort[] entries = null;

	public ushort EntryCount
	{
		get
		{
			return this.entryCount;
		}
	}

	public ushort[] Entries
	{
		get
		{
			return this.entries;
		}
		set
		{
			this.entries = value;
			// A null array sets the count to zero, and an array longer than 65535 wraps when its
			// length is cast to ushort.
			this.entryCount = ((value == null) ? (ushort)0 : ((ushort)value.Length));
		}
	}

	public override int GetRecordSize()
	{
		return 2;
	}

	public UShortListRecord()
	{
	}

	public UShortListRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public UShortListRecord(int recordLength) : base(recordLength)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		this.entryCount = provider.ReadUInt16(offset);
		offset += 2;
		// The stored length must equal 2 + 2 × count. For example, a count of 3 needs m_iLength 8,
		// and otherwise InvalidRecordException is thrown before any array is allocated.
		if (this.entryCount * 2 + 2 != this.m_iLength)
		{
			throw new InvalidRecordException(RecordTableEnumerator.b("", 11));
		}
		this.entries = new ushort[(int)this.entryCount];
		for (int i = 0; i < (int)this.entryCount; i++)
		{
			this.entries[i] = provider.ReadUInt16(offset);
			offset += 2;
		}
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, this.entryCount);
		// m_iLength serves as the running write offset here and ends at 2 + 2 × entryCount.
		this.m_iLength = 2;
		for (int i = 0; i < (int)this.entryCount; i++)
		{
			provider.WriteUInt16(offset + this.m_iLength, this.entries[i]);
			this.m_iLength += 2;
		}
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return 2 + 2 * (int)this.entryCount;
	}

	public static bool operator ==(UShortListRecord first, UShortListRecord second)
	{
		bool firstIsNull = object.Equals(first, null);
		bool secondIsNull = object.Equals(second, null);
		if (firstIsNull && secondIsNull)
		{
			return true;
		}
		if (firstIsNull || secondIsNull)
		{
			return false;
		}
		// Entries are compared only once the counts match, one element at a time, stopping at the
		// first difference.
		bool result = first.entryCount == second.entryCount;
		for (int i = 0; i < (int)first.entryCount && result; i++)
		{
			result = first.entries[i] == second.entries[i];
		}
		return result;
	}

	public static bool operator !=(UShortListRecord first, UShortListRecord second)
	{
		return !(first == second);
	}

	public override object Clone()
	{
		UShortListRecord clone = (UShortListRecord)base.Clone();
		clone.entries = DeepCopyHelper.CopyUShortArray(this.entries);
		return clone;
	}
}
