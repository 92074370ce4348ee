/*
 * Represents a named effect container with a type preset and a list of child effects. It reads and
 * writes a nested binary record, XML in the "a" namespace through XmlWriter, and an XML string.
 * WriteBinary wraps everything in tagged block 24: a property section with name (tag 0) and type
 * (tag 1), then block 0 holding a zero byte, the child count and each child. ReadBinaryBody reads
 * the same parts back.
 */
using System.Collections.Generic;
using System.Xml;

internal class NamedTypedElement : EffectBase
{
	private string name;

	private List<EffectBase> effects;

	/// <summary>
	/// Created up front, so the type attribute always has a value to write.
	/// </summary>
	private LayoutKind containerType = new LayoutKind();

	internal NamedTypedElement()
	{
	}

	internal NamedTypedElement(string tagName)
		: base(tagName)
	{
	}

	internal override string ToXmlString(string tagName)
	{
		base.xmlBuilder.Append("<").Append(tagName);
		if (name != null)
		{
			base.xmlBuilder.Append(" name=\"").Append(name).Append("\"");
		}
		// Type is always written, while name only needs to be non-null here; an empty name gives
		// name="" in this string but is left out by WriteOpenXml.
		base.xmlBuilder.Append(" type=\"").Append(containerType.PresetName).Append("\"");
		base.xmlBuilder.Append(">");
		if (effects != null && effects.Count > 0)
		{
			foreach (EffectBase item in effects)
			{
				base.xmlBuilder.Append(item.ToXml());
			}
		}
		base.xmlBuilder.Append("</").Append(tagName).Append(">");
		return base.xmlBuilder.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName = attribute.LocalName;
			if (!(localName == "name"))
			{
				if (localName == "type")
				{
					containerType.WithValue(attribute.Value);
				}
			}
			else
			{
				name = attribute.Value;
			}
		}
		// Any earlier effects are discarded, and each child node goes to CreateFromXml unfiltered.
		effects = new List<EffectBase>();
		foreach (XmlNode childNode in node.ChildNodes)
		{
			effects.Add(EffectBase.CreateFromXml(childNode));
		}
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		ReadBinaryBody(ref reader);
	}

	internal void ReadBinaryBody(ref PacketBuffer reader)
	{
		// Skips 4 bytes and then one more byte before the record's own length field, and bounds
		// the record by that length.
		reader.SkipRead(4L);
		reader.ReadByte();
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		byte tag;
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 1:
				containerType.SetPreset(reader.ReadNextByte());
				break;
			case 0:
				name = reader.ReadSizedString();
				break;
			}
		}
		while (reader.GetReadPosition() < end)
		{
			// Only tag 0 carries the child list; any other byte is read alone and the loop moves
			// on.
			if (reader.ReadByte() != 0)
			{
				continue;
			}
			uint count = reader.ReadUInt32();
			for (int i = 0; i < count; i++)
			{
				reader.SkipRead(1L);
				if (effects == null)
				{
					effects = new List<EffectBase>();
				}
				EffectBase effect = EffectBase.ReadEffect(ref reader);
				if (effect != null)
				{
					effects.Add(effect);
				}
			}
		}
		reader.SeekRead(end);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", elementName, OfficeValueConverters.ResolveNamespaceUri("a"));
		writer.WriteAttributeString("type", containerType.PresetName);
		if (!string.IsNullOrEmpty(name))
		{
			writer.WriteAttributeString("name", name);
		}
		if (effects != null && effects.Count != 0)
		{
			foreach (EffectBase item in effects)
			{
				item.WriteOpenXml(ref writer);
			}
		}
		writer.WriteEndElement();
	}

	internal override byte[] WriteBinary()
	{
		packetBuffer.BeginTaggedBlock(24);
		packetBuffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		packetBuffer.WriteOptionalTaggedUnicode(0, name);
		base.WritePresetProperty(1, containerType);
		packetBuffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		packetBuffer.BeginTaggedBlock(0);
		long count = (effects != null) ? effects.Count : 0;
		packetBuffer.WriteByte(0);
		packetBuffer.WriteInt32((int)count);
		for (int i = 0; i < count; i++)
		{
			WriteChildRecord(1, effects[i]);
		}
		packetBuffer.EndTaggedBlock();
		packetBuffer.EndTaggedBlock();
		return packetBuffer.GetTrimmedBuffer();
	}
}
