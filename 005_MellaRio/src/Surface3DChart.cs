/*
 * Models a 3D surface chart group: an optional wireframe flag, a list of series, an optional band
 * format list, axis ids and an extension list. ReadXml takes children in any order. ToXml writes
 * the present fields in a fixed order (wireframe, series, band formats, axis ids, extension list)
 * and skips nulls. ToBytes follows the same order but leaves out the extension list.
 */
using System.Collections.Generic;
using System.Xml;

class Surface3DChart : ChartElement
{
	internal BooleanValue Wireframe;

	internal List<ChartSeries6> Series;

	internal BandFormatList BandFormats;

	internal List<IdValue> AxisIds;

	internal ExtensionList ExtList;

	/// <summary>
	/// The lists start empty so ReadXml can append and both writers can iterate without null
	/// checks.
	/// </summary>
	internal Surface3DChart()
	{
		Series = new List<ChartSeries6>();
		AxisIds = new List<IdValue>();
	}

	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_378, Wireframe);
		foreach (ChartSeries6 item in Series)
		{
			vmethod_36(ElementIds.byte_379, item);
		}
		vmethod_36(ElementIds.byte_380, BandFormats);
		foreach (IdValue item2 in AxisIds)
		{
			vmethod_36(ElementIds.byte_381, item2);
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
			// Wireframe, bandFmts and extLst replace any earlier value, while ser and axId append
			// in document order. Other names are skipped.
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
		// Each series is written through its own ToXml under the c:ser name, so its fields appear
		// in that type's fixed order inside the element.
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
