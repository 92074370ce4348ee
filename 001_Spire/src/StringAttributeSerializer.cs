/// <summary>
/// Carries one string attribute of the ElementName child plus an optional shadow part. Reading
/// takes the attribute by name and namespace and builds Shadow only when its child element exists.
/// Writing sets the attribute from TextValue, then writes Shadow if it is present.
/// </summary>
internal class StringAttributeSerializer
{
	internal string TextValue;

	internal ShadowSerializer2 Shadow;

	internal static string ElementName;

	internal void ReadText(XmlElementNode node)
	{
		int num = 16;
		node = node.dck(ElementName, node.NamespaceURI);
		TextValue = node.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		if (node.dck(ShadowSerializer2.adiv, node.NamespaceURI) != null)
		{
			Shadow = new ShadowSerializer2();
			Shadow.adiw(node);
		}
	}

	internal void WriteText(XmlElementNode node)
	{
		int num = 3;
		node = node.dcl(ElementName, node.NamespaceURI);
		node.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), Spire.Presentation.Collections.TextLineFormatCollection.b("", num), TextValue);
		if (Shadow != null)
		{
			Shadow.adix(node);
		}
	}

	static StringAttributeSerializer()
	{
		int num = 4;
		ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
	}
}
