// StyleBase3: the base of the style and paragraph-list elements read straight from an XmlReader that a part holds
// as a child (its owners keep one through a StyleCreator and a StyleSetter). It is an ElementBase; written from its
// callers, which hold it, create it through the factory delegate and write it.
using System.Xml;

internal abstract class StyleBase3 : ElementBase
{
    public delegate StyleBase3 StyleCreator();

    public delegate void StyleSetter(StyleBase3 value);

    protected StyleBase3()
    {
    }

    protected StyleBase3(XmlReader reader)
        : base(reader)
    {
    }
}
