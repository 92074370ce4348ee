/*
 * Reads and writes a record holding a sheet count, a 16-bit marker and, in its external form, a
 * document string followed by sheet-name strings. ReadContent classifies the body: 4 bytes with
 * marker 1025 is internal, 4 bytes with marker 14849 is add-in, and anything else is parsed as
 * strings. WriteContent sizes the buffer with PrepareData, picks the marker by the same
 * classification and emits the fields through RecordWriter3. For records that are not internal,
 * the sheet count always follows sheetNames.Count.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.Collections.Generic;

[RecordType(TBIFFRecord.SupBook)]
[CLSCompliant(false)]
internal class SupBookRecord : EncryptableRecord
{
	private bool isInternal;

	private bool isAddIn;

	private ushort marker;

	private ushort sheetCount;

	private string documentUrl;

	private string name;

	private List<string> sheetNames;

	public bool GetIsInternal()
	{
		return isInternal;
	}

	public void SetIsInternal(bool A_0)
	{
		isInternal = A_0;
	}

	/// <summary>
	/// Sheet count plus marker, two bytes each.
	/// </summary>
	public override int GetFixedRecordSize()
	{
		return 4;
	}

	public override int GetMaximumRecordSize()
	{
		if (isInternal)
		{
			return 4;
		}
		return base.MaximumRecordSize;
	}

	public string GetDocumentUrl()
	{
		return documentUrl;
	}

	/// <summary>
	/// The marker takes the URL's length, or 0 for null.
	/// </summary>
	public void SetDocumentUrl(string A_0)
	{
		documentUrl = A_0;
		marker = (ushort)((documentUrl != null) ? ((uint)A_0.Length) : 0u);
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string A_0)
	{
		name = A_0;
	}

	public List<string> GetSheetNames()
	{
		return sheetNames;
	}

	public void SetSheetNames(List<string> A_0)
	{
		sheetNames = A_0;
	}

	/// <summary>
	/// When not internal, the stored count is replaced by sheetNames.Count (0 when null), so a
	/// value given to SetSheetCount only survives on internal records.
	/// </summary>
	public ushort GetSheetCount()
	{
		if (!GetIsInternal())
		{
			sheetCount = ((sheetNames != null) ? ((ushort)sheetNames.Count) : ((ushort)0));
		}
		return sheetCount;
	}

	public void SetSheetCount(ushort A_0)
	{
		sheetCount = A_0;
		if (!GetIsInternal())
		{
			sheetCount = ((sheetNames != null) ? ((ushort)sheetNames.Count) : ((ushort)0));
		}
	}

	public bool GetIsAddIn()
	{
		return isAddIn;
	}

	public void SetIsAddIn(bool A_0)
	{
		isAddIn = A_0;
	}

	public SupBookRecord()
	{
	}

	public override void ReadContent()
	{
		sheetCount = reader.ReadUInt16(0);
		marker = reader.ReadUInt16(2);
		// Both tests are needed: marker 1025 in a longer body is treated as an ordinary string.
		isInternal = (m_iLength == 4) && (marker == 1025);
		if (isInternal)
		{
			return;
		}
		bool flag = (m_iLength == 4) && (marker == 14849);
		isAddIn = flag;
		if (flag)
		{
			return;
		}
		int num3 = 2;
		int numberOfReadBytes;
		// Reading starts at offset 2, the marker's own position, and the same text goes into both
		// documentUrl and name.
		documentUrl = name = reader.ReadString16Bit(num3, out numberOfReadBytes);
		num3 += numberOfReadBytes;
		sheetNames = new List<string>(sheetCount);
		for (int index = 0; index < sheetCount; index++)
		{
			string val = reader.ReadString16BitUpdateOffset(ref num3);
			sheetNames.Add(val);
			// An overrun is caught right after the name that caused it; the check after the loop
			// rejects trailing bytes.
			if (num3 > m_iLength)
			{
				throw new CorruptRecordException();
			}
		}
		if (num3 != m_iLength)
		{
			throw new CorruptRecordException();
		}
	}

	public override void WriteContent(ExcelVersion A_0)
	{
		PrepareData();
		pendingData.Clear();
		if (isInternal)
		{
			marker = 1025;
		}
		else if (isAddIn)
		{
			marker = 14849;
		}
		else if (name != null)
		{
			marker = (ushort)name.Length;
		}
		m_iLength = 0;
		RecordWriter3 writer = new RecordWriter3(this, 4);
		writer.aunz(GetSheetCount());
		writer.aunz(marker);
		if (!isInternal && !isAddIn)
		{
			byte[] array = null;
			int num2 = marker * 2 + 3;
			SstRecord.ResizeBuffer(ref array, num2);
			int num3 = 0;
			string val = (name != null) ? name : documentUrl;
			BiffRecordRaw.SetString16BitUpdateOffset(array, ref num3, val);
			// The first two buffer bytes are skipped and the marker just written stands in their
			// place: a 5-character name gives num2 = 13 and 11 bytes written.
			writer.aunz(array, 2, num2 - 2);
			if (sheetNames != null)
			{
				int num5 = sheetNames.Count;
				for (int num4 = 0; num4 < num5; num4++)
				{
					string val2 = sheetNames[num4];
					int length = val2.Length;
					num2 = length * 2 + 3;
					SstRecord.ResizeBuffer(ref array, num2);
					num3 = 0;
					BiffRecordRaw.SetString16BitUpdateOffset(array, ref num3, val2);
					if (writer.aunx() < num2)
					{
						writer.auog();
					}
					writer.aunz(array, 0, num2);
				}
			}
		}
		// Length and trailer are read from the writer before it is disposed.
		m_iLength = writer.auny();
		trailer = writer.auof();
		writer.Dispose();
		writer = null;
	}

	/// <summary>
	/// Predicts the written size so the buffer can be grown before writing.
	/// </summary>
	private void PrepareData()
	{
		int size = 4;
		if (!isInternal && !isAddIn)
		{
			size += 3 + marker * 2;
			int blockSize = size;
			if (sheetNames != null)
			{
				int count = sheetNames.Count;
				for (int i = 0; i < count; i++)
				{
					string val = sheetNames[i];
					int stringSize = val.Length * 2 + 3;
					// Each name costs Length*2+3 bytes, so a 10-character name costs 23; a name
					// that would overflow the current block adds 4 bytes and starts a new block.
					if (blockSize + stringSize > DEF_RECORD_MAX_SIZE)
					{
						size += 4;
						blockSize = 0;
					}
					size += stringSize;
					blockSize += stringSize;
				}
			}
		}
		reader.EnsureCapacity(size);
	}

	/// <summary>
	/// The infill step runs once while NeedInfill is set; later calls only return m_iLength.
	/// </summary>
	public override int GetSize(ExcelVersion A_0)
	{
		if (NeedInfill)
		{
			__n5feceb66ffc86f38d952786c(A_0);
			NeedInfill = false;
		}
		return m_iLength;
	}
}
