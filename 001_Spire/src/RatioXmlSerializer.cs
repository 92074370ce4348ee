/*
 * Reads and writes one float attribute on a child element named at static construction. A missing
 * attribute reads as 0, while WriteXml passes NaN to bbi as its extra argument.
 */
using Spire.Presentation.Collections;

internal class RatioXmlSerializer
{
	internal float Ratio;

	internal static string ValueTag;

	internal void ReadXml(ElementNode element)
	{
		element = element.bbg(RatioXmlSerializer.ValueTag, element.NamespaceURI);
		this.Ratio = element.ReadFloatAttribute("rad", "", 0f);
	}

	internal void WriteXml(ElementNode element)
	{
		element = element.AppendElement(RatioXmlSerializer.ValueTag, element.NamespaceURI);
		element.bbi("rad", "", this.Ratio, float.NaN);
	}

	static RatioXmlSerializer()
	{
		RatioXmlSerializer.ValueTag = AnimationEffectCollection.b("", 5);
	}
}
