/*
 * Reads and writes an extended string-table index made of a 2-byte bucket size followed by 8-byte
 * entries, one per bucket of strings. SyncLength parses the raw record bytes into entries, and
 * SerializeEntries writes them back. WriteRecord first calls LinkEntries so that every entry
 * points at the current positions in the linked SstRecord. Source must be set, and Entries must
 * hold at least one entry per bucket, before writing.
 */
using System;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExtSST)]
internal class ExtSstRecord : RawDataRecord
{
		public override int GetPaddingSize()
		{
			return 0;
		}
		public ushort BucketSize
		{
			get
			{
				return m_wrdSSTInfoData;
			}
			set
			{
				m_wrdSSTInfoData = value;
			}
		}
		public ExtSstInfoEntry[] Entries
		{
			get
			{
				return m_arrInfos;
			}
			set
			{
				m_arrInfos = value;
			}
		}
		public bool IsCompressed
		{
			get { return m_hasSSTInformation; }
		}

		public SstRecord Source
		{
			get
			{
				return m_sst;
			}
			set
			{
				m_sst = value;
			}
		}
		public ExtSstRecord()
		{
			m_wrdSSTInfoData = 8;
		}

		public ExtSstRecord(int iOffset)
		  : base(iOffset)
		{
			m_wrdSSTInfoData = 8;
		}

		public override int WriteRecord(System.IO.BinaryWriter writer, DataProvider provider, MellaRio.Core.Spreadsheet.Security.IEncryptor encryptor, int iOffset)
		{
		    LinkEntries();
		    return base.WriteRecord(writer, provider, encryptor, iOffset);
		}

		public override void SyncLength()
		{
			ExtSstInfoEntry info;
			int iOffSet;
			int i;
			m_wrdSSTInfoData = ReadUInt16(0);
			// A length of 26 gives (26 - 2) / 8 = 3 entries, and leftover bytes are not parsed as
			// entries.
			int counter = (m_iLength - 2) / 8;
			int position = m_iLength - 2;
			// On a partial trailing entry, the last 32-bit value is compared with 0x000A. If the
			// remainder is also not a multiple of 4 and the value matches, parsing fails.
			if (position % 8 != 0)
			{
				if (position % 4 == 0)
				{
					int Temp = ReadInt32(m_iLength - 4);
					m_hasSSTInformation = Temp == 0x000A;
				}
				else
				{
					int Temp = ReadInt32(m_iLength - 4);
					m_hasSSTInformation = Temp == 0x000A;
					if (m_hasSSTInformation)
						throw new RecordFormatException(RecordTableEnumerator.b("", 13));
				}
			}

			m_arrInfos = new ExtSstInfoEntry[counter];

			iOffSet = 2;
			BiffDataBuffer reader = new BiffDataBuffer(RecordBytes);
			try
			{
				for (i = 0; i < counter; i++)
				{
					info = (ExtSstInfoEntry)BiffRecordFactory.CreateRecord(TBIFFRecord.ExtSSTInfoSub);
					// Absolute stream position, which is this record's position plus the offset
					// inside the data.
					info.StreamPos = StreamPos + iOffSet;
					info.ParseStructure(reader, iOffSet, 8, MellaRio.ExcelVersion.Version97to2003);
					m_arrInfos[i] = info;
					iOffSet += 8;
				}
			}
			finally
			{
				if (reader != null)
					((IDisposable)reader).Dispose();
			}
		}

		public override void SerializeEntries(MellaRio.ExcelVersion version)
		{
			RecordBytes = new byte[GetStoreSize(MellaRio.ExcelVersion.Version97to2003)];
			WriteUInt16(0, m_wrdSSTInfoData);
			m_iLength = 2;

			if (m_arrInfos != null)
			{
				int i = 0;
				int length = m_arrInfos.Length;
				while (i < length)
				{
					// Unlike SyncLength, this stores the offset within the record data, which is 2
					// for the first entry.
					m_arrInfos[i].StreamPos = m_iLength;
					WriteBytes(m_iLength, m_arrInfos[i].Data, 0, 8);
					i++;
					m_iLength += 8;
				}
			}
		}

		public void LinkEntries()
		{
			int sstPosition = (int)m_sst.StreamPos;
			int length = (int)m_sst.UniqueCount;
			if (length > 0)
			{
				int[] counters = m_sst.Sizes;
				int[] positions = m_sst.Offsets;
				int index = 0;
				int recordCounter;
				ExtSstInfoEntry info;

				// With UniqueCount 20 and BucketSize 8, i takes the values 0, 8 and 16, which
				// fills entries 0 to 2 from the SST offset and size at those string indexes.
				for (int i = 0; i < length; i += BucketSize)
				{
					recordCounter = counters[i];
					info = m_arrInfos[index];

					info.SstPosition = sstPosition + positions[i];
					info.BlockPosition = (ushort)recordCounter;

					index++;
				}
			}
		}

		public override int GetRecordDataSize(MellaRio.ExcelVersion version)
		{
			int counter;
			if (m_arrInfos == null)
				counter = 0;
			else
				counter = m_arrInfos.Length;

			// Three entries give 2 + 24 = 26 bytes, and no entries give 2.
			return 2 + (counter * 8);
		}
		protected ushort m_wrdSSTInfoData;
		protected ExtSstInfoEntry[] m_arrInfos;
		protected bool m_hasSSTInformation;
		protected SstRecord m_sst;
}
