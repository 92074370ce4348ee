/*
 * Loads and saves a 3D pie chart element. It keeps a list of ChartSeriesGroup items in csj, an
 * optional TimingAttributes in csi and one raw child node as ChartElement. ReadElement lets the
 * base class read first, then rebuilds csj from the node's children. The ElementNode overload of
 * __n5feceb66ffc86f38d952786c writes the base data, then csi, then each series, then ChartElement.
 * The chart type depends on whether any series has lwh set.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class Pie3DChartSerializer : ChartPartBase
{
    internal const string Pie3DChartName = "pie3DChart";

    internal ElementNode ChartElement;

    public Pie3DChartSerializer()
    {
    }

    internal override void ReadElement(ElementNode node)
    {
        base.ReadElement(node);
        ChartElement = node.bbg(AnimationEffectCollection.b("", 0), node.NamespaceURI);
        // Clearing first means a repeated read replaces the series instead of appending to them.
        // Each new series gets BuildListField pointing back to this serializer.
        csj.Clear();
        foreach (ElementNode seriesNode in node.bbj(ChartSeriesGroup.lwk, node.NamespaceURI))
        {
            ChartSeriesGroup series = new ChartSeriesGroup();
            series.ReadXml(seriesNode);
            series.BuildListField = this;
            csj.Add(series);
        }
        if (node.bbg(TimingAttributes.AttributeName, node.NamespaceURI) != null)
        {
            csi = new TimingAttributes();
            csi.LoadEnabled(node);
        }
    }

    internal override bool HasSeriesData
    {
        get
        {
            // A missing csi reads as false, and the setter creates csi on demand, so an assignment
            // always has somewhere to go.
            if (csi == null)
            {
                return false;
            }
            return csi.Enabled;
        }
        set
        {
            if (csi == null)
            {
                csi = new TimingAttributes();
            }
            csi.Enabled = value;
        }
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
    {
        node = node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 15), node.NamespaceURI);
        base.__n5feceb66ffc86f38d952786c(node);
        if (csi != null)
        {
            csi.SaveEnabled(node);
        }
        foreach (ChartSeriesGroup series in csj)
        {
            series.__n5feceb66ffc86f38d952786c(node);
        }
        if (ChartElement != null)
        {
            node.AppendChild(ChartElement);
        }
    }

    internal override AnimationNodeBase __n5feceb66ffc86f38d952786c()
    {
        ChartSeriesGroup series = new ChartSeriesGroup();
        csj.Add(series);
        return series;
    }

    internal override ChartType GetChartType()
    {
        foreach (ChartSeriesGroup series in csj)
        {
            if (series.lwh != null)
            {
                // A single series with lwh set makes the whole chart Pie3DExploded. With no
                // series, or with none set, the result is Pie3D.
                return ChartType.Pie3DExploded;
            }
        }
        return ChartType.Pie3D;
    }

    internal override void __n5feceb66ffc86f38d952786c(ChartType chartType, EffectCollectionSerializer effects)
    {
        // For Pie3DExploded, every existing series gets a new IntegerValueSerializer with value
        // 25. In every case csi is replaced by a new, enabled TimingAttributes.
        if (chartType == ChartType.Pie3DExploded)
        {
            foreach (ChartSeriesGroup series in csj)
            {
                series.lwh = new IntegerValueSerializer();
                series.lwh.Value = 25;
            }
        }
        csi = new TimingAttributes();
        csi.Enabled = true;
    }

    internal override bool __n4e07408562bedb8b60ce05c1
    {
        get
        {
            return true;
        }
    }
}
