/*
 * Models a surface chart group with the same layout as the 3D variant: optional wireframe flag,
 * series list, optional band formats, axis ids and extension list. Only the element ids passed in
 * ToBytes differ. Children are read in any order and written in the fixed order wireframe, series,
 * band formats, axis ids, extension list, with nulls skipped. The byte form has no step for the
 * extension list.
 */
using System.Collections.Generic;
using System.Xml;

class SurfaceChart : ChartElement
{
	internal BooleanValue Wireframe;

	internal List<ChartSeries6> Series;

	internal BandFormatList BandFormats;

	internal List<IdValue> AxisIds;

	internal ExtensionList ExtList;

	/// <summary>
	/// Both lists start empty so ReadXml can add to them and the writers need no null checks on the
	/// lists themselves.
	/// </summary>
	internal SurfaceChart()
	{
		Series = new List<ChartSeries6>();
		AxisIds = new List<IdValue>();
	}

	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_364, Wireframe);
		foreach (ChartSeries6 item in Series)
		{
			vmethod_36(ElementIds.byte_365, item);
		}
		vmethod_36(ElementIds.byte_366, BandFormats);
		foreach (IdValue item2 in AxisIds)
		{
			vmethod_36(ElementIds.byte_367, item2);
		}
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		ChartSeries6 item = default(ChartSeries6);
		IdValue item2 = default(IdValue);
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// Single-value children replace earlier ones of the same name, ser and axId children
			// append in document order, and unknown names are ignored.
			switch (childNode.LocalName)
			{
			case "wireframe":
				Wireframe = new BooleanValue();
				Wireframe.ReadXml(childNode);
				break;
			case "ser":
				item = new ChartSeries6();
				item.ReadXml(childNode);
				Series.Add(item);
				break;
			case "bandFmts":
				BandFormats = new BandFormatList();
				BandFormats.ReadXml(childNode);
				break;
			case "axId":
				item2 = new IdValue();
				item2.LoadFromXml(childNode);
				AxisIds.Add(item2);
				break;
			case "extLst":
				ExtList = new ExtensionList();
				ExtList.ReadXml(childNode);
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		int seriesIndex = 0;
		ChartSeries6 series = null;
		int axisIndex = 0;
		IdValue axisId = null;
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Wireframe != null)
		{
			stringBuilder_0.Append(Wireframe.ToXml("c:wireframe"));
		}
		// Series keep list order, each written as a c:ser element by its own ToXml, and null
		// entries are passed over.
		for (seriesIndex = 0; seriesIndex < Series.Count; seriesIndex++)
		{
			series = Series[seriesIndex];
			if (series != null)
			{
				stringBuilder_0.Append(series.ToXml("c:ser"));
			}
		}
		if (BandFormats != null)
		{
			stringBuilder_0.Append(BandFormats.ToXml("c:bandFmts"));
		}
		for (axisIndex = 0; axisIndex < AxisIds.Count; axisIndex++)
		{
			axisId = AxisIds[axisIndex];
			if (axisId != null)
			{
				stringBuilder_0.Append(axisId.ToXml("c:axId"));
			}
		}
		if (ExtList != null)
		{
			stringBuilder_0.Append(ExtList.ToXml("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
