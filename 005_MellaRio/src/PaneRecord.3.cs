/*
 * Holds a worksheet pane record: the XSplit, YSplit, TopRow, LeftColumn and ActivePane values,
 * each an unsigned 16-bit number, stored back to back in a fixed 10-byte payload. ParseStructure
 * reads them from a data provider and InfillInternalData writes them back in the same order. Both
 * methods must therefore keep the offsets given by the FieldLayout attributes.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

#pragma warning disable 1591

[RecordType(TBIFFRecord.Pane)]
[CLSCompliant(false)]
internal class PaneRecord : BiffRecordRaw, IRecordStorage
{
	#region Const
	/// <summary>
	/// Payload size in bytes; the two length properties and GetDataSize return the same literal 10.
	/// </summary>
	private const int RecordSize = 10;
	#endregion

	#region Fields
	[FieldLayout(0, 2)]
	private int m_iXSplit;
	[FieldLayout(2, 2)]
	private int m_iYSplit;
	[FieldLayout(4, 2)]
	private int m_iTopRow;
	[FieldLayout(6, 2)]
	private int m_iLeftColumn;
	[FieldLayout(8, 2)]
	private ushort activePane;
	#endregion

	#region Properties

	public int XSplit
	{
		get
		{
			return m_iXSplit;
		}
		set
		{
			m_iXSplit = value;
		}
	}

	public int YSplit
	{
		get
		{
			return m_iYSplit;
		}
		set
		{
			m_iYSplit = value;
		}
	}

	public int TopRow
	{
		get
		{
			return m_iTopRow;
		}
		set
		{
			m_iTopRow = value;
		}
	}

	public int LeftColumn
	{
		get
		{
			return m_iLeftColumn;
		}
		set
		{
			m_iLeftColumn = value;
		}
	}

	public ushort ActivePane
	{
		get
		{
			return activePane;
		}
		set
		{
			activePane = value;
		}
	}

	public override int GetRecordLength
	{
		get
		{
			return 10;
		}
	}

	public override int GetStorageLength
	{
		get
		{
			return 10;
		}
	}
	#endregion

	#region Ctor
	public PaneRecord()
        : base()
	{
	}

	public PaneRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
	{
	}

    public PaneRecord(int id)
        : base(id)
	{
    }
	#endregion

	#region Overrides
	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		m_iXSplit = provider.ReadUInt16(iOffset);
		m_iYSplit = provider.ReadUInt16(iOffset + 2);
		m_iTopRow = provider.ReadUInt16(iOffset + 4);
		m_iLeftColumn = provider.ReadUInt16(iOffset + 6);
		activePane = provider.ReadUInt16(iOffset + 8);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset,
        ExcelVersion version)
	{
		// The int fields are cast to ushort, so values outside 0..65535 keep only their low 16
		// bits; for example, 65536 is written as 0.
		provider.WriteUInt16(iOffset, (ushort)m_iXSplit);
		provider.WriteUInt16(iOffset + 2, (ushort)m_iYSplit);
		provider.WriteUInt16(iOffset + 4, (ushort)m_iTopRow);
		provider.WriteUInt16(iOffset + 6, (ushort)m_iLeftColumn);
		provider.WriteUInt16(iOffset + 8, activePane);
		m_iLength = 10;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		return 10;
	}
	#endregion
}
