/// <summary>
/// Written from its callers (no file of the part holds it under any name): one table or pivot
/// table style of a workbook's style list, as the predefined style builders create it, the binary
/// readers fill it and the style records write it. It keeps the style's name and whether it
/// applies to pivot tables and to tables; a new style applies to both until a reader sets the
/// flags, and its elements (<see cref="SettingCollection"/>), which start empty. The builders'
/// element registrations (method_9, AddElement, SetElement, SetElementFormat: a kind, a size and a
/// CellFormat5 format) are left out: their format class is not in the build yet.
/// </summary>
internal class PivotTableStyle
{
	private readonly string name;
	private bool isPivot = true;
	private bool isTable = true;
	private SettingCollection elements;

	/// <summary>Creates the style named <paramref name="name"/> for the workbook's style list
	/// <paramref name="styles"/>, which the builders hand in first; no caller asks a style for its
	/// list, so the style keeps no link to it.</summary>
	internal PivotTableStyle(object styles, string name)
	{
		this.name = name;
		elements = new SettingCollection(this);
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

	internal SettingCollection Elements()
	{
		return elements;
	}

	internal SettingCollection method_3()
	{
		return elements;
	}

	/// <summary>Replaces the style's elements, as a reader does before it adds the ones it reads.</summary>
	internal void SetElements(SettingCollection value)
	{
		elements = value;
	}

	/// <summary>Fills this style from <paramref name="source"/>, a style of the same name in another
	/// workbook: its flags and an element of the same kind and size for each of its elements. The
	/// name stays; the source elements' differential format indexes count among the other
	/// workbook's formats, so the new elements take none.</summary>
	internal void method_1(PivotTableStyle source)
	{
		isPivot = source.isPivot;
		isTable = source.isTable;
		elements = new SettingCollection(this);
		for (int i = 0; i < source.elements.Count; i++)
		{
			TableStyleElement sourceElement = source.elements.method_1(i);
			TableStyleElement element = new TableStyleElement(elements, sourceElement.Kind);
			element.Size = sourceElement.Size;
			elements.AddElement(element);
		}
	}
}
