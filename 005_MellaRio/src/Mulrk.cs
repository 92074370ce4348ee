using System;

using System.Collections.Generic;


using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// BIFF record MulRK.
/// </summary>
[RecordType(TBIFFRecord.MulRK)]
[CLSCompliant(false)]
internal partial class MulRkRecord : RecordBase, IRecordHolder
{

	#region Inner class

	/// <summary>
	/// Represents XF-RK pair
	/// </summary>
	[CLSCompliant(false)]
	internal class RkCell
	{

		#region Fields
		private ushort m_uXF = 0;
		private int m_iRK = 0;

		#endregion

		#region Private methods

		private RkCell()
		{
		}
		#endregion

		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="xfIndex">XF Index of the RK</param>
		/// <param name="rk">RK value</param>
		public RkCell(ushort xfIndex, int rk)
		{
			m_uXF = xfIndex;
			m_iRK = rk;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets Index to XF record.
		/// </summary>
		public ushort XfIndex
		{
			get
			{
				return m_uXF;
			}
			set
			{
				m_uXF = value;
			}
		}

		/// <summary>
		/// Gets or sets raw RK value.
		/// </summary>
		public int RkValue
		{
			get
			{
				return m_iRK;
			}
			set
			{
				m_iRK = value;
			}
		}

		/// <summary>
		/// Gets double from RK.
		/// </summary>
		public double Value
		{
			get
			{
				bool bDividedBy100 = (m_iRK & 0x1) == 0x1;
				bool bIsInt = (m_iRK & 0x2) == 0x2;

				long lValue = m_iRK >> 2;

				if (!bIsInt)
				{
					double dValue = RkConverter.Int64BitsToDouble(lValue << 34);

					return bDividedBy100 ? dValue / 100 : dValue;
				}

				double fValue = lValue;

				return bDividedBy100 ? fValue / 100 : fValue;
			}
		}

		#endregion
	}

	#endregion

	#region Const

	/// <summary>
	/// Size of one XF-RK pair.
	/// </summary>
	public const int RkEntrySize = 6;

	/// <summary>
	/// Size of the record header.
	/// </summary>
	public const int RecordHeaderSize = 6;

	#endregion

	#region Fields
	
	private List<RkCell> m_arrXFRKPairs;
	private int m_iColumnLast = 0;

	#endregion

	#region Properties

	/// <summary>
	/// First column in the record
	/// </summary>
	public int FirstColumn
	{
		get
		{
			return m_iColumnFirst;
		}
		set
		{
			m_iColumnFirst = value;
		}
	}

	/// <summary>
	/// Gets XF-RK pairs;
	/// </summary>
	public List<RkCell> ArrXFRKPairs
	{
		get
		{
			return m_arrXFRKPairs; 
		}
		set
		{
			m_arrXFRKPairs = value; 
		}
	}

	/// <summary>
	/// Last column in the record
	/// </summary>
	public int LastColumn
	{
		get
		{
			return m_iColumnLast; 
		}
		set
		{
			m_iColumnLast = value; 
		}
	}

	/// <summary>
	/// Size of one entry.
	/// </summary>
	public override int EntrySize
	{
		get 
		{
			return RkEntrySize;
		}
	}

	/// <summary>
	/// Size of the header.
	/// </summary>
	public int HeaderSize
	{
		get
		{
			return RecordHeaderSize;
		}
	}

	/// <summary>
	/// Type code of the record.
	/// </summary>
	public TBIFFRecord TypeCode
	{
		get
		{
			return TBIFFRecord.RK;
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Reads the record data.
	/// </summary>
	[CLSCompliant(false)]
	protected override void ParseValue(DataProvider provider, int iOffset, ExcelVersion version)
	{
		iOffset -= 2;

		int iLength = Length - 6;

		if (version != ExcelVersion.Version97to2003)
			iLength -= 6;

		iLength /= 6;

		if (Length % 6 != 0 || iLength < 0)
			throw new InvalidRecordException();

		m_arrXFRKPairs = new List<RkCell>(iLength); 

		int iIndex = iOffset;
		int iCurrent = 0;

		while (iCurrent < iLength)
		{
			RkCell pair = new RkCell(provider.ReadUInt16(iIndex),
				provider.ReadInt32(iIndex + 2));
			m_arrXFRKPairs.Add(pair);
			++iCurrent;
			iIndex += 6;
		}

		if (version == ExcelVersion.Version97to2003)
			m_iColumnLast = provider.ReadUInt16(iIndex);
		else
			m_iColumnLast = provider.ReadInt32(iIndex);

		if ((long)m_iColumnLast - (long)m_iColumnFirst + 1 != iLength)
			throw new InvalidRecordException();
	}

	/// <summary>
	/// Writes the record data.
	/// </summary>
	[CLSCompliant(false)]
	protected override void WriteData(DataProvider provider, int iOffset,
		ExcelVersion version)
	{
		m_iLength = GetStoreSize(version);

		iOffset -= 2;
		foreach (RkCell pair in m_arrXFRKPairs)
		{
			provider.WriteUInt16(iOffset, pair.XfIndex);
			provider.WriteInt32(iOffset + 2, pair.RkValue);
			iOffset += 6;
		}

		if (version == ExcelVersion.Version97to2003)
			provider.WriteUInt16(iOffset, (ushort)m_iColumnLast);
		else
			provider.WriteInt32(iOffset, m_iColumnLast);
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Gets size of the stored record.
	/// </summary>
	[CLSCompliant(false)]
	public override int GetStoreSize(ExcelVersion version)
	{
		int iResult = m_arrXFRKPairs.Count * 6;

		iResult += 6;

		if (version != ExcelVersion.Version97to2003)
			iResult += 6;

		return iResult;
	}

	/// <summary>
	/// Gets size of data excluding Cell record header.
	/// </summary>
	[CLSCompliant(false)]
	public int GetLegacySize(ExcelVersion version)
	{
		int iResult = 14;
		
		if (version != ExcelVersion.Version97to2003)
			iResult += 4;
		
		return iResult;
	}

	[CLSCompliant(false)]
	public void MergeWith(CellRecord7 another)
	{

		if (another.TypeCode != TypeCode)
		{
			this.MergeWithNumber(another);
			return;
		}
		MergeWith((MulRkRecord)another);
	}

	/// <summary>
	/// Creates XF-RK pair from the given record.
	/// </summary>
	/// <param name="loObj"></param>
	private RkCell CreatePair(RecordReader5 loObj)
	{
		if (loObj == null)
		{
			throw new ArgumentNullException("loObj");
		}
		return new RkCell(loObj.XFIndex, loObj.RK);

	}

	public CellRecord7[] Split(int column)
	{
		if (column < m_iColumnFirst || column > m_iColumnLast)
			return new CellRecord7[]{ this};
		CellRecord7[] array = new CellRecord7[2];
		CellRecord7 recordBefore = GetRecord(m_iColumnFirst, column - 1);
		CellRecord7 recordAfter = GetRecord(column + 1, m_iColumnLast);
		array[0] = recordBefore;
		array[1] = recordAfter;
		return array;
	}

	/// <summary>
	/// Gets cell record for the given column range.
	/// </summary>
	/// <param name="first"></param>
	/// <param name="last"></param>
	/// <returns></returns>
	private CellRecord7 GetRecord(int first, int last)
	{
		MulRkRecord mulRKRecord = null;
		if (first > last)
		{
			return null;
		}
		if (first == last)
		{
			return GetCell(first);
		}
		mulRKRecord = (MulRkRecord)RecordFactory2.CreateRecord(TBIFFRecord.MulRK);
		mulRKRecord.m_iColumnFirst = first;
		mulRKRecord.m_iColumnLast = last;
		mulRKRecord.m_IXFIndex = m_IXFIndex;
		int num = last - first + 1;
		List<RkCell> list = new List<RkCell>(num);
		mulRKRecord.m_arrXFRKPairs = list;
		int num2 = 0;
		int num3 = first - m_iColumnFirst;
		while (num2 < num)
		{
			list.Add(m_arrXFRKPairs[num3]);
			num2++;
			num3++;
		}
		return mulRKRecord;
	}

	public BiffRecordRaw[] Records(bool bDispose)
	{
		BiffRecordRaw[] arrResult = new BiffRecordRaw[m_iColumnLast - m_iColumnFirst + 1];
		int iColumn = m_iColumnFirst;
		int i = 0;
		while (iColumn <= m_iColumnLast)
		{
			CellRecord7 numberRecord = GetCell(iColumn);
			arrResult[i] = (BiffRecordRaw)numberRecord;
			++iColumn;
			++i;
		}
		return arrResult;
	}

	#endregion
}
