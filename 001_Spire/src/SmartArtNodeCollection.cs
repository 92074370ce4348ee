/*
 * Keeps an ordered list of style entries that can be enumerated, indexed, or searched by style
 * kind or by name. A small record that pairs a color type with a name and a description sits
 * beside it.
 */
using Spire.Presentation.Diagrams;
using System.Collections;

internal partial class SmartArtNodeCollection : IEnumerable
{
	private ArrayList items;

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public SmartArtStyleInfo this[int index]
	{
		get
		{
			return (SmartArtStyleInfo)items[index];
		}
	}

	/// <summary>
	/// Scans the list in order and returns the first entry whose StyleKind matches, or null when
	/// none does, so any later duplicates are never returned.
	/// </summary>
	public SmartArtStyleInfo FindByStyle(SmartArtStyleType style)
	{
		SmartArtStyleInfo result = null;
		foreach (SmartArtStyleInfo current in this)
		{
			if (current.StyleKind == style)
			{
				result = current;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Searches the same way as FindByStyle, but compares Name.
	/// </summary>
	public SmartArtStyleInfo FindByName(string name)
	{
		SmartArtStyleInfo result = null;
		foreach (SmartArtStyleInfo current in this)
		{
			if (current.Name == name)
			{
				result = current;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the index at which the item was stored, as ArrayList.Add does.
	/// </summary>
	internal int Add(SmartArtStyleInfo item)
	{
		return items.Add(item);
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}

internal partial class ColorScheme2
{
	internal string Key;

	internal string Name;

	internal string Description;

	internal Spire.Presentation.Diagrams.SmartArtColorType ColorKind;

	internal ColorScheme2(Spire.Presentation.Diagrams.SmartArtColorType type, string name, string description)
	{
		this.ColorKind = type;
		this.Description = description;
		this.Name = name;
	}

	public Spire.Presentation.Diagrams.SmartArtColorType ColorType
	{
		get
		{
			return this.ColorKind;
		}
	}
}
