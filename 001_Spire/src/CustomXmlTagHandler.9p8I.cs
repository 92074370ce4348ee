/// <summary>
/// Reads and writes a list of custom data entries and a tag collection kept under a child of an XML
/// element. Load looks up that child by name, and ReadCustomData builds one PartEntry per matching
/// node from an attribute value passed through the container's child collection and format type. It
/// also replaces Tags when a tags node is present. Save creates a list element only when there is
/// something to write. WriteCustomXml then adds one child per entry and one for the tags, each with
/// an attribute value obtained from the child collection.
/// </summary>
internal class CustomXmlTagHandler
{
	private const string CustomDataListElement = "custDataLst";

	private const string CustomXmlRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXml";

	private const string TagsRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/tags";

	/// <summary>
	/// This shared zero-length array is the starting value, so CustomDataEntries is never null
	/// before a load and the length check in Save works.
	/// </summary>
	private static readonly PartEntry[] EmptyEntries;

	internal PartEntry[] CustomDataEntries = EmptyEntries;

	/// <summary>
	/// ReadCustomData replaces this with the collection taken from the tags node, so references
	/// held to the earlier instance do not see loaded tags.
	/// </summary>
	internal Spire.Presentation.Collections.TagCollection Tags = new Spire.Presentation.Collections.TagCollection();

	internal CustomXmlTagHandler()
	{
	}

	internal CustomXmlTagHandler(ElementNode node)
	{
		Load(node);
	}

	internal void Load(ElementNode node)
	{
		int seed = 8;
		LoadElement(node, Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), Spire.Presentation.Collections.TextLineFormatCollection.b("\u0010", seed));
	}

	internal void LoadElement(ElementNode node, string localName, string namespaceUri)
	{
		ElementNode element = node.dcg(localName, namespaceUri);
		// When the lookup yields null, nothing is read and the current entries and tags are kept.
		if (element != null)
		{
			ReadCustomData(element);
		}
	}

	internal void ReadCustomData(ElementNode node)
	{
		int seed = 7;
		ElementNode[] customDataNodes = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), Spire.Presentation.Collections.TextLineFormatCollection.b("\u0010", seed));
		// The array is sized to the node count so that entry i matches node i. Earlier entries are
		// discarded even when no nodes are found.
		CustomDataEntries = new PartEntry[customDataNodes.Length];
		IXmlContainer container = node.dcf();
		ChildCollection children = container.daj();
		AllowedFormatType formatType = container.czw;
		string relationshipNamespace = Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed);
		for (int i = 0; i < CustomDataEntries.Length; i++)
		{
			CustomDataEntries[i] = formatType.dgp(children.axyf(customDataNodes[i].GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), relationshipNamespace)).bayb());
		}
		ElementNode tagsNode = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), Spire.Presentation.Collections.TextLineFormatCollection.b("\u0010", seed));
		if (tagsNode != null)
		{
			Tags = (Spire.Presentation.Collections.TagCollection)formatType.dgp(children.axyf(tagsNode.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), relationshipNamespace)).bayb()).aerd;
		}
	}

	internal void Save(ElementNode node)
	{
		int seed = 7;
		// Both checks have to fail before the list element is skipped, so tags alone still cause
		// the element to be written.
		if (CustomDataEntries.Length != 0 || Tags.Count != 0)
		{
			ElementNode listNode = node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), Spire.Presentation.Collections.TextLineFormatCollection.b("\u0010", seed));
			WriteCustomXml(listNode);
		}
	}

	internal void WriteCustomXml(ElementNode node)
	{
		int seed = 10;
		IXmlContainer container = node.dcf();
		ChildCollection children = container.daj();
		AllowedFormatType formatType = container.czw;
		string relationshipNamespace = Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed);
		string elementNamespace = Spire.Presentation.Collections.TextLineFormatCollection.b("\u0010", seed);
		for (int i = 0; i < CustomDataEntries.Length; i++)
		{
			node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), elementNamespace).SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), relationshipNamespace, children.axyc(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0013", seed), CustomDataEntries[i].aeqx).bayd());
		}
		// Tags.bfec runs before Count is tested and before Tags.bfeb supplies the value used for
		// the tags attribute.
		Tags.bfec(formatType, false);
		if (Tags.Count > 0)
		{
			node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), elementNamespace).SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0009", seed), relationshipNamespace, children.axyc(Spire.Presentation.Collections.TextLineFormatCollection.b("\u0013", seed), Tags.bfeb.aeqx).bayd());
		}
	}

	static CustomXmlTagHandler()
	{
		EmptyEntries = new PartEntry[0];
	}
}
