/*
 * Parses a tagged binary theme stream into a Theme2: a record loop hands theme records to
 * ReadThemeData, which descends through the theme elements into the color scheme, the font scheme
 * and the format scheme (fill and line styles, gradients, colors and their modifiers). Most blocks
 * are length-prefixed; a reader takes its end as start position plus prefix plus four, reads
 * attributes until the SecondaryByteLimit terminator, reads child elements by tag byte, then seeks
 * to the end so unread bytes are skipped. All readers share the base class's reader and context.
 * The theme and drawing fields must be set before ReadRecordBlock, since results are written into
 * the theme and drawing blocks go to the walker.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;

internal class ThemePartReader : RecordParserBase
{
	/// <summary>
	/// Target that color slots, major and minor fonts, and fill and line styles are written into;
	/// every scheme reader reaches it through GetTheme.
	/// </summary>
	private Theme2 theme;

	/// <summary>
	/// Walker that consumes the drawing child blocks (tags 1 to 4) of a theme record, so it must be
	/// set before a record containing those tags is read.
	/// </summary>
	private RecordWalker drawing;

	[SpecialName]
	internal void SetTheme(Theme2 value)
	{
		theme = value;
	}

	[SpecialName]
	internal Theme2 GetTheme()
	{
		return theme;
	}

	[SpecialName]
	internal void SetDrawing(RecordWalker value)
	{
		drawing = value;
	}

	[SpecialName]
	internal RecordWalker GetDrawing()
	{
		return drawing;
	}

	/// <summary>
	/// Reads the four-byte total length of the record block after AllocateSegment(4), then lets the
	/// parser walk the records inside that length with HandleRecord as the callback; returns the
	/// parser's status.
	/// </summary>
	internal int ReadRecordBlock()
	{
		get_Reader().AllocateSegment(4);
		long length = get_Reader().ReadInt32();
		return get_Parser().ProcessRecords(length, HandleRecord);
	}

	/// <summary>
	/// Callback for ProcessRecords: a Five record is parsed as theme data, a Zero record is skipped
	/// by its declared length, and any other type is ignored here; the result is always Success.
	/// </summary>
	internal int HandleRecord(byte recordType, long recordLength)
	{
		int result = StatusCodes.Success;
		switch ((MatrixKind)recordType)
		{
		case MatrixKind.Five:
			ReadThemeData();
			break;
		case MatrixKind.Zero:
			get_Reader().SkipRead((int)recordLength);
			break;
		}
		return result;
	}

	internal void ReadThemeData()
	{
		// Skips a one-byte tag that precedes the length prefix.
		get_Reader().ReadByte();
		// The position is taken before the four-byte length is read, so the end lies just past the
		// body: a length of 200 read at position 10 gives 10 + 200 + 4 = 214.
		long end = get_Reader().GetReadPosition() + get_Reader().ReadUInt32() + 4;
		get_Reader().SkipRead(1L);
		while (true)
		{
			// Attribute 0 is a string and 1 a boolean, both read only to advance; the terminator
			// or any other value ends the list.
			int attribute = get_Reader().ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			if (attribute == 0)
			{
				get_Reader().ReadSizedString();
			}
			else if (attribute == 1)
			{
				get_Reader().ReadBool();
			}
			else
			{
				break;
			}
		}
		// Children run until the end computed above: 0 holds the theme elements, 1 to 3 are handed
		// whole to the drawing walker, and 4 is a counted list of bodies.
		while (get_Reader().GetReadPosition() < end)
		{
			byte element = get_Reader().ReadByte();
			switch (element)
			{
			case 0:
				ReadThemeElements();
				break;
			case 1:
				GetDrawing().WalkTable();
				break;
			case 2:
				GetDrawing().WalkTable();
				break;
			case 3:
				GetDrawing().WalkTable();
				break;
			case 4:
			{
				// Four bytes are skipped before the 32-bit item count; each item has a one-byte
				// tag skipped before the walker reads its body.
				get_Reader().SkipRead(4L);
				long count = get_Reader().ReadUInt32();
				for (int i = 0; i < count; i++)
				{
					get_Reader().SkipRead(1L);
					GetDrawing().WalkBody();
				}
				break;
			}
			}
		}
		// Seeking to the end skips anything the children left unread, so the next record starts at
		// its own position.
		get_Reader().SeekRead(end);
	}

	/// <summary>
	/// Dispatches the three scheme children; unknown tags are skipped with SkipPrefixedBlock so
	/// later children stay aligned.
	/// </summary>
	private void ReadThemeElements()
	{
		long end = get_Reader().GetReadPosition() + get_Reader().ReadInt32() + 4;
		while (get_Reader().GetReadPosition() < end)
		{
			byte element = get_Reader().ReadByte();
			switch (element)
			{
			default:
				get_Reader().SkipPrefixedBlock();
				break;
			case 0:
				ReadColorScheme();
				break;
			case 1:
				ReadFontScheme();
				// The loaded flag goes on the context's theme, not on the theme field that
				// ReadFontScheme fills.
				get_Context().Theme.Fonts.IsLoaded = true;
				break;
			case 2:
				ReadFormatScheme();
				break;
			}
		}
		get_Reader().SeekRead(end);
	}

	private void ReadColorScheme()
	{
		long end = get_Reader().GetReadPosition() + get_Reader().ReadInt32() + 4;
		get_Reader().SkipRead(1L);
		while (true)
		{
			// Attribute 0 is a string that is read and discarded; the loop ends only at the
			// terminator.
			int attribute = get_Reader().ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			if (attribute == 0)
			{
				get_Reader().ReadSizedString();
			}
		}
		while (get_Reader().GetReadPosition() < end)
		{
			// Each child's tag byte is the color index that ReadColorSlot turns into a short theme
			// color name.
			ColorSlot slot = ReadColorSlot(GetTheme(), get_Reader().ReadByte());
			if (slot != null)
			{
				int index = TextUtil.GetThemeColorIndex(slot.Name);
				// Slots whose name has no theme index (below zero) and the "lt1" slot are dropped,
				// so the theme keeps its existing "lt1" entry; a later slot with the same index
				// overwrites an earlier one.
				if (index >= 0 && !"lt1".Equals(slot.Name))
				{
					GetTheme().Colors[index] = slot;
				}
			}
		}
		get_Reader().SeekRead(end);
	}

	/// <summary>
	/// Returns null when no color choice was read; otherwise the slot only gets a color and name
	/// when the choice holds a direct color of kind Code2, and other kinds return a slot with
	/// neither set.
	/// </summary>
	private ColorSlot ReadColorSlot(Theme2 targetTheme, int colorIndex)
	{
		ColorChoice color = ReadColorChoice();
		if (color == null)
		{
			return null;
		}
		ColorSlot slot = new ColorSlot();
		string name = OfficeValueConverters.FormatShortThemeColorName(colorIndex);
		if (color.GetKind() == ThicknessLevel.Code2)
		{
			// A value equal to hex 000000 is stored as the system color windowText and one equal
			// to ffffff as window; any other value becomes a Color through FromArgb.
			if (color.GetValue() == int.Parse("000000", NumberStyles.HexNumber, CultureInfo.InvariantCulture))
			{
				slot.SetSystem(true);
				slot.Color = TextUtil.ParseColor("000000");
				slot.SystemName = "windowText";
			}
			else if (color.GetValue() == int.Parse("ffffff", NumberStyles.HexNumber, CultureInfo.InvariantCulture))
			{
				slot.SetSystem(true);
				slot.Color = TextUtil.ParseColor("");
				slot.SystemName = "window";
			}
			else
			{
				slot.Color = Color.FromArgb(color.GetValue());
			}
			slot.Name = name;
		}
		return slot;
	}

	/// <summary>
	/// The length is read before the position, so end is measured from just after the prefix. An
	/// empty block yields a choice with no color; otherwise the tag selects an RGB triple (Item1),
	/// a hex string (Item2), a scheme reference (Item3) or a system color (Item4), and unknown tags
	/// read nothing more before SeekRead(end) realigns.
	/// </summary>
	private ColorChoice ReadColorChoice()
	{
		int length = get_Reader().ReadInt32();
		long end = get_Reader().GetReadPosition() + length;
		ColorChoice color = new ColorChoice(false);
		if (get_Reader().GetReadPosition() < end)
		{
			byte kind = get_Reader().ReadByte();
			long childEnd = get_Reader().GetReadPosition() + get_Reader().ReadInt32() + 4;
			switch ((BorderStyle)kind)
			{
			case BorderStyle.Item1:
			{
				get_Reader().SkipRead(2L);
				byte red = get_Reader().ReadByte();
				get_Reader().SkipRead(1L);
				byte green = get_Reader().ReadByte();
				get_Reader().SkipRead(1L);
				byte blue = get_Reader().ReadByte();
				get_Reader().SkipRead(1L);
				// Each component becomes two uppercase hex digits: red 255, green 128, blue 0 give
				// "FF8000", which is parsed and stored as an ARGB integer of kind Code2.
				string text = red.ToString("X2") + green.ToString("X2") + blue.ToString("X2");
				if (!string.IsNullOrEmpty(text))
				{
					color.SetColor(ThicknessLevel.Code2, TextUtil.ParseColor(text).ToArgb());
				}
				// A modifier list follows only if bytes remain in the child block and the next
				// byte is 0; when bytes remain, that marker byte is consumed either way.
				if (get_Reader().GetReadPosition() < childEnd && get_Reader().ReadByte() == 0)
				{
					color.SetModifiers(ReadModifiers());
				}
				break;
			}
			case BorderStyle.Item2:
			{
				get_Reader().SkipRead(2L);
				string text = get_Reader().ReadSizedString();
				if (!string.IsNullOrEmpty(text))
				{
					color.SetColor(ThicknessLevel.Code2, TextUtil.ParseColor(text).ToArgb());
				}
				// One byte after the string is skipped before the optional modifier marker.
				get_Reader().SkipRead(1L);
				if (get_Reader().GetReadPosition() < childEnd && get_Reader().ReadByte() == 0)
				{
					color.SetModifiers(ReadModifiers());
				}
				break;
			}
			case BorderStyle.Item3:
			{
				get_Reader().SkipRead(2L);
				int schemeIndex = get_Reader().ReadByte();
				get_Reader().SkipRead(1L);
				string schemeName;
				// Index 14 stands for phClr, which marks the choice as a placeholder with value 4
				// of kind Code4; other indexes become a short name and then a theme color index
				// stored with kind Code4.
				if (schemeIndex == 14)
				{
					schemeName = "phClr";
				}
				else
				{
					schemeName = OfficeValueConverters.FormatShortThemeColorName(schemeIndex);
				}
				if (schemeName != null)
				{
					if (schemeName.Equals("phClr"))
					{
						color.SetPlaceholder(true);
						color.SetColor(ThicknessLevel.Code4, 4);
					}
					else
					{
						int index = TextUtil.GetThemeColorIndex(schemeName);
						color.SetColor(ThicknessLevel.Code4, index);
					}
				}
				if (get_Reader().GetReadPosition() < childEnd && get_Reader().ReadByte() == 0)
				{
					color.SetModifiers(ReadModifiers());
				}
				break;
			}
			case BorderStyle.Item4:
			{
				get_Reader().SkipRead(1L);
				string systemName = string.Empty;
				string hex = string.Empty;
				string red = string.Empty;
				string green = string.Empty;
				string blue = string.Empty;
				// Attribute 0 is the system color name and 1 to 3 are the red, green and blue
				// bytes, each kept as two hex digits.
				while (true)
				{
					byte attribute = get_Reader().ReadByte();
					if (attribute == OfficeValueConverters.SecondaryByteLimit)
					{
						break;
					}
					switch (attribute)
					{
					case 0:
						systemName = get_Reader().ReadSizedString();
						break;
					case 1:
					{
						byte component = get_Reader().ReadByte();
						red = component.ToString("X2");
						break;
					}
					case 2:
					{
						byte component = get_Reader().ReadByte();
						green = component.ToString("X2");
						break;
					}
					case 3:
					{
						byte component = get_Reader().ReadByte();
						blue = component.ToString("X2");
						break;
					}
					}
				}
				// The hex string is built only when all three components were given. Red and green
				// without blue leave it empty, so the system name decides: "window" gives ffffff,
				// "windowText" 000000, and any other name leaves the choice without a color.
				if (!string.IsNullOrEmpty(red) && !string.IsNullOrEmpty(green))
				{
					if (!string.IsNullOrEmpty(blue))
					{
						hex = red + green + blue;
					}
				}
				if (string.IsNullOrEmpty(hex))
				{
					if (systemName.Equals("window"))
					{
						hex = "ffffff";
					}
					else if (systemName.Equals("windowText"))
					{
						hex = "000000";
					}
				}
				if (!string.IsNullOrEmpty(hex))
				{
					color.SetColor(ThicknessLevel.Code2, TextUtil.ParseColor(hex).ToArgb());
				}
				if (get_Reader().GetReadPosition() < childEnd && get_Reader().ReadByte() == 0)
				{
					color.SetModifiers(ReadModifiers());
				}
				break;
			}
			}
		}
		get_Reader().SeekRead(end);
		return color;
	}

	/// <summary>
	/// Reads a counted list of modifiers and stops early once the position passes the block end.
	/// Each item is its own length-prefixed block, and the reader seeks to its end afterwards, so
	/// unread bytes inside an item do not shift the next one.
	/// </summary>
	private ColorModifierList ReadModifiers()
	{
		ColorModifierList modifiers = new ColorModifierList();
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		uint count = reader.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			if (reader.GetReadPosition() > end)
			{
				break;
			}
			reader.SkipRead(1L);
			long start = reader.GetReadPosition();
			// The item end is start plus length plus four: a length of 12 read at 50 gives 66.
			long itemEnd = start + reader.ReadInt32() + 4;
			if (start < itemEnd)
			{
				reader.SkipRead(1L);
				string text = string.Empty;
				int? value = null;
				while (true)
				{
					byte attribute = reader.ReadByte();
					if (attribute == 0)
					{
						text = reader.ReadSizedString();
						// A prefixed name keeps only the part after the first colon, so "a:lumMod"
						// becomes "lumMod"; a colon in the last position leaves the text
						// unchanged.
						int colon = text.IndexOf(":");
						if (colon >= 0 && colon < text.Length - 1)
						{
							text = text.Substring(colon + 1);
						}
					}
					else if (attribute == 1)
					{
						value = reader.ReadInt32();
					}
					else
					{
						break;
					}
				}
				if (!string.IsNullOrEmpty(text))
				{
					// Names not matched below keep the Alpha default.
					ColorModifierKind kind = ColorModifierKind.Alpha;
					switch (text)
					{
					case "tint":
						kind = ColorModifierKind.Tint;
						break;
					case "shade":
						kind = ColorModifierKind.Shade;
						break;
					case "alpha":
						kind = ColorModifierKind.Alpha;
						break;
					case "alphaMod":
						kind = ColorModifierKind.AlphaMod;
						break;
					case "alphaOff":
						kind = ColorModifierKind.AlphaOff;
						break;
					case "red":
						kind = ColorModifierKind.Red;
						break;
					case "redMod":
						kind = ColorModifierKind.RedMod;
						break;
					case "redOff":
						kind = ColorModifierKind.RedOff;
						break;
					case "green":
						kind = ColorModifierKind.Green;
						break;
					case "greenMod":
						kind = ColorModifierKind.GreenMod;
						break;
					case "greenOff":
						kind = ColorModifierKind.GreenOff;
						break;
					case "blue":
						kind = ColorModifierKind.Blue;
						break;
					case "blueMod":
						kind = ColorModifierKind.BlueMod;
						break;
					case "blueOff":
						kind = ColorModifierKind.BlueOff;
						break;
					case "hue":
						kind = ColorModifierKind.Hue;
						break;
					case "hueMod":
						kind = ColorModifierKind.HueMod;
						break;
					case "hueOff":
						kind = ColorModifierKind.HueOff;
						break;
					case "sat":
						kind = ColorModifierKind.Sat;
						break;
					case "satMod":
						kind = ColorModifierKind.SatMod;
						break;
					case "satOff":
						kind = ColorModifierKind.SatOff;
						break;
					case "lum":
						kind = ColorModifierKind.Lum;
						break;
					case "lumMod":
						kind = ColorModifierKind.LumMod;
						break;
					case "lumOff":
						kind = ColorModifierKind.LumOff;
						break;
					case "gamma":
						kind = ColorModifierKind.Gamma;
						break;
					case "invGamma":
						kind = ColorModifierKind.InvGamma;
						break;
					case "comp":
						kind = ColorModifierKind.Comp;
						break;
					case "gray":
						kind = ColorModifierKind.Gray;
						break;
					case "inv":
						kind = ColorModifierKind.Inv;
						break;
					}
					// A name must come with a value from attribute 1, since value.Value throws
					// InvalidOperationException when the int? is null.
					modifiers.Add(kind, value.Value);
				}
			}
			reader.SeekRead(itemEnd);
		}
		reader.SeekRead(end);
		return modifiers;
	}

	/// <summary>
	/// Attribute 0 is a string that is discarded, and any nonzero attribute ends the list as the
	/// terminator does; children 0 and 1 fill the major and minor fonts, and other tags are
	/// skipped.
	/// </summary>
	private void ReadFontScheme()
	{
		long end = get_Reader().GetReadPosition() + get_Reader().ReadInt32() + 4;
		get_Reader().SkipRead(1L);
		PacketBuffer reader = get_Reader();
		while (true)
		{
			int attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit || attribute != 0)
			{
				break;
			}
			reader.ReadSizedString();
		}
		while (reader.GetReadPosition() < end)
		{
			switch (reader.ReadByte())
			{
			case 0:
				ReadFontCollection(GetTheme().Fonts.MajorFonts);
				break;
			case 1:
				ReadFontCollection(GetTheme().Fonts.MinorFonts);
				break;
			default:
				reader.SkipPrefixedBlock();
				break;
			}
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// Tags 0 to 2 set the Latin, East Asian and complex script typefaces, tag 3 is a counted list
	/// of per-script fonts, and other tags are skipped.
	/// </summary>
	private void ReadFontCollection(FontCollection fonts)
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		while (reader.GetReadPosition() < end)
		{
			byte element = reader.ReadByte();
			switch (element)
			{
			default:
				reader.SkipPrefixedBlock();
				break;
			case 0:
				ReadFont(fonts, "latin");
				break;
			case 1:
				ReadFont(fonts, "ea");
				break;
			case 2:
				ReadFont(fonts, "cs");
				break;
			case 3:
			{
				reader.SkipRead(4L);
				long count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					reader.SkipRead(1L);
					string script = string.Empty;
					string typeface = string.Empty;
					// Each entry's position and length are read and discarded, so the entry is
					// consumed attribute by attribute instead of by seeking to its end.
					reader.GetReadPosition();
					reader.ReadInt32();
					reader.SkipRead(1L);
					while (true)
					{
						byte attribute = reader.ReadByte();
						if (attribute == OfficeValueConverters.SecondaryByteLimit)
						{
							break;
						}
						switch (attribute)
						{
						case 1:
							typeface = reader.ReadSizedString();
							break;
						case 0:
							script = reader.ReadSizedString();
							break;
						}
					}
					if (script != null && typeface != null)
					{
						// Scripts for which GetScriptIndex returns -1 are ignored; a repeated
						// script overwrites its earlier typeface.
						int index = GetTheme().Fonts.GetScriptIndex(script);
						if (index != -1)
						{
							fonts.ScriptFonts[index] = typeface;
						}
					}
				}
				break;
			}
			}
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// Any kind other than "latin" or "ea" is stored as ComplexScript.
	/// </summary>
	private void ReadFont(FontCollection fonts, string kind)
	{
		string text = ReadFontName();
		if (kind == "latin")
		{
			fonts.Latin = text;
		}
		else if (kind == "ea")
		{
			fonts.EastAsian = text;
		}
		else
		{
			fonts.ComplexScript = text;
		}
	}

	/// <summary>
	/// Returns the typeface from attribute 3, or an empty string when absent; attributes 0 to 2 are
	/// strings read only to advance.
	/// </summary>
	private string ReadFontName()
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		string result = string.Empty;
		reader.SkipRead(1L);
		while (true)
		{
			byte attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			switch (attribute)
			{
			case 0:
				reader.ReadSizedString();
				break;
			case 1:
				reader.ReadSizedString();
				break;
			case 2:
				reader.ReadSizedString();
				break;
			case 3:
				result = reader.ReadSizedString();
				break;
			}
		}
		reader.SeekRead(end);
		return result;
	}

	/// <summary>
	/// Children 0 and 1 hold the fill and line styles; tags 2 and 3 are skipped whole.
	/// </summary>
	private void ReadFormatScheme()
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		reader.SkipRead(1L);
		while (true)
		{
			int attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit || attribute != 0)
			{
				break;
			}
			reader.ReadSizedString();
		}
		while (reader.GetReadPosition() < end)
		{
			switch (reader.ReadByte())
			{
			case 0:
				ReadFillStyles();
				break;
			case 1:
				ReadLineStyles();
				break;
			case 2:
				reader.SkipPrefixedBlock();
				break;
			case 3:
				reader.SkipPrefixedBlock();
				break;
			}
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// After four skipped bytes a 32-bit count follows; each style has a one-byte tag skipped and
	/// is appended in stream order. No block end is kept here, so alignment depends on
	/// ReadLineStyle seeking to its own end.
	/// </summary>
	private void ReadLineStyles()
	{
		PacketBuffer reader = get_Reader();
		reader.SkipRead(4L);
		uint count = reader.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			FillFormat2 line = new FillFormat2(null, null);
			reader.SkipRead(1L);
			ReadLineStyle(line);
			GetTheme().Formats.LineStyles.Add(line);
		}
	}

	private void ReadLineStyle(FillFormat2 line)
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		while (true)
		{
			// Attribute 0 is a byte that is discarded, 1 the cap code, 2 the compound code and 3
			// the width as Int32.
			int attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			switch (attribute)
			{
			case 0:
				reader.ReadByte();
				break;
			case 1:
			{
				byte cap = reader.ReadByte();
				// Cap byte 1 maps to Code1 and 2 to Code0; any other value maps to Code2.
				if (cap == 1)
				{
					line.SetEffect(CapMode.Code1);
				}
				else if (cap == 2)
				{
					line.SetEffect(CapMode.Code0);
				}
				else
				{
					line.SetEffect(CapMode.Code2);
				}
				break;
			}
			case 2:
			{
				byte compound = reader.ReadByte();
				// Compound byte 0 maps to Code4, 1 to Code0, 2 to Code3, 3 to Code2 and 4 to
				// Code1; unknown values fall back to Code0, as 1 does.
				switch (compound)
				{
				default:
					line.SetSource(TimeUnit4.Code0);
					break;
				case 0:
					line.SetSource(TimeUnit4.Code4);
					break;
				case 1:
					line.SetSource(TimeUnit4.Code0);
					break;
				case 2:
					line.SetSource(TimeUnit4.Code3);
					break;
				case 3:
					line.SetSource(TimeUnit4.Code2);
					break;
				case 4:
					line.SetSource(TimeUnit4.Code1);
					break;
				}
				break;
			}
			case 3:
				line.SetWidth(reader.ReadInt32());
				break;
			}
		}
		while (reader.GetReadPosition() < end)
		{
			// Children: 0 is the line fill, 1 the dash, 2 the join, 3 the head end and 4 the tail
			// end; other tags are skipped.
			switch (reader.ReadByte())
			{
			default:
				reader.SkipPrefixedBlock();
				break;
			case 0:
				ReadLineFill(line);
				break;
			case 1:
				line.SetFillMode(ReadDashType());
				break;
			case 2:
				ReadLineJoin(line);
				break;
			case 3:
				ReadLineEnd(line, isHead: true);
				break;
			case 4:
				ReadLineEnd(line, isHead: false);
				break;
			}
		}
		reader.SeekRead(end);
	}

	private void ReadLineJoin(FillFormat2 line)
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		reader.SkipRead(1L);
		while (true)
		{
			int attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			// Attribute 1 is an Int32 read only to advance; attribute 0 picks the join: 2 gives
			// Code1, 1 gives Code0, 3 gives Code2, any other value Code3.
			switch (attribute)
			{
			case 1:
				reader.ReadInt32();
				break;
			case 0:
			{
				long join = reader.ReadInt32();
				if (join == 2)
				{
					line.SetPattern(BorderJoinCode.Code1);
				}
				else if (join == 1)
				{
					line.SetPattern(BorderJoinCode.Code0);
				}
				else if (join == 3)
				{
					line.SetPattern(BorderJoinCode.Code2);
				}
				else
				{
					line.SetPattern(BorderJoinCode.Code3);
				}
				break;
			}
			}
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// Returns Code6 when no attribute 0 appears or when its byte is 6 or unknown; bytes 0 to 5 map
	/// as listed.
	/// </summary>
	private DashType ReadDashType()
	{
		long end = get_Reader().GetReadPosition() + get_Reader().ReadInt32() + 4;
		get_Reader().SkipRead(1L);
		DashType result = DashType.Code6;
		while (true)
		{
			int attribute = get_Reader().ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			if (attribute == 0)
			{
				switch (get_Reader().ReadByte())
				{
				default:
					result = DashType.Code6;
					break;
				case 0:
					result = DashType.Code0;
					break;
				case 1:
					result = DashType.Code1;
					break;
				case 2:
					result = DashType.Code5;
					break;
				case 3:
					result = DashType.Code3;
					break;
				case 4:
					result = DashType.Code4;
					break;
				case 5:
					result = DashType.Code2;
					break;
				case 6:
					result = DashType.Code6;
					break;
				}
			}
		}
		get_Reader().SeekRead(end);
		return result;
	}

	/// <summary>
	/// Absent attributes keep the defaults Code0, Code1 and Code1, and all three values are always
	/// written, so an end block with no attributes still resets the three fields on its side. This
	/// loop also stops at the block end, not only at the terminator.
	/// </summary>
	private void ReadLineEnd(FillFormat2 line, bool isHead)
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		reader.SkipRead(1L);
		ColorTone type = ColorTone.Code0;
		ZoomLevel5 width = ZoomLevel5.Code1;
		ReadWriteKind length = ReadWriteKind.Code1;
		while (reader.GetReadPosition() < end)
		{
			byte attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			switch (attribute)
			{
			case 0:
				switch (reader.ReadByte())
				{
				default:
					type = ColorTone.Code0;
					break;
				case 0:
					type = ColorTone.Code0;
					break;
				case 1:
					type = ColorTone.Code5;
					break;
				case 2:
					type = ColorTone.Code3;
					break;
				case 3:
					type = ColorTone.Code4;
					break;
				case 4:
					type = ColorTone.Code2;
					break;
				case 5:
					type = ColorTone.Code1;
					break;
				}
				break;
			case 1:
				switch (reader.ReadByte())
				{
				default:
					width = ZoomLevel5.Code1;
					break;
				case 0:
					width = ZoomLevel5.Code2;
					break;
				case 1:
					width = ZoomLevel5.Code1;
					break;
				case 2:
					width = ZoomLevel5.Code0;
					break;
				}
				break;
			case 2:
				switch (reader.ReadByte())
				{
				default:
					length = ReadWriteKind.Code1;
					break;
				case 0:
					length = ReadWriteKind.Code2;
					break;
				case 1:
					length = ReadWriteKind.Code1;
					break;
				case 2:
					length = ReadWriteKind.Code0;
					break;
				}
				break;
			}
		}
		// isHead picks the setter: length goes to SetWrap or SetAnchor, type to SetAlignment or
		// SetSizing, and width to SetTint or SetShade.
		if (isHead)
		{
			line.SetWrap(length);
		}
		else
		{
			line.SetAnchor(length);
		}
		if (isHead)
		{
			line.SetAlignment(type);
		}
		else
		{
			line.SetSizing(type);
		}
		if (isHead)
		{
			line.SetTint(width);
		}
		else
		{
			line.SetShade(width);
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// Skips four bytes, reads the count, then for each style skips its tag byte, reads it and
	/// appends it to FillStyles in stream order.
	/// </summary>
	private void ReadFillStyles()
	{
		PacketBuffer reader = get_Reader();
		reader.SkipRead(4L);
		uint count = reader.ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			reader.SkipRead(1L);
			FillFormat3 fill = new FillFormat3((object)get_Context(), get_Context());
			ReadFill(fill);
			GetTheme().Formats.FillStyles.Add(fill);
		}
	}

	/// <summary>
	/// A fill block holds one tagged child: Item3 is a solid fill and Item4 a gradient whose
	/// children end at childEnd; other tags leave the fill as constructed, and SeekRead(end) moves
	/// past anything unread.
	/// </summary>
	private void ReadFill(FillFormat3 fill)
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		if (get_Reader().GetReadPosition() < end)
		{
			byte kind = reader.ReadByte();
			long childEnd = reader.GetReadPosition() + reader.ReadUInt32() + 4;
			switch ((CursorKind)kind)
			{
			case CursorKind.Item3:
				ReadSolidFill(fill);
				break;
			case CursorKind.Item4:
			{
				fill.set_FillType(FillKind2.Code3);
				GradientFill2 gradient = fill.GetGradient();
				ReadGradient(childEnd, gradient);
				break;
			}
			}
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// Item2 sets color source Code2 and reads nothing more; Item3 reads a solid color into Style
	/// and Item4 a gradient, and only these two mark the color as overridden.
	/// </summary>
	private void ReadLineFill(FillFormat2 line)
	{
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		if (get_Reader().GetReadPosition() < end)
		{
			byte kind = reader.ReadByte();
			long childEnd = reader.GetReadPosition() + reader.ReadUInt32() + 4;
			switch ((CursorKind)kind)
			{
			case CursorKind.Item2:
				line.SetColorSource(ColorSourceKind.Code2);
				break;
			case CursorKind.Item3:
			{
				line.SetColorSource(ColorSourceKind.Code1);
				get_Reader().SkipRead(1L);
				PropertyBag properties = line.GetProperties();
				line.Style = ReadColorChoice();
				if (properties != null && line.Style.GetModifiers() != null)
				{
					// Each Alpha modifier value is copied into the line's property bag, so with
					// several the last one wins.
					foreach (ColorModifier item in line.Style.GetModifierItems())
					{
						if (item.Kind == ColorModifierKind.Alpha)
						{
							properties.SetValue(PropertyKey.Alpha, item.Value);
						}
					}
				}
				line.SetColorOverride(true);
				break;
			}
			case CursorKind.Item4:
				line.SetColorSource(ColorSourceKind.Code3);
				ReadGradient(childEnd, line.GetGradient());
				line.SetColorOverride(true);
				break;
			}
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// The caller supplies the child end; this method does not seek at the end, so the caller's
	/// SeekRead(end) realigns the stream.
	/// </summary>
	private void ReadGradient(long end, GradientFill2 gradient)
	{
		get_Reader().SkipRead(1L);
		while (true)
		{
			int attribute = get_Reader().ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			// Attribute 1 is RotateWithShape; attribute 0 consumes one byte through ReadPathShape.
			switch (attribute)
			{
			case 1:
				gradient.RotateWithShape = get_Reader().ReadBool();
				break;
			case 0:
				ReadPathShape();
				break;
			}
		}
		while (get_Reader().GetReadPosition() < end)
		{
			// Children: 0 holds the stops, 1 the linear settings, 2 the path and 3 a rectangle
			// read into gradient.GetRect(); others are skipped.
			switch (get_Reader().ReadByte())
			{
			default:
				get_Reader().SkipPrefixedBlock();
				break;
			case 0:
				ReadStops(gradient);
				break;
			case 1:
				ReadLinear(gradient);
				break;
			case 2:
				ReadPath(gradient);
				break;
			case 3:
				ReadRect(gradient.GetRect());
				break;
			}
		}
	}

	/// <summary>
	/// Resolves the color against the context into the foreground ARGB, copies the placeholder
	/// flag, and applies the last Alpha modifier as the pattern alpha; without one the alpha is
	/// left unchanged.
	/// </summary>
	private void ReadSolidFill(FillFormat3 fill)
	{
		get_Reader().SkipRead(1L);
		PropertyBag properties = new PropertyBag();
		ColorChoice color = ReadColorChoice();
		fill.set_FillType(FillKind2.Code2);
		fill.GetPattern().SetForeColor(Color.FromArgb(color.ResolveArgb(get_Context())));
		fill.GetPattern().ForeColor.SetPlaceholder(color.IsPlaceholder());
		if (properties != null && color.GetModifiers() != null)
		{
			foreach (ColorModifier item in color.GetModifierItems())
			{
				if (item.Kind == ColorModifierKind.Alpha)
				{
					properties.SetValue(PropertyKey.Alpha, item.Value);
				}
			}
		}
		object alpha = properties.GetValue(PropertyKey.Alpha);
		if (alpha != null)
		{
			fill.GetPattern().SetAlpha((int)alpha);
		}
	}

	/// <summary>
	/// Replaces the gradient's shading with a path shading, takes its path type from attribute 0
	/// (any other attribute ends the list), and reads a rectangle for each child tagged 0.
	/// </summary>
	private void ReadPath(GradientFill2 gradient)
	{
		gradient.Shading = new GradientInfo();
		GradientInfo path = gradient.GetPath();
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadUInt32() + 4;
		reader.SkipRead(1L);
		while (true)
		{
			int attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit || attribute != 0)
			{
				break;
			}
			path.PathType = ReadPathType();
		}
		while (reader.GetReadPosition() < end)
		{
			if (reader.ReadByte() == 0)
			{
				ReadRect(gradient.GetRect());
			}
		}
	}

	/// <summary>
	/// Byte 0 gives Shape, 1 gives Circle, and any other value Rect.
	/// </summary>
	private ShadeMode2 ReadPathType()
	{
		return get_Reader().ReadByte() switch
		{
			0 => ShadeMode2.Shape, 
			1 => ShadeMode2.Circle, 
			_ => ShadeMode2.Rect, 
		};
	}

	/// <summary>
	/// Replaces the shading with a linear one; attribute 0 is the angle as Int32 and attribute 1
	/// the scaled flag.
	/// </summary>
	private void ReadLinear(GradientFill2 gradient)
	{
		gradient.Shading = new ModifierValue();
		ModifierValue linear = gradient.GetLinear();
		PacketBuffer reader = get_Reader();
		long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipRead(1L);
		while (true)
		{
			int attribute = reader.ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			switch (attribute)
			{
			case 0:
				linear.Angle = reader.ReadInt32();
				break;
			case 1:
				linear.Scaled = reader.ReadBool();
				break;
			}
		}
		reader.SeekRead(end);
	}

	/// <summary>
	/// Reads up to count stops and stops early once the position reaches the end; each stop skips
	/// seven header bytes before its data and is appended in stream order.
	/// </summary>
	private void ReadStops(GradientFill2 gradient)
	{
		long end = get_Reader().GetReadPosition() + get_Reader().ReadInt32() + 4;
		long count = get_Reader().ReadUInt32();
		for (int i = 0; i < count; i++)
		{
			LineStyle stop = new LineStyle(gradient.GetStops());
			if (get_Reader().GetReadPosition() >= end)
			{
				break;
			}
			get_Reader().SkipRead(5L);
			get_Reader().SkipRead(2L);
			ReadStop(stop);
			gradient.GetStops().Add(stop);
		}
		get_Reader().SeekRead(end);
	}

	/// <summary>
	/// A stop is a 32-bit position stored through SetWidth, two skipped bytes, then a color choice.
	/// </summary>
	private void ReadStop(LineStyle stop)
	{
		stop.SetWidth(get_Reader().ReadInt32());
		get_Reader().SkipRead(1L);
		get_Reader().SkipRead(1L);
		stop.paint = ReadColorChoice();
	}

	/// <summary>
	/// Byte 0 and any unknown value give Ellipse; 1 to 3 give Rectangle, Platform and Shape.
	/// </summary>
	private GradientPathShape ReadPathShape()
	{
		return get_Reader().ReadByte() switch
		{
			0 => GradientPathShape.Ellipse, 
			1 => GradientPathShape.Rectangle, 
			2 => GradientPathShape.Platform, 
			3 => GradientPathShape.Shape, 
			_ => GradientPathShape.Ellipse, 
		};
	}

	/// <summary>
	/// Attributes 0 to 3 set left, top, right and bottom; the int cast truncates each percentage
	/// toward zero, so 33.9 becomes 33.
	/// </summary>
	private void ReadRect(GradientInfo rect)
	{
		long end = get_Reader().GetReadPosition() + get_Reader().ReadInt32() + 4;
		get_Reader().SkipRead(1L);
		while (true)
		{
			int attribute = get_Reader().ReadByte();
			if (attribute == OfficeValueConverters.SecondaryByteLimit)
			{
				break;
			}
			switch (attribute)
			{
			case 0:
				rect.Left = (int)get_Reader().ReadPercentage();
				break;
			case 1:
				rect.Top = (int)get_Reader().ReadPercentage();
				break;
			case 2:
				rect.Right = (int)get_Reader().ReadPercentage();
				break;
			case 3:
				rect.Bottom = (int)get_Reader().ReadPercentage();
				break;
			}
		}
		get_Reader().SeekRead(end);
	}
}
