/*
 * Keeps one nested container element for an alpha-modulate effect and serializes it as the
 * element's only child. XML reading builds the container from each child node in turn, so the last
 * child wins. Binary reading names it a:cont before reading its body.
 */
using System.Xml;

internal class AlphaModulateEffect : EffectBase
{
	private NamedTypedElement container;

	internal AlphaModulateEffect()
	{
	}

	internal AlphaModulateEffect(string name) : base(name)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		xmlBuilder.Append('\u003e');
		if (container != null)
		{
			xmlBuilder.Append(container.ToXml());
		}
		xmlBuilder.Append("</").Append(tagName).Append('\u003e');
		return xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			container = new NamedTypedElement();
			container.ReadXml(childNode);
		}
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		reader.SkipRead(4);
		reader.ReadByte();
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1);
		while (reader.ReadByte() != OfficeValueConverters.SecondaryByteLimit)
		{
		}
		// Children run until the block end. Each byte tagged 0 starts a container body, and other
		// tag bytes are passed over one at a time.
		while (reader.GetReadPosition() < num)
		{
			if (reader.ReadByte() == 0)
			{
				container = new NamedTypedElement("a:cont");
				container.ReadBinaryBody(ref reader);
			}
		}
		reader.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "alphaMod", OfficeValueConverters.ResolveNamespaceUri("a"));
		// A null container yields an empty a:alphaMod element.
		if (container != null)
		{
			container.WriteOpenXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		buffer.BeginTaggedBlock(29);
		WriteChild(0, container);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}
}
