/// <summary>
/// Models a record with no payload. Every size query returns 0, parsing reads nothing, and loading
/// only resets the stored length to zero. Through IBiffRecord the data accessor returns null and
/// assigned values are ignored.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotEmpty)]
internal class PivotEmptyRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, IBiffRecord, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
	private const int DefaultRecordSize = 0;

	public PivotEmptyRecord()
	{
	}

	public PivotEmptyRecord(System.IO.Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public PivotEmptyRecord(int size)
		: base(size)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordSize()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetMinimumSize()
	{
		return 0;
	}

	public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
	{
	}

	public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		// Forcing zero whatever the offset keeps the stored length equal to GetStoreSize.
		m_iLength = 0;
	}

	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	object IBiffRecord.GetData()
	{
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	void IBiffRecord.SetData(object value)
	{
	}
}
