/*
 * Reads and writes a record made of a 2-byte bucket size followed by fixed 8-byte SstInfoRecord
 * entries. ParseContent splits the raw bytes into entries, and SerializeBuckets puts them back
 * together. Before writing, WriteTo calls UpdateBucketOffsets, which copies each entry's position
 * and size from the attached shared string table. SetBucketTable must therefore be called before
 * WriteTo.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.IO;
using System.Runtime.CompilerServices;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExtSST)]
internal partial class ExtSstRecord : BiffRecord2
{
	[SpecialName]
	public ushort GetBucketSize()
	{
		return m_bucketSize;
	}

	[SpecialName]
	public void SetBucketSize(ushort name)
	{
		m_bucketSize = name;
	}

	[SpecialName]
	public SstInfoRecord[] GetBuckets()
	{
		return m_buckets;
	}

	[SpecialName]
	public void SetBuckets(SstInfoRecord[] name)
	{
		m_buckets = name;
	}

	[SpecialName]
	public override int GetDataSize()
	{
		return 0;
	}

	[SpecialName]
	public bool GetHasRemainder()
	{
		return m_hasRemainder;
	}

	[SpecialName]
	public SharedStringTable2 GetBucketTable()
	{
		return m_bucketTable;
	}

	[SpecialName]
	public void SetBucketTable(SharedStringTable2 value)
	{
		m_bucketTable = value;
	}

	public ExtSstRecord()
	{
		// The bucket size defaults to 8 strings per entry in both constructors.
		m_bucketSize = 8;
	}

	public ExtSstRecord(int options)
		: base(options)
	{
		m_bucketSize = 8;
	}

	public override int WriteTo(BinaryWriter writer, DataProvider datas, IEncryptor encryptor, int continuePos)
	{
		UpdateBucketOffsets();
		return base.WriteTo(writer, datas, encryptor, continuePos);
	}

	public override void ParseContent()
	{
		m_bucketSize = __n6b51d431df5d7f141cbececc(0);
		// Any remainder is dropped. For example, m_iLength 26 gives dataLength 24 and 3 entries,
		// while 14 gives 12 and 1 entry.
		int count = (m_iLength - 2) / 8;
		int dataLength = m_iLength - 2;
		if (dataLength % 8 != 0)
		{
			// A length that is not a multiple of 8 is accepted when it is a multiple of 4. It is
			// rejected only if it is also not a multiple of 4 while the value at m_iLength - 4
			// equals 10.
			m_hasRemainder = fdy(m_iLength - 4) == 10;
			if (dataLength % 4 != 0 && m_hasRemainder)
			{
				throw new RecordFormatException(RecordTableEnumerator.b("祩桬楯晨扊祜瑬ぎ潰扦癫祏瑦ぎ瀷熊慬摠畯", 2));
			}
		}
		m_buckets = new SstInfoRecord[count];
		int offset = 2;
		using (ByteArrayDataProvider provider = new ByteArrayDataProvider(fds))
		{
			for (int i = 0; i < count; i++)
			{
				SstInfoRecord info = (SstInfoRecord)RecordFactory.niz(TBIFFRecord.ExtSSTInfoSub);
				// Parsed entries get absolute positions: the record's StreamPos plus the entry's
				// offset.
				info.StreamPos = StreamPos + offset;
				info.ParseStructure(provider, offset, 8, ExcelVersion.Version97to2003);
				m_buckets[i] = info;
				offset += 8;
			}
		}
	}

	public override void SerializeBuckets(ExcelVersion version)
	{
		fds = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
		this.__n5feceb66ffc86f38d952786c(0, m_bucketSize);
		m_iLength = 2;
		if (m_buckets == null)
		{
			return;
		}
		int count = m_buckets.Length;
		for (int i = 0; i < count; i++)
		{
			// On write, StreamPos is set to the offset inside this record, not to the absolute
			// position that parsing assigns. With null buckets only the 2-byte header is written.
			m_buckets[i].StreamPos = m_iLength;
			this.__n5feceb66ffc86f38d952786c(m_iLength, m_buckets[i].Data, 0, 8);
			m_iLength += 8;
		}
	}

	public void UpdateBucketOffsets()
	{
		int streamPos = (int)m_bucketTable.StreamPos;
		int uniqueCount = (int)m_bucketTable.UniqueCount;
		if (uniqueCount <= 0)
		{
			return;
		}
		int[] sizes = m_bucketTable.Sizes;
		int[] offsets = m_bucketTable.Offsets;
		int index = 0;
		int bucket = 0;
		// Stops at every GetBucketSize()-th string. With size 8 and 20 unique strings, indexes 0,
		// 8 and 16 fill buckets 0 to 2, so m_buckets needs at least that many entries. The bucket
		// size must be positive, or index never advances.
		while (index < uniqueCount)
		{
			int size = sizes[index];
			SstInfoRecord info = m_buckets[bucket];
			info.avli(streamPos + offsets[index]);
			info.avli((ushort)size);
			index += GetBucketSize();
			bucket++;
		}
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		int count = m_buckets != null ? m_buckets.Length : 0;
		// Matches the layout: 2 header bytes plus 8 per entry, so 3 entries give 26.
		return 2 + count * 8;
	}
}
