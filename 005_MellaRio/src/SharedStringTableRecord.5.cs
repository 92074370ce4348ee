using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// This record contains a list of all strings used anywhere in the workbook.
/// Each string occurs only once. The workbook uses indexes into the list to
/// reference the strings.
/// </summary>
[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.SST)]
internal partial class SharedStringTableRecord : BiffRecordBase
{
	/// <summary>
	/// Total number of string references in the workbook.
	/// </summary>
	public uint GetTotalReferences()
	{
		return nha;
	}

	public void SetTotalReferences(uint value)
	{
		nha = value;
	}

	/// <summary>
	/// Number of unique strings in the table.
	/// </summary>
	/// <value>Number of unique strings</value>
	public uint GetUniqueCount()
	{
		return nhb;
	}

	public object[] GetEntries()
	{
		return nhc;
	}

	public void SetEntries(object[] value)
	{
		if (value == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

		nhc = value;
		nhb = (uint)nhc.Length;
	}

	public int[] GetOffsets()
	{
		return nhd;
	}

	public int[] GetLengths()
	{
		return nhe;
	}

	public bool GetFlagEnabled()
	{
		return nhf;
	}

	public void SetFlagEnabled(bool value)
	{
		nhf = value;
	}

	/// <summary>
	/// Gets a value indicating whether this record is continueable.
	/// </summary>
	/// <returns>Always <c>true</c>.</returns>
	public override bool CanContinue()
	{
		return true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SharedStringTableRecord"/> class.
	/// </summary>
	public SharedStringTableRecord()
	{
		nhf = true;
	}

	/// <summary>
	/// Parses the strings from the record data.
	/// </summary>
	public override void ReadBody()
	{
		int iStrLength;
		byte[] arrRecord;
		byte[] arrExtSst;
		string str_e;

		nha = ezo.ReadUInt32(0);
		nhb = ezo.ReadUInt32(4);

		// Every string takes at least three bytes of record data
		if (nhb > (uint)(Math.Max(0, m_iLength - 8) / 3))
			throw new RecordParseException(RecordTableEnumerator.b("", 15));

		nhc = new object[nhb];

		int iContinueIndex = 8;
		int iRecordLength = ezq.Count;
		int iCurrentContinue = 0;
		SstStringEntry strTemp = new SstStringEntry(0);

		uint iSSTArrayCount = nhb;
		for (long i = 0; i < iSSTArrayCount; i++)
		{
			if (iContinueIndex + 3 > m_iLength)
				throw new RecordParseException(RecordTableEnumerator.b("", 15));

			str_e = __n5feceb66ffc86f38d952786c(iContinueIndex, (IList<int>)ezq,
				iRecordLength, ref iCurrentContinue,
				out iStrLength, out arrRecord, out arrExtSst);

			object obj = str_e;

			if (arrRecord != null && arrRecord.Length > 0)
			{
				SstStringEntry record = strTemp.iki();
				record.ijx(str_e);
				record.iju(arrRecord);
				obj = record;
			}

			nhc[i] = obj;
			iContinueIndex += iStrLength;
		}

		ezo.Clear();
	}

	/// <summary>
	/// Writes the strings into the record data.
	/// </summary>
	/// <param name="version">XLS Version</param>
	public override void WriteBody(ExcelVersion version)
	{
		string value;
		SstStringEntry stringRecord;
		SstStringEntry.StringType strType;
		Encoding curEncoding;
		ushort strLength;
		int richTextLength;
		int byteLength;

		// The record is rebuilt from scratch, so clear old continue positions
		ezq.Clear();
		EnsureDataCapacity();

		nha = nhb;

		// Write string count and unique string count
		ezo.WriteUInt32(0, nha);
		ezo.WriteUInt32(4, nhb);

		m_iLength = 8;
		nhd = new int[nhb];
		nhe = new int[nhb];

		byte[] data = null;
		byte[] strData = null;

		RecordWriter writer = new RecordWriter(this, 4);
		for (int i = 0; i < nhb; i++)
		{
			object entry = nhc[i];
			stringRecord = entry as SstStringEntry;
			richTextLength = 0;
			strType = SstStringEntry.StringType.Unicode;
			curEncoding = Encoding.Unicode;

			if (stringRecord != null)
			{
				value = stringRecord.ijw();
				richTextLength = stringRecord.ikg();
				strType = stringRecord.ikh();
			}
			else
			{
				value = (string)entry;
			}

			if (BiffRecord.__n5feceb66ffc86f38d952786c(value))
			{
				strType = (SstStringEntry.StringType)(byte)((byte)strType & 0xFE);
				curEncoding = Encoding.UTF8;
			}

			strLength = (ushort)value.Length;
			byteLength = curEncoding.GetByteCount(value);

			EnsureBufferLength(ref data, byteLength + 3);
			EnsureBufferLength(ref strData, richTextLength);
			curEncoding.GetBytes(value, 0, strLength, data, 0);

			if (richTextLength > 0)
				stringRecord.ijx(strData, 0, false);

			// fill the position and the length
			nhd[i] = writer.yoc() + 4;
			nhe[i] = writer.yoe();

			if (writer.ynz() < 20)
				writer.yod();

			writer.ynz(strLength);
			AddString(writer, strType, richTextLength, byteLength, data);
			AddData(writer, strData, richTextLength);
		}

		m_iLength = writer.yoa();
		ezr = writer.yoi();
		writer.Dispose();
		writer = null;
	}

	private void AddString(RecordWriter writer, SstStringEntry.StringType strType, int richTextLength, int byteLength, byte[] data)
	{
		int num = 0;
		int numBytes;

		do
		{
			writer.ynz((byte)strType);

			if (num == 0 && richTextLength > 0)
				writer.ynz((ushort)(richTextLength / 4));

			// A string uses an even number of bytes, so we round down
			// to an even number of characters (1 Char == 2 byte) if
			// we do not write the whole string
			if (((byte)strType & 1) != 0)
				numBytes = Math.Min(writer.ynz(), byteLength - num) / 2 * 2;
			else
				numBytes = Math.Min(writer.ynz(), byteLength - num);

			writer.ynz(data, num, numBytes);
			num += numBytes;

			if (num < byteLength)
				writer.yod();

			strType = (((byte)strType & 1) == 0) ?
				SstStringEntry.StringType.NonUnicode : SstStringEntry.StringType.Unicode;
		}
		while (num < byteLength);
	}

	private void AddData(RecordWriter writer, byte[] data, int length)
	{
		if (length <= 0)
			return;

		int index = 0;
		int numBytes;

		do
		{
			numBytes = Math.Min(writer.ynz(), length - index) / 4 * 4;
			writer.ynz(data, index, numBytes);
			writer.yob();
			index += numBytes;

			if (index < length)
				writer.yod();
		}
		while (index < length);
	}

	private void EnsureDataCapacity()
	{
		int size = 0;

		for (int i = 0; i < nhb; i++)
		{
			object entry = nhc[i];
			SstStringEntry record = entry as SstStringEntry;
			string value;

			if (record != null)
			{
				value = record.ijw();

				if (record.ikb() > 0)
					size += record.ikb() * 4 + 2;
			}
			else
			{
				value = (string)entry;
			}

			size += value.Length * 2 + 3;
		}

		size += size / 1000;
		ezo.EnsureCapacity(8 + size);
	}

	public static void EnsureBufferLength(ref byte[] arrData, int newLength)
	{
		int length = (arrData == null) ? 0 : arrData.Length;

		if (length < newLength)
			arrData = new byte[newLength];
	}

	/// <summary>
	/// Gets the size of this record in bytes.
	/// </summary>
	/// <param name="version">XLS Version</param>
	/// <returns>Size of this record in bytes</returns>
	public override int GetRecordSize(ExcelVersion version)
	{
		if (NeedInfill)
		{
			__n5feceb66ffc86f38d952786c(version);
			NeedInfill = false;
		}

		return m_iLength;
	}
}
