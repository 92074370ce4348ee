/*
 * Holds a record's 16-bit page item indexes, unpacked from the raw record bytes by ReadData and
 * packed back into them by WriteData.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;


[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PageItemIndexes)]
[CLSCompliant(false)]
internal class PageItemIndexes : BiffRecord
{
	private UInt16[] m_aunPageIndexes;

	public PageItemIndexes()
	{
	}

	public PageItemIndexes(System.IO.Stream stream, out int recordType) : base(stream, out recordType)
	{
	}

	public PageItemIndexes(int type)
		: base(type)
	{
	}

	public UInt16[] PageIndxexes
	{
		get{ return m_aunPageIndexes;}
		set
		{
			if (value == null)
				throw new ArgumentNullException(BordersCollectionArrayWrapper.b("3c6c74503820451b427f498c", 13));
			m_aunPageIndexes = value; 
		}
	}

	public override void ReadData()
	{
		// Each index takes two bytes, so a 6-byte record gives 3 indexes.
		int nCount = m_iLength / 2;
		m_aunPageIndexes = new UInt16[nCount];
		System.Buffer.BlockCopy(m_arrValue, 0, m_aunPageIndexes, 0, m_iLength);
	}

	public override void WriteData(MellaRio.ExcelVersion version)
	{
		int nLength = m_aunPageIndexes.Length * 2;
		m_arrValue = new byte[nLength];
		// BlockCopy copies bytes as laid out in memory, so indexes keep the machine's byte order.
		System.Buffer.BlockCopy(m_aunPageIndexes, 0, m_arrValue, 0, nLength);
	}
}
