/*
 * Wraps an optional shape-properties child for a gridlines element. ReadXml takes the first spPr
 * child and stops looking, so any later spPr is ignored. ToXml places the shape markup between the
 * opening and closing tags. GetBytes writes only that shape part.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class Gridlines : ChartElement
{
	internal ShapeProperties ShapeFormat;

	internal Gridlines()
	{
	}

	internal override byte[] GetBytes()
	{
		this.WriteShapeProperties(ElementIds.GridlinesShapeProperties, this.ShapeFormat);
		return this.writer.ToArray();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (object obj in node.ChildNodes)
		{
			XmlNode xmlNode = (XmlNode)obj;
			if ("spPr" == xmlNode.LocalName)
			{
				this.ShapeFormat = new ShapeProperties();
				this.ShapeFormat.ParseXml(xmlNode);
				// This break ends the scan of the remaining children once the first spPr has been
				// parsed.
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		this.xmlBuilder.Append("<").Append(elementName).Append(">");
		this.AppendChildXml(this.ShapeFormat, null);
		this.xmlBuilder.Append("</").Append(elementName).Append(">");
		return this.xmlBuilder.ToString();
	}
}
