/// <summary>
/// Holds one extension element for a marker child. ReadChild steps into marker and takes its
/// useSpPr child as Child. WriteChild writes a marker element and appends Child beneath it, doing
/// nothing when Child is null.
/// </summary>
internal class NodeSerializer {
	internal ExtensionElement Child;
	internal static string ChildElementName;

public NodeSerializer()
		{
		}

internal void ReadChild(ElementNode node)
		{
			node = node.bbg(NodeSerializer.ChildElementName, node.NamespaceURI);
			this.Child = (ExtensionElement)node.bbg("useSpPr", node.NamespaceURI);
		}

internal void WriteChild(ElementNode node)
		{
			if (this.Child != null)
			{
				node = node.__n7902699be42c8a8e46fbbb45(NodeSerializer.ChildElementName, node.NamespaceURI);
				node.AppendChild(this.Child);
			}
		}

static NodeSerializer()
		{
			NodeSerializer.ChildElementName = "marker";
		}
}
