/*
 * An element node that keeps a RelationshipCollection alongside its XML. Loading builds the
 * collection from a child element, and writing a header starts a fresh one. The save step hands
 * the collection a child element to fill before the base step runs.
 */
using System.Xml;
using Spire.Presentation.Collections;
internal class RelationElement : XmlElementNode
{
    /// <summary>
    /// This field is null until LoadContent or WriteHeader has run; Relations returns it unchanged.
    /// </summary>
    private RelationshipCollection relations;

    public RelationElement(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void LoadContent()
    {
        base.LoadContent();
        XmlElementNode node = dck(TextLineFormatCollection.b("࠸ࠣ࠵ऐऐगञ ", 1440997213), base.NamespaceURI);
        relations = new RelationshipCollection(node);
    }

    internal override void WriteHeader()
    {
        base.WriteHeader();
        relations = new RelationshipCollection(0u, TextLineFormatCollection.b("࠸ࠣ࠵ऐऐडद", 1440997216));
    }

    internal override void __nef2d127de37b942baad06145()
    {
        XmlElementNode node = __nef2d127de37b942baad06145(TextLineFormatCollection.b("࠷ࠢ࠴ऑऑठ ", 1440997165), base.NamespaceURI);
        // The collection fills the child before base processing. If neither LoadContent nor
        // WriteHeader has run first, this call throws NullReferenceException.
        relations.amsm(node);
        base.__nef2d127de37b942baad06145();
    }

    internal RelationshipCollection Relations()
    {
        return relations;
    }

    internal LayoutPart GetLinkedPart()
    {
        return (LayoutPart)dck(TextLineFormatCollection.b("࠸ࠣ࠵ऐऐगञ ", 1440997213), base.NamespaceURI);
    }
}
