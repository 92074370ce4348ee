/*
 * Keeps a pivot table's page item indexes as 16-bit values and converts between that array and the
 * record's raw bytes. SyncLength unpacks RecordBytes into the array and WriteItemIndexes packs the
 * array back, so the array holds data only after SyncLength or SetItemIndexes has run.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;

/// <summary>
/// Holds the page item indexes of a pivot table.
/// </summary>
[RecordType(TBIFFRecord.PageItemIndexes)]
[CLSCompliant(false)]
internal class PageItemIndexesRecord : RawDataRecord
{
	#region Constructors

	public PageItemIndexesRecord()
		:base()
	{
	}

	public PageItemIndexesRecord(Stream iStream, out int iRead)
		:base(iStream,out iRead)
	{
	}

	public PageItemIndexesRecord(int recordCode)
		:base(recordCode)
	{
	}

	#endregion 	//Constructors

	#region Properties
	public ushort[] GetItemIndexes()
	{
		return m_arrPageIndexes;
	}

	public void SetItemIndexes(ushort[] value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		m_arrPageIndexes = value;
	}
	#endregion 	//Properties

	#region Fields

	#region Private Fields
	private ushort[] m_arrPageIndexes;
	#endregion 	//Private Fields

	#endregion 	//Fields

	#region Methods

	public override void SyncLength()
	{
		// Each index takes two bytes, so a record length of 6 yields three indexes.
		int arrayLength = m_iLength / 2;
		m_arrPageIndexes = new ushort[arrayLength];
		Buffer.BlockCopy(RecordBytes, 0, m_arrPageIndexes, 0, m_iLength);
	}

	public override void WriteItemIndexes(ExcelVersion version)
	{
		// The byte count is twice the index count; BlockCopy copies memory as laid out on the
		// machine, so the byte order is the platform's.
		int length = m_arrPageIndexes.Length * 2;
		RecordBytes = new byte[length];
		Buffer.BlockCopy(m_arrPageIndexes, 0, RecordBytes, 0, length);
	}

	#endregion
}
