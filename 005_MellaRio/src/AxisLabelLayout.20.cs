/*
 * Measures, places and draws chart legends in two ways. One path works from a series group and
 * lists its categories: ComputeLegendSize and PositionLegend size and place the legend, DrawLegend
 * or DrawSeriesLabels draw it, and DrawCategoryLabel draws each symbol. The other path works from
 * the legend's own entry collection: ComputeChartSize, PositionLegendCompact, DrawSeriesData and
 * DrawDataPoint. The positioning methods store the legend's size and location in the legend area's
 * Bounds and shrink the plot rectangle passed by reference; the drawing methods then lay entries
 * out inside the legend area's ClientBounds. The static Padding and ScaleFactor fields are shared
 * by every caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Measures, places and draws chart legends.
/// </summary>
internal partial struct AxisLabelLayout
{
	/// <summary>
	/// Pixel margin for the category-legend path: it offsets the first entry, is taken off the
	/// usable width, and is doubled for top and bottom in heights.
	/// </summary>
	internal static int Padding = 4;
	/// <summary>
	/// Ratio of symbol width to text height, and the share of the row height a marker takes by
	/// default. For a 15-pixel text height this gives a 6-pixel symbol and a 6-pixel marker.
	/// </summary>
	internal static float ScaleFactor = 0.4f;
	internal static float DefaultGap = 5f;

	/// <summary>
	/// Gets the largest size of the series group names.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <returns></returns>
	private static SizeF MeasureLongestGroupName(RenderContext2 g, ChartElement doc)
	{
		// Reads the groups of the chart that owns the legend, so every group counts, not only the
		// one being drawn.
		SeriesGroupCollection series = doc.LegendArea().Chart().Groups();
		// Starts at zero, so an empty collection returns (0, 0), which MeasureRowSize reads as "no
		// names to measure".
		SizeF value = new SizeF(0f, 0f);
		for (int i = 0; i < series.Count; i++)
		{
			SeriesGroup serie = series.GetAt(i);
			SizeF tmpsize = g.MeasureString(serie.Name(), doc.LegendArea().Font());
			// Width and height are maximised separately, so the result may pair the width of one
			// name with the height of another.
			if (value.Width < tmpsize.Width)
			{
				value.Width = tmpsize.Width;
			}
			if (value.Height < tmpsize.Height)
			{
				value.Height = tmpsize.Height;
			}
		}
		return value;
	}

	/// <summary>
	/// Gets whether any series group is shown with a line symbol in the legend.
	/// </summary>
	/// <param name="series"></param>
	/// <returns></returns>
	private static bool HasLineSymbol(SeriesGroupCollection series)
	{
		// A grouped collection counts as having a line symbol without looking at its members.
		if (series.IsGrouped())
		{
			return true;
		}
		for (int i = 0; i < series.Count; i++)
		{
			SeriesGroup ie = series.GetAt(i);
			// A group gives a line symbol only if its line is visible, its chart type is not drawn
			// as a box, and it is not filled.
			if (!ie.Line().IsVisible() || UsesBoxSymbol(ie.ChartType()) || ie.IsFilled())
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets size of the symbol part of a legend row.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <returns></returns>
	internal static SizeF MeasureRowSize(RenderContext2 g, ChartElement doc)
	{
		SizeF sz = MeasureLongestGroupName(g, doc);
		bool hasLine = HasLineSymbol(doc.LegendArea().Chart().Groups());
		// Zero width means no name was measured (no groups, or only empty names), so fixed sizes
		// are used in place of text-based ones.
		if (sz.Width == 0f)
		{
			if (hasLine)
			{
				// Line symbols need room for a short line segment, so they get a fixed width of
				// 28.
				return new SizeF(28f, (float)doc.EntryHeight());
			}
			return new SizeF((float)doc.SymbolWidth(), (float)doc.EntryHeight());
		}
		// Symbol width follows the text height. A 15-pixel name gives a width of 6, or 22.5 when a
		// line symbol is needed (three halves of the height).
		float w = sz.Height * ScaleFactor;
		float h = sz.Height;
		if (hasLine)
		{
			w = 3f * h / 2f;
		}
		return new SizeF(w, h);
	}

	/// <summary>
	/// Centers the legend inside the given area along its docking side.
	/// </summary>
	/// <param name="doc">Legend.</param>
	/// <param name="area">Area to center in.</param>
	internal static void CenterInBounds(ChartElement doc, Rectangle area)
	{
		// Uses the size already stored in Bounds, so the legend must be sized, for example by
		// PositionLegend, before it is centred.
		Size sz = doc.LegendArea().Bounds.Size;
		int h = area.Height;
		int w = area.Width;
		switch (doc.Position())
		{
		case LegendPosition.Bottom:
		case LegendPosition.Top:
			// The legend moves only when the area is wider than it; otherwise X stays as it is.
			// Example: area X 10, width 300, legend width 101 gives X = 10 + 199 / 2 = 109 with
			// integer division. Corner and Custom positions are never moved.
			if (w > sz.Width)
			{
				doc.LegendArea().Bounds.X = area.X + (w - sz.Width) / 2;
			}
			break;
		case LegendPosition.Left:
		case LegendPosition.Right:
			if (h > sz.Height)
			{
				doc.LegendArea().Bounds.Y = area.Y + (h - sz.Height) / 2;
			}
			break;
		}
	}

	/// <summary>
	/// Gets whether the chart type is shown with a box symbol in the legend.
	/// </summary>
	/// <param name="pos">Chart type.</param>
	/// <returns>True: box symbol, false; otherwise.</returns>
	private static bool UsesBoxSymbol(TokenKind pos)
	{
		// The listed kinds are drawn as lines or markers; every other kind, including any not
		// listed, gets a box symbol.
		switch (pos)
		{
		case TokenKind.KindN:
		case TokenKind.KindQ:
		case TokenKind.KindR:
		case TokenKind.KindS:
		case TokenKind.KindO:
		case TokenKind.KindP:
		case TokenKind.Kind60:
		case TokenKind.Kind63:
		case TokenKind.KindU:
		case TokenKind.Kind61:
		case TokenKind.Kind62:
		case TokenKind.Kind57:
		case TokenKind.Text2:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Gets whether need to draw marker or not.
	/// </summary>
	/// <param name="seriesFormat"></param>
	/// <returns>True to draw marker; false, otherwise.</returns>
	internal static bool IsTokenDelimiter(TokenKind seriesFormat)
	{
		// Returns true only for the listed kinds. Kind58 is in this list but not in
		// UsesBoxSymbol's list, so DrawDataMarker and DrawCategoryLabel draw a box for it and
		// return before this check.
		switch (seriesFormat)
		{
		case TokenKind.KindQ:
		case TokenKind.KindR:
		case TokenKind.KindS:
		case TokenKind.Kind60:
		case TokenKind.Kind63:
		case TokenKind.Kind61:
		case TokenKind.Kind58:
		case TokenKind.Text2:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Draws the legend symbol of a series group.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="rect">Symbol rectangle.</param>
	/// <param name="group">Series group.</param>
	internal static void DrawDataMarker(RenderContext2 g, RectangleF rect, SeriesGroup group)
	{
		TokenKind kind = group.ChartType();
		// Box kinds get a filled, outlined square whose side is the rectangle width, centred
		// vertically in the rectangle.
		if (UsesBoxSymbol(kind))
		{
			float size = rect.Width;
			RectangleF box = new RectangleF(rect.X, rect.Y + rect.Height / 2f - size / 2f, size, size);
			BrushFactory.Fill(g, box, group.Fill());
			LineDrawer.DrawOutline(g, box, group.Line());
			return;
		}
		// The line runs across the full symbol width through its vertical middle.
		if (group.Line().IsVisible())
		{
			LineDrawer.DrawLine(g, rect.X, rect.Y + rect.Height / 2f, rect.X + rect.Width, rect.Y + rect.Height / 2f, group.Line());
		}
		// Kinds without a marker stop after the line.
		if (!IsTokenDelimiter(kind))
		{
			return;
		}
		float x = rect.X + rect.Width / 2f;
		float y = rect.Y + rect.Height / 2f;
		float markSize;
		// A zero BorderWidth means no size has been set yet, so the marker takes 40% of the row
		// height. Otherwise the size is worked out from the marker font.
		if (group.Marker().BorderWidth() != 0)
		{
			// Converts the marker font's pixel size to points. At 96 dpi, 16 pixels becomes 12.
			int pixelSize = (int)(group.MarkerFont().PixelSize() * 72 / g.DpiX());
			// If the font-based size fits within 40% of the row height, the stored marker size is
			// kept.
			if (pixelSize <= rect.Height * ScaleFactor)
			{
				markSize = group.Marker().BorderWidth();
			}
			else
			{
				// The ratio is capped at 1, so before DPI conversion the marker is at most 80% of
				// the row height.
				float ratio = pixelSize / group.Parent().Settings().DefaultMarkerSize();
				if (ratio > 1f)
				{
					ratio = 1f;
				}
				markSize = rect.Height * ScaleFactor * (1f + ratio);
				// Converts back to pixels and rounds half up. Row height 15 with ratio 1 gives 12
				// points, then 16.5 at 96 dpi, stored as 16.
				markSize = (int)(markSize * g.DpiX() / 72f + 0.5);
			}
		}
		else
		{
			markSize = rect.Height * ScaleFactor;
		}
		// Stores the size in the group's marker, so later calls see a non-zero BorderWidth and
		// take the font-based branch.
		group.Marker().BorderWidth((int)markSize);
		DrawMarker(g, x, y, group.Marker(), (float)group.Marker().BorderWidth(), isPen: true);
	}

	/// <summary>
	/// Gets the marker symbol used for the series at the given index.
	/// </summary>
	/// <param name="group">Series group.</param>
	/// <param name="index">Index of series.</param>
	/// <returns></returns>
	internal static Alignment5 GetLabelPosition(SeriesGroup group, int index)
	{
		// Index -1 always maps to a square, and Text2 groups always use a circle, whatever the
		// index.
		if (index == -1)
		{
			return Alignment5.Square;
		}
		if (group.ChartType() == TokenKind.Text2)
		{
			return Alignment5.Circle;
		}
		// The nine shapes repeat every nine series: index 0 gives Diamond and index 10 gives 1 + 2
		// = 3, which is Square. Negative indexes other than -1 keep their sign under %, so -3
		// gives -1 and falls to None.
		index %= 9;
		index += 2;
		switch (index)
		{
		case 2:
			return Alignment5.Diamond;
		case 3:
			return Alignment5.Square;
		case 4:
			return Alignment5.Triangle;
		case 5:
			return Alignment5.Cross;
		case 6:
			return Alignment5.Star;
		case 7:
			return Alignment5.Circle;
		case 8:
			return Alignment5.Plus;
		case 9:
			return Alignment5.Dot;
		case 10:
			return Alignment5.Dash;
		default:
			return Alignment5.None;
		}
	}

	/// <summary>
	/// Draws marker on coordinate.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="x">Horizontal position.</param>
	/// <param name="y">Vertical position.</param>
	/// <param name="spPr">Shape properties of marker.</param>
	/// <param name="markSize">Marker size.</param>
	/// <param name="isPen">Whether uses pen.</param>
	internal static void DrawMarker(RenderContext2 g, float x, float y, StyledElement spPr, float markSize, bool isPen)
	{
		// None means no marker, so no GDI objects are created.
		if (spPr.Visibility() == Alignment5.None)
		{
			return;
		}
		// The shapes are filled with the Box back colour and outlined with the Measurer fore
		// colour; Dot and Dash are filled solid with the fore colour. All three objects are
		// disposed when drawing ends.
		using (Brush brush2 = new SolidBrush(spPr.Box().BackColor()))
		using (Pen objPen = new Pen(spPr.Measurer().ForeColor()))
		using (Brush brush = new SolidBrush(spPr.Measurer().ForeColor()))
		{
			float width;
			float height;
			switch (spPr.Visibility())
			{
			case Alignment5.Diamond:
			{
				// The diamond is shrunk by one pixel, then its four points are placed half the
				// size left, above, right and below the centre.
				markSize--;
				PointF[] points = new PointF[4];
				points[0].X = x - markSize / 2f;
				points[0].Y = y;
				points[1].X = x;
				points[1].Y = y - markSize / 2f;
				points[2].X = x + markSize / 2f;
				points[2].Y = y;
				points[3].X = x;
				points[3].Y = y + markSize / 2f;
				g.FillPolygon(brush2, points);
				g.DrawPolygon(objPen, points);
				break;
			}
			case Alignment5.Square:
				// Squares are shrunk by two pixels, and x, y are moved from the centre to the
				// top-left corner.
				markSize -= 2f;
				width = markSize;
				height = markSize;
				x -= width / 2f;
				y -= height / 2f;
				g.FillRectangle(brush2, x, y, width, height);
				g.DrawRectangle(objPen, x, y, width, height);
				break;
			case Alignment5.Triangle:
			{
				// The triangle points upward: its apex is half the size above the centre and its
				// base half the size below.
				markSize--;
				PointF[] points = new PointF[3];
				points[0].X = x - markSize / 2f;
				points[0].Y = y + markSize / 2f;
				points[1].X = x;
				points[1].Y = y - markSize / 2f;
				points[2].X = x + markSize / 2f;
				points[2].Y = y + markSize / 2f;
				g.FillPolygon(brush2, points);
				g.DrawPolygon(objPen, points);
				break;
			}
			case Alignment5.Cross:
				// The cross keeps the full size, and its two diagonals are inset 2 pixels from
				// each corner of the filled box.
				width = markSize;
				height = markSize;
				x -= width / 2f;
				y -= height / 2f;
				g.FillRectangle(brush2, x, y, width, height);
				g.DrawLine(objPen, x + 2f, y + 2f, x + markSize - 2f, y + markSize - 2f);
				g.DrawLine(objPen, x + 2f, y + markSize - 2f, x + markSize - 2f, y + 2f);
				break;
			case Alignment5.Star:
				// The star is a shrunken filled box crossed by both diagonals and a vertical
				// centre line.
				markSize -= 2f;
				width = markSize;
				height = markSize;
				x -= width / 2f;
				y -= height / 2f;
				g.FillRectangle(brush2, x, y, width, height);
				g.DrawLine(objPen, x, y, x + width, y + height);
				g.DrawLine(objPen, x, y + height, x + width, y);
				g.DrawLine(objPen, x + width / 2f, y, x + width / 2f, y + height);
				break;
			case Alignment5.Circle:
				// With a pen, small circles (size 4 or less) lose one pixel and larger ones lose
				// two. Every call in this code passes isPen true.
				if (isPen)
				{
					if (markSize <= 4f)
					{
						markSize--;
					}
					else
					{
						markSize -= 2f;
					}
				}
				else
				{
					markSize--;
				}
				width = markSize;
				height = markSize;
				x -= width / 2f;
				y -= height / 2f;
				g.FillEllipse(brush2, x, y, width, height);
				g.DrawEllipse(objPen, x, y, width, height);
				break;
			case Alignment5.Plus:
				markSize -= 2f;
				width = markSize;
				height = markSize;
				x -= width / 2f;
				y -= height / 2f;
				g.FillRectangle(brush2, x, y, width, height);
				g.DrawLine(objPen, x, y + height / 2f, x + width, y + height / 2f);
				g.DrawLine(objPen, x + width / 2f, y, x + width / 2f, y + height);
				break;
			case Alignment5.Dot:
				// Dot width is half the rounded-up size plus one, cut to an integer. Height is a
				// fifth of the size, rounded down to an even number, with a minimum of 2. A size
				// of 10 gives a 6 by 2 dot.
				width = (int)(Math.Ceiling((double)markSize) / 2.0 + 1.0);
				height = (int)(markSize / 5f) / 2 * 2;
				if (height < 2f)
				{
					height = 2f;
				}
				x -= width / 2f;
				y -= height / 2f;
				g.FillRectangle(brush, x, y, width, height);
				break;
			case Alignment5.Dash:
				width = (int)(Math.Ceiling((double)markSize) / 2.0 + 1.0);
				// A dash is a dot of double width: a size of 10 gives a 12 by 2 bar.
				width *= 2f;
				height = (int)(markSize / 5f) / 2 * 2;
				if (height < 2f)
				{
					height = 2f;
				}
				x -= width / 2f;
				y -= height / 2f;
				g.FillRectangle(brush, x, y, width, height);
				break;
			}
		}
	}

	/// <summary>
	/// Gets whether the legend lists the points of a single series group.
	/// </summary>
	/// <param name="model">Chart model.</param>
	/// <returns></returns>
	internal static bool IsPlainFormula(SeriesSource model)
	{
		// Only a chart with exactly one series group can list its points in the legend.
		if (model.Groups().Count != 1)
		{
			return false;
		}
		SeriesGroup serie = model.Groups().GetAt(0);
		// The chart types whose single group may list its points.
		TokenKind[] markerItemCount2 = new TokenKind[50]
		{
			TokenKind.Unspecified,
			TokenKind.KindH,
			TokenKind.KindI,
			TokenKind.Kind20,
			TokenKind.Kind18,
			TokenKind.Kind19,
			TokenKind.KindG,
			TokenKind.KindA,
			TokenKind.KindC,
			TokenKind.KindE,
			TokenKind.KindD,
			TokenKind.KindB,
			TokenKind.KindN,
			TokenKind.KindP,
			TokenKind.KindS,
			TokenKind.KindT,
			TokenKind.KindO,
			TokenKind.KindR,
			TokenKind.KindQ,
			TokenKind.Kind60,
			TokenKind.Kind61,
			TokenKind.Kind62,
			TokenKind.Kind63,
			TokenKind.KindU,
			TokenKind.Kind57,
			TokenKind.Kind59,
			TokenKind.Kind58,
			TokenKind.Text2,
			TokenKind.KindF,
			TokenKind.Kind28,
			TokenKind.Kind30,
			TokenKind.KindJ,
			TokenKind.KindL,
			TokenKind.KindK,
			TokenKind.KindM,
			TokenKind.Kind29,
			TokenKind.Kind21,
			TokenKind.Kind23,
			TokenKind.Kind22,
			TokenKind.Kind24,
			TokenKind.Kind26,
			TokenKind.Kind25,
			TokenKind.Kind27,
			TokenKind.Kind50,
			TokenKind.Kind52,
			TokenKind.Kind53,
			TokenKind.Kind55,
			TokenKind.Kind54,
			TokenKind.Kind56,
			TokenKind.Kind51
		};
		// Linear search: when the type is not in the table, j ends equal to the table length.
		int j = 0;
		for (; j < markerItemCount2.Length; j++)
		{
			if (serie.ChartType() == markerItemCount2[j])
			{
				break;
			}
		}
		if (j == markerItemCount2.Length)
		{
			return false;
		}
		SeriesCollection sOptions = serie.Series();
		// Groups with varied colours always list their points, whether or not they have any
		// series.
		if (serie.IsVaryColors())
		{
			return true;
		}
		if (sOptions.Count <= 0)
		{
			return false;
		}
		// With no varied colours, the points are listed only when the series differ in formatting.
		return !AllSeriesAlike(sOptions);
	}

	/// <summary>
	/// Gets whether all series share the same formatting.
	/// </summary>
	/// <param name="sOptions">Series.</param>
	/// <returns>True: if all series look alike; false, otherwise.</returns>
	private static bool AllSeriesAlike(SeriesCollection sOptions)
	{
		// Compares every series with the first on the same three properties DrawCategoryLabel uses
		// for fill, outline and marker. A collection of zero or one series counts as alike.
		for (int i = 1; i < sOptions.Count; i++)
		{
			if (!sOptions.GetAt(0).GetLayout().SameAs(sOptions.GetAt(i).GetLayout()))
			{
				return false;
			}
			if (!sOptions.GetAt(0).GetAxis().SameAs(sOptions.GetAt(i).GetAxis()))
			{
				return false;
			}
			if (!sOptions.GetAt(0).GetExpandedExplicit().SameAs(sOptions.GetAt(i).GetExpandedExplicit()))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Draws legend.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="chart">Series group.</param>
	internal static void DrawLegend(RenderContext2 g, ChartElement doc, SeriesGroup chart)
	{
		int gap = 18;
		// When the legend area is not visible, the series-label path draws the entries instead.
		if (!doc.LegendArea().IsVisible())
		{
			DrawSeriesLabels(g, doc, chart);
			return;
		}
		// The legend is prepared, and the model and plot area updated, before anything is
		// measured, so the measurements use current data.
		doc.LegendArea().Prepare();
		int entryCount = doc.EntryCount(chart);
		SeriesSource model = doc.LegendArea().Chart();
		model.Refresh();
		SeriesCollection sops = chart.Series();
		model.PlotArea().Update();
		ChartBackground.Draw(g, doc.LegendArea());
		Rectangle bounds = doc.LegendArea().ClientBounds;
		Font font = doc.LegendArea().Font();
		// Wrapped entry text may take at most a third of the chart height.
		float maxTextHeight = model.GetHeight() / 3f;
		SizeF szAllLabel = MeasureRowSize(g, doc);
		// Text gets the client width left after the padding and one symbol.
		int textWidth = bounds.Width - Padding - (int)szAllLabel.Width;
		SizeF fitSize = new SizeF((float)textWidth, maxTextHeight);
		SizeF labelSize = MeasureLegendEntry(g, doc, chart, fitSize);
		int itemWidth = (int)(szAllLabel.Width + labelSize.Width);
		int areaWidth = bounds.Width;
		int areaHeight = bounds.Height;
		// Columns are as many whole entries as fit, with at least one. Example: width 300, item
		// width 70 gives 296 / 70, rounded down to 4 columns; 10 entries then need 3 rows.
		int columns = ChartRenderer.RoundDown((float)(areaWidth - Padding) / (float)itemWidth);
		if (columns < 1)
		{
			columns = 1;
		}
		int rows = ChartRenderer.RoundUp((float)entryCount / (float)columns);
		// All operands are integers, so the spare width per column is truncated: (296 - 280) / 4 =
		// 4. Negative spare width is clamped to zero.
		float spaceX = (areaWidth - Padding - itemWidth * columns) / columns;
		if (spaceX < 0f)
		{
			spaceX = 0f;
		}
		// Spare height per row is truncated, then clamped to zero when entries overflow.
		float spaceY = (int)((areaHeight - 2 * Padding - labelSize.Height * rows) / rows);
		if (spaceY < 0f)
		{
			spaceY = 0f;
		}
		SizeF axisSize = MeasureValueAxis(g, doc, chart);
		int totalWidth = (int)(szAllLabel.Width * entryCount + axisSize.Width);
		// If every symbol and every category text fit on one line, this layout replaces the grid:
		// one row, with the spare width shared evenly between entries.
		if (totalWidth <= areaWidth - Padding)
		{
			columns = 1;
			rows = 1;
			spaceX = (areaWidth - Padding - totalWidth) / entryCount;
			// In single-row mode the vertical spacing ignores the padding.
			spaceY = (int)((areaHeight - labelSize.Height * rows) / rows);
		}
		float left = bounds.X + Padding;
		float top = bounds.Y;
		// Half the spacing comes before the first entry, so the spacing is centred around each
		// entry.
		left += (float)spaceX / 2f;
		top += (float)spaceY / 2f;
		// Graphics state is saved and the clip narrowed to the client bounds; the state is
		// restored once all entries are drawn.
		GraphicsState state = g.Save();
		g.ResetClip();
		g.SetClip(bounds);
		float textIndent = Padding;
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		// The height of this measured sample string is used to place every label vertically, so
		// label positions do not depend on each label's own text.
		SizeF sampleSize = g.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", gap), font, int.MaxValue, format);
		float sampleHeight = sampleSize.Height;
		ArrayList categories;
		// Groups with an axis kind other than None2 use the axis categories; the rest use the
		// plain categories.
		if (chart.AxisKind() != AxisKind2.None2)
		{
			categories = model.Groups().AxisCategories();
		}
		else
		{
			categories = model.Groups().Categories();
		}
		// i is 1-based: i - 1 is the series index and i itself is the default label.
		for (int i = 1; i <= sops.Count; i++)
		{
			// Deleted entries are skipped without moving the drawing position.
			if (doc.IsEntryDeleted(i - 1))
			{
				continue;
			}
			// Drawing stops once less than 60% of a symbol height is left below the current row.
			if (top + szAllLabel.Height * (1f - ScaleFactor) > bounds.Y + bounds.Height)
			{
				break;
			}
			RectangleF legendPos = new RectangleF(left, top, szAllLabel.Width, szAllLabel.Height);
			DrawCategoryLabel(g, legendPos, chart, i - 1);
			string label = i.ToString();
			// A category with a matching index gives the label. If categories exist but run out
			// before the series do, the fixed helper string is used instead.
			if (i - 1 < categories.Count)
			{
				label = FormatCategory(model, (CellValue4)categories[i - 1], model.IsDate1904());
			}
			else if (categories.Count != 0)
			{
				label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", gap);
			}
			float columnWidth = (areaWidth - Padding) / columns;
			float textHeight = labelSize.Height;
			// On the last visible row, the text height is reduced by the amount it would overflow
			// the bottom of the client bounds.
			if (top + szAllLabel.Height > bounds.Y + bounds.Height)
			{
				textHeight -= top + szAllLabel.Height - (bounds.Y + bounds.Height);
			}
			RectangleF rectText = new RectangleF(left + szAllLabel.Width, top, columnWidth, textHeight);
			// Unwrapped text width, used to advance in single-row mode.
			SizeF textStringSize = g.MeasureString(label, font, new SizeF((float)textWidth, maxTextHeight));
			SizeF drawSize = g.MeasureString(label, font, new SizeF(columnWidth - textIndent * 2f, maxTextHeight), format);
			float centerY = rectText.Y + szAllLabel.Height / 2f;
			// Labels are centred on the symbol's middle using the sample height, moved up half a
			// pixel and made one pixel taller.
			RectangleF drawRect = new RectangleF(rectText.X + textIndent, centerY - sampleHeight / 2f - 0.5f, drawSize.Width, drawSize.Height);
			drawRect.Height += 1f;
			g.DrawString(label, font, new SolidBrush(doc.LegendArea().TextColor()), drawRect, format);
			// In grid mode every entry advances by the item width. The wrap test uses the series
			// number i, so deleted entries still count towards filling a row.
			if (totalWidth > areaWidth - Padding)
			{
				left += itemWidth;
				left += spaceX;
				if (i % columns == 0)
				{
					left = bounds.X + Padding + (float)spaceX / 2f;
					top += labelSize.Height;
					top += spaceY;
				}
			}
			else
			{
				// In single-row mode the advance uses this label's own width, so entries pack
				// tightly.
				left += szAllLabel.Width + textStringSize.Width;
				left += spaceX;
			}
		}
		g.Restore(state);
	}

	/// <summary>
	/// Draws the legend entries of the series group as series labels.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="chart">Series group.</param>
	internal static void DrawSeriesLabels(RenderContext2 g, ChartElement doc, SeriesGroup chart)
	{
		// Same preparation order as DrawLegend; here the spacing comes from the legend's margin,
		// gap and minimum spacing settings rather than Padding.
		doc.LegendArea().Prepare();
		int entryCount = doc.EntryCount(chart);
		SeriesSource model = doc.LegendArea().Chart();
		model.Refresh();
		SeriesCollection sops = chart.Series();
		model.PlotArea().Update();
		ChartBackground.Draw(g, doc.LegendArea());
		float maxTextHeight = model.GetHeight() / 3f;
		SizeF symbolSize = GetDefaultCellSize(doc);
		int margine = doc.Margin();
		int pointAreaGap = doc.Gap();
		float minSpacing = doc.MinSpacing();
		float minWrappedSpacing = doc.MinWrappedSpacing();
		int lineCount = 1;
		Rectangle bounds = doc.LegendArea().ClientBounds;
		Font font = doc.LegendArea().Font();
		int areaWidth = bounds.Width;
		int areaHeight = bounds.Height;
		float spaceX = 0f;
		float spaceY = 0f;
		SizeF labelSize = SizeF.Empty;
		int itemWidth = 0;
		SizeF fitSize = SizeF.Empty;
		SizeF headerSize = MeasureSeriesHeaders(g, doc, chart);
		// Compares one line of all symbols and all category texts (each padded by two gaps) with
		// the width left after the margin.
		int totalWidth = (int)(symbolSize.Width * entryCount + headerSize.Width);
		bool singleRow = false;
		int columns;
		int rows;
		if (totalWidth > areaWidth - margine)
		{
			// Wrapping layout: one gap is taken off the available width, and each item width
			// includes two gaps around its text.
			int availableWidth = bounds.Width - margine - pointAreaGap;
			int textWidth = availableWidth - (int)symbolSize.Width;
			fitSize = new SizeF((float)textWidth, maxTextHeight);
			labelSize = MeasureSeriesNames(g, doc, chart, fitSize);
			itemWidth = (int)(symbolSize.Width + labelSize.Width + 2 * pointAreaGap);
			columns = ChartRenderer.RoundDown((float)availableWidth / (float)itemWidth);
			if (columns < 1)
			{
				columns = 1;
			}
			rows = ChartRenderer.RoundUp((float)entryCount / (float)columns);
			spaceX = (float)(availableWidth - itemWidth * columns) / (float)columns;
			spaceY = (float)(areaHeight - labelSize.Height * rows) / rows;
			// Number of text lines per label, which decides which minimum row spacing applies.
			lineCount = ChartRenderer.RoundUp(labelSize.Height / doc.LegendArea().LineHeight());
		}
		else
		{
			// Single-row layout: each entry is one column, and the spare width is shared among
			// them.
			columns = entryCount;
			rows = 1;
			spaceX = (float)(areaWidth - margine - totalWidth) / (float)columns;
			spaceY = (float)(areaHeight - doc.EntryHeight() * rows) / (float)rows;
			singleRow = true;
		}
		if (spaceX < 0f)
		{
			spaceX = 0f;
		}
		// Single-line labels use MinSpacing as the minimum row spacing; wrapped labels use
		// MinWrappedSpacing.
		if (lineCount <= 1)
		{
			if (spaceY < minSpacing)
			{
				spaceY = minSpacing;
			}
		}
		else if (spaceY < minWrappedSpacing)
		{
			spaceY = minWrappedSpacing;
		}
		float left = bounds.X;
		float top = bounds.Y;
		left += margine;
		left += (float)spaceX / 2f;
		// Half the vertical spacing goes above the first row only when the spacing is positive.
		if (spaceY > 0f)
		{
			top += (float)spaceY / 2f;
		}
		GraphicsState state = g.Save();
		g.ResetClip();
		g.SetClip(bounds);
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		ArrayList categories;
		if (chart.AxisKind() != AxisKind2.None2)
		{
			categories = model.Groups().AxisCategories();
		}
		else
		{
			categories = model.Groups().Categories();
		}
		for (int i = 1; i <= sops.Count; i++)
		{
			if (doc.IsEntryDeleted(i - 1))
			{
				continue;
			}
			// Entries are drawn until a row starts below the client bounds; the clip cuts off a
			// row that only partly fits.
			if (top > bounds.Bottom)
			{
				break;
			}
			RectangleF rectangle = new RectangleF(left, top, symbolSize.Width, symbolSize.Height);
			DrawCategoryLabel(g, rectangle, chart, i - 1);
			string label = i.ToString();
			if (i - 1 < categories.Count)
			{
				label = FormatCategory(model, (CellValue4)categories[i - 1], model.IsDate1904());
			}
			else if (categories.Count != 0)
			{
				label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
			}
			// Text starts one gap to the right of the symbol.
			PointF ptNextText = new PointF(left + symbolSize.Width + pointAreaGap, top);
			if (singleRow)
			{
				// Single-row text is drawn unwrapped at a point, then measured to find how far to
				// advance.
				g.DrawString(label, font, new SolidBrush(doc.LegendArea().TextColor()), ptNextText.X, ptNextText.Y, format);
				SizeF textStringSize = TextMeasurer2.Measure(g, label, font, bounds.Size);
				left += symbolSize.Width + textStringSize.Width + 2 * pointAreaGap;
				left += spaceX;
			}
			else
			{
				// Wrapped text is drawn into the fit box rounded up to whole pixels.
				float w = ChartRenderer.RoundUp(fitSize.Width);
				float h = ChartRenderer.RoundUp(fitSize.Height);
				RectangleF rectText = new RectangleF(ptNextText.X, ptNextText.Y, w, h);
				g.DrawString(label, font, new SolidBrush(doc.LegendArea().TextColor()), rectText, format);
				left += itemWidth;
				left += spaceX;
				// Rows wrap on the series number, so deleted entries still count towards a row.
				if (i % columns == 0)
				{
					left = bounds.X + margine + (float)spaceX / 2f;
					top += labelSize.Height;
					top += spaceY;
				}
			}
		}
		g.Restore(state);
	}

	/// <summary>
	/// Draws the legend symbol of one series.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="rs">Symbol rectangle.</param>
	/// <param name="chart">Series group.</param>
	/// <param name="i">Index of series.</param>
	internal static void DrawCategoryLabel(RenderContext2 g, RectangleF rs, SeriesGroup chart, int i)
	{
		TokenKind chartType = chart.ChartType();
		// Selects the series sub-index on the parent's group at GroupIndex before the series is
		// read.
		chart.Parent().GetGroup(chart.GroupIndex()).Select(chart.SubIndex());
		ChartElement2 ser = chart.Series().GetAt(i);
		// When no series exists at the index, the group's default series supplies the formatting.
		if (ser == null)
		{
			ser = chart.DefaultSeries();
		}
		// Filled groups draw a square whose side is the legend's SymbolWidth, centred vertically.
		// The brush and pen are created for this call and disposed.
		if (chart.IsFilled())
		{
			float w = chart.Parent().Legend().SymbolWidth();
			RectangleF box = new RectangleF(rs.X, rs.Y + (rs.Height - w) / 2f, w, w);
			using (Brush fb = BrushFactory.CreateBrush(ser.GetLayout(), box))
			{
				g.FillRectangle(fb, box);
			}
			using (Pen p = LineDrawer.CreatePen(ser.GetAxis()))
			{
				g.DrawRectangle(p, box);
			}
			return;
		}
		// Box kinds use the full rectangle width as the square's side, with the series fill and
		// outline.
		if (UsesBoxSymbol(chartType))
		{
			float w = rs.Width;
			RectangleF box = new RectangleF(rs.X, rs.Y + rs.Height / 2f - w / 2f, w, w);
			BrushFactory.Fill(g, box, ser.GetLayout());
			LineDrawer.DrawOutline(g, box, ser.GetAxis());
			return;
		}
		// Even when the group line is visible, Text2 and KindF draw no line segment.
		if (chart.Line().IsVisible() && chartType != TokenKind.Text2 && chartType != TokenKind.KindF)
		{
			LineDrawer.DrawLine(g, rs.X, rs.Y + rs.Height / 2f, rs.X + rs.Width, rs.Y + rs.Height / 2f, ser.GetAxis());
		}
		if (!IsTokenDelimiter(chartType))
		{
			return;
		}
		float x = rs.X + rs.Width / 2f;
		float y = rs.Y + rs.Height / 2f;
		float mSize;
		// Same sizing rule as DrawDataMarker, but the size is only passed on, not stored back into
		// the marker.
		if (chart.Marker().BorderWidth() != 0)
		{
			int pixelSize = (int)(chart.MarkerFont().PixelSize() * 72 / g.DpiX());
			if (pixelSize <= rs.Height * ScaleFactor)
			{
				mSize = chart.Marker().BorderWidth();
			}
			else
			{
				float ratio = pixelSize / chart.Parent().Settings().DefaultMarkerSize();
				if (ratio > 1f)
				{
					ratio = 1f;
				}
				mSize = rs.Height * ScaleFactor * (1f + ratio);
				mSize = (int)(mSize * g.DpiX() / 72f + 0.5);
			}
		}
		else
		{
			mSize = rs.Height * ScaleFactor;
		}
		// The marker shape and colours come from the series' own marker style, not the group's.
		DrawMarker(g, x, y, ser.GetExpandedExplicit(), mSize, isPen: true);
	}

	/// <summary>
	/// Gets the largest size of one legend entry text.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="chart">Series group.</param>
	/// <param name="fitsz">Rough size of the text.</param>
	/// <returns></returns>
	internal static SizeF MeasureLegendEntry(RenderContext2 g, ChartElement doc, SeriesGroup chart, SizeF fitsz)
	{
		SeriesCollection sops = chart.Series();
		SizeF sz = new SizeF(0f, 0f);
		SeriesSource model = doc.LegendArea().Chart();
		ArrayList opts;
		if (chart.AxisKind() != AxisKind2.None2)
		{
			opts = model.Groups().AxisCategories();
		}
		else
		{
			opts = model.Groups().Categories();
		}
		SizeF szLabel;
		// With no categories, the labels are the numbers 1 to n, and the widest of them is
		// measured.
		if (opts.Count <= 0)
		{
			for (int i = 1; i <= sops.Count; i++)
			{
				szLabel = SizeConverter.ToSizeF(TextMeasurer2.MeasureAligned(g, i.ToString(), 0, doc.LegendArea().Font(), fitsz, TextAnchor.Middle, TextAnchor.Middle));
				if (sz.Width < szLabel.Width)
				{
					sz.Width = szLabel.Width;
				}
				if (sz.Height < szLabel.Height)
				{
					sz.Height = szLabel.Height;
				}
			}
		}
		else
		{
			for (int i = 0; i < sops.Count; i++)
			{
				// If categories exist but are fewer than the series, every entry is measured with
				// the same fixed helper string.
				if (opts.Count < sops.Count)
				{
					szLabel = g.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), doc.LegendArea().Font());
				}
				else
				{
					CellValue4 value = (CellValue4)opts[i];
					string tmplabel = FormatCategory(model, value, model.IsDate1904());
					szLabel = SizeConverter.ToSizeF(TextMeasurer2.MeasureAligned(g, tmplabel, 0, doc.LegendArea().Font(), fitsz, TextAnchor.Middle, TextAnchor.Middle));
				}
				if (sz.Width < szLabel.Width)
				{
					sz.Width = szLabel.Width;
				}
				if (sz.Height < szLabel.Height)
				{
					sz.Height = szLabel.Height;
				}
			}
		}
		// If nothing was measured (no series), the width is 0 and the height falls back to the
		// entry height.
		if (sz.Width != 0f)
		{
			return sz;
		}
		return new SizeF(0f, (float)doc.EntryHeight());
	}

	/// <summary>
	/// Gets the display text of a category value.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="bg"></param>
	/// <param name="date1904"></param>
	/// <returns></returns>
	private static string FormatCategory(SeriesSource model, CellValue4 bg, bool date1904)
	{
		string cate = bg.NumberFormat();
		// Date categories are turned from serial numbers into dates using the 1900 or 1904 date
		// system, then formatted with the category's number format and the chart culture. Other
		// values are formatted directly.
		if (bg.IsDate())
		{
			double tmpDouble = Convert.ToDouble(bg.Value());
			DateTime dt = ChartRenderer.FromExcelSerial(tmpDouble, date1904);
			return TextFormatter.FormatCellValue(model.Culture(), dt, cate);
		}
		return TextFormatter.FormatCellValue(model.Culture(), bg.Value(), cate);
	}

	/// <summary>
	/// Gets size of all data point labels in one row.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <returns>Label size.</returns>
	internal static SizeF MeasureValueAxis(RenderContext2 g, ChartElement doc, SeriesGroup chart)
	{
		SeriesSource chartModel = doc.LegendArea().Chart();
		SeriesCollection dPoints = chart.Series();
		SizeF sz = new SizeF(0f, 0f);
		ArrayList dt;
		// Unlike MeasureLegendEntry, this sums the label widths (the width of one unwrapped row)
		// and keeps only the tallest height.
		if (chart.AxisKind() != AxisKind2.None2)
		{
			dt = chartModel.Groups().AxisCategories();
		}
		else
		{
			dt = chartModel.Groups().Categories();
		}
		SizeF tmpsize;
		if (dt.Count <= 0)
		{
			for (int i = 1; i <= dPoints.Count; i++)
			{
				tmpsize = g.MeasureString(i.ToString(), doc.LegendArea().Font());
				sz.Width += tmpsize.Width;
				if (sz.Height < tmpsize.Height)
				{
					sz.Height = tmpsize.Height;
				}
			}
		}
		else
		{
			// Loops over the categories rather than the series. When there are fewer categories
			// than series, each one is measured as the fixed helper string.
			for (int j = 0; j < dt.Count; j++)
			{
				if (dt.Count < dPoints.Count)
				{
					tmpsize = g.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), doc.LegendArea().Font());
				}
				else
				{
					CellValue4 b2 = (CellValue4)dt[j];
					string tmplabel2 = FormatCategory(chartModel, b2, chartModel.IsDate1904());
					tmpsize = g.MeasureString(tmplabel2, doc.LegendArea().Font());
				}
				sz.Width += tmpsize.Width;
				if (sz.Height < tmpsize.Height)
				{
					sz.Height = tmpsize.Height;
				}
			}
		}
		return sz;
	}

	/// <summary>
	/// Gets the symbol size of a legend row from the height of its text.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <returns>Symbol size.</returns>
	internal static SizeF MeasureRowHeight(RenderContext2 g, ChartElement doc, SeriesGroup chart)
	{
		// Measures entries against the chart width and a third of its height, then derives the
		// symbol size from the tallest text. A 15-pixel text gives a 6 by 15 symbol.
		SizeF sz = MeasureLegendEntry(g, doc, chart, new SizeF((float)doc.Chart().GetWidth(), doc.Chart().GetHeight() / 3f));
		float w = sz.Height * ScaleFactor;
		float h = sz.Height;
		return new SizeF(w, h);
	}

	/// <summary>
	/// Gets size of the legend of a series group.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="chart">Series group.</param>
	/// <returns></returns>
	internal static Size ComputeLegendSize(RenderContext2 g, ChartElement doc, SeriesGroup chart)
	{
		// A legend area that is not visible keeps its fixed size.
		if (!doc.LegendArea().IsVisible())
		{
			return doc.LegendArea().FixedSize();
		}
		chart.Series();
		int entryCount = doc.EntryCount(chart);
		SeriesSource model = doc.Chart();
		LegendPosition position = doc.Position();
		int w;
		int h;
		// Top, Bottom and non-vertical Custom legends are laid out in rows across the chart; all
		// other positions stack entries vertically.
		if (position == LegendPosition.Top || position == LegendPosition.Bottom || (position == LegendPosition.Custom && !doc.IsVertical()))
		{
			// Text may span the chart width less both insets, and half the area height less one
			// inset.
			SizeF newSizeone = new SizeF((float)(model.GetWidth() - 2 * AxisLayoutEngine.Inset), (float)(model.Area().GetHeight() / 2 - AxisLayoutEngine.Inset));
			SizeF symbolSize = MeasureRowSize(g, doc);
			SizeF legendSize = MeasureLegendEntry(g, doc, chart, newSizeone);
			// One extra pixel per item stops entries from touching.
			int newWidth = (int)(symbolSize.Width + legendSize.Width) + 1;
			int labelsWidth = model.Area().GetWidth() - 2 * AxisLayoutEngine.Inset - Padding;
			// Whole columns that fit across, with at least one.
			int groupColumn = labelsWidth / newWidth;
			if (groupColumn == 0)
			{
				groupColumn = 1;
			}
			SizeF axisSize = MeasureValueAxis(g, doc, chart);
			int totalWidth = (int)(symbolSize.Width * entryCount + axisSize.Width) + 1;
			// If one line cannot hold every symbol and text, a grid is built, with the row height
			// taken from the summed-label measurement.
			if (totalWidth > labelsWidth)
			{
				w = Padding + groupColumn * newWidth;
				h = ChartRenderer.RoundUp((float)entryCount / (float)groupColumn) * (int)axisSize.Height + 2 * Padding;
				int remainHeight = model.Area().GetHeight() / 2 - AxisLayoutEngine.Inset;
				// A grid taller than half the area is shrunk to the number of whole rows that fit.
				// Example: space 100, row 20, Padding 4, 3 columns, 20 entries: totals 8, 28, 48,
				// 68, 88, 108 stop at ch 18, which is below 20, so h = 108 - 20 = 88, four rows.
				if (h > remainHeight)
				{
					int total = 0;
					int ch = 0;
					while (total <= remainHeight && ch <= entryCount)
					{
						total = ChartRenderer.RoundUp((float)ch / (float)groupColumn) * (int)axisSize.Height + 2 * Padding;
						ch += groupColumn;
					}
					if (ch >= entryCount)
					{
						h = total;
					}
					else
					{
						h = total - (int)axisSize.Height;
					}
				}
			}
			else
			{
				// Single-row legend: the padding plus the full one-line width, and one row tall
				// with padding above and below.
				w = Padding + totalWidth;
				h = (int)axisSize.Height + 2 * Padding;
			}
			// The height never exceeds the area height less both insets.
			if (h > model.Area().GetHeight() - 2 * AxisLayoutEngine.Inset)
			{
				h = model.Area().GetHeight() - 2 * AxisLayoutEngine.Inset;
			}
		}
		else
		{
			int maxHeight = model.Area().GetHeight() - 2 * AxisLayoutEngine.Inset;
			// Vertical legends are at most a third of the chart width and the area height less the
			// insets.
			int maxWidth = model.GetWidth() / 3;
			SizeF fitSize = new SizeF((float)maxWidth, (float)maxHeight);
			SizeF symbolSize = MeasureRowSize(g, doc);
			SizeF legendSize = MeasureLegendEntry(g, doc, chart, fitSize);
			w = (int)(2 * Padding + symbolSize.Width + legendSize.Width) + 1;
			// One row per entry, with padding above and below: entryCount times the tallest entry
			// height plus 2 * Padding.
			h = (int)(legendSize.Height + 2 * Padding + (entryCount - 1) * legendSize.Height);
			if (w > maxWidth)
			{
				w = maxWidth;
			}
			if (h > maxHeight)
			{
				h = maxHeight;
			}
		}
		return new Size(w, h);
	}

	/// <summary>
	/// Places the legend of a series group and shrinks the plot area.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="chart">Series group.</param>
	/// <param name="plotArea">Plot area.</param>
	/// <returns>Legend location.</returns>
	internal static Point PositionLegend(RenderContext2 g, ChartElement doc, SeriesGroup chart, ref Rectangle plotArea)
	{
		float x = 0f;
		float y = 0f;
		// The size is computed first and stored in Bounds before the position is chosen.
		Size size = ComputeLegendSize(g, doc, chart);
		int height = doc.Chart().GetHeight();
		int width = doc.Chart().GetWidth();
		int inset = AxisLayoutEngine.Inset;
		int spacing = AxisLayoutEngine.CompletedCount;
		doc.LegendArea().Bounds.Size = size;
		switch (doc.Position())
		{
		case LegendPosition.Bottom:
			// Centred horizontally with integer division, and bottom-aligned inside the inset. The
			// plot loses the legend height plus the spacing.
			x = (width - size.Width) / 2;
			y = height - inset - size.Height;
			plotArea.Height -= size.Height + spacing;
			break;
		case LegendPosition.Corner:
			// Right-aligned, below the title when it is shown. The plot narrows, and also loses
			// height when the legend is less than half the plot height.
			x = width - inset - size.Width;
			if (doc.Chart().Title().IsVisible())
			{
				y = inset + doc.Chart().Title().Item().Bounds.Height + spacing;
			}
			else
			{
				y = inset;
			}
			plotArea.Width -= size.Width + spacing;
			if (size.Height * 2 < plotArea.Height)
			{
				plotArea.Height -= size.Height + spacing;
			}
			break;
		case LegendPosition.Left:
			x = inset;
			y = (height - size.Height) / 2;
			// A left legend pushes the plot right and narrows it by the same amount.
			plotArea.X += size.Width + spacing;
			plotArea.Width -= size.Width + spacing;
			break;
		case LegendPosition.Custom:
			// Custom offsets are scaled by chart size over 4000: OffsetX 1000 on an 800-wide chart
			// gives x = 200. The plot area is unchanged.
			x = doc.LegendArea().OffsetX() * doc.Chart().GetWidth() / 4000;
			y = doc.LegendArea().OffsetY() * doc.Chart().GetHeight() / 4000;
			break;
		case LegendPosition.Right:
			x = width - inset - size.Width;
			y = (height - size.Height) / 2;
			plotArea.Width -= size.Width + spacing;
			break;
		case LegendPosition.Top:
			x = (width - size.Width) / 2;
			// Top legends sit below the title's height whether or not the title is visible, and
			// the plot moves down by the legend height plus spacing.
			y = inset + doc.Chart().Title().Item().Bounds.Height + spacing;
			plotArea.Y += size.Height + spacing;
			plotArea.Height -= size.Height + spacing;
			break;
		}
		// Position and size are written back together, and the returned point is read from the
		// stored bounds.
		doc.LegendArea().Bounds.X = (int)x;
		doc.LegendArea().Bounds.Y = (int)y;
		doc.LegendArea().Bounds.Size = size;
		return new Point(doc.LegendArea().Bounds.X, doc.LegendArea().Bounds.Y);
	}

	/// <summary>
	/// Gets the largest size of the series name texts.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="chart">Series group.</param>
	/// <param name="fitsz">Rough size of the text.</param>
	/// <returns></returns>
	internal static SizeF MeasureSeriesNames(RenderContext2 g, ChartElement doc, SeriesGroup chart, SizeF fitsz)
	{
		SeriesCollection sops = chart.Series();
		SizeF sz = new SizeF(0f, 0f);
		SeriesSource model = doc.LegendArea().Chart();
		ArrayList opts;
		if (chart.AxisKind() != AxisKind2.None2)
		{
			opts = model.Groups().AxisCategories();
		}
		else
		{
			opts = model.Groups().Categories();
		}
		SizeF szLabel;
		// Without categories the numbers 1 to n are measured, wrapped to the fit size, and the
		// widest and tallest are kept separately.
		if (opts.Count <= 0)
		{
			for (int i = 1; i <= sops.Count; i++)
			{
				string tmplabel = i.ToString();
				szLabel = TextMeasurer2.Measure(g, tmplabel, doc.LegendArea().Font(), fitsz);
				if (szLabel.Width > sz.Width)
				{
					sz.Width = szLabel.Width;
				}
				if (szLabel.Height > sz.Height)
				{
					sz.Height = szLabel.Height;
				}
			}
		}
		else
		{
			for (int i = 0; i < sops.Count; i++)
			{
				string tmplabel;
				// If categories exist but are fewer than the series, every entry is measured as
				// the same fixed helper string.
				if (opts.Count < sops.Count)
				{
					tmplabel = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
				}
				else
				{
					CellValue4 value = (CellValue4)opts[i];
					tmplabel = FormatCategory(model, value, model.IsDate1904());
				}
				szLabel = TextMeasurer2.Measure(g, tmplabel, doc.LegendArea().Font(), fitsz);
				if (szLabel.Width > sz.Width)
				{
					sz.Width = szLabel.Width;
				}
				if (szLabel.Height > sz.Height)
				{
					sz.Height = szLabel.Height;
				}
			}
		}
		return sz;
	}

	/// <summary>
	/// Gets the size of all series texts in one row.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="chart">Series group.</param>
	/// <returns></returns>
	internal static SizeF MeasureSeriesHeaders(RenderContext2 g, ChartElement doc, SeriesGroup chart)
	{
		// Each label's width includes a gap on both sides, and the widths are summed to give one
		// unwrapped row.
		int gap = doc.Gap();
		SeriesSource model = doc.LegendArea().Chart();
		SeriesCollection sops = chart.Series();
		SizeF sz = new SizeF(0f, 0f);
		ArrayList opts;
		if (chart.AxisKind() != AxisKind2.None2)
		{
			opts = model.Groups().AxisCategories();
		}
		else
		{
			opts = model.Groups().Categories();
		}
		SizeF labelSz;
		if (opts.Count <= 0)
		{
			for (int i = 1; i <= sops.Count; i++)
			{
				string tmplabel = i.ToString();
				labelSz = TextMeasurer2.Measure(g, tmplabel, doc.LegendArea().Font(), doc.LegendArea().ClientBounds.Size);
				labelSz.Width += 2 * gap;
				sz.Width += labelSz.Width;
				if (sz.Height < labelSz.Height)
				{
					sz.Height = labelSz.Height;
				}
			}
		}
		else
		{
			// Loops over the categories; when they are fewer than the series, each is measured as
			// a fixed helper string.
			for (int i = 0; i < opts.Count; i++)
			{
				string tmplabel;
				if (opts.Count < sops.Count)
				{
					tmplabel = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
				}
				else
				{
					CellValue4 value = (CellValue4)opts[i];
					tmplabel = FormatCategory(model, value, model.IsDate1904());
				}
				labelSz = TextMeasurer2.Measure(g, tmplabel, doc.LegendArea().Font(), doc.LegendArea().ClientBounds.Size);
				labelSz.Width += 2 * gap;
				sz.Width += labelSz.Width;
				if (sz.Height < labelSz.Height)
				{
					sz.Height = labelSz.Height;
				}
			}
		}
		return sz;
	}

	/// <summary>
	/// Gets the default symbol size of a legend entry.
	/// </summary>
	/// <param name="doc">Legend.</param>
	/// <returns></returns>
	internal static SizeF GetDefaultCellSize(ChartElement doc)
	{
		// The symbol is one pixel narrower than the legend's SymbolWidth, and one entry height
		// tall.
		return new SizeF((float)(doc.SymbolWidth() - 1), (float)doc.EntryHeight());
	}

	/// <summary>
	/// Places the legend and shrinks the plot area.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="plotArea">Plot area.</param>
	/// <returns>Legend location.</returns>
	internal static Point PositionLegendCompact(RenderContext2 g, ChartElement doc, ref Rectangle plotArea)
	{
		float x = 0f;
		float y = 0f;
		// The size comes from the entry-based ComputeChartSize, which can also set the legend's
		// separate flag.
		Size size = ComputeChartSize(g, doc);
		int height = doc.LegendArea().Chart().GetHeight();
		int width = doc.LegendArea().Chart().GetWidth();
		int inset = AxisLayoutEngine.Inset;
		int spacing = AxisLayoutEngine.CompletedCount;
		switch (doc.Position())
		{
		case LegendPosition.Bottom:
			x = (width - size.Width) / 2;
			y = height - inset - size.Height;
			plotArea.Height -= size.Height + spacing;
			break;
		case LegendPosition.Corner:
			x = width - inset - size.Width;
			if (doc.LegendArea().Chart().Title().IsVisible())
			{
				y = inset + doc.LegendArea().Chart().Title().Item().Bounds.Height + spacing;
			}
			else
			{
				y = inset;
			}
			plotArea.Width -= size.Width + spacing;
			// Unlike PositionLegend, a corner legend here also moves the plot down when it is less
			// than half the plot height.
			if (plotArea.Height > size.Height * 2)
			{
				plotArea.Y += size.Height + spacing;
				plotArea.Height -= size.Height + spacing;
			}
			break;
		case LegendPosition.Left:
			x = inset;
			y = (height - size.Height) / 2;
			plotArea.X += size.Width + spacing;
			plotArea.Width -= size.Width + spacing;
			break;
		case LegendPosition.Custom:
			// Custom positions are taken as stored, without scaling to the chart size.
			x = doc.LegendArea().CustomX();
			y = doc.LegendArea().CustomY();
			break;
		case LegendPosition.Right:
			x = width - inset - size.Width;
			y = (height - size.Height) / 2;
			plotArea.Width -= size.Width + spacing;
			break;
		case LegendPosition.Top:
			x = (width - size.Width) / 2;
			y = inset + doc.LegendArea().Chart().Title().Item().Bounds.Height + spacing;
			plotArea.Y += size.Height + spacing;
			plotArea.Height -= size.Height + spacing;
			break;
		}
		doc.LegendArea().Bounds.X = (int)x;
		doc.LegendArea().Bounds.Y = (int)y;
		doc.LegendArea().Bounds.Size = size;
		return new Point(doc.LegendArea().Bounds.X, doc.LegendArea().Bounds.Y);
	}

	/// <summary>
	/// Gets size of the legend.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <returns></returns>
	internal static Size ComputeChartSize(RenderContext2 g, ChartElement doc)
	{
		// The symbol size is read before the visibility test because both branches use it.
		SizeF autoSize = GetAutoSize(g, doc);
		SeriesSource model = doc.LegendArea().Chart();
		if (!doc.LegendArea().IsVisible())
		{
			Size fixedSize = doc.LegendArea().FixedSize();
			SizeF allLabels = MeasureAxisLabels(g, doc, new SizeF((float)model.GetWidth(), (float)model.GetHeight()));
			int entryWidth = ChartRenderer.RoundUp(autoSize.Width + allLabels.Width);
			// With a fixed size, entries are kept separate when fewer than two whole entries fit
			// across the fixed width.
			if (ChartRenderer.RoundDown(fixedSize.Width / entryWidth) < 2)
			{
				doc.SetSeparate(true);
			}
			else
			{
				doc.SetSeparate(false);
			}
			return fixedSize;
		}
		int margine = doc.Margin();
		int gap = doc.Gap();
		model.Groups();
		// Only visible entries count towards rows and columns.
		int entryCount = doc.Entries().CountVisible();
		LegendPosition position = doc.Position();
		int w;
		int h;
		if (position == LegendPosition.Top || position == LegendPosition.Bottom || (position == LegendPosition.Custom && !doc.IsVertical()))
		{
			SizeF fitSize = new SizeF((float)(model.GetWidth() - 2 * AxisLayoutEngine.Inset), (float)(model.Area().GetHeight() / 2 - AxisLayoutEngine.Inset));
			SizeF labelSize = MeasureAxisLabels(g, doc, fitSize);
			int newWidth = ChartRenderer.RoundUp(autoSize.Width + labelSize.Width);
			// Usable width is the fit width rounded half up, less the margin.
			int labelsWidth = ChartRenderer.RoundHalfUp(fitSize.Width) - margine;
			int groupColumn = labelsWidth / newWidth;
			if (groupColumn == 0)
			{
				groupColumn = 1;
			}
			SizeF textSize = MeasureTextBlock(g, doc, fitSize);
			int totalWidth = ChartRenderer.RoundUp(autoSize.Width * entryCount + textSize.Width);
			if (totalWidth > labelsWidth)
			{
				// A grid with more than one column turns the separate flag off; with a single
				// column the flag is left as it is.
				if (groupColumn > 1)
				{
					doc.SetSeparate(false);
				}
				w = margine + groupColumn * newWidth + gap;
				// Each row is the tallest label rounded up plus one gap.
				int rowStep = ChartRenderer.RoundUp(labelSize.Height) + gap;
				h = ChartRenderer.RoundUp((float)entryCount / (float)groupColumn) * rowStep + 2 * margine;
				int remainHeight = model.Area().GetHeight() / 2 - AxisLayoutEngine.Inset;
				// Same whole-row trimming as ComputeLegendSize, but each step adds rowStep and the
				// margins replace Padding.
				if (h > remainHeight)
				{
					int total = 0;
					int ch = 0;
					while (total <= remainHeight && ch <= entryCount)
					{
						total = ChartRenderer.RoundUp((float)ch / (float)groupColumn) * rowStep + 2 * margine;
						ch += groupColumn;
					}
					if (ch >= entryCount)
					{
						h = total;
					}
					else
					{
						h = total - rowStep;
					}
				}
			}
			else
			{
				// Everything fits on one line, so entries are not kept separate and the height is
				// one text row plus both margins.
				doc.SetSeparate(false);
				w = margine + totalWidth + gap;
				h = ChartRenderer.RoundUp(textSize.Height + 2 * margine);
			}
			if (h > model.Area().GetHeight() - 2 * AxisLayoutEngine.Inset)
			{
				h = model.Area().GetHeight() - 2 * AxisLayoutEngine.Inset;
			}
		}
		else
		{
			// Vertical legends always keep entries separate, one row per entry with a gap under
			// each.
			doc.SetSeparate(true);
			int maxHeight = model.Area().GetHeight() - 2 * AxisLayoutEngine.Inset;
			int maxWidth = model.GetWidth() / 3;
			SizeF fitSize = new SizeF((float)maxWidth, (float)maxHeight);
			SizeF labelSize = MeasureAxisLabels(g, doc, fitSize);
			w = ChartRenderer.RoundUp(margine + autoSize.Width + labelSize.Width);
			h = ChartRenderer.RoundUp(2 * margine + entryCount * (labelSize.Height + gap));
			if (w > maxWidth)
			{
				w = maxWidth;
			}
			if (h > maxHeight)
			{
				h = maxHeight;
			}
		}
		return new Size(w, h);
	}

	/// <summary>
	/// Gets the size of all legend entry texts in one row.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="fitsz">Rough size of the text.</param>
	/// <returns></returns>
	internal static SizeF MeasureTextBlock(RenderContext2 g, ChartElement doc, SizeF fitsz)
	{
		doc.LegendArea().Chart();
		ColumnCollection2 entries = doc.Entries();
		SizeF sz = new SizeF(0f, 0f);
		int gap = doc.Gap();
		for (int i = 0; i < entries.Count; i++)
		{
			// Deleted entries are skipped, so they add no width.
			string label = entries.GetEntry(i).Text();
			if (entries.GetEntry(i).IsDeleted())
			{
				continue;
			}
			SizeF szLabel = TextMeasurer2.Measure(g, label, doc.LegendArea().Font(), fitsz);
			// Each entry's width includes a gap on both sides, and the widths are summed as one
			// unwrapped row.
			szLabel.Width += 2 * gap;
			sz.Width += szLabel.Width;
			if (sz.Height < szLabel.Height)
			{
				sz.Height = szLabel.Height;
			}
		}
		return sz;
	}

	/// <summary>
	/// Gets the symbol size of a legend entry.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <returns></returns>
	internal static SizeF GetAutoSize(RenderContext2 g, ChartElement doc)
	{
		// A custom symbol size set on the entries takes precedence; otherwise the symbol is
		// SymbolWidth wide and one text line high.
		if (doc.Entries().HasCustomSize())
		{
			return doc.SymbolSize();
		}
		return new SizeF((float)doc.SymbolWidth(), doc.LegendArea().LineHeight());
	}

	/// <summary>
	/// Gets the largest size of one legend entry text.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="fitsz">Rough size of the text.</param>
	/// <returns></returns>
	internal static SizeF MeasureAxisLabels(RenderContext2 g, ChartElement doc, SizeF fitsz)
	{
		ColumnCollection2 entries = doc.Entries();
		SizeF sz = new SizeF(0f, 0f);
		int gap = doc.Gap();
		for (int i = 0; i < entries.Count; i++)
		{
			DataLabel entry = entries.GetEntry(i);
			if (entry.IsDeleted())
			{
				continue;
			}
			SizeF szLabel = TextMeasurer2.Measure(g, entry.Text(), doc.LegendArea().Font(), fitsz);
			// The widest single entry, including its two gaps, and the tallest entry are kept
			// separately.
			szLabel.Width += 2 * gap;
			if (sz.Width < szLabel.Width)
			{
				sz.Width = szLabel.Width;
			}
			if (sz.Height < szLabel.Height)
			{
				sz.Height = szLabel.Height;
			}
		}
		return sz;
	}

	/// <summary>
	/// Draws the legend entries.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="flag">Passed on when the visible entries are collected.</param>
	/// <param name="chart">Series group.</param>
	internal static void DrawSeriesData(RenderContext2 g, ChartElement doc, bool flag, SeriesGroup chart)
	{
		doc.LegendArea().Prepare();
		// Entries come out already filtered and in the legend's order, so the loop below draws
		// every item it gets.
		ArrayList entries = doc.Entries().GetVisibleEntries(doc.EntryOrder(), flag);
		int entryCount = entries.Count;
		SeriesSource model = doc.Chart();
		ChartBackground.Draw(g, doc.LegendArea());
		float maxTextHeight = model.GetHeight() / 3f;
		SizeF symbolSize = GetAutoSize(g, doc);
		int margine = doc.Margin();
		int pointAreaGap = doc.Gap();
		float minSpacing = doc.MinSpacing();
		float minWrappedSpacing = doc.MinWrappedSpacing();
		int lineCount = 1;
		Rectangle bounds = doc.LegendArea().ClientBounds;
		Font font = doc.LegendArea().Font();
		int areaWidth = bounds.Width;
		int areaHeight = bounds.Height;
		float spaceX = 0f;
		float spaceY = 0f;
		SizeF labelSize = SizeF.Empty;
		int itemWidth = 0;
		SizeF fitSize = SizeF.Empty;
		// Entries are measured against the whole chart, which gives their unwrapped one-line
		// width.
		SizeF textSize = MeasureTextBlock(g, doc, new SizeF((float)model.GetWidth(), (float)model.GetHeight()));
		int totalWidth = (int)(symbolSize.Width * entryCount + textSize.Width);
		bool singleRow = false;
		int columns;
		int rows;
		if (totalWidth > areaWidth - margine)
		{
			int availableWidth = bounds.Width - margine;
			int textWidth = availableWidth - (int)symbolSize.Width;
			fitSize = new SizeF((float)textWidth, maxTextHeight);
			labelSize = MeasureAxisLabels(g, doc, fitSize);
			itemWidth = (int)(symbolSize.Width + labelSize.Width);
			// An item width of zero would divide by zero, so one column is used.
			if (itemWidth == 0)
			{
				columns = 1;
			}
			else
			{
				columns = ChartRenderer.RoundDown((float)availableWidth / (float)itemWidth);
			}
			if (columns < 1)
			{
				columns = 1;
			}
			rows = ChartRenderer.RoundUp((float)entryCount / (float)columns);
			// When a grid has more columns than rows, columns are reduced to balance the rows.
			// Example: 7 entries with room for 6 columns need 2 rows, so ceiling(7 / 2) = 4
			// columns give rows of 4 and 3 rather than 6 and 1.
			if (rows > 1 && columns > rows)
			{
				int balanced = (int)Math.Ceiling((double)((float)entryCount / (float)rows));
				if (balanced < columns)
				{
					columns = balanced;
				}
			}
			spaceX = (float)(availableWidth - itemWidth * columns) / (float)columns;
			spaceY = (float)(areaHeight - labelSize.Height * rows) / rows;
			lineCount = ChartRenderer.RoundUp(labelSize.Height / doc.LegendArea().LineHeight());
		}
		else
		{
			columns = entryCount;
			rows = 1;
			spaceX = (float)(areaWidth - margine - totalWidth) / (float)columns;
			spaceY = (float)(areaHeight - doc.EntryHeight() * rows) / (float)rows;
			singleRow = true;
		}
		if (spaceX < 0f)
		{
			spaceX = 0f;
		}
		if (lineCount <= 1)
		{
			if (spaceY < minSpacing)
			{
				spaceY = minSpacing;
			}
		}
		else if (spaceY < minWrappedSpacing)
		{
			spaceY = minWrappedSpacing;
		}
		float left = bounds.X;
		float top = bounds.Y;
		left += margine;
		left += (float)spaceX / 2f;
		// The absolute value keeps the first row inside the bounds even when the spacing computed
		// negative.
		top += (float)Math.Abs(spaceY) / 2f;
		GraphicsState state = g.Save();
		g.ResetClip();
		g.SetClip(bounds);
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		for (int i = 0; i < entries.Count; i++)
		{
			DataLabel entry = (DataLabel)entries[i];
			if (top > bounds.Bottom)
			{
				break;
			}
			RectangleF rectangle = new RectangleF(left, top, symbolSize.Width, symbolSize.Height);
			DrawDataPoint(g, doc, rectangle, entry);
			string label = entry.Text();
			PointF ptNextText = new PointF(left + symbolSize.Width + pointAreaGap, top);
			if (singleRow)
			{
				g.DrawString(label, font, new SolidBrush(doc.LegendArea().TextColor()), ptNextText.X, ptNextText.Y, format);
				Size layoutSize = bounds.Size;
				// A layout height under one line would clip the measurement, so it is raised to
				// the line height plus one, rounded half up.
				if (layoutSize.Height < doc.LegendArea().LineHeight())
				{
					layoutSize.Height = ChartRenderer.RoundHalfUp(doc.LegendArea().LineHeight() + 1f);
				}
				SizeF textStringSize = TextMeasurer2.Measure(g, label, font, layoutSize);
				left += symbolSize.Width + textStringSize.Width + 2 * pointAreaGap;
				left += spaceX;
			}
			else
			{
				float w = ChartRenderer.RoundUp(fitSize.Width);
				float h = ChartRenderer.RoundUp(fitSize.Height);
				RectangleF rectText = new RectangleF(ptNextText.X, ptNextText.Y, w, h);
				g.DrawString(label, font, new SolidBrush(doc.LegendArea().TextColor()), rectText, format);
				left += itemWidth;
				left += spaceX;
				// Rows wrap on the 0-based position among visible entries, so every row holds
				// exactly the set number of columns.
				if ((i + 1) % columns == 0)
				{
					left = bounds.X + margine + (float)spaceX / 2f;
					top += labelSize.Height;
					top += spaceY;
				}
			}
		}
		g.Restore(state);
	}

	/// <summary>
	/// Draws the symbol of a legend entry.
	/// </summary>
	/// <param name="g">Graphics object.</param>
	/// <param name="doc">Legend.</param>
	/// <param name="rec">Symbol rectangle.</param>
	/// <param name="srs">Legend entry.</param>
	internal static void DrawDataPoint(RenderContext2 g, ChartElement doc, RectangleF rec, DataLabel srs)
	{
		// Trendline entries are a horizontal line through the middle of the symbol rectangle,
		// drawn in the trendline's style.
		if (srs.Kind() == BorderStyle5.Trendline)
		{
			PointF p1 = new PointF(rec.X, rec.Y + rec.Height / 2f);
			PointF p2 = new PointF(rec.Right, rec.Y + rec.Height / 2f);
			LineDrawer.DrawLine(g, p1, p2, srs.Trendline().Line());
			return;
		}
		// Only series entries draw anything beyond this point.
		if (srs.Kind() != BorderStyle5.Series)
		{
			return;
		}
		SeriesGroup ser = srs.Group();
		// Filled series use a SymbolWidth square centred vertically. The brush and pen are created
		// for this call and disposed.
		if (ser.IsFilled())
		{
			float d = doc.SymbolWidth();
			RectangleF box = new RectangleF(rec.X, rec.Y + (rec.Height - d) / 2f, d, d);
			using (Brush fb = BrushFactory.CreateBrush(ser.Fill(), box))
			{
				g.FillRectangle(fb, box);
			}
			using (Pen p = LineDrawer.CreatePen(ser.Line()))
			{
				g.DrawRectangle(p, box);
			}
			return;
		}
		// Series without lines get a bar as wide as the rectangle and SymbolWidth tall.
		if (!ser.HasLines())
		{
			float w = rec.Width;
			float h = doc.SymbolWidth();
			RectangleF box = new RectangleF(rec.X, rec.Y + rec.Height / 2f - h / 2f, w, h);
			BrushFactory.Fill(g, box, ser.Fill());
			LineDrawer.DrawOutline(g, box, ser.Line());
			return;
		}
		if (ser.Line().IsVisible())
		{
			LineDrawer.DrawLine(g, rec.X, rec.Y + rec.Height / 2f, rec.X + rec.Width, rec.Y + rec.Height / 2f, ser.Line());
		}
		// Marker visibility, not the chart type, decides whether a marker is drawn here.
		if (ser.Marker().Visibility() == Alignment5.None)
		{
			return;
		}
		float x = rec.X + rec.Width / 2f;
		float y = rec.Y + rec.Height / 2f;
		float mSize;
		// Same marker sizing rule as DrawDataMarker, but the result is not stored back into the
		// marker.
		if (ser.Marker().BorderWidth() != 0)
		{
			int pixelSize = (int)(ser.MarkerFont().PixelSize() * 72 / g.DpiX());
			if (pixelSize <= rec.Height * ScaleFactor)
			{
				mSize = ser.Marker().BorderWidth();
			}
			else
			{
				float ratio = pixelSize / ser.Parent().Settings().DefaultMarkerSize();
				if (ratio > 1f)
				{
					ratio = 1f;
				}
				mSize = rec.Height * ScaleFactor * (1f + ratio);
				mSize = (int)(mSize * g.DpiX() / 72f + 0.5);
			}
		}
		else
		{
			mSize = rec.Height * ScaleFactor;
		}
		DrawMarker(g, x, y, ser.Marker(), mSize, isPen: true);
	}
}
