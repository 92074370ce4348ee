/*
 * Reads and writes one boolean attribute on a child element named at static construction, with a
 * default of true when read. As in FlagXmlSerializer, WriteXml passes true to bbg as an extra
 * argument.
 */
using Spire.Presentation.Collections;

internal class VisibleXmlSerializer
{
	internal static string ElementKey;

	internal bool Visible = true;

	internal void ReadXml(ElementNode element)
	{
		element = element.bbg(VisibleXmlSerializer.ElementKey, element.NamespaceURI);
		this.Visible = element.ReadBoolAttribute("autoUpdateAnimBg", "", true);
	}

	internal void WriteXml(ElementNode element)
	{
		element = element.AppendElement(VisibleXmlSerializer.ElementKey, element.NamespaceURI);
		element.bbg("autoUpdateAnimBg", "", this.Visible, true);
	}

	static VisibleXmlSerializer()
	{
		VisibleXmlSerializer.ElementKey = AnimationEffectCollection.b("", 17);
	}
}
