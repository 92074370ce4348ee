/*
 * Holds one optional attribute and a list of child elements for an XML element node.
 * LoadAttributes captures the attribute if present and passes the element to the child collection;
 * SaveChildren writes the attribute back, then emits one element per child and recurses into it.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class DiagramNode : ElementBase
{
	internal const string DiagramNamespaceUri = "http://schemas.microsoft.com/office/drawing/2008/diagram";
	internal static readonly string DiagramPrefix;

	private string attributeValue;

	static DiagramNode()
	{
		int key = 8;
		DiagramPrefix = TextLineFormatCollection.GetString("", key);
	}

	public DiagramNode()
	{
		int key = 4;
		ElementName = TextLineFormatCollection.GetString("", key);
	}

	internal override void LoadAttributes(XmlElementNode A_0)
	{
		int key = 19;
		if (A_0.HasAttribute(TextLineFormatCollection.GetString("", key)))
		{
			attributeValue = A_0.GetAttribute(TextLineFormatCollection.GetString("", key));
		}
		base.Children.Load(A_0);
	}

	internal override void SaveChildren(XmlElementNode A_0)
	{
		int key = 4;
		// Null means no load found the attribute, so it is left out rather than written empty.
		if (attributeValue != null)
		{
			A_0.SetAttribute(TextLineFormatCollection.GetString("", key), attributeValue);
		}

		foreach (ElementBase child in base.Children)
		{
			XmlElementNode element = (XmlElementNode)(object)A_0.GetOwnerDocument().CreateElement(
				TextLineFormatCollection.GetString("", key),
				child.ElementName,
				TextLineFormatCollection.GetString("", key));
			A_0.AppendChild((XmlNode)element);
			// The new element is appended and initialized before the child fills it through its
			// own SaveChildren, so output is depth-first in child order.
			element.Initialize();
			child.SaveChildren(element);
		}
	}
}
