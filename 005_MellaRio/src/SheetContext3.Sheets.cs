using System.Collections;

/// <summary>The workbook's sheets by upper-case name, where the formula parser looks up a name read before a '!'.</summary>
partial class SheetContext3
{
	private readonly Hashtable sheetsByName = new Hashtable();

	internal Hashtable tbv()
	{
		return sheetsByName;
	}
}
