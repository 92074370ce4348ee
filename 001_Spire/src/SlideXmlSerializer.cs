/*
 * Reads and writes one XML element made of a content node, an integer value, a format node and an
 * optional geometry handler. ReadElement first moves to the child selected by NamespaceUri and
 * takes the parts from it. WriteElement moves to the element returned by dcl and appends the parts
 * that are not null.
 */
using Spire.Presentation.Collections;


internal class SlideXmlSerializer
{
	internal void ReadElement(XmlElementNode element)
	{
		element = (XmlElementNode)element.dck(SlideXmlSerializer.NamespaceUri, element.NamespaceURI);
		ContentNode = (XmlElementNode)element.dck(TextLineFormatCollection.b("", 9), element.NamespaceURI);

		if (element.dck(IntegerValueAttribute.ValueElementName, element.NamespaceURI) != null)
		{
			ValueAttribute = new IntegerValueAttribute();
			this.ValueAttribute.ReadValue(element);
		}
		else
		{
			// With no value element present, the value defaults to 5, so ValueAttribute is set on
			// both paths through ReadElement.
			ValueAttribute = new IntegerValueAttribute();
			this.ValueAttribute.Value = 5;
		}

		if (element.dck(GeometryWriter.aiiz, element.NamespaceURI) != null)
		{
			this.ShapeHandler = new GeometryWriter();
			this.ShapeHandler.aijb(element);
		}
		this.FormatNode = (BlackWhiteModeAttribute)(object)element.dck(TextLineFormatCollection.b("", 9), element.NamespaceURI);
	}

	internal void WriteElement(XmlElementNode element)
	{
		element = (XmlElementNode)element.dcl(SlideXmlSerializer.NamespaceUri, element.NamespaceURI);

		// Parts are written in the order shape, value, format, content. ShapeHandler stays null
		// unless a geometry child was read.
		if (this.ShapeHandler != null)
			this.ShapeHandler.aijc(element);

		if (ValueAttribute != null)
			ValueAttribute.WriteValue(element);

		if (FormatNode != null)
			element.AppendChild((System.Xml.XmlNode)(object)this.FormatNode);

		if (ContentNode != null)
			element.AppendChild((System.Xml.XmlNode)this.ContentNode);
	}

	static SlideXmlSerializer()
	{
		NamespaceUri = TextLineFormatCollection.b("", 1);
	}

	internal XmlElementNode ContentNode;

	internal IntegerValueAttribute ValueAttribute;

	internal BlackWhiteModeAttribute FormatNode;

	internal GeometryWriter ShapeHandler;

	internal static string NamespaceUri;
}
