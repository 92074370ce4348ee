/*
 * Keeps the legend position as a ChartLegendPositionType that starts at Right. Reading and writing
 * both reach the node named by the static AttributeName. They then pass the five-entry
 * valueOptions set with an attribute name and the enum as an int. The static constructor fills the
 * name and the set before any instance method runs.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

class LegendPositionAttribute
{
    internal static string AttributeName;
    internal static readonly AttributeNameSet valueOptions;
    /// <summary>
    /// Right is the field's value until ReadPosition assigns whatever int dck returns.
    /// </summary>
    internal Spire.Presentation.Charts.ChartLegendPositionType PositionValue = Spire.Presentation.Charts.ChartLegendPositionType.Right;

    internal void ReadPosition(XmlElementNode node)
    {
        int key = 17;
        node = node.dck(AttributeName, node.NamespaceURI);
        // The last argument is 2, and the returned int is cast to the enum without a check here.
        PositionValue = (Spire.Presentation.Charts.ChartLegendPositionType)node.dck(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 2);
    }

    internal void WritePosition(XmlElementNode node)
    {
        int key = 13;
        node = node.dcl(AttributeName, node.NamespaceURI);
        // The current position is always written, even when it is still Right.
        node.dcl(valueOptions, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)PositionValue);
    }

    static LegendPositionAttribute()
    {
        string[] names;
        int key = 18;
        AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names = new string[5];
        names[0] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[1] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[2] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[3] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        names[4] = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        // The set is readonly and holds exactly the five names built above.
        valueOptions = new AttributeNameSet(names);
    }
}
