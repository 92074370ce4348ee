/*
 * Keeps an ordered list of band formats, filled from bandFmt children and written back in list
 * order as XML or bytes.
 */
using System.Collections.Generic;
using System.Xml;

class BandFormatList : ChartElement
{
	internal List<BandFormat> BandFormats;

	internal BandFormatList()
	{
		BandFormats = new List<BandFormat>();
	}

	internal override byte[] ToBytes()
	{
		foreach (BandFormat item in BandFormats)
		{
			vmethod_36(ElementIds.byte_363, item);
		}
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		BandFormat item = default(BandFormat);
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// Only bandFmt children are read, and each one gets a fresh BandFormat, so the list
			// keeps document order and keeps duplicates too.
			if (childNode.LocalName == "bandFmt")
			{
				item = new BandFormat();
				item.ReadXml(childNode);
				BandFormats.Add(item);
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		foreach (BandFormat item in BandFormats)
		{
			// Every item is written under the c:bandFmt name, whatever prefix it was read with.
			vmethod_39(item, "c:bandFmt");
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
