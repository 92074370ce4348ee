/*
 * Holds a surface's thickness, shape properties, picture options and extension list, read from
 * matching child elements and written back in one fixed order, with absent members left null and
 * skipped.
 */
using System.Xml;

/// <summary>
///  Contain the class for surface settings.
/// 
/// </summary>
class Surface : ChartElement
{
	internal Thickness Thickness;

	internal ShapeProperties ShapeProperties;

	internal PictureOptions PictureOptions;

	internal ExtensionList ExtensionList;


	internal Surface()
	{
	}

	/// <summary>
	/// Only thickness, shape properties and picture options reach the binary form; unlike PlotArea,
	/// a null ShapeProperties is passed to method_11 as it is, not replaced.
	/// </summary>
	internal override byte[] Serialize()
	{
		this.vmethod_36(ElementIds.byte_600, Thickness);
		this.method_11(ElementIds.byte_601, ShapeProperties);
		this.vmethod_36(ElementIds.byte_602, PictureOptions);
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		// A repeated child replaces the earlier object, and any other element name is ignored.
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			string localName = xmlNode.LocalName;
			if (!(localName == "thickness"))
			{
				if (!(localName == "spPr"))
				{
					if (!(localName == "pictureOptions"))
					{
						if (localName == "extLst")
						{
							ExtensionList = new ExtensionList();
							ExtensionList.vmethod_7(xmlNode);
						}
					}
					else
					{
						PictureOptions = new PictureOptions();
						PictureOptions.ReadXml(xmlNode);
					}
				}
				else
				{
					ShapeProperties = new ShapeProperties();
					ShapeProperties.ParseXml(xmlNode);
				}
			}
			else
			{
				Thickness = new Thickness();
				Thickness.LoadFromXml(xmlNode);
			}
		}
	}

	/// <summary>
	/// Output order is thickness, spPr, pictureOptions, extLst, between outer tags that are written
	/// even when nothing is inside.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Thickness != null)
		{
			stringBuilder_0.Append(Thickness.ToXml("c:thickness"));
		}
		if (ShapeProperties != null)
		{
			stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		if (PictureOptions != null)
		{
			stringBuilder_0.Append(PictureOptions.ToXml("c:pictureOptions"));
		}
		if (ExtensionList != null)
		{
			stringBuilder_0.Append(ExtensionList.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
