/*
 * Serializes an array of chart values as XML. WriteValues opens one wrapping element and writes a
 * count, then writes one indexed item per value, and ConvertToString turns each value into its
 * text.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartSeriesWriter
{
    private void WriteValues(XmlWriter writer, object[] values, bool literal)
	{
		string elementName;
		int count = 0;
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (values == null)
		{
			throw new ArgumentNullException("");
		}
		// The wrapping element name depends on the literal flag and on whether the first value is
		// a string; an empty array throws at values[0] before anything is written.
		if (!literal)
		{
			if (values[0] is string)
			{
				elementName = "";
			}
			else
			{
				elementName = "";
			}
		}
		else
		{
			if (values[0] is string)
			{
				elementName = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
			}
			else
			{
				elementName = "ArrayOf";
			}
		}
		writer.WriteStartElement(elementName, "array");
		count = values.Length;
		ChartXmlHelper.ayfe(writer, "count", count.ToString());
		int i = 0;
		while (i < count)
		{
			writer.WriteStartElement("item", "");
			writer.WriteAttributeString("index", i.ToString());
			writer.WriteStartElement("value", "");
			writer.WriteString(this.ConvertToString(values[i]));
			writer.WriteEndElement();
			writer.WriteEndElement();
			i++;
		}
		writer.WriteEndElement();
	}
	private string ConvertToString(object value)
	{
		string text;
		// Null values give empty text. Doubles and floats go through XmlConvert so their text does
		// not follow the current culture, for example 1.5 gives "1.5" and positive infinity gives
		// "INF". Other types use their own ToString.
		if (value == null)
		{
			text = "";
		}
		else
		{
			if (value is double)
			{
				text = XmlConvert.ToString((double)value);
			}
			else
			{
				if (value is float)
				{
					text = XmlConvert.ToString((float)value);
				}
				else
				{
					text = value.ToString();
				}
			}
		}
		return text;
	}
	private delegate void SerieWriteCallback(XmlWriter writer, XlsChartSerie serie);
}
