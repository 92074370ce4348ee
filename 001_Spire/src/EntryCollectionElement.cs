/*
 * Keeps an ordered list of cpv items read from one XML element and writes them back out. ReadXml
 * builds a cpv from each child element with the expected name, skips any other child, and stops at
 * this element's own end tag. CreateCollections creates the list. The factory and adder delegates
 * bound in InitializeDelegates add to that same list, so WriteXml writes every item in the order
 * it was added.
 */
using System.Collections.Generic;
using System.Xml;

internal class EntryCollectionElement : XmlElementBase2
{
	#region Members

	private List<cpv> items;
	private cpv.cpw itemFactory;
	private cpv.cpx itemAdder;

	#endregion

	#region Protected functions

	protected override void ReadXml(XmlReader reader)
	{
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}

		bool skipped = false;
		// After Skip the reader already sits on the next node, so the skipped flag keeps Read from
		// stepping past that node; the EOF test ends the loop if skipping reached the end of
		// input.
		while ((skipped && !reader.EOF) || reader.Read())
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				return;
			}

			skipped = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == ᜈ.tde.ddg)
				{
					cpv item = new cpv(reader);
					items.Add(item);
				}
				else
				{
					reader.Skip();
					skipped = true;
				}
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
	}

	#endregion

	#region Constructors

	public EntryCollectionElement(XmlReader reader)
		: base(reader)
	{
	}

	public EntryCollectionElement()
	{
	}

	#endregion

	#region Protected methods

	protected override void CreateCollections()
	{
		items = new List<cpv>();
	}

	protected override void InitializeDelegates()
	{
		itemFactory = AddNewItem;
		itemAdder = AddItem;
	}

	protected override void ResetState()
	{
	}

	#endregion

	#region Public's
	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		foreach (cpv item in items)
		{
			item.ᜀ(ᜈ.tde.ddg, writer, ᜈ.tde.ddg);
		}
		writer.WriteEndElement();
	}
	#endregion

	#region Properties
	public cpv.cpw ItemFactory()
	{
		return itemFactory;
	}

	public cpv.cpx ItemAdder()
	{
		return itemAdder;
	}
	#endregion

	#region Methods
	private cpv AddNewItem()
	{
		cpv item = new cpv();
		items.Add(item);
		return item;
	}

	private void AddItem(cpv item)
	{
		items.Add(item);
	}

	public cpv[] Items()
	{
		// Returns a copy, so changing the array does not change the stored list.
		return items.ToArray();
	}
	#endregion

	#region Public's Delegates
	public delegate EntryCollectionElement EntryFactory();
	public delegate void EntryHandler(EntryCollectionElement element);
	public delegate void EntryAction(EntryCollectionElement element);
	#endregion
}
