/// <summary>
/// Wraps an XML element built from a prefix, local name, namespace and owning document, and adds
/// only a static element tag.
/// </summary>
internal class CaptionDefaults : XmlElementBase {
  internal static readonly string ElementTag;
  public CaptionDefaults(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) {
  }
  static CaptionDefaults()
  {
	ElementTag = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 3);
  }
}
