/*
 * Reads and writes one boolean attribute on a child element whose name is set by the static
 * constructor. ReadXml falls back to true when the attribute is absent, which matches the field's
 * initial value.
 */
using Spire.Presentation.Collections;

internal class EnabledXmlSerializer
{
	internal static string ElementTag;

	internal bool Enabled = true;

	internal void ReadXml(ElementNode element)
	{
		element = element.bbg(EnabledXmlSerializer.ElementTag, element.NamespaceURI);
		this.Enabled = element.ReadBoolAttribute("autoUpdateAnimBg", "", true);
	}

	internal void WriteXml(ElementNode element)
	{
		element = element.AppendElement(EnabledXmlSerializer.ElementTag, element.NamespaceURI);
		element.bbg("autoUpdateAnimBg", "", this.Enabled);
	}

	static EnabledXmlSerializer()
	{
		EnabledXmlSerializer.ElementTag = AnimationEffectCollection.b("", 4);
	}
}
