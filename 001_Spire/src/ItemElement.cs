// ItemElement: an element of the reader-based model (the items of ItemList2 and the three items of FrameElement).
// Written from its callers, which create it, read it and write it under the name they give; no caller reads its
// values, so it is kept as it was read (RetainedElement).
using System.Xml;

internal class ItemElement : RetainedElement
{
    public ItemElement()
    {
    }

    public ItemElement(XmlReader reader)
        : base(reader)
    {
    }

    public delegate ItemElement ItemFactory();

    public delegate ItemElement ItemCreator();

    public delegate void ItemHandler(ItemElement item);
}
