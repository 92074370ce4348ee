using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;
using System;

/// <summary>
/// Converting between the grid's cell style and the document library's cell format (moved from StyleCopier.cs): it serves workbook load and save, and stays out of the build until load/save is taken up.
/// </summary>
internal partial class StyleCopier
{
	/// <summary>
	/// Builds a grid style from a cached record. Only parts whose flag is set on the entry are
	/// applied; everything else keeps the CellStyle defaults for this spreadsheet.
	/// </summary>
	internal static CellStyle ConvertToCellStyle(CachedEntry entry, Spire.Spreadsheet.Forms.Spreadsheet spreadsheet)
	{
		CellStyle cellStyle = new CellStyle(spreadsheet);
		BorderInfo border;
		// The per-side flags are checked only under the Borders group flag. A record with side
		// flags but no group flag yields no borders.
		if (entry.HasFlag(FontFlag2.Borders))
		{
			if (entry.HasFlag(FontFlag2.LeftBorder))
			{
				border = entry.GetBorders().GetBorder(BorderIndex.Left);
				// Only borders with a real line style are copied. A side that is absent or has
				// style None leaves the new style's default for that side untouched, and its
				// colour is then not copied either.
				if (border != null && border.GetLineStyle() != BorderLineStyle.None)
				{
					// The cast relies on BorderLineStyle and BorderLineType sharing numeric values
					// for each line style.
					cellStyle.SetBorderLine(BorderType.Left, (BorderLineType)border.GetLineStyle());
					cellStyle.SetBorderColor(BorderType.Left, RemoveAlpha(border.GetColor()));
				}
			}
			if (entry.HasFlag(FontFlag2.RightBorder))
			{
				border = entry.GetBorders().GetBorder(BorderIndex.Right);
				if (border != null && border.GetLineStyle() != BorderLineStyle.None)
				{
					cellStyle.SetBorderLine(BorderType.Right, (BorderLineType)border.GetLineStyle());
					cellStyle.SetBorderColor(BorderType.Right, RemoveAlpha(border.GetColor()));
				}
			}
			if (entry.HasFlag(FontFlag2.TopBorder))
			{
				border = entry.GetBorders().GetBorder(BorderIndex.Top);
				if (border != null && border.GetLineStyle() != BorderLineStyle.None)
				{
					cellStyle.SetBorderLine(BorderType.Top, (BorderLineType)border.GetLineStyle());
					cellStyle.SetBorderColor(BorderType.Top, RemoveAlpha(border.GetColor()));
				}
			}
			if (entry.HasFlag(FontFlag2.BottomBorder))
			{
				border = entry.GetBorders().GetBorder(BorderIndex.Bottom);
				if (border != null && border.GetLineStyle() != BorderLineStyle.None)
				{
					cellStyle.SetBorderLine(BorderType.Bottom, (BorderLineType)border.GetLineStyle());
					cellStyle.SetBorderColor(BorderType.Bottom, RemoveAlpha(border.GetColor()));
				}
			}
			if (entry.HasFlag(FontFlag2.DiagonalUpBorder))
			{
				border = entry.GetBorders().GetBorder(BorderIndex.DiagonalUp);
				if (border != null && border.GetLineStyle() != BorderLineStyle.None)
				{
					cellStyle.SetBorderLine(BorderType.DiagonalUp, (BorderLineType)border.GetLineStyle());
					cellStyle.SetBorderColor(BorderType.DiagonalUp, RemoveAlpha(border.GetColor()));
				}
			}
			if (entry.HasFlag(FontFlag2.DiagonalDownBorder))
			{
				border = entry.GetBorders().GetBorder(BorderIndex.DiagonalDown);
				if (border != null && border.GetLineStyle() != BorderLineStyle.None)
				{
					cellStyle.SetBorderLine(BorderType.DiagonalDown, (BorderLineType)border.GetLineStyle());
					cellStyle.SetBorderColor(BorderType.DiagonalDown, RemoveAlpha(border.GetColor()));
				}
			}
		}
		// Fill parts are read only under the Fill group flag here. The same three parts are read
		// again below without that condition, so each one still applies whenever its own flag is
		// set.
		if (entry.HasFlag(FontFlag2.Fill))
		{
			if (entry.HasFlag(FontFlag2.FillPattern))
			{
				cellStyle.PatternStyle = (short)entry.GetFillPattern();
			}
			if (entry.HasFlag(FontFlag2.BackgroundColor))
			{
				cellStyle.BackgroundColor = RemoveAlpha(entry.GetBackgroundColor());
			}
			if (entry.HasFlag(FontFlag2.ForegroundColor))
			{
				cellStyle.ForegroundColor = RemoveAlpha(entry.GetForegroundColor());
			}
		}
		if (entry.HasFlag(FontFlag2.Locked))
		{
			cellStyle.Readonly = entry.GetLocked();
		}
		if (entry.HasFlag(FontFlag2.WrapText))
		{
			cellStyle.WrapText = entry.GetWrapText();
		}
		if (entry.HasFlag(FontFlag2.BackgroundColor))
		{
			cellStyle.BackgroundColor = RemoveAlpha(entry.GetBackgroundColor());
		}
		if (entry.HasFlag(FontFlag2.ForegroundColor))
		{
			cellStyle.ForegroundColor = RemoveAlpha(entry.GetForegroundColor());
		}
		if (entry.HasFlag(FontFlag2.FillPattern))
		{
			cellStyle.PatternStyle = (short)entry.GetFillPattern();
		}
		if (entry.HasFlag(FontFlag2.Rotation))
		{
			cellStyle.Rotation = entry.GetRotation();
		}
		if (entry.HasFlag(FontFlag2.NumberFormat))
		{
			// Clearing the custom format first means a record whose index is positive ends up with
			// only the built-in index set, and a record with index zero and an empty format string
			// ends up with an empty custom format.
			cellStyle.NumberFormat = "";
			// A positive index selects a built-in format. Only index zero falls through to the
			// custom format string, so a record carrying both keeps just the index.
			if (entry.GetFormatIndex() > 0)
			{
				cellStyle.BuiltInFormatIndex = entry.GetFormatIndex();
			}
			if (entry.GetFormatIndex() == 0)
			{
				string numberFormat = entry.GetNumberFormat();
				if (numberFormat != null && numberFormat.Length > 0)
				{
					cellStyle.NumberFormat = numberFormat;
				}
			}
		}
		if (entry.HasFlag(FontFlag2.HorizontalAlignment))
		{
			switch (entry.GetHorizontalAlignment())
			{
			case AlignmentCode.Center:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.Centred;
				break;
			case AlignmentCode.CenterContinuous:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.CentredAcross;
				break;
			case AlignmentCode.Distributed:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.Distributed;
				break;
			case AlignmentCode.Fill:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.Filled;
				break;
			case AlignmentCode.General:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.General;
				break;
			case AlignmentCode.Justify:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.Justified;
				break;
			case AlignmentCode.Left:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.Left;
				// Indent is copied only for left and right alignment here. The Indent flag further
				// down can still set it for any alignment, because it runs after this switch.
				cellStyle.Indent = entry.GetIndent();
				break;
			case AlignmentCode.Right:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.Right;
				cellStyle.Indent = entry.GetIndent();
				break;
			// Alignment codes with no matching grid type fall back to General rather than leaving
			// the previous value.
			default:
				cellStyle.HorizontalAlignment = HorizontalAlignmentType.General;
				break;
			}
		}
		if (entry.HasFlag(FontFlag2.VerticalAlignment))
		{
			switch (entry.GetVerticalAlignment())
			{
			case AlignmentCode.Bottom:
				cellStyle.VerticalAlignment = VerticalAlignmentType.Bottom;
				break;
			case AlignmentCode.Center:
				cellStyle.VerticalAlignment = VerticalAlignmentType.Centred;
				break;
			case AlignmentCode.Distributed:
				cellStyle.VerticalAlignment = VerticalAlignmentType.Distributed;
				break;
			case AlignmentCode.Justify:
				cellStyle.VerticalAlignment = VerticalAlignmentType.Justified;
				break;
			case AlignmentCode.Top:
				cellStyle.VerticalAlignment = VerticalAlignmentType.Top;
				break;
			// Unknown vertical codes fall back to Centred, not Bottom, so a record with an
			// unexpected code renders vertically centred.
			default:
				cellStyle.VerticalAlignment = VerticalAlignmentType.Centred;
				break;
			}
		}
		// Rotation is read a second time after the alignment switches. The value is the same, so
		// the result does not depend on which of the two reads runs last.
		if (entry.HasFlag(FontFlag2.Rotation))
		{
			cellStyle.Rotation = entry.GetRotation();
		}
		// This runs after the horizontal alignment switch, so when the Indent flag is set it
		// overrides the indent taken there.
		if (entry.HasFlag(FontFlag2.Indent))
		{
			cellStyle.Indent = entry.GetIndent();
		}
		return cellStyle;
	}

	/// <summary>
	/// Builds a cached record from a style and an optional font. Either argument may be null; with
	/// both null the result is an empty record.
	/// </summary>
	internal static CachedEntry BuildCellFormat(CellStyle cellStyle, Font font)
	{
		CachedEntry cachedEntry = new CachedEntry();
		if (cellStyle != null)
		{
			if (cellStyle.IsPropertySet(StyleProperty.BorderFlag))
			{
				// GetBorder is dereferenced without a null check here, so a fresh record is
				// expected to supply all six border slots.
				BorderInfo border = cachedEntry.GetBorders().GetBorder(BorderIndex.Bottom);
				border.SetLineStyle((BorderLineStyle)cellStyle.GetBorderLineType(BorderType.Bottom));
				border.SetColor(cellStyle.GetBorderColor(BorderType.Bottom));
				border = cachedEntry.GetBorders().GetBorder(BorderIndex.DiagonalDown);
				border.SetLineStyle((BorderLineStyle)cellStyle.GetBorderLineType(BorderType.DiagonalDown));
				border.SetColor(cellStyle.GetBorderColor(BorderType.DiagonalDown));
				border = cachedEntry.GetBorders().GetBorder(BorderIndex.DiagonalUp);
				border.SetLineStyle((BorderLineStyle)cellStyle.GetBorderLineType(BorderType.DiagonalUp));
				border.SetColor(cellStyle.GetBorderColor(BorderType.DiagonalUp));
				border = cachedEntry.GetBorders().GetBorder(BorderIndex.Left);
				border.SetLineStyle((BorderLineStyle)cellStyle.GetBorderLineType(BorderType.Left));
				border.SetColor(cellStyle.GetBorderColor(BorderType.Left));
				border = cachedEntry.GetBorders().GetBorder(BorderIndex.Right);
				border.SetLineStyle((BorderLineStyle)cellStyle.GetBorderLineType(BorderType.Right));
				border.SetColor(cellStyle.GetBorderColor(BorderType.Right));
				border = cachedEntry.GetBorders().GetBorder(BorderIndex.Top);
				border.SetLineStyle((BorderLineStyle)cellStyle.GetBorderLineType(BorderType.Top));
				border.SetColor(cellStyle.GetBorderColor(BorderType.Top));
			}
			if (cellStyle.IsPropertySet(StyleProperty.CellLocked))
			{
				cachedEntry.SetLocked(cellStyle.Readonly);
			}
			if (cellStyle.IsPropertySet(StyleProperty.Color))
			{
				cachedEntry.SetForegroundColor(cellStyle.ForegroundColor);
			}
			// Custom and NumberFormat share one rule: a positive built-in index wins, and
			// otherwise a non-blank custom string is stored. With index zero and a blank string,
			// no number format is written.
			if (cellStyle.IsPropertySet(StyleProperty.Custom))
			{
				if (cellStyle.BuiltInFormatIndex > 0)
				{
					cachedEntry.SetFormatIndex(cellStyle.BuiltInFormatIndex);
				}
				if (cellStyle.BuiltInFormatIndex == 0 && !TextHelper.IsBlank(cellStyle.NumberFormat))
				{
					cachedEntry.SetNumberFormat(cellStyle.NumberFormat);
				}
			}
			if (cellStyle.IsPropertySet(StyleProperty.FormulaHidden))
			{
				cachedEntry.SetFormulaHidden(cellStyle.FormulaHidden);
			}
			// The raw integer code is written first and the typed alignment after it, so the typed
			// value wins when both are set.
			if (cellStyle.IsPropertySet(StyleProperty.HAlignInt))
			{
				cachedEntry.SetHorizontalAlignment((AlignmentCode)cellStyle.HAlignInt);
			}
			if (cellStyle.IsPropertySet(StyleProperty.HAlignment))
			{
				cachedEntry.SetHorizontalAlignment(cellStyle.HorizontalAlignment);
			}
			if (cellStyle.IsPropertySet(StyleProperty.Indent))
			{
				cachedEntry.SetIndent(cellStyle.Indent);
			}
			if (cellStyle.IsPropertySet(StyleProperty.Name))
			{
				cachedEntry.SetStyleName(cellStyle.StyleName);
			}
			if (cellStyle.IsPropertySet(StyleProperty.NumberFormat))
			{
				if (cellStyle.BuiltInFormatIndex > 0)
				{
					cachedEntry.SetFormatIndex(cellStyle.BuiltInFormatIndex);
				}
				if (cellStyle.BuiltInFormatIndex == 0 && !TextHelper.IsBlank(cellStyle.NumberFormat))
				{
					cachedEntry.SetNumberFormat(cellStyle.NumberFormat);
				}
			}
			if (cellStyle.IsPropertySet(StyleProperty.PatternColor))
			{
				cachedEntry.SetBackgroundColor(cellStyle.BackgroundColor);
			}
			if (cellStyle.IsPropertySet(StyleProperty.PatternStyle))
			{
				cachedEntry.SetFillPattern((FillPattern)cellStyle.PatternStyle);
			}
			if (cellStyle.IsPropertySet(StyleProperty.Rotation))
			{
				cachedEntry.SetRotation(cellStyle.Rotation);
			}
			if (cellStyle.IsPropertySet(StyleProperty.Shrink))
			{
				cachedEntry.SetShrinkToFit(cellStyle.Trimming);
			}
			if (cellStyle.IsPropertySet(StyleProperty.TextDirection))
			{
				cachedEntry.SetTextDirection(cellStyle.TextDirection);
			}
			if (cellStyle.IsPropertySet(StyleProperty.TextWrapped))
			{
				cachedEntry.SetWrapText(cellStyle.WrapText);
			}
			if (cellStyle.IsPropertySet(StyleProperty.VAlignInt))
			{
				cachedEntry.SetVerticalAlignment((AlignmentCode)cellStyle.VAlignInt);
			}
			if (cellStyle.IsPropertySet(StyleProperty.VAlignment))
			{
				cachedEntry.SetVerticalAlignment(cellStyle.VerticalAlignment);
			}
		}
		// Without a font only the cell format is returned, and the cached font is left at its
		// defaults.
		if (font == null)
		{
			return cachedEntry;
		}
		if (font.IsPropertySet(FontProperty.Bold))
		{
			cachedEntry.GetFont().SetBold(font.IsBold);
		}
		if (font.IsPropertySet(FontProperty.Italic))
		{
			cachedEntry.GetFont().SetItalic(font.IsItalic);
		}
		if (font.IsPropertySet(FontProperty.Color))
		{
			// Font colors are made opaque just like border and fill colors read from cached
			// records.
			cachedEntry.GetFont().SetColor(RemoveAlpha(font.Color));
		}
		if (font.IsPropertySet(FontProperty.Name))
		{
			cachedEntry.GetFont().SetName(font.Name);
		}
		if (font.IsPropertySet(FontProperty.Size))
		{
			cachedEntry.GetFont().SetSize((double)font.Size);
		}
		if (font.IsPropertySet(FontProperty.Strikeout))
		{
			cachedEntry.GetFont().SetStrikeout(font.IsStrikeout);
		}
		// The grid font holds underline as on or off only. On maps to a single underline and off
		// to none, so other underline kinds are never produced here.
		if (font.IsPropertySet(FontProperty.Underline))
		{
			if (font.IsUnderline)
			{
				cachedEntry.GetFont().SetUnderline(ColorMode.Single);
			}
			else
			{
				cachedEntry.GetFont().SetUnderline(ColorMode.None);
			}
		}
		// Subscript and superscript are written independently. If both are set, the two setters
		// run in this order and the record decides how they combine.
		if (font.IsPropertySet(FontProperty.Subscript))
		{
			cachedEntry.GetFont().SetSubscript(font.IsSubscript);
		}
		if (font.IsPropertySet(FontProperty.Superscript))
		{
			cachedEntry.GetFont().SetSuperscript(font.IsSuperscript);
		}
		return cachedEntry;
	}

}
