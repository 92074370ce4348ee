/*
 * Keeps the VmlShape objects of one VmlDrawing in an ArrayList, together with a counter that hands
 * out shape indexes. AssignIndex adds an existing shape and moves the counter past that shape's
 * index. CreateItem builds a new shape: it creates a part and its relationships part in the
 * drawing's document, then wraps the part's root element. Name lookup returns the first match by
 * name.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

internal sealed class ItemCollection : ICollection
{
	private ArrayList items;
	private VmlDrawing drawing;
	internal int NextIndex;

	internal ItemCollection(VmlDrawing drawing)
	{
		items = new ArrayList();
		this.drawing = drawing;
	}

	int ICollection.Count
	{
		get { return items.Count; }
	}

	public VmlShape this[int index]
	{
		get { return (VmlShape)items[index]; }
	}

	/// <summary>
	/// Keeps NextIndex above every index seen. With NextIndex 2, a shape with Index 5 makes it 6,
	/// while Index 1 leaves it at 2. The returned value is the shape's position in the list.
	/// </summary>
	internal int AssignIndex(VmlShape shape)
	{
		if (NextIndex <= shape.Index)
		{
			NextIndex = shape.Index + 1;
		}
		return items.Add(shape);
	}

	public VmlShape AddNamed(string name)
	{
		VmlShape shape = CreateItem();
		shape.Name = name;
		return shape;
	}

	public VmlShape CreateItem()
	{
		// The new part is registered in the document before its relationships part is created.
		BinaryPart part = new BinaryPart(TextLineFormatCollection.LookupString("", 9) + drawing.Document.GetPartDirectory() + TextLineFormatCollection.LookupString("", 9));
		PackageDocument document = drawing.Document;
		part.Content = new PartContent();
		part.Content.Part = part;
		part.Content.Settings = new SettingCollection();
		PackageDocument.InitializePart(part.Content);
		document.Parts.Add(part.Name, part);
		part.ContentType = TextLineFormatCollection.LookupString("", 9);

		// The relationships path is derived from the new part's name, so the part must be named
		// first.
		BinaryPart relationships = new BinaryPart(ContextBase.GetRelationshipPath(part.Name));
		relationships.Data = part.Content.CreateRelationshipData();
		relationships.ContentType = TextLineFormatCollection.LookupString("", 9);
		document.Parts.Add(relationships.Name, relationships);

		VmlShape shape = new VmlShape(drawing, (DrawingRoot)part.Content.GetRootElement(), drawing.Context);
		// A shape that has the default name gets a numbered one. NextIndex is read before it is
		// incremented: with NextIndex 3 the name ends in 3, Index becomes 3 and NextIndex becomes
		// 4.
		if (shape.Name == TextLineFormatCollection.LookupString("", 9))
		{
			shape.Name = TextLineFormatCollection.LookupString("", 9) + NextIndex;
		}
		shape.Index = NextIndex++;
		items.Add(shape);
		return shape;
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	/// <summary>
	/// Searches the list in order and returns the first shape with that name, or null if none has
	/// it.
	/// </summary>
	public VmlShape this[string name]
	{
		get
		{
			foreach (VmlShape shape in items)
			{
				if (shape.Name == name)
				{
					return shape;
				}
			}
			return null;
		}
	}

	public void CopyTo(Array array, int index)
	{
		items.CopyTo(array, index);
	}

	bool ICollection.IsSynchronized
	{
		get { return false; }
	}

	object ICollection.SyncRoot
	{
		get { return this; }
	}
}
