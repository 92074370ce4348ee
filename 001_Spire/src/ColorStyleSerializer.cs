/*
 * Reads and writes one element's attributes: a mode attribute that becomes a DocumentMode, three
 * string attributes, and child parts kept in a PartCollection. The base class handles the element
 * last in both directions. WriteAttributes emits the items in the same order that ReadAttributes
 * reads them, so the fields round-trip.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Diagrams;

internal class ColorStyleSerializer : ArchivableObject
{
	internal string idAttribute = "";

	internal string typeAttribute = "";

	internal string levelAttribute = "";

	internal DocumentMode styleMode;

	internal PartCollection childSerializer = new PartCollection();

	internal override void ReadAttributes(XmlElementNode element)
	{
		int num = 13;
		string obj = element.ReadAttribute("" + num, "", "" + num);
		DocumentMode result;
		// Only a value equal to the compared string gives Default; any other value gives Custom.
		if (!(obj == "" + num))
		{
			result = DocumentMode.Custom;
		}
		else
		{
			result = DocumentMode.Default;
		}
		styleMode = result;
		idAttribute = element.ReadAttribute("" + num, "", "");
		typeAttribute = element.ReadAttribute("" + num, "", "");
		levelAttribute = element.ReadAttribute("" + num, "", "");
		childSerializer.Populate(element, "" + num);
		base.ReadAttributes(element);
	}

	internal override void WriteAttributes(XmlElementNode element)
	{
		int num = 7;
		XmlElementNode obj = element;
		string localName = "" + num;
		string namespaceURI = "";
		string result;
		if (styleMode != DocumentMode.Default)
		{
			result = "" + num;
		}
		else
		{
			result = "" + num;
		}
		obj.WriteAttribute(localName, namespaceURI, result, "" + num);
		element.WriteAttribute("" + num, "", idAttribute, "");
		element.WriteAttribute("" + num, "", typeAttribute, "");
		element.WriteAttribute("" + num, "", levelAttribute, "");
		// Child parts are written after the three string attributes and before the base class,
		// matching the read order.
		childSerializer.WriteTo(element, "" + num);
		base.WriteAttributes(element);
	}
}
