/*
 * Holds a DrawingML picture fill and converts it between an XmlNode model, XML text or XmlWriter
 * output, and a tagged binary stream in a PacketBuffer. The fill is made of a blip, an optional
 * source rectangle, tile and stretch settings, and the dpi and rotWithShape values. LoadFromXml
 * and ReadBinary/ReadBlipChildren fill the private fields, and BuildXmlString, WriteXml and
 * ToBinary read them back. In the binary form, an attribute section bracketed by the
 * PrimaryByteLimit and SecondaryByteLimit bytes is followed by child blocks tagged 0 blip, 1
 * srcRect, 2 tile and 3 stretch. WriteBinaryBlip and its helpers build that layout straight from
 * an XmlElement without using the fields.
 */
using System;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Charts
{
	internal class BlipFillProperties : ChartElement
	{
		/// <summary>
		/// Exposes the shared buffer so FillProperties.ToBinary can copy its label onto it before
		/// calling ToBinary.
		/// </summary>
		internal PacketBuffer GetByteWriter()
		{
			return this.buffer;
		}

		internal BlipFillProperties()
		{
		}

		internal BlipFillProperties(string tagName) : base(tagName)
		{
		}

		/// <summary>
		/// Used by FillProperties.ReadBinary, which passes the end of the fill's child block with
		/// the "a" prefix and "blipFill" name and then calls ReadBlipChildren directly.
		/// </summary>
		internal BlipFillProperties(long endPosition, string prefix, string name)
		{
			this.endPosition = endPosition;
			this.prefix = prefix;
			this.elementName = name;
		}

		/// <summary>
		/// Appends the start tag with rotWithShape before dpi, then each present child in the fixed
		/// order blip, srcRect, tile, stretch, and closes with the same tag name; unset values and
		/// null children are left out.
		/// </summary>
		internal override string BuildXmlString(string tagName)
		{
			this.xmlBuilder.Append("<").Append(tagName);
			if (this.rotateWithShape.HasValue)
			{
				this.xmlBuilder.Append(" rotWithShape=\"").Append(this.rotateWithShape.Value ? "1" : "0").Append("\"");
			}
			if (this.dpi.HasValue)
			{
				this.xmlBuilder.Append(" dpi=\"").Append(this.dpi.Value).Append("\"");
			}
			this.xmlBuilder.Append(" >");
			if (this.Blip != null)
			{
				this.xmlBuilder.Append(this.Blip.ToXmlString("a:blip"));
			}
			if (this.sourceRect != null)
			{
				this.xmlBuilder.Append(this.sourceRect.ToXmlString("a:srcRect"));
			}
			if (this.tile != null)
			{
				this.xmlBuilder.Append(this.tile.ToXmlString("a:tile"));
			}
			if (this.stretch != null)
			{
				this.xmlBuilder.Append(this.stretch.ToXmlString("a:stretch"));
			}
			this.xmlBuilder.Append("</").Append(tagName).Append(" >");
			return this.xmlBuilder.ToString();
		}

		/// <summary>
		/// Reads attribute records up to the SecondaryByteLimit byte, then child records until the
		/// reader reaches end; the byte before the attribute records must already be consumed, as
		/// ReadBinary and FillProperties.ReadBinary do with SkipRead(1).
		/// </summary>
		internal void ReadBlipChildren(PacketBuffer reader, long end)
		{
			byte tag = reader.ReadByte();
			while (tag != OfficeValueConverters.SecondaryByteLimit)
			{
				// Tag 0 carries dpi as an Int32 and tag 1 carries rotWithShape, the same tags
				// ToBinary writes.
				if (tag == 0)
				{
					this.dpi = new long?((long)reader.ReadInt32());
				}
				else if (tag == 1)
				{
					this.rotateWithShape = new bool?(reader.ReadBool());
				}
				tag = reader.ReadByte();
			}
			// Each child starts with a tag byte; blocks tagged other than 0 to 3 are skipped whole
			// so the loop stays aligned on the next tag.
			while (reader.GetReadPosition() < end)
			{
				byte child = reader.ReadByte();
				if (child != 0)
				{
					if (child != 1)
					{
						if (child != 2)
						{
							if (child != 3)
							{
								reader.SkipPrefixedBlock();
							}
							else
							{
								// The stretch element is created empty and its block skipped, so
								// only its presence is kept from the binary form.
								this.stretch = new StretchFillElement();
								reader.SkipPrefixedBlock();
							}
						}
						else
						{
							this.tile = new TileFillElement();
							this.tile.ReadBinary(reader);
						}
					}
					else
					{
						this.sourceRect = new FillRectElement("a:srcRect");
						this.sourceRect.ReadBinary(reader);
					}
				}
				else
				{
					this.Blip = new BlipElement();
					this.Blip.ReadBinary(reader);
				}
			}
		}

		internal override void ReadBinary(PacketBuffer reader)
		{
			// Four bytes and then one byte before the length field are passed over without using
			// their values.
			reader.SkipRead(4L);
			reader.ReadByte();
			// end is measured from the Int32 length field's position, which is read before the
			// field: a length of 20 read at position 10 gives 10 + 20 + 4 = 34, so the length
			// counts the bytes after the 4-byte field.
			long end = reader.GetReadPosition() + reader.ReadInt32() + 4L;
			reader.SkipRead(1L);
			this.ReadBlipChildren(reader, end);
		}

		/// <summary>
		/// Writes the w14-prefixed element with dpi before rotWithShape; the attributes must come
		/// before any child because XmlWriter cannot add attributes to a start tag once content
		/// follows it.
		/// </summary>
		internal void WriteXml(ref XmlWriter writer)
		{
			writer.WriteStartElement("w14", "blipFill", OfficeValueConverters.ResolveNamespaceUri("w14"));
			if (this.dpi.HasValue)
			{
				long value = this.dpi.Value;
				writer.WriteAttributeString("dpi", value.ToString());
			}
			if (this.rotateWithShape.HasValue)
			{
				bool value2 = this.rotateWithShape.Value;
				writer.WriteAttributeString("rotWithShape", value2 ? "1" : "0");
			}
			if (this.Blip != null)
			{
				this.Blip.WriteXml(ref writer);
			}
			// srcRect is written inline rather than through FillRectElement, and each edge
			// attribute is omitted when null or empty.
			if (this.sourceRect != null)
			{
				writer.WriteStartElement("a", "srcRect", OfficeValueConverters.ResolveNamespaceUri("a"));
				if (!string.IsNullOrEmpty(this.sourceRect.Left))
				{
					writer.WriteAttributeString("l", this.sourceRect.Left);
				}
				if (!string.IsNullOrEmpty(this.sourceRect.Top))
				{
					writer.WriteAttributeString("t", this.sourceRect.Top);
				}
				if (!string.IsNullOrEmpty(this.sourceRect.Right))
				{
					writer.WriteAttributeString("r", this.sourceRect.Right);
				}
				if (!string.IsNullOrEmpty(this.sourceRect.Bottom))
				{
					writer.WriteAttributeString("b", this.sourceRect.Bottom);
				}
				writer.WriteEndElement();
			}
			if (this.tile != null)
			{
				this.tile.WriteXml(ref writer);
			}
			if (this.stretch != null)
			{
				this.stretch.WriteXml(ref writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Produces the layout ReadBlipChildren parses: a tagged block holding the PrimaryByteLimit
		/// byte, tag 0 dpi narrowed to Int32, tag 1 rotWithShape, the SecondaryByteLimit byte, then
		/// child blocks 0 to 3.
		/// </summary>
		internal override byte[] ToBinary()
		{
			this.buffer.BeginTaggedBlock(1);
			this.buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			if (this.dpi.HasValue)
			{
				this.WriteOptionalInt(0, new int?((int)this.dpi.Value));
			}
			if (this.rotateWithShape.HasValue)
			{
				this.WriteOptionalBool(1, this.rotateWithShape);
			}
			this.buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			if (this.Blip != null)
			{
				// The blip's buffer takes this buffer's label before it is written as child 0.
				this.Blip.GetBuffer().label = this.buffer.label;
				this.WriteChild(0, this.Blip);
			}
			this.WriteChild(1, this.sourceRect);
			this.WriteChild(2, this.tile);
			this.WriteChild(3, this.stretch);
			this.buffer.EndTaggedBlock();
			return this.buffer.GetTrimmedBuffer();
		}

		/// <summary>
		/// Builds the same binary layout as ToBinary directly from an XmlElement without touching
		/// this instance's fields; attributes and children go out in document order and unknown
		/// names are dropped. A non-numeric dpi makes int.Parse throw FormatException.
		/// </summary>
		internal void WriteBinaryBlip(ref PacketBuffer writer, XmlElement element)
		{
			writer.BeginTaggedBlock(1);
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				string localName = xmlAttribute.LocalName;
				if (!(localName == "dpi"))
				{
					if (localName == "rotWithShape")
					{
						writer.WriteTaggedBool(1, this.ParseBool(xmlAttribute.Value));
					}
				}
				else
				{
					writer.WriteTaggedInt32Sized(0, int.Parse(xmlAttribute.Value));
				}
			}
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			foreach (object obj2 in element.ChildNodes)
			{
				XmlNode xmlNode = (XmlNode)obj2;
				string localName2 = xmlNode.LocalName;
				if (!(localName2 == "blip"))
				{
					if (!(localName2 == "srcRect"))
					{
						if (!(localName2 == "tile"))
						{
							if (localName2 == "stretch")
							{
								this.WriteElement(3, (XmlElement)xmlNode, new XmlElementRefHandler(this.WriteStretch), writer);
							}
						}
						else
						{
							this.WriteElement(2, (XmlElement)xmlNode, new XmlElementRefHandler(this.WriteTile), writer);
						}
					}
					else
					{
						this.WriteElement(1, (XmlElement)xmlNode, new XmlElementRefHandler(this.WriteSourceRect), writer);
					}
				}
				else
				{
					// The blip child gets its own block 0 filled by WriteEmbeddedImage instead of
					// going through WriteElement.
					writer.BeginTaggedBlock(0);
					this.WriteEmbeddedImage(ref writer, (XmlElement)xmlNode);
					writer.EndTaggedBlock();
				}
			}
			writer.EndTaggedBlock();
		}

		/// <summary>
		/// Writes an attribute section of two zero bytes between the marker bytes, then the
		/// base64-decoded bytes of the embed attribute; malformed base64 makes
		/// Convert.FromBase64String throw FormatException, and an element without embed writes only
		/// the attribute section.
		/// </summary>
		internal void WriteEmbeddedImage(ref PacketBuffer writer, XmlElement element)
		{
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			writer.WriteByte(0);
			writer.WriteByte(0);
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				if (xmlAttribute.LocalName == "embed")
				{
					byte[] array = Convert.FromBase64String(xmlAttribute.Value);
					BinaryHelpers.WriteBytes(ref writer, array);
				}
			}
		}

		/// <summary>
		/// Only fillRect children are written, each as element tag 0 through WriteSourceRect; other
		/// children are ignored.
		/// </summary>
		internal void WriteStretch(ref PacketBuffer writer, XmlElement element)
		{
			foreach (object obj in element.ChildNodes)
			{
				XmlNode xmlNode = (XmlNode)obj;
				if (xmlNode.LocalName == "fillRect")
				{
					this.WriteElement(0, (XmlElement)xmlNode, new XmlElementRefHandler(this.WriteSourceRect), writer);
				}
			}
		}

		/// <summary>
		/// Writes the l, t, r and b attributes as tagged Unicode strings, in the order they appear,
		/// between the two marker bytes; other attributes are ignored.
		/// </summary>
		internal void WriteSourceRect(ref PacketBuffer writer, XmlElement element)
		{
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				string localName = xmlAttribute.LocalName;
				if (!(localName == "l"))
				{
					if (!(localName == "t"))
					{
						if (!(localName == "r"))
						{
							if (localName == "b")
							{
								writer.WriteOptionalTaggedUnicode(0, xmlAttribute.Value);
							}
						}
						else
						{
							writer.WriteOptionalTaggedUnicode(0, xmlAttribute.Value);
						}
					}
					else
					{
						writer.WriteOptionalTaggedUnicode(0, xmlAttribute.Value);
					}
				}
				else
				{
					writer.WriteOptionalTaggedUnicode(0, xmlAttribute.Value);
				}
			}
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		}

		/// <summary>
		/// sx, sy, tx and ty are parsed as Int32 and written under tags 0 to 3; algn and flip are
		/// each written as the byte 4 followed by the byte their OfficeValueConverters parser
		/// returns.
		/// </summary>
		internal void WriteTile(ref PacketBuffer writer, XmlElement element)
		{
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				string localName = xmlAttribute.LocalName;
				if (!(localName == "sx"))
				{
					if (!(localName == "sy"))
					{
						if (!(localName == "tx"))
						{
							if (!(localName == "ty"))
							{
								if (!(localName == "algn"))
								{
									if (localName == "flip")
									{
										writer.WriteByte(4);
										writer.WriteByte(OfficeValueConverters.ParseAxisSelection(xmlAttribute.Value));
									}
								}
								else
								{
									writer.WriteByte(4);
									writer.WriteByte(OfficeValueConverters.ParseRectAlignment(xmlAttribute.Value));
								}
							}
							else
							{
								writer.WriteTaggedInt32Sized(3, int.Parse(xmlAttribute.Value));
							}
						}
						else
						{
							writer.WriteTaggedInt32Sized(2, int.Parse(xmlAttribute.Value));
						}
					}
					else
					{
						writer.WriteTaggedInt32Sized(1, int.Parse(xmlAttribute.Value));
					}
				}
				else
				{
					writer.WriteTaggedInt32Sized(0, int.Parse(xmlAttribute.Value));
				}
			}
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		}

		/// <summary>
		/// Calls the base loader first, then sets dpi (parsed as Int32 and widened) and
		/// rotWithShape, and replaces each child field with a new instance read from the matching
		/// node; a repeated child name keeps the last one.
		/// </summary>
		internal override void LoadFromXml(XmlNode node)
		{
			base.LoadFromXml(node);
			foreach (object obj in node.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				string localName = xmlAttribute.LocalName;
				if (!(localName == "dpi"))
				{
					if (localName == "rotWithShape")
					{
						this.rotateWithShape = new bool?(this.ParseBool(xmlAttribute.Value));
					}
				}
				else
				{
					this.dpi = new long?((long)int.Parse(xmlAttribute.Value));
				}
			}
			foreach (object obj2 in node.ChildNodes)
			{
				XmlNode xmlNode = (XmlNode)obj2;
				string localName2 = xmlNode.LocalName;
				if (!(localName2 == "blip"))
				{
					if (!(localName2 == "srcRect"))
					{
						if (!(localName2 == "tile"))
						{
							if (localName2 == "stretch")
							{
								this.stretch = new StretchFillElement();
								this.stretch.ReadXml(xmlNode);
							}
						}
						else
						{
							this.tile = new TileFillElement();
							this.tile.ReadXml(xmlNode);
						}
					}
					else
					{
						this.sourceRect = new FillRectElement("a:srcRect");
						this.sourceRect.ReadXml(xmlNode);
					}
				}
				else
				{
					this.Blip = new BlipElement();
					this.Blip.ReadXml(xmlNode);
				}
			}
		}

		private long endPosition;

		/// <summary>
		/// Null means the attribute is absent, and every writer here skips it in that case.
		/// </summary>
		private long? dpi = null;

		private bool? rotateWithShape = null;

		/// <summary>
		/// Set by both readers; every output method skips it when null.
		/// </summary>
		internal BlipElement Blip;

		private FillRectElement sourceRect;

		private TileFillElement tile;

		private StretchFillElement stretch;

		internal string ExtraText = string.Empty;
	}
}
