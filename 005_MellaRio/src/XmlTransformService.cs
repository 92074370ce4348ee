/// <summary>
/// Transforms an XML document by building a new StylesheetApplier from the owner and options on
/// each call and applying it.
/// </summary>
internal sealed class XmlTransformService : IXmlTransformer
{
	public System.Xml.XmlDocument TransformDocument(System.Xml.XmlDocument document, RenderOptions options, ItemOwner owner)
	{
		return new StylesheetApplier(owner, options).Apply(document);
	}
}
