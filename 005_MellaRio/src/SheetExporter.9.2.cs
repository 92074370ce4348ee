/*
 * Translates a sheet's gradient, color-blend, number-format and cell-record settings into the
 * target fill, row and format objects that the export writes, and also holds color helpers and the
 * disposal logic for the page bitmap and graphics. The gradient methods pick an angle or a cap
 * type first and then add color stops at positions from 0 to 100. WriteRecords adds one row per
 * record and passes each record's children on to WriteNodeAt. Disposal is guarded by isDisposed,
 * so Dispose, Close and the finalizer can each run without repeating the work.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class SheetExporter : IDisposable
{
	private void DrawGradientStyle(FillTarget target, FillMode3 mode, int variant, Color color1, Color color2)
	{
		// Horizontal and Custom get a 90 degree angle and Vertical gets 0. Variant 1 runs color1
		// to color2, variant 2 runs the reverse, variant 3 is color1-color2-color1, and any other
		// variant is color2-color1-color2.
		if (mode == FillMode3.Horizontal || mode == FillMode3.Custom || mode == FillMode3.Vertical)
		{
			if (mode != FillMode3.Vertical)
			{
				target.SetAngle(90f);
			}
			else
			{
				target.SetAngle(0f);
			}
			switch (variant)
			{
			case 1:
				target.GetStops().Add(color1, 0f);
				target.GetStops().Add(color2, 100f);
				break;
			case 2:
				target.GetStops().Add(color2, 0f);
				target.GetStops().Add(color1, 100f);
				break;
			case 3:
				target.GetStops().Add(color1, 0f);
				target.GetStops().Add(color2, 50f);
				target.GetStops().Add(color1, 100f);
				break;
			default:
				target.GetStops().Add(color2, 0f);
				target.GetStops().Add(color1, 50f);
				target.GetStops().Add(color2, 100f);
				break;
			}
			return;
		}
		if (mode == FillMode3.DiagonalUp || mode == FillMode3.DiagonalDown)
		{
			// The diagonal modes use the same four variant stop patterns as the straight modes.
			target.SetAngle(mode == FillMode3.DiagonalUp ? -45f : 45f);
			switch (variant)
			{
			case 1:
				target.GetStops().Add(color1, 0f);
				target.GetStops().Add(color2, 100f);
				break;
			case 2:
				target.GetStops().Add(color2, 0f);
				target.GetStops().Add(color1, 100f);
				break;
			case 3:
				target.GetStops().Add(color1, 0f);
				target.GetStops().Add(color2, 50f);
				target.GetStops().Add(color1, 100f);
				break;
			default:
				target.GetStops().Add(color2, 0f);
				target.GetStops().Add(color1, 50f);
				target.GetStops().Add(color2, 100f);
				break;
			}
			return;
		}
		if (mode == FillMode3.FromCorner)
		{
			// FromCorner always uses two stops, and the variant picks only the corner the gradient
			// starts from.
			target.GetStops().Add(color1, 0f);
			target.GetStops().Add(color2, 100f);
			target.SetCapType(CapType.Rectangle);
			switch (variant)
			{
			case 1:
				target.SetAngleKind(AngleKind.TopLeft);
				break;
			case 2:
				target.SetAngleKind(AngleKind.TopRight);
				break;
			case 3:
				target.SetAngleKind(AngleKind.BottomLeft);
				break;
			default:
				target.SetAngleKind(AngleKind.BottomRight);
				break;
			}
			return;
		}
		// Any mode not matched above becomes a path gradient, where only variant 1 keeps color1
		// first.
		target.SetCapType(CapType.Path);
		if (variant == 1)
		{
			target.GetStops().Add(color1, 0f);
			target.GetStops().Add(color2, 100f);
		}
		else
		{
			target.GetStops().Add(color2, 0f);
			target.GetStops().Add(color1, 100f);
		}
	}

	private void DrawColorBlend(FillTarget target, ColorBlend blend, int angle)
	{
		target.SetCapType(CapType.Linear);
		// The input angles 90, 0 and 270 map to 0, 90 and 180, and every other angle passes
		// through unchanged.
		if (angle == 90)
		{
			target.SetAngle(0f);
		}
		else if (angle == 0)
		{
			target.SetAngle(90f);
		}
		else if (angle == 270)
		{
			target.SetAngle(180f);
		}
		else
		{
			target.SetAngle((float)angle);
		}
		// For other angles the stops are added in reverse order with mirrored positions. For
		// example, at 45 degrees, positions {0, 0.3, 1} become stops at 0 (last color), 70 and 100
		// (first color). Positions must have at least as many entries as Colors.
		if (target.GetAngle() == 90f || target.GetAngle() == 0f || angle == 270)
		{
			for (int i = 0; i < blend.Colors.Length; i++)
			{
				target.GetStops().Add(blend.Colors[i], blend.Positions[i] * 100f);
			}
		}
		else
		{
			for (int i = blend.Colors.Length - 1; i >= 0; i--)
			{
				target.GetStops().Add(blend.Colors[i], 100f - blend.Positions[i] * 100f);
			}
		}
	}

	private string FormatCurrency(int formatId, out bool flag)
	{
		// The flag is set only for ids 14 through 19. Ids 5, 6, 42 and 44 prepend the current
		// culture's currency symbol.
		flag = false;
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		switch (formatId)
		{
		case 1:
			return "";
		case 2:
			return "";
		case 3:
			return "";
		case 4:
			return "";
		case 5:
		case 6:
			return currentInfo.CurrencySymbol + "";
		case 7:
		case 8:
			return "";
		case 9:
			return "";
		case 10:
			return "";
		case 11:
			return "";
		case 12:
			return "";
		case 13:
			return "";
		case 14:
			flag = true;
			return "";
		case 15:
			flag = true;
			return "";
		case 16:
			flag = true;
			return "";
		case 17:
			flag = true;
			return "";
		case 18:
			flag = true;
			return "";
		case 19:
			flag = true;
			return "";
		case 20:
			return "";
		case 21:
			return "";
		case 22:
			return "";
		case 23:
		case 24:
			return "";
		case 25:
		case 26:
			return "";
		case 27:
		case 36:
		case 50:
		case 52:
		case 57:
			return "";
		case 28:
		case 29:
		case 51:
		case 53:
		case 54:
		case 58:
			return "";
		case 30:
			return "";
		case 31:
			return "";
		case 32:
			return "";
		case 33:
			return "";
		case 34:
		case 55:
			return "";
		case 35:
		case 56:
			return "";
		case 37:
			return "";
		case 38:
			return "";
		case 39:
			return "";
		case 40:
			return "";
		case 41:
			return "";
		case 42:
			return currentInfo.CurrencySymbol + "";
		case 43:
			return "";
		case 44:
			return currentInfo.CurrencySymbol + "";
		case 45:
			return "";
		case 46:
			return "";
		case 47:
			return "";
		case 48:
			return "";
		default:
			return "";
		}
	}

	private void WriteRecords(FormulaNode node, RecordSource source)
	{
		foreach (CellRecord6 record in source.GetRecords())
		{
			ItemKind2 kind = ValueConverter2.ToItemKind(record.GetKindCode());
			// The row is read back through the index that Add returns, so the properties below go
			// onto the row just created.
			int index = node.GetRows().Add(kind);
			RowBuilder row = node.GetRows().GetAt(index);
			row.SetAutoText(record.IsAutoText());
			// Text is written only when it is not automatic.
			if (!record.IsAutoText())
			{
				row.SetText(record.GetText());
			}
			WriteCharacterProperties((CellFormat5)record, row.GetFormat());
			if (kind == ItemKind2.Date)
			{
				row.SetDateFormat(record.GetDateFormat());
			}
			else if (kind == ItemKind2.Number)
			{
				row.SetNumberFormat(record.GetNumberFormat());
			}
			row.SetStyleIndex(record.GetStyleIndex());
			row.SetDisplayName(record.GetDisplayName());
			// The nested children are written into the row's own node at the source's level.
			WriteNodeAt(record.GetChildren(), row.GetNode(), source.GetLevel());
			if (record.HasOutline())
			{
				// Outline visibility is copied only when the record has an outline.
				row.SetOutlineVisible(record.IsOutlineVisible());
			}
			row.SetWidth(record.GetWidth());
			row.SetHeight(record.GetHeight());
			row.SetLocked(record.IsLocked());
			row.SetLeft(record.GetLeft());
			row.SetTop(record.GetTop());
		}
	}

	private void WriteBoundedShape(RichTextInfo shape, ShapeStyle3 style)
	{
		// The line format is written before the fill, and both come from the shape's style.
		WriteLineFormat((BaseShape)shape, style.GetLineStyle());
		WriteFillFormat(shape.GetFillFormat(), style.GetFillStyle());
	}

	private void WriteShapeGroup(HeaderFooterSettings shape, GroupStyle style)
	{
		WriteLineFormat((BaseShape)shape, style.GetLineStyle());
		WriteFillFormat(shape.GetFillFormat(), style.GetFillStyle());
	}

	private Color WithAlpha(Color color, int percent)
	{
		// Integer math truncates the result, so 50 percent gives alpha 127. Percentages above 100
		// give more than 255, which Color.FromArgb rejects.
		return Color.FromArgb(percent * 255 / 100, color);
	}

	private Color ToOpaque(Color color)
	{
		return Color.FromArgb(255, color.R, color.G, color.B);
	}

	private Color ShadeColor(Color color, double amount)
	{
		if (amount < 0.5)
		{
			double factor = amount * 2.0;
			// Below 0.5 the color darkens by scaling each channel by amount*2. For example, amount
			// 0.25 turns R 200 into 100. FromArgb with three channels also resets alpha to 255.
			color = Color.FromArgb((int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
		}
		else if (amount > 0.5)
		{
			// Above 0.5 each channel moves toward 255. For example, amount 0.75 turns R 100 into
			// 177 (177.5 truncated). Exactly 0.5 leaves the color unchanged, and channels stay
			// within 0..255 only for amounts from 0 to 1.
			double factor = (amount - 0.5) * 2.0;
			color = Color.FromArgb((int)(color.R + (255 - color.R) * factor), (int)(color.G + (255 - color.G) * factor), (int)(color.B + (255 - color.B) * factor));
		}
		return color;
	}

	private bool IsSpecialCode(FormatCode code)
	{
		// Only the fourteen listed builtin codes return true.
		switch (code)
		{
		case FormatCode.Builtin37:
		case FormatCode.Builtin38:
		case FormatCode.Builtin39:
		case FormatCode.Builtin40:
		case FormatCode.Builtin41:
		case FormatCode.Builtin42:
		case FormatCode.Builtin43:
		case FormatCode.Builtin57:
		case FormatCode.Builtin58:
		case FormatCode.Builtin60:
		case FormatCode.Builtin61:
		case FormatCode.Builtin62:
		case FormatCode.Builtin63:
		case FormatCode.Builtin64:
			return true;
		default:
			return false;
		}
	}

	~SheetExporter()
	{
		// The finalizer passes false, so the managed bitmap and graphics are not touched during
		// finalization.
		Dispose2(false);
	}

	public void Dispose()
	{
		Dispose2(true);
		// Finalization is suppressed because the resources have already been released.
		GC.SuppressFinalize(this);
	}

	public void Close()
	{
		Dispose();
	}

	protected virtual void Dispose2(bool disposing)
	{
		if (isDisposed)
		{
			return;
		}
		// The bitmap and graphics are released only on an explicit Dispose or Close, and
		// isDisposed is set on both paths.
		if (disposing)
		{
			if (pageBitmap != null)
			{
				pageBitmap.Dispose();
			}
			if (pageGraphic != null)
			{
				pageGraphic.Dispose();
			}
		}
		isDisposed = true;
	}
}
