/*
 * Holds the shared string table. Deserialize reads a total count, a unique count and that many
 * strings, which may be split across CONTINUE records, into Items. Each item is a plain string, or
 * a BiffString clone when it has formatting runs. Serialize first reserves provider capacity, then
 * writes the header and each string through a BiffWriter, which opens a CONTINUE record whenever
 * the current one fills, and records per-string positions in Offsets and Sizes. ProcessLongString
 * and WriteFormattingRuns split at boundaries that keep UTF-16 characters and 4-byte runs whole.
 * GetLength runs a deferred infill once before reporting the length.
 */
using System;
using System.Text;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[TBIFFRecordAttribute(TBIFFRecord.SST)]
internal class SharedStringTableRecord : BiffRecordBase2
{
	/// <summary>
	/// Total count stored at offset 0; Serialize overwrites it with the unique count.
	/// </summary>
	private uint m_iTotalRecordsInSST;
	/// <summary>
	/// Unique count stored at offset 4, set to the array length by the Items setter.
	/// </summary>
	private uint m_iRecordsContained;
	private object[] m_persistRecords;
	private int[] m_offsets;
	/// <summary>
	/// Filled from writer.GetRecordOffset() for each string, not a character count.
	/// </summary>
	private int[] m_strCount;
	private bool m_bCompact;

	#region Properties

	public uint HeaderCount
	{
		get
		{
			return m_iTotalRecordsInSST;
		}
		set
		{
			m_iTotalRecordsInSST = value;
		}
	}

	public uint ItemCount
	{
		get
		{
			return m_iRecordsContained;
		}
	}

	public object[] Items
	{
		get
		{
			return m_persistRecords;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException("Records");
			m_persistRecords = value;
			m_iRecordsContained = (uint)m_persistRecords.Length;
		}
	}

	public int[] Offsets
	{
		get
		{
			return m_offsets;
		}
	}

	public int[] Sizes
	{
		get
		{
			return m_strCount;
		}
	}

	public bool IsCompact
	{
		get
		{
			return m_bCompact;
		}
		set
		{
			m_bCompact = value;
		}
	}

	public override bool CanContinue
	{
		get
		{
			return true;
		}
	}

	#endregion

	public SharedStringTableRecord()
	{
		m_bCompact = true;
	}

	#region Methods

	public override void Deserialize()
	{
		int iCurrentIndex;
		int iSize;
		int iContinueCount;
		int iContinueIndex;
		byte[] arrFormattingRuns;
		byte[] arrExtended;
		string strValue;
		object objValue;
		BiffString template;
		BiffString sstString;

		m_iTotalRecordsInSST = m_provider.ReadUInt32(0);
		m_iRecordsContained = m_provider.ReadUInt32(4);

		// Each string needs at least three bytes (two-byte length plus option byte), so a count
		// that cannot fit after the 8-byte header is rejected before allocating.
		if ((long)m_iRecordsContained * 3 > (long)m_iLength - 8)
			throw new RecordFormatException("");

		m_persistRecords = new object[m_iRecordsContained];

		iCurrentIndex = 8;
		iContinueCount = m_arrContinuePos.Count;
		iContinueIndex = 0;
		template = new BiffString(0);

		for (int i = 0; i < m_iRecordsContained; i++)
		{
			if (iCurrentIndex + 3 > m_iLength)
				throw new RecordFormatException("");

			strValue = ReadString(iCurrentIndex, m_arrContinuePos, iContinueCount, ref iContinueIndex, out iSize, out arrFormattingRuns, out arrExtended);

			// Strings with formatting runs become BiffString copies of an empty template so the
			// runs stay attached; the rest are stored as plain strings, so Items mixes both types.
			if (arrFormattingRuns == null || arrFormattingRuns.Length <= 0)
			{
				objValue = strValue;
			}
			else
			{
				sstString = template.Clone();
				sstString.Text = strValue;
				sstString.FormattingRuns = arrFormattingRuns;
				objValue = sstString;
			}

			m_persistRecords[i] = objValue;
			iCurrentIndex += iSize;
		}

		// The provider's bytes are released once every string has been parsed.
		m_provider.Clear();
	}

	public override void Serialize(ExcelVersion version)
	{
		byte[] arrBuffer = null;
		byte[] arrFormattingRuns = null;
		BiffWriter writer;

		m_arrContinuePos.Clear();
		ReserveCapacity();
		m_iTotalRecordsInSST = m_iRecordsContained;

		m_provider.WriteUInt32(0, m_iTotalRecordsInSST);
		m_provider.WriteUInt32(4, m_iRecordsContained);
		m_iLength = 8;
		m_offsets = new int[m_iRecordsContained];
		m_strCount = new int[m_iRecordsContained];

		writer = new BiffWriter(this, 4);

		for (int i = 0; i < m_iRecordsContained; i++)
		{
			object objValue = m_persistRecords[i];
			BiffString sstString = objValue as BiffString;
			string strData;
			int iFormattingLength = 0;
			BiffString.StringType stringType = BiffString.StringType.Unicode;
			Encoding encoding = Encoding.Unicode;

			if (sstString != null)
			{
				strData = sstString.Text;
				iFormattingLength = sstString.FormattingRunsLength;
				stringType = sstString.Type;
			}
			else
			{
				strData = (string)objValue;
			}

			// Strings that pass CanCompressString get bit 0 of the option byte cleared and are
			// encoded as UTF-8 instead of UTF-16.
			if (BiffRecordBase3.CanCompressString(strData))
			{
				stringType = (BiffString.StringType)((byte)stringType & 0xFE);
				encoding = Encoding.UTF8;
			}

			// The written length is the character count, while iByteCount sizes the payload.
			ushort strLength = (ushort)strData.Length;
			int iByteCount = encoding.GetByteCount(strData);
			int length = iByteCount + 3;

			EnsureBufferSize(ref arrBuffer, length);
			EnsureBufferSize(ref arrFormattingRuns, iFormattingLength);

			encoding.GetBytes(strData, 0, (int)strLength, arrBuffer, 0);

			if (iFormattingLength > 0)
				sstString.CopyFormattingRuns(arrFormattingRuns, 0, false);

			m_offsets[i] = writer.GetPosition() + 4;
			m_strCount[i] = writer.GetRecordOffset();

			// No string is started with fewer than 20 bytes left, so its length and first option
			// byte stay together.
			if (writer.GetFreeSpace() < 20)
				writer.StartContinueRecord();

			writer.WriteUInt16(strLength);
			ProcessLongString(writer, stringType, iFormattingLength, iByteCount, arrBuffer);
			WriteFormattingRuns(writer, arrFormattingRuns, iFormattingLength);
		}

		m_iLength = writer.GetLength();
		ContinuePositions = writer.GetContinuePositions();
		writer.Dispose();
		writer = null;
	}

	private void ProcessLongString(BiffWriter writer, BiffString.StringType stringType, int iFormattingLength, int iByteCount, byte[] strBuffer)
	{
		int lenBuffData = 0;

		do
		{
			writer.WriteByte((byte)stringType);

			// Each chunk repeats the option byte, but the run count (formatting bytes divided by
			// 4) follows only in the first; later chunks carry just the Unicode bit chosen at the
			// loop end.
			if (lenBuffData == 0 && iFormattingLength > 0)
				writer.WriteUInt16((ushort)(iFormattingLength / 4));

			int numCountByte;

			// For UTF-16 the chunk is rounded down to an even size, e.g. 7 free bytes with 10 left
			// writes 6, so no character is split between records.
			if (((byte)stringType & 1) != 0)
				numCountByte = Math.Min(writer.GetFreeSpace(), iByteCount - lenBuffData) / 2 * 2;
			else
				numCountByte = Math.Min(writer.GetFreeSpace(), iByteCount - lenBuffData);

			writer.WriteBytes(strBuffer, lenBuffData, numCountByte);
			lenBuffData += numCountByte;

			if (lenBuffData < iByteCount)
				writer.StartContinueRecord();

			if (((byte)stringType & 1) == 0)
				stringType = BiffString.StringType.NonUnicode;
			else
				stringType = BiffString.StringType.Unicode;
		}
		while (lenBuffData < iByteCount);
	}

	private void WriteFormattingRuns(BiffWriter writer, byte[] arrFormattingRuns, int iLength)
	{
		int index = 0;

		if (iLength <= 0)
			return;

		while (index < iLength)
		{
			// Rounded down to whole 4-byte runs, e.g. with 10 free bytes and 12 left, 8 are
			// written and the rest go to a new CONTINUE record.
			int count = Math.Min(writer.GetFreeSpace(), iLength - index) / 4 * 4;
			writer.WriteBytes(arrFormattingRuns, index, count);
			writer.CommitBlock();
			index += count;

			if (index < iLength)
				writer.StartContinueRecord();
		}
	}

	private void ReserveCapacity()
	{
		int iSize = 0;

		// Estimates two bytes per character plus three header bytes for each string, plus 4 bytes
		// per run and a 2-byte run count, then adds a further 1/1000 before reserving that plus 8
		// header bytes.
		for (int i = 0; i < m_iRecordsContained; i++)
		{
			object objValue = m_persistRecords[i];
			BiffString sstString = objValue as BiffString;
			string strValue;

			if (sstString != null)
			{
				strValue = sstString.Text;
				int iRunsCount = sstString.FormattingRunsCount;

				if (iRunsCount > 0)
					iSize += sstString.FormattingRunsCount * 4 + 2;
			}
			else
			{
				strValue = (string)objValue;
			}

			iSize += strValue.Length * 2 + 3;
		}

		iSize += iSize / 1000;
		m_provider.EnsureCapacity(8 + iSize);
	}

	/// <summary>
	/// Replaces the buffer only when it is too small, without copying its contents, so a buffer may
	/// be longer than its data and callers pass explicit lengths.
	/// </summary>
	public static void EnsureBufferSize(ref byte[] arrOut, int iLen)
	{
		int iCurrentLength = (arrOut == null) ? 0 : arrOut.Length;

		if (iCurrentLength < iLen)
			arrOut = new byte[iLen];
	}

	public override int GetLength(ExcelVersion version)
	{
		// InfillInternalData runs at most once until NeedInfill is set again.
		if (NeedInfill)
		{
			InfillInternalData(version);
			NeedInfill = false;
		}
		return this.m_iLength;
	}

	#endregion
}
