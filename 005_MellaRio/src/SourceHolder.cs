/// <summary>
/// Wraps a CellStyle2 built from the workbook; Source returns its apdg result, and IsBusy is a
/// plain flag.
/// </summary>
internal class SourceHolder
{
	internal CellStyle2 Adapter;

	internal bool IsBusy;

	internal SourceHolder(Workbook2 workbook)
	{
		this.Adapter = new CellStyle2(workbook);
	}

	internal FontInfo4 Source()
	{
		return this.Adapter.apdg();
	}
}
