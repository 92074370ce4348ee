/*
 * Models a 3D line chart part. ReadXml fills optional helper serializers, the series list and the
 * vary-colors option from the chart element, and the writer rebuilds that element in a fixed
 * order. A helper exists only when its element was read, or when a setter or the setup override
 * created it, and the writer skips any helper that is null. Series read from XML get this chart as
 * their owner, while series added through the factory override do not.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal class Line3DChart : ChartPartBase
{
	internal const string Line3DChartKey = "line3DChart";

	internal DataNodeSerializer dataNodeSerializer;

	internal ElementNode chartNode;

	internal GapWidthSerializer view3D;

	internal AnimationSerializer2 axis;

	internal override void ReadXml(ElementNode node)
	{
		base.ReadXml(node);
		if (node.bbg(DataNodeSerializer.AxisElementName, node.NamespaceURI) != null)
		{
			dataNodeSerializer = new DataNodeSerializer();
			dataNodeSerializer.ReadNode(node);
		}
		chartNode = node.bbg(AnimationEffectCollection.b("", 4), node.NamespaceURI);
		if (node.bbg(GapWidthSerializer.DepthElementName, node.NamespaceURI) != null)
		{
			view3D = new GapWidthSerializer();
			view3D.ReadGapWidth(node);
		}
		if (node.bbg(AnimationSerializer2.GroupingElementName, node.NamespaceURI) != null)
		{
			axis = new AnimationSerializer2();
			axis.ReadElement(node);
		}
		// The series list is cleared first, so repeated reads do not add to series from an earlier
		// call.
		csj.Clear();
		ElementNode[] seriesNodes = node.bbj(ChartSeries3.fwa, node.NamespaceURI);
		for (int index = 0; index < seriesNodes.Length; index++)
		{
			ChartSeries3 series = new ChartSeries3();
			series.ReadXml(seriesNodes[index]);
			// Links each series read here back to this chart.
			series.BuildListField = this;
			csj.Add(series);
		}
		if (node.bbg(TimingAttributes.OptionElementName, node.NamespaceURI) != null)
		{
			csi = new TimingAttributes();
			csi.LoadEnabled(node);
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
	{
		// Creates the chart element under node first. Base content and every part below are
		// written inside it, in this order: grouping, vary colors, series, data node, view3D, then
		// the raw chartNode last.
		node = node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 4), node.NamespaceURI);
		base.__n5feceb66ffc86f38d952786c(node);
		if (axis != null)
		{
			axis.WriteElement(node);
		}
		if (csi != null)
		{
			csi.SaveEnabled(node);
		}
		foreach (ChartSeries3 series in csj)
		{
			series.__n5feceb66ffc86f38d952786c(node);
		}
		if (dataNodeSerializer != null)
		{
			dataNodeSerializer.WriteNode(node);
		}
		if (view3D != null)
		{
			view3D.WriteGapWidth(node);
		}
		if (chartNode != null)
		{
			node.AppendChild(chartNode);
		}
	}

	internal override int Perspective
	{
		get
		{
			// With no stored GapWidthSerializer, the value reads as 150.
			if (view3D == null)
			{
				return 150;
			}
			return view3D.GapWidth;
		}
		set
		{
			(view3D = new GapWidthSerializer()).GapWidth = value;
		}
	}

	internal override AnimationNodeBase __n5feceb66ffc86f38d952786c()
	{
		ChartSeries3 series = new ChartSeries3();
		csj.Add(series);
		return series;
	}

	internal override ChartType ChartKind()
	{
		return ChartType.Line3D;
	}

	internal override void __n5feceb66ffc86f38d952786c(ChartType chartType, EffectCollectionSerializer effects)
	{
		// Ignores both arguments and sets the grouping to Standard.
		axis = new AnimationSerializer2();
		axis.CurrentHandle = ChartGrouping.Standard;
	}

	internal override bool VaryColors
	{
		get
		{
			// Reads false until a TimingAttributes object exists, which comes either from reading
			// its element or from the setter below.
			if (csi == null)
			{
				return false;
			}
			return csi.Enabled;
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(bool value)
	{
		// Creates the option object on first use, so the value is written on the next save.
		if (csi == null)
		{
			csi = new TimingAttributes();
		}
		csi.Enabled = value;
	}

	internal override bool __n4e07408562bedb8b60ce05c1
	{
		get
		{
			return true;
		}
	}

	public Line3DChart()
	{
	}
}
