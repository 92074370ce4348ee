/*
 * Translates between BorderPreset values and fixed groups of numeric settings held on the
 * CellStyle3 or CellFormat object that the container's sheet exposes. Writing Preset runs
 * ApplyPreset, which fills one of the two objects through ApplyStyle or ApplyFormat, and then
 * calls container.fme(). Reading Preset runs DetectPreset, which compares the current objects
 * against the same value groups and returns Custom when none match. The other properties read or
 * change single settings, and several call EnsureStyle first so that a default style exists before
 * they act. The preset tables in ApplyPreset and DetectPreset repeat the same numbers, so a change
 * to one must be copied to the other, or a preset that was just set will read back as Custom.
 */
using System;
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellStyleBuilder
{
	/// <summary>
	/// Every read and write goes through this container; only DetectPreset copes with a null sheet
	/// (from fmc), while the other members call fmd() and use its result without a null check.
	/// </summary>
	private ChildContainer container;

	internal CellStyleBuilder(ChildContainer container)
	{
		this.container = container;
	}

	public BorderPreset Preset
	{
		get
		{
			return DetectPreset();
		}
		set
		{
			ApplyPreset(value);
			// container.fme() runs after every assignment, including None and Custom, even though
			// Custom changes nothing.
			container.fme();
		}
	}

	/// <summary>
	/// Checks the style object first and the format object second, so when both exist a matching
	/// style preset wins over any format preset.
	/// </summary>
	private BorderPreset DetectPreset()
	{
		Worksheet2 sheet = container.fmc();
		// No sheet, or a sheet with neither object, is reported as None rather than Custom.
		if (sheet == null)
		{
			return BorderPreset.None;
		}
		CellStyle3 style = sheet.anjn();
		CellFormat format = sheet.anjl();
		if (style == null && format == null)
		{
			return BorderPreset.None;
		}
		if (style != null)
		{
			// Example: a style with blur 50800, distance 38100, direction 5400000, both scales
			// 100000, no skew, Top alignment and alpha 40000 fails this first test on direction
			// and matches the next one, giving OuterBottom.
			if (MatchesStyle(style, 50800, 38100, 2700000, 100000, 100000, 0, 0, PageOrientation2.TopLeft, 40000))
			{
				return BorderPreset.OuterDiagonalBottomRight;
			}
			if (MatchesStyle(style, 50800, 38100, 5400000, 100000, 100000, 0, 0, PageOrientation2.Top, 40000))
			{
				return BorderPreset.OuterBottom;
			}
			if (MatchesStyle(style, 50800, 38100, 8100000, 100000, 100000, 0, 0, PageOrientation2.TopRight, 40000))
			{
				return BorderPreset.OuterDiagonalBottomLeft;
			}
			if (MatchesStyle(style, 50800, 38100, 0, 100000, 100000, 0, 0, PageOrientation2.Left, 40000))
			{
				return BorderPreset.OuterRight;
			}
			if (MatchesStyle(style, 63500, 0, 0, 102000, 102000, 0, 0, PageOrientation2.Center, 40000))
			{
				return BorderPreset.OuterCenter;
			}
			if (MatchesStyle(style, 50800, 38100, 10800000, 100000, 100000, 0, 0, PageOrientation2.Right, 40000))
			{
				return BorderPreset.OuterLeft;
			}
			if (MatchesStyle(style, 50800, 38100, 18900000, 100000, 100000, 0, 0, PageOrientation2.BottomLeft, 40000))
			{
				return BorderPreset.OuterDiagonalTopRight;
			}
			if (MatchesStyle(style, 50800, 38100, 16200000, 100000, 100000, 0, 0, PageOrientation2.Bottom, 40000))
			{
				return BorderPreset.OuterTop;
			}
			if (MatchesStyle(style, 50800, 38100, 13500000, 100000, 100000, 0, 0, PageOrientation2.BottomRight, 40000))
			{
				return BorderPreset.OuterDiagonalTopLeft;
			}
			if (MatchesStyle(style, 76200, 0, 13500000, 100000, 23000, 1200000, 0, PageOrientation2.BottomRight, 20000))
			{
				return BorderPreset.PerspectiveDiagonalUpperLeft;
			}
			if (MatchesStyle(style, 76200, 0, 18900000, 100000, 23000, -1200000, 0, PageOrientation2.BottomLeft, 20000))
			{
				return BorderPreset.PerspectiveDiagonalUpperRight;
			}
			if (MatchesStyle(style, 152400, 317500, 5400000, 90000, -19000, 0, 0, PageOrientation2.Bottom, 15000))
			{
				return BorderPreset.PerspectiveBelow;
			}
			if (MatchesStyle(style, 76200, 12700, 8100000, 100000, -23000, 800400, 0, PageOrientation2.BottomRight, 20000))
			{
				return BorderPreset.PerspectiveDiagonalLowerLeft;
			}
			if (MatchesStyle(style, 76200, 12700, 2700000, 100000, -23000, -800400, 0, PageOrientation2.BottomLeft, 20000))
			{
				return BorderPreset.PerspectiveDiagonalLowerRight;
			}
		}
		if (format != null)
		{
			if (MatchesFormat(format, 63500, 50800, 13500000))
			{
				return BorderPreset.InnerDiagonalTopLeft;
			}
			if (MatchesFormat(format, 63500, 50800, 16200000))
			{
				return BorderPreset.InnerTop;
			}
			if (MatchesFormat(format, 63500, 50800, 18900000))
			{
				return BorderPreset.InnerDiagonalTopRight;
			}
			if (MatchesFormat(format, 63500, 50800, 10800000))
			{
				return BorderPreset.InnerLeft;
			}
			if (MatchesFormat(format, 114300, 0, 0))
			{
				return BorderPreset.InnerCenter;
			}
			if (MatchesFormat(format, 63500, 50800, 0))
			{
				return BorderPreset.InnerRight;
			}
			if (MatchesFormat(format, 63500, 50800, 8100000))
			{
				return BorderPreset.InnerDiagonalBottomLeft;
			}
			if (MatchesFormat(format, 63500, 50800, 5400000))
			{
				return BorderPreset.InnerBottom;
			}
			if (MatchesFormat(format, 63500, 50800, 2700000))
			{
				return BorderPreset.InnerDiagonalBottomRight;
			}
		}
		// Objects that exist but match no table entry exactly, even by a single value, fall
		// through to Custom.
		return BorderPreset.Custom;
	}

	private void ApplyPreset(BorderPreset preset)
	{
		// None clears through container.fmu(). Custom leaves the objects as they are, because
		// there is no value group to write.
		if (preset == BorderPreset.None)
		{
			container.fmu();
			return;
		}
		if (preset == BorderPreset.Custom)
		{
			return;
		}
		switch (preset)
		{
		case BorderPreset.OuterDiagonalBottomRight:
			ApplyStyle(50800, 38100, 2700000, 100000, 100000, 0, 0, PageOrientation2.TopLeft, 40000);
			break;
		case BorderPreset.OuterBottom:
			ApplyStyle(50800, 38100, 5400000, 100000, 100000, 0, 0, PageOrientation2.Top, 40000);
			break;
		case BorderPreset.OuterDiagonalBottomLeft:
			ApplyStyle(50800, 38100, 8100000, 100000, 100000, 0, 0, PageOrientation2.TopRight, 40000);
			break;
		case BorderPreset.OuterRight:
			ApplyStyle(50800, 38100, 0, 100000, 100000, 0, 0, PageOrientation2.Left, 40000);
			break;
		case BorderPreset.OuterCenter:
			ApplyStyle(63500, 0, 0, 102000, 102000, 0, 0, PageOrientation2.Center, 40000);
			break;
		case BorderPreset.OuterLeft:
			ApplyStyle(50800, 38100, 10800000, 100000, 100000, 0, 0, PageOrientation2.Right, 40000);
			break;
		case BorderPreset.OuterDiagonalTopRight:
			ApplyStyle(50800, 38100, 18900000, 100000, 100000, 0, 0, PageOrientation2.BottomLeft, 40000);
			break;
		case BorderPreset.OuterTop:
			ApplyStyle(50800, 38100, 16200000, 100000, 100000, 0, 0, PageOrientation2.Bottom, 40000);
			break;
		case BorderPreset.OuterDiagonalTopLeft:
			ApplyStyle(50800, 38100, 13500000, 100000, 100000, 0, 0, PageOrientation2.BottomRight, 40000);
			break;
		case BorderPreset.InnerDiagonalTopLeft:
			ApplyFormat(63500, 50800, 13500000);
			break;
		case BorderPreset.InnerTop:
			ApplyFormat(63500, 50800, 16200000);
			break;
		case BorderPreset.InnerDiagonalTopRight:
			ApplyFormat(63500, 50800, 18900000);
			break;
		case BorderPreset.InnerLeft:
			ApplyFormat(63500, 50800, 10800000);
			break;
		case BorderPreset.InnerCenter:
			// InnerCenter passes -1, so ApplyFormat skips the alpha call and keeps whatever alpha
			// the new format object already has.
			ApplyFormat(114300, 0, 0, -1);
			break;
		case BorderPreset.InnerRight:
			ApplyFormat(63500, 50800, 0);
			break;
		case BorderPreset.InnerDiagonalBottomLeft:
			ApplyFormat(63500, 50800, 8100000);
			break;
		case BorderPreset.InnerBottom:
			ApplyFormat(63500, 50800, 5400000);
			break;
		case BorderPreset.InnerDiagonalBottomRight:
			ApplyFormat(63500, 50800, 2700000);
			break;
		case BorderPreset.PerspectiveDiagonalUpperLeft:
			ApplyStyle(76200, 0, 13500000, 100000, 23000, 1200000, 0, PageOrientation2.BottomRight, 20000);
			break;
		case BorderPreset.PerspectiveDiagonalUpperRight:
			ApplyStyle(76200, 0, 18900000, 100000, 23000, -1200000, 0, PageOrientation2.BottomLeft, 20000);
			break;
		case BorderPreset.PerspectiveBelow:
			ApplyStyle(152400, 317500, 5400000, 90000, -19000, 0, 0, PageOrientation2.Bottom, 15000);
			break;
		case BorderPreset.PerspectiveDiagonalLowerLeft:
			ApplyStyle(76200, 12700, 8100000, 100000, -23000, 800400, 0, PageOrientation2.BottomRight, 20000);
			break;
		case BorderPreset.PerspectiveDiagonalLowerRight:
			ApplyStyle(76200, 12700, 2700000, 100000, -23000, -800400, 0, PageOrientation2.BottomLeft, 20000);
			break;
		}
	}

	private void ApplyFormat(int blur, int distance, int direction)
	{
		// Presets written through this overload get alpha 50000.
		ApplyFormat(blur, distance, direction, 50000);
	}

	private void ApplyFormat(int blur, int distance, int direction, int alpha)
	{
		// anjg() is called on the sheet before the format object is fetched with anjk(). The same
		// order is used in ApplyStyle.
		Worksheet2 sheet = container.fmd();
		sheet.anjg();
		CellFormat format = sheet.anjk();
		format.jec = blur;
		format.jee = distance;
		format.jed = direction;
		CellsColor color = new CellsColor(container.flw());
		color.Color = Color.Black;
		format.jeg(color);
		// -1 means "leave alpha unset"; any other value, including 0, is written.
		if (alpha != -1)
		{
			format.jek(alpha);
		}
	}

	/// <summary>
	/// Writes the whole parameter group and a black CellsColor built from container.flw(). It also
	/// sets aruj to false. The alpha value -1 again skips the alpha write.
	/// </summary>
	private void ApplyStyle(int blur, int distance, int direction, int scaleX, int scaleY, int skewX, int skewY, PageOrientation2 alignment, int alpha)
	{
		Worksheet2 sheet = container.fmd();
		sheet.anjg();
		CellStyle3 style = sheet.anjm();
		style.arud = blur;
		style.arug = distance;
		style.aruf = direction;
		style.aruz(scaleX);
		style.arum(scaleY);
		style.aruw(skewX);
		style.arux(skewY);
		style.arum(alignment);
		style.aruj = false;
		CellsColor color = new CellsColor(container.flw());
		color.Color = Color.Black;
		style.arum(color);
		if (alpha != -1)
		{
			style.aruq(alpha);
		}
	}

	/// <summary>
	/// Returns true only when all ten values match, aruy() is false, and the color is non-null, of
	/// type Rgb, and has bbxl.gzw() equal to zero. The first mismatch ends the check.
	/// </summary>
	private bool MatchesStyle(CellStyle3 style, int blur, int distance, int direction, int scaleX, int scaleY, int skewX, int skewY, PageOrientation2 alignment, int alpha)
	{
		if (style.arud != blur)
		{
			return false;
		}
		if (style.arug != distance)
		{
			return false;
		}
		if (style.aruf != direction)
		{
			return false;
		}
		if (style.arur() != scaleX)
		{
			return false;
		}
		if (style.aruz() != scaleY)
		{
			return false;
		}
		if (style.arux() != skewX)
		{
			return false;
		}
		if (style.arum() != skewY)
		{
			return false;
		}
		if (style.aruu() != alignment)
		{
			return false;
		}
		if (style.aruy())
		{
			return false;
		}
		if (style.arus() != alpha)
		{
			return false;
		}
		CellsColor color = style.arun();
		if (color == null)
		{
			return false;
		}
		if (color.Type != ValueKind4.Rgb)
		{
			return false;
		}
		return color.bbxl.gzw() == 0;
	}

	/// <summary>
	/// Besides the three passed values, this also requires jej() to equal exactly 50 and the same
	/// Rgb color test as MatchesStyle.
	/// </summary>
	private bool MatchesFormat(CellFormat format, int blur, int distance, int direction)
	{
		if (format.jec != blur)
		{
			return false;
		}
		if (format.jee != distance)
		{
			return false;
		}
		if (format.jed != direction)
		{
			return false;
		}
		if (format.jej() != 50)
		{
			return false;
		}
		CellsColor color = format.jef();
		if (color == null)
		{
			return false;
		}
		if (color.Type != ValueKind4.Rgb)
		{
			return false;
		}
		return color.bbxl.gzw() == 0;
	}

	/// <summary>
	/// Reading the value is not side-effect free. When neither object exists, the getter creates a
	/// default style through ApplyStyle (alpha -1, so no alpha is written) and returns that style's
	/// color.
	/// </summary>
	public CellsColor Shading
	{
		get
		{
			Worksheet2 sheet = container.fmd();
			CellStyle3 style = sheet.anjn();
			CellFormat format = sheet.anjl();
			if (style != null)
			{
				return style.arun();
			}
			if (format != null)
			{
				return format.jef();
			}
			ApplyStyle(50800, 50800, 5400000, 100000, 100000, 0, 0, PageOrientation2.Center, -1);
			style = sheet.anjn();
			return style.arun();
		}
		set
		{
			// A null value is ignored, with no error and no change. Otherwise the value goes to
			// the style if there is one, else to the format, else to a new default style.
			if (value == null)
			{
				return;
			}
			Worksheet2 sheet = container.fmd();
			CellStyle3 style = sheet.anjn();
			CellFormat format = sheet.anjl();
			if (style != null)
			{
				style.arum(value);
				return;
			}
			if (format != null)
			{
				format.jeg(value);
				return;
			}
			ApplyStyle(50800, 50800, 5400000, 100000, 100000, 0, 0, PageOrientation2.Center, -1);
			style = sheet.anjn();
			style.arum(value);
		}
	}

	/// <summary>
	/// Creates a default style, with alpha 43, only when neither object exists, then always calls
	/// container.fme(). An existing format therefore stops a style from being created.
	/// </summary>
	private void EnsureStyle()
	{
		Worksheet2 sheet = container.fmd();
		CellStyle3 style = sheet.anjn();
		CellFormat format = sheet.anjl();
		if (style == null && format == null)
		{
			ApplyStyle(50800, 50800, 5400000, 100000, 100000, 0, 0, PageOrientation2.Center, 43);
		}
		container.fme();
	}

	public double Transparency
	{
		get
		{
			// Reading calls EnsureStyle, so it can create a style and always triggers
			// container.fme().
			EnsureStyle();
			int alpha;
			if (container.fmd().anjl() == null)
			{
				alpha = container.fmd().anjn().arus();
			}
			else
			{
				alpha = container.fmd().anjl().jeg();
			}
			// Alpha is turned into a transparency fraction rounded to two places. For example,
			// alpha 40000 gives 1 − 0.4 = 0.6.
			return Math.Round(1.0 - alpha / 100000.0, 2);
		}
		set
		{
			// Only 0 to 1 inclusive is accepted. For example, 0.25 is stored as (int)(0.75 ×
			// 100000) = 75000, on the format when one exists, else on the style.
			if (value < 0.0 || value > 1.0)
			{
				throw new SpreadsheetException2(ErrorCode2.ArgumentOutOfRange, "");
			}
			EnsureStyle();
			if (container.fmd().anjl() == null)
			{
				container.fmd().anjn().aruq((int)((1.0 - value) * 100000.0));
			}
			else
			{
				container.fmd().anjl().jek((int)((1.0 - value) * 100000.0));
			}
		}
	}

	public double LineWeight
	{
		get
		{
			CellStyle3 style = container.fmd().anjn();
			if (style == null)
			{
				return 0.0;
			}
			// With no style the result is 0. When arur() and aruz() differ, it reports 1.0.
			// Otherwise it divides by 100000, so 102000 gives 1.02.
			if (style.arur() != style.aruz())
			{
				return 1.0;
			}
			return style.arur() / 100000.0;
		}
		set
		{
			// Accepts 0 to 2 inclusive, so 1.5 is stored as 150000. When only a format exists,
			// EnsureStyle creates no style and the setter returns without changes.
			if (value < 0.0 || value > 2.0)
			{
				throw new SpreadsheetException2(ErrorCode2.ArgumentOutOfRange, "");
			}
			EnsureStyle();
			CellStyle3 style = container.fmd().anjn();
			if (style == null)
			{
				return;
			}
			style.aruz((int)(value * 100000.0));
			style.arum((int)(value * 100000.0));
		}
	}

	public double Indent
	{
		// The style's value is read first, then the format's, and 0 is returned when neither
		// exists.
		get
		{
			CellStyle3 style = container.fmd().anjn();
			if (style != null)
			{
				return style.arut();
			}
			CellFormat format = container.fmd().anjl();
			if (format != null)
			{
				return format.jek();
			}
			return 0.0;
		}
		set
		{
			// Accepts 0 to 200 inclusive. Unlike the getter, the setter writes to both objects
			// when both exist.
			if (value < 0.0 || value > 200.0)
			{
				throw new SpreadsheetException2(ErrorCode2.ArgumentOutOfRange, "");
			}
			EnsureStyle();
			CellStyle3 style = container.fmd().anjn();
			if (style != null)
			{
				style.arum(value);
			}
			CellFormat format = container.fmd().anjl();
			if (format != null)
			{
				format.jeg(value);
			}
		}
	}

	public double Opacity
	{
		set
		{
			// Write-only property. The range is 0 to 100 inclusive, and the value is written to
			// each object that exists after EnsureStyle.
			if (value < 0.0 || value > 100.0)
			{
				throw new SpreadsheetException2(ErrorCode2.ArgumentOutOfRange, "");
			}
			EnsureStyle();
			CellStyle3 style = container.fmd().anjn();
			if (style != null)
			{
				style.arur(value);
			}
			CellFormat format = container.fmd().anjl();
			if (format != null)
			{
				format.jej(value);
			}
		}
	}

	public double Offset
	{
		// Read-only, with the same style-then-format order as Indent and 0 when neither exists.
		get
		{
			CellStyle3 style = container.fmd().anjn();
			if (style != null)
			{
				return style.aruv();
			}
			CellFormat format = container.fmd().anjl();
			if (format != null)
			{
				return format.jel();
			}
			return 0.0;
		}
	}

	public double Angle
	{
		get
		{
			CellStyle3 style = container.fmd().anjn();
			if (style != null)
			{
				return style.aruw();
			}
			CellFormat format = container.fmd().anjl();
			if (format != null)
			{
				return format.jem();
			}
			return 0.0;
		}
		set
		{
			// The upper bound is 359.9, so 360 is rejected. The value is written to the style, the
			// format, or both, whichever exist after EnsureStyle.
			if (value < 0.0 || value > 359.9)
			{
				throw new SpreadsheetException2(ErrorCode2.ArgumentOutOfRange, "");
			}
			EnsureStyle();
			CellStyle3 style = container.fmd().anjn();
			if (style != null)
			{
				style.aruw(value);
			}
			CellFormat format = container.fmd().anjl();
			if (format != null)
			{
				format.jek(value);
			}
		}
	}
}
