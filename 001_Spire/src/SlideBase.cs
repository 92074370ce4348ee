/*
 * A base element for slide-level nodes that exposes the owning document as a MainPresentationPart.
 */
using System.Xml;
internal class SlideBase : XmlElementNode
{
    public SlideBase(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
    {
    }

    internal MainPresentationPart Presentation()
    {
        // The as operator yields null when the owner document is any other type.
        return OwnerDocument as MainPresentationPart;
    }

}
