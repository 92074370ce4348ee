/*
 * Holds one data point's settings (index, shape and text properties, marker, data label and
 * extension list), each read from the child element of the same name and written back in a fixed
 * order. Members whose element was absent stay null and are left out.
 */
using System.Xml;

/// <summary>
///  Contain the class for data point.
/// 
/// </summary>
class SeriesData : ChartElement
{
	internal IdValue Index;

	internal ShapeProperties ShapeProperties;

	internal TextBody TextProperties;

	internal Marker Marker;

	internal DataLabel3 DataLabel;

	internal ExtensionList ExtensionList;


	internal SeriesData()
	{
	}
	/// <summary>
	/// Writes index, shape properties, text properties, marker and data label under ElementIds
	/// byte_616 to byte_620; the extension list has no binary record.
	/// </summary>
	internal override byte[] Serialize()
	{
		this.vmethod_36(ElementIds.byte_616, Index);
		this.method_11(ElementIds.byte_617, ShapeProperties);
		this.vmethod_36(ElementIds.byte_618, TextProperties);
		this.vmethod_36(ElementIds.byte_619, Marker);
		this.vmethod_36(ElementIds.byte_620, DataLabel);
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		// The if-else chain acts as a switch on localName; a repeated element replaces the earlier
		// object and unknown children are ignored.
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			string localName = xmlNode.LocalName;
			if (!(localName == "idx"))
			{
				if (!(localName == "spPr"))
				{
					if (!(localName == "txPr"))
					{
						if (!(localName == "marker"))
						{
							if (!(localName == "dLbl"))
							{
								if (localName == "extLst")
								{
									ExtensionList = new ExtensionList();
									ExtensionList.vmethod_7(xmlNode);
								}
							}
							else
							{
								DataLabel = new DataLabel3();
								DataLabel.ReadXml(xmlNode);
							}
						}
						else
						{
							Marker = new Marker();
							Marker.ReadXml(xmlNode);
						}
					}
					else
					{
						// The text body is created with the name a:txPr, but ToXml writes it under
						// c:txPr.
						TextProperties = new TextBody("a:txPr");
						TextProperties.LoadXml(xmlNode);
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
				Index = new IdValue();
				Index.LoadFromXml(xmlNode);
			}
		}
	}

	/// <summary>
	/// Opening and closing tags are always written; children follow in the order idx, spPr, txPr,
	/// marker, dLbl, extLst.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Index != null)
		{
			stringBuilder_0.Append(Index.ToXml("c:idx"));
		}
		if (ShapeProperties != null)
		{
			stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		if (TextProperties != null)
		{
			stringBuilder_0.Append(TextProperties.ToXml("c:txPr"));
		}
		if (Marker != null)
		{
			stringBuilder_0.Append(Marker.ToXml("c:marker"));
		}
		if (DataLabel != null)
		{
			stringBuilder_0.Append(DataLabel.ToXml("c:dLbl"));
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
