/// <summary>
/// Holds two strings, ElementValue and AttributeValue, and moves them between an XmlElementNode and
/// memory: ReadFrom fills them through dck and GetAttribute, and the override named
/// __n5feceb66ffc86f38d952786c writes them back through dck and dcl.
/// </summary>
internal class AttributeBinding : ArchivableObject
{
	internal override void ReadFrom(XmlElementNode element)
	{
		int key = 3;
		ElementValue = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", "");
		AttributeValue = element.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "");
	}

	internal override void __n5feceb66ffc86f38d952786c(XmlElementNode element)
	{
		int key = 9;
		element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", ElementValue, "");
		element.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", AttributeValue);
	}

	/// <summary>
	/// Both fields start as empty strings rather than null, so writing before any read passes empty
	/// text.
	/// </summary>
	internal string ElementValue = "";
	internal string AttributeValue = "";

	public AttributeBinding()
	{
	}
}
