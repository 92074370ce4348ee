/// <summary>
/// Reads and writes an area chart's element. ReadXml keeps each optional child block it finds:
/// data, grouping options, a raw child node and an option block stored in csi. It also turns every
/// series child into an AnimationEffectElement3 held in csj. The write method rebuilds one element
/// with the base content first and then options, csi, series, data and the raw node, in that order
/// whatever the read order was. The grouping in areaOptions picks Stacked, 100% stacked or plain
/// Area. Drop-line visibility reads csi, and the setter creates csi when it is missing.
/// </summary>
internal class AreaChart : ChartPartBase
{
	internal const string AreaChartTypeName = "areaChart";

	internal DataNodeSerializer seriesData;

	internal ElementNode chartElement;

	internal AnimationSerializer2 areaOptions;

	internal override void ReadXml(ElementNode element)
	{
		base.ReadXml(element);
		// Each optional block is parsed only when its child exists, so a missing block leaves its
		// field null and the write step skips it.
		if (element.bbg(DataNodeSerializer.AxisElementName, element.NamespaceURI) != null)
		{
			seriesData = new DataNodeSerializer();
			seriesData.ReadNode(element);
		}
		// The node is kept as found, or null, and is appended back unchanged at the end of the
		// write.
		chartElement = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), element.NamespaceURI);
		if (element.bbg(AnimationSerializer2.GroupingElementName, element.NamespaceURI) != null)
		{
			areaOptions = new AnimationSerializer2();
			areaOptions.ReadElement(element);
		}
		// Clearing first makes a repeated ReadXml replace the series list rather than add to it.
		csj.Clear();
		ElementNode[] seriesNodes = element.bbj(AnimationEffectElement3.SeriesElementName, element.NamespaceURI);
		for (int i = 0; i < seriesNodes.Length; i++)
		{
			AnimationEffectElement3 series = new AnimationEffectElement3();
			series.ReadXml(seriesNodes[i]);
			// Each parsed series gets a reference back to this chart.
			series.BuildListField = this;
			csj.Add(series);
		}
		if (element.bbg(TimingAttributes.OptionElementName, element.NamespaceURI) != null)
		{
			csi = new TimingAttributes();
			csi.LoadEnabled(element);
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode parent)
	{
		// Creates the chart's own child under parent, so base content goes inside it rather than
		// beside it.
		ElementNode element = parent.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), parent.NamespaceURI);
		base.__n5feceb66ffc86f38d952786c(element);
		if (areaOptions != null)
		{
			areaOptions.WriteElement(element);
		}
		if (csi != null)
		{
			csi.SaveEnabled(element);
		}
		foreach (AnimationEffectElement3 series in csj)
		{
			series.__n5feceb66ffc86f38d952786c(element);
		}
		if (seriesData != null)
		{
			seriesData.WriteNode(element);
		}
		if (chartElement != null)
		{
			element.AppendChild(chartElement);
		}
	}

	internal override bool IsDropLinesVisible()
	{
		if (csi == null)
		{
			return false;
		}
		return csi.Enabled;
	}

	internal override void __n5feceb66ffc86f38d952786c(bool value)
	{
		// csi is created on demand so the flag can be stored even when no option block was read.
		if (csi == null)
		{
			csi = new TimingAttributes();
		}
		csi.Enabled = value;
	}

	internal override AnimationNodeBase __n5feceb66ffc86f38d952786c()
	{
		// The empty series goes after any existing ones and is returned for the caller to fill.
		AnimationEffectElement3 series = new AnimationEffectElement3();
		csj.Add(series);
		return series;
	}

	internal override Spire.Presentation.Charts.ChartType GetChartType()
	{
		// Any grouping other than the two stacked kinds, Standard included, falls through to plain
		// Area; PercentStacked, for example, gives Area100PercentStacked.
		if (areaOptions.CurrentHandle == ChartGrouping.Stacked)
		{
			return Spire.Presentation.Charts.ChartType.AreaStacked;
		}
		if (areaOptions.CurrentHandle == ChartGrouping.PercentStacked)
		{
			return Spire.Presentation.Charts.ChartType.Area100PercentStacked;
		}
		return Spire.Presentation.Charts.ChartType.Area;
	}

	internal override void __n5feceb66ffc86f38d952786c(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer serializer)
	{
		// A fresh options object replaces the old one on each call; a chart type outside the three
		// area types leaves CurrentHandle at its default.
		areaOptions = new AnimationSerializer2();
		if (chartType == Spire.Presentation.Charts.ChartType.AreaStacked)
		{
			areaOptions.CurrentHandle = ChartGrouping.Stacked;
		}
		if (chartType == Spire.Presentation.Charts.ChartType.Area100PercentStacked)
		{
			areaOptions.CurrentHandle = ChartGrouping.PercentStacked;
		}
		if (chartType == Spire.Presentation.Charts.ChartType.Area)
		{
			areaOptions.CurrentHandle = ChartGrouping.Standard;
		}
	}
}
