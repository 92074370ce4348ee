/*
 * Turns an XmlDocument into another XmlDocument using RenderOptions and an owner.
 */
using System.Xml;

internal interface IXmlTransformer
{
    // Methods
    XmlDocument TransformDocument(XmlDocument document, RenderOptions options, ItemOwner owner);
}
