/*
 * Keeps one ChartAxisType value in AxisValue and moves it to and from an XmlElementNode. Reading
 * and writing each first call a method with the static AttributeName and the node's namespace,
 * then work on the node that call returns. The static constructor fills AttributeName and the
 * three-entry valueOptions before either method can run. The enum travels as an int, cast on the
 * way in and out.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

class AxisAttribute
{
    internal ChartAxisType AxisValue;
    internal static string AttributeName;
    internal static readonly AttributeNameSet valueOptions;

    internal void ReadAxis(XmlElementNode node)
    {
        int key = 7;
        node = node.dck(AttributeName, node.NamespaceURI);
        // The int result is cast straight to ChartAxisType; the 0 passed last is the value
        // supplied to that call alongside the name set.
        AxisValue = (ChartAxisType)node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 0);
    }

    internal void WriteAxis(XmlElementNode node)
    {
        int key = 2;
        node = node.dcl(AttributeName, node.NamespaceURI);
        node.dcl(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)AxisValue);
    }

    static AxisAttribute()
    {
        string[] names;
        int key = 9;
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names = new string[3];
        names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        // valueOptions is readonly, so the three names are fixed once this constructor finishes.
        valueOptions = new AttributeNameSet(names);
    }
}
