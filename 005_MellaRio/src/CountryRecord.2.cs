/*
 * Reads and writes a fixed four-byte record holding two 16-bit country codes, both defaulting to
 * 1. ParseStructure reads the codes at the given offset and offset plus 2, and InfillInternalData
 * writes them back at the same positions. The size properties and GetStoreSize all report the same
 * four bytes.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;
using System;
using System.IO;

/// <summary>
/// Country
/// </summary>
[CLSCompliant(false), 
RecordType(TBIFFRecord.Country)]
internal partial class CountryRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants

	/// <summary>
	/// Two 2-byte fields make four bytes, so the minimum and maximum sizes are equal.
	/// </summary>
	private const int RecordSize = 0x0004;

	#endregion

	#region Variables

	[Field(0, 2)]
	private ushort m_countryCode = 1;
	[Field(2, 2)]
	private ushort m_countryCodeSys = 1;

	#endregion

	#region Properties
	public ushort CountryCode
	{
		get
		{
			return m_countryCode;
		}

		set
		{
			m_countryCode = value;
		}
	}

	public ushort CountryCodeSys
	{
		get
		{
			return m_countryCodeSys;
		}

		set
		{
			m_countryCodeSys = value;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return RecordSize;
		}
	}

	public override int MaximumRecordSize
	{
		get
		{
			return RecordSize;
		}
	}

	#endregion

	#region Constructors and Destructors
	public CountryRecord()
	{
	}
	public CountryRecord(Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}
	public CountryRecord(int A_0)
		: base(A_0)
	{
	}
	#endregion

	#region Methods
	public override void ParseStructure(DataProvider A_0, int
        A_1, int A_2, ExcelVersion A_3)
	{
		m_countryCode = A_0.ReadUInt16(A_1);
		m_countryCodeSys = A_0.ReadUInt16(A_1 + 2);
	}

	public override void InfillInternalData(DataProvider A_0, int
        A_1, ExcelVersion A_2)
	{
		A_0.WriteUInt16(A_1, m_countryCode);
		A_0.WriteUInt16(A_1 + 2, m_countryCodeSys);
		// Sets the inherited length to the four bytes just written.
		m_iLength = RecordSize;
	}

	public override int GetStoreSize(ExcelVersion A_0)
	{
		return RecordSize;
	}

	#endregion
}
