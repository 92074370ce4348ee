/*
 * Describes a color-change effect with an optional useA flag and two optional colors, from and to.
 * XML reading sorts children by the local names clrFrom and clrTo. Binary reading takes from as
 * child tag 0 and to as child tag 1, matching ToBinary. The two XML writers order the colors
 * differently: the string builder puts to before from, and the XmlWriter path puts from before to.
 */
using System.Xml;

internal class ColorChangeEffect : EffectBase
{
	private ColorChoice2 fromColor;

	private ColorChoice2 toColor;

	private bool? useAlpha;

	/// <summary>
	/// No constructors are declared, so only the implicit parameterless one exists.
	/// </summary>
	internal override string ToXmlString(string tagName)
	{
		xmlBuilder.Append('\u003c').Append(tagName);
		if (useAlpha.HasValue)
		{
			// Appending a bool writes True or False, the way .NET formats booleans.
			xmlBuilder.Append(" useA=\"").Append(useAlpha.Value).Append('\"');
		}
		xmlBuilder.Append('\u003e');
		if (toColor != null)
		{
			xmlBuilder.Append(toColor.ToXml());
		}
		if (fromColor != null)
		{
			xmlBuilder.Append(fromColor.ToXml());
		}
		xmlBuilder.Append("</").Append(tagName).Append('\u003e');
		return xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string value = attribute.Value;
			if ("useA" == attribute.LocalName)
			{
				useAlpha = ParseBool(value);
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			string localName = childNode.LocalName;
			// Every child is converted before its name is checked, so a child that is neither
			// clrTo nor clrFrom is converted and then dropped.
			ColorChoice2 obj = ColorChoice2.FromXml(childNode);
			if (!(localName == "clrTo"))
			{
				if (localName == "clrFrom")
				{
					fromColor = obj;
				}
			}
			else
			{
				toColor = obj;
			}
		}
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		reader.SkipRead(4);
		reader.ReadByte();
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1);
		byte b;
		while ((b = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			if (b == 0)
			{
				useAlpha = reader.ReadBool();
			}
		}
		while (reader.GetReadPosition() < num)
		{
			// Tag bytes other than 0 or 1 are consumed and ignored until the block end.
			switch (reader.ReadByte())
			{
			case 1:
			{
				toColor = ColorChoice2.FromBinary(reader);
				if (toColor != null)
				{
					toColor.SetElementName("");
				}
				break;
			}
			case 0:
			{
				fromColor = ColorChoice2.FromBinary(reader);
				if (fromColor != null)
				{
					fromColor.SetElementName("a:clrFrom");
				}
				break;
			}
			}
		}
		reader.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "clrChange", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (useAlpha.HasValue)
		{
			// bool.ToString also yields True or False here.
			writer.WriteAttributeString("useA", useAlpha.Value.ToString());
		}
		if (fromColor != null && fromColor.IsSet)
		{
			fromColor.WriteXml(ref writer);
		}
		if (toColor != null && toColor.IsSet)
		{
			toColor.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		buffer.BeginTaggedBlock(27);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WriteBoolValue(0, useAlpha);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		WriteChild(0, fromColor);
		WriteChild(1, toColor);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}
}
