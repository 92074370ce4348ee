using System;
using System.IO;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Содержит информацию о листах 
/// </summary>
[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ExternSheet)]
internal class ExternSheetRecord : BiffRecord3, ICloneable
{
	#region Variable
	/// <summary> Number of elements. </summary>
	private ushort m_Count;
	/// <summary> Array of elements. </summary>
	private List<ExternSheetEntry> m_Sheets;
	#endregion
	#region PublicInterface
	/// <summary>
	/// Gets the count.
	/// </summary>
	public ushort GetEntryCount()
	{
		return m_Count;
	}

	/// <summary>
	/// Sets the count.
	/// </summary>
	public void SetEntryCount(ushort value)
	{
		m_Count = value;
	}

	/// <summary>
	/// Gets the sheets.
	/// </summary>
	public ExternSheetEntry[] GetEntries()
	{
		if (m_Sheets == null)
			return null;
		return m_Sheets.ToArray();
	}

	/// <summary>
	/// Sets the sheets.
	/// </summary>
	public void SetEntries(ExternSheetEntry[] value)
	{
		m_Sheets = new List<ExternSheetEntry>();
		m_Sheets.AddRange(value);
		m_Count = (ushort)m_Sheets.Count;
	}

	public List<ExternSheetEntry> GetEntryList()
	{
		return m_Sheets;
	}
	#endregion

	#region Class implementation

	/// <summary> Defines the minimum size of this record. </summary>
	public override int GetDataSize()
	{
		return 2;
	}

	/// <summary>
	/// Default constructor
	/// </summary>
	public ExternSheetRecord()
		: base()
	{
	}

	/// <summary>
	/// General constructor
	/// </summary>
	public ExternSheetRecord(Stream iStream, out int BytesRead)
		: base(iStream, out BytesRead)
	{
	}

	/// <summary>
	/// General constructor
	/// </summary>
	public ExternSheetRecord(int TotalRecordSize)
		: base(TotalRecordSize)
	{
	}


	/// <summary>
	/// Finds the index of the entry, adding it when it is missing.
	/// </summary>
	/// <param name="externSheetIndex">Index of the extern sheet.</param>
	/// <param name="sheetIndexFirst">The sheet index first.</param>
	/// <param name="sheetIndexLast">The sheet index last.</param>
	/// <returns></returns>
	public int FindOrAddEntry(int externSheetIndex, int sheetIndexFirst, int sheetIndexLast)
	{
		ExternSheetEntry record;
		if (m_Sheets != null)
		{
			for (int i = 0, count = m_Sheets.Count; i < count; i++)
			{
				record = m_Sheets[i];
				if (record.GetSupBookIndex() != externSheetIndex)
					continue;
				if (record.GetFirstSheetIndex() != sheetIndexFirst)
					continue;
				if (record.GetLastSheetIndex() != sheetIndexLast)
					continue;
				return i;
			}
		}
		ExternSheetEntry entry = new ExternSheetEntry(externSheetIndex, sheetIndexFirst, sheetIndexLast);
		AddEntry(entry);
		return m_Count - 1;
	}

	/// <summary>
	/// Finds the index of the entry.
	/// </summary>
	/// <param name="externSheetIndex">Index of the extern sheet.</param>
	/// <returns></returns>
	public int FindEntryIndex(int externSheetIndex)
	{
		for (int i = 0, count = m_Sheets.Count; i < count; i++)
		{
			if (m_Sheets[i].GetSupBookIndex() != externSheetIndex)
				continue;
			return i;
		}
		return -1;
	}

	/// <summary>
	/// Adds the entry.
	/// </summary>
	/// <param name="entry">The entry.</param>
	public void AddEntry(ExternSheetEntry entry)
	{
		if (m_Sheets == null)
			m_Sheets = new List<ExternSheetEntry>();

		m_Sheets.Add(entry);
		m_Count++;
	}

	/// <summary>
	/// Adds the entries to the end.
	/// </summary>
	public void AddEntries(IList<ExternSheetEntry> entries)
	{
		m_Sheets.AddRange(entries);
		m_Count += (ushort)entries.Count;
	}

	/// <summary>
	/// Inserts the entries at the beginning.
	/// </summary>
	public void InsertEntries(IList<ExternSheetEntry> entries)
	{
		m_Sheets.InsertRange(0, entries);
		m_Count += (ushort)entries.Count;
	}

	/// <summary> Record entry contents from raw bytes into member variables. </summary>
	public override void ParseRecordData()
	{
		int iRecordIndex = 0, next = 2;

		m_Count = BitConverter.ToUInt16(m_iRecordBytesArray, 0);
		if (m_iLength != m_Count * 6 + 2) throw new CorruptRecordException();
		m_Sheets = new List<ExternSheetEntry>((int)m_Count);
		iRecordIndex = 0;
		next = 2;
		while (true)
		{
			if (iRecordIndex >= m_Count) break;
			ExternSheetEntry record = new ExternSheetEntry(
				GetUInt16(next),
				GetUInt16(next + 2),
				GetUInt16(next + 4));
			m_Sheets.Add(record);
			iRecordIndex++;
			next = next + 6;
		}
	}

	/// <summary> Record entry contents from member variables into raw bytes. </summary>
	public override void SerializeRecordData(ExcelVersion version)
	{
		int iRecordIndex = 0, next = 2;
		m_iLength = this.GetStoreSize(ExcelVersion.Version97to2003);
		m_iRecordBytesArray = new Byte[m_iLength];

		this.SetUInt16(0, m_Count);

		if (m_Sheets != null)
		{
			iRecordIndex = 0;
			next = 2;
			while (true)
			{
				if (iRecordIndex >= m_Sheets.Count) break;
				this.SetUInt16(next, m_Sheets[iRecordIndex].GetSupBookIndex());
				this.SetUInt16(next + 2, m_Sheets[iRecordIndex].GetFirstSheetIndex());
				this.SetUInt16(next + 4, m_Sheets[iRecordIndex].GetLastSheetIndex());
				iRecordIndex++;
				next = next + 6;
			}
		}
	}

	/// <summary>
	/// Gets the store size.
	/// </summary>
	/// <param name="version">The version.</param>
	/// <returns></returns>
	public override int CalculateRecordSize(ExcelVersion version)
	{
		int lenArrs;
		if (m_Sheets == null)
		{
			lenArrs = 0;
		}
		else
		{
			lenArrs = m_Sheets.Count * 6;
		}
		int total = 2 + lenArrs;
		return total;
	}
	#region nested Declarations

	/// <summary> Sub record. </summary>
	internal class ExternSheetEntry
	{
		private ushort m_supBookIndex;
		private ushort m_firstSheetIndex;
		private ushort m_lastSheetIndex;

		/// <summary> Index to SUPBOOK record. </summary>
		public ushort GetSupBookIndex()
		{
			return m_supBookIndex;
		}

		public void SetSupBookIndex(ushort value)
		{
			m_supBookIndex = value;
		}

		/// <summary> Index to first XCT. </summary>
		public ushort GetFirstSheetIndex()
		{
			return m_firstSheetIndex;
		}

		public void SetFirstSheetIndex(ushort value)
		{
			m_firstSheetIndex = value;
		}

		/// <summary> Index to last XCT. </summary>
		public ushort GetLastSheetIndex()
		{
			return m_lastSheetIndex;
		}

		public void SetLastSheetIndex(ushort value)
		{
			m_lastSheetIndex = value;
		}

		/// <summary>
		/// General Constructor
		/// </summary>
		/// <param name="externSheetIndex"></param>
		/// <param name="firstSheet"></param>
		/// <param name="lastSheet"></param>
		public ExternSheetEntry(int externSheetIndex, int firstSheet, int lastSheet)
		{
			SetFirstSheetIndex((ushort)firstSheet);
			SetLastSheetIndex((ushort)lastSheet);
			SetSupBookIndex((ushort)externSheetIndex);
		}
	}
	#endregion
	#endregion

	#region ICloneable Members

	/// <summary>
	///  Implementation of ICloneable.Clone()
	/// </summary>
	/// <returns>Record clone</returns>
	public override object Clone()
	{
		ExternSheetRecord record = (ExternSheetRecord)base.Clone();

		record.m_Sheets = ArrayCopier.CloneList<ExternSheetEntry>(m_Sheets);

		return record;
	}

	#endregion
}
