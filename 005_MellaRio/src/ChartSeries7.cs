/*
 * Represents one chart data series. It holds index, order, text, shape properties, picture
 * options, per-point overrides, labels, trendlines, error bars, category source, values and
 * extensions. ReadXml creates one child object per recognised child element and lets it parse
 * itself, using whichever parse method that type exposes (ReadXml, LoadFromXml or ParseXml).
 * ToXmlString and ToBytes then walk the same fields in one fixed order. ChartSeries7 is the
 * element type of the Series lists in Area3DChart and AreaChart3, whose writers call ToXmlString
 * on each entry with the tag c:ser.
 */
using System.Collections.Generic;
using System.Xml;

class ChartSeries7 : ChartElement
{
	/// <summary>
	/// Both idx and order are IdValue objects, loaded with LoadFromXml and written under c:idx and
	/// c:order respectively.
	/// </summary>
	internal IdValue Index;

	internal IdValue Order;

	internal SeriesText Text;

	internal ShapeProperties SeriesShape;

	internal PictureOptions PictureOptions;

	/// <summary>
	/// Only this list and the two below are created by the constructor. Every single-valued field
	/// stays null until its child element is read.
	/// </summary>
	internal List<DataPoint3> DataPoints;

	internal DataLabels Labels;

	internal List<Trendline> Trendlines;

	internal List<ErrorBars> ErrorBarList;

	internal CategorySource Categories;

	/// <summary>
	/// The val child is held as an ErrorAmount and written back under c:val.
	/// </summary>
	internal ErrorAmount Values;

	internal ExtensionList Extensions;

	internal ChartSeries7()
	{
		DataPoints = new List<DataPoint3>();
		Trendlines = new List<Trendline>();
		ErrorBarList = new List<ErrorBars>();
	}

	/// <summary>
	/// SeriesShape is passed through method_11 rather than vmethod_36. The remaining scalars go
	/// through vmethod_36 and the three lists through vmethod_37, each under its own ElementIds
	/// key.
	/// </summary>
	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_554, Index);
		vmethod_36(ElementIds.byte_555, Order);
		vmethod_36(ElementIds.byte_556, Text);
		method_11(ElementIds.byte_557, SeriesShape);
		vmethod_36(ElementIds.byte_558, PictureOptions);
		vmethod_37(ElementIds.byte_559, DataPoints);
		vmethod_36(ElementIds.byte_560, Labels);
		vmethod_37(ElementIds.byte_561, Trendlines);
		vmethod_37(ElementIds.byte_562, ErrorBarList);
		vmethod_36(ElementIds.byte_563, Categories);
		vmethod_36(ElementIds.byte_564, Values);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode xmlNode_0)
	{
		// The base class parses the series node itself before its children are examined.
		base.vmethod_7(xmlNode_0);
		foreach (XmlNode childNode in xmlNode_0.ChildNodes)
		{
			string text = childNode.LocalName;
			// The hash picks a case and the string comparison confirms it. Unrecognised children
			// are ignored, and a repeated single-valued child overwrites the earlier one.
			switch (NameHasher.smethod_0(text))
			{
			case 2244988232u:
				if (text == "idx")
				{
					Index = new IdValue();
					Index.LoadFromXml(childNode);
				}
				break;
			case 3849979031u:
				if (text == "dPt")
				{
					// Every dPt child becomes its own entry, appended in the order it appears.
					DataPoint3 dataPoint = new DataPoint3();
					dataPoint.ReadXml(childNode);
					DataPoints.Add(dataPoint);
				}
				break;
			case 3636786672u:
				if (text == "dLbls")
				{
					Labels = new DataLabels();
					Labels.ReadXml(childNode);
				}
				break;
			case 1932267671u:
				if (text == "order")
				{
					Order = new IdValue();
					Order.LoadFromXml(childNode);
				}
				break;
			case 3420898462u:
				if (text == "errBars")
				{
					ErrorBars errorBars = new ErrorBars();
					errorBars.LoadFromXml(childNode);
					ErrorBarList.Add(errorBars);
				}
				break;
			case 2485516156u:
				if (text == "val")
				{
					Values = new ErrorAmount();
					Values.LoadFromXml(childNode);
				}
				break;
			case 777508719u:
				if (text == "extLst")
				{
					Extensions = new ExtensionList();
					Extensions.vmethod_7(childNode);
				}
				break;
			case 1363500993u:
				if (text == "tx")
				{
					Text = new SeriesText();
					Text.ReadXml(childNode);
				}
				break;
			case 108289031u:
				if (text == "cat")
				{
					Categories = new CategorySource();
					Categories.LoadFromXml(childNode);
				}
				break;
			case 3597540906u:
				if (text == "trendline")
				{
					Trendline trendline = new Trendline();
					trendline.ReadXml(childNode);
					Trendlines.Add(trendline);
				}
				break;
			case 3695466865u:
				if (text == "pictureOptions")
				{
					PictureOptions = new PictureOptions();
					PictureOptions.ReadXml(childNode);
				}
				break;
			case 187049056u:
				if (text == "spPr")
				{
					SeriesShape = new ShapeProperties();
					SeriesShape.ParseXml(childNode);
				}
				break;
			}
		}
	}

	internal override string ToXmlString(string tagName)
	{
		// The output order is fixed whatever the input order was. For example, if val appears
		// before idx in the source, idx is still written first and val last before extLst.
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(tagName);
		stringBuilder_0.Append(">");
		if (Index != null)
		{
			stringBuilder_0.Append(Index.ToXml("c:idx"));
		}
		if (Order != null)
		{
			stringBuilder_0.Append(Order.ToXml("c:order"));
		}
		if (Text != null)
		{
			stringBuilder_0.Append(Text.ToXml("c:tx"));
		}
		if (SeriesShape != null)
		{
			// No tag name is passed here, so the element name comes from ShapeProperties.vmethod_5
			// itself.
			stringBuilder_0.Append(SeriesShape.vmethod_5());
		}
		if (PictureOptions != null)
		{
			stringBuilder_0.Append(PictureOptions.ToXml("c:pictureOptions"));
		}
		for (int i = 0; i < DataPoints.Count; i++)
		{
			DataPoint3 dataPoint = DataPoints[i];
			// In this loop and the two below, null entries are skipped.
			if (dataPoint != null)
			{
				stringBuilder_0.Append(dataPoint.ToXml("c:dPt"));
			}
		}
		if (Labels != null)
		{
			stringBuilder_0.Append(Labels.ToXml("c:dLbls"));
		}
		for (int j = 0; j < Trendlines.Count; j++)
		{
			Trendline trendline = Trendlines[j];
			if (trendline != null)
			{
				stringBuilder_0.Append(trendline.ToXml("c:trendline"));
			}
		}
		for (int k = 0; k < ErrorBarList.Count; k++)
		{
			ErrorBars errorBars = ErrorBarList[k];
			if (errorBars != null)
			{
				stringBuilder_0.Append(errorBars.ToXmlString("c:errBars"));
			}
		}
		if (Categories != null)
		{
			stringBuilder_0.Append(Categories.ToXmlString("c:cat"));
		}
		if (Values != null)
		{
			stringBuilder_0.Append(Values.ToXmlString("c:val"));
		}
		if (Extensions != null)
		{
			stringBuilder_0.Append(Extensions.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(tagName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
