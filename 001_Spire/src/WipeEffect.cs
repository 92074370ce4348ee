/*
 * An element subclass that hands its prefix, local name, namespace and document to ElementNode and
 * adds one static label.
 */
using System.Xml;

internal class WipeEffect : ElementNode
{
  internal static readonly string WipeLabel = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);

  public WipeEffect(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
  {
  }
}
