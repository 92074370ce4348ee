namespace MellaRio.Core
{
	/// <summary>
	/// Written from its callers: a pivot table as the chart writers see their pivot source (they
	/// cast it to XlsPivotTable, which implements it, and read its name).
	/// </summary>
	internal interface IPivotTable
	{
		string Name { get; set; }
	}
}
