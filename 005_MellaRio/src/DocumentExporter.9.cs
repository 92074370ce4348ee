/*
 * Helpers of the exporter that turn drawing and cell settings into writer calls. Gradient presets
 * and System.Drawing ColorBlend values become angle, stop and shadow settings on a
 * ColorScaleWriter. Entries of a range are copied field by field into a sink, and small color
 * helpers scale alpha and brightness. The standard dispose pattern closes the class: the
 * finalizer, Dispose and Close all end in Dispose5.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// The style picks the geometry and the variant picks the stop order. Vertical maps to angle 0,
	/// while Horizontal and Linear map to 90. Variants 1 and 2 give two-stop gradients in opposite
	/// directions. Variant 3 mirrors start-end-start, and any other variant falls to the default
	/// end-start-end pattern.
	/// </summary>
	private void ApplyGradientPreset(ColorScaleWriter brush, FillStyle style, int variant, Color startColor, Color endColor)
	{
		if (style == FillStyle.Horizontal || style == FillStyle.Linear || style == FillStyle.Vertical)
		{
			if (style == FillStyle.Vertical)
			{
				brush.SetAngle(0f);
			}
			else
			{
				brush.SetAngle(90f);
			}
			switch (variant)
			{
			case 1:
				brush.Stops().Add(startColor, 0f);
				brush.Stops().Add(endColor, 100f);
				break;
			case 2:
				brush.Stops().Add(endColor, 0f);
				brush.Stops().Add(startColor, 100f);
				break;
			case 3:
				brush.Stops().Add(startColor, 0f);
				brush.Stops().Add(endColor, 50f);
				brush.Stops().Add(startColor, 100f);
				break;
			default:
				brush.Stops().Add(endColor, 0f);
				brush.Stops().Add(startColor, 50f);
				brush.Stops().Add(endColor, 100f);
				break;
			}
		}
		else if (style == FillStyle.DiagonalDown || style == FillStyle.DiagonalUp)
		{
			// DiagonalUp uses 45 degrees and DiagonalDown uses -45. The variant rules match the
			// linear branch.
			if (style == FillStyle.DiagonalUp)
			{
				brush.SetAngle(45f);
			}
			else
			{
				brush.SetAngle(-45f);
			}
			switch (variant)
			{
			case 1:
				brush.Stops().Add(startColor, 0f);
				brush.Stops().Add(endColor, 100f);
				break;
			case 2:
				brush.Stops().Add(endColor, 0f);
				brush.Stops().Add(startColor, 100f);
				break;
			case 3:
				brush.Stops().Add(startColor, 0f);
				brush.Stops().Add(endColor, 50f);
				brush.Stops().Add(startColor, 100f);
				break;
			default:
				brush.Stops().Add(endColor, 0f);
				brush.Stops().Add(startColor, 50f);
				brush.Stops().Add(endColor, 100f);
				break;
			}
		}
		else if (style == FillStyle.FromCorner)
		{
			// Corner gradients always run start to end with a rectangular shadow. The variant only
			// picks the corner, so anything outside 1 to 3 gives BottomRight.
			brush.Stops().Add(startColor, 0f);
			brush.Stops().Add(endColor, 100f);
			brush.SetShadow(ShadowKind.Rectangular);
			switch (variant)
			{
			case 1:
				brush.SetCorner(BorderMode.TopLeft);
				break;
			case 2:
				brush.SetCorner(BorderMode.TopRight);
				break;
			case 3:
				brush.SetCorner(BorderMode.BottomLeft);
				break;
			default:
				brush.SetCorner(BorderMode.BottomRight);
				break;
			}
		}
		else
		{
			// Every remaining style gets a radial shadow. Only variant 1 runs start to end; every
			// other variant reverses it.
			brush.SetShadow(ShadowKind.Radial);
			if (variant == 1)
			{
				brush.Stops().Add(startColor, 0f);
				brush.Stops().Add(endColor, 100f);
			}
			else
			{
				brush.Stops().Add(endColor, 0f);
				brush.Stops().Add(startColor, 100f);
			}
		}
	}

	/// <summary>
	/// The input angle is remapped: 90 becomes 0, 0 becomes 90, 270 becomes 180, and other angles
	/// pass through unchanged. Positions are fractions and are scaled to percent. Positions must be
	/// at least as long as Colors, since it is indexed by the same counter.
	/// </summary>
	private void ApplyColorBlend(ColorScaleWriter brush, ColorBlend c, int angle)
	{
		brush.SetShadow(ShadowKind.Linear);
		if (angle == 90)
		{
			brush.SetAngle(0f);
		}
		else if (angle == 0)
		{
			brush.SetAngle(90f);
		}
		else if (angle == 270)
		{
			brush.SetAngle(180f);
		}
		else
		{
			brush.SetAngle((float)angle);
		}
		// For input angles 0, 90 and 270, stops are written in order. For any other angle they are
		// written in reverse with mirrored positions. For example, angle 45 with positions 0, 0.25
		// and 1 yields stops at 0, 75 and 100, taking colors from last to first.
		if (brush.GetAngle() == 90f || brush.GetAngle() == 0f || angle == 270)
		{
			for (int i = 0; i < c.Colors.Length; i++)
			{
				brush.Stops().Add(c.Colors[i], c.Positions[i] * 100f);
			}
		}
		else
		{
			for (int j = c.Colors.Length - 1; j >= 0; j--)
			{
				brush.Stops().Add(c.Colors[j], 100f - c.Positions[j] * 100f);
			}
		}
	}

	/// <summary>
	/// isSpecial becomes true only for indexes 14 to 19. Cases 5, 6, 42 and 44 prefix the current
	/// culture's currency symbol. Unmatched indexes, including 0, return an empty string with
	/// isSpecial left false.
	/// </summary>
	private string GetCurrencySymbol(int formatIndex, out bool isSpecial)
	{
		isSpecial = false;
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		switch (formatIndex)
		{
		case 1:
			return RecordTableEnumerator.b("", 2);
		case 2:
			return RecordTableEnumerator.b("", 2);
		case 3:
			return RecordTableEnumerator.b("", 2);
		case 4:
			return RecordTableEnumerator.b("", 2);
		case 5:
		case 6:
			return currentInfo.CurrencySymbol + RecordTableEnumerator.b("", 2);
		case 7:
		case 8:
			return RecordTableEnumerator.b("", 2);
		case 9:
			return RecordTableEnumerator.b("", 2);
		case 10:
			return RecordTableEnumerator.b("", 2);
		case 11:
			return RecordTableEnumerator.b("", 2);
		case 12:
			return RecordTableEnumerator.b("", 2);
		case 13:
			return RecordTableEnumerator.b("", 2);
		case 14:
			isSpecial = true;
			return RecordTableEnumerator.b("", 2);
		case 15:
			isSpecial = true;
			return RecordTableEnumerator.b("", 2);
		case 16:
			isSpecial = true;
			return RecordTableEnumerator.b("", 2);
		case 17:
			isSpecial = true;
			return RecordTableEnumerator.b("", 2);
		case 18:
			isSpecial = true;
			return RecordTableEnumerator.b("", 2);
		case 19:
			isSpecial = true;
			return RecordTableEnumerator.b("", 2);
		case 20:
			return RecordTableEnumerator.b("", 2);
		case 21:
			return RecordTableEnumerator.b("", 2);
		case 22:
			return RecordTableEnumerator.b("", 2);
		case 23:
		case 24:
			return RecordTableEnumerator.b("", 2);
		case 25:
		case 26:
			return RecordTableEnumerator.b("", 2);
		case 27:
		case 36:
		case 50:
		case 52:
		case 57:
			return RecordTableEnumerator.b("", 2);
		case 28:
		case 29:
		case 51:
		case 53:
		case 54:
		case 58:
			return RecordTableEnumerator.b("", 2);
		case 30:
			return RecordTableEnumerator.b("", 2);
		case 31:
			return RecordTableEnumerator.b("", 2);
		case 32:
			return RecordTableEnumerator.b("", 2);
		case 33:
			return RecordTableEnumerator.b("", 2);
		case 34:
		case 55:
			return RecordTableEnumerator.b("", 2);
		case 35:
		case 56:
			return RecordTableEnumerator.b("", 2);
		case 37:
			return RecordTableEnumerator.b("", 2);
		case 38:
			return RecordTableEnumerator.b("", 2);
		case 39:
			return RecordTableEnumerator.b("", 2);
		case 40:
			return RecordTableEnumerator.b("", 2);
		case 41:
			return RecordTableEnumerator.b("", 2);
		case 42:
			return currentInfo.CurrencySymbol + RecordTableEnumerator.b("", 2);
		case 43:
			return RecordTableEnumerator.b("", 2);
		case 44:
			return currentInfo.CurrencySymbol + RecordTableEnumerator.b("", 2);
		case 45:
			return RecordTableEnumerator.b("", 2);
		case 46:
			return RecordTableEnumerator.b("", 2);
		case 47:
			return RecordTableEnumerator.b("", 2);
		case 48:
			return RecordTableEnumerator.b("", 2);
		default:
			return "";
		}
	}

	/// <summary>
	/// One sink entry is added per merged range, using the kind resolved from the item's type name.
	/// It is then filled through the writer fetched back by its index.
	/// </summary>
	private void WriteEntries(RecordSink sink, RangeCell range)
	{
		foreach (Cell item in range.MergedRanges())
		{
			CurveKind kind = NameResolver.ResolveCurveKind(item.GetTypeName());
			int index = sink.Entries().Add(kind);
			CellWriter writer = sink.Entries().Get(index);
			writer.SetFlag(item.IsAutoName());
			// The name is written only when the item is not auto-named.
			if (!item.IsAutoName())
			{
				writer.SetValue(item.GetName());
			}
			WriteAttributes((AttributeNode)item, writer.GetValue());
			// The period is written only for moving averages and the order only for polynomials;
			// other kinds skip both.
			if (kind == CurveKind.MovingAverage)
			{
				writer.SetValue(item.GetPeriod());
			}
			else if (kind == CurveKind.Polynomial)
			{
				writer.SetNumber(item.GetOrder());
			}
			writer.SetNumber(item.GetWeight());
			writer.SetValue(item.GetLineColor());
			WriteTextRun(item.GetLabelText(), writer.GetLabel(), range.GetCellKind());
			// The visibility flag is written only when the label is custom.
			if (item.HasCustomLabel())
			{
				writer.SetFlag(item.IsLabelVisible());
			}
			writer.SetValue(item.GetForward());
			writer.SetNumber(item.GetBackward());
			writer.SetFlag(item.ShowsEquation());
			writer.SetValue(item.GetIntercept());
			writer.SetNumber(item.ShowsRSquared());
		}
	}

	/// <summary>
	/// Format is written before body content. The RichText2 overload below follows the same two
	/// steps.
	/// </summary>
	private void WriteElement(ExtraSection section, DisposableBase target)
	{
		WriteFormat((CellFormat7)section, target.GetFormat());
		WriteContent(section.GetBody(), target.GetContent());
	}

	private void WriteElement(RichText2 text, TextState state)
	{
		WriteFormat((CellFormat7)text, state.GetFormat());
		WriteContent(text.GetBody(), state.GetContent());
	}

	/// <summary>
	/// Percent is scaled to an alpha byte with integer division, so 50 gives 12750 / 100 = 127.
	/// Percents outside 0 to 100 give an alpha outside 0 to 255, which Color.FromArgb rejects with
	/// an ArgumentException.
	/// </summary>
	private Color WithAlpha(Color color, int percent)
	{
		return Color.FromArgb(percent * 255 / 100, color);
	}

	private Color ToOpaque(Color color)
	{
		return Color.FromArgb(255, (int)color.R, (int)color.G, (int)color.B);
	}

	/// <summary>
	/// An amount of exactly 0.5 returns the color unchanged. Lower amounts scale each channel
	/// toward black, so R=100 at 0.25 gives 50. Higher amounts blend toward white, so R=100 at 0.75
	/// gives 100 + 155 * 0.5 = 177. Either adjusted result is rebuilt without the original alpha,
	/// so it is opaque.
	/// </summary>
	private Color AdjustBrightness(Color color, double amount)
	{
		double factor;
		if (amount < 0.5)
		{
			factor = amount * 2.0;
			color = Color.FromArgb((int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
		}
		else if (amount > 0.5)
		{
			factor = (amount - 0.5) * 2.0;
			color = Color.FromArgb((int)(color.R + (255 - color.R) * factor), (int)(color.G + (255 - color.G) * factor), (int)(color.B + (255 - color.B) * factor));
		}
		return color;
	}

	/// <summary>
	/// True for codes 37 to 43, 57, 58 and 60 to 64.
	/// </summary>
	private bool IsFormatCharacter(RecordKind kind)
	{
		int code = (int)kind;
		if (code >= 37 && code <= 43)
		{
			return true;
		}
		if (code == 57 || code == 58)
		{
			return true;
		}
		if (code >= 60 && code <= 64)
		{
			return true;
		}
		return false;
	}

	~DocumentExporter()
	{
		// The finalizer passes false. Dispose passes true and then suppresses finalization, so the
		// finalizer does not run the cleanup again.
		Dispose5(false);
	}

	public void Dispose()
	{
		Dispose5(true);
		GC.SuppressFinalize(this);
	}

	public void Close()
	{
		Dispose();
	}
}
