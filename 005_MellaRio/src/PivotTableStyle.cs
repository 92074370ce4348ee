/// <summary>
/// Written from its callers (no file of the part holds it under any name): one table or pivot
/// table style of a workbook's style list, as the predefined style builders create it, the binary
/// readers fill it and the style records write it. It keeps the style's name and whether it
/// applies to pivot tables and to tables; a new style applies to both until a reader sets the
/// flags. The style elements (an element kind, its size and its CellFormat5 format: method_9,
/// AddElement, SetElement, SetElementFormat, method_3, Elements, SetElements) are left out: their
/// format and element classes are not in the build yet.
/// </summary>
internal class PivotTableStyle
{
	private readonly string name;
	private bool isPivot = true;
	private bool isTable = true;

	/// <summary>Creates the style named <paramref name="name"/> for the workbook's style list
	/// <paramref name="styles"/>, which the builders hand in first; no caller asks a style for its
	/// list, so the style keeps no link to it.</summary>
	internal PivotTableStyle(object styles, string name)
	{
		this.name = name;
	}

	internal string Name()
	{
		return name;
	}

	internal bool IsPivot()
	{
		return isPivot;
	}

	internal void SetIsPivot(bool value)
	{
		isPivot = value;
	}

	internal bool IsTable()
	{
		return isTable;
	}

	internal void SetIsTable(bool value)
	{
		isTable = value;
	}

	/// <summary>Fills this style from <paramref name="source"/>, a style of the same name in another
	/// workbook; the name and the list this style belongs to stay.</summary>
	internal void method_1(PivotTableStyle source)
	{
		isPivot = source.isPivot;
		isTable = source.isTable;
	}
}
