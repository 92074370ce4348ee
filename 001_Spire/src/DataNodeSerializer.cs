/*
 * Wraps an optional extension element inside a named child element. Reading keeps a reference to
 * that element, and writing creates the wrapper child and re-appends the stored element. The
 * wrapper is written even when dataNode is null.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class DataNodeSerializer
{
	internal ExtensionElement dataNode;

	internal static string AxisElementName;

	internal void ReadNode(ElementNode node)
	{
		// node is replaced by the wrapper child here; Line3DChart checks that this child exists
		// before calling.
		node = node.bbg(AxisElementName, node.NamespaceURI);
		dataNode = (ExtensionElement)node.bbg(AnimationEffectCollection.b("", 6), node.NamespaceURI);
	}

	internal void WriteNode(ElementNode node)
	{
		node = node.__n7902699be42c8a8e46fbbb45(AxisElementName, node.NamespaceURI);
		if (dataNode != null)
		{
			node.AppendChild(dataNode);
		}
	}

	public DataNodeSerializer()
	{
	}

	static DataNodeSerializer()
	{
		AxisElementName = AnimationEffectCollection.b("", 8);
	}
}
