/// <summary>
/// Orders XlsRange objects by ascending Column. A null or non-range argument casts to null and
/// throws.
/// </summary>
internal class XlsRangeColumnComparer : System.Collections.IComparer
{
	public int Compare(object x, object y)
	{
		MellaRio.Core.Spreadsheet.XlsRange first = x as MellaRio.Core.Spreadsheet.XlsRange;
		MellaRio.Core.Spreadsheet.XlsRange xlsRange = y as MellaRio.Core.Spreadsheet.XlsRange;
		return first.Column - xlsRange.Column;
	}
}
