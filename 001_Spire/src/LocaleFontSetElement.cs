/*
 * Holds an integer attribute, a string attribute and an optional child node taken from XML, and
 * writes them back under a wrapper element whose name LocaleFontSet gets once in the static
 * constructor. Read accepts either the wrapper or its parent, while Write always emits the
 * wrapper.
 */
using Spire.License;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
internal class LocaleFontSetElement
{
	internal string AttributeValue;
	internal int AttributeOrder;
	internal XmlElementNode Content;
	internal static string LocaleFontSet;
	internal void Read(XmlElementNode element)
	{
		int num = 1;
		// When the wrapper child exists, the remaining reads look inside it; otherwise the given
		// element itself is read as the wrapper.
		XmlElementNode setElement = element.FindChild(LocaleFontSet, element.NamespaceURI);
		if (setElement != null)
		{
			element = setElement;
		}
		// An absent attribute reads as 0.
		AttributeOrder = element.ReadInt(TextLineFormatCollection.b("", num), "", 0);
		AttributeValue = element.GetAttribute(TextLineFormatCollection.b("", num));
		Content = element.FindChild(TextLineFormatCollection.b("", num), element.NamespaceURI);
	}
	internal void Write(XmlElementNode parent)
	{
		int num = 9;
		XmlElementNode setElement = parent.AppendElement(LocaleFontSet, parent.NamespaceURI);
		setElement.WriteInt(TextLineFormatCollection.b("", num), "", AttributeOrder);
		setElement.WriteAttribute(TextLineFormatCollection.b("", num), "", AttributeValue, "");
		if (Content == null)
		{
			return;
		}
		setElement.AppendChild(Content);
	}
	public LocaleFontSetElement()
	{
	}
	static LocaleFontSetElement()
	{
		int num = 10;
		LocaleFontSet = TextLineFormatCollection.b("", num);
	}
}
