/*
 * Records a cell style's non-default settings as key/value entries and later writes them back onto
 * a style. CaptureState appends one entry per captured setting, keeping only custom colors missing
 * from the workbook's default colors. RestoreState applies the entries in insertion order to the
 * matching style, border or font property. Keys are not checked for duplicates, so FindEntry
 * returns the first match and RestoreState lets later entries overwrite earlier ones.
 */
using System;
using System.Collections;

class EntryCollection : CollectionBase
{
	public void AppendAll(EntryCollection other)
	{
		// Copies references, so both collections share the same entry objects.
		InnerList.AddRange(other.InnerList);
	}

	public int AddEntry(KeyValueEntry entry)
	{
		InnerList.Add(entry);
		// Index of the new entry; e.g. the third entry added to an empty collection returns 2.
		return Count - 1;
	}

	public int AddValue(FieldKind key, object value)
	{
		KeyValueEntry entry = new KeyValueEntry();
		entry.Key = key;
		entry.Value = value;
		InnerList.Add(entry);
		return Count - 1;
	}

	public KeyValueEntry GetEntry(int index)
	{
		return (KeyValueEntry)InnerList[index];
	}

	/// <summary>
	/// Returns the first entry with the key, or null when none matches.
	/// </summary>
	public KeyValueEntry FindEntry(FieldKind key)
	{
		for (int i = 0; i < Count; i++)
		{
			if (GetEntry(i).Key == key)
			{
				return GetEntry(i);
			}
		}
		return null;
	}

	/// <summary>
	/// False for every non-custom kind, and for custom colors whose resolved color is already a
	/// workbook default.
	/// </summary>
	internal bool CanAssign(Workbook2 workbook, ColorValue color)
	{
		BorderLineStyle kind = color.Kind();
		if (kind == BorderLineStyle.Custom)
		{
			return !workbook.GetDefaultColors().Contains(color.GetColor(workbook.GetPalette()));
		}
		return false;
	}

	internal void CaptureState(CellStyle2 style)
	{
		Workbook2 workbook = style.GetWorkbook();
		// A set format index is captured only above 15; e.g. index 16 gets an entry, 15 does not.
		if (style.IsFlagSet(CellFlag.FormatIndex) && style.GetFormatIndex() > 15)
		{
			AddValue(FieldKind.FormatIndex, style.GetFormatIndex());
		}
		if (style.IsFlagSet(CellFlag.FontColor) && CanAssign(workbook, style.GetFont().Color))
		{
			AddValue(FieldKind.FontColor, style.GetFont().Color);
		}
		// The gradient takes Color and PatternColor as its two colors, so the else branch keeps
		// them from also being recorded separately.
		if (style.HasGradient())
		{
			GradientFill gradient = new GradientFill(null, null);
			gradient.ApplyGradient(FillKind2.TwoColor, style.Color, 0.0, style.PatternColor, style.GetGradientStyle(), style.GetGradientVariant());
			AddValue(FieldKind.Gradient, gradient);
		}
		else if (style.IsFlagSet(CellFlag.Fill))
		{
			if (style.IsFlagSet(CellFlag.Color) && CanAssign(workbook, style.Color))
			{
				AddValue(FieldKind.Color, style.Color);
			}
			if (style.IsFlagSet(CellFlag.PatternColor) && CanAssign(workbook, style.PatternColor))
			{
				AddValue(FieldKind.PatternColor, style.PatternColor);
			}
		}
		// Without the Borders flag no border color is captured, even when a side's own flag is
		// set.
		if (!style.IsFlagSet(CellFlag.Borders))
		{
			return;
		}
		if (style.IsFlagSet(CellFlag.LeftBorder) && CanAssign(workbook, style.GetBorders().GetBorder(BorderSide.Left).Color))
		{
			AddValue(FieldKind.LeftBorderColor, style.GetBorders().GetBorder(BorderSide.Left).Color);
		}
		if (style.IsFlagSet(CellFlag.RightBorder) && CanAssign(workbook, style.GetBorders().GetBorder(BorderSide.Right).Color))
		{
			AddValue(FieldKind.RightBorderColor, style.GetBorders().GetBorder(BorderSide.Right).Color);
		}
		if (style.IsFlagSet(CellFlag.TopBorder) && CanAssign(workbook, style.GetBorders().GetBorder(BorderSide.Top).Color))
		{
			AddValue(FieldKind.TopBorderColor, style.GetBorders().GetBorder(BorderSide.Top).Color);
		}
		if (style.IsFlagSet(CellFlag.BottomBorder) && CanAssign(workbook, style.GetBorders().GetBorder(BorderSide.Bottom).Color))
		{
			AddValue(FieldKind.BottomBorderColor, style.GetBorders().GetBorder(BorderSide.Bottom).Color);
		}
		if (style.IsFlagSet(CellFlag.DiagonalBorder) && CanAssign(workbook, style.GetBorders().GetDiagonalColor()))
		{
			AddValue(FieldKind.DiagonalBorderColor, style.GetBorders().GetDiagonalColor());
		}
	}

	/// <summary>
	/// Returns true if a font color or alignment entry was applied, telling the caller the font
	/// changed.
	/// </summary>
	internal bool RestoreState(CellStyle2 style)
	{
		bool fontChanged = false;
		for (int i = 0; i < Count; i++)
		{
			KeyValueEntry entry = GetEntry(i);
			switch (entry.Key)
			{
			case FieldKind.Color:
				style.Color = (ColorValue)entry.Value;
				break;
			case FieldKind.PatternColor:
				style.PatternColor = (ColorValue)entry.Value;
				break;
			case FieldKind.Gradient:
			{
				GradientFill gradient = (GradientFill)entry.Value;
				gradient.Render(style, style.GetWorkbook().GetPalette());
				break;
			}
			case FieldKind.TopBorderColor:
				style.GetBorders().GetBorder(BorderSide.Top).Color = (ColorValue)entry.Value;
				break;
			case FieldKind.BottomBorderColor:
				style.GetBorders().GetBorder(BorderSide.Bottom).Color = (ColorValue)entry.Value;
				break;
			case FieldKind.LeftBorderColor:
				style.GetBorders().GetBorder(BorderSide.Left).Color = (ColorValue)entry.Value;
				break;
			case FieldKind.RightBorderColor:
				style.GetBorders().GetBorder(BorderSide.Right).Color = (ColorValue)entry.Value;
				break;
			case FieldKind.DiagonalBorderColor:
				// One diagonal entry sets both diagonal directions.
				style.GetBorders().GetBorder(BorderSide.DiagonalDown).Color = (ColorValue)entry.Value;
				style.GetBorders().GetBorder(BorderSide.DiagonalUp).Color = (ColorValue)entry.Value;
				break;
			case FieldKind.FontColor:
				fontChanged = true;
				style.GetFont().Color = (ColorValue)entry.Value;
				break;
			case FieldKind.Alignment:
				fontChanged = true;
				// Value 1 aligns left, 2 centers; any other value changes nothing but still marks
				// the font as changed.
				switch ((int)entry.Value)
				{
				case 1:
					style.GetFont().SetAlignment(HorizontalAlignment3.Left);
					break;
				case 2:
					style.GetFont().SetAlignment(HorizontalAlignment3.Center);
					break;
				}
				break;
			case FieldKind.FormatIndex:
				style.SetFormatIndex((short)entry.Value);
				break;
			}
		}
		return fontChanged;
	}
}
