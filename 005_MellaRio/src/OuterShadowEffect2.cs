/*
 * Stores an outer shadow effect's settings (blur, direction, distance, skew, scale,
 * rotate-with-shape flag, alignment and color) as optional fields. It moves them between four
 * forms: a built XML string, parsed XML attributes and child nodes, a tagged binary block, and an
 * "a:outerShdw" element on an XmlWriter. WriteBinary and ReadBinary share the tag numbers 0 to 8
 * and the marker byte that ends the scalar list before the color, so any change must be made in
 * both.
 */
using System.Xml;

internal class OuterShadowEffect2 : EffectBase
{
	internal OuterShadowEffect2()
	{
	}

	internal OuterShadowEffect2(string name) : base(name)
	{
	}

	internal override string ToXmlString(string elementName)
	{
		// All attributes are appended before the closing ">" so that the color markup becomes the
		// element's content.
		stringBuilder_0.Append("<").Append(elementName);
		vmethod_23("blurRad", this.BlurRadius);
		vmethod_23("dir", this.Direction);
		vmethod_23("dist", this.Distance);
		vmethod_23("kx", this.HorizontalSkew);
		vmethod_23("ky", this.VerticalSkew);
		vmethod_23("sx", this.HorizontalScale);
		vmethod_23("sy", this.VerticalScale);
		vmethod_13("rotWithShape", this.RotateWithShape);
		vmethod_19("algn", this.Alignment);
		stringBuilder_0.Append(">");
		if (this.Color != null)
		{
			stringBuilder_0.Append(this.Color.vmethod_5());
		}
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override void ParseXml(XmlNode node)
	{
		// Attribute names not listed are ignored, and an absent attribute leaves its field
		// unchanged; int.Parse throws on text that is not an integer or is out of Int32 range.
		base.ParseXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName;
			switch (localName = attribute.LocalName)
			{
			case "algn":
				this.Alignment = new AlignmentKind().SetAlignment(attribute.Value);
				break;
			case "dir":
				this.Direction = new int?(int.Parse(attribute.Value));
				break;
			case "blurRad":
				this.BlurRadius = new int?(int.Parse(attribute.Value));
				break;
			case "sx":
				this.HorizontalScale = new int?(int.Parse(attribute.Value));
				break;
			case "ky":
				this.VerticalSkew = new int?(int.Parse(attribute.Value));
				break;
			case "sy":
				this.VerticalScale = new int?(int.Parse(attribute.Value));
				break;
			case "rotWithShape":
				this.RotateWithShape = new bool?(vmethod_0(attribute.Value));
				break;
			case "dist":
				this.Distance = new int?(int.Parse(attribute.Value));
				break;
			case "kx":
				this.HorizontalSkew = new int?(int.Parse(attribute.Value));
				break;
			}
		}
		// Each child node overwrites Color, so with several children only the last one's result
		// remains, and with none Color keeps its earlier value.
		foreach (XmlNode child in node.ChildNodes)
		{
			this.Color = ColorChoice2.smethod_2(child);
		}
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
		buffer.SkipRead(4L);
		buffer.ReadByte();
		// The end offset is the position of the length field plus the length plus the field's own
		// 4 bytes: a length of 20 read at position 5 gives an end of 29.
		long num = buffer.GetReadPosition();
		num += (long)buffer.ReadInt32();
		num += 4L;
		buffer.SkipRead(1L);
		byte tag;
		// The loop runs until the marker byte; a tag outside 0 to 8 consumes only its own byte.
		while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				this.Alignment = new AlignmentKind();
				this.Alignment.SetPreset(buffer.ReadNextByte());
				break;
			case 1:
				this.BlurRadius = new int?(buffer.ReadInt32());
				break;
			case 2:
				this.Direction = new int?(buffer.ReadInt32());
				break;
			case 3:
				this.Distance = new int?(buffer.ReadInt32());
				break;
			case 4:
				this.HorizontalSkew = new int?(buffer.ReadInt32());
				break;
			case 5:
				this.VerticalSkew = new int?(buffer.ReadInt32());
				break;
			case 6:
				this.HorizontalScale = new int?(buffer.ReadInt32());
				break;
			case 7:
				this.VerticalScale = new int?(buffer.ReadInt32());
				break;
			case 8:
				this.RotateWithShape = new bool?(buffer.ReadBool());
				break;
			}
		}
		// Color records are read only while the position is before the block end and the next byte
		// is 0, and each record replaces the previous Color.
		while (buffer.GetReadPosition() < num && buffer.ReadNextByte() == 0)
		{
			this.Color = ColorChoice2.smethod_0(buffer);
		}
		// Seeking to the computed end skips any unread trailing bytes, so the next reader starts
		// right after this block whatever was consumed above.
		buffer.SeekRead(num);
	}

	internal override void WriteOpenXml(ref XmlWriter writer)
	{
		// Only the fields that are set become attributes, so a null field is simply absent from
		// the output.
		writer.WriteStartElement("a", "outerShdw", OfficeValueConverters.ResolveNamespaceUri("a"));
		if (this.BlurRadius != null)
		{
			XmlWriter xmlWriter = writer;
			string localName = "blurRad";
			int num = this.BlurRadius.Value;
			xmlWriter.WriteAttributeString(localName, num.ToString());
		}
		if (this.Direction != null)
		{
			XmlWriter xmlWriter2 = writer;
			string localName2 = "dir";
			int num = this.Direction.Value;
			xmlWriter2.WriteAttributeString(localName2, num.ToString());
		}
		if (this.Distance != null)
		{
			XmlWriter xmlWriter3 = writer;
			string localName3 = "dist";
			int num = this.Distance.Value;
			xmlWriter3.WriteAttributeString(localName3, num.ToString());
		}
		if (this.HorizontalSkew != null)
		{
			XmlWriter xmlWriter4 = writer;
			string localName4 = "kx";
			int num = this.HorizontalSkew.Value;
			xmlWriter4.WriteAttributeString(localName4, num.ToString());
		}
		if (this.VerticalSkew != null)
		{
			XmlWriter xmlWriter5 = writer;
			string localName5 = "ky";
			int num = this.VerticalSkew.Value;
			xmlWriter5.WriteAttributeString(localName5, num.ToString());
		}
		if (this.RotateWithShape != null)
		{
			XmlWriter xmlWriter6 = writer;
			string localName6 = "rotWithShape";
			bool value = this.RotateWithShape.Value;
			// XmlConvert gives the lowercase "true" or "false" form.
			xmlWriter6.WriteAttributeString(localName6, XmlConvert.ToString(value));
		}
		if (this.HorizontalScale != null)
		{
			XmlWriter xmlWriter7 = writer;
			string localName7 = "sx";
			int num = this.HorizontalScale.Value;
			xmlWriter7.WriteAttributeString(localName7, num.ToString());
		}
		if (this.VerticalScale != null)
		{
			XmlWriter xmlWriter8 = writer;
			string localName8 = "sy";
			int num = this.VerticalScale.Value;
			xmlWriter8.WriteAttributeString(localName8, num.ToString());
		}
		if (this.Alignment != null)
		{
			writer.WriteAttributeString("algn", this.Alignment.PresetName);
		}
		// The color is written after every attribute, because XmlWriter accepts no attributes once
		// element content has begun.
		if (this.Color != null)
		{
			this.Color.method_24(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] WriteBinary()
	{
		// Tag numbers here must match the cases in ReadBinary, and the marker written after the
		// scalars is the value that ends ReadBinary's tag loop.
		this.class61_0.BeginTaggedBlock(1);
		this.class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.vmethod_18(0, this.Alignment);
		this.vmethod_20(1, this.BlurRadius);
		this.vmethod_20(2, this.Direction);
		this.vmethod_20(3, this.Distance);
		this.vmethod_20(4, this.HorizontalSkew);
		this.vmethod_20(5, this.VerticalSkew);
		this.vmethod_20(6, this.HorizontalScale);
		this.vmethod_20(7, this.VerticalScale);
		this.vmethod_12(8, this.RotateWithShape);
		this.class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		// The color goes after the marker with tag 0, which matches the zero check in ReadBinary's
		// color loop.
		this.vmethod_36(0, this.Color);
		this.class61_0.EndTaggedBlock();
		return this.class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// A null field means the setting is unset; every reader fills only the fields it finds, and
	/// every writer skips the ones that are null.
	/// </summary>
	internal ColorChoice2 Color;

	internal AlignmentKind Alignment;

	internal int? BlurRadius;

	internal int? Direction;

	internal int? Distance;

	internal int? HorizontalSkew;

	internal int? VerticalSkew;

	internal bool? RotateWithShape;

	internal int? HorizontalScale;

	internal int? VerticalScale;
}
