/*
 * Reads and writes a DrawingML element subtree. Reading skips one wrapper level when the node has
 * a single child with a particular local name. Writing emits a wrapper element with one attribute
 * and writes each child inside it under the same namespace argument.
 */
using Spire.Presentation.Collections;

internal class DrawingMlVisitor : ElementBase2
{
	internal const string MainNamespaceUri = "http://schemas.openxmlformats.org/drawingml/2006/main";

	public DrawingMlVisitor()
	{
		ElementName = TextLineFormatCollection.DecryptString("㾴", 11);
	}

	internal override void Read(ElementNode node)
	{
		// Unwrapping happens only with exactly one child; with zero or several children the node
		// itself goes to the base reader, and the as cast yields null if that child is not an
		// ElementNode.
		if (node.ChildNodes != null && node.ChildNodes.Count == 1 && node.ChildNodes[0].LocalName == TextLineFormatCollection.DecryptString("㾵", 4))
		{
			node = node.ChildNodes[0] as ElementNode;
		}
		base.Read(node);
	}

	internal override void Write(ElementNode node)
	{
		ElementNode newChild = node.AppendElement(TextLineFormatCollection.DecryptString("㾶", 18), TextLineFormatCollection.DecryptString("㾷", 18));
		newChild.SetAttribute(TextLineFormatCollection.DecryptString("㾹", 18), TextLineFormatCollection.DecryptString("㾺", 18));
		// Children are written in list order, each into a new element named after its ElementName,
		// so output order follows Children.
		foreach (ElementBase2 child in Children)
		{
			string localName = child.ElementName;
			child.Write(newChild.AppendElement(localName, TextLineFormatCollection.DecryptString("㾼", 18)));
		}
	}
}
