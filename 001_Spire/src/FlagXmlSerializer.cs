/*
 * Reads and writes one boolean attribute on a child element named at static construction, with a
 * default of true when read. Unlike EnabledXmlSerializer, WriteXml passes true to bbg as an extra
 * argument.
 */
using Spire.Presentation.Collections;

internal class FlagXmlSerializer
{
	internal static string ElementName;

	internal bool Required = true;

	internal void ReadXml(ElementNode element)
	{
		element = element.bbg(FlagXmlSerializer.ElementName, element.NamespaceURI);
		this.Required = element.ReadBoolAttribute("autoUpdateAnimBg", "", true);
	}

	internal void WriteXml(ElementNode element)
	{
		element = element.AppendElement(FlagXmlSerializer.ElementName, element.NamespaceURI);
		element.bbg("autoUpdateAnimBg", "", this.Required, true);
	}

	static FlagXmlSerializer()
	{
		FlagXmlSerializer.ElementName = AnimationEffectCollection.b("", 19);
	}
}
