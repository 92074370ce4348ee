/// <summary>
/// Wraps an XML element built from a prefix, local name, namespace and owning document, and adds
/// only a static tag and a namespace string that the static constructor sets once before first use.
/// </summary>
internal class TitleDefaults : XmlElementBase {
  internal static readonly string ElementTag;
  internal static readonly string ElementNamespace;
  public TitleDefaults(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) {
  }
  static TitleDefaults()
  {
	ElementTag = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11);
	ElementNamespace = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11);
  }
}
