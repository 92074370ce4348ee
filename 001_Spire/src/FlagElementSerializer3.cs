/// <summary>
/// Reads and writes one boolean held in an attribute of the child element named RootElementName;
/// FlagValue starts as true, and true is also handed to both the read and the write call.
/// </summary>
internal class FlagElementSerializer3
{
	internal static string RootElementName;

	internal bool FlagValue = true;

	internal void ReadFlag(XmlElementNode node)
	{
		int num = 19;
		node = node.dck(RootElementName, node.NamespaceURI);
		FlagValue = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", true);
	}

	internal void WriteFlag(XmlElementNode node)
	{
		int num = 9;
		node = node.dcl(RootElementName, node.NamespaceURI);
		node.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", FlagValue, true);
	}

	static FlagElementSerializer3()
	{
		int num = 2;
		RootElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
	}
}
