/*
 * Keeps an ordered list of MarkupPart objects that are read from and written to XML. Populate
 * finds a named container element, gathers its children by the nine names in elementNames, and
 * builds one part for each child by looking up its local name in the shared partKinds table and
 * switching on the number found there. Each new part then reads itself from its child. WriteTo
 * does the reverse, creating one container element and asking each part to write into it. The
 * other members are thin wrappers over the ArrayList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// 	<summary>
/// 	Represents a collection of markup parts.
/// 	</summary>
[DefaultMember("Item")]
internal class PartCollection : System.Collections.IEnumerable
{
	/// <summary>
	/// Holds the MarkupPart instances in the order they were read or added. It is untyped, so Item
	/// casts on the way out.
	/// </summary>
	private ArrayList items;
	/// <summary>
	/// Passed to dcl in Populate to pick out which child elements are read; it is built once for
	/// each instance in the constructor.
	/// </summary>
	private string[] elementNames;
	/// <summary>
	/// Shared by every instance and filled lazily, it maps a child's local name to the case number
	/// used in the switch in Populate.
	/// </summary>
	private static Dictionary<string, int> partKinds;

	internal PartCollection()
	{
		int key = 3;
		items = new ArrayList();
		elementNames = new string[9]
		{
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", key)
		};
	}

	internal void Populate(XmlElementNode element, string name)
	{
		int key = 15;
		// Reassigns element to the result of dck for the given name. A null result means there is
		// nothing to read, and the existing items are left untouched.
		element = element.dck(name, Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
		if (element == null)
		{
			return;
		}
		XmlElementNode[] children = element.dcl(elementNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
		// Clearing comes only after the container is found, so Populate replaces the contents
		// rather than appending to them. With no matching children the collection ends up empty.
		items.Clear();
		if (children.Length == 0)
		{
			return;
		}
		foreach (XmlElementNode child in children)
		{
			MarkupPart part = null;
			string localName = child.LocalName;
			if (localName != null)
			{
				// Built on first use with a capacity of nine. Later calls, from this instance or
				// any other, reuse the same dictionary.
				if (partKinds == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 0);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 1);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 2);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 3);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 4);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 5);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 6);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 7);
					dictionary.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 8);
					partKinds = dictionary;
				}
				int kind;
				// For example, a local name that maps to 5 yields a new TablePart. The number only
				// selects which MarkupPart subclass is created.
				if (partKinds.TryGetValue(localName, out kind))
				{
					switch (kind)
					{
					case 0:
						part = new ShapePart();
						break;
					case 1:
						part = new TextPart();
						break;
					case 2:
						part = new NotePart();
						break;
					case 3:
						part = new LinkPart();
						break;
					case 4:
						part = new GroupPart();
						break;
					case 5:
						part = new TablePart();
						break;
					case 6:
						part = new ImagePart2();
						break;
					case 7:
						part = new ListPart();
						break;
					case 8:
						part = new FramePart();
						break;
					}
				}
			}
			// Each part reads its own content from its child and is then appended, so item order
			// follows the order in which dcl returned the children.
			part.ReadFrom(child);
			items.Add(part);
		}
	}

	internal void WriteTo(XmlElementNode element, string name)
	{
		// An empty collection writes nothing, not even the container element.
		if (Count() == 0)
		{
			return;
		}
		// Creates a single container under the given name through dcl, and each part then writes
		// into it in list order.
		element = element.dcl(name, Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
		foreach (MarkupPart part in this)
		{
			part.__n5feceb66ffc86f38d952786c(element);
		}
	}

	public int Count()
	{
		return items.Count;
	}

	public MarkupPart Item(int index)
	{
		return (MarkupPart)items[index];
	}

	/// <summary>
	/// Returns the index at which the part was stored, which equals the count before the call.
	/// </summary>
	internal int Add(MarkupPart value)
	{
		return items.Add(value);
	}

	internal void Clear()
	{
		items.Clear();
	}

	/// <summary>
	/// Enumerates the ArrayList directly, so changing the collection while it is being enumerated
	/// throws InvalidOperationException.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
