/*
 * Holds a shape fill as one of six optional kinds (blip, gradient, pattern, solid, none, group)
 * and converts it between XML nodes, XML text, XmlWriter output and the PacketBuffer binary form.
 * LoadFillChild sets a field from the fill element itself and ReadBinary sets one from a binary
 * kind byte; BuildXmlString, WriteXml and ToBinary then emit whichever fields are non-null. The
 * static WriteFillChild and WriteColorChildren skip the fields and encode XML elements straight
 * into a PacketBuffer, with each color written as a tagged block followed by its transforms.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Writer;

namespace MellaRio.Core.Spreadsheet.Charts
{
	internal class FillProperties : ChartElement
	{
		internal BlipFillProperties BlipFill;

		internal GradientFill3 GradientFill;

		internal PatternFill PatternFill;

		internal SolidFill SolidFill;

		internal EmptyElementTwo NoFill;

		internal EmptyElementSix GroupFill;

		/// <summary>
		/// Emits only the child fill elements, not tagName itself; when tagName contains "w14" each
		/// child is switched to the w14 prefix first, and a solid fill without a Color is dropped.
		/// </summary>
		internal override string BuildXmlString(string tagName)
		{
			if (this.BlipFill != null)
			{
				if (tagName.Contains("w14"))
				{
					this.BlipFill.SetPrefix("w14");
				}
				this.xmlBuilder.Append(this.BlipFill.ToXml());
			}
			if (this.GradientFill != null)
			{
				if (tagName.Contains("w14"))
				{
					this.GradientFill.SetPrefix("w14");
				}
				this.xmlBuilder.Append(this.GradientFill.ToXml());
			}
			if (this.PatternFill != null)
			{
				if (tagName.Contains("w14"))
				{
					this.PatternFill.SetPrefix("w14");
				}
				this.xmlBuilder.Append(this.PatternFill.ToXml());
			}
			if (this.SolidFill != null)
			{
				if (this.SolidFill.Color != null)
				{
					if (tagName.Contains("w14"))
					{
						this.SolidFill.SetPrefix("w14");
					}
					this.xmlBuilder.Append(this.SolidFill.ToXml());
				}
			}
			if (this.NoFill != null)
			{
				if (tagName.Contains("w14"))
				{
					this.NoFill.SetPrefix("w14");
				}
				this.xmlBuilder.Append(this.NoFill.ToXml());
			}
			if (this.GroupFill != null)
			{
				if (tagName.Contains("w14"))
				{
					this.GroupFill.SetPrefix("w14");
				}
				this.xmlBuilder.Append(this.GroupFill.ToXml());
			}
			return this.xmlBuilder.ToString();
		}

		internal override void ReadBinary(PacketBuffer reader)
		{
			// end counts from the length field's position: a length of 12 read at position 100
			// gives end 116.
			long end = reader.GetReadPosition() + reader.ReadUInt32() + 4L;
			if (reader.GetReadPosition() < end)
			{
				byte kind = reader.ReadByte();
				long childEnd = reader.GetReadPosition() + reader.ReadUInt32() + 4L;
				// Blip, gradient and pattern kinds skip one byte before their readers run; no,
				// solid and group fills do not.
				switch ((CursorKind)kind)
				{
				case CursorKind.Item1:
					reader.SkipRead(1L);
					this.BlipFill = new BlipFillProperties(childEnd, "a", "blipFill");
					this.BlipFill.ReadBlipChildren(reader, childEnd);
					break;
				case CursorKind.Item2:
					this.NoFill = new EmptyElementTwo("a", "noFill");
					this.NoFill.ReadBinary(reader);
					break;
				case CursorKind.Item3:
					this.SolidFill = new SolidFill(childEnd, "a", "solidFill");
					this.SolidFill.ReadBinary(reader);
					break;
				case CursorKind.Item4:
					reader.SkipRead(1L);
					this.GradientFill = new GradientFill3(childEnd, "a", "gradFill");
					this.GradientFill.ReadBinary(reader);
					break;
				case CursorKind.Item5:
					reader.SkipRead(1L);
					this.PatternFill = new PatternFill(childEnd, "a", "pattFill");
					this.PatternFill.ReadBinary(reader);
					break;
				case CursorKind.Item6:
					this.GroupFill = new EmptyElementSix("a", "grpFill");
					this.GroupFill.ReadBinary(reader);
					break;
				}
			}
			// Skips whatever the child reader left, so an empty block or an unknown kind still
			// leaves the reader just past this block.
			reader.SeekRead(end);
		}

		/// <summary>
		/// Writes each non-null fill in the fixed order blip, gradient, pattern, solid, none,
		/// group, without an enclosing element.
		/// </summary>
		internal void WriteXml(ref XmlWriter writer)
		{
			if (this.BlipFill != null)
			{
				this.BlipFill.WriteXml(ref writer);
			}
			if (this.GradientFill != null)
			{
				this.GradientFill.WriteXml(ref writer);
			}
			if (this.PatternFill != null)
			{
				this.PatternFill.WriteXml(ref writer);
			}
			if (this.SolidFill != null)
			{
				this.SolidFill.WriteXml(ref writer);
			}
			if (this.NoFill != null)
			{
				this.NoFill.WriteXml(ref writer);
			}
			if (this.GroupFill != null)
			{
				this.GroupFill.WriteXml(ref writer);
			}
		}

		internal override void LoadFromXml(XmlNode node)
		{
			this.LoadFillChild(node);
		}

		/// <summary>
		/// node must be the fill element itself; an unrecognized name changes nothing, and a later
		/// call for another kind sets that field without clearing ones already set.
		/// </summary>
		internal void LoadFillChild(XmlNode node)
		{
			string localName = node.LocalName;
			if (!(localName == "blipFill"))
			{
				if (!(localName == "noFill"))
				{
					if (!(localName == "solidFill"))
					{
						if (!(localName == "gradFill"))
						{
							if (!(localName == "pattFill"))
							{
								if (localName == "grpFill")
								{
									this.GroupFill = new EmptyElementSix();
									this.GroupFill.LoadFromXml(node);
								}
							}
							else
							{
								this.PatternFill = new PatternFill();
								this.PatternFill.LoadFromXml(node);
							}
						}
						else
						{
							this.GradientFill = new GradientFill3();
							this.GradientFill.LoadFromXml(node);
						}
					}
					else
					{
						this.SolidFill = new SolidFill();
						this.SolidFill.LoadFromXml(node);
					}
				}
				else
				{
					this.NoFill = new EmptyElementTwo();
					this.NoFill.LoadFromXml(node);
				}
			}
			else
			{
				this.BlipFill = new BlipFillProperties();
				this.BlipFill.LoadFromXml(node);
			}
		}

		/// <summary>
		/// Each non-null fill overwrites result, so when several are set the last in the order
		/// blip, gradient, pattern, solid, none, group wins; with none set the result is null. Only
		/// the blip fill gets this buffer's label before serializing.
		/// </summary>
		internal override byte[] ToBinary()
		{
			byte[] result = null;
			if (this.BlipFill != null)
			{
				this.BlipFill.GetByteWriter().label = this.buffer.label;
				result = this.BlipFill.ToBinary();
			}
			if (this.GradientFill != null)
			{
				result = this.GradientFill.Serialize();
			}
			if (this.PatternFill != null)
			{
				result = this.PatternFill.Serialize();
			}
			if (this.SolidFill != null)
			{
				result = this.SolidFill.Serialize();
			}
			if (this.NoFill != null)
			{
				result = this.NoFill.Serialize();
			}
			if (this.GroupFill != null)
			{
				result = this.GroupFill.Serialize();
			}
			return result;
		}

		/// <summary>
		/// A fresh instance encodes each element, so nothing is stored on a FillProperties; unknown
		/// names write nothing.
		/// </summary>
		internal static void WriteFillChild(ref PacketBuffer writer, XmlElement element)
		{
			string localName = element.LocalName;
			if (!(localName == "blipFill"))
			{
				if (!(localName == "noFill"))
				{
					if (!(localName == "solidFill"))
					{
						if (!(localName == "gradFill"))
						{
							if (!(localName == "pattFill"))
							{
								if (localName == "grpFill")
								{
									new EmptyElementSix().EncodeElement(ref writer, element);
								}
							}
							else
							{
								new PatternFill().EncodeElement(ref writer, element);
							}
						}
						else
						{
							new GradientFill3().EncodeElement(ref writer, element);
						}
					}
					else
					{
						new SolidFill().EncodeElement(ref writer, element);
					}
				}
				else
				{
					new EmptyElementTwo().EncodeElement(ref writer, element);
				}
			}
			else
			{
				new BlipFillProperties().WriteBinaryBlip(ref writer, element);
			}
		}

		/// <summary>
		/// Handles child color elements in document order: sysClr, schemeClr, prstClr and srgbClr
		/// become tagged blocks 4, 3, 2 and 1, and other children are ignored.
		/// </summary>
		internal static void WriteColorChildren(ref PacketBuffer writer, XmlElement element)
		{
			foreach (object obj in element.ChildNodes)
			{
				XmlNode xmlNode = (XmlNode)obj;
				string localName = xmlNode.LocalName;
				if (!(localName == "srgbClr"))
				{
					if (!(localName == "prstClr"))
					{
						if (!(localName == "schemeClr"))
						{
							if (localName == "sysClr")
							{
								FillProperties.WriteSystemColor(ref writer, (XmlElement)xmlNode);
							}
						}
						else
						{
							FillProperties.WriteSchemeColor(ref writer, (XmlElement)xmlNode);
						}
					}
					else
					{
						FillProperties.WritePresetColor(ref writer, (XmlElement)xmlNode);
					}
				}
				else
				{
					FillProperties.WriteRgbColor(ref writer, (XmlElement)xmlNode);
				}
			}
		}

		/// <summary>
		/// The val name becomes a hex string through ResolveSystemColorHex and is split into bytes
		/// written under tags 1, 2 and 3 for red, green and blue; attributes other than val are not
		/// written.
		/// </summary>
		private static void WriteSystemColor(ref PacketBuffer writer, XmlElement element)
		{
			writer.BeginTaggedBlock(4);
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				if (xmlAttribute.LocalName == "val")
				{
					int color = int.Parse(OfficeValueConverters.ResolveSystemColorHex(xmlAttribute.Value), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					// The masks 0xFF0000, 0xFF00 and 0xFF pick the channels: "FF8000" parses to
					// 16744448, giving red 255, green 128 and blue 0.
					int red = (color & 16711680) >> 16;
					int green = (color & 65280) >> 8;
					int blue = color & 255;
					writer.WriteByte(1);
					writer.WriteByte((byte)red);
					writer.WriteByte(2);
					writer.WriteByte((byte)green);
					writer.WriteByte(3);
					writer.WriteByte((byte)blue);
				}
			}
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			FillProperties.WriteColorTransforms(ref writer, element);
			writer.EndTaggedBlock();
		}

		/// <summary>
		/// The val name becomes one byte through ParseShortThemeColorName, written under tag 0.
		/// </summary>
		private static void WriteSchemeColor(ref PacketBuffer writer, XmlElement element)
		{
			writer.BeginTaggedBlock(3);
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				if (xmlAttribute.LocalName == "val")
				{
					writer.WriteByte(0);
					writer.WriteByte(OfficeValueConverters.ParseShortThemeColorName(xmlAttribute.Value));
				}
			}
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			FillProperties.WriteColorTransforms(ref writer, element);
			writer.EndTaggedBlock();
		}

		/// <summary>
		/// Unlike WriteSystemColor, the channels go under tags 0, 1 and 2; "1E90FF" gives red 30,
		/// green 144 and blue 255. A val that is not hex makes int.Parse throw FormatException.
		/// </summary>
		private static void WriteRgbColor(ref PacketBuffer writer, XmlElement element)
		{
			writer.BeginTaggedBlock(1);
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				if (xmlAttribute.LocalName == "val")
				{
					int color = int.Parse(xmlAttribute.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					int red = (color & 16711680) >> 16;
					int green = (color & 65280) >> 8;
					int blue = color & 255;
					writer.WriteByte(0);
					writer.WriteByte((byte)red);
					writer.WriteByte(1);
					writer.WriteByte((byte)green);
					writer.WriteByte(2);
					writer.WriteByte((byte)blue);
				}
			}
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			FillProperties.WriteColorTransforms(ref writer, element);
			writer.EndTaggedBlock();
		}

		/// <summary>
		/// The preset name is kept as text under tag 0 rather than turned into channel bytes.
		/// </summary>
		private static void WritePresetColor(ref PacketBuffer writer, XmlElement element)
		{
			writer.BeginTaggedBlock(2);
			writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			foreach (object obj in element.Attributes)
			{
				XmlAttribute xmlAttribute = (XmlAttribute)obj;
				if (xmlAttribute.LocalName == "val")
				{
					writer.WriteOptionalTaggedUnicode(0, xmlAttribute.Value);
				}
			}
			writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			FillProperties.WriteColorTransforms(ref writer, element);
			writer.EndTaggedBlock();
		}

		/// <summary>
		/// Writes nothing when the color has no child elements. Each transform, such as lumMod with
		/// val 75000, becomes a block with its local name under tag 0 and its val parsed as Int32
		/// under tag 1; a transform without val keeps only its name.
		/// </summary>
		private static void WriteColorTransforms(ref PacketBuffer writer, XmlElement element)
		{
			XmlNodeList transforms = element.SelectNodes("*");
			if (transforms.Count > 0)
			{
				writer.BeginTaggedBlock(0);
				// The count includes only child elements, and each element gets its own block;
				// comment and whitespace nodes are skipped.
				writer.WriteInt32(transforms.Count);
				foreach (object obj in transforms)
				{
					XmlNode xmlNode = (XmlNode)obj;
					writer.BeginTaggedBlock(1);
					writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
					writer.WriteOptionalTaggedUnicode(0, xmlNode.LocalName);
					foreach (object obj2 in xmlNode.Attributes)
					{
						XmlAttribute xmlAttribute = (XmlAttribute)obj2;
						if (xmlAttribute.LocalName == "val")
						{
							writer.WriteTaggedInt32Sized(1, int.Parse(xmlAttribute.Value));
						}
					}
					writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
					writer.EndTaggedBlock();
				}
				writer.EndTaggedBlock();
			}
		}
	}
}
