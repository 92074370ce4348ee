/*
 * Keeps ColorStyleEntry objects in an ArrayList and offers a count, indexed access and two lookups
 * that scan the entries in insertion order for the first matching Color or Title.
 */
using System.Collections;
using Spire.Presentation.Diagrams;

internal class DiagramNodeCollection : IEnumerable
{
	private ArrayList items;

	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	public ColorStyleEntry this[int index]
	{
		get
		{
			return (ColorStyleEntry)this.items[index];
		}
	}

	/// <summary>
	/// Returns the first match, or null when no entry matches or the collection is empty.
	/// </summary>
	public ColorStyleEntry FindByColorType(SmartArtColorType t)
	{
		foreach (ColorStyleEntry colorStyleList in this)
		{
			if (colorStyleList.Color == t)
			{
				return colorStyleList;
			}
		}
		return null;
	}

	public ColorStyleEntry FindByName(string id)
	{
		foreach (ColorStyleEntry colorStyleList in this)
		{
			// The string == operator compares ordinally and is case-sensitive.
			if (colorStyleList.Title == id)
			{
				return colorStyleList;
			}
		}
		return null;
	}

	/// <summary>
	/// Duplicates are kept, so each lookup returns the earliest one.
	/// </summary>
	internal int Add(ColorStyleEntry entry)
	{
		return this.items.Add(entry);
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}
}
