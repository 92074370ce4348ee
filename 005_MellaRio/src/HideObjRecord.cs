/*
 * Holds the two-byte body of the record marked HideObj as one unsigned 16-bit word. ParseStructure
 * reads that word at the given offset, and InfillInternalData writes it back and sets m_iLength.
 * Every size query returns the constant 2, whatever the Excel version.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// HideObj 8Dh (141) (since 5.0) 
/// HideObj record Hides objects and removes the user’s ability to select objects
/// </summary>
[BiffRecord(TBIFFRecord.HideObj)]
internal partial class HideObjRecord : BiffRecordRaw, IRecordStorage
{
	#region Consts
	/// <summary>
	/// Body length in bytes, shared by all three size members and by InfillInternalData.
	/// </summary>
	private const int recordDataSize = 2;
	#endregion

	#region Fields
	[BiffField(0, 2)]
	private ushort m_wHideObj;
	#endregion

	#region Properties
	public ushort HideObjFlags
	{
		get
		{
			return m_wHideObj;
		}
		set
		{
			m_wHideObj = value;
		}
	}
	#endregion

	#region Method methods
	public override int GetStoreSize(ExcelVersion version)
	{
		return recordDataSize;
	}

	public override int GetMinDataSize
	{
		get
		{
			return recordDataSize;
		}
	}

	public override int GetDataSize
	{
		get
		{
			return recordDataSize;
		}
	}
	#endregion

	#region Constructors
	public HideObjRecord() { }

	public HideObjRecord(System.IO.Stream storage, out int iRecordSize)
		: base(storage, out iRecordSize)
	{ }

	public HideObjRecord(int recordSize)
		: base(recordSize) { }

	public override void ParseStructure(DataProvider provider, int offset, int recordSize, ExcelVersion version)
	{
		m_wHideObj = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_wHideObj);
		// Keeps the base record's length in step with the two bytes just written.
		m_iLength = recordDataSize;
	}

	/// <summary>
	/// The explicit interface member forwards to the override, so both ways of asking give the same
	/// size.
	/// </summary>
	int IRecordStorage.GetStoreSize(ExcelVersion version)
	{
		return GetStoreSize(version);
	}
	#endregion
}
