/*
 * Reads and writes a supporting-workbook record of one of three kinds: a 4-byte self-reference, a
 * 4-byte add-in reference, or a string followed by a list of sheet names. ReadFields picks the
 * kind from the record length and the second 16-bit field, then parses the strings. WriteFields
 * sets that field again and writes through a RecordWriter, which may move sheet names into
 * continue records. It then keeps the resulting length and data provider. EnsureDataCapacity sizes
 * the buffer first, and GetRecordLength runs WriteFields lazily.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.SupBook)]
[CLSCompliant(false)]
internal partial class SupBookRecord : BiffRecordBase2
{
	public bool IsSelfReference
	{
		get
		{
			return m_bIsSelfReference;
		}
		set
		{
			m_bIsSelfReference = value;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return 4;
		}
	}

	public override int MaximumRecordSize
	{
		get
		{
			// A self-reference holds only its two 16-bit fields.
			if (m_bIsSelfReference)
			{
				return 4;
			}
			return base.MaximumRecordSize;
		}
	}

	public string Url
	{
		get
		{
			return m_szURL;
		}
		set
		{
			m_szURL = value;
			// WriteFields later replaces this length with Name's length whenever Name is not null.
			m_usURLLength = ((m_szURL != null) ? ((ushort)value.Length) : ((ushort)0));
		}
	}

	public string Name
	{
		get
		{
			return m_szName;
		}
		set
		{
			m_szName = value;
		}
	}

	public List<string> SheetNames
	{
		get
		{
			return m_arrDisplayNames;
		}
		set
		{
			m_arrDisplayNames = value;
		}
	}

	public ushort SheetCount
	{
		get
		{
			// If this is not a self-reference, the count always comes from the sheet-name list, so
			// a stored or assigned value is thrown away. For example, three names give 3, and a
			// null list gives 0.
			if (!IsSelfReference)
			{
				m_usSheetCount = ((m_arrDisplayNames != null) ? ((ushort)m_arrDisplayNames.Count) : ((ushort)0));
			}
			return m_usSheetCount;
		}
		set
		{
			m_usSheetCount = value;
			if (!IsSelfReference)
			{
				m_usSheetCount = ((m_arrDisplayNames != null) ? ((ushort)m_arrDisplayNames.Count) : ((ushort)0));
			}
		}
	}

	public bool IsAddInReference
	{
		get
		{
			return m_bIsAddInReference;
		}
		set
		{
			m_bIsAddInReference = value;
		}
	}

	public SupBookRecord()
	{
	}

	public override void ReadFields()
	{
		m_usSheetCount = Provider.ReadUInt16(0);
		m_usURLLength = Provider.ReadUInt16(2);
		// Two marker values in the second field, together with a length of 4, mark the two short
		// kinds. Any other value leads to string parsing.
		m_bIsSelfReference = m_iLength == 4 && m_usURLLength == 1025;
		if (m_bIsSelfReference)
		{
			return;
		}
		m_bIsAddInReference = m_iLength == 4 && m_usURLLength == 14849;
		if (m_bIsAddInReference)
		{
			return;
		}
		// Reading starts at offset 2, where the field read above sits. The returned length is the
		// number of bytes used, so the sheet names follow right after it.
		int offset = 2;
		int length;
		string text = Provider.ReadString16Bit(offset, out length);
		m_szURL = text;
		m_szName = text;
		offset += length;
		m_arrDisplayNames = new List<string>(m_usSheetCount);
		for (int i = 0; i < m_usSheetCount; i++)
		{
			string item = Provider.ReadString16BitUpdateOffset(ref offset);
			m_arrDisplayNames.Add(item);
			// Checked after each name, so an overrun fails at the name that caused it.
			if (offset > m_iLength)
			{
				throw new InvalidRecordException();
			}
		}
		// Bytes left over after the last name also make the record invalid.
		if (offset != m_iLength)
		{
			throw new InvalidRecordException();
		}
	}

	public override void WriteFields(ExcelVersion version)
	{
		EnsureDataCapacity();
		m_continuePositions.Clear();
		if (m_bIsSelfReference)
		{
			m_usURLLength = 1025;
		}
		else if (m_bIsAddInReference)
		{
			m_usURLLength = 14849;
		}
		else if (m_szName != null)
		{
			m_usURLLength = (ushort)m_szName.Length;
		}
		m_iLength = 0;
		RecordWriter writer = new RecordWriter(this, 4);
		writer.Write(SheetCount);
		writer.Write(m_usURLLength);
		if (!m_bIsSelfReference && !m_bIsAddInReference)
		{
			byte[] array = null;
			// Bytes needed: 2 for the count, 1 option byte and 2 per character. A 10-character
			// string needs 23.
			int num2 = m_usURLLength * 2 + 3;
			SharedStringTableRecord.ResizeBuffer(ref array, num2);
			int num = 0;
			// Name takes priority over Url. ReadFields sets both to the same string.
			string text = (m_szName != null) ? m_szName : m_szURL;
			BiffRecordRaw.SetString16BitUpdateOffset(array, ref num, text);
			// Writing starts at index 2 of the buffer, because the count was already written as
			// m_usURLLength.
			writer.Write(array, 2, num2 - 2);
			if (m_arrDisplayNames != null)
			{
				int count = m_arrDisplayNames.Count;
				for (int i = 0; i < count; i++)
				{
					string text2 = m_arrDisplayNames[i];
					num2 = text2.Length * 2 + 3;
					SharedStringTableRecord.ResizeBuffer(ref array, num2);
					num = 0;
					BiffRecordRaw.SetString16BitUpdateOffset(array, ref num, text2);
					// A name that does not fit moves whole into a new continue record and is never
					// split.
					if (writer.GetFreeSpace() < num2)
					{
						writer.StartContinueRecord();
					}
					writer.Write(array, 0, num2);
				}
			}
		}
		m_iLength = writer.GetLength();
		m_dataProvider = writer.GetDataProvider();
		writer.Dispose();
		writer = null;
	}

	private void EnsureDataCapacity()
	{
		int num2 = 4;
		if (!m_bIsSelfReference && !m_bIsAddInReference)
		{
			num2 += 3 + m_usURLLength * 2;
			int num = num2;
			if (m_arrDisplayNames != null)
			{
				int count = m_arrDisplayNames.Count;
				for (int i = 0; i < count; i++)
				{
					string text = m_arrDisplayNames[i];
					int num4 = text.Length * 2 + 3;
					// Follows the continue logic of WriteFields. When a name would push the
					// current chunk past DEF_RECORD_MAX_SIZE, 4 bytes are added for a continue
					// header and the chunk count starts again at zero.
					if (num + num4 > DEF_RECORD_MAX_SIZE)
					{
						num2 += 4;
						num = 0;
					}
					num2 += num4;
					num += num4;
				}
			}
		}
		Provider.EnsureCapacity(num2);
	}

	public override int GetRecordLength(ExcelVersion version)
	{
		// The data is rebuilt only when flagged. Later calls return the cached m_iLength.
		if (NeedInfill)
		{
			WriteFields(version);
			NeedInfill = false;
		}
		return m_iLength;
	}
}
