/*
 * Holds the text body settings of a chart element and moves them between three forms: DrawingML
 * XML read by LoadFromXml, a tagged binary record written by ToBytes and read back by ReadBinary,
 * and XML text rebuilt by ToXml. Scalar settings are nullable, so a setting that was never read
 * stays null. Preset settings are small wrapper objects, filled either from attribute text or from
 * a one-byte preset. ToBytes and ReadBinary share one tag numbering: 0 to 19 for attributes and 0
 * to 3 for child records. A change to either list has to be mirrored in the other.
 */
using System.Xml;

internal class BodyProperties : ChartElement
{
	internal TextWarp textWarp;

	/// <summary>
	/// Built from whichever of noAutofit, normAutofit or spAutoFit appears among the children; if
	/// more than one appears, the last one read replaces the earlier ones.
	/// </summary>
	internal AutoFit autoFit;

	internal Scene3D scene3D;

	/// <summary>
	/// Taken from the z attribute of a flatTx child, not from an attribute of this element, and
	/// written back by ToXml as its own flatTx element.
	/// </summary>
	internal int? FlatTxZ;

	internal Shape3D shape3D;

	internal TextAnchor anchor;

	internal bool? AnchorCenter;

	internal int? BottomInset;

	internal bool? CompatLineSpacing;

	internal bool? ForceAntiAlias;

	internal bool? FromWordArt;

	/// <summary>
	/// Filled from the horzOverflow attribute through the TextVertOverflowType wrapper and its
	/// SetVertOverflow method.
	/// </summary>
	internal TextVertOverflowType HorizontalOverflow;

	internal int? LeftInset;

	internal int? ColumnCount;

	internal int? RightInset;

	internal int? Rotation;

	internal bool? RightToLeftColumns;

	internal int? ColumnSpacing;

	internal bool? SpaceFirstLastPara;

	internal int? TopInset;

	internal bool? Upright;

	internal TextVerticalType Vertical;

	internal TextOverflowType VerticalOverflow;

	internal TextWrapType Wrap;

	internal override void LoadFromXml(XmlNode node)
	{
		// The base loader runs first, and the fields below are then filled from the same node.
		base.LoadFromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName = attribute.LocalName;
			// Each attribute name is hashed and the comparison tree narrows the hash to one case.
			// The string comparison inside that case is what actually picks the field, so a
			// different name with a matching hash is ignored, as is any name not listed.
			uint hash = NameHasher.Hash(localName);
			if (hash <= 1751590001u)
			{
				if (hash <= 1122880180u)
				{
					if (hash <= 410446456u)
					{
						switch (hash)
						{
						case 410446456u:
							if (localName == "vertOverflow")
							{
								// Each preset setting gets a fresh wrapper, filled from the
								// attribute text.
								VerticalOverflow = new TextOverflowType();
								VerticalOverflow.SetOverflow(attribute.Value);
							}
							break;
						case 37753129u:
							if (localName == "rtlCol")
							{
								RightToLeftColumns = ParseBool(attribute.Value);
							}
							break;
						}
					}
					else
					{
						switch (hash)
						{
						case 1122880180u:
							if (localName == "anchor")
							{
								anchor = new TextAnchor();
								anchor.SetAnchor(attribute.Value);
							}
							break;
						case 1078025722u:
							if (localName == "forceAA")
							{
								ForceAntiAlias = ParseBool(attribute.Value);
							}
							break;
						}
					}
				}
				else if (hash <= 1185305555u)
				{
					switch (hash)
					{
					case 1185305555u:
						if (localName == "numCol")
						{
							// Integer attributes go through int.Parse. A value that is not a plain
							// integer throws FormatException and stops the load with the remaining
							// attributes unread.
							ColumnCount = int.Parse(attribute.Value);
						}
						break;
					case 1158553358u:
						if (localName == "rot")
						{
							Rotation = int.Parse(attribute.Value);
						}
						break;
					}
				}
				else
				{
					switch (hash)
					{
					case 1751590001u:
						if (localName == "lIns")
						{
							LeftInset = int.Parse(attribute.Value);
						}
						break;
					case 1472770839u:
						if (localName == "bIns")
						{
							BottomInset = int.Parse(attribute.Value);
						}
						break;
					case 1449426410u:
						if (localName == "horzOverflow")
						{
							HorizontalOverflow = new TextVertOverflowType();
							HorizontalOverflow.SetVertOverflow(attribute.Value);
						}
						break;
					}
				}
			}
			else if (hash <= 2145121445u)
			{
				if (hash <= 1915979975u)
				{
					switch (hash)
					{
					case 1915979975u:
						if (localName == "spcCol")
						{
							ColumnSpacing = int.Parse(attribute.Value);
						}
						break;
					case 1843769991u:
						if (localName == "rIns")
						{
							RightInset = int.Parse(attribute.Value);
						}
						break;
					}
				}
				else
				{
					switch (hash)
					{
					case 2145121445u:
						if (localName == "wrap")
						{
							Wrap = new TextWrapType();
							Wrap.SetWrap(attribute.Value);
						}
						break;
					case 1977411490u:
						if (localName == "upright")
						{
							Upright = ParseBool(attribute.Value);
						}
						break;
					case 1946262351u:
						if (localName == "compatLnSpc")
						{
							CompatLineSpacing = ParseBool(attribute.Value);
						}
						break;
					}
				}
			}
			else if (hash <= 3318543557u)
			{
				if (hash != 2898862498u)
				{
					if (hash == 3318543557u && localName == "spcFirstLastPara")
					{
						SpaceFirstLastPara = ParseBool(attribute.Value);
					}
				}
				else if (localName == "fromWordArt")
				{
					FromWordArt = ParseBool(attribute.Value);
				}
			}
			else if (hash != 3791493779u)
			{
				if (hash == 3895802690u)
				{
					if (localName == "vert")
					{
						Vertical = new TextVerticalType();
						Vertical.SetVertical(attribute.Value);
					}
				}
				else if (hash == 4171973977u && localName == "tIns")
				{
					TopInset = int.Parse(attribute.Value);
				}
			}
			else if (localName == "anchorCtr")
			{
				AnchorCenter = ParseBool(attribute.Value);
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			string childName = childNode.LocalName;
			uint hash = NameHasher.Hash(childName);
			// isAutoFit is reset for each child, so an AutoFit is built only from a child with one
			// of the three autofit names.
			bool isAutoFit = false;
			if (hash <= 2553631459u)
			{
				switch (hash)
				{
				case 863229601u:
					if (childName == "sp3d")
					{
						shape3D = new Shape3D("a:sp3d");
						shape3D.LoadXml(childNode);
					}
					break;
				case 173484796u:
					if (childName == "noAutofit")
					{
						isAutoFit = true;
					}
					break;
				default:
					if (hash == 2553631459u && childName == "normAutofit")
					{
						isAutoFit = true;
					}
					break;
				}
			}
			else if (hash <= 3522887500u)
			{
				if (hash != 3275118006u)
				{
					if (hash == 3522887500u && childName == "scene3d")
					{
						scene3D = new Scene3D("a:scene3d");
						scene3D.ParseXml(childNode);
					}
				}
				else if (childName == "flatTx")
				{
					// The cast to XmlElement is reached only for a node named flatTx. A missing or
					// empty z attribute leaves FlatTxZ unchanged, so a bare flatTx adds nothing.
					string zValue = ((XmlElement)childNode).GetAttribute("z");
					if (!string.IsNullOrEmpty(zValue))
					{
						FlatTxZ = int.Parse(zValue);
					}
				}
			}
			else if (hash != 3802206106u)
			{
				if (hash == 4088130904u && childName == "spAutoFit")
				{
					isAutoFit = true;
				}
			}
			else if (childName == "prstTxWarp")
			{
				textWarp = new TextWarp();
				textWarp.LoadFromXml(childNode);
			}
			// The same AutoFit loader handles all three autofit element names and reads the child
			// that matched.
			if (isAutoFit)
			{
				autoFit = new AutoFit();
				autoFit.LoadFromXml(childNode);
			}
		}
	}

	internal override byte[] ToBytes()
	{
		// The PrimaryByteLimit marker opens the attribute section; ReadBinary skips over it as one
		// byte without checking its value.
		buffer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		// Each setting is written under its tag, 0 to 19. ReadBinary switches on the same numbers
		// and, for a preset, reads one byte back into SetPreset.
		buffer.WriteOptionalInt(0, FlatTxZ);
		WritePreset(1, anchor);
		buffer.WriteOptionalBool(2, AnchorCenter);
		buffer.WriteOptionalInt(3, BottomInset);
		buffer.WriteOptionalBool(4, CompatLineSpacing);
		buffer.WriteOptionalBool(5, ForceAntiAlias);
		buffer.WriteOptionalBool(6, FromWordArt);
		WritePreset(7, HorizontalOverflow);
		buffer.WriteOptionalInt(8, LeftInset);
		buffer.WriteOptionalInt(9, ColumnCount);
		buffer.WriteOptionalInt(10, RightInset);
		buffer.WriteOptionalInt(11, Rotation);
		buffer.WriteOptionalBool(12, RightToLeftColumns);
		buffer.WriteOptionalInt(13, ColumnSpacing);
		buffer.WriteOptionalBool(14, SpaceFirstLastPara);
		buffer.WriteOptionalInt(15, TopInset);
		buffer.WriteOptionalBool(16, Upright);
		WritePreset(17, Vertical);
		WritePreset(18, VerticalOverflow);
		WritePreset(19, Wrap);
		// SecondaryByteLimit ends the attribute section. ReadBinary's first loop stops on this
		// byte and then reads child records 0 to 3 until the end of the record.
		buffer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		WriteChild(0, textWarp);
		// autoFit, which may come from any of three element names, is written with
		// WriteChoiceChild; the other children use WriteChild.
		WriteChoiceChild(1, autoFit);
		WriteChild(2, scene3D);
		WriteChild(3, shape3D);
		return buffer.GetTrimmedBuffer();
	}

	internal override void ReadBinary(PacketBuffer reader)
	{
		// The record starts with a 4-byte length that counts the bytes after itself, so end is the
		// start position plus that length plus 4. For example, a start of 100 with a length of 50
		// gives an end of 154.
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		// Skips the one-byte PrimaryByteLimit marker that ToBytes writes before the tags.
		reader.SkipRead(1L);
		byte tag;
		// Reads tag bytes until the SecondaryByteLimit marker. Each tag is followed by its value:
		// four bytes for the ReadInt32 cases, a ReadBool value, or a single preset byte.
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				FlatTxZ = reader.ReadInt32();
				continue;
			case 1:
				anchor = new TextAnchor();
				anchor.SetPreset(reader.ReadByte());
				continue;
			case 2:
				AnchorCenter = reader.ReadBool();
				continue;
			case 3:
				BottomInset = reader.ReadInt32();
				continue;
			case 4:
				CompatLineSpacing = reader.ReadBool();
				continue;
			case 5:
				ForceAntiAlias = reader.ReadBool();
				continue;
			case 6:
				FromWordArt = reader.ReadBool();
				continue;
			case 7:
				HorizontalOverflow = new TextVertOverflowType();
				HorizontalOverflow.SetPreset(reader.ReadByte());
				continue;
			case 8:
				LeftInset = reader.ReadInt32();
				continue;
			case 9:
				ColumnCount = reader.ReadInt32();
				continue;
			case 10:
				RightInset = reader.ReadInt32();
				continue;
			case 11:
				Rotation = reader.ReadInt32();
				continue;
			case 12:
				RightToLeftColumns = reader.ReadBool();
				continue;
			case 13:
				ColumnSpacing = reader.ReadInt32();
				continue;
			case 14:
				SpaceFirstLastPara = reader.ReadBool();
				continue;
			case 15:
				TopInset = reader.ReadInt32();
				continue;
			case 16:
				Upright = reader.ReadBool();
				continue;
			case 17:
				Vertical = new TextVerticalType();
				Vertical.SetPreset(reader.ReadByte());
				continue;
			case 18:
				VerticalOverflow = new TextOverflowType();
				VerticalOverflow.SetPreset(reader.ReadByte());
				continue;
			case 19:
				Wrap = new TextWrapType();
				Wrap.SetPreset(reader.ReadByte());
				continue;
			}
		}
		// Child records run up to end; a tag other than 0 to 3 has its whole block skipped by
		// SkipPrefixedBlock.
		while (reader.GetReadPosition() < end)
		{
			switch (reader.ReadByte())
			{
			default:
				reader.SkipPrefixedBlock();
				break;
			case 0:
				textWarp = new TextWarp();
				textWarp.ReadBinary(reader);
				break;
			case 1:
				autoFit = new AutoFit();
				autoFit.ReadBinary(reader);
				break;
			case 2:
				scene3D = new Scene3D("a:scene3d");
				scene3D.ReadBinary(reader);
				break;
			case 3:
				shape3D = new Shape3D("a:sp3d");
				shape3D.ReadBinary(reader);
				break;
			}
		}
		// Seeking to end leaves the reader at the next record even when a child reader stopped
		// short of the stated length.
		reader.SeekRead(end);
	}

	internal override string ToXml(string elementName)
	{
		// Attributes are written here in an order that differs from the tag order of ToBytes, so
		// the two lists have to be matched by name, not by position.
		builder.Append("<").Append(elementName);
		AppendPresetAttribute("vertOverflow", VerticalOverflow);
		AppendPresetAttribute("horzOverflow", HorizontalOverflow);
		AppendPresetAttribute("vert", Vertical);
		AppendPresetAttribute("wrap", Wrap);
		AppendPresetAttribute("anchor", anchor);
		AppendIntAttribute("rot", Rotation);
		AppendIntAttribute("lIns", LeftInset);
		AppendIntAttribute("rIns", RightInset);
		AppendIntAttribute("tIns", TopInset);
		AppendIntAttribute("bIns", BottomInset);
		AppendIntAttribute("numCol", ColumnCount);
		AppendIntAttribute("spcCol", ColumnSpacing);
		AppendBoolAttribute("spcFirstLastPara", SpaceFirstLastPara);
		AppendBoolAttribute("rtlCol", RightToLeftColumns);
		AppendBoolAttribute("fromWordArt", FromWordArt);
		AppendBoolAttribute("anchorCtr", AnchorCenter);
		AppendBoolAttribute("forceAA", ForceAntiAlias);
		AppendBoolAttribute("upright", Upright);
		AppendBoolAttribute("compatLnSpc", CompatLineSpacing);
		// Child elements follow in the order textWarp, autoFit, scene3D, shape3D, each only when
		// set.
		builder.Append(" >");
		if (textWarp != null)
		{
			builder.Append(textWarp.ToXml());
		}
		if (autoFit != null)
		{
			builder.Append(autoFit.ToXml());
		}
		if (scene3D != null)
		{
			builder.Append(scene3D.ToXml());
		}
		if (shape3D != null)
		{
			builder.Append(shape3D.ToXml());
		}
		// flatTx is not kept as an object but rebuilt from FlatTxZ alone, so only its z attribute
		// survives a load and save.
		if (FlatTxZ.HasValue)
		{
			builder.Append("<a:flatTx");
			builder.Append(" z=\"").Append(FlatTxZ).Append("\" >");
			builder.Append("</a:flatTx>");
		}
		builder.Append("</a:bodyPr>");
		return builder.ToString();
	}
}
