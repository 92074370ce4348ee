/*
 * Holds an image reference for an effect container: embedded and linked relationship targets, a
 * compression state and child effects. These move between a length-prefixed binary record, w14 XML
 * written through XmlWriter, and an XML string. WriteBinary emits a property section between the
 * PrimaryByteLimit and SecondaryByteLimit markers, then the references, then tagged block 2 with
 * the child count and each child. ReadBinary walks that layout but keeps no property values.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal class BlipElement : ChartElement
{
	internal RelationshipIdHolder EmbedRef;

	internal RelationshipIdHolder LinkRef;

	internal ViewMode2 CompressionState;

	internal List<EffectBase> Children;

	internal string Label;

	internal string Description;

	internal bool? IsVisible;

	internal string Title;

	internal string Remark;

	internal string Heading;

	internal PacketBuffer GetBuffer()
	{
		return packetBuffer;
	}

	internal override byte[] WriteBinary()
	{
		packetBuffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		base.WritePresetProperty(0, CompressionState);
		packetBuffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		if (EmbedRef != null)
		{
			BinaryHelpers.WriteBlob(ref packetBuffer, Convert.FromBase64String(EmbedRef.GetRelationshipId()));
		}
		if (LinkRef != null)
		{
			LinkRef.WriteRelationshipId(11, packetBuffer);
		}
		packetBuffer.BeginTaggedBlock(2);
		long count = (Children != null) ? Children.Count : 0;
		packetBuffer.WriteInt32((int)count);
		for (int i = 0; i < count; i++)
		{
			WriteChildRecord(0, Children[i]);
		}
		packetBuffer.EndTaggedBlock();
		return packetBuffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		// The length excludes its own 4-byte prefix: a length of 20 read at position 100 gives end
		// 124.
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		byte tag;
		// Property values are not kept here: each tag byte is read, and tag 0 skips one extra
		// byte, until the SecondaryByteLimit marker is reached.
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			if (tag == 0)
			{
				reader.SkipRead(1L);
			}
		}
		while (reader.GetReadPosition() < end)
		{
			switch (reader.ReadByte())
			{
			case 0:
			case 1:
				reader.SkipRead(4L);
				break;
			case 2:
				{
					reader.SkipRead(4L);
					// Children is created only when a tag 2 record appears, and effects that
					// ReadEffect returns as null are dropped; each child is preceded by one byte
					// that is skipped.
					uint count = reader.ReadUInt32();
					if (Children == null)
					{
						Children = new List<EffectBase>();
					}
					for (int i = 0; i < count; i++)
					{
						reader.SkipRead(1L);
						EffectBase effect = EffectBase.ReadEffect(ref reader);
						if (effect != null)
						{
							Children.Add(effect);
						}
					}
					break;
				}
			case 3:
				{
					reader.SkipRead(6L);
					string value = reader.ReadSizedString();
					reader.SkipRead(1L);
					// An embed read earlier in this record takes precedence over tag 3; tag 10
					// always replaces it.
					if (!string.IsNullOrEmpty(value) && EmbedRef == null)
					{
						EmbedRef = new RelationshipIdHolder();
						EmbedRef.RelationshipName = BinaryHelpers.ResolveRelationshipTarget(reader.label, value);
					}
					break;
				}
			case 10:
				EmbedRef = new RelationshipIdHolder();
				EmbedRef.RelationshipName = BinaryHelpers.ResolveRelationshipTarget(reader.label, reader.ReadSizedString());
				break;
			case 11:
				LinkRef = new RelationshipIdHolder();
				LinkRef.RelationshipName = BinaryHelpers.ResolveRelationshipTarget(reader.label, reader.ReadSizedString());
				break;
			default:
				reader.SkipPrefixedBlock();
				break;
			}
		}
		// Seeking to end leaves the reader at the record's end whatever the loop consumed.
		reader.SeekRead(end);
	}

	/// <summary>
	/// Writes only the child effects inside a w14:blip element; embed, link and compression state
	/// are not emitted here.
	/// </summary>
	internal void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("w14", "blip", OfficeValueConverters.ResolveNamespaceUri("w14"));
		int count = ((Children != null) ? Children.Count : 0);
		for (int i = 0; i < count; i++)
		{
			Children[i].WriteOpenXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override string ToXmlString(string tagName)
	{
		base.xmlBuilder.Append("<").Append(tagName);
		if (EmbedRef != null)
		{
			// Whenever EmbedRef is set, the relationships namespace and a value from
			// NewRelationshipId as r:id are written alongside r:embed.
			base.xmlBuilder.Append(" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" r:embed=\"").Append(EmbedRef.RelationshipName)
				.Append("\"")
				.Append(" r:id=\"")
				.Append(BinaryHelpers.NewRelationshipId())
				.Append("\"");
		}
		if (LinkRef != null)
		{
			base.xmlBuilder.Append(" link=\"").Append(LinkRef.RelationshipName).Append("\"");
		}
		base.AppendPresetAttribute("cstate", CompressionState);
		base.xmlBuilder.Append(">");
		if (Children != null && Children.Count > 0)
		{
			foreach (EffectBase item in Children)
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
			// Attributes match by local name, so a prefixed r:embed is read the same as embed; any
			// other attribute is ignored.
			if (!(localName == "embed"))
			{
				if (!(localName == "link"))
				{
					if (localName == "cstate")
					{
						CompressionState = new ViewMode2();
						CompressionState.PresetName = attribute.Value;
					}
				}
				else
				{
					LinkRef = new RelationshipIdHolder();
					LinkRef.RelationshipName = attribute.Value;
				}
			}
			else
			{
				EmbedRef = new RelationshipIdHolder();
				EmbedRef.RelationshipName = attribute.Value;
			}
		}
		// Children is always replaced. Every child node, text and comment nodes included, goes to
		// CreateFromXml, and its result is added unfiltered, unlike in ReadBinary.
		Children = new List<EffectBase>();
		foreach (XmlNode childNode in node.ChildNodes)
		{
			Children.Add(EffectBase.CreateFromXml(childNode));
		}
	}
}
