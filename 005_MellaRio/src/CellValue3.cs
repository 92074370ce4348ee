/// <summary>
/// One category (or value) cell of a chart's series data as the axis layouts read it: the cell's value, its number
/// format, and whether that format is linked to the source cells. The tick layouts make numbered categories
/// (1, 2, ...) of it when a series has none, give them a format and unlink it; the label layouts format each
/// value with its cell's format. Written from its callers (AxisTickCalculator, AxisScaleCalculator, the label
/// and grid renderers); the numbered names are #0 value (or, with a string, the format to set), #1 source-linked,
/// #2 number format, #3 whether a format is set, #4 an empty cell (the layouts skip it).
/// </summary>
internal partial class CellValue3
{
	private readonly object value;

	private string numberFormat;

	private bool sourceLinked = true;

	/// <summary>
	/// A cell of the given value. The first argument is the range the value was read from; the layouts that
	/// make cells themselves pass null, and no caller reads it back.
	/// </summary>
	internal CellValue3(object source, object value)
	{
		this.value = value;
	}

	internal object GetValue()
	{
		return value;
	}

	internal object __n5feceb66ffc86f38d952786c()
	{
		return value;
	}

	/// <summary>Sets the cell's number format (the tick layouts give their numbered categories a date or plain format).</summary>
	internal void __n5feceb66ffc86f38d952786c(string format)
	{
		numberFormat = format;
	}

	internal string GetNumberFormat()
	{
		return numberFormat;
	}

	internal string NumberFormat()
	{
		return numberFormat;
	}

	internal string GetFormat()
	{
		return numberFormat;
	}

	internal string __nd4735e3a265e16eee03f5971()
	{
		return numberFormat;
	}

	/// <summary>Whether the format follows the source cells' format (true until a layout sets one of its own).</summary>
	internal bool IsSourceLinked()
	{
		return sourceLinked;
	}

	internal bool IsFormatLinked()
	{
		return sourceLinked;
	}

	internal bool GetFormatFlag()
	{
		return sourceLinked;
	}

	internal bool __n6b86b273ff34fce19d6b804e()
	{
		return sourceLinked;
	}

	internal void __n6b86b273ff34fce19d6b804e(bool linked)
	{
		sourceLinked = linked;
	}

	/// <summary>Whether the cell carries a number format (the date-axis check reads the format only then).</summary>
	internal bool __n4e07408562bedb8b60ce05c1()
	{
		return !string.IsNullOrEmpty(numberFormat);
	}

	/// <summary>An empty cell (no value at all): the layouts skip it when they check a series's values.</summary>
	internal bool IsEmpty()
	{
		return value == null;
	}

	internal bool __n4b227777d4dd1fc61c6f884f()
	{
		return value == null;
	}
}
