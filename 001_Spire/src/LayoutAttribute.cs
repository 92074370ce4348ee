/*
 * Keeps a ChartLayoutType in LayoutValue and moves it between an XmlElementNode and the field.
 * Both methods first reach the node named by the static AttributeName, then pass the four-entry
 * valueOptions set with an attribute name. The enum goes in and out as an int.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

class LayoutAttribute
{
    /// <summary>
    /// With no initializer this starts at the enum's zero value, even though ReadLayout passes 3.
    /// </summary>
    internal ChartLayoutType LayoutValue;
    internal static string AttributeName;
    internal static readonly AttributeNameSet valueOptions;

    internal void ReadLayout(XmlElementNode node)
    {
        int key = 14;
        node = node.dck(AttributeName, node.NamespaceURI);
        // The int that dck returns is cast to ChartLayoutType with no check here.
        LayoutValue = (ChartLayoutType)node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 3);
    }

    internal void WriteLayout(XmlElementNode node)
    {
        int key = 8;
        node = node.dcl(AttributeName, node.NamespaceURI);
        node.dcl(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)LayoutValue);
    }

    static LayoutAttribute()
    {
        string[] names;
        int key = 9;
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names = new string[4];
        names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[3] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        // The four names are fixed once this constructor finishes, because valueOptions is
        // readonly.
        valueOptions = new AttributeNameSet(names);
    }
}
