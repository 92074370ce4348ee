/*
 * Reads and writes a chart data table's settings: four BooleanValue flags, shape and text
 * formatting, and an extension list. Each stays null until its child element appears. ReadXml
 * dispatches on child local names, ignores unknown ones, and lets a repeated name replace the
 * earlier object. ToXml writes the non-null children in fixed order inside the given element.
 * GetBytes writes the four flags and the two formatting parts through the shared writer under
 * numeric ids.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class DataTable2 : ChartElement
{
	/// <summary>
	/// Read from showHorzBorder. The next three flags map the same way to showVertBorder,
	/// showOutline and showKeys.
	/// </summary>
	internal BooleanValue ShowHorzBorder;

	internal BooleanValue ShowVertBorder;

	internal BooleanValue ShowOutline;

	internal BooleanValue ShowKeys;

	internal ShapeProperties ShapeFormat;

	internal TextBody TextFormat;

	internal ExtensionList Extensions;

	/// <summary>
	/// Writes the flags, then shape properties through the dedicated shape writer, then the text
	/// body. The bytes come from the accumulated writer.
	/// </summary>
	internal override byte[] GetBytes()
	{
		this.WriteElement(ElementIds.DataTableShowHorzBorder, this.ShowHorzBorder);
		this.WriteElement(ElementIds.DataTableShowVertBorder, this.ShowVertBorder);
		this.WriteElement(ElementIds.DataTableShowOutline, this.ShowOutline);
		this.WriteElement(ElementIds.DataTableShowKeys, this.ShowKeys);
		this.WriteShapeProperties(ElementIds.DataTableShapeProperties, this.ShapeFormat);
		this.WriteElement(ElementIds.DataTableTextProperties, this.TextFormat);
		return this.writer.ToArray();
	}

	internal override void ReadXml(XmlNode node)
	{
		// The base class processes the node before the child elements are examined.
		base.ReadXml(node);
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			switch (xmlNode.LocalName)
			{
			case "showHorzBorder":
				this.ShowHorzBorder = new BooleanValue();
				this.ShowHorzBorder.ReadXml(xmlNode);
				break;
			case "showVertBorder":
				this.ShowVertBorder = new BooleanValue();
				this.ShowVertBorder.ReadXml(xmlNode);
				break;
			case "showOutline":
				this.ShowOutline = new BooleanValue();
				this.ShowOutline.ReadXml(xmlNode);
				break;
			case "showKeys":
				this.ShowKeys = new BooleanValue();
				this.ShowKeys.ReadXml(xmlNode);
				break;
			case "spPr":
				this.ShapeFormat = new ShapeProperties();
				this.ShapeFormat.ParseXml(xmlNode);
				break;
			case "txPr":
				// Created under the name a:txPr, then written back as c:txPr by ToXml.
				this.TextFormat = new TextBody("a:txPr");
				this.TextFormat.LoadXml(xmlNode);
				break;
			case "extLst":
				this.Extensions = new ExtensionList();
				this.Extensions.ReadXml(xmlNode);
				break;
			}
		}
	}

	/// <summary>
	/// Opening tag, then the present children in schema order, then the closing tag. The whole
	/// builder content is returned.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		base.xmlBuilder.Append("<");
		base.xmlBuilder.Append(elementName);
		base.xmlBuilder.Append(">");
		if (this.ShowHorzBorder != null)
		{
			base.xmlBuilder.Append(this.ShowHorzBorder.ToXml("c:showHorzBorder"));
		}
		if (this.ShowVertBorder != null)
		{
			base.xmlBuilder.Append(this.ShowVertBorder.ToXml("c:showVertBorder"));
		}
		if (this.ShowOutline != null)
		{
			base.xmlBuilder.Append(this.ShowOutline.ToXml("c:showOutline"));
		}
		if (this.ShowKeys != null)
		{
			base.xmlBuilder.Append(this.ShowKeys.ToXml("c:showKeys"));
		}
		if (this.ShapeFormat != null)
		{
			// Shape properties are rendered by their own GetElementName method rather than by
			// ToXml with a name.
			base.xmlBuilder.Append(this.ShapeFormat.GetElementName());
		}
		if (this.TextFormat != null)
		{
			base.xmlBuilder.Append(this.TextFormat.ToXml("c:txPr"));
		}
		if (this.Extensions != null)
		{
			base.xmlBuilder.Append(this.Extensions.ToXml("c:extLst"));
		}
		base.xmlBuilder.Append("</");
		base.xmlBuilder.Append(elementName);
		base.xmlBuilder.Append(">");
		return base.xmlBuilder.ToString();
	}
}
