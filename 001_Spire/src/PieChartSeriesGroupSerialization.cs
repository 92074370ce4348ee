/*
 * Reads and writes one float value, kept as an attribute on a single named child element whose
 * name is resolved once for the type.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

internal class PieChartSeriesGroupSerialization
{
    internal System.Single LineWidth;
    internal static System.String LineElementName;

    internal void ReadLine(ElementNode node)
    {
        node = node.GetChildElement(LineElementName, node.NamespaceURI);
        // Moves into the child element and reads the float, with 0 as the default when the
        // attribute is missing.
        LineWidth = node.ReadFloatAttribute(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 7), "", 0f);
    }

    internal void WriteLine(ElementNode node)
    {
        node = node.AppendChildElement(LineElementName, node.NamespaceURI);
        // The write passes float.NaN as its final argument, while ReadLine passes 0 as its
        // default.
        node.WriteFloatAttribute(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 8), "", LineWidth, float.NaN);
    }

    public PieChartSeriesGroupSerialization() : 
            base()
    {
    }
    static PieChartSeriesGroupSerialization()
    {
        // Runs once, before the type is first used; ReadLine and WriteLine both depend on this
        // element name.
        PieChartSeriesGroupSerialization.LineElementName = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("Spire.Presentation.Charts.Common.Slides.PieChart", 18);
    }
}
