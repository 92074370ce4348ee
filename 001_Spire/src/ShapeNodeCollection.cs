/*
 * Keeps ten ParagraphProperties2 wrappers, one per level, each over a child element found by the
 * matching RootNames entry. InitializeWrappers fills them after base setup; the save override
 * calls bbg with all of RootNames, then passes each level's element from
 * __n7902699be42c8a8e46fbbb45 to that level's SaveProperties.
 */
using System;
using System.Xml;

internal class ShapeNodeCollection : ElementNode
{
    /// <summary>
    /// Slot i pairs with RootNames[i]; length ten matches the 0 to 9 range the indexer accepts.
    /// </summary>
    private ParagraphProperties2[] levels = new ParagraphProperties2[10];

    public ShapeNodeCollection(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void InitializeWrappers()
    {
        base.InitializeWrappers();
        int index = 0;
        while (true)
        {
            if (index >= this.levels.Length)
            {
                return;
            }
            this.levels[index] = new ParagraphProperties2(this.bbg(ParagraphProperties2.RootNames[index], this.NamespaceURI));
            index++;
        }
    }

    internal override void __nef2d127de37b942baad06145()
    {
        this.bbg(ParagraphProperties2.RootNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 4));
        int index = 0;
        while (true)
        {
            if (index >= this.levels.Length)
            {
                // The base save runs only after all ten levels are written.
                base.__nef2d127de37b942baad06145();
                return;
            }
            ElementNode comment = this.__n7902699be42c8a8e46fbbb45(ParagraphProperties2.RootNames[index], this.NamespaceURI);
            this.levels[index].SaveProperties(comment);
            index++;
        }
    }

    public ParagraphProperties2 this[int level]
    {
        get
        {
            if (level >= 0 && level <= 9)
            {
                ElementNode comment = this.bbg(ParagraphProperties2.RootNames[level], this.NamespaceURI);
                // Builds a fresh wrapper over the looked-up element rather than returning the one
                // stored in levels.
                return new ParagraphProperties2(comment);
            }
            throw new IndexOutOfRangeException();
        }
    }
}
