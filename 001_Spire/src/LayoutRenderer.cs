/*
 * Measures and paints a grid that has a header band of column labels, optional rows of grouped
 * labels, and one row per series holding a title, an optional key symbol and one formatted value
 * per column. ComputeHeight and MeasureLayout run the text measurements and store results for
 * drawing: ComputeHeight passes a header height to state.iud, and MeasureLayout writes each
 * series' row size into qao. DrawChartBody then reads those sizes to place grid lines, titles and
 * cells, calling DrawLabelRows, DrawCellContent and MeasureItems along the way. Column order is
 * flipped whenever the axis returned by mrw reports the reversed flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

/// <summary>
/// Holds no state; every member is static and works only through the RenderContext and RenderState
/// passed in.
/// </summary>
internal struct LayoutRenderer
{
    /// <summary>
    /// Paints the header band, the optional label rows and every series row, reading each row
    /// height from series.qao, so the sizes MeasureLayout stores must already be in place.
    /// </summary>
    internal static void DrawChartBody(RenderContext painter, RenderState state, bool groupAll)
    {
        if (!state.iuc().__n624b60c58c9d8bfb6ff1886c())
            return;
        if (state.iuc().msd().gra())
            return;

        ChartModel2 txb = state.iuc();
        // Saves the current text rendering hint so it can be restored after the optional switch to
        // AntiAlias; the early returns above come before any change, so nothing needs restoring
        // there.
        TextRenderingHint trh = txb.__n0b918943df0962bc7a1824c0().__n9400f1b21cb527d7fa3d3eab();
        if (txb.mry().gqp().__n6b86b273ff34fce19d6b804e())
            txb.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);

        txb.__nd029fa3a95e174a19934857f();
        // Taken from the same mrw() object that is later passed to DrawLabelRows as axis, so the
        // cell order here and the label walk direction there stay consistent.
        bool reversed = txb.mrw().__n2c624232cdd221771294dfbb();
        int x = state.itx.X, y = state.itx.Y, width = state.itx.Width;
        Size sizef = state.iuk();
        int height = sizef.Height + state.iul();
        ParagraphLayout.MeasureBulletArea(painter, state.iuc().msb());
        ArrayList rows = state.iuj().GroupSegments(true, groupAll);
        // logrect covers the header band; logQuaviVo starts iul() lower, reaches sizef.Width
        // further left and spans the row area, e.g. x=100, y=50, width=300, sizef=(80,60), iul=20
        // gives (100,50,300,80) and (20,70,380,60).
        Rectangle logrect = new Rectangle(x, y, width, height);
        Rectangle logQuaviVo = new Rectangle(x - sizef.Width, y + state.iul(), width + sizef.Width, sizef.Height);

        if (state.__ne7f6c011776e8db7cd330b54())
        {
            StrokeDrawing.DrawRectangle(painter, logrect, state.iud());
            StrokeDrawing.DrawRectangle(painter, logQuaviVo, state.iud());
        }

        if (state.__nef2d127de37b942baad06145())
        {
            float lineY = logQuaviVo.Top;
            // Draws rows.Count - 1 separators, one under each row but the last, by accumulating
            // row heights from the top of the row area.
            for (int r = 0; r < rows.Count - 1; r++)
            {
                ChartSeries2 rowSeries = ((CellRow)rows[r]).__n5feceb66ffc86f38d952786c();
                lineY += rowSeries.qao.Height;
                StrokeDrawing.DrawSegment(painter, logQuaviVo.Left, lineY, logQuaviVo.Right, lineY, state.iud());
            }
        }

        int columnCount = txb.msc().rdx();
        Font font = state.__n5feceb66ffc86f38d952786c();
        Brush brush = new SolidBrush(state.__n6b86b273ff34fce19d6b804e());
        // Float division, so a zero column count yields infinity rather than an exception, and the
        // header loop below then does not run.
        float columnWidth = (float)width / (float)columnCount;
        for (int col = 0; col < columnCount; col++)
        {
            if (state.__n4b227777d4dd1fc61c6f884f())
            {
                float lineX = x + columnWidth * col;
                float lineTop = logrect.Top;
                StrokeDrawing.DrawSegment(painter, lineX, lineTop, lineX, lineTop + state.ium(), state.iud());
            }

            // When reversed, screen column 0 shows the last header, e.g. with 4 columns col 0 maps
            // to index 3.
            int index = reversed ? columnCount - col - 1 : col;
            string text;
            // Columns beyond the available header entries get an empty label instead of an
            // out-of-range access.
            if (index > txb.msc().rdr().Count - 1)
                text = "";
            else
                text = ((LabelEntry)txb.msc().rdr()[index]).__n5feceb66ffc86f38d952786c().ToString();

            // The label cell starts iue() below the band top and its height is ium() minus that
            // offset.
            RectangleF rectF = new RectangleF(x + col * columnWidth, (float)(y + state.iue()), columnWidth, (float)(state.ium() - state.iue()));
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Center;
            painter.__n5feceb66ffc86f38d952786c(text, font, brush, rectF, format);
        }

        ArrayList[] lines = txb.msc().rdv();
        // Label rows are drawn only when there is at least one line and at least one header entry;
        // firstLine[0] assumes the first line is not empty.
        if (lines != null && lines.Length > 0 && txb.msc().rdr().Count > 0)
        {
            AxisRange axis = txb.mrw();
            float spacing = state.iue();
            IList firstLine = lines[0];
            LabelEntry firstEntry = (LabelEntry)firstLine[0];
            string firstText = TextLayoutHelper.FormatValue(firstEntry.__n5feceb66ffc86f38d952786c(), firstEntry.__nd4735e3a265e16eee03f5971(), firstEntry.__n6b86b273ff34fce19d6b804e());
            TextMeasurer.MeasureRotatedFromSize(axis.txb().__n0b918943df0962bc7a1824c0(), firstText, 0, font, new Size(width, state.iul()), TextAlignment.Center, TextAlignment.Center);
            float lineTop = y;
            // In reversed order the walk begins at the right edge, because DrawLabelRows then
            // subtracts each span from the position.
            float startX = reversed ? logrect.Right : logrect.Left;
            // vertical is false, so the label rows stack upward from the top of the row area.
            DrawLabelRows(painter, lines, startX, logQuaviVo.Top, spacing, false, axis, (double)columnWidth, state, TextAlignment.Center, lineTop, logrect, false);
        }

        float rowTop = logQuaviVo.Top;
        for (int r = 0; r < rows.Count; r++)
        {
            ChartSeries2 series = ((CellRow)rows[r]).__n5feceb66ffc86f38d952786c();
            PointF titlePos = new PointF((float)(logQuaviVo.Left + state.iuf()), rowTop + state.iue());
            float titleWidth = series.qao.Width;
            float titleHeight = series.qao.Height;

            if (state.__n3fdba35f04dc8c462986c992())
            {
                // The key box sits iug() from the left edge with width iuh(); the title is then
                // pushed right and narrowed by the same amount, matching the width MeasureLayout
                // added for the key.
                RectangleF keyRect = new RectangleF((float)(logQuaviVo.Left + state.iug()), rowTop + state.iue(), (float)state.iuh(), state.__n4e07408562bedb8b60ce05c1());
                DrawCellContent(painter, state, keyRect, series);
                titlePos.X += state.iug() + state.iuh();
                titleWidth -= state.iug() + state.iuh();
            }

            string title = series.__n19581e27de7ced00ff1ce50b();
            RectangleF titleRect = new RectangleF(titlePos.X, titlePos.Y, titleWidth, titleHeight);
            StringFormat titleFormat = new StringFormat(StringFormat.GenericTypographic);
            painter.__n5feceb66ffc86f38d952786c(title, font, brush, titleRect, titleFormat);

            for (int v = 0; v < series.Values2().Count; v++)
            {
                // Separators go after every value except the last, so no line doubles the right
                // border.
                if (state.__n4b227777d4dd1fc61c6f884f() && v < series.Values2().Count - 1)
                {
                    float lineX = x + (v + 1) * columnWidth;
                    StrokeDrawing.DrawSegment(painter, lineX, rowTop, lineX, rowTop + series.qao.Height, state.iud());
                }

                // Mirrors the header mapping so each value stays under its own column label when
                // reversed.
                int valueIndex = reversed ? series.Values2().Count - v - 1 : v;
                DataPoint point = series.Values2().hvu(valueIndex);
                // Points for which this flag is true leave their cell blank and draw nothing.
                if (point.__n5feceb66ffc86f38d952786c())
                    continue;

                string valueFormat = point.__ne629fa6598d732768f7c726b();
                bool hidden = point.__nb17ef6d19c7a5b1ee83b907c();
                string valueText = TextLayoutHelper.FormatValue((object)point.__n3fdba35f04dc8c462986c992(), valueFormat, hidden);
                // The cell height subtracts iue() at top and bottom, the same vertical padding
                // MeasureLayout added to the row size.
                RectangleF cellRect = new RectangleF(x + v * columnWidth, rowTop + state.iue(), columnWidth, (float)(series.qao.Height - 2 * state.iue()));
                StringFormat cellFormat = new StringFormat(StringFormat.GenericTypographic);
                cellFormat.Alignment = StringAlignment.Center;
                cellFormat.LineAlignment = StringAlignment.Near;
                painter.__n5feceb66ffc86f38d952786c(valueText, font, brush, cellRect, cellFormat);
            }

            rowTop += series.qao.Height;
        }

        // Restores the saved hint only under the same condition that changed it.
        if (txb.mry().gqp().__n6b86b273ff34fce19d6b804e())
            txb.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(trh);
    }

    /// <summary>
    /// Draws the key for a series in one of three styles chosen in order: a square for Bar or Area,
    /// a full-width bar when IsRemote is false, otherwise a midline plus an optional marker.
    /// </summary>
    internal static void DrawCellContent(RenderContext painter, RenderState state, RectangleF textbox_bounds, ChartSeries2 series)
    {
        if (series.CurrentKind() == SymbolSet.Bar || series.CurrentKind() == SymbolSet.Area)
        {
            float keySize = state.iui();
            // The square has side iui() and is centred vertically within the box.
            RectangleF keyRect = new RectangleF(textbox_bounds.X, textbox_bounds.Y + (textbox_bounds.Height - keySize) / 2f, keySize, keySize);
            Brush fill = BrushFactory.ath(series.Bounds(), keyRect);
            Pen pen = StrokeDrawing.CreatePen(series.Trigger());
            painter.__n5feceb66ffc86f38d952786c(fill, keyRect);
            painter.__n5feceb66ffc86f38d952786c(pen, keyRect);
            return;
        }

        if (!series.IsRemote())
        {
            float barWidth = textbox_bounds.Width;
            float barHeight = state.iui();
            // The bar spans the whole box width, has height iui() and is centred vertically.
            RectangleF barRect = new RectangleF(textbox_bounds.X, textbox_bounds.Y + textbox_bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
            BrushFactory.ath(painter, barRect, series.Bounds());
            StrokeDrawing.DrawRectangle(painter, barRect, series.Trigger());
            return;
        }

        if (series.Trigger().mpz())
        {
            StrokeDrawing.DrawSegment(painter, textbox_bounds.X, textbox_bounds.Y + textbox_bounds.Height / 2f,
                textbox_bounds.X + textbox_bounds.Width, textbox_bounds.Y + textbox_bounds.Height / 2f, series.Trigger());
        }

        // With no marker kind only the line, if any, is drawn.
        if (series.Sound().__n4e07408562bedb8b60ce05c1() == ActionKind.None)
            return;

        float centerX = textbox_bounds.X + textbox_bounds.Width / 2f;
        float centerY = textbox_bounds.Y + textbox_bounds.Height / 2f;
        float markerSize;
        if (series.Sound().__nd4735e3a265e16eee03f5971() != 0)
        {
            // Scales the series value by 72 over the painter value and truncates to an int before
            // comparing with the box.
            int pointSize = (int)(series.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / painter.__n7902699be42c8a8e46fbbb45());
            // A value that fits within Height * ScaleRatio uses the Sound size unchanged.
            if (pointSize <= textbox_bounds.Height * ParagraphLayout.ScaleRatio)
            {
                markerSize = series.Sound().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                float ratio = pointSize / series.Presentation().mry().__nef2d127de37b942baad06145();
                // Capping the ratio at 1 keeps the marker at most twice Height * ScaleRatio; a
                // ratio of 0.5, for example, gives 1.5 times that base.
                if (ratio > 1f)
                    ratio = 1f;
                markerSize = textbox_bounds.Height * ParagraphLayout.ScaleRatio * (1f + ratio);
                // Converts back by the painter value over 72 and rounds to the nearest whole
                // number by adding 0.5 before truncation.
                markerSize = (int)(markerSize * painter.__n7902699be42c8a8e46fbbb45() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = textbox_bounds.Height * ParagraphLayout.ScaleRatio;
        }

        ParagraphLayout.DrawBulletGlyph(painter, centerX, centerY, series.Sound(), markerSize);
    }

    /// <summary>
    /// Draws each label line across the grid, centring every entry over the columns it spans, with
    /// separator lines at span boundaries; rows move down when vertical is set and up otherwise.
    /// </summary>
    private static void DrawLabelRows(RenderContext painter, ArrayList[] lines, float logical_x, float y_start, float spacing, bool vertical, AxisRange axis, double scale, RenderState state, TextAlignment alignment, float lineTop, Rectangle area, bool reserved)
    {
        int rotation = 0;
        float rowY = y_start;
        // Each label is measured within one column width and half the area height.
        SizeF layout = new SizeF((float)scale, area.Height / 2f);
        for (int lnid = 0; lnid < lines.Length; lnid++)
        {
            IList nodelist = lines[lnid];
            // All entries in a line share the largest width and height found by MeasureItems.
            Size lineSize = MeasureItems(painter, nodelist, rotation, state, layout);
            float posX = logical_x;
            for (int j = 0; j < nodelist.Count; j++)
            {
                LabelEntry node2 = (LabelEntry)nodelist[j];
                string text = TextLayoutHelper.FormatValue(node2.__n5feceb66ffc86f38d952786c(), node2.__nd4735e3a265e16eee03f5971(), node2.__n6b86b273ff34fce19d6b804e());
                int nodeCount = LayoutEngine.CountNodes(node2);
                // An entry spans CountNodes columns, e.g. 3 nodes at scale 50 give a 150-wide
                // span.
                float cellWidth = (float)(nodeCount * scale);

                float textX;
                if (axis.__n2c624232cdd221771294dfbb())
                    textX = posX - cellWidth / 2f - lineSize.Width / 2;
                else
                    textX = posX + cellWidth / 2f - lineSize.Width / 2;
                float textY = vertical ? rowY : rowY - lineSize.Height;

                RectangleF rectF = new RectangleF(textX, textY, (float)lineSize.Width, (float)lineSize.Height);
                LayoutEngine.DrawRotatedText(painter, Rectangle.Round(rectF), text, rotation, state.__n5feceb66ffc86f38d952786c(), state.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, alignment);

                // A separator at the start of each span runs from lineTop to the current row
                // position.
                if (axis.txb().__n3fdba35f04dc8c462986c992().__n4b227777d4dd1fc61c6f884f())
                    StrokeDrawing.DrawSegment(painter, posX, lineTop, posX, rowY, state.iud());

                if (axis.txb().__n3fdba35f04dc8c462986c992().__n4b227777d4dd1fc61c6f884f() && node2.__nef2d127de37b942baad06145() != null)
                {
                    float bottom = vertical ? rowY + (spacing + lineSize.Height) : rowY - (spacing + lineSize.Height);
                    DrawTickSegments(painter, node2.__nef2d127de37b942baad06145(), posX, lineTop, bottom, vertical, axis, scale);
                }

                // Advances to the next span in the walk direction.
                if (axis.__n2c624232cdd221771294dfbb())
                    posX -= cellWidth;
                else
                    posX += cellWidth;
            }

            // Closes the line with a separator at the far edge of its last span.
            if (axis.txb().__n3fdba35f04dc8c462986c992().__n4b227777d4dd1fc61c6f884f())
                StrokeDrawing.DrawSegment(painter, posX, lineTop, posX, rowY, state.iud());

            if (vertical)
                rowY += spacing + lineSize.Height;
            else
                rowY -= spacing + lineSize.Height;
        }
    }

    /// <summary>
    /// Returns the largest width and largest height taken independently over all entries, so the
    /// result can exceed any single label, and an empty list gives 0 by 0; first_line_index is
    /// passed through as the rotation.
    /// </summary>
    internal static Size MeasureItems(RenderContext painter, IList list, int first_line_index, RenderState state, SizeF sizef)
    {
        int width = 0, height = 0;

        foreach (LabelEntry node in list)
        {
            string text = TextLayoutHelper.FormatValue(node.__n5feceb66ffc86f38d952786c(), node.__nd4735e3a265e16eee03f5971(), node.__n6b86b273ff34fce19d6b804e());
            Size bulletsz = TextMeasurer.MeasureRotatedText(painter, text, first_line_index, state.__n5feceb66ffc86f38d952786c(), sizef, TextAlignment.Center, TextAlignment.Center);
            if (bulletsz.Width > width)
            {
                width = bulletsz.Width;
            }
            if (bulletsz.Height > height)
            {
                height = bulletsz.Height;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Draws one line per child entry, moving x before each draw so the lines fall at the far edge
    /// of every child's span, e.g. children of 2 and 1 nodes at scale 50 from x=100 give lines at
    /// 200 and 250.
    /// </summary>
    private static void DrawTickSegments(RenderContext painter, ItemList metrics, float x, float y_start, float y_end, bool vertical, AxisRange axis,
        double fontsc)
    {
        float x1 = x;
        for (int i = 0; i < metrics.Count; i++)
        {
            LabelEntry element = (LabelEntry)(object)metrics.__n5feceb66ffc86f38d952786c(i);

            int rec = LayoutEngine.CountNodes(element);
            float deltax = (float)(rec * fontsc);
            if (axis.__n2c624232cdd221771294dfbb())
                x1 -= deltax;
            else
                x1 += deltax;
            StrokeDrawing.DrawSegment(painter, x1, y_start, x1, y_end, axis.txb().mrz().iud());
        }
    }

    /// <summary>
    /// Measures every series title wrapped within a third of the bounds, stores each padded size in
    /// series.qao and returns the widest row by the summed heights; when the same check
    /// DrawChartBody uses fails, it returns 0 by 0.
    /// </summary>
    internal static Size MeasureLayout(RenderContext painter, RenderState state, Rectangle bounds)
    {
        if (!state.iuc().__n624b60c58c9d8bfb6ff1886c())
            return new Size(0, 0);

        state.iuc();
        // Integer division happens before the cast, so a width of 100 gives 33, not 33.33.
        SizeF layout = new SizeF((float)(bounds.Width / 3), (float)(bounds.Height / 3));
        int keyWidth = state.iuh();
        if (state.__n3fdba35f04dc8c462986c992())
            layout.Width -= state.iug() + keyWidth;

        SizeF total = new SizeF(0f, 0f);
        SegmentCollection rows = state.iuj();
        for (int r = 0; r < rows.Count; r++)
        {
            CellRow row = rows.FindFirst(r);
            ChartSeries2 series = row.__n5feceb66ffc86f38d952786c();
            string title = series.__n19581e27de7ced00ff1ce50b();
            SizeF titleSize = TextMeasurer.MeasureWrappedText(painter, title, state.__n5feceb66ffc86f38d952786c(), layout);
            titleSize.Width += 2 * state.iuf();
            titleSize.Height += 2 * state.iue();
            if (state.__n3fdba35f04dc8c462986c992())
                titleSize.Width += state.iug() + keyWidth;

            // Each row is rounded up on its own while the total is rounded once, e.g. heights 18.2
            // and 20.5 give rows of 19 and 21 but a total of 39.
            series.qao = new Size(GeometryHelper.CeilToInt(titleSize.Width), GeometryHelper.CeilToInt(titleSize.Height));
            if (total.Width < titleSize.Width)
                total.Width = titleSize.Width;
            total.Height += titleSize.Height;
        }
        return new Size(GeometryHelper.CeilToInt(total.Width), GeometryHelper.CeilToInt(total.Height));
    }

    /// <summary>
    /// Computes the height of the header band plus all label lines, passing the header height
    /// through state.iud as a side effect.
    /// </summary>
    internal static int ComputeHeight(RenderContext painter, RenderState state, Rectangle bounds)
    {
        Size minSize = TextMeasurer.MeasureTextSize(painter, Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), state.__n5feceb66ffc86f38d952786c());
        int height = 0;
        Font font = state.__n5feceb66ffc86f38d952786c();
        ChartModel2 txb = state.iuc();
        ArrayList headers = txb.msc().rdr();
        ArrayList[] lines = txb.msc().rdv();
        // With no headers this float division yields infinity, so the fallback measurement below
        // runs without a width limit.
        float columnWidth = (float)bounds.Width / (float)headers.Count;
        SizeF layout = new SizeF(columnWidth, bounds.Height / 2f);
        Size headerSize = new Size(0, 0);

        if (headers.Count > 0)
        {
            for (int idx = 0; idx < headers.Count; idx++)
            {
                LabelEntry entry = (LabelEntry)headers[idx];
                string text = TextLayoutHelper.FormatValue(entry.__n5feceb66ffc86f38d952786c(), entry.__nd4735e3a265e16eee03f5971(), entry.__n6b86b273ff34fce19d6b804e());
                Size textSize = TextMeasurer.MeasureRotatedText(painter, text, 0, font, layout, TextAlignment.Center, TextAlignment.Center);
                if (textSize.Width > headerSize.Width)
                    headerSize.Width = textSize.Width;
                if (textSize.Height > headerSize.Height)
                    headerSize.Height = textSize.Height;
            }
        }
        else
        {
            headerSize = TextMeasurer.MeasureRotatedText(painter, Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), 0, font, layout, TextAlignment.Center, TextAlignment.Center);
        }

        // Caps the header height at twice the height of the reference measurement, so long labels
        // cannot make the band grow further.
        if (headerSize.Height > minSize.Height * 2)
            headerSize.Height = minSize.Height * 2;

        // Adds iue() padding above and below the header text before handing it to the state.
        state.iud(headerSize.Height + state.iue() * 2);
        height += state.ium();

        int linesHeight = 0;
        if (lines != null && lines.Length > 0 && headers.Count > 0)
        {
            // Each label line adds iue() plus its tallest entry, e.g. two lines of heights 15 and
            // 17 with iue 3 add 6 + 32 = 38; nothing is added without lines or headers.
            height += state.iue() * lines.Length;
            for (int n = 0; n < lines.Length; n++)
            {
                Size lineSize = MeasureItems(painter, lines[n], 0, state, layout);
                linesHeight += lineSize.Height;
            }
        }

        height += linesHeight;
        return height;
    }
}
