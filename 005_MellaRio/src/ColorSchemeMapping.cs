using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Maps theme colour names to other theme colour names, and reads and writes them as XML attributes
/// or byte pairs.
/// </summary>
internal class ColorSchemeMapping : ChartElement
{
	private Dictionary<string, string> colorMap = new Dictionary<string, string>();

	internal override void ReadXml(System.Xml.XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			// Dictionary.Add throws on a repeated key, so reading a second node into the same
			// instance fails if it shares an attribute name.
			colorMap.Add(attribute.Name, attribute.Value);
		}
	}

	internal override byte[] ToBinary()
	{
		class61_0.BeginTaggedBlock(0);
		WriteColorMap();
		class61_0.EndTaggedBlock();
		return class61_0.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		// The end position is the position before the length field, plus the length, plus the 4
		// bytes of the field. For example, at position 10 with length 20 it is 34.
		long num = buffer.GetReadPosition() + buffer.ReadUInt32() + 4;
		// This skips the leading marker byte that WriteColorMap writes first.
		buffer.SkipRead(1L);
		byte key;
		// Pairs are read until the SecondaryByteLimit terminator appears; an existing key keeps
		// its first value.
		while ((key = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			if (!colorMap.ContainsKey(OfficeValueConverters.FormatShortThemeColorName(key)))
			{
				colorMap.Add(OfficeValueConverters.FormatShortThemeColorName(key), OfficeValueConverters.FormatShortThemeColorName(buffer.ReadByte()));
			}
		}
		// The read position always moves to the computed end, whatever the loop consumed.
		buffer.SeekRead(num);
	}

	private void WriteColorMap()
	{
		class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		foreach (KeyValuePair<string, string> item in colorMap)
		{
			class61_0.WriteByte(OfficeValueConverters.ParseShortThemeColorName(item.Key));
			class61_0.WriteByte(OfficeValueConverters.ParseShortThemeColorName(item.Value));
		}
		class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	internal override string ToXmlElement()
	{
		// In the w:clrSchemeMapping form, tx1, tx2, hlink and folHlink are written as t1, t2,
		// hyperlink and followedHyperlink.
		if ("w:clrSchemeMapping" == string_0)
		{
			stringBuilder_0.Append("<");
			stringBuilder_0.Append(string_0);
			foreach (KeyValuePair<string, string> item in colorMap)
			{
				stringBuilder_0.Append(" ");
				switch (item.Key)
				{
				case "tx1":
					stringBuilder_0.Append("t1=\"");
					break;
				case "tx2":
					stringBuilder_0.Append("t2=\"");
					break;
				case "hlink":
					stringBuilder_0.Append("hyperlink=\"");
					break;
				case "folHlink":
					stringBuilder_0.Append("followedHyperlink=\"");
					break;
				default:
					stringBuilder_0.Append(item.Key).Append("=\"");
					break;
				}
				stringBuilder_0.Append(item.Value);
				stringBuilder_0.Append("\"");
			}
			stringBuilder_0.Append("/>");
		}
		else
		{
			stringBuilder_0.Append("<");
			stringBuilder_0.Append(string_0);
			foreach (KeyValuePair<string, string> item2 in colorMap)
			{
				stringBuilder_0.Append(" ");
				stringBuilder_0.Append(item2.Key);
				stringBuilder_0.Append("=\"");
				stringBuilder_0.Append(item2.Value);
				stringBuilder_0.Append("\"");
			}
			stringBuilder_0.Append("/>");
		}
		return stringBuilder_0.ToString();
	}

	internal override string ToXml(string elementName)
	{
		string text = string_0;
		// The element name is swapped in only for this call and then restored.
		string_0 = elementName;
		string result = ToXmlElement();
		string_0 = text;
		return result;
	}
}
