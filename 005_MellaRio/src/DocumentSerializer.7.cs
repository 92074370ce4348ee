/*
 * Turns style settings into calls on element writers: a style kind, optional fore and back colors
 * with a shared alpha percentage, an optional fill, and one final value. Fills branch three ways
 * (two colors, a list of gradient stops, or an image with text settings), and each branch feeds a
 * builder taken once from the writer. The gradient helpers keep their angle in LineWidth and add
 * stops at positions from 0 to 100. The color helpers turn percentages into 0–255 alpha or blend
 * toward white or black, and WriteEntries fills one property bag per row.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DocumentSerializer : IDisposable
{
	private void WriteCellStyle(BaseSettings settings, ElementWriter writer)
	{
		// A null settings object writes nothing, not even the kind.
		if (settings == null)
		{
			return;
		}
		writer.ᜀ(Converter2.ᜀ(settings.ᜊ()));
		// Fore and back colors are written only for this one kind, and an empty Color is skipped
		// rather than written as transparent.
		if (settings.ᜊ() == sprⱫ.ᜁ)
		{
			System.Drawing.Color foreColor = settings.ᜎ();
			if (!foreColor.IsEmpty)
			{
				// Alpha comes from the shared percentage ᜉ, not from the color itself: 50 gives
				// 50*255/100 = 127.
				writer.ᜀ(WithAlphaPercent(settings.ᜎ(), settings.ᜉ()));
			}
			System.Drawing.Color backColor = settings.ᜑ();
			if (!backColor.IsEmpty)
			{
				writer.ᜁ(WithAlphaPercent(settings.ᜑ(), settings.ᜉ()));
			}
		}
		if (settings.ᜋ())
		{
			WriteFill(settings.ᜐ(), writer);
		}
		writer.ᜀ(settings.ᜍ());
	}

	private void WriteFill(ShapeFormat format, ElementWriter writer)
	{
		// The builder is fetched before the switch, so it is requested even when the default case
		// writes nothing.
		GradientBuilder builder = writer.ᜂ();
		switch (format.GetColorKind())
		{
		case FillKind.ᜃ:
		{
			writer.ᜀ(ColorPreset.ᜅ);
			// Both colors are forced opaque, with ᜑ as the start color and ᜎ as the end color.
			System.Drawing.Color startColor = ToOpaque(format.GetSheetNode().ᜑ());
			System.Drawing.Color endColor = ToOpaque(format.GetSheetNode().ᜎ());
			builder.ᜀ(startColor, endColor, Converter2.ᜀ(format.GetLineStyle()));
			return;
		}
		case FillKind.ᜁ:
			writer.ᜀ(ColorPreset.ᜃ);
			WriteGradientStops(format.GetFillFormat(), builder.ᜀ());
			return;
		case FillKind.ᜂ:
		{
			writer.ᜀ(ColorPreset.ᜄ);
			byte[] data = format.GetTextFormat().ᜆ();
			MemoryStream stream = new MemoryStream(data);
			// Image.FromStream throws ArgumentException when the bytes are not a readable image,
			// which ends the fill before the preset's other settings are written.
			System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
			// Text settings go onto the same sub-builder before the image is attached to it.
			WriteTextProperties(format, format.GetTextFormat(), builder.ᜁ());
			builder.ᜁ().ᜀ(image);
			return;
		}
		default:
			return;
		}
	}

	private void WriteGradientStops(GradientElement gradient, IShapeStyle style)
	{
		style.LineWidth = (float)gradient.GetAngle();
		style.LineStyle = Converter2.ᜀ(gradient.GetShapeKind());
		style.Fill = Converter2.ᜀ(gradient.GetPositionKind());
		for (int index = 0; index < gradient.Stops.Count; index++)
		{
			sprⱯ stop = gradient.Stops.ᜀ(index);
			int red = stop.ᜃ().Color.R;
			int green = stop.ᜃ().Color.G;
			int blue = stop.ᜃ().Color.B;
			// The stop's own alpha is discarded and replaced by its percentage, so 40 gives
			// 40*255/100 = 102 with integer division.
			System.Drawing.Color color = System.Drawing.Color.FromArgb(stop.ᜀ() * 255 / 100, red, green, blue);
			style.Geometry.ᜀ(color, (float)stop.ᜂ());
		}
	}

	private void WriteTextProperties(ShapeFormat format, ColumnBuffer buffer, RunPropertyWriter writer)
	{
		// This value is written before the null check, so it is still written when there is no
		// buffer.
		writer.ᜀ(format.GetSheetNode().ᜉ());
		if (buffer == null)
		{
			return;
		}
		writer.ᜀ(buffer.ᜄ());
		// The flag is written first, then it selects one of two groups of six values from
		// different sub-objects.
		if (buffer.ᜄ())
		{
			writer.ᜀ(buffer.ᜋ().ᜅ());
			writer.ᜁ(buffer.ᜋ().ᜀ());
			writer.ᜂ(buffer.ᜋ().ᜄ());
			writer.ᜃ(buffer.ᜋ().ᜃ());
			writer.ᜀ(Converter2.ᜀ(buffer.ᜋ().ᜂ()));
			writer.ᜀ(Converter2.ᜀ(buffer.ᜋ().ᜁ()));
			return;
		}
		writer.ᜀ(Converter2.ᜀ(buffer.ᜀ().ᜈ()));
		writer.ᜄ(buffer.ᜀ().ᜇ());
		writer.ᜅ(buffer.ᜀ().ᜉ());
		writer.ᜆ(buffer.ᜀ().ᜆ());
		writer.ᜇ(buffer.ᜀ().ᜅ());
		writer.ᜈ(buffer.ᜀ().ᜄ());
	}

	private void WriteGradientShape(IShapeStyle style, StyleKind kind, int variant, System.Drawing.Color firstColor, System.Drawing.Color secondColor)
	{
		// For these three kinds the angle is 0 for ᜅ and 90 otherwise. Variant 1 runs first to
		// second, 2 reverses that, 3 mirrors first-second-first with second at 50, and any other
		// variant mirrors the other way round.
		if (kind == StyleKind.ᜄ || kind == StyleKind.ᜆ || kind == StyleKind.ᜅ)
		{
			style.LineWidth = (kind == StyleKind.ᜅ) ? 0f : 90f;
			switch (variant)
			{
			case 1:
				style.Geometry.ᜀ(firstColor, 0f);
				style.Geometry.ᜀ(secondColor, 100f);
				return;
			case 2:
				style.Geometry.ᜀ(secondColor, 0f);
				style.Geometry.ᜀ(firstColor, 100f);
				return;
			case 3:
				style.Geometry.ᜀ(firstColor, 0f);
				style.Geometry.ᜀ(secondColor, 50f);
				style.Geometry.ᜀ(firstColor, 100f);
				return;
			default:
				style.Geometry.ᜀ(secondColor, 0f);
				style.Geometry.ᜀ(firstColor, 50f);
				style.Geometry.ᜀ(secondColor, 100f);
				return;
			}
		}
		if (kind == StyleKind.ᜀ || kind == StyleKind.ᜁ)
		{
			// These two kinds use the same stop layouts, turned to -45 or 45 degrees.
			style.LineWidth = (kind == StyleKind.ᜀ) ? -45f : 45f;
			switch (variant)
			{
			case 1:
				style.Geometry.ᜀ(firstColor, 0f);
				style.Geometry.ᜀ(secondColor, 100f);
				return;
			case 2:
				style.Geometry.ᜀ(secondColor, 0f);
				style.Geometry.ᜀ(firstColor, 100f);
				return;
			case 3:
				style.Geometry.ᜀ(firstColor, 0f);
				style.Geometry.ᜀ(secondColor, 50f);
				style.Geometry.ᜀ(firstColor, 100f);
				return;
			default:
				style.Geometry.ᜀ(secondColor, 0f);
				style.Geometry.ᜀ(firstColor, 50f);
				style.Geometry.ᜀ(secondColor, 100f);
				return;
			}
		}
		// The stops are fixed here, and the variant picks only the Fill value.
		if (kind == StyleKind.ᜃ)
		{
			style.Geometry.ᜀ(firstColor, 0f);
			style.Geometry.ᜀ(secondColor, 100f);
			style.LineStyle = ShadowKind.ᜁ;
			switch (variant)
			{
			case 1:
				style.Fill = MarkerKind.ᜀ;
				return;
			case 2:
				style.Fill = MarkerKind.ᜁ;
				return;
			case 3:
				style.Fill = MarkerKind.ᜂ;
				return;
			default:
				style.Fill = MarkerKind.ᜃ;
				return;
			}
		}
		// For every other kind, only variant 1 keeps first-to-second order; all other variants
		// reverse it.
		style.LineStyle = ShadowKind.ᜃ;
		if (variant == 1)
		{
			style.Geometry.ᜀ(firstColor, 0f);
			style.Geometry.ᜀ(secondColor, 100f);
		}
		else
		{
			style.Geometry.ᜀ(secondColor, 0f);
			style.Geometry.ᜀ(firstColor, 100f);
		}
	}

	private void WriteBlendGradient(IShapeStyle style, ColorBlend blend, int angle)
	{
		style.LineStyle = ShadowKind.ᜀ;
		// The blend angle is remapped: 90 becomes 0, 0 becomes 90, 270 becomes 180, and other
		// values pass through, so 45 stays 45.
		if (angle == 90)
		{
			style.LineWidth = 0f;
		}
		else if (angle == 0)
		{
			style.LineWidth = 90f;
		}
		else if (angle == 270)
		{
			style.LineWidth = 180f;
		}
		else
		{
			style.LineWidth = (float)angle;
		}
		// The forward order applies only when the input angle is 0, 90 or 270. Any other angle
		// walks the colors backwards and mirrors the positions, so 0.25 becomes 75, and the stops
		// still come out in ascending order.
		if (style.LineWidth == 90f || style.LineWidth == 0f || angle == 270)
		{
			for (int index = 0; index < blend.Colors.Length; index++)
			{
				// Positions must be at least as long as Colors, or indexing throws.
				style.Geometry.ᜀ(blend.Colors[index], blend.Positions[index] * 100f);
			}
		}
		else
		{
			for (int index = blend.Colors.Length - 1; index >= 0; index--)
			{
				style.Geometry.ᜀ(blend.Colors[index], 100f - blend.Positions[index] * 100f);
			}
		}
	}

	private string FormatCurrencyValue(int formatIndex, out bool isSpecial)
	{
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		// The flag is reset first, so only indexes 14 to 19 return it as true.
		isSpecial = false;
		switch (formatIndex)
		{
		case 3:
			return RecordTableEnumerator.b("\0\0\0敁棃椅㭇刉⭋䵍整整檑", 14);
		case 4:
			return RecordTableEnumerator.b("φσΎΎ㾑┓⾕⮗㪙ζ㪛⎝⚟⸡⸣", 14);
		case 5:
		case 6:
		case 42:
		case 44:
			// The symbol comes from the current thread culture, so the result differs between
			// cultures.
			return currentInfo.CurrencySymbol + RecordTableEnumerator.b("", 14);
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
			isSpecial = true;
			return RecordTableEnumerator.b("", 14);
		case 1:
		case 2:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
		case 36:
		case 37:
		case 38:
		case 39:
		case 40:
		case 41:
		case 43:
		case 45:
		case 46:
		case 47:
		case 48:
		case 50:
		case 51:
		case 52:
		case 53:
		case 54:
		case 55:
		case 56:
		case 57:
		case 58:
			return RecordTableEnumerator.b("", 14);
		// Index 0, index 49, negative indexes and indexes above 58 all yield an empty string.
		default:
			return "";
		}
	}

	private void WriteEntries(CellReference2 reference, CellRecord4 record)
	{
		// Each row finds its bag through the index registered for its converted kind, and values
		// are then copied in a fixed order.
		foreach (CellRowBuffer row in record.ᝃ())
		{
			ItemKind kind = Converter2.ᜀ(row.ᜍ());
			int index = reference.ᜍ().ᜀ(kind);
			PropertyBag bag = reference.ᜍ().ᜀ(index);
			bag.ᜂ(row.ᜃ());
			// ᜀ is copied only when the row's ᜃ flag is false.
			if (!row.ᜃ())
			{
				bag.ᜀ(row.ᜀ());
			}
			WriteCellProperties(row, bag.ᜀ());
			// Only kinds ᜄ and ᜃ carry an extra value, and each uses a different setter.
			if (kind == ItemKind.ᜄ)
			{
				bag.ᜀ(row.ᜑ());
			}
			else if (kind == ItemKind.ᜃ)
			{
				bag.ᜁ(row.ᜇ());
			}
			bag.ᜁ(row.ᜏ());
			bag.ᜀ(row.ᜄ());
			WriteCellFormat(row.ᜌ(), bag.ᜌ(), record.ᝍ());
			// ᜂ is copied only when the row's ᜊ flag is set.
			if (row.ᜊ())
			{
				bag.ᜂ(row.ᜂ());
			}
			bag.ᜀ(row.ᜆ());
			bag.ᜁ(row.ᜐ());
			bag.ᜂ(row.ᜎ());
		}
	}

	private void WriteDrawingPart(LayoutSettings settings, DrawingContext drawing)
	{
		// Style goes to one sub-target and labels to the other; WriteSheetPart below follows the
		// same pairing.
		WriteCellStyle(settings, drawing.ᜁ());
		WriteCellProperties(settings.Labels, drawing.ᜀ());
	}

	private void WriteSheetPart(LineWriter line, SheetContext2 sheet)
	{
		WriteCellStyle(line, sheet.ᜁ());
		WriteCellProperties(line.ᜅ(), sheet.ᜀ());
	}

	private System.Drawing.Color WithAlphaPercent(System.Drawing.Color color, int alphaPercent)
	{
		// Percentages above 100 throw ArgumentException: 101 gives 257, which is outside
		// FromArgb's 0–255 range.
		return System.Drawing.Color.FromArgb(alphaPercent * 255 / 100, color);
	}

	private System.Drawing.Color ToOpaque(System.Drawing.Color color)
	{
		return System.Drawing.Color.FromArgb(255, color.R, color.G, color.B);
	}

	private System.Drawing.Color AdjustBrightness(System.Drawing.Color color, double brightness)
	{
		// At exactly 0.5 the color is returned unchanged. Above 0.5 it blends toward white: 0.75
		// turns red 100 into 100+155*0.5 = 177. Below 0.5 it scales toward black: 0.25 turns red
		// 100 into 50. Both branches drop the alpha to opaque.
		if (brightness > 0.5)
		{
			double num = (brightness - 0.5) * 2.0;
			color = System.Drawing.Color.FromArgb((int)((double)color.R + ((double)(255 - color.R) * num)), (int)((double)color.G + ((double)(255 - color.G) * num)), (int)((double)color.B + ((double)(255 - color.B) * num)));
		}
		else if (brightness < 0.5)
		{
			double num2 = brightness * 2.0;
			color = System.Drawing.Color.FromArgb((int)((double)color.R * num2), (int)((double)color.G * num2), (int)((double)color.B * num2));
		}
		return color;
	}
}
