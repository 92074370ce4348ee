/*
 * An XML element type that passes its name parts and document to ElementNode and adds one static
 * label.
 */
using System.Xml;

internal class FadeEffect2 : ElementNode
{
  internal static readonly string FadeLabel = Spire.Presentation.Collections.AnimationEffectCollection.b("", 7);

  public FadeEffect2(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
  {
  }
}
