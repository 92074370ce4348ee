using System.Collections.Generic;

/// <summary>
/// Written from its callers (the binary style reader, the table formatter, the style record
/// writer): the elements of one <see cref="PivotTableStyle"/>, in the order they were added.
/// </summary>
internal class SettingCollection
{
	private readonly List<TableStyleElement> elements = new List<TableStyleElement>();

	/// <summary>Creates the element list of the given style (the style then takes it in with
	/// SetElements; no caller asks the list for its style).</summary>
	internal SettingCollection(PivotTableStyle style)
	{
	}

	internal int Count
	{
		get { return elements.Count; }
	}

	internal void AddElement(TableStyleElement element)
	{
		elements.Add(element);
	}

	/// <summary>The element at the given position.</summary>
	internal TableStyleElement method_1(int index)
	{
		return elements[index];
	}

	/// <summary>The first element of the given kind, or null when the style has none.</summary>
	internal TableStyleElement method_2(ColorIndex kind)
	{
		foreach (TableStyleElement element in elements)
		{
			if (element.Kind == kind)
			{
				return element;
			}
		}
		return null;
	}
}
