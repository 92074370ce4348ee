/*
 * Keeps a ChartDisplayUnitType and moves it between an XmlElementNode and the DisplayUnit field.
 * Reading and writing both first reach the node named by AttributeName, then pass the private
 * ten-entry valueOptions set with an attribute name and the enum as an int. The static constructor
 * builds that set once.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

class DisplayUnitAttribute
{
    /// <summary>
    /// With no initializer this starts at the enum's zero value, the same number ReadDisplayUnit
    /// passes as its last argument.
    /// </summary>
    internal Spire.Presentation.Charts.ChartDisplayUnitType DisplayUnit;
    internal static string AttributeName;
    private static readonly AttributeNameSet valueOptions;

    internal void ReadDisplayUnit(XmlElementNode node)
    {
        int key = 17;
        node = node.dck(AttributeName, node.NamespaceURI);
        // The returned int is cast to the enum without a range check here, so its range depends on
        // what dck returns.
        DisplayUnit = (Spire.Presentation.Charts.ChartDisplayUnitType)node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 0);
    }

    internal void WriteDisplayUnit(XmlElementNode node)
    {
        int key = 17;
        node = node.dcl(AttributeName, node.NamespaceURI);
        node.dcl(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)DisplayUnit);
    }

    static DisplayUnitAttribute()
    {
        string[] names;
        int key = 11;
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names = new string[10];
        // Entry 0 is the empty string, while entries 1 to 9 come from b; the set therefore holds
        // ten names, one of them empty.
        names[0] = "";
        names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[3] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[4] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[5] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[6] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[7] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[8] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[9] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        // Being private, this set is used only by the two methods above.
        valueOptions = new AttributeNameSet(names);
    }
}
