/// <summary>
/// Single factory method turning an IXmlValueReader into an IDocumentWriter.
/// </summary>
internal interface IDocumentOpener
{
	IDocumentWriter OpenFrom(IXmlValueReader reader);
}
