/*
 * Works out the size and position of a chart legend and draws its entries, in one of two modes:
 * one entry per legend item (series or trendline), or one entry per data point of a single series
 * when UsesPointLegend is true. GetLegendSize or GetPointLegendSize computes the legend box.
 * PlaceLegend or PlacePointLegend then stores that box in view.ajrq().athj, positions it for the
 * legend position and shrinks the plot rectangle passed by ref. AlignLegend can later re-centre it
 * against the final plot area. DrawLegend or DrawPointLegend lays entries out in rows and columns
 * inside view.ajrq().athi and draws each key and label, using the measuring helpers and the shared
 * static Padding and HeightRatio.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout
{
    // Fields
    internal static int Padding;
    /// <summary>
    /// Set once by the static constructor below and read by the per-point layout and key sizing;
    /// both values are shared by every caller.
    /// </summary>
    internal static float HeightRatio;

    // Constructors
    static ChartLayout()
    {
        // Pixel inset applied to the legend area in the per-point layout; for example (areaWidth -
        // Padding) / itemWidth with area 300 and item 74 gives 296 / 74 = 4 columns.
        ChartLayout.Padding = 4;
        // Fraction of a row height: it sets the per-point key width (0.4 of the label height), the
        // default marker size, and lets rows overlap by at most 1 - 0.4 = 0.6 of the key height.
        ChartLayout.HeightRatio = 0.4f;
    }

    /// <summary>
    /// Returns the font of the legend entry at index when the entry list is non-empty and that
    /// entry has its own font; a null entry, an entry without a font, or an empty list falls back
    /// to the legend's shared font from view.ajrq().
    /// </summary>
    private static Font GetEntryFont(ChartView view, int index)
    {
        // Checked before ahvh(index) so that a missing or empty entry list goes straight to the
        // shared font.
        if (view.ajrr() != null && view.ajrr().Count > 0)
        {
            ChartDataSeries entry = view.ajrr().ahvh(index);
            if (entry != null && entry.__n6b86b273ff34fce19d6b804e() != null)
            {
                return entry.__n6b86b273ff34fce19d6b804e();
            }
        }
        return view.ajrq().__nb7a56873cd771f2c446d369b();
    }

    /// <summary>
    /// Series on the secondary axis group take their category list from aggy().avlq(); every other
    /// series uses aggy().avls(). The result labels the per-point entries.
    /// </summary>
    private static ArrayList GetCategories(ChartModel model, ChartSeries2 series)
    {
        if (series.avkr() != AxisGroup.Secondary)
        {
            return model.aggy().avls();
        }
        return model.aggy().avlq();
    }

    /// <summary>
    /// Returns the widest width and the tallest height found over all series names, tracked
    /// separately, so the two can come from different texts. Without legend entries each series
    /// name is measured in the legend font. With entries, each series is paired with every entry,
    /// so the work grows as series times entries.
    /// </summary>
    private static SizeF MeasureSeriesNames(RenderContext3 context, ChartView view)
    {
        ChartBuilder seriesList = view.ajrq().athv().aggy();
        SizeF result = new SizeF(0f, 0f);
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = seriesList.avlr(seriesIndex);
            if (view.ajrr() == null || view.ajrr().Count <= 0)
            {
                // No legend entries: only the series name in the shared legend font counts.
                SizeF size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), view.ajrq().__nb7a56873cd771f2c446d369b());
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
                continue;
            }
            for (int entryIndex = 0; entryIndex < view.ajrr().Count; entryIndex++)
            {
                ChartDataSeries entry = view.ajrr().ahvh(entryIndex);
                SizeF entrySize;
                // An entry whose font is missing or has a null Name is measured as the series name
                // in the legend font. Otherwise the string measured is that font's Name, drawn in
                // that same font.
                if (entry == null || entry.__n6b86b273ff34fce19d6b804e() == null || entry.__n6b86b273ff34fce19d6b804e().Name == null)
                {
                    entrySize = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), view.ajrq().__nb7a56873cd771f2c446d369b());
                }
                else
                {
                    entrySize = context.__n5feceb66ffc86f38d952786c(entry.__n6b86b273ff34fce19d6b804e().Name, entry.__n6b86b273ff34fce19d6b804e());
                }
                SizeF nameSize = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), view.ajrq().__nb7a56873cd771f2c446d369b());
                // The larger of the two measurements replaces the running width; for example,
                // running 30, entry 20 and name 40 give 40.
                if (result.Width < entrySize.Width || result.Width < nameSize.Width)
                {
                    result.Width = Math.Max(entrySize.Width, nameSize.Width);
                }
                if (result.Height < entrySize.Height || result.Height < nameSize.Height)
                {
                    result.Height = Math.Max(entrySize.Height, nameSize.Height);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Measures all series names laid side by side: widths add up and the height is the tallest.
    /// For example, names 30×12 and 50×14 give 80×14. Unlike MeasureSeriesNames, entry fonts are
    /// not consulted.
    /// </summary>
    internal static SizeF MeasureSeriesRow(RenderContext3 context, ChartView view)
    {
        ChartBuilder seriesList = view.ajrq().athv().aggy();
        SizeF result = new SizeF(0f, 0f);
        for (int index = 0; index < seriesList.Count; index++)
        {
            ChartSeries2 series = seriesList.avlr(index);
            SizeF size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), view.ajrq().__nb7a56873cd771f2c446d369b());
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// True as soon as one series has both avkf().tcy() and avku() set; an empty list gives false.
    /// GetSeriesKeySize uses this to switch to a fixed key width.
    /// </summary>
    private static bool HasLinedSeries(ChartBuilder seriesList)
    {
        for (int index = 0; index < seriesList.Count; index++)
        {
            ChartSeries2 series = seriesList.avlr(index);
            if (series.avkf().tcy() && series.avku())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The key height equals the tallest series-name height, and the width is that height scaled by
    /// LayoutMetrics.agep. If any series passes HasLinedSeries, the width becomes the fixed
    /// LayoutMetrics.ageo instead.
    /// </summary>
    internal static SizeF GetSeriesKeySize(RenderContext3 context, ChartView view)
    {
        SizeF nameSize = MeasureSeriesNames(context, view);
        float width = nameSize.Height * LayoutMetrics.agep;
        float height = nameSize.Height;
        if (HasLinedSeries(view.ajrq().athv().aggy()))
        {
            width = LayoutMetrics.ageo;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Re-centres an already sized legend (view.ajrq().athj) against the final plot rectangle,
    /// along the edge it sits on. Positions not listed keep their coordinates.
    /// </summary>
    internal static void AlignLegend(ChartView view, Rectangle plotArea)
    {
        Size size = view.ajrq().athj.Size;
        int height = plotArea.Height;
        int width = plotArea.Width;
        int margin = AxisLabelLayout.DefaultMargin;
        int spacing = AxisLabelLayout.ItemSpacing;
        switch (view.__nd4735e3a265e16eee03f5971())
        {
            case GradientStop2.Bottom:
                // Integer centring: plot X 10, width 400 and legend width 100 give X = 10 + 300 /
                // 2 = 160.
                view.ajrq().athj.X = plotArea.X + (width - size.Width) / 2;
                break;

            case GradientStop2.TopRight:
                // Y is moved below the aghd().ahve() element, plus margin and spacing, only when
                // aghd().ahvf() is true; otherwise Y is left as placed.
                if (view.ajrq().athv().aghd().ahvf())
                {
                    view.ajrq().athj.Y = margin + view.ajrq().athv().aghd().ahve().athj.Height + spacing;
                }
                break;

            case GradientStop2.Left:
            case GradientStop2.Right:
                // Left and Right legends are centred vertically on the plot area; their X is left
                // unchanged.
                view.ajrq().athj.Y = plotArea.Y + (height - size.Height) / 2;
                break;

            case GradientStop2.Top:
                view.ajrq().athj.X = plotArea.X + (width - size.Width) / 2;
                // Top centres horizontally and puts the legend under the aghd().ahve() element
                // without checking aghd().ahvf() first.
                view.ajrq().athj.Y = margin + view.ajrq().athv().aghd().ahve().athj.Height + spacing;
                break;
        }
    }

    /// <summary>
    /// Draws one series key in bounds and picks the shape from series flags. When avld() is set it
    /// draws a circle whose diameter is the bounds width. When avku() is clear it draws a square of
    /// the same side. Otherwise it draws an optional horizontal line through the middle plus an
    /// optional centred marker. Fills come from series.avkg() and outlines from the line format.
    /// </summary>
    internal static void DrawSeriesKey(RenderContext3 context, RectangleF bounds, ChartSeries2 series)
    {
        // The width change below is made on the object returned by Clone, not on series.avkf()
        // itself.
        AxisOwner line = (AxisOwner) series.avkf().Clone();
        // Adding 0.5 before rounding pushes thin widths up: 0.75 becomes 1.25 and rounds to 1, and
        // 1.6 becomes 2.1 and rounds to 2. Anything above 2 is then capped at 2 so the key line
        // stays thin.
        int lineWidth = MathHelper3.rcd(Math.Round(line.tcz() + 0.5, 0));
        if (lineWidth > 2)
        {
            lineWidth = 2;
        }
        line.tcx().__n5feceb66ffc86f38d952786c((double) lineWidth);
        if (series.avld())
        {
            float diameter = bounds.Width;
            // The circle is centred vertically in the row; a 10-wide key in a 16-high box at Y 0
            // gets its circle at Y 3.
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.avkg().__n5feceb66ffc86f38d952786c(path);
            line.__n5feceb66ffc86f38d952786c(path);
            return;
        }
        if (!series.avku())
        {
            float side = bounds.Width;
            RectangleF square = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            series.avkg().__n5feceb66ffc86f38d952786c(square);
            line.__n5feceb66ffc86f38d952786c(square);
            return;
        }
        if (series.avkf().tcy())
        {
            // The line is drawn only when the series line format reports tcy(), across the full
            // key width at mid-height.
            line.__n5feceb66ffc86f38d952786c(new PointF(bounds.X, bounds.Y + bounds.Height / 2f), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f));
        }
        if (series.avkh().atgx())
        {
            float x = bounds.X + (bounds.Width / 2f);
            float y = bounds.Y + (bounds.Height / 2f);
            // The marker is capped at bounds.Height × LayoutMetrics.agep so that a large series
            // marker still fits the legend row.
            float maxSize = bounds.Height * LayoutMetrics.agep;
            float markerSize = series.avkh().__nd4735e3a265e16eee03f5971();
            if (markerSize > maxSize)
            {
                markerSize = maxSize;
            }
            series.avkh().atgu(x, y, markerSize);
        }
    }

    /// <summary>
    /// Picks a marker shape. Index -1 gives Diamond, and a Bubble series gives Circle for any other
    /// index. Otherwise shapes repeat every nine indices: index % 9 + 2 selects case 2 to 10, so
    /// index 0 is Square and index 11 gives 2 + 2 = 4, Triangle.
    /// </summary>
    internal static ShapeKind3 GetMarkerKind(ChartSeries2 series, int index)
    {
        if (index == -1)
        {
            return ShapeKind3.Diamond;
        }
        if (series.__n8527a891e224136950ff32ca() == ChartType_Chart.Bubble)
        {
            return ShapeKind3.Circle;
        }
        // C# % keeps the sign, so a negative index other than -1 (for example -3 gives -3 + 2 =
        // -1) matches no case and returns None.
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return ShapeKind3.Square;

            case 3:
                return ShapeKind3.Diamond;

            case 4:
                return ShapeKind3.Triangle;

            case 5:
                return ShapeKind3.Cross;

            case 6:
                return ShapeKind3.Star;

            case 7:
                return ShapeKind3.Circle;

            case 8:
                return ShapeKind3.Plus;

            case 9:
                return ShapeKind3.Dash;

            case 10:
                return ShapeKind3.Dot;
        }
        return ShapeKind3.None;
    }

    /// <summary>
    /// Decides per-point legend mode. It needs a model with exactly one series whose chart type is
    /// in the list below, so types not listed (pie charts, for instance) return false. Then either
    /// the series flag __nb17ef6d19c7a5b1ee83b907c() is set, or the series has points that do not
    /// all share one format. A series with a single point returns false unless the flag is set,
    /// because one point trivially shares its own format.
    /// </summary>
    internal static bool UsesPointLegend(ChartModel model)
    {
        if (model.aggy().Count != 1)
        {
            return false;
        }
        ChartSeries2 series = model.aggy().avlr(0);
        ChartType_Chart[] chartArray = new ChartType_Chart[] {
            ChartType_Chart.Column, ChartType_Chart.Column100PercentStacked, ChartType_Chart.Column3D, ChartType_Chart.Column3D100PercentStacked, ChartType_Chart.Column3DClustered, ChartType_Chart.Column3DStacked, ChartType_Chart.ColumnStacked, ChartType_Chart.Bar, ChartType_Chart.Bar100PercentStacked, ChartType_Chart.Bar3D100PercentStacked, ChartType_Chart.Bar3DClustered, ChartType_Chart.BarStacked,
            ChartType_Chart.Line, ChartType_Chart.Line100PercentStacked, ChartType_Chart.Line100PercentStackedWithDataMarkers, ChartType_Chart.Line3D, ChartType_Chart.LineStacked, ChartType_Chart.LineStackedWithDataMarkers, ChartType_Chart.LineWithDataMarkers, ChartType_Chart.Scatter, ChartType_Chart.ScatterConnectedByCurvesWithDataMarker, ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker, ChartType_Chart.ScatterConnectedByLinesWithDataMarker, ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker,
            ChartType_Chart.Radar, ChartType_Chart.RadarFilled, ChartType_Chart.RadarWithDataMarkers, ChartType_Chart.Bubble, ChartType_Chart.Bubble3D, ChartType_Chart.Cylinder, ChartType_Chart.Cylinder100PercentStacked, ChartType_Chart.CylindricalBar, ChartType_Chart.CylindricalBar100PercentStacked, ChartType_Chart.CylindricalBarStacked, ChartType_Chart.CylindricalColumn3D, ChartType_Chart.CylinderStacked,
            ChartType_Chart.Cone, ChartType_Chart.Cone100PercentStacked, ChartType_Chart.ConeStacked, ChartType_Chart.ConicalBar, ChartType_Chart.ConicalBar100PercentStacked, ChartType_Chart.ConicalBarStacked, ChartType_Chart.ConicalColumn3D, ChartType_Chart.Pyramid, ChartType_Chart.Pyramid100PercentStacked, ChartType_Chart.PyramidBar, ChartType_Chart.PyramidBar100PercentStacked, ChartType_Chart.PyramidBarStacked,
            ChartType_Chart.PyramidColumn3D, ChartType_Chart.PyramidStacked
        };
        int index = 0;
        // Linear search; stopping with index equal to the array length means the chart type was
        // not found.
        while (index < chartArray.Length && series.__n8527a891e224136950ff32ca() != chartArray[index])
        {
            index++;
        }
        if (index == chartArray.Length)
        {
            return false;
        }
        DataPointCollection2 points = series.avkj();
        // The series flag is tested before the point checks, so it decides even when the series
        // has no points.
        if (series.__nb17ef6d19c7a5b1ee83b907c())
        {
            return true;
        }
        if (points.Count <= 0)
        {
            return false;
        }
        return !PointsShareFormat(points);
    }

    /// <summary>
    /// Compares every point against point 0 on three format parts (amhy, amhz and amhx) and returns
    /// false at the first difference. With fewer than two points the loop never runs, point 0 is
    /// never read and the result is true.
    /// </summary>
    private static bool PointsShareFormat(DataPointCollection2 points)
    {
        for (int index = 1; index < points.Count; index++)
        {
            if (!points.aeoa(0).amhy().__n5feceb66ffc86f38d952786c(points.aeoa(index).amhy()))
            {
                return false;
            }
            if (!points.aeoa(0).amhz().__n5feceb66ffc86f38d952786c(points.aeoa(index).amhz()))
            {
                return false;
            }
            if (!points.aeoa(0).amhx().atgu(points.aeoa(index).amhx()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Draws one key and label per data point of series inside view.ajrq().athi. It sizes an item
    /// as key width plus the widest label and derives columns, rows and gaps. Then it chooses
    /// between one single row (when all keys and labels fit across) and a grid, and draws points in
    /// order until one would fall below the area. Labels are category texts when available,
    /// otherwise 1-based point numbers.
    /// </summary>
    internal static void DrawPointLegend(RenderContext3 context, ChartView view, ChartSeries2 series)
    {
        // These calls on the legend and model run before any measuring, in this order, so the
        // measurements below see whatever state they leave.
        view.ajrq().atie();
        ChartModel model = view.ajrq().athv();
        model.__n4a44dc15364204a80fe80e90();
        DataPointCollection2 points = series.avkj();
        model.agha().__n2c624232cdd221771294dfbb();
        view.ajrq().atij();
        SizeF keySize = GetSeriesKeySize(context, view);
        SizeF textSize = MeasurePointLabels(context, view, series);
        // Item width and row height are truncated to whole pixels.
        int itemWidth = (int)(keySize.Width + textSize.Width);
        float lineHeight = keySize.Height > textSize.Height ? keySize.Height : textSize.Height;
        int rowHeight = (int)lineHeight;
        int areaWidth = view.ajrq().athi.Width;
        int areaHeight = view.ajrq().athi.Height;
        int columns = (areaWidth - Padding) / itemWidth;
        // At least one column is kept even when a single item is wider than the area.
        if (columns <= 0)
        {
            columns = 1;
        }
        int rows = MathHelper3.rcc((float)points.Count / (float)columns);
        int labelGap = view.ajrv();
        // Integer division happens before conversion to float: (300 - 74 × 4) / 4 gives 1, not 1.0
        // from exact division.
        float horizontalGap = (areaWidth - itemWidth * columns) / columns;
        if (horizontalGap < 0f)
        {
            horizontalGap = 0f;
        }
        // Free height per row after removing 2 × Padding and the label heights, truncated. A
        // negative gap is allowed but limited to 0.6 of the key height; a 20-high key allows at
        // most -12, so rows overlap rather than spill out.
        float verticalGap = (int)((areaHeight - 2 * Padding - textSize.Height * rows) / rows);
        if (verticalGap < 0f && -verticalGap > keySize.Height * (1f - HeightRatio))
        {
            verticalGap = -keySize.Height * (1f - HeightRatio);
        }
        bool centerColumns = false;
        SizeF rowSize = MeasurePointRow(context, view, series);
        // Width of one row holding every key plus every label side by side; it decides single-row
        // versus grid layout.
        int totalWidth = (int)(keySize.Width * points.Count + rowSize.Width);
        if (totalWidth > areaWidth - Padding * 2)
        {
            // Only when the area is at most one row tall is the grid collapsed to one row. The
            // item width is then re-measured from the first label alone, since MeasurePointLabels
            // is given count 1.
            if (areaHeight / rowHeight <= 1)
            {
                rows = 1;
                SizeF singleRowSize = MeasurePointLabels(context, view, series, rows);
                itemWidth = (int)(keySize.Width + singleRowSize.Width);
                int spare = (areaWidth - itemWidth * columns) / columns;
                horizontalGap = spare > 1 ? spare : 1;
                // With two columns the spare width is split into three gaps (left, middle, right)
                // so the pair sits centred.
                if (columns == 2)
                {
                    int centered = (areaWidth - itemWidth * columns) / (columns + 1);
                    horizontalGap = centered > 1 ? centered : 1;
                    centerColumns = true;
                }
            }
        }
        else
        {
            columns = 1;
            rows = 1;
            // Single row: the spare width is shared per point with a minimum of 1; for example
            // (300 - 8 - 200) / 4 = 23.
            int spare = (areaWidth - Padding * 2 - totalWidth) / points.Count;
            horizontalGap = spare > 1 ? spare : 1;
            // The whole free height becomes the gap, so adding half of it to top below centres the
            // single row vertically.
            verticalGap = (int)((areaHeight - textSize.Height * rows) / rows);
        }
        float left = view.ajrq().athi.X + Padding;
        float top = view.ajrq().athi.Y;
        if (centerColumns)
        {
            // Centred two-column layout starts one full gap in; otherwise half a gap is used as
            // the left inset.
            left += horizontalGap;
        }
        else
        {
            left += horizontalGap / 2f;
        }
        top += verticalGap / 2f;
        ArrayList categories = GetCategories(model, series);
        int areaTop = view.ajrq().athi.Y;
        int areaBottom = view.ajrq().athi.Y + view.ajrq().athi.Height;
        // number is 1-based so that the fallback label is the point's position counted from 1.
        for (int number = 1; number <= points.Count; number++)
        {
            // Drawing stops once more than 60% of the next key would fall below the area bottom.
            if (top + keySize.Height * (1f - HeightRatio) > areaBottom)
            {
                return;
            }
            // A top pushed outside the area, for instance by a negative gap, is reset to the area
            // top.
            if (top < areaTop || top >= areaBottom)
            {
                top = areaTop;
            }
            RectangleF keyBounds = new RectangleF(left, top, keySize.Width, keySize.Height);
            // Each label may use its column's share of the padded area width.
            float labelWidth = (areaWidth - Padding) / columns;
            float labelHeight = textSize.Height;
            if (top + keySize.Height > areaBottom)
            {
                // A label that would cross the area bottom is shortened by the overflow.
                labelHeight -= top + keySize.Height - areaBottom;
            }
            RectangleF labelBounds = new RectangleF(left + keySize.Width + labelGap, top, labelWidth, labelHeight);
            // A label whose rounded bottom reaches the area bottom is skipped unless its height is
            // exactly twice the key height. The continue also skips the advance of left and top
            // further down.
            if ((int)(top + 0.5) + (int)(labelHeight + 0.5) >= areaBottom && keySize.Height * 2f != labelHeight)
            {
                continue;
            }
            DrawPointKey(context, keyBounds, series, number - 1);
            string text = number.ToString();
            // A point with a matching category shows the formatted category. When categories exist
            // but run out before the points do, the fixed string from TextLineFormatCollection.b
            // is shown. With no categories the number stays.
            if (number - 1 < categories.Count)
            {
                text = FormatCategory((IValueHolder)(ListItem)categories[number - 1], model.__n9f14025af0065b30e47e23eb());
            }
            else if (categories.Count != 0)
            {
                text = TextLineFormatCollection.b("⼎", 19);
            }
            Font font = GetEntryFont(view, number - 1);
            SizeF measured = context.__n5feceb66ffc86f38d952786c(text, font);
            // The label is drawn in the entry font and the legend's colour from view.ajrq(),
            // inside labelBounds, so long text is confined to the column share.
            context.__n5feceb66ffc86f38d952786c(text, font, (Brush)new SolidBrush(view.ajrq().__n4e07408562bedb8b60ce05c1()), labelBounds);
            // Grid advance: move right by item width plus gap, and after every columns-th point
            // return to the left edge and move down.
            if (totalWidth > areaWidth - Padding)
            {
                left += itemWidth;
                left += horizontalGap;
                if (number % columns == 0)
                {
                    left = view.ajrq().athi.X + Padding + horizontalGap / 2f;
                    // When all category rows fit the area height, rows are spaced evenly over it;
                    // for example area 120 with 4 categories of 14-high text gives top += 30.
                    // Otherwise rows advance by text height plus vertical gap.
                    if (categories != null && categories.Count > 0 && !(textSize.Height * categories.Count > areaHeight))
                    {
                        top += areaHeight / categories.Count;
                    }
                    else
                    {
                        top += textSize.Height + verticalGap;
                    }
                }
            }
            else
            {
                // Single-row advance uses the measured width of this label, not the shared item
                // width, so short labels pack tighter.
                left += keySize.Width + measured.Width;
                left += horizontalGap;
            }
        }
    }

    /// <summary>
    /// Draws the key for one data point using that point's own formats. A null point falls back to
    /// series.avjz(). The shape is chosen as in DrawSeriesKey: a circle when avld() is set, a band
    /// when avku() is clear, otherwise a line and marker.
    /// </summary>
    internal static void DrawPointKey(RenderContext3 context, RectangleF bounds, ChartSeries2 series, int index)
    {
        DataPoint point = series.avkj().aeoa(index);
        if (point == null)
        {
            point = series.avjz();
        }
        if (series.avld())
        {
            // The circle diameter comes from the series (avkb()...ajrw()), not from the bounds,
            // and is centred vertically the same way.
            float diameter = series.avkb().__n19581e27de7ced00ff1ce50b().ajrw();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            // The point's amhy() format fills the shape and amhz() outlines it, so each point's
            // key matches that point's look.
            point.amhy().__n5feceb66ffc86f38d952786c(path);
            point.amhz().__n5feceb66ffc86f38d952786c(path);
            return;
        }
        if (!series.avku())
        {
            float width = bounds.Width;
            // The band is half the row height and vertically centred; a 20-high row gives a
            // 10-high band starting 5 below the top.
            float height = bounds.Height / 2f;
            RectangleF band = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            point.amhy().__n5feceb66ffc86f38d952786c(band);
            point.amhz().__n5feceb66ffc86f38d952786c(band);
            return;
        }
        if (series.avkf().tcy())
        {
            // The line is drawn only if the series line format reports tcy(), but with the point's
            // own amhz() format.
            point.amhz().__n5feceb66ffc86f38d952786c(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        if (point.amhx().atgx())
        {
            float x = bounds.X + bounds.Width / 2f;
            float y = bounds.Y + bounds.Height / 2f;
            float markerSize;
            // Marker size rules: a zero series size gives 0.4 × height; a size up to 0.4 × height
            // is kept. A larger size grows from 0.4 × height by the ratio of marker size to
            // series.avkb().aggu().__nef2d127de37b942baad06145(), capped at 1, so the marker never
            // passes 0.8 × height. For example, a 20-high row with a ratio of 1 or more gives 16.
            if (series.avkh().__nd4735e3a265e16eee03f5971() == 0)
            {
                markerSize = bounds.Height * HeightRatio;
            }
            else if (series.avkh().__nd4735e3a265e16eee03f5971() <= bounds.Height * HeightRatio)
            {
                markerSize = series.avkh().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                float ratio = series.avkh().__nd4735e3a265e16eee03f5971() / series.avkb().aggu().__nef2d127de37b942baad06145();
                if (ratio > 1f)
                {
                    ratio = 1f;
                }
                markerSize = bounds.Height * HeightRatio * (1f + ratio);
            }
            point.amhx().atgu(x, y, markerSize);
        }
    }

    /// <summary>
    /// Returns the widest width and the tallest height over all per-point labels, tracked
    /// separately. If there are fewer categories than points, every point is measured as the same
    /// fixed string in the legend font. Otherwise each category text is measured in that entry's
    /// font. With no categories, the numbers 1 to point count are measured in the legend font.
    /// </summary>
    internal static SizeF MeasureLargestPointLabel(RenderContext3 context, ChartView view, ChartSeries2 series)
    {
        DataPointCollection2 points = series.avkj();
        SizeF result = new SizeF(0f, 0f);
        ChartModel model = view.ajrq().athv();
        ArrayList categories = GetCategories(model, series);
        if (categories.Count > 0)
        {
            for (int index = 0; index < points.Count; index++)
            {
                SizeF size;
                // Only the first points.Count categories are read, so extra categories beyond the
                // points are ignored.
                if (categories.Count < points.Count)
                {
                    size = context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("⠇", 12), view.ajrq().__nb7a56873cd771f2c446d369b());
                }
                else
                {
                    ListItem item = (ListItem)categories[index];
                    string text = FormatCategory((IValueHolder)item, model.__n9f14025af0065b30e47e23eb());
                    size = context.__n5feceb66ffc86f38d952786c(text, GetEntryFont(view, index));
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
                SizeF size = context.__n5feceb66ffc86f38d952786c(number.ToString(), view.ajrq().__nb7a56873cd771f2c446d369b());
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
    /// Measures the labels of every point of the series.
    /// </summary>
    internal static SizeF MeasurePointLabels(RenderContext3 context, ChartView view, ChartSeries2 series)
    {
        return MeasurePointLabels(context, view, series, series.avkj().Count);
    }

    /// <summary>
    /// Like MeasureLargestPointLabel, but only the first count labels are measured. Category texts
    /// may wrap at the legend width (view.ajrq().athj.Width), and the returned width never exceeds
    /// that width.
    /// </summary>
    internal static SizeF MeasurePointLabels(RenderContext3 context, ChartView view, ChartSeries2 series, int count)
    {
        DataPointCollection2 points = series.avkj();
        SizeF result = new SizeF(0f, 0f);
        ChartModel model = view.ajrq().athv();
        ArrayList categories = GetCategories(model, series);
        if (categories.Count > 0)
        {
            for (int index = 0; index < count; index++)
            {
                SizeF size;
                if (categories.Count < points.Count)
                {
                    size = context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("★", 10), view.ajrq().__nb7a56873cd771f2c446d369b());
                }
                else
                {
                    ListItem item = (ListItem)categories[index];
                    string text = FormatCategory((IValueHolder)item, model.__n9f14025af0065b30e47e23eb());
                    size = MeasureWrapped(context, text, view.ajrq().athj.Width, GetEntryFont(view, index));
                }
                if (result.Width < size.Width)
                {
                    // The width is clamped to the legend width because MeasureWrapped returns the
                    // unwrapped width.
                    result.Width = view.ajrq().athj.Width < size.Width ? view.ajrq().athj.Width : size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int number = 1; number <= count; number++)
            {
                SizeF size = context.__n5feceb66ffc86f38d952786c(number.ToString(), view.ajrq().__nb7a56873cd771f2c446d369b());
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
    /// Estimates the height of text wrapped at maxWidth. Text that fits on one line is returned as
    /// measured. Otherwise words split on spaces are added greedily with the separator from
    /// TextLineFormatCollection.b. Each overflow starts a new line beginning with the word that
    /// overflowed, and only the height is multiplied by the line count. For example, three words
    /// where only the third overflows give 2 lines and double the height, while the width stays the
    /// single-line width.
    /// </summary>
    private static SizeF MeasureWrapped(RenderContext3 context, string text, int maxWidth, Font font)
    {
        int lines = 1;
        SizeF size = context.__n5feceb66ffc86f38d952786c(text, font);
        if (!(size.Width > maxWidth))
        {
            return size;
        }
        // Splitting on single spaces means consecutive spaces give empty words, which are still
        // appended and measured.
        string[] words = text.Split(new char[] { ' ' });
        string line = "";
        for (int index = 0; index < words.Length; index++)
        {
            line = line + words[index] + TextLineFormatCollection.b("⼎", 19);
            if (index == words.Length - 1)
            {
                // The separator appended after the last word is cut off by one character before
                // that final measurement.
                line = line.Substring(0, line.Length - 1);
            }
            SizeF lineSize = context.__n5feceb66ffc86f38d952786c(line, font);
            // A single word wider than maxWidth still adds just one line; it is not broken.
            if (lineSize.Width > maxWidth)
            {
                line = words[index] + TextLineFormatCollection.b("⼎", 19);
                lines++;
            }
        }
        size.Height = size.Height * lines;
        return size;
    }

    /// <summary>
    /// Builds the label for a possibly multi-level category. It walks up the parent chain from
    /// __ne7f6c011776e8db7cd330b54() and puts each ancestor's formatted value in front with the
    /// separator from TextLineFormatCollection.b. Levels A &gt; B &gt; C give A, B and C in that
    /// order, joined by the separator, with the leaf last.
    /// </summary>
    private static string FormatCategory(IValueHolder item, bool date1904)
    {
        string text = FormatValue(item, date1904);
        while (item.__ne7f6c011776e8db7cd330b54() != null)
        {
            item = item.__ne7f6c011776e8db7cd330b54();
            text = FormatValue(item, date1904) + TextLineFormatCollection.b("\uDDFC", 1) + text;
        }
        return text;
    }

    private static string FormatValue(IValueHolder item, bool date1904)
    {
        string format = item.__nd4735e3a265e16eee03f5971();
        if (item.__n4e07408562bedb8b60ce05c1())
        {
            double serial = Convert.ToDouble(item.__n5feceb66ffc86f38d952786c());
            DateTime date = MathHelper3.rcb(serial, date1904);
            return DateFormatter.agds((object)date, format, false);
        }
        return DateFormatter.agds(item.__n5feceb66ffc86f38d952786c(), format, false);
    }

    /// <summary>
    /// Measures all per-point labels laid side by side: widths add up and the height is the
    /// tallest. With categories the loop runs over categories, not points, so surplus categories
    /// add width. Without categories the point numbers are measured in each entry's font.
    /// </summary>
    internal static SizeF MeasurePointRow(RenderContext3 context, ChartView view, ChartSeries2 series)
    {
        ChartModel model = view.ajrq().athv();
        DataPointCollection2 points = series.avkj();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories = GetCategories(model, series);
        if (categories.Count > 0)
        {
            for (int index = 0; index < categories.Count; index++)
            {
                SizeF size;
                if (categories.Count < points.Count)
                {
                    size = context.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("★", 10), view.ajrq().__nb7a56873cd771f2c446d369b());
                }
                else
                {
                    ListItem item = (ListItem)categories[index];
                    string text = FormatCategory((IValueHolder)item, model.__n9f14025af0065b30e47e23eb());
                    size = context.__n5feceb66ffc86f38d952786c(text, GetEntryFont(view, index));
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
                SizeF size = context.__n5feceb66ffc86f38d952786c(number.ToString(), GetEntryFont(view, number - 1));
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
    /// The per-point key is as tall as the tallest label and 0.4 of that height wide; a 15-high
    /// label gives a 6 × 15 key.
    /// </summary>
    internal static SizeF GetPointKeySize(RenderContext3 context, ChartView view, ChartSeries2 series)
    {
        SizeF labelSize = MeasureLargestPointLabel(context, view, series);
        float width = labelSize.Height * HeightRatio;
        float height = labelSize.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Computes the per-point legend box. When view.ajrq().__n4fc82b26aecb47d2868c4efb() is false,
    /// the stored size athz() is returned unchanged. Top and Bottom legends use one row if
    /// everything fits, otherwise a grid. Other positions stack one point per line. The height is
    /// finally capped to the chart height from aggu() minus two margins.
    /// </summary>
    internal static Size GetPointLegendSize(RenderContext3 context, ChartView view, ChartSeries2 series)
    {
        if (!view.ajrq().__n4fc82b26aecb47d2868c4efb())
        {
            return view.ajrq().athz();
        }
        DataPointCollection2 points = series.avkj();
        GradientStop2 position = view.__nd4735e3a265e16eee03f5971();
        int width;
        int height;
        if (position == GradientStop2.Top || position == GradientStop2.Bottom)
        {
            SizeF keySize = GetSeriesKeySize(context, view);
            SizeF labelSize = MeasureLargestPointLabel(context, view, series);
            // Item width is key plus widest label, rounded up by the +1 after truncation.
            int itemWidth = (int)(keySize.Width + labelSize.Width) + 1;
            // Available width is the chart width from aggu() minus a margin on each side and one
            // Padding.
            int availableWidth = view.ajrq().athv().aggu().__n4b227777d4dd1fc61c6f884f() - 2 * AxisLabelLayout.DefaultMargin - Padding;
            int columns = availableWidth / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF rowSize = MeasurePointRow(context, view, series);
            int rowWidth = (int)(keySize.Width * series.avkj().Count + rowSize.Width) + 1;
            if (rowWidth > availableWidth)
            {
                // In the grid case the rows come from points per column count, and the column
                // count is recomputed from rows so that the width covers only the columns actually
                // used.
                int rows = MathHelper3.rcc((double)series.avkj().Count / (double)columns);
                int usedColumns = MathHelper3.rcc((double)series.avkj().Count / (double)rows);
                width = Padding + usedColumns * itemWidth;
                height = rows * (int)rowSize.Height + 2 * Padding;
            }
            else
            {
                width = Padding + rowWidth;
                height = (int)rowSize.Height + 2 * Padding;
            }
        }
        else
        {
            SizeF keySize = GetSeriesKeySize(context, view);
            SizeF labelSize = MeasureLargestPointLabel(context, view, series);
            width = (int)(Padding + keySize.Width + labelSize.Width) + 1;
            // Vertical layout: one label height per point plus 2 × Padding; 5 points of 14-high
            // labels give 14 + 8 + 4 × 14 = 78.
            height = (int)(labelSize.Height + 2 * Padding + (points.Count - 1) * labelSize.Height);
            // The width is capped to model.__n5feceb66ffc86f38d952786c().
            if (width > view.ajrq().athv().__n5feceb66ffc86f38d952786c())
            {
                width = view.ajrq().athv().__n5feceb66ffc86f38d952786c();
            }
        }
        int maxHeight = view.ajrq().athv().aggu().__nef2d127de37b942baad06145() - 2 * AxisLabelLayout.DefaultMargin;
        if (height > maxHeight)
        {
            height = maxHeight;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes the per-point legend, places it for its position inside the chart area given by
    /// model.__n7902699be42c8a8e46fbbb45(), and writes the result to view.ajrq().athj. It shrinks
    /// plotArea by the legend size plus spacing on the side it takes: Bottom reduces height, Right
    /// and TopRight reduce width, Left shifts X and reduces width, Top shifts Y and reduces height.
    /// Custom leaves plotArea alone. Returns the legend's top-left corner.
    /// </summary>
    internal static Point PlacePointLegend(RenderContext3 context, ChartView view, ChartSeries2 series, ref Rectangle plotArea)
    {
        ChartModel model = view.ajrq().athv();
        float x = 0f;
        float y = 0f;
        Size size = GetPointLegendSize(context, view, series);
        int margin = AxisLabelLayout.DefaultMargin;
        int spacing = AxisLabelLayout.ItemSpacing;
        view.ajrq().athj.Size = size;
        switch (view.__nd4735e3a265e16eee03f5971())
        {
            case GradientStop2.Bottom:
                x = (model.__n5feceb66ffc86f38d952786c() - size.Width) / 2;
                y = model.__n7902699be42c8a8e46fbbb45().Bottom - margin - size.Height;
                plotArea.Height -= size.Height + spacing;
                break;

            case GradientStop2.TopRight:
                x = model.__n7902699be42c8a8e46fbbb45().Right - margin - size.Width;
                // TopRight drops below the aghd().ahve() element only when aghd().ahvf() is true;
                // otherwise it sits one margin from the top.
                if (view.ajrq().athv().aghd().ahvf())
                {
                    y = model.__n7902699be42c8a8e46fbbb45().Y + margin + view.ajrq().athv().aghd().ahve().athj.Height + spacing;
                }
                else
                {
                    y = model.__n7902699be42c8a8e46fbbb45().Y + margin;
                }
                plotArea.Width -= size.Width + spacing;
                break;

            case GradientStop2.Left:
                x = model.__n7902699be42c8a8e46fbbb45().X + margin;
                y = (model.__nc6f3ac57944a531490cd3990() - size.Height) / 2;
                plotArea.X += size.Width + spacing;
                plotArea.Width -= size.Width + spacing;
                break;

            case GradientStop2.Custom:
                // Custom coordinates are stored scaled by 4000 relative to the chart area; for
                // example 1000 with an area width of 800 gives x = 200.
                x = view.ajrq().__ne7f6c011776e8db7cd330b54() * model.__n7902699be42c8a8e46fbbb45().Width / 4000;
                y = view.ajrq().__n7902699be42c8a8e46fbbb45() * model.__n7902699be42c8a8e46fbbb45().Height / 4000;
                break;

            case GradientStop2.Right:
                x = model.__n7902699be42c8a8e46fbbb45().Right - margin - size.Width;
                y = (model.__nc6f3ac57944a531490cd3990() - size.Height) / 2;
                plotArea.Width -= size.Width + spacing;
                break;

            case GradientStop2.Top:
                x = (model.__n5feceb66ffc86f38d952786c() - size.Width) / 2;
                y = model.__n7902699be42c8a8e46fbbb45().Y + margin + view.ajrq().athv().aghd().ahve().athj.Height + spacing;
                plotArea.Y += size.Height + spacing;
                plotArea.Height -= size.Height + spacing;
                break;
        }
        // Coordinates are truncated to whole pixels before being stored and returned.
        view.ajrq().athj.X = (int)x;
        view.ajrq().athj.Y = (int)y;
        view.ajrq().athj.Size = size;
        return new Point(view.ajrq().athj.X, view.ajrq().athj.Y);
    }

    /// <summary>
    /// Same placement as PlacePointLegend, but sized by GetLegendSize and positioned against the
    /// chart width and height from the origin. TopRight also moves plotArea down and reduces its
    /// height, besides reducing its width. Custom uses view.ajrq().atic() and atid() as stored,
    /// without scaling.
    /// </summary>
    internal static Point PlaceLegend(RenderContext3 context, ChartView view, ref Rectangle plotArea)
    {
        float x = 0f;
        float y = 0f;
        // Sizing runs first because GetLegendSize also sets the view's bool through
        // __n5feceb66ffc86f38d952786c, which other code can read.
        Size size = GetLegendSize(context, view);
        int chartHeight = view.ajrq().athv().__nc6f3ac57944a531490cd3990();
        int chartWidth = view.ajrq().athv().__n5feceb66ffc86f38d952786c();
        int margin = AxisLabelLayout.DefaultMargin;
        int spacing = AxisLabelLayout.ItemSpacing;
        switch (view.__nd4735e3a265e16eee03f5971())
        {
            case GradientStop2.Bottom:
                x = (chartWidth - size.Width) / 2;
                y = chartHeight - margin - size.Height;
                plotArea.Height -= size.Height + spacing;
                break;

            case GradientStop2.TopRight:
                x = chartWidth - margin - size.Width;
                if (view.ajrq().athv().aghd().ahvf())
                {
                    y = margin + view.ajrq().athv().aghd().ahve().athj.Height + spacing;
                }
                else
                {
                    y = margin;
                }
                plotArea.Width -= size.Width + spacing;
                plotArea.Y += size.Height + spacing;
                plotArea.Height -= size.Height + spacing;
                break;

            case GradientStop2.Left:
                x = margin;
                y = (chartHeight - size.Height) / 2;
                plotArea.X += size.Width + spacing;
                plotArea.Width -= size.Width + spacing;
                break;

            case GradientStop2.Custom:
                x = view.ajrq().atic();
                y = view.ajrq().atid();
                break;

            case GradientStop2.Right:
                x = chartWidth - margin - size.Width;
                y = (chartHeight - size.Height) / 2;
                plotArea.Width -= size.Width + spacing;
                break;

            case GradientStop2.Top:
                x = (chartWidth - size.Width) / 2;
                y = margin + view.ajrq().athv().aghd().ahve().athj.Height + spacing;
                plotArea.Y += size.Height + spacing;
                plotArea.Height -= size.Height + spacing;
                break;
        }
        view.ajrq().athj.X = (int)x;
        view.ajrq().athj.Y = (int)y;
        view.ajrq().athj.Size = size;
        return new Point(view.ajrq().athj.X, view.ajrq().athj.Y);
    }

    /// <summary>
    /// Computes the legend box for item entries. When __n4fc82b26aecb47d2868c4efb() is false, the
    /// stored size is returned and only the view's bool is set: false for Top and Bottom, true for
    /// TopRight, Left and Right. Otherwise side positions (and Custom when
    /// __ne629fa6598d732768f7c726b() is true) stack entries vertically within one third of the
    /// chart width. Top, Bottom and other Custom legends use one row or a grid limited to about
    /// half the chart height.
    /// </summary>
    internal static Size GetLegendSize(RenderContext3 context, ChartView view)
    {
        SizeF keySize = GetEntryKeySize(context, view);
        ChartModel model = view.ajrq().athv();
        LabelBounds bounds = view.ajrq();
        if (!bounds.__n4fc82b26aecb47d2868c4efb())
        {
            Size currentSize = bounds.athz();
            switch (view.__nd4735e3a265e16eee03f5971())
            {
                case GradientStop2.Bottom:
                case GradientStop2.Top:
                    view.__n5feceb66ffc86f38d952786c(false);
                    break;

                case GradientStop2.TopRight:
                case GradientStop2.Left:
                case GradientStop2.Right:
                    view.__n5feceb66ffc86f38d952786c(true);
                    break;
            }
            return currentSize;
        }
        int margin = view.ajru();
        int spacing = view.ajrv();
        int entryCount = view.ajrr().ahvh();
        GradientStop2 position = view.__nd4735e3a265e16eee03f5971();
        int width;
        int height;
        // Vertical layout: width is margin + key + widest entry, and height is 2 × margin + count
        // × (entry height + spacing). Margin 5, key 10 and entry 60 give width 75; 4 entries of 14
        // with spacing 2 give height 10 + 64 = 74.
        if (position != GradientStop2.Top && position != GradientStop2.Bottom && (position != GradientStop2.Custom || view.__ne629fa6598d732768f7c726b()))
        {
            view.__n5feceb66ffc86f38d952786c(true);
            int maxHeight = model.aggu().__nef2d127de37b942baad06145() - 2 * AxisLabelLayout.DefaultMargin;
            int maxWidth = model.__n5feceb66ffc86f38d952786c() / 3;
            SizeF limit = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF entrySize = MeasureWidestEntry(context, view, limit);
            width = MathHelper3.rcc(margin + keySize.Width + entrySize.Width);
            height = MathHelper3.rcc(2 * margin + entryCount * (entrySize.Height + spacing));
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
        // Row layout limit: chart width minus two margins across, and half the chart height minus
        // a margin down.
        SizeF rowLimit = new SizeF((float)(model.__n5feceb66ffc86f38d952786c() - 2 * AxisLabelLayout.DefaultMargin), (float)(model.aggu().__nef2d127de37b942baad06145() / 2 - AxisLabelLayout.DefaultMargin));
        SizeF widestEntry = MeasureWidestEntry(context, view, rowLimit);
        int columnWidth = MathHelper3.rcc(keySize.Width + widestEntry.Width);
        int availableWidth = MathHelper3.rce((double)rowLimit.Width) - margin;
        int columns = availableWidth / columnWidth;
        if (columns == 0)
        {
            columns = 1;
        }
        SizeF rowSize = MeasureEntryRow(context, view, rowLimit);
        int rowWidth = MathHelper3.rcc(keySize.Width * entryCount + rowSize.Width);
        // When the full row is wider than the available width, a grid of columnWidth columns is
        // used. Its height is rows × (entry height + spacing) + 2 × margin.
        if (rowWidth > availableWidth)
        {
            view.__n5feceb66ffc86f38d952786c(false);
            width = margin + columns * columnWidth + spacing;
            height = MathHelper3.rcc((float)entryCount / (float)columns) * (MathHelper3.rcc(widestEntry.Height) + spacing) + 2 * margin;
            int halfHeight = model.aggu().__nef2d127de37b942baad06145() / 2 - AxisLabelLayout.DefaultMargin;
            if (height > halfHeight)
            {
                int fittedHeight = 0;
                int shown = 0;
                // When the grid is taller than half the chart, heights are tried in whole rows
                // (columns entries at a time) until the height passes the limit or all entries are
                // covered. The height found is kept if it covers every entry or hits the limit
                // exactly. If it overshot, one row is dropped, so only complete rows that fit are
                // kept.
                while (fittedHeight <= halfHeight && shown <= entryCount)
                {
                    fittedHeight = MathHelper3.rcc((float)shown / (float)columns) * (MathHelper3.rcc(widestEntry.Height) + spacing) + 2 * margin;
                    shown += columns;
                }
                if (shown >= entryCount || fittedHeight == halfHeight)
                {
                    height = fittedHeight;
                }
                else if (fittedHeight > halfHeight)
                {
                    height = fittedHeight - (MathHelper3.rcc(widestEntry.Height) + spacing);
                }
            }
        }
        else
        {
            view.__n5feceb66ffc86f38d952786c(false);
            // Single-row width adds 2 × spacing per entry on top of the 2 × spacing that
            // MeasureEntryRow already included in each entry width.
            width = margin + rowWidth + spacing * 2 * entryCount;
            height = MathHelper3.rcc(rowSize.Height + 2 * margin);
        }
        // Whatever the layout, the height never exceeds the chart height from aggu() minus two
        // margins.
        if (height > model.aggu().__nef2d127de37b942baad06145() - 2 * AxisLabelLayout.DefaultMargin)
        {
            height = model.aggu().__nef2d127de37b942baad06145() - 2 * AxisLabelLayout.DefaultMargin;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Measures the entry texts as one row: each is measured by TextMeasurer2.aemo within limit in
    /// the legend font and widened by 2 × spacing. Widths add up and the height is the tallest.
    /// Entries whose __n5feceb66ffc86f38d952786c() flag is set are left out.
    /// </summary>
    internal static SizeF MeasureEntryRow(RenderContext3 context, ChartView view, SizeF limit)
    {
        ItemList entries = view.ajrr();
        SizeF result = new SizeF(0f, 0f);
        int spacing = view.ajrv();
        for (int index = 0; index < entries.Count; index++)
        {
            string text = entries.ahvh(index).bauc();
            if (entries.ahvh(index).__n5feceb66ffc86f38d952786c())
            {
                continue;
            }
            SizeF size = TextMeasurer2.aemo(context, text, view.ajrq().__nb7a56873cd771f2c446d369b(), limit);
            size.Width += 2 * spacing;
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// When the entry list flag is set, the stored key size view.ajry() is used. Otherwise the key
    /// is view.ajrw() wide and one legend line (atih()) tall.
    /// </summary>
    internal static SizeF GetEntryKeySize(RenderContext3 context, ChartView view)
    {
        if (view.ajrr().__n5feceb66ffc86f38d952786c())
        {
            return view.ajry();
        }
        return new SizeF((float)view.ajrw(), view.ajrq().atih());
    }

    /// <summary>
    /// Same measuring as MeasureEntryRow, with the same padding and the same skipped entries, but
    /// it keeps the widest single entry instead of the sum.
    /// </summary>
    internal static SizeF MeasureWidestEntry(RenderContext3 context, ChartView view, SizeF limit)
    {
        ItemList entries = view.ajrr();
        SizeF result = new SizeF(0f, 0f);
        int spacing = view.ajrv();
        for (int index = 0; index < entries.Count; index++)
        {
            ChartDataSeries entry = entries.ahvh(index);
            if (entry.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }
            SizeF size = TextMeasurer2.aemo(context, entry.bauc(), view.ajrq().__nb7a56873cd771f2c446d369b(), limit);
            size.Width += 2 * spacing;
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
    /// Draws item entries inside view.ajrq().athi in the order given by view.ajrr() for view.ajrt()
    /// and reverse. First it tries one row, narrowing keys pixel by pixel to make it fit; if that
    /// fails it uses a grid sized from the widest entry. Row gaps are then held to a minimum that
    /// depends on whether entries wrap, and each key and text is drawn. Drawing stops at the first
    /// entry starting below the area.
    /// </summary>
    internal static void DrawLegend(RenderContext3 context, ChartView view, bool reverse, ChartSeries2 series)
    {
        view.ajrq().atie();
        ArrayList entries = view.ajrr().__n5feceb66ffc86f38d952786c(view.ajrt(), reverse);
        int entryCount = entries.Count;
        ChartModel model = view.ajrq().athv();
        view.ajrq().atij();
        // Wrapped entry text may use at most a third of the chart height.
        float maxEntryHeight = model.__nc6f3ac57944a531490cd3990() / 3f;
        SizeF keySize = GetEntryKeySize(context, view);
        int margin = view.ajru();
        int spacing = view.ajrv();
        float singleLineGap = view.ajrz();
        float multiLineGap = view.ajsa();
        int lineCount = 1;
        int areaWidth = view.ajrq().athi.Width;
        int areaHeight = view.ajrq().athi.Height;
        float columnGap;
        float rowGap;
        SizeF entrySize = SizeF.Empty;
        int columnWidth = 0;
        SizeF entryLimit = SizeF.Empty;
        // The row is measured against the whole chart size, so the entry texts are not wrapped
        // here.
        SizeF rowSize = MeasureEntryRow(context, view, new SizeF((float)model.__n5feceb66ffc86f38d952786c(), (float)model.__nc6f3ac57944a531490cd3990()));
        int rowWidth = (int)(keySize.Width * entryCount + rowSize.Width);
        float keyWidth = keySize.Width;
        // Key narrowing: with 5 entries, 280 of text, key 10 and room 305, rowWidth falls 330, 325
        // … 305, so the key ends 5 wide. The loop stops at width below 3 or when the entry list
        // flag is set.
        while (rowWidth > areaWidth - margin && keyWidth >= 3f && !view.ajrr().__n5feceb66ffc86f38d952786c())
        {
            keyWidth--;
            rowWidth = (int)(keyWidth * entryCount + rowSize.Width);
        }
        bool singleRow = false;
        // Keys narrowed below 4 pull the default spacing of 4 in to keyWidth - 1; a 3-wide key
        // gives spacing 2.
        if (keyWidth < 4f && spacing == 4)
        {
            spacing = (int)keyWidth - 1;
        }
        int columns;
        int rows;
        if (rowWidth <= areaWidth - margin)
        {
            columns = entryCount;
            rows = 1;
            // Single row: the leftover width is split into columns + 1 gaps so entries spread
            // across. Row gap comes from view.__n6b86b273ff34fce19d6b804e() times the row count.
            columnGap = (float)(areaWidth - margin - rowWidth) / (float)(columns + 1);
            rowGap = (float)(areaHeight - view.__n6b86b273ff34fce19d6b804e() * rows) / (float)rows;
            singleRow = true;
            keySize.Width = keyWidth;
        }
        else
        {
            // Grid: spacing returns to the view value, undoing any narrowing above, and keys keep
            // their full width.
            spacing = view.ajrv();
            int usableWidth = view.ajrq().athi.Width - margin * 2;
            int labelWidth = usableWidth - (int)keySize.Width;
            entryLimit = new SizeF((float)labelWidth, maxEntryHeight);
            entrySize = MeasureWidestEntry(context, view, entryLimit);
            columnWidth = (int)(keySize.Width + entrySize.Width);
            int fitted = MathHelper3.rcd((float)usableWidth / (float)columnWidth);
            // A fractional column counts when at least 0.6 of it fits; usable 300 over column 110
            // is 2.73, which ends at 3 columns.
            if ((float)usableWidth / (float)columnWidth >= Convert.ToDouble(fitted) + 0.6)
            {
                columns = fitted + 1;
            }
            else
            {
                columns = fitted;
            }
            if (columns < 1)
            {
                columns = 1;
            }
            rows = MathHelper3.rcc((float)entryCount / (float)columns);
            columnGap = (float)(usableWidth - columnWidth * columns) / (float)columns;
            rowGap = (areaHeight - entrySize.Height * rows) / rows;
            // lineCount is the entry height measured in legend lines, and it picks which minimum
            // row gap applies below.
            lineCount = MathHelper3.rcc(entrySize.Height / view.ajrq().atih());
        }
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        // Single-line entries get at least view.ajrz() between rows; wrapped entries get at least
        // view.ajsa().
        if (lineCount <= 1)
        {
            if (rowGap < singleLineGap)
            {
                rowGap = singleLineGap;
            }
        }
        else if (rowGap < multiLineGap)
        {
            rowGap = multiLineGap;
        }
        float left = view.ajrq().athi.X;
        float top = view.ajrq().athi.Y;
        left += margin;
        left += columnGap;
        top += rowGap / 2f;
        // The graphics state is saved before the two context calls that follow (the second given
        // the legend area) and is restored by the final call, after the loop.
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(view.ajrq().athi);
        // A new StringFormat is built from GenericTypographic, so the shared generic instance is
        // not modified.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        for (int index = 0; index < entries.Count; index++)
        {
            ChartDataSeries entry = (ChartDataSeries)entries[index];
            if (top > view.ajrq().athi.Bottom)
            {
                break;
            }
            // A top outside the area is reset to the area top, as in DrawPointLegend.
            if (top < view.ajrq().athi.Y || top >= view.ajrq().athi.Y + view.ajrq().athi.Height)
            {
                top = view.ajrq().athi.Y;
            }
            RectangleF keyBounds = new RectangleF(left, top, keySize.Width, keySize.Height);
            DrawEntryKey(context, view, keyBounds, entry);
            string text = entry.bauc();
            PointF location = new PointF(left + keySize.Width + spacing, top);
            // Single row: the text is drawn at a point, then measured within the area size (at
            // least one line plus 1 high) to advance by key + text + 2 × spacing + gap.
            if (singleRow)
            {
                context.__n5feceb66ffc86f38d952786c(text, view.ajrq().__nb7a56873cd771f2c446d369b(), (Brush)new SolidBrush(view.ajrq().__n4e07408562bedb8b60ce05c1()), location.X, location.Y, format);
                Size textArea = view.ajrq().athi.Size;
                if (textArea.Height < view.ajrq().atih())
                {
                    textArea.Height = MathHelper3.rce((double)(view.ajrq().atih() + 1f));
                }
                SizeF textSize = TextMeasurer2.aemo(context, text, view.ajrq().__nb7a56873cd771f2c446d369b(), textArea);
                left += keySize.Width + textSize.Width + 2 * spacing;
                left += columnGap;
            }
            else
            {
                // Grid: the text is drawn into a box the size of entryLimit so it wraps there.
                // Each column advances by the fixed column width, and after every columns-th entry
                // the next row starts at the left inset, one entry height (plus a positive gap)
                // lower.
                float width = MathHelper3.rcc(entryLimit.Width);
                float height = MathHelper3.rcc(entryLimit.Height);
                RectangleF textBounds = new RectangleF(location.X, location.Y, width, height);
                context.__n5feceb66ffc86f38d952786c(text, view.ajrq().__nb7a56873cd771f2c446d369b(), (Brush)new SolidBrush(view.ajrq().__n4e07408562bedb8b60ce05c1()), textBounds, format);
                left += columnWidth;
                left += columnGap;
                if ((index + 1) % columns == 0)
                {
                    left = view.ajrq().athi.X + margin + columnGap;
                    top += entrySize.Height;
                    if (rowGap > 0f)
                    {
                        top += rowGap;
                    }
                }
            }
        }
        context.__n5feceb66ffc86f38d952786c(state);
    }

    /// <summary>
    /// Draws the key of one item entry. A Trendline entry is a horizontal line in its trendline
    /// format. A Series entry gets a circle, a band or a line plus marker, like DrawSeriesKey, but
    /// with sizes from view.ajrw(). Any other entry kind draws nothing. Line widths above
    /// GetLineWidth are reduced to it, and thinner lines are kept.
    /// </summary>
    internal static void DrawEntryKey(RenderContext3 context, ChartView view, RectangleF bounds, ChartDataSeries entry)
    {
        int lineWidth = GetLineWidth(view);
        if (entry.baud() == TwoWay.Trendline)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            // The trendline format from entry.bauf().axra() is cloned, so the width limit is
            // applied to the clone and not to the format read from the entry.
            AxisOwner trendLine = (AxisOwner)entry.bauf().axra().Clone();
            if (trendLine.tcz() > lineWidth)
            {
                trendLine.tcx().__n5feceb66ffc86f38d952786c((double)lineWidth);
            }
            trendLine.__n5feceb66ffc86f38d952786c(start, end);
            return;
        }
        if (entry.baud() != TwoWay.Series)
        {
            return;
        }
        ChartSeries2 series = entry.baue();
        AxisOwner line = (AxisOwner)series.avkf().Clone();
        if (line.tcz() > lineWidth)
        {
            line.tcx().__n5feceb66ffc86f38d952786c((double)lineWidth);
        }
        if (series.avld())
        {
            float diameter = view.ajrw();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.avkg().__n5feceb66ffc86f38d952786c(path);
            line.__n5feceb66ffc86f38d952786c(path);
            return;
        }
        if (!series.avku())
        {
            float width = bounds.Width;
            // The band height is view.ajrw() instead of half the row, so all series bands share
            // one thickness.
            float height = view.ajrw();
            RectangleF band = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            series.avkg().__n5feceb66ffc86f38d952786c(band);
            line.__n5feceb66ffc86f38d952786c(band);
            return;
        }
        if (line.tcy())
        {
            line.__n5feceb66ffc86f38d952786c(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        // A series with marker kind None stops after the optional line.
        if (series.avkh().__n4e07408562bedb8b60ce05c1() == ShapeKind3.None)
        {
            return;
        }
        float x = bounds.X + bounds.Width / 2f;
        float y = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // The series marker size is kept if it is non-zero and fits within height ×
        // LayoutMetrics.agep; otherwise that limit is used, so zero-size markers still show.
        if (series.avkh().__nd4735e3a265e16eee03f5971() != 0 && series.avkh().__nd4735e3a265e16eee03f5971() <= bounds.Height * LayoutMetrics.agep)
        {
            markerSize = series.avkh().__nd4735e3a265e16eee03f5971();
        }
        else
        {
            markerSize = bounds.Height * LayoutMetrics.agep;
        }
        series.avkh().atgu(x, y, markerSize);
    }

    /// <summary>
    /// Chooses the legend key line width from the legend text size. Lines one legend line (atih())
    /// of 8 or less give 1. Otherwise extra = font size - 8, the width is twice
    /// MathHelper3.rcc(extra / 5), and 1 is added unless extra % 5 is 1 or 2. For example, font
    /// size 18 gives extra 10, width 4 and remainder 0, so the result is 5.
    /// </summary>
    private static int GetLineWidth(ChartView view)
    {
        if (view.ajrq().atih() <= 8f)
        {
            return 1;
        }
        // The threshold above uses atih(), but this step uses the font's own Size from the legend
        // font.
        int extra = MathHelper3.rce((double)view.ajrq().__nb7a56873cd771f2c446d369b().Size) - 8;
        int width = MathHelper3.rcc(extra / 5d) * 2;
        switch (extra % 5)
        {
            case 1:
            case 2:
                return width;

            default:
                return width + 1;
        }
    }
}
