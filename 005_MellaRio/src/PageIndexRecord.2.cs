using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a record holding page item indexes.
/// </summary>
[RecordType(TBIFFRecord.PageItemIndexes)]
[CLSCompliant(false)]
internal class PageIndexRecord : BiffRecord2
{
	#region Fields

	private ushort[] m_pRecordStream;

	#endregion

	#region Constructors

	/// <summary>
	/// Creates a new instance of the PageIndexRecord class.
	/// </summary>
	public PageIndexRecord()
	{
	}

	/// <summary>
	/// Creates a new instance of the PageIndexRecord class.
	/// </summary>
	/// <param name="iInputStream">Input stream.</param>
	/// <param name="iOffset">Record offset.</param>
	public PageIndexRecord(Stream iInputStream, out int iOffset)
		: base(iInputStream, out iOffset)
	{
	}

	/// <summary>
	/// Creates a new instance of the PageIndexRecord class.
	/// </summary>
	/// <param name="iOffset">Initial offset for memory block.</param>
	public PageIndexRecord(int iOffset)
		: base(iOffset)
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Get or set page item indexes
	/// </summary>
	public ushort[] Indexes
	{
		get
		{
			return m_pRecordStream;
		}

		set
		{
			if (value == null)
				throw new ArgumentNullException("value");

			m_pRecordStream = value;
		}
	}
	#endregion

	#region Methods

	public override void LoadIndexes()
	{
		// Read header ushorts;
		int arrLength = m_iLength / 2;
		m_pRecordStream = new ushort[arrLength];
		Buffer.BlockCopy(drt, 0, m_pRecordStream, 0, m_iLength);
	}

	public override void SaveIndexes(ExcelVersion version)
	{
		int arrLength = m_pRecordStream.Length * 2;
		drt = new byte[arrLength];
		Buffer.BlockCopy(m_pRecordStream, 0, drt, 0, arrLength);
	}
	
	#endregion
}
