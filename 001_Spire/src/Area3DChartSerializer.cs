/*
 * Reads and writes the XML of a three-dimensional area chart part. ReadChildren lets the base
 * class read first, then fills optional serializers from matching children, rebuilds SeriesList
 * from every series child and keeps one child element unparsed in Container. WriteChildren adds a
 * new child element and writes the non-null parts back in its own fixed order, with Container
 * last. The gap-depth and vary-colors accessors fall back to defaults when nothing was read or
 * set. GetChartType reads Grouping, so ReadChildren or SetChartType must have filled it first.
 */
using Spire.Presentation.Charts;
using System.Runtime.CompilerServices;

internal class Area3DChartSerializer : ChartPartBase
{
    internal const string Area3DChartName = "area3DChart";
    /// <summary>
    /// Axis, Depth and Grouping stay null unless a matching child was read or a setter ran; null
    /// parts are skipped on write.
    /// </summary>
    internal DataNodeSerializer Axis;
    /// <summary>
    /// A child element held as a raw node rather than parsed, and appended back unchanged as the
    /// last child on write.
    /// </summary>
    internal ElementNode Container;
    internal GapWidthSerializer Depth;
    internal AnimationSerializer2 Grouping;

    internal override void ReadChildren(ElementNode element)
    {
        int containerIndex = 3;
        // The base class reads its shared children before the fields specific to this part are
        // filled.
        base.ReadChildren(element);
        if (element.FindChild(DataNodeSerializer.nodeName, element.NamespaceURI) != null)
        {
            Axis = new DataNodeSerializer();
            Axis.ReadNode(element);
        }
        if (element.FindChild(GapWidthSerializer.GapWidthName, element.NamespaceURI) != null)
        {
            Depth = new GapWidthSerializer();
            Depth.ReadGapWidth(element);
        }
        if (element.FindChild(AnimationSerializer2.ElementName, element.NamespaceURI) != null)
        {
            Grouping = new AnimationSerializer2();
            Grouping.ReadElement(element);
        }
        // The list is cleared first, so reading the same object twice replaces the series rather
        // than adding duplicates.
        SeriesList.Clear();
        var nodes = element.FindChildren(AnimationEffectElement3.ElementName, element.NamespaceURI);
        for (var index = 0; index < nodes.Length; index++)
        {
            var node = nodes[index];
            var series = new AnimationEffectElement3();
            series.ReadXml(node);
            // Each series gets a back-reference to this chart part.
            series.BuildListField = this;
            SeriesList.Add(series);
        }
        // Null when no such child exists, in which case WriteChildren adds nothing for it.
        Container = element.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", containerIndex), element.NamespaceURI);
        if (element.FindChild(TimingAttributes.AttributeName, element.NamespaceURI) != null)
        {
            VaryColorsOption = new TimingAttributes();
            VaryColorsOption.LoadEnabled(element);
        }
    }

    [SpecialName]
    internal override bool GetVaryColors()
    {
        // With no vary-colors option read or set, the result is false.
        if (VaryColorsOption == null)
        {
            return false;
        }
        return VaryColorsOption.Enabled;
    }

    [SpecialName]
    internal override void SetVaryColors(bool value)
    {
        // The option is created on first set, so even setting false makes WriteChildren emit the
        // element afterwards.
        if (VaryColorsOption == null)
        {
            VaryColorsOption = new TimingAttributes();
        }
        VaryColorsOption.Enabled = value;
    }

    internal override void WriteChildren(ElementNode element)
    {
        int nameIndex = 10;
        // element now points at the new child, so the base class and every part below write inside
        // it rather than beside it.
        element = element.AddChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", nameIndex), element.NamespaceURI);
        base.WriteChildren(element);
        if (Grouping != null)
        {
            Grouping.WriteElement(element);
        }
        if (VaryColorsOption != null)
        {
            VaryColorsOption.SaveEnabled(element);
        }
        // Series are written after grouping and vary-colors and before axis and depth, which is
        // the order this method fixes regardless of read order.
        foreach (AnimationEffectElement3 series in SeriesList)
        {
            series.WriteXml(element);
        }
        if (Axis != null)
        {
            Axis.WriteNode(element);
        }
        if (Depth != null)
        {
            Depth.WriteGapWidth(element);
        }
        if (Container != null)
        {
            element.AppendChild(Container);
        }
    }

    [SpecialName]
    internal override int GetGapDepth()
    {
        // When no depth element was read or set, 150 is reported.
        if (Depth == null)
        {
            return 150;
        }
        return Depth.GapWidth;
    }

    [SpecialName]
    internal override void SetGapDepth(int value)
    {
        // A new serializer replaces any earlier one on every call.
        Depth = new GapWidthSerializer();
        Depth.GapWidth = value;
    }

    internal override AnimationNodeBase AddSeries()
    {
        var series = new AnimationEffectElement3();
        SeriesList.Add(series);
        return series;
    }

    internal override ChartType GetChartType()
    {
        // Stacked maps to Area3DStacked and PercentStacked to Area3D100PercentStacked; Standard
        // and any other grouping fall through to Area3D.
        if (Grouping.CurrentHandle == ChartGrouping.Stacked)
        {
            return ChartType.Area3DStacked;
        }
        if (Grouping.CurrentHandle == ChartGrouping.PercentStacked)
        {
            return ChartType.Area3D100PercentStacked;
        }
        return ChartType.Area3D;
    }

    internal override void SetChartType(ChartType chartType, EffectCollectionSerializer effects)
    {
        // Grouping is rebuilt on each call; a chart type outside the three area-3D types leaves
        // the new serializer's CurrentHandle at its initial value.
        Grouping = new AnimationSerializer2();
        if (chartType == ChartType.Area3D)
        {
            Grouping.CurrentHandle = ChartGrouping.Standard;
        }
        else if (chartType == ChartType.Area3DStacked)
        {
            Grouping.CurrentHandle = ChartGrouping.Stacked;
        }
        else if (chartType == ChartType.Area3D100PercentStacked)
        {
            Grouping.CurrentHandle = ChartGrouping.PercentStacked;
        }
    }

    [SpecialName]
    internal override bool IsThreeDimensional()
    {
        return true;
    }
}
