/*
 * Loads and saves the doughnutChart element. ReadContent fills the optional option and hole parts,
 * a raw gapWidth node and the series list csj, and the save method writes them back under a
 * doughnutChart child. GetChartType, Exploded and the type setup method all read or change csj and
 * csi, which come from the base class.
 */
using System.Xml;
using Spire.Presentation.Charts;
internal class DoughnutChartSeries : ChartPartBase {
    internal const string DoughnutChartElement = "doughnutChart";
    internal ElementNode ExtensionList;
    internal ChartOptions ChartOptions;
    internal HoleFormat HoleFormat;
    internal override void ReadContent(ElementNode node) {
        base.ReadContent(node);
        // The gapWidth child is kept as a raw node and appended back unchanged, last, when saving.
        ExtensionList = node.bbg("gapWidth", node.NamespaceURI);
        if (node.bbg(ChartOptions.tcv, node.NamespaceURI) != null) {
            ChartOptions = new ChartOptions();
            ChartOptions.tcw(node);
        }
        if (node.bbg(HoleFormat.rme, node.NamespaceURI) != null) {
            HoleFormat = new HoleFormat();
            HoleFormat.rmf(node);
        }
        // Cleared first, so reading into the same object again replaces the series instead of
        // adding to them.
        csj.Clear();
        ElementNode[] seriesNodes = node.bbj(ChartSeriesGroup.lwk, node.NamespaceURI);
        foreach (ElementNode seriesNode in seriesNodes) {
            ChartSeriesGroup series = new ChartSeriesGroup();
            series.ReadXml(seriesNode);
            series.BuildListField = this;
            csj.Add(series);
        }
        if (node.bbg(TimingAttributes.AttributeName, node.NamespaceURI) != null) {
            csi = new TimingAttributes();
            csi.LoadEnabled(node);
        }
    }
    internal override void __n5feceb66ffc86f38d952786c(ElementNode node) {
        node = node.__n7902699be42c8a8e46fbbb45("doughnutChart", node.NamespaceURI);
        base.__n5feceb66ffc86f38d952786c(node);
        // After the base content, children go out as csi, series, options, hole and then the raw
        // node, whatever order they were read in.
        if (csi != null)
            csi.SaveEnabled(node);
        foreach (ChartSeriesGroup series in csj) {
            series.__n5feceb66ffc86f38d952786c(node);
        }
        if (ChartOptions != null)
            ChartOptions.tcx(node);
        if (HoleFormat != null)
            HoleFormat.rmg(node);
        if (ExtensionList != null)
            node.AppendChild((XmlNode)ExtensionList);
    }
    internal override AnimationNodeBase __n5feceb66ffc86f38d952786c() {
        ChartSeriesGroup series = new ChartSeriesGroup();
        // Appends an empty series to csj and returns it for the caller to fill.
        csj.Add(series);
        return series;
    }
    internal override Spire.Presentation.Charts.ChartType GetChartType() {
        // Only the first series decides the type, so csj must hold at least one series: a non-null
        // lwh there gives DoughnutExploded, otherwise Doughnut.
        if (((ChartSeriesGroup)csj[0]).lwh != null)
            return ChartType.DoughnutExploded;
        return ChartType.Doughnut;
    }
    internal override void __n5feceb66ffc86f38d952786c(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer serializer) {
        if (chartType == ChartType.DoughnutExploded) {
            foreach (ChartSeriesGroup series in csj) {
                // Only the exploded variant sets lwh to 25 on every series; for plain Doughnut any
                // existing lwh values stay as they are.
                series.lwh = new IntegerValueSerializer();
                series.lwh.Value = 25;
            }
        }
        // Options and hole are replaced even if already read, with tcu set to 0 and rmd set to 50.
        ChartOptions = new ChartOptions();
        ChartOptions.tcu = 0;
        HoleFormat = new HoleFormat();
        HoleFormat.rmd = 50;
        csi = new TimingAttributes();
        csi.Enabled = true;
    }
    internal override bool Exploded {
        get {
            // With no csi the chart reports not exploded; the setter creates csi when it is first
            // needed.
            if (csi == null)
                return false;
            return csi.Enabled;
        }
        set {
            if (csi == null)
                csi = new TimingAttributes();
            csi.Enabled = value;
        }
    }
}
