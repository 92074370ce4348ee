/*
 * Models a gradient fill with flip and rotate-with-shape flags, a list of stops and optional
 * linear, path and tile-rectangle children. It converts among XML nodes, an XML string, a w14
 * XmlWriter stream and a tagged binary format. The binary form has an attribute section (fields 0
 * and 1) ended by SecondaryByteLimit, followed by child records tagged 0 to 3 that run up to
 * EndOffset. EndOffset must therefore be set, through the three-argument constructor, before
 * ReadBinary runs. EncodeElement builds the binary block directly from an XmlElement, with one
 * Encode helper per child kind.
 */
using System.Collections.Generic;
using System.Xml;

internal class GradientFill3 : ChartElement
{
	/// <summary>
	/// Null unless ReadBinary or LoadFromXml sets it; WriteXml then omits the flip attribute.
	/// </summary>
	internal AxisMode Flip;

	/// <summary>
	/// A null value is written as "0" by ToXmlString but omitted by WriteXml.
	/// </summary>
	internal bool? RotateWithShape;

	/// <summary>
	/// The constructor starts this as an empty list. Serialize reads its Count, so it must not be
	/// null there.
	/// </summary>
	internal List<GradientStop> GradientStops;

	internal LinearGradient Linear;

	internal PathGradient Path;

	internal FillRectElement TileRect;

	/// <summary>
	/// Absolute read position where the child records end; the second loop of ReadBinary stops on
	/// reaching it.
	/// </summary>
	internal long EndOffset { get; set; }

	internal GradientFill3()
	{
		GradientStops = new List<GradientStop>();
	}

	internal GradientFill3(long endOffset, string prefix, string elementName)
		: this()
	{
		EndOffset = endOffset;
		Prefix = prefix;
		ElementName = elementName;
	}

	internal override string ToXmlString(string tagName)
	{
		builder.Append("<").Append(tagName);
		builder.Append(" rotWithShape=\"").Append((!RotateWithShape.HasValue) ? "0" : (RotateWithShape.Value ? "1" : "0")).Append("\"");
		AppendPresetAttribute("flip", Flip);
		builder.Append(" >");
		// Children are emitted in the order path, tileRect, gsLst, lin, which differs from the
		// binary tag order.
		if (Path != null)
		{
			if (tagName.Contains("w14"))
			{
				Path.SetPrefix("w14");
			}
			builder.Append(Path.GetXml());
		}
		if (TileRect != null)
		{
			if (tagName.Contains("w14"))
			{
				TileRect.SetPrefix("w14");
			}
			builder.Append(TileRect.GetXml());
		}
		if (GradientStops != null)
		{
			// The gsLst wrapper uses this element's Prefix rather than w14. It is written even
			// when the list is empty.
			builder.Append("<" + Prefix + ":gsLst>");
			foreach (GradientStop stop in GradientStops)
			{
				if (tagName.Contains("w14"))
				{
					stop.SetPrefix("w14");
				}
				builder.Append(stop.GetXml());
			}
			builder.Append("</" + Prefix + ":gsLst>");
		}
		if (Linear != null)
		{
			if (tagName.Contains("w14"))
			{
				Linear.SetPrefix("w14");
			}
			builder.Append(Linear.GetXml());
		}
		builder.Append("</").Append(tagName).Append(" >");
		return builder.ToString();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		byte tag;
		// Tag 1 is followed by a bool and tag 0 by a preset byte; any other tag byte consumes
		// nothing more.
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 1:
				RotateWithShape = reader.ReadBool();
				break;
			case 0:
				Flip = new AxisMode();
				Flip.SetPreset(reader.ReadByte());
				break;
			}
		}
		// Child tags are 0 for stops, 1 for lin, 2 for path and 3 for tileRect; unknown records
		// are skipped through their length prefix.
		while (reader.GetReadPosition() < EndOffset)
		{
			switch (reader.ReadByte())
			{
			default:
				reader.SkipPrefixedBlock();
				break;
			case 0:
			{
				// As elsewhere, listEnd is the position of the length field plus the length plus
				// 4; at 40 with length 30 it is 74.
				long listEnd = reader.GetReadPosition() + reader.ReadInt32() + 4;
				if (GradientStops == null)
				{
					GradientStops = new List<GradientStop>();
				}
				uint count = reader.ReadUInt32();
				for (int i = 0; i < count; i++)
				{
					// Skips each stop's tag byte and its 4-byte length, then reads an optional
					// position section opened by PrimaryByteLimit.
					reader.SkipRead(1L);
					reader.SkipRead(4L);
					GradientStop stop = new GradientStop("a:gs");
					if (reader.ReadByte() == OfficeValueConverters.PrimaryByteLimit)
					{
						reader.SkipRead(1L);
						int position = reader.ReadInt32();
						reader.SkipRead(1L);
						stop.Position = position;
					}
					// Skips the color record's tag byte before reading the color.
					reader.SkipRead(1L);
					stop.Color = ColorChoice2.ReadFrom(reader);
					GradientStops.Add(stop);
				}
				// Seeking to listEnd leaves the reader at the end of the list, whatever the stops
				// themselves consumed.
				reader.SeekRead(listEnd);
				break;
			}
			case 1:
				Linear = new LinearGradient("a:lin");
				Linear.ReadBinary(reader);
				break;
			case 2:
				Path = new PathGradient("a:path");
				Path.ReadBinary(reader);
				break;
			case 3:
				TileRect = new FillRectElement("a:tileRect");
				TileRect.ReadBinary(reader);
				break;
			}
		}
	}

	internal void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("w14", "gradFill", OfficeValueConverters.ResolveNamespaceUri("w14"));
		if (Flip != null)
		{
			writer.WriteAttributeString("w14:flip", Flip.PresetName);
		}
		if (RotateWithShape.HasValue)
		{
			// bool.ToString gives "True" or "False" here.
			writer.WriteAttributeString("w14:rotWithShape", RotateWithShape.Value.ToString());
		}
		// An empty stop list produces no gsLst element, whereas ToXmlString always writes one.
		if (GradientStops != null && GradientStops.Count != 0)
		{
			writer.WriteStartElement("w14", "gsLst", OfficeValueConverters.ResolveNamespaceUri("w14"));
			foreach (GradientStop stop in GradientStops)
			{
				stop.WriteExtension(ref writer);
			}
			writer.WriteEndElement();
		}
		if (Linear != null)
		{
			Linear.WriteExtension(ref writer);
		}
		if (Path != null)
		{
			Path.WriteExtension(ref writer);
		}
		if (TileRect != null)
		{
			TileRect.WriteXml(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] Serialize()
	{
		buffer.BeginTaggedBlock(4);
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		WritePreset(0, Flip);
		WriteOptionalBool(1, RotateWithShape);
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		// The stop list block is always written, holding a count of 0 when the list is empty.
		buffer.BeginTaggedBlock(0);
		buffer.WriteInt32(GradientStops.Count);
		WriteList(0, GradientStops);
		buffer.EndTaggedBlock();
		WriteChild(1, Linear);
		WriteChild(2, Path);
		WriteChild(3, TileRect);
		buffer.EndTaggedBlock();
		return buffer.GetTrimmedBuffer();
	}

	internal void EncodeElement(ref PacketBuffer packet, XmlElement element)
	{
		packet.BeginTaggedBlock(4);
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		// Fields follow the XML attribute order; attributes other than flip and rotWithShape are
		// dropped.
		foreach (XmlAttribute attribute in element.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "flip":
				packet.WriteByte(0);
				packet.WriteByte(OfficeValueConverters.ParseAxisSelection(attribute.Value));
				break;
			case "rotWithShape":
				packet.WriteTaggedBool(1, ParseBool(attribute.Value));
				break;
			}
		}
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		// Child elements with names other than gsLst, lin, path and tileRect are not encoded.
		foreach (XmlNode child in element.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "gsLst":
				EncodeGradientStops(ref packet, (XmlElement)child);
				break;
			case "lin":
				EncodeChild(1, (XmlElement)child, EncodeLinearGradient, packet);
				break;
			case "path":
				EncodeChild(2, (XmlElement)child, EncodePathFill, packet);
				break;
			case "tileRect":
				EncodeChild(3, (XmlElement)child, EncodeFillToRect, packet);
				break;
			}
		}
		packet.EndTaggedBlock();
	}

	internal void EncodePathFill(ref PacketBuffer packet, XmlElement element)
	{
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		foreach (XmlAttribute attribute in element.Attributes)
		{
			// The path kind becomes field 2; a fillToRect child becomes child record 2.
			if (attribute.LocalName == "path")
			{
				packet.WriteByte(2);
				packet.WriteByte(OfficeValueConverters.ParseShapeKind(attribute.Value));
			}
		}
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child.LocalName == "fillToRect")
			{
				EncodeChild(2, (XmlElement)child, EncodeFillToRect, packet);
			}
		}
	}

	internal void EncodeFillToRect(ref PacketBuffer packet, XmlElement element)
	{
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		foreach (XmlAttribute attribute in element.Attributes)
		{
			// Sides map to fields l=0, t=1, r=2, b=3. Values are written as text, not parsed as
			// numbers.
			switch (attribute.LocalName)
			{
			case "b":
				packet.WriteOptionalTaggedUnicode(3, attribute.Value);
				break;
			case "l":
				packet.WriteOptionalTaggedUnicode(0, attribute.Value);
				break;
			case "r":
				packet.WriteOptionalTaggedUnicode(2, attribute.Value);
				break;
			case "t":
				packet.WriteOptionalTaggedUnicode(1, attribute.Value);
				break;
			}
		}
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	internal void EncodeLinearGradient(ref PacketBuffer packet, XmlElement element)
	{
		packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		foreach (XmlAttribute attribute in element.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "ang":
				// int.Parse throws if the angle is not an integer.
				packet.WriteTaggedInt32Sized(0, int.Parse(attribute.Value));
				break;
			case "scaled":
				packet.WriteTaggedBool(1, ParseBool(attribute.Value));
				break;
			}
		}
		packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	internal void EncodeGradientStops(ref PacketBuffer packet, XmlElement element)
	{
		packet.BeginTaggedBlock(0);
		// The count is taken from every child node, not only gs elements. Each node still gets its
		// own block 0, so the count matches the number of blocks written.
		packet.WriteInt32(element.ChildNodes.Count);
		foreach (XmlNode stopNode in element.ChildNodes)
		{
			packet.BeginTaggedBlock(0);
			if (stopNode.LocalName == "gs")
			{
				foreach (XmlAttribute attribute in stopNode.Attributes)
				{
					if (attribute.LocalName == "pos")
					{
						// The position is wrapped in its own section opened by PrimaryByteLimit
						// and closed by SecondaryByteLimit, the shape ReadBinary expects.
						packet.WriteByte(OfficeValueConverters.PrimaryByteLimit);
						packet.WriteTaggedInt32Sized(0, int.Parse(attribute.Value));
						packet.WriteByte(OfficeValueConverters.SecondaryByteLimit);
					}
				}
				foreach (XmlNode colorNode in stopNode.ChildNodes)
				{
					packet.BeginTaggedBlock(0);
					FillProperties.WriteColorChildren(ref packet, (XmlElement)stopNode);
					packet.EndTaggedBlock();
				}
			}
			packet.EndTaggedBlock();
		}
		packet.EndTaggedBlock();
	}

	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "flip":
				Flip = new AxisMode();
				Flip.PresetName = attribute.Value;
				break;
			case "rotWithShape":
				RotateWithShape = ParseBool(attribute.Value);
				break;
			}
		}
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "gsLst":
			{
				// A gsLst replaces any existing list, and every child node of it becomes a stop.
				GradientStops = new List<GradientStop>();
				foreach (XmlNode stopNode in child.ChildNodes)
				{
					GradientStop stop = new GradientStop();
					stop.ReadXml(stopNode);
					GradientStops.Add(stop);
				}
				break;
			}
			case "lin":
				Linear = new LinearGradient();
				Linear.ReadXml(child);
				break;
			case "path":
				Path = new PathGradient();
				Path.ReadXml(child);
				break;
			case "tileRect":
				TileRect = new FillRectElement("a:tileRect");
				TileRect.ReadXml(child);
				break;
			}
		}
	}
}
