/*
 * Reads and writes a RadarStyle value as a named enum attribute on one child element. The mapping
 * between names and enum positions comes from the static TitleOptions list, built once.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

internal class RadarChartSettings
{
    internal static System.String TitleElementName;
    /// <summary>
    /// The position of each name in this list is the integer that gets cast to and from RadarStyle.
    /// </summary>
    internal static readonly NamedIndexList TitleOptions;

    internal void ReadTitle(ElementNode node)
    {
        node = node.GetChildElement(TitleElementName, node.NamespaceURI);
        // The integer returned by the lookup is cast straight to RadarStyle, so the list order
        // must match the enum order.
        TitleLayout = (RadarStyle)node.ReadEnumAttribute(TitleOptions, Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 0), "", 2);
    }

    internal void WriteTitle(ElementNode node)
    {
        node = node.AppendChildElement(TitleElementName, node.NamespaceURI);
        node.WriteEnumAttribute(TitleOptions, Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 4), "", (int)TitleLayout, 2);
    }

    /// <summary>
    /// Holds Filled until ReadTitle runs or the field is assigned.
    /// </summary>
    internal RadarStyle TitleLayout = RadarStyle.Filled;

    public RadarChartSettings() : 
            base()
    {
    }
    static RadarChartSettings()
    {
        RadarChartSettings.TitleElementName = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("Spire.Presentation.Charts.Common.Slides.DPT_SCHEMA", 3);
        // Exactly three names are created, filling indexes 0 to 2; reordering them changes how
        // stored values map to RadarStyle.
        string[] names = new string[3];
        names[0] = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 3);
        names[1] = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 3);
        names[2] = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 3);
        RadarChartSettings.TitleOptions = new NamedIndexList(names);
    }
}
