/*
 * Measures, places and draws chart legends in two forms: a per-point legend for one series, and a
 * legend built from the frame's line (paragraph) collection. MeasureSeriesLegend and MeasureLegend
 * size the block from the largest or summed text extents plus the key width. PlaceSeriesLegend and
 * PlaceLegend write that size and a position into the shape's zpb rectangle and shrink the plot
 * rectangle passed by ref. DrawTextBlock and DrawParagraph then lay out keys and labels in a
 * single row or a grid inside the zpa rectangle. The only shared state is the two static fields
 * set by the static constructor.
 */
#pragma warning disable

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Text.RegularExpressions;
using System.Drawing.Imaging;
using Spire.Presentation;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;
using Spire.Presentation.Charts.Entity;
using Spire.Presentation.Drawing;

/// <summary>
/// Has no instance fields; every member is static, so the struct only groups the legend routines.
/// </summary>
internal struct ChartLegendRenderer
{
	/// <summary>
	/// Inset in pixels applied around legend content (4 by default). It is subtracted before column
	/// counts are taken, e.g. (204 - 4) / 50 gives 4 columns.
	/// </summary>
	internal static int TextPadding;
	/// <summary>
	/// Fraction of a label height (0.4 by default), used as the base marker size and to limit row
	/// overlap. With a key height of 20, rows may overlap by at most 20 * (1 - 0.4) = 12.
	/// </summary>
	internal static float LineSpacingRatio;

	/// <summary>
	/// Returns the largest width and the largest height over all entries of the chart's series
	/// collection, each measured separately, so the two maxima may come from different entries.
	/// When the frame has lines, every entry is measured once per line, with that line's font if it
	/// has a named one, and also with the frame's default font; the larger result wins. With no
	/// lines only the default font is used. An empty collection gives 0 x 0.
	/// </summary>
	private static SizeF MeasureLargestEntry(RenderContext5 context, ITextFrame frame)
	{
		sprᩰ entries = frame.ᜁ().ᜆ().ᜨ();
		SizeF result = new SizeF(0f, 0f);
		for (int index = 0; index < entries.Count; index++)
		{
			sprể entry = entries.ᜁ(index);
			if (frame.ᜂ() != null && frame.ᜂ().Count > 0)
			{
				for (int line = 0; line < frame.ᜂ().Count; line++)
				{
					SizeF lineSize;
					if (frame.ᜂ().ᜀ(line) != null && frame.ᜂ().ᜀ(line).ᜄ() != null && frame.ᜂ().ᜀ(line).ᜄ().Name != null)
					{
						lineSize = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), frame.ᜂ().ᜀ(line).ᜄ());
					}
					else
					{
						lineSize = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), frame.ᜁ().ᜅ());
					}
					// Measuring with the default font on every pass keeps the result from ever
					// falling below the default-font size, even when a line font is smaller.
					SizeF defaultSize = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), frame.ᜁ().ᜅ());
					if (result.Width < lineSize.Width || result.Width < defaultSize.Width)
					{
						result.Width = lineSize.Width <= defaultSize.Width ? defaultSize.Width : lineSize.Width;
					}
					if (result.Height < lineSize.Height || result.Height < defaultSize.Height)
					{
						result.Height = lineSize.Height <= defaultSize.Height ? defaultSize.Height : lineSize.Height;
					}
				}
			}
			else
			{
				SizeF size = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), frame.ᜁ().ᜅ());
				if (result.Width < size.Width)
				{
					result.Width = size.Width;
				}
				if (result.Height < size.Height)
				{
					result.Height = size.Height;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Sums the entry widths measured with the default font and keeps the tallest height. Example:
	/// widths 30 and 40 with heights 12 and 14 give 70 x 14.
	/// </summary>
	internal static SizeF MeasureBlockSize(RenderContext5 context, ITextFrame frame)
	{
		sprᩰ entries = frame.ᜁ().ᜆ().ᜨ();
		SizeF result = new SizeF(0f, 0f);
		for (int index = 0; index < entries.Count; index++)
		{
			sprể entry = entries.ᜁ(index);
			SizeF size = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), frame.ᜁ().ᜅ());
			result.Width += size.Width;
			if (result.Height < size.Height)
			{
				result.Height = size.Height;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true at the first entry whose outline ᜂ() and IsSymbolStart() are both true. An
	/// empty collection returns false.
	/// </summary>
	private static bool HasLineEntry(sprᩰ entries)
	{
		for (int index = 0; index < entries.Count; index++)
		{
			sprể entry = entries.ᜁ(index);
			if (entry.OutlineFormat().ᜂ() && entry.IsSymbolStart())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Key box for the paragraph-style legend. The height is the tallest entry height and the width
	/// is that height times awp.ᜁ. The width is replaced by awp.ᜀ as soon as any entry passes
	/// HasLineEntry.
	/// </summary>
	internal static SizeF MeasureTextBlock(RenderContext5 context, ITextFrame frame)
	{
		SizeF entrySize = MeasureLargestEntry(context, frame);
		float width = entrySize.Height * awp.ᜁ;
		float height = entrySize.Height;
		bool hasLine = HasLineEntry(frame.ᜁ().ᜆ().ᜨ());
		if (hasLine)
		{
			width = awp.ᜀ;
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Centres zpb inside bounds along one axis only. Anchors ᜀ and ᜅ move X, anchors ᜂ and ᜄ move
	/// Y, and any other anchor leaves zpb as it is. Example: bounds X 10 and width 200 with a zpb
	/// width of 100 give X = 10 + 50 = 60. Integer division drops an odd pixel.
	/// </summary>
	internal static void AlignVertically(ITextFrame frame, Rectangle bounds)
	{
		Size size = frame.ᜁ().zpb.Size;
		int height = bounds.Height;
		int width = bounds.Width;
		switch (frame.ᜏ())
		{
			case ShapeAnchor.ᜀ:
			case ShapeAnchor.ᜅ:
				frame.ᜁ().zpb.X = bounds.X + (width - size.Width) / 2;
				break;
			case ShapeAnchor.ᜂ:
			case ShapeAnchor.ᜄ:
				frame.ᜁ().zpb.Y = bounds.Y + (height - size.Height) / 2;
				break;
		}
	}

	/// <summary>
	/// Draws one entry's key inside bounds, working on a clone of the entry's outline. The shape
	/// depends on the entry: a circle when IsParenToken is true, a square when IsSymbolStart is
	/// false, and otherwise a mid-height line and/or a marker.
	/// </summary>
	internal static void DrawBullet(RenderContext5 context, RectangleF bounds, sprể entry)
	{
		entry.__n19d038114b8b41930381dd60();
		spr᫁ outline = (spr᫁)entry.OutlineFormat().Clone();
		int lineWidth = outline.ᜁ();
		// The outline width on the clone is capped at 2: a width of 5 becomes 2, while 1 stays 1.
		if (lineWidth > 2)
		{
			lineWidth = 2;
		}
		outline.ᜊ().ᜀ((double)lineWidth);
		if (entry.IsParenToken())
		{
			float diameter = bounds.Width;
			// The circle's diameter is the bounds width, centred vertically. Example: height 20
			// and width 12 put its top at Y + 4.
			RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(circle);
			// The same path goes first to the entry's ShadowFormat and then to the cloned outline.
			entry.ShadowFormat().ᜀ(path);
			outline.ᜀ(path);
			return;
		}
		if (!entry.IsSymbolStart())
		{
			float side = bounds.Width;
			// The square's side is also the bounds width, so a key wider than it is tall gives a
			// square taller than the row, extending above and below it.
			RectangleF square = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
			entry.ShadowFormat().ᜀ(square);
			outline.ᜀ(square);
			return;
		}
		if (entry.OutlineFormat().ᜂ())
		{
			outline.ᜀ(new PointF(bounds.X, bounds.Y + bounds.Height / 2f), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f));
		}
		if (entry.GeometryFormat().ᜂ())
		{
			float centerX = bounds.X + bounds.Width / 2f;
			float centerY = bounds.Y + bounds.Height / 2f;
			// The marker size is capped at the bounds height times awp.ᜁ, so a large series marker
			// cannot overflow the key row.
			float maxSize = bounds.Height * awp.ᜁ;
			float markerSize = entry.GeometryFormat().ᜄ();
			if (markerSize > maxSize)
			{
				markerSize = maxSize;
			}
			entry.GeometryFormat().ᜀ(centerX, centerY, markerSize);
		}
	}

	/// <summary>
	/// Chooses a bullet type for a point. Index -1 gives ᜇ, and a series whose kind is AxisKind.ᜌ
	/// always gives ᜁ. Any other index cycles through nine values via index % 9 + 2: index 0 maps
	/// to 2 (ᜃ), 8 maps to 10 (ᜂ), and 9 wraps back to 2.
	/// </summary>
	internal static BulletType GetBulletType(sprể series, int index)
	{
		if (index == -1)
		{
			return BulletType.ᜇ;
		}
		if (series.__n19d038114b8b41930381dd60() == AxisKind.ᜌ)
		{
			return BulletType.ᜁ;
		}
		index %= 9;
		index += 2;
		switch (index)
		{
			case 2:
				return BulletType.ᜃ;
			case 3:
				return BulletType.ᜇ;
			case 4:
				return BulletType.ᜉ;
			case 5:
				return BulletType.ᜊ;
			case 6:
				return BulletType.ᜈ;
			case 7:
				return BulletType.ᜁ;
			case 8:
				return BulletType.ᜆ;
			case 9:
				return BulletType.ᜄ;
			case 10:
				return BulletType.ᜂ;
			// Only negative indices reach this branch, because C# % keeps the dividend's sign: -2
			// gives 0 and returns ᜅ, while -9 gives 2.
			default:
				return BulletType.ᜅ;
		}
	}

	/// <summary>
	/// Returns true only when the chart has exactly one series, that series' kind appears in the
	/// table below, and either IsSelected() is true or its points are not all formatted alike. Any
	/// other case returns false.
	/// </summary>
	internal static bool ShouldVaryColors(CacheContext chart)
	{
		if (chart.ᜨ().Count != 1)
		{
			return false;
		}
		sprể series = chart.ᜨ().ᜁ(0);
		// Membership table searched linearly. The entries written as numeric casts are compared
		// the same way as the named members.
		AxisKind[] kinds = new AxisKind[50];
		kinds[0] = AxisKind.ᜎ;
		kinds[1] = AxisKind.ᜐ;
		kinds[2] = AxisKind.ᜑ;
		kinds[3] = (AxisKind)20;
		kinds[4] = (AxisKind)18;
		kinds[5] = (AxisKind)19;
		kinds[6] = AxisKind.ᜏ;
		kinds[7] = AxisKind.ᜆ;
		kinds[8] = AxisKind.ᜈ;
		kinds[9] = AxisKind.ᜋ;
		kinds[10] = AxisKind.ᜉ;
		kinds[11] = AxisKind.ᜇ;
		kinds[12] = AxisKind.ᜥ;
		kinds[13] = AxisKind.ᜧ;
		kinds[14] = AxisKind.ᜪ;
		kinds[15] = AxisKind.ᜫ;
		kinds[16] = AxisKind.ᜦ;
		kinds[17] = AxisKind.ᜩ;
		kinds[18] = AxisKind.ᜨ;
		kinds[19] = (AxisKind)60;
		kinds[20] = (AxisKind)61;
		kinds[21] = (AxisKind)62;
		kinds[22] = (AxisKind)63;
		kinds[23] = AxisKind.ᝀ;
		kinds[24] = (AxisKind)57;
		kinds[25] = (AxisKind)59;
		kinds[26] = (AxisKind)58;
		kinds[27] = AxisKind.ᜌ;
		kinds[28] = AxisKind.ᜍ;
		kinds[29] = (AxisKind)28;
		kinds[30] = (AxisKind)30;
		kinds[31] = AxisKind.ᜟ;
		kinds[32] = AxisKind.ᜡ;
		kinds[33] = AxisKind.ᜠ;
		kinds[34] = AxisKind.ᜢ;
		kinds[35] = (AxisKind)29;
		kinds[36] = (AxisKind)21;
		kinds[37] = (AxisKind)23;
		kinds[38] = (AxisKind)22;
		kinds[39] = (AxisKind)24;
		kinds[40] = (AxisKind)26;
		kinds[41] = (AxisKind)25;
		kinds[42] = (AxisKind)27;
		kinds[43] = (AxisKind)50;
		kinds[44] = (AxisKind)52;
		kinds[45] = (AxisKind)53;
		kinds[46] = (AxisKind)55;
		kinds[47] = (AxisKind)54;
		kinds[48] = (AxisKind)56;
		kinds[49] = (AxisKind)51;
		int index = 0;
		for (; index < kinds.Length; index++)
		{
			if (series.__n19d038114b8b41930381dd60() == kinds[index])
			{
				break;
			}
		}
		// The index reaches Length only when the loop ran to the end without a match.
		if (index == kinds.Length)
		{
			return false;
		}
		IRunCollection points = series.TransformFormat();
		series.__n19d038114b8b41930381dd60();
		// This test comes before the point checks, so a selected series returns true even when it
		// has no points.
		if (series.IsSelected())
		{
			return true;
		}
		if (points.Count <= 0)
		{
			return false;
		}
		// A series with a single point is reported as formatted alike, because the comparison loop
		// never runs, so it returns false here.
		if (AllPointsFormattedAlike(points))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares every point with point 0 in three formats (wpu, wpv and ᜃ) using their ᜀ comparison
	/// and returns false at the first mismatch. Empty and single-point collections return true.
	/// </summary>
	private static bool AllPointsFormattedAlike(IRunCollection points)
	{
		for (int index = 1; index < points.Count; index++)
		{
			if (!points.ᜁ(0).wpu().ᜀ(points.ᜁ(index).wpu()))
			{
				return false;
			}
			if (!points.ᜁ(0).wpv().ᜀ(points.ᜁ(index).wpv()))
			{
				return false;
			}
			if (!points.ᜁ(0).ᜃ().ᜀ(points.ᜁ(index).ᜃ()))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Draws the per-point legend of one series inside zpa. Key and wrapped-label sizes fix the
	/// item width and a grid of columns and rows. If every key and label fits on one line, a single
	/// row is used instead. The points are then walked in order, each drawing its key with
	/// DrawPointBullet and its label text beside it.
	/// </summary>
	internal static void DrawTextBlock(RenderContext5 context, ITextFrame frame, sprể series)
	{
		frame.ᜁ().zpq();
		CacheContext chart = frame.ᜁ().ᜆ();
		chart.__n353581f5e56762bc03effb33();
		IRunCollection points = series.TransformFormat();
		chart.ᜰ().ᜎ();
		frame.ᜁ().ᜏ();
		SizeF keySize = MeasureTextBlock(context, frame);
		SizeF labelSize = MeasureWrappedLabel(context, frame, series);
		// The item width is the key plus the widest wrapped label, and every grid column uses this
		// one width.
		int itemWidth = (int)(keySize.Width + labelSize.Width);
		int areaWidth = frame.ᜁ().zpa.Width;
		int areaHeight = frame.ᜁ().zpa.Height;
		int columns = (areaWidth - TextPadding) / itemWidth;
		if (columns <= 0)
		{
			columns = 1;
		}
		int rows = UnitConverter.ᜄ((float)points.Count / (float)columns);
		// Computed in integer arithmetic before it is stored as a float. Example: (204 - 4 * 50) /
		// 4 = 1. Unlike the column count, TextPadding is not subtracted here.
		float columnGap = (areaWidth - itemWidth * columns) / columns;
		if (columnGap < 0f)
		{
			columnGap = 0f;
		}
		// The expression is float, and the cast truncates toward zero. Example: height 100,
		// padding 4, label 20 and 3 rows give (100 - 8 - 60) / 3 = 10.67, stored as 10.
		float rowGap = (int)((areaHeight - 2 * TextPadding - labelSize.Height * rows) / rows);
		// A negative gap lets rows overlap, but only by up to keySize.Height * (1 -
		// LineSpacingRatio). With a key height of 20, a gap of -15 becomes -12.
		if (rowGap < 0f && -rowGap > keySize.Height * (1f - LineSpacingRatio))
		{
			rowGap = -keySize.Height * (1f - LineSpacingRatio);
		}
		SizeF rowSize = MeasureLabelRow(context, frame, series);
		// Width of all keys plus all labels laid end to end. If it fits, the layout switches to
		// one row and shares the spare width equally. Example: area 300, padding 4, row 236 and 4
		// points give (300 - 4 - 236) / 4 = 15 per point.
		int rowWidth = (int)(keySize.Width * points.Count + rowSize.Width);
		if (rowWidth <= areaWidth - TextPadding)
		{
			columns = 1;
			rows = 1;
			columnGap = (areaWidth - TextPadding - rowWidth) / points.Count;
			// In the single-row case the vertical gap uses the whole area height, with no padding
			// taken off.
			rowGap = (int)((areaHeight - labelSize.Height * rows) / rows);
		}
		float left = frame.ᜁ().zpa.X + TextPadding;
		float top = frame.ᜁ().zpa.Y;
		// Starting half a gap in means the gaps are split evenly on both sides of each item.
		left += columnGap / 2f;
		top += rowGap / 2f;
		ArrayList categories;
		// A series whose Visibility is SeriesKind.ᜀ takes its labels from ᜅ(); any other value
		// uses ᜊ(). The three measuring methods make the same choice, so measured and drawn labels
		// match.
		if (series.Visibility() != SeriesKind.ᜀ)
		{
			categories = chart.ᜨ().ᜊ();
		}
		else
		{
			categories = chart.ᜨ().ᜅ();
		}
		for (int number = 1; number <= points.Count; number++)
		{
			// Stops once less than 60% of a key would fit above the bottom. Example: bottom 100
			// and key 20: a top of 89 gives 101 > 100 and stops, while 88 still draws.
			if (top + keySize.Height * (1f - LineSpacingRatio) > frame.ᜁ().zpa.Y + frame.ᜁ().zpa.Height)
			{
				return;
			}
			RectangleF keyBounds = new RectangleF(left, top, keySize.Width, keySize.Height);
			DrawPointBullet(context, keyBounds, series, number - 1);
			// The label defaults to the 1-based point number. A matching category replaces it, and
			// when categories exist but run out, the extra points get one fixed string from
			// TextLineFormatCollection.b.
			string text = number.ToString();
			if (number - 1 < categories.Count)
			{
				ObjectNode node = (ObjectNode)categories[number - 1];
				text = GetCategoryPath((IPropertyBag)node, chart.__ndd235c913ad50da834ff0bb6());
			}
			else if (categories.Count != 0)
			{
				text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
			}
			// The text box width is an equal share of the usable width per column, not the
			// measured item width.
			float textWidth = (areaWidth - TextPadding) / columns;
			float textHeight = labelSize.Height;
			// When the key box runs past the area bottom, the text height is trimmed by the
			// overhang. Example: bottom 100, top 90 and key 20 trim 10.
			if (top + keySize.Height > frame.ᜁ().zpa.Y + frame.ᜁ().zpa.Height)
			{
				textHeight -= top + keySize.Height - (frame.ᜁ().zpa.Y + frame.ᜁ().zpa.Height);
			}
			RectangleF textBounds = new RectangleF(left + keySize.Width, top, textWidth, textHeight);
			SizeF textSize = default(SizeF);
			// A per-line font is used only when the frame's line at the point's index exists and
			// has a font; otherwise the frame's default font is used.
			if (frame.ᜂ() != null && frame.ᜂ().Count > 0 && frame.ᜂ().ᜀ(number - 1) != null && frame.ᜂ().ᜀ(number - 1).ᜄ() != null)
			{
				textSize = context.ᜀ(text, frame.ᜂ().ᜀ(number - 1).ᜄ());
				context.ᜀ(text, frame.ᜂ().ᜀ(number - 1).ᜄ(), new SolidBrush(frame.ᜁ().ᜇ()), textBounds);
			}
			else
			{
				textSize = context.ᜀ(text, frame.ᜁ().ᜅ());
				context.ᜀ(text, frame.ᜁ().ᜅ(), new SolidBrush(frame.ᜁ().ᜇ()), textBounds);
			}
			// In grid mode the cursor moves by the fixed item width plus the gap and wraps after
			// every `columns` items. In single-row mode it moves by the measured text width
			// instead.
			if (rowWidth > areaWidth - TextPadding)
			{
				left += itemWidth;
				left += columnGap;
				if (number % columns == 0)
				{
					left = frame.ᜁ().zpa.X + TextPadding + columnGap / 2f;
					if (categories != null && categories.Count > 0)
					{
						// When all category rows cannot fit at label height, each row steps by
						// label height plus gap. Otherwise the area height is split evenly by
						// integer division: 100 / 4 categories gives 25 per row.
						if (labelSize.Height * categories.Count > areaHeight)
						{
							top += labelSize.Height + rowGap;
						}
						else
						{
							top += areaHeight / categories.Count;
						}
					}
					else
					{
						top += labelSize.Height + rowGap;
					}
				}
			}
			else
			{
				left += keySize.Width + textSize.Width;
				left += columnGap;
			}
		}
	}

	/// <summary>
	/// Draws the key for the point at index, using that point's format or, when it is null, the
	/// series' Group(). The circle's diameter comes from the document (uge().ᜍ()) rather than from
	/// bounds. Without a symbol, a bar half the bounds height is drawn. Otherwise a mid-height line
	/// and/or a marker is drawn.
	/// </summary>
	internal static void DrawPointBullet(RenderContext5 context, RectangleF bounds, sprể series, int index)
	{
		series.__n19d038114b8b41930381dd60();
		IBulletStyle point = series.TransformFormat().ᜁ(index);
		if (point == null)
		{
			point = series.Group();
		}
		if (series.IsParenToken())
		{
			float diameter = series.Document().uge().ᜍ();
			RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(circle);
			point.wpu().ᜀ(path);
			point.wpv().ᜀ(path);
			return;
		}
		if (!series.IsSymbolStart())
		{
			float width = bounds.Width;
			float height = bounds.Height / 2f;
			// The bar is centred vertically. Example: bounds Y 10 and height 20 give a bar of
			// height 10 starting at Y 15.
			RectangleF bar = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
			point.wpu().ᜀ(bar);
			point.wpv().ᜀ(bar);
			return;
		}
		if (series.OutlineFormat().ᜂ())
		{
			point.wpv().ᜀ(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		}
		if (point.ᜃ().ᜂ())
		{
			float centerX = bounds.X + bounds.Width / 2f;
			float centerY = bounds.Y + bounds.Height / 2f;
			float markerSize;
			// Marker size rules. A size of 0 gives bounds.Height * 0.4, and a size within that
			// limit is kept as it is. A larger size scales between 0.4 and 0.8 of the height by
			// its ratio to a document value, with the ratio capped at 1. Example: height 20 gives
			// a base of 8, and a ratio of 0.5 gives 12.
			if (series.GeometryFormat().ᜄ() == 0)
			{
				markerSize = bounds.Height * LineSpacingRatio;
			}
			else if (series.GeometryFormat().ᜄ() <= bounds.Height * LineSpacingRatio)
			{
				markerSize = series.GeometryFormat().ᜄ();
			}
			else
			{
				float ratio = series.GeometryFormat().ᜄ() / series.Document().ᜬ().__n9ba8e90e2376b82eff7294a5();
				if (ratio > 1f)
				{
					ratio = 1f;
				}
				markerSize = bounds.Height * LineSpacingRatio * (1f + ratio);
			}
			point.ᜃ().ᜀ(centerX, centerY, markerSize);
		}
	}

	/// <summary>
	/// Largest label extent for the per-point legend, measured without wrapping. With categories,
	/// each point is measured by its category path and line font. If there are fewer categories
	/// than points, every point is measured with one fixed string instead. Without categories, the
	/// numbers 1 to Count are measured with the default font.
	/// </summary>
	internal static SizeF MeasureLargestLabel(RenderContext5 context, ITextFrame frame, sprể series)
	{
		IRunCollection points = series.TransformFormat();
		SizeF result = new SizeF(0f, 0f);
		CacheContext chart = frame.ᜁ().ᜆ();
		ArrayList categories;
		if (series.Visibility() != SeriesKind.ᜀ)
		{
			categories = chart.ᜨ().ᜊ();
		}
		else
		{
			categories = chart.ᜨ().ᜅ();
		}
		if (categories.Count > 0)
		{
			for (int index = 0; index < points.Count; index++)
			{
				SizeF size;
				if (categories.Count < points.Count)
				{
					size = context.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), frame.ᜁ().ᜅ());
				}
				else
				{
					ObjectNode node = (ObjectNode)categories[index];
					string text = GetCategoryPath((IPropertyBag)node, chart.__ndd235c913ad50da834ff0bb6());
					if (frame.ᜂ() != null && frame.ᜂ().Count > 0 && frame.ᜂ().ᜀ(index) != null && frame.ᜂ().ᜀ(index).ᜄ() != null)
					{
						size = context.ᜀ(text, frame.ᜂ().ᜀ(index).ᜄ());
					}
					else
					{
						size = context.ᜀ(text, frame.ᜁ().ᜅ());
					}
				}
				if (result.Width < size.Width)
				{
					result.Width = size.Width;
				}
				if (result.Height < size.Height)
				{
					result.Height = size.Height;
				}
			}
		}
		else
		{
			for (int number = 1; number <= points.Count; number++)
			{
				SizeF size = context.ᜀ(number.ToString(), frame.ᜁ().ᜅ());
				if (result.Width < size.Width)
				{
					result.Width = size.Width;
				}
				if (result.Height < size.Height)
				{
					result.Height = size.Height;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Works like MeasureLargestLabel, except that each category label is wrapped to the zpb width
	/// by MeasureWrappedText. The result's width is capped at that width. Example: a 180-wide label
	/// with zpb width 120 gives width 120, while the height grows by the number of wrapped lines.
	/// </summary>
	internal static SizeF MeasureWrappedLabel(RenderContext5 context, ITextFrame frame, sprể series)
	{
		IRunCollection points = series.TransformFormat();
		SizeF result = new SizeF(0f, 0f);
		CacheContext chart = frame.ᜁ().ᜆ();
		ArrayList categories;
		if (series.Visibility() != SeriesKind.ᜀ)
		{
			categories = chart.ᜨ().ᜊ();
		}
		else
		{
			categories = chart.ᜨ().ᜅ();
		}
		if (categories.Count > 0)
		{
			for (int index = 0; index < points.Count; index++)
			{
				SizeF size;
				if (categories.Count < points.Count)
				{
					size = context.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17), frame.ᜁ().ᜅ());
				}
				else
				{
					ObjectNode node = (ObjectNode)categories[index];
					string text = GetCategoryPath((IPropertyBag)node, chart.__ndd235c913ad50da834ff0bb6());
					Font font;
					if (frame.ᜂ() != null && frame.ᜂ().Count > 0 && frame.ᜂ().ᜀ(index) != null && frame.ᜂ().ᜀ(index).ᜄ() != null)
					{
						font = frame.ᜂ().ᜀ(index).ᜄ();
					}
					else
					{
						font = frame.ᜁ().ᜅ();
					}
					size = MeasureWrappedText(context, text, frame.ᜁ().zpb.Width, font);
				}
				if (result.Width < size.Width)
				{
					float width;
					// The cap is applied only when a label widens the result, so an earlier
					// narrower width is kept unchanged.
					if (frame.ᜁ().zpb.Width < size.Width)
					{
						width = frame.ᜁ().zpb.Width;
					}
					else
					{
						width = size.Width;
					}
					result.Width = width;
				}
				if (result.Height < size.Height)
				{
					result.Height = size.Height;
				}
			}
		}
		else
		{
			for (int number = 1; number <= points.Count; number++)
			{
				SizeF size = context.ᜀ(number.ToString(), frame.ᜁ().ᜅ());
				if (result.Width < size.Width)
				{
					result.Width = size.Width;
				}
				if (result.Height < size.Height)
				{
					result.Height = size.Height;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Estimates the wrapped size by adding space-separated words one by one, each followed by a
	/// separator from TextLineFormatCollection.b. Whenever the running line passes maxWidth, it
	/// restarts from the current word and the line count rises. Only the height is multiplied, so
	/// three lines triple it while the width stays the unwrapped width. A single word wider than
	/// maxWidth still counts as starting a new line.
	/// </summary>
	private static SizeF MeasureWrappedText(RenderContext5 context, string text, int maxWidth, Font font)
	{
		int lineCount = 1;
		SizeF size = context.ᜀ(text, font);
		if (size.Width > maxWidth)
		{
			string[] words = text.Split(new char[] { ' ' });
			string line = "";
			for (int index = 0; index < words.Length; index++)
			{
				line = line + words[index] + Spire.Presentation.Collections.TextLineFormatCollection.b("", 14);
				if (index == words.Length - 1)
				{
					// Removes the final character after the last word, so the trailing separator
					// is not measured.
					line = line.Substring(0, line.Length - 1);
				}
				SizeF lineSize = context.ᜀ(line, font);
				if (lineSize.Width > maxWidth)
				{
					line = words[index] + Spire.Presentation.Collections.TextLineFormatCollection.b("", 14);
					lineCount++;
				}
			}
			size.Height = size.Height * lineCount;
		}
		return size;
	}

	/// <summary>
	/// Builds the full category path by prefixing each ancestor's formatted text and a fixed
	/// separator, stopping when GetParent returns null. Example: "North" under "Europe" gives
	/// "Europe", then the separator, then "North".
	/// </summary>
	private static string GetCategoryPath(IPropertyBag node, bool dateSystem)
	{
		string text = FormatCategory(node, dateSystem);
		while (node.GetParent() != null)
		{
			node = node.GetParent();
			text = FormatCategory(node, dateSystem) + Spire.Presentation.Collections.TextLineFormatCollection.b("", 3) + text;
		}
		return text;
	}

	/// <summary>
	/// Uses the node's text as the format string. When GetEnabled is true, the node's object is
	/// converted to double (a null object converts to 0), turned into a DateTime by UnitConverter.ᜀ
	/// with the date-system flag, and formatted as a date. Otherwise the raw object is formatted.
	/// </summary>
	private static string FormatCategory(IPropertyBag node, bool dateSystem)
	{
		string format = node.GetText();
		if (node.GetEnabled())
		{
			double value = Convert.ToDouble(node.GetObject());
			DateTime date = UnitConverter.ᜀ(value, dateSystem);
			return NumberFormatter.ᜀ((object)date, format, false);
		}
		return NumberFormatter.ᜀ(node.GetObject(), format, false);
	}

	/// <summary>
	/// Total width of all labels laid out on one line, plus the tallest height. With categories the
	/// loop runs over categories rather than points. If there are fewer categories than points,
	/// each one is measured as the same fixed string. Without categories, each number is measured
	/// with its line font when available.
	/// </summary>
	internal static SizeF MeasureLabelRow(RenderContext5 context, ITextFrame frame, sprể series)
	{
		CacheContext chart = frame.ᜁ().ᜆ();
		IRunCollection points = series.TransformFormat();
		SizeF result = new SizeF(0f, 0f);
		ArrayList categories;
		if (series.Visibility() != SeriesKind.ᜀ)
		{
			categories = chart.ᜨ().ᜊ();
		}
		else
		{
			categories = chart.ᜨ().ᜅ();
		}
		if (categories.Count > 0)
		{
			for (int index = 0; index < categories.Count; index++)
			{
				SizeF size;
				if (categories.Count < points.Count)
				{
					size = context.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), frame.ᜁ().ᜅ());
				}
				else
				{
					ObjectNode node = (ObjectNode)categories[index];
					string text = GetCategoryPath((IPropertyBag)node, chart.__ndd235c913ad50da834ff0bb6());
					if (frame.ᜂ() != null && frame.ᜂ().Count > 0 && frame.ᜂ().ᜀ(index) != null && frame.ᜂ().ᜀ(index).ᜄ() != null)
					{
						size = context.ᜀ(text, frame.ᜂ().ᜀ(index).ᜄ());
					}
					else
					{
						size = context.ᜀ(text, frame.ᜁ().ᜅ());
					}
				}
				result.Width += size.Width;
				if (result.Height < size.Height)
				{
					result.Height = size.Height;
				}
			}
		}
		else
		{
			for (int number = 1; number <= points.Count; number++)
			{
				SizeF size;
				if (frame.ᜂ() != null && frame.ᜂ().Count > 0 && frame.ᜂ().ᜀ(number - 1) != null && frame.ᜂ().ᜀ(number - 1).ᜄ() != null)
				{
					size = context.ᜀ(number.ToString(), frame.ᜂ().ᜀ(number - 1).ᜄ());
				}
				else
				{
					size = context.ᜀ(number.ToString(), frame.ᜁ().ᜅ());
				}
				result.Width += size.Width;
				if (result.Height < size.Height)
				{
					result.Height = size.Height;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Key box sized from the largest label: the width is the label height times LineSpacingRatio.
	/// Example: a label height of 20 gives 8 x 20.
	/// </summary>
	internal static SizeF MeasureIndentedLine(RenderContext5 context, ITextFrame frame, sprể series)
	{
		SizeF labelSize = MeasureLargestLabel(context, frame, series);
		float width = labelSize.Height * LineSpacingRatio;
		float height = labelSize.Height;
		return new SizeF(width, height);
	}

	/// <summary>
	/// Size of the per-point legend. When the shape's __n956e6de7a9f35b6174829277 flag is false,
	/// its stored size is returned unchanged. Anchors other than ᜅ and 0 stack one point per row.
	/// Those two anchors use a single row when everything fits and a grid otherwise. The height is
	/// finally capped to the chart height minus both margins.
	/// </summary>
	internal static Size MeasureSeriesLegend(RenderContext5 context, ITextFrame frame, sprể series)
	{
		if (!frame.ᜁ().__n956e6de7a9f35b6174829277())
		{
			return frame.ᜁ().ᜈ();
		}
		IRunCollection points = series.TransformFormat();
		int width;
		int height;
		if (frame.ᜏ() != ShapeAnchor.ᜅ && frame.ᜏ() != 0)
		{
			SizeF keySize = MeasureTextBlock(context, frame);
			SizeF labelSize = MeasureLargestLabel(context, frame, series);
			width = (int)(TextPadding + keySize.Width + labelSize.Width) + 1;
			// Equals Count * labelHeight + 2 * padding. Example: 5 points of height 18 give 90 + 8
			// = 98. The width is capped at the chart's ᜟ() value.
			height = (int)(labelSize.Height + 2 * TextPadding + (points.Count - 1) * labelSize.Height);
			if (width > frame.ᜁ().ᜆ().ᜟ())
			{
				width = frame.ᜁ().ᜆ().ᜟ();
			}
		}
		else
		{
			SizeF keySize = MeasureTextBlock(context, frame);
			SizeF labelSize = MeasureLargestLabel(context, frame, series);
			int itemWidth = (int)(keySize.Width + labelSize.Width) + 1;
			// The usable width is the chart's ᜬ() width minus the margin on both sides and
			// TextPadding.
			int availableWidth = frame.ᜁ().ᜆ().ᜬ().__ne22aa5195d3e052c35b9387e() - 2 * hn.etj - TextPadding;
			int perRow = availableWidth / itemWidth;
			if (perRow == 0)
			{
				perRow = 1;
			}
			SizeF rowSize = MeasureLabelRow(context, frame, series);
			int rowWidth = (int)(keySize.Width * series.TransformFormat().Count + rowSize.Width) + 1;
			if (rowWidth > availableWidth)
			{
				// The column count is derived back from the row count rather than kept as perRow.
				int rows = UnitConverter.ᜄ((double)series.TransformFormat().Count / (double)perRow);
				int columns = UnitConverter.ᜄ((double)series.TransformFormat().Count / (double)rows);
				width = TextPadding + columns * itemWidth;
				height = rows * (int)rowSize.Height + 2 * TextPadding;
			}
			else
			{
				width = TextPadding + rowWidth;
				height = (int)rowSize.Height + 2 * TextPadding;
			}
		}
		if (height > frame.ᜁ().ᜆ().ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * hn.etj)
		{
			height = frame.ᜁ().ᜆ().ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * hn.etj;
		}
		return new Size(width, height);
	}

	/// <summary>
	/// Measures the per-point legend, stores its size in zpb, and positions it by anchor within the
	/// chart's ugl() rectangle. The plot rectangle is shrunk by size plus gap on the side taken;
	/// the caller sees this through ref. Every call subtracts again, so a second call on the same
	/// rectangle shrinks it twice.
	/// </summary>
	internal static Point PlaceSeriesLegend(RenderContext5 context, ITextFrame frame, sprể series, ref Rectangle plotArea)
	{
		CacheContext chart = frame.ᜁ().ᜆ();
		float x = 0f;
		float y = 0f;
		Size size = MeasureSeriesLegend(context, frame, series);
		int margin = hn.etj;
		int gap = hn.etk;
		frame.ᜁ().zpb.Size = size;
		switch (frame.ᜏ())
		{
			case ShapeAnchor.ᜀ:
				// Integer division happens before the result is stored as a float, so an odd
				// remainder is dropped.
				x = (chart.ᜟ() - size.Width) / 2;
				y = chart.ugl().Bottom - margin - size.Height;
				plotArea.Height -= size.Height + gap;
				break;
			case ShapeAnchor.ᜁ:
				x = chart.ugl().Right - margin - size.Width;
				if (frame.ᜁ().ᜆ().ugg().ᜃ())
				{
					y = chart.ugl().Y + margin + frame.ᜁ().ᜆ().ugg().ᜀ().zpb.Height + gap;
				}
				else
				{
					y = chart.ugl().Y + margin;
				}
				plotArea.Width -= size.Width + gap;
				break;
			case ShapeAnchor.ᜂ:
				x = chart.ugl().X + margin;
				y = (chart.__nf1d07b80994e46a0992108fb() - size.Height) / 2;
				plotArea.X += size.Width + gap;
				plotArea.Width -= size.Width + gap;
				break;
			case ShapeAnchor.ᜃ:
			{
				int offsetX = frame.ᜁ().__n844e20388dd97f9e974f1348();
				// A manual position is stored as a fraction of 4000 of the chart rectangle.
				// Example: offset 1000 with width 800 gives 1000 * 800 / 4000 = 200, in integer
				// arithmetic.
				x = offsetX * chart.ugl().Width / 4000;
				int offsetY = frame.ᜁ().__n31947bfb9e0da96472aaac41();
				y = offsetY * chart.ugl().Height / 4000;
				break;
			}
			case ShapeAnchor.ᜄ:
				x = chart.ugl().Right - margin - size.Width;
				y = (chart.__nf1d07b80994e46a0992108fb() - size.Height) / 2;
				plotArea.Width -= size.Width + gap;
				break;
			case ShapeAnchor.ᜅ:
				x = (chart.ᜟ() - size.Width) / 2;
				// Unlike anchor ᜁ, this branch reads the ugg().ᜀ() height without first testing
				// ugg().ᜃ().
				y = chart.ugl().Y + margin + frame.ᜁ().ᜆ().ugg().ᜀ().zpb.Height + gap;
				plotArea.Y += size.Height + gap;
				plotArea.Height -= size.Height + gap;
				break;
		}
		frame.ᜁ().zpb.X = (int)x;
		frame.ᜁ().zpb.Y = (int)y;
		frame.ᜁ().zpb.Size = size;
		return new Point(frame.ᜁ().zpb.X, frame.ᜁ().zpb.Y);
	}

	/// <summary>
	/// Same placement scheme as PlaceSeriesLegend, but sized by MeasureLegend and positioned
	/// against the chart's own width and height from origin 0,0. Anchor ᜃ copies zpo() and zpp()
	/// directly, and that case leaves the plot area unchanged.
	/// </summary>
	internal static Point PlaceLegend(RenderContext5 context, ITextFrame frame, ref Rectangle plotArea)
	{
		float x = 0f;
		float y = 0f;
		Size size = MeasureLegend(context, frame);
		int chartHeight = frame.ᜁ().ᜆ().__nf1d07b80994e46a0992108fb();
		int chartWidth = frame.ᜁ().ᜆ().ᜟ();
		int margin = hn.etj;
		int gap = hn.etk;
		switch (frame.ᜏ())
		{
			case ShapeAnchor.ᜀ:
				x = (chartWidth - size.Width) / 2;
				y = chartHeight - margin - size.Height;
				plotArea.Height -= size.Height + gap;
				break;
			case ShapeAnchor.ᜁ:
				x = chartWidth - margin - size.Width;
				if (frame.ᜁ().ᜆ().ugg().ᜃ())
				{
					y = margin + frame.ᜁ().ᜆ().ugg().ᜀ().zpb.Height + gap;
				}
				else
				{
					y = margin;
				}
				// For anchor ᜁ the plot area loses both the legend width on the right and a band
				// of legend height at the top.
				plotArea.Width -= size.Width + gap;
				plotArea.Y += size.Height + gap;
				plotArea.Height -= size.Height + gap;
				break;
			case ShapeAnchor.ᜂ:
				x = margin;
				y = (chartHeight - size.Height) / 2;
				plotArea.X += size.Width + gap;
				plotArea.Width -= size.Width + gap;
				break;
			case ShapeAnchor.ᜃ:
				x = frame.ᜁ().zpo();
				y = frame.ᜁ().zpp();
				break;
			case ShapeAnchor.ᜄ:
				x = chartWidth - margin - size.Width;
				y = (chartHeight - size.Height) / 2;
				plotArea.Width -= size.Width + gap;
				break;
			case ShapeAnchor.ᜅ:
				x = (chartWidth - size.Width) / 2;
				y = margin + frame.ᜁ().ᜆ().ugg().ᜀ().zpb.Height + gap;
				plotArea.Y += size.Height + gap;
				plotArea.Height -= size.Height + gap;
				break;
		}
		frame.ᜁ().zpb.X = (int)x;
		frame.ᜁ().zpb.Y = (int)y;
		frame.ᜁ().zpb.Size = size;
		return new Point(frame.ᜁ().zpb.X, frame.ᜁ().zpb.Y);
	}

	/// <summary>
	/// Size of the paragraph legend, and it also sets frame.ᜀ(bool) for the chosen layout. When the
	/// flag is false, the stored size is returned, with the setting chosen by anchor: false for ᜀ
	/// and ᜅ, true for ᜁ, ᜂ and ᜄ, and untouched for ᜃ. Otherwise a vertical list or a horizontal
	/// row/grid is measured. The height is capped to the chart height minus both margins.
	/// </summary>
	internal static Size MeasureLegend(RenderContext5 context, ITextFrame frame)
	{
		SizeF keySize = GetKeySize(context, frame);
		CacheContext chart = frame.ᜁ().ᜆ();
		ITextShape shape = frame.ᜁ();
		if (!shape.__n956e6de7a9f35b6174829277())
		{
			Size size = shape.ᜈ();
			SizeF textSize = MeasureAvailableSize(context, frame, new SizeF(chart.ᜟ(), chart.__nf1d07b80994e46a0992108fb()));
			UnitConverter.ᜄ(keySize.Width + textSize.Width);
			switch (frame.ᜏ())
			{
				case ShapeAnchor.ᜀ:
				case ShapeAnchor.ᜅ:
					frame.ᜀ(false);
					break;
				case ShapeAnchor.ᜁ:
				case ShapeAnchor.ᜂ:
				case ShapeAnchor.ᜄ:
					frame.ᜀ(true);
					break;
			}
			return size;
		}
		int padding = frame.ᜅ();
		int spacing = frame.ᜎ();
		frame.ᜁ().ᜆ().ᜨ();
		int lineCount = frame.ᜂ().ᜂ();
		int width;
		int height;
		// Vertical layout is used for any anchor except ᜅ and 0. Anchor ᜃ qualifies only when
		// frame.ᜉ() is true.
		bool vertical = frame.ᜏ() != ShapeAnchor.ᜅ && frame.ᜏ() != 0 && (frame.ᜏ() != ShapeAnchor.ᜃ || frame.ᜉ());
		if (vertical)
		{
			frame.ᜀ(true);
			int maxHeight = chart.ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * hn.etj;
			// A vertical legend may take at most a third of the chart width: 900 gives 300.
			int maxWidth = chart.ᜟ() / 3;
			SizeF available = new SizeF(maxWidth, maxHeight);
			SizeF textSize = MeasureAvailableSize(context, frame, available);
			width = UnitConverter.ᜄ(padding + keySize.Width + textSize.Width);
			height = UnitConverter.ᜄ(2 * padding + lineCount * (textSize.Height + spacing));
			if (width > maxWidth)
			{
				width = maxWidth;
			}
			if (height > maxHeight)
			{
				height = maxHeight;
			}
			return new Size(width, height);
		}
		// A horizontal legend is measured against the chart width minus both margins and half the
		// chart height minus one margin.
		SizeF rowArea = new SizeF(frame.ᜁ().ᜆ().ᜟ() - 2 * hn.etj, frame.ᜁ().ᜆ().ᜬ().__n9ba8e90e2376b82eff7294a5() / 2 - hn.etj);
		SizeF entrySize = MeasureAvailableSize(context, frame, rowArea);
		int itemWidth = UnitConverter.ᜄ(keySize.Width + entrySize.Width);
		int availableWidth = UnitConverter.ᜂ((double)rowArea.Width) - padding;
		int perRow = availableWidth / itemWidth;
		if (perRow == 0)
		{
			perRow = 1;
		}
		SizeF rowSize = MeasureEntriesRow(context, frame, rowArea);
		int rowWidth = UnitConverter.ᜄ(keySize.Width * lineCount + rowSize.Width);
		if (rowWidth > availableWidth)
		{
			frame.ᜀ(false);
			width = padding + perRow * itemWidth + spacing;
			height = UnitConverter.ᜄ((float)lineCount / (float)perRow) * (UnitConverter.ᜄ(entrySize.Height) + spacing) + 2 * padding;
			int halfHeight = chart.ᜬ().__n9ba8e90e2376b82eff7294a5() / 2 - hn.etj;
			// If the grid is taller than half the chart, rows are counted perRow items at a time
			// until the height would pass that limit or all lines are counted. When it overshoots,
			// one row (entry height plus spacing) is removed, so the legend keeps only whole rows.
			if (height > halfHeight)
			{
				int usedHeight = 0;
				int counted = 0;
				while (usedHeight <= halfHeight && counted <= lineCount)
				{
					usedHeight = UnitConverter.ᜄ((float)counted / (float)perRow) * (UnitConverter.ᜄ(entrySize.Height) + spacing) + 2 * padding;
					counted += perRow;
				}
				if (counted >= lineCount || usedHeight == halfHeight)
				{
					height = usedHeight;
				}
				else if (usedHeight > halfHeight)
				{
					height = usedHeight - (UnitConverter.ᜄ(entrySize.Height) + spacing);
				}
			}
		}
		else
		{
			frame.ᜀ(false);
			width = padding + rowWidth + spacing;
			height = UnitConverter.ᜄ(rowSize.Height + 2 * padding);
		}
		if (height > chart.ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * hn.etj)
		{
			height = chart.ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * hn.etj;
		}
		return new Size(width, height);
	}

	/// <summary>
	/// Sums the widths of the lines whose ᜃ() is false, each widened by twice the frame's ᜎ()
	/// spacing, and keeps the tallest height. Example: texts 40 and 60 with spacing 3 give 46 + 66
	/// = 112.
	/// </summary>
	internal static SizeF MeasureEntriesRow(RenderContext5 context, ITextFrame frame, SizeF available)
	{
		frame.ᜁ().ᜆ();
		ILineCollection lines = frame.ᜂ();
		SizeF result = new SizeF(0f, 0f);
		int margin = frame.ᜎ();
		for (int index = 0; index < lines.Count; index++)
		{
			string text = lines.ᜀ(index).ᜁ();
			if (lines.ᜀ(index).ᜃ())
			{
				continue;
			}
			SizeF size = arc.ᜀ(context, text, frame.ᜁ().ᜅ(), available);
			size.Width += 2 * margin;
			result.Width += size.Width;
			if (result.Height < size.Height)
			{
				result.Height = size.Height;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the frame's ᜋ() size when the line collection's ᜀ() is true. Otherwise the width comes
	/// from frame.ᜍ() and the height from the shape's ᜊ().
	/// </summary>
	internal static SizeF GetKeySize(RenderContext5 context, ITextFrame frame)
	{
		if (frame.ᜂ().ᜀ())
		{
			return frame.ᜋ();
		}
		return new SizeF(frame.ᜍ(), frame.ᜁ().ᜊ());
	}

	/// <summary>
	/// Takes the same lines, skip rule and 2 * spacing widening as MeasureEntriesRow, but keeps the
	/// largest width instead of the sum.
	/// </summary>
	internal static SizeF MeasureAvailableSize(RenderContext5 context, ITextFrame frame, SizeF available)
	{
		ILineCollection lines = frame.ᜂ();
		SizeF result = new SizeF(0f, 0f);
		int margin = frame.ᜎ();
		for (int index = 0; index < lines.Count; index++)
		{
			IParagraphFormat line = lines.ᜀ(index);
			if (line.ᜃ())
			{
				continue;
			}
			SizeF size = arc.ᜀ(context, line.ᜁ(), frame.ᜁ().ᜅ(), available);
			size.Width += 2 * margin;
			if (result.Width < size.Width)
			{
				result.Width = size.Width;
			}
			if (result.Height < size.Height)
			{
				result.Height = size.Height;
			}
		}
		return result;
	}

	/// <summary>
	/// Draws the paragraph legend inside zpa. It gets the paragraphs from the lines via frame.ᜇ()
	/// and option, then uses one row if all keys and text fit and a grid otherwise. Drawing is
	/// clipped to zpa. The GraphicsState taken first is handed back to context.ᜀ at the end; the
	/// loop leaves by break rather than return, so that call always runs.
	/// </summary>
	internal static void DrawParagraph(RenderContext5 context, ITextFrame frame, bool option, sprể series)
	{
		frame.ᜁ().zpq();
		ArrayList paragraphs = frame.ᜂ().ᜀ(frame.ᜇ(), option);
		int count = paragraphs.Count;
		CacheContext chart = frame.ᜁ().ᜆ();
		frame.ᜁ().ᜏ();
		// Each grid cell's text area may be at most a third of the chart height tall.
		float maxTextHeight = chart.__nf1d07b80994e46a0992108fb() / 3f;
		SizeF keySize = GetKeySize(context, frame);
		int padding = frame.ᜅ();
		int spacing = frame.ᜎ();
		float lineGap = frame.ᜈ();
		float minGap = frame.ᜄ();
		int textRows = 1;
		int areaWidth = frame.ᜁ().zpa.Width;
		int areaHeight = frame.ᜁ().zpa.Height;
		float columnGap = 0f;
		float rowGap = 0f;
		SizeF cellSize = SizeF.Empty;
		int cellWidth = 0;
		SizeF textArea = SizeF.Empty;
		SizeF rowSize = MeasureEntriesRow(context, frame, new SizeF(chart.ᜟ(), chart.__nf1d07b80994e46a0992108fb()));
		// The single-row test counts one key per paragraph plus the summed widths of all visible
		// lines.
		int rowWidth = (int)(keySize.Width * count + rowSize.Width);
		bool singleRow = false;
		int columns;
		if (rowWidth > areaWidth - padding)
		{
			int usableWidth = frame.ᜁ().zpa.Width - padding;
			int textWidth = usableWidth - (int)keySize.Width;
			textArea = new SizeF(textWidth, maxTextHeight);
			cellSize = MeasureAvailableSize(context, frame, textArea);
			cellWidth = (int)(keySize.Width + cellSize.Width);
			columns = UnitConverter.ᜃ((float)usableWidth / (float)cellWidth);
			if (columns < 1)
			{
				columns = 1;
			}
			int rows = UnitConverter.ᜄ((float)count / (float)columns);
			columnGap = (float)(usableWidth - cellWidth * columns) / (float)columns;
			rowGap = (areaHeight - cellSize.Height * rows) / rows;
			// The number of frame line heights the cell text spans chooses the minimum row gap:
			// ᜈ() for one line, ᜄ() for more.
			textRows = UnitConverter.ᜄ(cellSize.Height / frame.ᜁ().ᜊ());
		}
		else
		{
			columns = count;
			int rows = 1;
			// Spare width is shared by columns + 1 gaps, one before each entry and one at the end.
			// Example: area 300, padding 4, row 236 and 3 entries give 60 / 4 = 15.
			columnGap = (float)(areaWidth - padding - rowWidth) / (float)(columns + 1);
			rowGap = (float)(areaHeight - frame.ᜐ() * rows) / (float)rows;
			singleRow = true;
		}
		if (columnGap < 0f)
		{
			columnGap = 0f;
		}
		if (textRows <= 1)
		{
			if (rowGap < lineGap)
			{
				rowGap = lineGap;
			}
		}
		else if (rowGap < minGap)
		{
			rowGap = minGap;
		}
		float left = frame.ᜁ().zpa.X;
		float top = frame.ᜁ().zpa.Y;
		left += padding;
		// Starts after one full column gap, unlike DrawTextBlock, which starts after half a gap.
		left += columnGap;
		top += rowGap / 2f;
		GraphicsState state = context.ᜄ();
		context.ᜆ();
		context.ᜃ(frame.ᜁ().zpa);
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		for (int index = 0; index < paragraphs.Count; index++)
		{
			IParagraphFormat paragraph = (IParagraphFormat)paragraphs[index];
			// Only rows starting below the bottom are skipped, so a partly visible row is still
			// drawn and then cut by the clip.
			if (top > frame.ᜁ().zpa.Bottom)
			{
				break;
			}
			RectangleF keyBounds = new RectangleF(left, top, keySize.Width, keySize.Height);
			DrawEntryKey(context, frame, keyBounds, paragraph);
			string text = paragraph.ᜁ();
			PointF origin = new PointF(left + keySize.Width + spacing, top);
			if (singleRow)
			{
				context.ᜀ(text, frame.ᜁ().ᜅ(), new SolidBrush(frame.ᜁ().ᜇ()), origin.X, origin.Y, format);
				Size area = frame.ᜁ().zpa.Size;
				// Makes sure the height passed to arc.ᜀ is at least one frame line height plus
				// one.
				if (area.Height < frame.ᜁ().ᜊ())
				{
					area.Height = UnitConverter.ᜂ((double)(frame.ᜁ().ᜊ() + 1f));
				}
				SizeF textSize = arc.ᜀ(context, text, frame.ᜁ().ᜅ(), area);
				// The advance of key, measured text, 2 * spacing and gap mirrors the widening used
				// by MeasureEntriesRow, so the drawn row matches the measured one.
				left += keySize.Width + textSize.Width + 2 * spacing;
				left += columnGap;
			}
			else
			{
				float boundsWidth = UnitConverter.ᜄ(textArea.Width);
				float boundsHeight = UnitConverter.ᜄ(textArea.Height);
				RectangleF textBounds = new RectangleF(origin.X, origin.Y, boundsWidth, boundsHeight);
				context.ᜀ(text, frame.ᜁ().ᜅ(), new SolidBrush(frame.ᜁ().ᜇ()), textBounds, format);
				left += cellWidth;
				left += columnGap;
				// Wraps after every `columns` entries. With 3 columns that happens after indices
				// 2, 5, 8 and so on, returning to the left edge plus padding and gap.
				if ((index + 1) % columns == 0)
				{
					left = frame.ᜁ().zpa.X + padding + columnGap;
					top += cellSize.Height;
					top += rowGap;
				}
			}
		}
		context.ᜀ(state);
	}

	/// <summary>
	/// Draws one paragraph's key. BulletShape.ᜁ gives a mid-height line across bounds using a clone
	/// of the paragraph's line style. BulletShape.ᜀ gives a circle, bar or line-plus-marker from
	/// the paragraph's entry, like DrawBullet, with the width limit taken from GetKeyLineWidth. Any
	/// other shape draws nothing.
	/// </summary>
	internal static void DrawEntryKey(RenderContext5 context, ITextFrame frame, RectangleF bounds, IParagraphFormat paragraph)
	{
		int lineWidth = GetKeyLineWidth(frame);
		if (paragraph.ᜅ() == BulletShape.ᜁ)
		{
			PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
			PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
			spr᫁ line = (spr᫁)paragraph.ᜂ().ᜆ().Clone();
			if (line.ᜁ() > lineWidth)
			{
				line.ᜊ().ᜀ((double)lineWidth);
			}
			line.ᜀ(start, end);
			return;
		}
		if (paragraph.ᜅ() != BulletShape.ᜀ)
		{
			return;
		}
		sprể entry = paragraph.ᜀ();
		spr᫁ outline = (spr᫁)entry.OutlineFormat().Clone();
		if (outline.ᜁ() > lineWidth)
		{
			outline.ᜊ().ᜀ((double)lineWidth);
		}
		if (entry.IsParenToken())
		{
			// Here the circle's diameter is frame.ᜍ(), the same value GetKeySize uses as the key
			// width, rather than the bounds width.
			float diameter = frame.ᜍ();
			RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(circle);
			entry.ShadowFormat().ᜀ(path);
			outline.ᜀ(path);
			return;
		}
		if (!entry.IsSymbolStart())
		{
			float width = bounds.Width;
			float height = frame.ᜍ();
			RectangleF bar = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
			entry.ShadowFormat().ᜀ(bar);
			outline.ᜀ(bar);
			return;
		}
		if (outline.ᜂ())
		{
			outline.ᜀ(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		}
		// No marker is drawn when the entry's geometry type is BulletType.ᜅ; only the line, if
		// any, remains.
		if (entry.GeometryFormat().ᜁ() == BulletType.ᜅ)
		{
			return;
		}
		float centerX = bounds.X + bounds.Width / 2f;
		float centerY = bounds.Y + bounds.Height / 2f;
		float markerSize;
		// A size of 0 and a size above the limit both become bounds.Height * awp.ᜁ. Only sizes
		// within the limit are kept.
		if (entry.GeometryFormat().ᜄ() == 0)
		{
			markerSize = bounds.Height * awp.ᜁ;
		}
		else if (entry.GeometryFormat().ᜄ() <= bounds.Height * awp.ᜁ)
		{
			markerSize = entry.GeometryFormat().ᜄ();
		}
		else
		{
			markerSize = bounds.Height * awp.ᜁ;
		}
		entry.GeometryFormat().ᜀ(centerX, centerY, markerSize);
	}

	/// <summary>
	/// Returns 1 when the frame's ᜊ() is at most 8. Otherwise it derives a width from the default
	/// font size minus 8. When that excess leaves a remainder of 1 or 2 modulo 5, the doubled base
	/// is returned as it is; any other remainder, including 0, 3, 4 or a negative one, adds 1.
	/// </summary>
	private static int GetKeyLineWidth(ITextFrame frame)
	{
		if (frame.ᜁ().ᜊ() <= 8f)
		{
			return 1;
		}
		int extra = UnitConverter.ᜂ((double)frame.ᜁ().ᜅ().Size) - 8;
		int width = UnitConverter.ᜄ(extra / 5d) * 2;
		int remainder = extra % 5;
		switch (remainder)
		{
			case 1:
			case 2:
				return width;
		}
		return width + 1;
	}

	/// <summary>
	/// Sets the defaults for the two mutable static fields. Any later change to them applies to
	/// every legend drawn in the process.
	/// </summary>
	static ChartLegendRenderer()
	{
		TextPadding = 4;
		LineSpacingRatio = 0.4f;
	}
}
