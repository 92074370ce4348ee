/*
 * Serializes a workbook theme into a nested binary record stream: the theme name, then the color
 * list, font schemes and format scheme, each as a child record. WriteElement is the shared helper:
 * it opens a record with a tag, runs a WriteAction callback for the content, and closes the
 * record, so the nesting of calls mirrors the nesting of records. Within a record, attribute
 * values are written between a PrimaryByteLimit byte and a SecondaryByteLimit byte, and child
 * records follow after the second one. Enum values are turned into small byte codes by switch
 * tables before writing. Each BeginRecord is paired with an EndRecord in the same method, so
 * callers only need to open the surrounding record before calling.
 */
using System;
using System.Runtime;
using System.Collections;
using System.Drawing;

#nullable disable
internal class ThemeWriter : BinaryWriterBase
{
	/// <summary>
	/// Passes the context and workbook through to BinaryWriterBase by reference; flags defaults to
	/// 0 when omitted.
	/// </summary>
	internal ThemeWriter(ExportContext context, ref Workbook2 workbook, byte flags = 0) : base(ref context, ref workbook, flags)
	{
	}

	/// <summary>
	/// Entry point: opens two nested WriterScope blocks around the document content; the using
	/// statements dispose them in reverse order once the content is written.
	/// </summary>
	internal void WriteRootElement(Theme2 theme)
	{
		using (new WriterScope(ref this.writer))
		{
			// The inner scope takes the arguments 5 and 0 and wraps only the theme record.
			using (new WriterScope(ref this.writer, 5, 0))
			{
				this.WriteDocumentContent(theme);
			}
		}
	}

	/// <summary>
	/// Writes record 20, with the theme name as attribute 0, followed by a single child record (tag
	/// 0) that holds every theme component.
	/// </summary>
	internal void WriteDocumentContent(Theme2 theme)
	{
		this.writer.BeginRecord(20);
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.writer.WriteString(0, theme.Name);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.WriteElement<Theme2>(0, theme, new ThemeWriter.WriteAction<Theme2>(this.WriteComponents));
		this.writer.EndRecord();
	}

	/// <summary>
	/// Generic wrapper for one tagged record; the action writes the record's content. The record is
	/// opened even if the action writes nothing, so a callback that skips its input still leaves an
	/// empty record with this tag.
	/// </summary>
	internal void WriteElement<T>(byte tag, T value, ThemeWriter.WriteAction<T> action)
	{
		this.writer.BeginRecord(tag);
		action(value);
		this.writer.EndRecord();
	}

	/// <summary>
	/// Component order and tags are fixed: color list 0, font schemes 1, format scheme 2.
	/// </summary>
	internal void WriteComponents(Theme2 theme)
	{
		this.WriteElement<Theme2>(0, theme, new ThemeWriter.WriteAction<Theme2>(this.WriteColorList));
		this.WriteElement<ThemeFonts>(1, theme.Fonts, new ThemeWriter.WriteAction<ThemeFonts>(this.WriteFontSchemes));
		this.WriteElement<ThemeFormatScheme>(2, theme.FormatScheme, new ThemeWriter.WriteAction<ThemeFormatScheme>(this.WriteFormatScheme));
	}

	/// <summary>
	/// Takes its name and slots from this.workbook.theme rather than from the theme argument.
	/// </summary>
	internal void WriteColorList(Theme2 theme)
	{
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.writer.WriteString(0, this.workbook.theme.Name);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		ColorSlot[] slots = this.workbook.theme.ColorSlots;
		// Slots 1, 0, 3 and 2 go out first with their pairs swapped, and then slots 4 onward in
		// array order, so 12 slots are written as 1,0,3,2,4,5,…,11. The array needs at least four
		// slots, because fewer would throw IndexOutOfRangeException here. Each record's tag comes
		// from parsing the slot's short name.
		this.WriteElement<ColorSlot>(OfficeValueConverters.ParseShortThemeColorName(slots[1].Name), slots[1], new ThemeWriter.WriteAction<ColorSlot>(this.WriteColorSlot));
		this.WriteElement<ColorSlot>(OfficeValueConverters.ParseShortThemeColorName(slots[0].Name), slots[0], new ThemeWriter.WriteAction<ColorSlot>(this.WriteColorSlot));
		this.WriteElement<ColorSlot>(OfficeValueConverters.ParseShortThemeColorName(slots[3].Name), slots[3], new ThemeWriter.WriteAction<ColorSlot>(this.WriteColorSlot));
		this.WriteElement<ColorSlot>(OfficeValueConverters.ParseShortThemeColorName(slots[2].Name), slots[2], new ThemeWriter.WriteAction<ColorSlot>(this.WriteColorSlot));
		int num = slots.Length;
		// Covers the remaining slots; with exactly four slots this loop does not run.
		for (int i = 4; i < num; i++)
		{
			this.WriteElement<ColorSlot>(OfficeValueConverters.ParseShortThemeColorName(slots[i].Name), slots[i], new ThemeWriter.WriteAction<ColorSlot>(this.WriteColorSlot));
		}
	}

	/// <summary>
	/// A system colour that has a name becomes record 4, with the colour's name
	/// followed by R, G and B. Any other slot becomes record 1 with R, G and B only. Alpha is
	/// not written.
	/// </summary>
	private void WriteColorSlot(ColorSlot slot)
	{
		if (slot.IsSystemColor() && slot.SystemColorName != null)
		{
			this.writer.BeginRecord(4);
			this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			// The system colour is written by its name.
			this.writer.WriteString(0, slot.SystemColorName);
			// Attribute 0 holds the name here, so the channels move up to ids 1–3, while the other
			// branch writes them as ids 0–2.
			this.writer.WriteByteValue(1, slot.GetColor().R);
			this.writer.WriteByteValue(2, slot.GetColor().G);
			this.writer.WriteByteValue(3, slot.GetColor().B);
			this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			this.writer.EndRecord();
			return;
		}
		this.writer.BeginRecord(1);
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.writer.WriteByteValue(0, slot.GetColor().R);
		this.writer.WriteByteValue(1, slot.GetColor().G);
		this.writer.WriteByteValue(2, slot.GetColor().B);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.writer.EndRecord();
	}

	/// <summary>
	/// Writes a color as one record whose form depends on its kind: Code4 becomes record 3 with a
	/// scheme code, and Code2 becomes record 1 with RGB. A null choice, or any other kind, writes
	/// nothing, which leaves the caller's WriteElement record empty. Modifiers follow as a child
	/// record after the attribute bracket.
	/// </summary>
	internal void WriteColorChoice(ColorChoice choice)
	{
		if (choice != null)
		{
			switch (choice.GetKind())
			{
			case ThicknessLevel.Code4:
				this.writer.BeginRecord(3);
				this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
				// A value of 4 writes the fixed code 14 directly; every other value is turned into
				// a scheme color name by TextUtil and then parsed into a byte.
				if (choice.GetValue() == 4)
				{
					this.writer.WriteByteValue(0, 14);
					this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
					this.WriteColorModifiers(choice.GetModifiers());
				}
				else
				{
					this.writer.WriteByteValue(0, OfficeValueConverters.ParseShortThemeColorName(TextUtil.GetSchemeColorName(choice.GetValue())));
					this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
					this.WriteColorModifiers(choice.GetModifiers());
				}
				this.writer.EndRecord();
				return;
			case ThicknessLevel.Code2:
			{
				this.writer.BeginRecord(1);
				this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
				// The packed value is read as 0xAARRGGBB. For example, 0x00FF8040 gives R=255,
				// G=128 and B=64, and alpha is dropped.
				Color color = Color.FromArgb(choice.GetValue());
				this.writer.WriteByteValue(0, (int)color.R);
				this.writer.WriteByteValue(1, (int)color.G);
				this.writer.WriteByteValue(2, (int)color.B);
				this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
				this.WriteColorModifiers(choice.GetModifiers());
				this.writer.EndRecord();
				return;
			}
			}
		}
	}

	/// <summary>
	/// The scheme name is always written as "Office", whatever the fonts hold; the major font goes
	/// in child 0 and the minor font in child 1.
	/// </summary>
	internal void WriteFontSchemes(ThemeFonts fonts)
	{
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.writer.WriteString(0, "Office");
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.WriteElement<FontCollection>(0, fonts.MajorFont, new ThemeWriter.WriteAction<FontCollection>(this.WriteFontEntry));
		this.WriteElement<FontCollection>(1, fonts.MinorFont, new ThemeWriter.WriteAction<FontCollection>(this.WriteFontEntry));
	}

	/// <summary>
	/// Any typeface that is null is left out entirely, so the child tags 0–2 that appear may have
	/// gaps. The substitution record is always written, even when it has no entries.
	/// </summary>
	internal void WriteFontEntry(FontCollection font)
	{
		if (font.Latin != null)
		{
			this.WriteElement<string>(0, font.Latin, new ThemeWriter.WriteAction<string>(this.WriteTypeface));
		}
		if (font.EastAsian != null)
		{
			this.WriteElement<string>(1, font.EastAsian, new ThemeWriter.WriteAction<string>(this.WriteTypeface));
		}
		if (font.ComplexScript != null)
		{
			this.WriteElement<string>(2, font.ComplexScript, new ThemeWriter.WriteAction<string>(this.WriteTypeface));
		}
		this.WriteSubstitutions(font.Substitutions);
	}

	/// <summary>
	/// Writes record 3 as a count followed by one record 0 per entry, each holding a script name
	/// (attribute 0) and a typeface (attribute 1). The argument must be a non-null Hashtable.
	/// </summary>
	internal void WriteSubstitutions(Hashtable substitutions)
	{
		this.writer.BeginRecord(3);
		// An empty table still produces record 3 with a count of 0. Hashtable enumeration order is
		// not defined, so entries are written in whatever order the table yields them.
		this.writer.WriteCount(substitutions.Keys.Count);
		foreach (object obj in substitutions.Keys)
		{
			// Every key must be a boxed int; any other key type throws InvalidCastException. The
			// same int then looks up both the script name and the typeface value.
			int key = (int)obj;
			this.writer.BeginRecord(0);
			this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			this.writer.WriteString(0, this.workbook.theme.Fonts.GetScriptName(key));
			this.writer.WriteString(1, (string)substitutions[key]);
			this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			this.writer.EndRecord();
		}
		this.writer.EndRecord();
	}

	/// <summary>
	/// Writes the typeface as attribute 3. An empty string (or null) is written as "Arial", so the
	/// attribute is never empty.
	/// </summary>
	internal void WriteTypeface(string typeface)
	{
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		if (string.IsNullOrEmpty(typeface))
		{
			this.writer.WriteString(3, "Arial");
			this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			return;
		}
		this.writer.WriteString(3, typeface);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	/// <summary>
	/// The scheme name is always "Office". Fill styles form list 0 and line styles form list 1, and
	/// the items in both lists use tag 0.
	/// </summary>
	internal void WriteFormatScheme(ThemeFormatScheme scheme)
	{
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		string schemeName = "Office";
		this.writer.WriteString(0, schemeName);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.WriteList<FillFormat3>(0, 0, scheme.FillStyles, new ThemeWriter.WriteAction<FillFormat3>(this.WriteFillChoice));
		this.WriteList<FillFormat2>(1, 0, scheme.LineStyles, new ThemeWriter.WriteAction<FillFormat2>(this.WriteLineFormat));
	}

	/// <summary>
	/// A null or empty list writes no record at all; compare WriteSubstitutions, which writes a
	/// zero count. Otherwise the output is the count followed by one tagged record per item.
	/// </summary>
	internal void WriteList<T>(byte listTag, byte itemTag, ArrayList items, ThemeWriter.WriteAction<T> action)
	{
		if (items != null && items.Count > 0)
		{
			int count = items.Count;
			this.writer.BeginRecord(listTag);
			this.writer.WriteCount(count);
			for (int i = 0; i < count; i++)
			{
				// Every item is cast to T, so an item of another type throws InvalidCastException.
				// A null item passes the cast, and the action then receives null.
				this.WriteElement<T>(itemTag, (T)((object)items[i]), action);
			}
			this.writer.EndRecord();
		}
	}

	/// <summary>
	/// FillKind2.Code3 writes the gradient form (record 4) and Code2 writes the solid form (record
	/// 3). A null fill or any other kind writes nothing, which leaves an empty list item.
	/// </summary>
	internal void WriteFillChoice(FillFormat3 fill)
	{
		if (fill == null)
		{
			return;
		}
		if (fill.get_FillType() == FillKind2.Code3)
		{
			this.WriteColorTransform(fill.GetGradient());
			return;
		}
		if (fill.get_FillType() == FillKind2.Code2)
		{
			this.WriteEffectList(fill.GetPattern());
		}
	}

	/// <summary>
	/// Writes record 3 with the color as child 0.
	/// </summary>
	internal void WriteEffectList(EffectColorRef colorRef)
	{
		this.writer.BeginRecord(3);
		// Update runs before the color is read, so the scheme index checked below reflects the
		// refreshed state.
		colorRef.Update();
		if (colorRef.Color.GetSchemeIndex() != 0)
		{
			// A non-zero scheme index is written as a new Code4 choice built from that index
			// alone, so any modifiers on the original color are not carried over. An index of 0
			// writes the existing color as it stands.
			ColorChoice choice = new ColorChoice(true);
			choice.SetValue(ThicknessLevel.Code4, colorRef.Color.GetSchemeIndex());
			this.WriteElement<ColorChoice>(0, choice, new ThemeWriter.WriteAction<ColorChoice>(this.WriteColorChoice));
		}
		else
		{
			this.WriteElement<ColorChoice>(0, colorRef.Color, new ThemeWriter.WriteAction<ColorChoice>(this.WriteColorChoice));
		}
		this.writer.EndRecord();
	}

	/// <summary>
	/// Writes record 4 in this order: attributes, then the stop list as child 0, then at most one
	/// shading child (1 or 2).
	/// </summary>
	internal void WriteColorTransform(GradientFill2 gradient)
	{
		this.writer.BeginRecord(4);
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		// The attribute (id 1, false) is written only when RotateWithShape is false; when it is
		// true, nothing is written.
		if (!gradient.RotateWithShape)
		{
			this.writer.WriteByte(1);
			this.writer.WriteBoolean(false);
		}
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.writer.BeginRecord(0);
		// Writes the stop list as a count followed by one record per stop. If there are no stops,
		// it writes a count of 0 and no stop records.
		int count = gradient.GetStops().Count;
		this.writer.WriteCount(count);
		for (int i = 0; i < count; i++)
		{
			this.writer.BeginRecord(0);
			this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			LineStyle value = gradient.GetStops().GetItem(i);
			// The stop width is cast to int, so any fractional part is truncated; the stop's paint
			// then becomes child 0 of the stop record.
			this.writer.WriteInt(0, (int)value.GetWidth());
			this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			this.WriteElement<ColorChoice>(0, value.paint, new ThemeWriter.WriteAction<ColorChoice>(this.WriteColorChoice));
			this.writer.EndRecord();
		}
		this.writer.EndRecord();
		// A ModifierValue writes record 1 with the angle and the scaled flag. A GradientInfo
		// writes record 2 with a path code. Any other non-null shading writes no shading record.
		if (gradient.Shading != null)
		{
			if (gradient.Shading is ModifierValue)
			{
				this.writer.BeginRecord(1);
				this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
				this.writer.WriteInt(0, ((ModifierValue)gradient.Shading).Angle);
				this.writer.WriteBoolValue(1, ((ModifierValue)gradient.Shading).IsScaled);
				this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
				this.writer.EndRecord();
			}
			else if (gradient.Shading is GradientInfo)
			{
				GradientInfo info = (GradientInfo)gradient.Shading;
				// The mapping is Code0→0, Code1→1 and Code2→2; any other PathMode keeps the
				// initial value, 2.
				int num = 2;
				switch (info.PathMode)
				{
				case ShadeMode2.Code0:
					num = 0;
					break;
				case ShadeMode2.Code1:
					num = 1;
					break;
				case ShadeMode2.Code2:
					num = 2;
					break;
				}
				this.writer.BeginRecord(2);
				this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
				// Written as an id byte (0) followed by a value byte, the same raw pair pattern
				// that WritePresetCode uses.
				this.writer.WriteByte(0);
				this.writer.WriteByte((byte)num);
				this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
				this.writer.EndRecord();
			}
		}
		this.writer.EndRecord();
	}

	/// <summary>
	/// Writes attribute id 4 as a raw pair of bytes and adds no attribute bracket, so the caller
	/// must already be inside one. Any preset outside Code0–Code8 is written as 7, the same as
	/// Code0.
	/// </summary>
	internal void WritePresetCode(PresetKind preset)
	{
		int value = 7;
		switch (preset)
		{
		case PresetKind.Code0:
			value = 7;
			break;
		case PresetKind.Code1:
			value = 6;
			break;
		case PresetKind.Code2:
			value = 8;
			break;
		case PresetKind.Code3:
			value = 4;
			break;
		case PresetKind.Code4:
			value = 3;
			break;
		case PresetKind.Code5:
			value = 5;
			break;
		case PresetKind.Code6:
			value = 1;
			break;
		case PresetKind.Code7:
			value = 0;
			break;
		case PresetKind.Code8:
			value = 2;
			break;
		}
		// The id byte comes first and the mapped value follows it.
		this.writer.WriteByte(4);
		this.writer.WriteByte((byte)value);
	}

	/// <summary>
	/// A null line writes nothing. Otherwise it writes three attributes and then five child
	/// records, tagged 0–4, in a fixed order: fill, dash, join, head and tail.
	/// </summary>
	internal void WriteLineFormat(FillFormat2 line)
	{
		if (line == null)
		{
			return;
		}
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		byte value = 0;
		switch (line.GetEffect())
		{
		case CapMode.Code0:
			value = 2;
			break;
		case CapMode.Code1:
			value = 1;
			break;
		case CapMode.Code2:
			value = 3;
			break;
		}
		// Attribute 1 comes from GetEffect, mapped as Code0→2, Code1→1 and Code2→3; any other
		// value stays 0.
		this.writer.WriteByte(1);
		this.writer.WriteByte(value);
		// Attribute 2 comes from GetSource: Code0 and unlisted values both give 1, Code1 gives 4,
		// Code2 gives 3, Code3 gives 2 and Code4 gives 0.
		switch (line.GetSource())
		{
		default:
			value = 1;
			break;
		case TimeUnit4.Code0:
			value = 1;
			break;
		case TimeUnit4.Code1:
			value = 4;
			break;
		case TimeUnit4.Code2:
			value = 3;
			break;
		case TimeUnit4.Code3:
			value = 2;
			break;
		case TimeUnit4.Code4:
			value = 0;
			break;
		}
		this.writer.WriteByte(2);
		this.writer.WriteByte(value);
		// The width is truncated to an int; for example, 9525.7 is written as 9525.
		this.writer.WriteInt(3, (int)line.GetWidth());
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		this.WriteElement<FillFormat2>(0, line, new ThemeWriter.WriteAction<FillFormat2>(this.WriteLineFill));
		this.WriteElement<DashType>(1, line.GetFillMode(), new ThemeWriter.WriteAction<DashType>(this.WriteDashPattern));
		this.WriteElement<FillFormat2>(2, line, new ThemeWriter.WriteAction<FillFormat2>(this.WriteLineJoin));
		this.WriteElement<FillFormat2>(3, line, new ThemeWriter.WriteAction<FillFormat2>(this.WriteLineHead));
		this.WriteElement<FillFormat2>(4, line, new ThemeWriter.WriteAction<FillFormat2>(this.WriteLineTail));
	}

	/// <summary>
	/// ColorSourceKind Code3 reuses the gradient writer, and Code1 writes record 3 holding
	/// line.Style. Any other source leaves child 0 empty.
	/// </summary>
	internal void WriteLineFill(FillFormat2 line)
	{
		if (line.GetColorSource() == ColorSourceKind.Code3)
		{
			this.WriteColorTransform(line.GetGradient());
			return;
		}
		if (line.GetColorSource() == ColorSourceKind.Code1)
		{
			this.writer.BeginRecord(3);
			this.WriteElement<ColorChoice>(0, line.Style, new ThemeWriter.WriteAction<ColorChoice>(this.WriteColorChoice));
			this.writer.EndRecord();
		}
	}

	/// <summary>
	/// Writes the dash code as attribute 0. Any unlisted DashType stays 0, the same as Code0.
	/// </summary>
	internal void WriteDashPattern(DashType dash)
	{
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		byte value = 0;
		switch (dash)
		{
		case DashType.Code0:
			value = 0;
			break;
		case DashType.Code1:
			value = 1;
			break;
		case DashType.Code2:
			value = 5;
			break;
		case DashType.Code3:
			value = 3;
			break;
		case DashType.Code4:
			value = 4;
			break;
		case DashType.Code5:
			value = 2;
			break;
		case DashType.Code6:
			value = 6;
			break;
		}
		this.writer.WriteByte(0);
		this.writer.WriteByte(value);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	/// <summary>
	/// The null branch writes 0, which is also what any unlisted join value writes. When called
	/// from WriteLineFormat the line is never null, since that method returns early on null.
	/// </summary>
	internal void WriteLineJoin(FillFormat2 line)
	{
		if (line == null)
		{
			this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			this.writer.WriteInt(0, 0);
			this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			return;
		}
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		byte value = 0;
		switch (line.GetPattern())
		{
		case BorderJoinCode.Code0:
			value = 1;
			break;
		case BorderJoinCode.Code1:
			value = 2;
			break;
		case BorderJoinCode.Code2:
			value = 3;
			break;
		}
		// This is written with WriteInt, not as a byte value, unlike the neighbouring head and
		// tail attributes.
		this.writer.WriteInt(0, (int)value);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	/// <summary>
	/// Writes three byte-valued attributes, 0–2, from GetAlignment, GetTint and GetWrap. It uses
	/// the same tables as WriteLineTail.
	/// </summary>
	internal void WriteLineHead(FillFormat2 line)
	{
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		byte value = 0;
		switch (line.GetAlignment())
		{
		default:
			value = 0;
			break;
		case ColorTone.Code0:
			value = 0;
			break;
		case ColorTone.Code1:
			value = 5;
			break;
		case ColorTone.Code2:
			value = 4;
			break;
		case ColorTone.Code3:
			value = 2;
			break;
		case ColorTone.Code4:
			value = 3;
			break;
		case ColorTone.Code5:
			value = 1;
			break;
		}
		this.writer.WriteByteValue(0, (int)value);
		switch (line.GetTint())
		{
		default:
			value = 1;
			break;
		case ZoomLevel5.Code0:
			value = 2;
			break;
		case ZoomLevel5.Code1:
			value = 1;
			break;
		case ZoomLevel5.Code2:
			value = 0;
			break;
		}
		this.writer.WriteByteValue(1, (int)value);
		// This switch has no default and does not reset value, so a kind outside Code0–Code2
		// writes whatever the GetTint switch left behind. For example, a tint of Code0 followed by
		// an unlisted wrap writes 2 twice.
		switch (line.GetWrap())
		{
		case ReadWriteKind.Code0:
			value = 2;
			break;
		case ReadWriteKind.Code1:
			value = 1;
			break;
		case ReadWriteKind.Code2:
			value = 0;
			break;
		}
		this.writer.WriteByteValue(2, (int)value);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	/// <summary>
	/// This mirrors WriteLineHead but reads GetSizing, GetShade and GetAnchor. The anchor switch
	/// also keeps the previous value when the kind is unlisted.
	/// </summary>
	internal void WriteLineTail(FillFormat2 line)
	{
		this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		byte value = 0;
		switch (line.GetSizing())
		{
		default:
			value = 0;
			break;
		case ColorTone.Code0:
			value = 0;
			break;
		case ColorTone.Code1:
			value = 5;
			break;
		case ColorTone.Code2:
			value = 4;
			break;
		case ColorTone.Code3:
			value = 2;
			break;
		case ColorTone.Code4:
			value = 3;
			break;
		case ColorTone.Code5:
			value = 1;
			break;
		}
		this.writer.WriteByteValue(0, (int)value);
		switch (line.GetShade())
		{
		default:
			value = 1;
			break;
		case ZoomLevel5.Code0:
			value = 2;
			break;
		case ZoomLevel5.Code1:
			value = 1;
			break;
		case ZoomLevel5.Code2:
			value = 0;
			break;
		}
		this.writer.WriteByteValue(1, (int)value);
		switch (line.GetAnchor())
		{
		case ReadWriteKind.Code0:
			value = 2;
			break;
		case ReadWriteKind.Code1:
			value = 1;
			break;
		case ReadWriteKind.Code2:
			value = 0;
			break;
		}
		this.writer.WriteByteValue(2, (int)value);
		this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
	}

	/// <summary>
	/// A null or empty list writes nothing, not even the list record. Otherwise it writes record 0
	/// with a count, followed by one record 1 per modifier, with its name as attribute 0 and its
	/// value as attribute 1.
	/// </summary>
	internal void WriteColorModifiers(ColorModifierList modifiers)
	{
		if (modifiers == null)
		{
			return;
		}
		int num = modifiers.Count;
		if (num == 0)
		{
			return;
		}
		this.writer.BeginRecord(0);
		this.writer.WriteCount(num);
		for (int i = 0; i < num; i++)
		{
			ColorModifier modifier = modifiers.GetItem(i);
			this.writer.BeginRecord(1);
			this.writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
			// Each kind maps to a fixed name string, and the value is written unchanged as an int.
			if (modifier.Kind == ColorModifierKind.Code2)
			{
				this.writer.WriteString(0, "alpha");
				this.writer.WriteInt(1, modifier.Value);
			}
			else if (modifier.Kind == ColorModifierKind.Code3)
			{
				this.writer.WriteString(0, "alphaMod");
				this.writer.WriteInt(1, modifier.Value);
			}
			else if (modifier.Kind == ColorModifierKind.Code4)
			{
				this.writer.WriteString(0, "alphaOff");
				this.writer.WriteInt(1, modifier.Value);
			}
			else if (modifier.Kind == ColorModifierKind.Code11)
			{
				this.writer.WriteString(0, "blue");
				this.writer.WriteInt(1, modifier.Value);
			}
			else if (modifier.Kind == ColorModifierKind.Code12)
			{
				this.writer.WriteString(0, "blueMod");
				this.writer.WriteInt(1, modifier.Value);
			}
			else if (modifier.Kind == ColorModifierKind.Code13)
			{
				this.writer.WriteString(0, "blueOff");
				this.writer.WriteInt(1, modifier.Value);
			}
			else if (modifier.Kind != ColorModifierKind.Code4 && modifier.Kind != ColorModifierKind.Code4 && modifier.Kind != ColorModifierKind.Code4)
			{
				if (modifier.Kind == ColorModifierKind.Code8)
				{
					this.writer.WriteString(0, "green");
					this.writer.WriteInt(1, modifier.Value);
				}
				else if (modifier.Kind == ColorModifierKind.Code9)
				{
					this.writer.WriteString(0, "greenMod");
					this.writer.WriteInt(1, modifier.Value);
				}
				else if (modifier.Kind == ColorModifierKind.Code10)
				{
					this.writer.WriteString(0, "greenOff");
					this.writer.WriteInt(1, modifier.Value);
				}
				else if (modifier.Kind == ColorModifierKind.Code14)
				{
					this.writer.WriteString(0, "hue");
					this.writer.WriteInt(1, modifier.Value);
				}
				else if (modifier.Kind == ColorModifierKind.Code15)
				{
					this.writer.WriteString(0, "hueMod");
					this.writer.WriteInt(1, modifier.Value);
				}
				else if (modifier.Kind == ColorModifierKind.Code16)
				{
					this.writer.WriteString(0, "hueOff");
					this.writer.WriteInt(1, modifier.Value);
				}
				else if (modifier.Kind != ColorModifierKind.Code4 && modifier.Kind != ColorModifierKind.Code4)
				{
					if (modifier.Kind == ColorModifierKind.Code20)
					{
						this.writer.WriteString(0, "lum");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code21)
					{
						this.writer.WriteString(0, "lumMod");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code22)
					{
						this.writer.WriteString(0, "lumOff");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code5)
					{
						this.writer.WriteString(0, "red");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code6)
					{
						this.writer.WriteString(0, "redMod");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code7)
					{
						this.writer.WriteString(0, "redOff");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code17)
					{
						this.writer.WriteString(0, "sat");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code18)
					{
						this.writer.WriteString(0, "satMod");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code19)
					{
						this.writer.WriteString(0, "satOff");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code1)
					{
						this.writer.WriteString(0, "shade");
						this.writer.WriteInt(1, modifier.Value);
					}
					else if (modifier.Kind == ColorModifierKind.Code0)
					{
						this.writer.WriteString(0, "tint");
						this.writer.WriteInt(1, modifier.Value);
					}
				}
			}
			// A kind that no branch matches still gets record 1, with an empty attribute bracket.
			this.writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
			this.writer.EndRecord();
		}
		this.writer.EndRecord();
	}

	/// <summary>
	/// Returns 0 when the holder has no value; otherwise it casts the number to int.
	/// </summary>
	internal int GetIntValue(NumericHolder holder)
	{
		if (holder.GetValue() == null)
		{
			return 0;
		}
		return (int)holder.GetValue().GetNumber();
	}

	/// <summary>
	/// This is the callback signature that WriteElement and WriteList run between opening and
	/// closing a record.
	/// </summary>
	internal delegate void WriteAction<T>(T value);
}
