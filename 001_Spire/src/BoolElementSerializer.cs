/// <summary>
/// Reads and writes one boolean kept in an attribute of the child element named BoolElementName;
/// BoolValue starts as true, and true is also passed to both the read call and the write call.
/// </summary>
internal class BoolElementSerializer
{
	internal bool BoolValue = true;

	internal static string BoolElementName;

	internal void ReadBool(XmlElementNode node)
	{
		int num = 16;
		node = node.dck(BoolElementName, node.NamespaceURI);
		BoolValue = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", true);
	}

	internal void WriteBool(XmlElementNode node)
	{
		int num = 16;
		node = node.dcl(BoolElementName, node.NamespaceURI);
		node.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", BoolValue, true);
	}

	static BoolElementSerializer()
	{
		int num = 13;
		BoolElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
	}
}
