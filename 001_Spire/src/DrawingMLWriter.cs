/*
 * Reads and writes a DrawingML element. On reading, a node whose only child has a given local name
 * is unwrapped so that the base class processes that child's children. On writing, one element is
 * created with an attribute set on it, and each object in edh then writes itself into a child
 * element named after that object's edg.
 */
using Spire.Presentation.Collections;

internal class DrawingMLWriter : ArchivableObject
{
	internal const string DrawingMLNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

	public DrawingMLWriter()
	{
		int key = 9;
		// A parent reads edg to name the element it creates for this object, as the writer method
		// below does for its own children.
		this.edg = TextLineFormatCollection.b("", key);
	}

	internal override void ProcessChildElements(XmlElementNode node)
	{
		int key = 1;
		// The null and count checks run first, so the indexer is reached only when exactly one
		// child exists; otherwise the node goes to the base unchanged.
		if (node.ChildNodes != null && node.ChildNodes.Count == 1 && node.ChildNodes[0].LocalName == TextLineFormatCollection.b("", key))
		{
			node = (node.ChildNodes[0] as XmlElementNode);
		}
		base.ProcessChildElements(node);
	}

	internal override void __n5feceb66ffc86f38d952786c(XmlElementNode node)
	{
		int key = 9;
		XmlElementNode xmlNode = node.dcl(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
		xmlNode.SetAttribute(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key));
		foreach (ArchivableObject textAppearanceControl in this.edh)
		{
			string edg = textAppearanceControl.edg;
			// Children are written in the enumeration order of edh.
			textAppearanceControl.__n5feceb66ffc86f38d952786c(xmlNode.dcl(edg, TextLineFormatCollection.b("", key)));
		}
	}
}
