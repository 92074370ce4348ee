/*
 * Supplies a non-abstract XmlElementNode subclass that adds no members beyond its constructor.
 */
#region Using directives

using System;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using System.Drawing.Drawing2D;

#endregion

internal class GenericXmlElementNode : XmlElementNode
{

    /// <summary>
    /// All four arguments go unchanged to the base constructor.
    /// </summary>
    public GenericXmlElementNode(String prefix, String localName, String namespaceURI, System.Xml.XmlDocument ownerDocument)
        : base(prefix, localName, namespaceURI, ownerDocument)
    {
    }

}
