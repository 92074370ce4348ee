/*
 * Holds a chart title's layout, text, number format, shape properties, text properties and
 * extension list, each read from a child element of the same local name. LoadFromXml creates one
 * object per recognised child and delegates parsing to that object's own reader, which differs by
 * type (ReadFromXml, ReadXml, vmethod_7, ParseXml, LoadXml). ToXmlString rebuilds the element from
 * whichever fields are non-null, in a fixed order. ToBinary writes five of the six fields with
 * their ElementIds tags; the extension list appears only in the XML form.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class ChartTitle : ChartElement
{
	internal Layout2 Layout;

	internal TitleText Text;

	internal NumberFormat2 NumberFormat;

	internal ShapeProperties ShapeProperties;

	internal TextBody TextProperties;

	internal ExtensionList ExtensionList;

	internal ChartTitle()
	{
	}

	/// <summary>
	/// Shape properties go through method_11 instead of vmethod_36. ExtensionList has no tag here,
	/// so a binary round trip does not carry it.
	/// </summary>
	internal override byte[] ToBinary()
	{
		vmethod_36(ElementIds.byte_312, Layout);
		vmethod_36(ElementIds.byte_313, Text);
		vmethod_36(ElementIds.byte_314, NumberFormat);
		method_11(ElementIds.byte_315, ShapeProperties);
		vmethod_36(ElementIds.byte_316, TextProperties);
		return class61_0.method_92();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		XmlNodeList childNodes = node.ChildNodes;
		if (childNodes != null)
		{
			XmlNodeList xmlNodeLists = childNodes;
			for (int i = 0; i < xmlNodeLists.Count; i++)
			{
				XmlNode item = xmlNodeLists[i];
				string localName = item.LocalName;
				// Each recognised child replaces any earlier value of the same kind, and unknown
				// names are skipped.
				if (localName != null)
				{
					if (localName == "layout")
					{
						Layout = new Layout2();
						Layout.ReadFromXml(item);
						continue;
					}
					else if (localName == "tx")
					{
						Text = new TitleText();
						Text.ReadXml(item);
						continue;
					}
					else if (localName == "numFmt")
					{
						NumberFormat = new NumberFormat2();
						NumberFormat.vmethod_7(item);
						continue;
					}
					else if (localName == "spPr")
					{
						ShapeProperties = new ShapeProperties();
						ShapeProperties.ParseXml(item);
						continue;
					}
					else
					{
						if (localName == "txPr")
						{
							// The TextBody is constructed with "a:txPr" before loading, although
							// ToXmlString passes "c:txPr" when writing it out.
							TextProperties = new TextBody("a:txPr");
							TextProperties.LoadXml(item);
							continue;
						}
						else
						{
							if (localName == "extLst")
							{
								ExtensionList = new ExtensionList();
								ExtensionList.vmethod_7(item);
								continue;
							}
							else
							{
								continue;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Elements come out in the order layout, tx, numFmt, spPr, txPr, extLst, whatever their order
	/// in the source. spPr is written through vmethod_5 with no name argument, while the others
	/// receive their c: element name from here.
	/// </summary>
	internal override string ToXmlString(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Layout != null)
		{
			this.stringBuilder_0.Append(Layout.ToXmlString("c:layout"));
		}
		if (Text != null)
		{
			this.stringBuilder_0.Append(Text.ToXml("c:tx"));
		}
		if (NumberFormat != null)
		{
			this.stringBuilder_0.Append(NumberFormat.vmethod_6("c:numFmt"));
		}
		if (ShapeProperties != null)
		{
			this.stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		if (TextProperties != null)
		{
			this.stringBuilder_0.Append(TextProperties.ToXml("c:txPr"));
		}
		if (ExtensionList != null)
		{
			this.stringBuilder_0.Append(ExtensionList.vmethod_6("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
