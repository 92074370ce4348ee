/*
 * Holds a TextEffectData. LoadStyle fills the given XML part from a built-in string and hands the
 * part's content to it, and WriteStyle writes it into an element.
 */
using System.Xml;
using System.IO;

internal class QuickStyleLoader
{
    internal const string DefaultStyleXml = "<dgm:styleDef xmlns:dgm=\"http://schemas.openxmlformats.org/drawingml/2006/diagram\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" uniqueId=\"urn:microsoft.com/office/officeart/2005/8/quickstyle/simple1\" />";

    internal TextEffectData StyleReader;

    internal QuickStyleLoader()
    {
        this.StyleReader = new TextEffectData();
    }

    internal void WriteStyle(ElementNode element)
    {
        this.StyleReader.WriteTo(element);
    }

    internal void LoadStyle(XmlPart part)
    {
        int index = 17;
        // The XML text comes from index 17, not from DefaultStyleXml.
        StringReader input = new StringReader(Spire.Presentation.Collections.AnimationEffectCollection.b("", index));
        part.Load(new XmlTextReader(input));
        this.StyleReader.__n5feceb66ffc86f38d952786c(part.hs());
    }
}
