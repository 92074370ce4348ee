/*
 * Holds a bevel's optional width, height and preset geometry, and moves them between the
 * attributes of an XML element and a tagged binary record. ReadXml and ReadBinary fill the fields.
 * ToXml and ToBytes write back whichever fields are set, building their output in the inherited
 * stringBuilder_0 or class61_0.
 */
using System.Xml;

internal class Bevel2 : ChartElement
{
	internal int? Width;

	internal int? Height;

	internal BevelPreset Geometry;

	internal Bevel2()
	{
	}

	internal Bevel2(string elementName)
		: base(elementName)
	{
	}

	internal Bevel2(string elementName, string elementNamespace)
		: base(elementName, elementNamespace)
	{
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName);
		vmethod_23("w", Width);
		vmethod_23("h", Height);
		vmethod_19("prst", Geometry);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "w":
				// int.Parse throws on a value that is not a whole number, and attributes other
				// than w, h and prst are ignored.
				Width = int.Parse(attribute.Value);
				break;
			case "h":
				Height = int.Parse(attribute.Value);
				break;
			case "prst":
				Geometry = new BevelPreset();
				Geometry.SetPresetName(attribute.Value);
				break;
			}
		}
	}

	internal override byte[] ToBytes()
	{
		class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		class61_0.WriteOptionalInt(0, Width);
		class61_0.WriteOptionalInt(1, Height);
		vmethod_17(2, Geometry);
		class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		return class61_0.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		// GetReadPosition runs before ReadInt32, so the end is the start plus the four length
		// bytes plus the length: a prefix of 12 read at position 10 gives 26.
		long num = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		while (true)
		{
			byte b = reader.ReadByte();
			if (b == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			switch (b)
			{
			case 0:
				Width = reader.ReadInt32();
				continue;
			case 1:
				Height = reader.ReadInt32();
				continue;
			}
			// Tag 2 carries a one-byte preset, and any other unknown tag stops the loop early.
			if (b != 2)
			{
				break;
			}
			Geometry = new BevelPreset();
			Geometry.SetPreset(reader.ReadByte());
		}
		// Seeking to the computed end skips any bytes the loop left unread.
		reader.SeekRead(num);
	}
}
