/*
 * Wraps an optional fill rectangle for a stretch fill, defaulting its tag to "a:stretch". The XML
 * string and XmlWriter outputs put the FillRect output inside the stretch element, or leave the
 * element empty when FillRect is null. WriteBinary writes FillRect as child element 0.
 */
using System.Xml;

internal class StretchFillElement : ChartElement
{
	internal FillRectElement FillRect;

	internal StretchFillElement()
		: base("a:stretch")
	{
	}

	internal StretchFillElement(string tagName)
		: base(tagName)
	{
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// If several fillRect children appear, the last one wins.
			if (childNode.LocalName == "fillRect")
			{
				FillRect = new FillRectElement("a:fillRect");
				FillRect.ReadXml(childNode);
			}
		}
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append("<").Append(tagName).Append(">");
		if (FillRect != null)
		{
			xmlBuilder.Append(FillRect.ToXml());
		}
		xmlBuilder.Append("</").Append(tagName).Append(">");
		return xmlBuilder.ToString();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		FillRect = new FillRectElement("a:rect");
	}

	internal override byte[] WriteBinary()
	{
		WriteChildElement(0, FillRect);
		return packetBuffer.GetTrimmedBuffer();
	}

	internal void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "stretch", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (FillRect != null)
		{
			FillRect.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}
}
