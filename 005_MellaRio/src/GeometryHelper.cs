/*
 * Lays out and then paints a chart page, working entirely on the ChartModel4 passed in; the struct
 * itself keeps only two static spacing values. LayoutPage starts from the page minus a margin and
 * cuts the rectangle down step by step for the title, cell labels, side titles, a data table, and
 * the depth, value and category labels. After each cut it reruns ShapeRenderer2.DrawShape with the
 * new bounds before the next measurement. RenderPage runs LayoutPage, then draws the series by
 * chart kind, then axis labels, titles, the table and cell labels, switching the text rendering
 * hint to AntiAlias around some of them and restoring the saved hint afterwards. The face-corner
 * helpers turn the chart's two angle values into a four-point quadrilateral, and the title
 * placement reads edges and anchor points from it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct GeometryHelper
{
    /// <summary>
    /// Margin kept on all four sides of the page, also used as the title's top offset. Its value is
    /// copied from AxisTickCalculator.DefaultWidth when the type is initialized.
    /// </summary>
    private static readonly int pageMargin = AxisTickCalculator.DefaultWidth;

    /// <summary>
    /// Gap of 2 used between layout pieces. The plot is inset by it on every side after tick
    /// layout, taking 4 off width and height, and titles sit this far above a bottom edge.
    /// </summary>
    private static readonly int labelGap = 2;

    /// <summary>
    /// Works in place and returns nothing; RenderPage calls this before drawing. It returns without
    /// touching geometry when there are no series or the largest point count is zero. It throws
    /// ArgumentException when AxisTickCalculator.ResolveRangeText reports a non-empty message.
    /// </summary>
    internal static void LayoutPage(ChartModel4 chart)
    {
        // The same RenderContext2 is used for every text measurement below, so every size is
        // measured with its current settings.
        RenderContext2 context = chart.__n5feceb66ffc86f38d952786c();
        chart.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
        SeriesCollection seriesList = chart.ahcs();
        // Both early exits give no signal to the caller, so RenderPage repeats the same two checks
        // after calling this.
        if (chart.ahcs().Count == 0)
        {
            return;
        }
        if (AxisTickCalculator.GetLargestCount((IList)chart.ahcs().arys()) == 0)
        {
            return;
        }
        // The aryf and aryg flags are only ever set to true in this method, each when its list
        // under chart.__n4523540f1504cd17100c4835() has entries; nothing here clears them.
        if (chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            chart.ahcs().aryf = true;
        }
        if (chart.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            chart.ahcs().aryg = true;
        }
        // Each of the two collection values goes first through CeilingSymmetric and then through
        // RoundSymmetric. Each result is written back before the next call, so rounding works on
        // the ceiling result.
        chart.ahcs().aryl(AxisTickCalculator.CeilingSymmetric(chart.ahcs().__n5feceb66ffc86f38d952786c()));
        chart.ahcs().aryn(AxisTickCalculator.CeilingSymmetric(chart.ahcs().__n6b86b273ff34fce19d6b804e()));
        chart.ahcs().aryl(AxisTickCalculator.RoundSymmetric(chart.ahcs().__n5feceb66ffc86f38d952786c()));
        chart.ahcs().aryn(AxisTickCalculator.RoundSymmetric(chart.ahcs().__n6b86b273ff34fce19d6b804e()));
        // Validation runs after the adjustments above, so the message reflects the adjusted
        // values; an empty string means no error.
        string errorText = AxisTickCalculator.ResolveRangeText(chart);
        if (errorText != "")
        {
            throw new ArgumentException(errorText);
        }
        // Order matters here. For kinds 45 and 48, ResetSeriesAxes clears axis titles and flags
        // before AxisTickCalculator.LayoutAll runs, and ApplyDefaultGap runs only after that
        // layout.
        ResetSeriesAxes(chart);
        AxisTickCalculator.LayoutAll(chart);
        ApplyDefaultGap(chart);
        MathHelper.ayjm(chart.__n4a44dc15364204a80fe80e90(), chart.ahcu(), chart.ahcs(), chart.ahcs().aryl(0));
        // rotated switches many later steps between two placement strategies. simple decides
        // whether the series from chart.ahcw() keeps its title and receives category values.
        bool rotated = AxisTickCalculator.IsNavigationKey(chart.__n6b51d431df5d7f141cbececc());
        bool simple = ShapeRenderer2.IsSimpleKind(chart);
        // For rotated charts each of the two values read here is forced into 0..44 by writing 0 or
        // 44 through the one-argument overload when it falls outside. This runs after
        // ResetSeriesAxes has limited the first pair to 1..90, so for a rotated chart of kind 45
        // or 48 a value of 90 ends at 44.
        if (rotated)
        {
            if (chart.__n59e19706d51d39f66711c265() < 0)
            {
                chart.__nd4735e3a265e16eee03f5971(0);
            }
            if (chart.__n59e19706d51d39f66711c265() > 44)
            {
                chart.__nd4735e3a265e16eee03f5971(44);
            }
            if (chart.__nd029fa3a95e174a19934857f() < 0)
            {
                chart.ahcr(0);
            }
            if (chart.__nd029fa3a95e174a19934857f() > 44)
            {
                chart.ahcr(44);
            }
        }
        // When not simple, the ahcw() title text is emptied and the flag set through
        // __n2c624232cdd221771294dfbb is set to false.
        if (!simple)
        {
            chart.ahcw().pai().__n5feceb66ffc86f38d952786c(string.Empty);
            chart.ahcw().__n2c624232cdd221771294dfbb(false);
        }
        // spacing is the gap kept between the page title and the plot, and between label blocks
        // and the inner edges used for overlap checks.
        int spacing = AxisTickCalculator.DefaultHeight;
        // Starts from the page minus pageMargin on every side. Only a negative height is corrected
        // to zero; a negative width is kept. Example: a 600 by 400 page with margin 10 gives (10,
        // 10, 580, 380).
        Rectangle bounds = new Rectangle(pageMargin, pageMargin, chart.__nd4735e3a265e16eee03f5971() - pageMargin * 2, chart.__nc6f3ac57944a531490cd3990() - pageMargin * 2);
        if (bounds.Height < 0)
        {
            bounds.Height = 0;
        }
        if (chart.ahcx().__n5feceb66ffc86f38d952786c())
        {
            // The title is measured into 80 percent of the current bounds and centred on the whole
            // page width, not on the bounds. Its height plus spacing is then taken off the top.
            // Example: page width 600 and a 200-wide title give X = 200.
            SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
            Size titleSize = LabelRenderer.MeasureText(context, chart.ahcx(), available);
            chart.ahcx().kkm().agzm.X = (chart.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
            chart.ahcx().kkm().agzm.Y = pageMargin;
            chart.ahcx().kkm().agzm.Size = titleSize;
            bounds.Y += titleSize.Height + spacing;
            bounds.Height -= titleSize.Height + spacing;
        }
        // The result is stored on chart.ahcr() as avds, so RenderPage takes the same cell-label
        // branch without calling IsEvaluable again.
        bool evaluable = CellPainter.IsEvaluable(chart);
        chart.ahcr().avds = evaluable;
        AxisTickCalculator.RenderCells(chart);
        if (chart.__nc6f3ac57944a531490cd3990())
        {
            // Kinds 48 and 45, or an evaluable chart, place the label relative to the first series
            // item. Otherwise the layout is built first and an axis title is placed. Either path
            // may shrink bounds through the ref parameter.
            if (chart.__n6b51d431df5d7f141cbececc() == (TokenKind)48 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)45 || evaluable)
            {
                ChartModel3 firstItem = (ChartModel3)chart.ahcs().aryt()[0];
                CellPainter.PlaceLabel(context, chart.ahcr(), firstItem, ref bounds);
            }
            else
            {
                AxisTickCalculator.BuildLayout(chart);
                CellPainter.PlaceAxisTitle(context, chart.ahcr(), ref bounds);
            }
        }
        ChartLayoutHelper.AdjustRectangleToMargin(chart, ref bounds);
        // After the margin adjustment the bounds are stored in agzm. They are then either inset
        // for ahcn or replaced by the rectangle read back from chart.ahct(), depending on
        // __n4fc82b26aecb47d2868c4efb().
        chart.ahct().agzm = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        if (chart.ahct().__n4fc82b26aecb47d2868c4efb())
        {
            int inset = AxisTickCalculator.PageSize;
            // The rectangle moves up and left by inset and is scaled by 1 minus twice inset over
            // the page size. Example: bounds width 300, inset 10 and page width 500 give 300 ×
            // 0.96 = 288 before MathHelper.ayjp.
            chart.ahcn(new Rectangle(bounds.X - inset, bounds.Y - inset, MathHelper.ayjp(bounds.Width * (1f - 2f * inset / chart.__nd4735e3a265e16eee03f5971())), MathHelper.ayjp(bounds.Height * (1f - 2f * inset / chart.__nc6f3ac57944a531490cd3990()))));
        }
        else
        {
            chart.ahcn(chart.ahct().__n2c624232cdd221771294dfbb());
            // Each position-plus-size pair read from chart.ahct() is capped at a sum of 4000 by
            // pulling the position back. A position of 3900 with size 300 becomes 3700.
            if (chart.ahct().__n4b227777d4dd1fc61c6f884f() + chart.ahct().__ne7f6c011776e8db7cd330b54() > 4000)
            {
                chart.ahct().__nef2d127de37b942baad06145(4000 - chart.ahct().__ne7f6c011776e8db7cd330b54());
            }
            if (chart.ahct().__nb7a56873cd771f2c446d369b() + chart.ahct().__n7902699be42c8a8e46fbbb45() > 4000)
            {
                chart.ahct().agzz(4000 - chart.ahct().__n7902699be42c8a8e46fbbb45());
            }
            // bounds takes the chart.ahct() rectangle, shifted by 5 on X and Y, and is then
            // trimmed so that 5 stays free before the page's right and bottom edges. Example: page
            // width 600, X 405 after the shift and width 250 give Right + 5 = 660, so the width
            // becomes 600 - 5 - 405 = 190.
            bounds.X = chart.ahct().__nef2d127de37b942baad06145();
            bounds.Y = chart.ahct().ahaf();
            bounds.Width = chart.ahct().ahad();
            bounds.Height = chart.ahct().ahae();
            bounds.X += 5;
            bounds.Y += 5;
            if (bounds.Right + 5 > chart.__nd4735e3a265e16eee03f5971())
            {
                bounds.Width = chart.__nd4735e3a265e16eee03f5971() - 5 - bounds.X;
            }
            if (bounds.Bottom + 5 > chart.__nc6f3ac57944a531490cd3990())
            {
                bounds.Height = chart.__nc6f3ac57944a531490cd3990() - 5 - bounds.Y;
            }
            // Kinds 45 and 48 also fit the bounds to the angle and rebuild the ahcn rectangle with
            // the same inset formula as the branch above.
            if (chart.__n6b51d431df5d7f141cbececc() == (TokenKind)45 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)48)
            {
                ChartLayoutHelper.FitRectangleToAngle(ref bounds, chart, 0);
                int inset = AxisTickCalculator.PageSize;
                chart.ahcn(new Rectangle(bounds.X - inset, bounds.Y - inset, MathHelper.ayjp(bounds.Width * (1f - 2f * inset / chart.__nd4735e3a265e16eee03f5971())), MathHelper.ayjp(bounds.Height * (1f - 2f * inset / chart.__nc6f3ac57944a531490cd3990()))));
            }
            chart.ahct().agzm = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
        // Whichever branch ran, ahcn and agzm are written again from the final bounds, so both
        // match bounds at this point.
        chart.ahcn(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        chart.ahct().agzm = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        double maxValue;
        double minValue;
        // The min, max and found flag from here, and the four auto flags read before tick layout,
        // are reused later by the range recomputation and the tick retry. They therefore describe
        // the axis as it was before those steps.
        bool boundsFound = AxisTickCalculator.GetBounds((IList)seriesList.arys(), out maxValue, out minValue, chart.ahcu());
        bool autoRange = chart.ahcu().__n35135aaa6cc23891b40cb3f3();
        bool autoMajor = chart.ahcu().__n624b60c58c9d8bfb6ff1886c();
        bool autoMinor = chart.ahcu().__n59e19706d51d39f66711c265();
        bool autoMaximum = chart.ahcu().__n670671cd97404156226e5079();
        // The first tick pass uses the bounds as they stand now; it is redone near the end of this
        // method when the labels prove too large.
        AxisTickCalculator.ComputeTickPositions(context, chart.ahcu(), minValue, maxValue, boundsFound, chart.ahcu().ozh, chart.__n6b51d431df5d7f141cbececc(), bounds, rotated, seriesList.aryl(0));
        AxisTickCalculator.BuildLevelRows(context, chart.__n4a44dc15364204a80fe80e90(), chart.__n4a44dc15364204a80fe80e90().ozh, bounds, chart.__n6b51d431df5d7f141cbececc(), seriesList, rotated);
        if (simple)
        {
            // Only simple charts receive category values on the ahcw() series.
            FillCategoryValues(chart);
        }
        // plotArea keeps this inset rectangle for the side titles while bounds keeps shrinking.
        bounds.X += labelGap;
        bounds.Y += labelGap;
        bounds.Width -= 2 * labelGap;
        bounds.Height -= 2 * labelGap;
        // DrawShape and UpdateSessionState run with the inset bounds before any title is measured
        // against the corner helpers.
        ShapeRenderer2.DrawShape(chart, bounds, rotated);
        ChartRenderer4.UpdateSessionState(chart);
        Rectangle plotArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // Each later cut is guarded by MathHelper.ayjr(bounds) returning false. Once it returns
        // true the remaining cuts are skipped, but RenderPage still draws.
        if (!MathHelper.ayjr(bounds) && chart.__n4a44dc15364204a80fe80e90().pai().__n5feceb66ffc86f38d952786c() && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            PlaceSideTitle(context, chart.__n4a44dc15364204a80fe80e90(), plotArea, ref bounds, rotated);
        }
        if (!MathHelper.ayjr(bounds) && chart.ahcu().pai().__n5feceb66ffc86f38d952786c() && chart.ahcu().__n19581e27de7ced00ff1ce50b())
        {
            PlaceSideTitle(context, chart.ahcu(), plotArea, ref bounds, rotated);
        }
        if (!MathHelper.ayjr(bounds) && simple && chart.ahcw().pai().__n5feceb66ffc86f38d952786c() && chart.ahcw().__n19581e27de7ced00ff1ce50b())
        {
            PlaceDepthTitle(context, chart.ahcw(), ref bounds);
        }
        // Integer division by 45 gives 0 for 0..44, 1 for 45..89 and so on, up to 8 for 360. The
        // table switches split quadrants into 0, 3, 4, 7, 8 and 1, 2, 5, 6; any other value
        // matches no case and leaves bounds as they are.
        int quadrant = chart.__nd029fa3a95e174a19934857f() / 45;
        if (!MathHelper.ayjr(bounds) && chart.__ne29c9c180c6279b0b02abd6a())
        {
            // Data table: the entries are built, then the block size and row height are measured
            // against the current bounds. The table height is the block height plus one row
            // height.
            AxisTickCalculator.BuildEntries(chart);
            Size tableSize = GridRenderer.MeasureBlock(context, chart.ahcq(), bounds);
            chart.ahcq().aylz(tableSize);
            int rowHeight = GridRenderer.MeasureHeight(context, chart.ahcq(), bounds);
            chart.ahcq().__n6b86b273ff34fce19d6b804e(rowHeight);
            int tableHeight = tableSize.Height + rowHeight;
            chart.ahcq().aylt.Height = tableHeight;
            // With a positive __n59e19706d51d39f66711c265() and no rotation, quadrants 0, 3, 4, 7
            // and 8 take the table height plus labelGap off the bottom and the block width off the
            // left. They also set the __n4a44dc15364204a80fe80e90() series to (ValueKind8)3 and
            // BorderStyle8 2; the table's own position is set at the end of this method. The
            // remaining quadrants, like the other branch, place the table under the plot.
            if (chart.__n59e19706d51d39f66711c265() > 0 && !rotated)
            {
                switch (quadrant)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        bounds.Height -= tableHeight + labelGap;
                        bounds.X += tableSize.Width;
                        bounds.Width -= tableSize.Width;
                        chart.__n4a44dc15364204a80fe80e90().ozw((ValueKind8)3);
                        chart.__n4a44dc15364204a80fe80e90().ozw((BorderStyle8)2);
                        chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e((BorderStyle8)2);
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                        bounds.Height -= tableHeight;
                        // The table top is the bottom of bounds after the height cut, and the
                        // table is indented by the block width.
                        chart.ahcq().aylt.X = bounds.X + tableSize.Width;
                        chart.ahcq().aylt.Y = bounds.Bottom;
                        chart.ahcq().aylt.Width = bounds.Width - tableSize.Width;
                        break;
                }
            }
            else
            {
                bounds.Height -= tableHeight;
                chart.ahcq().aylt.X = bounds.X + tableSize.Width;
                chart.ahcq().aylt.Y = bounds.Bottom;
                chart.ahcq().aylt.Width = bounds.Width - tableSize.Width;
            }
            ShapeRenderer2.DrawShape(chart, bounds, rotated);
        }
        // innerBounds is a snapshot taken before the label cuts. Overlap tests compare against it,
        // so an earlier cut does not move the limit for a later one.
        Rectangle innerBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int seriesCount = chart.ahcs().aryq();
        // legendSize is measured now but used only when the ahcw() title is placed. legendPadding
        // is added to it there unless the kind is (ValueKind8)3.
        Size legendSize = ChartRenderer4.ComputeLayoutSize(context, chart.ahcw(), bounds, seriesList.Count, false, seriesList.aryl(0));
        int legendPadding = chart.ahcw().pah().hni();
        if (!MathHelper.ayjr(bounds) && chart.ahcw().__n6f4b6612125fb3a0daecd279() != (ValueKind8)3 && chart.ahcw().__n19581e27de7ced00ff1ce50b() && simple)
        {
            // When the label bounds reach past innerBounds shrunk by spacing on any side, bounds
            // lose that overshoot on that side. Example: innerBounds.Right 500, spacing 10 and
            // labels reaching 520 take 30 off the width.
            Rectangle depthBounds = ChartRenderer4.ComputeLabelBounds(context, chart.ahcw(), seriesCount, rotated);
            // Empty or zero-sized label bounds skip the clipping, but DrawShape still runs.
            if (!depthBounds.IsEmpty && depthBounds.Width > 0 && depthBounds.Height > 0)
            {
                if (depthBounds.Right > innerBounds.Right - spacing)
                {
                    bounds.Width -= depthBounds.Right - (innerBounds.Right - spacing);
                }
                if (depthBounds.Bottom > innerBounds.Bottom - spacing)
                {
                    bounds.Height -= depthBounds.Bottom - (innerBounds.Bottom - spacing);
                }
                if (depthBounds.X < innerBounds.X + spacing)
                {
                    int shift = innerBounds.X + spacing - depthBounds.X;
                    bounds.X += shift;
                    bounds.Width -= shift;
                }
                if (depthBounds.Y < innerBounds.Y + spacing)
                {
                    int shift = innerBounds.Y + spacing - depthBounds.Y;
                    bounds.Y += shift;
                    bounds.Height -= shift;
                }
            }
            ShapeRenderer2.DrawShape(chart, bounds, false);
        }
        // labelSize comes from drawing the chart.ahcu() labels for the first series. It is reused
        // for the cut below and later for PositionTitle.
        Size labelSize = ChartRenderer4.DrawDataLabel(context, chart.ahcu(), seriesList.aryl(0), rotated);
        if (!MathHelper.ayjr(bounds) && chart.ahcu().__n6f4b6612125fb3a0daecd279() != (ValueKind8)3 && chart.ahcu().__n19581e27de7ced00ff1ce50b())
        {
            if (rotated)
            {
                // Rotated: if the room from corners[0].Y to the bottom is below the label height,
                // the height shrinks by the shortfall. Example: bottom 400, corner Y 390 and label
                // height 25 leave 10, so the height drops by 15.
                PointF[] corners = ComputeRotatedCorners(chart);
                int labelHeight = labelSize.Height;
                if (bounds.Bottom - (int)corners[0].Y < labelHeight)
                {
                    bounds.Height = bounds.Height - labelHeight + (bounds.Bottom - (int)corners[0].Y);
                }
            }
            else
            {
                // Non-rotated: an anchor left of chart.ahcy().hmu() needs the label width between
                // bounds.X and the anchor, less the title width already set, or the left edge
                // moves right by the label width. Otherwise the room to the right edge is checked
                // and only the width shrinks.
                PointF anchor = ComputeAnchorPoint(chart);
                if (anchor.X < chart.ahcy().hmu())
                {
                    int space = (int)(anchor.X - bounds.X);
                    space -= chart.ahcu().pai().kkm().agzm.Size.Width;
                    if (space < labelSize.Width)
                    {
                        bounds.X += labelSize.Width;
                        bounds.Width -= labelSize.Width;
                    }
                }
                else
                {
                    int space = (int)(bounds.Right - anchor.X);
                    if (space < labelSize.Width)
                    {
                        bounds.Width -= labelSize.Width;
                    }
                }
                // A negative __n59e19706d51d39f66711c265() reserves half the label height above
                // the top of chart.ahdh(), measured from anchor.Y minus hmt(). Otherwise half is
                // reserved below its bottom. Halving is integer division, so a 25-high label
                // reserves 12.
                if (chart.__n59e19706d51d39f66711c265() < 0)
                {
                    float top = anchor.Y - chart.ahcy().hmt();
                    RectangleF plotRect = chart.ahdh();
                    if (top - plotRect.Y < labelSize.Height / 2)
                    {
                        bounds.Y += labelSize.Height / 2;
                        bounds.Height -= labelSize.Height / 2;
                    }
                }
                else
                {
                    RectangleF plotRect = chart.ahdh();
                    if (plotRect.Bottom - anchor.Y < labelSize.Height / 2)
                    {
                        bounds.Height -= labelSize.Height / 2;
                    }
                }
            }
            ShapeRenderer2.DrawShape(chart, bounds, rotated);
        }
        // For rotated charts with auto range, the series range is recomputed from the captured
        // min, max and auto flags, using hmr() as it stands after the cuts above, and the labels
        // are drawn again.
        if (rotated && autoRange)
        {
            AxisTickCalculator.ComputeSeriesRange(chart.ahcu(), minValue, maxValue, chart.__n6b51d431df5d7f141cbececc(), chart.ahcy().hmr(), rotated, seriesList.aryl(0), autoMinor, autoMaximum, autoRange);
            ChartRenderer4.DrawDataLabel(context, chart.ahcu(), seriesList.aryl(0), rotated);
        }
        Size axisLabelSize = ChartRenderer4.ComputeLayoutSize(context, chart.__n4a44dc15364204a80fe80e90(), bounds, seriesCount, rotated, seriesList.aryl(0));
        int axisPadding = chart.__n4a44dc15364204a80fe80e90().pah().hni();
        if (chart.ahcs().aryo() != null)
        {
            // The padding is multiplied by one plus the length of aryo() when that array exists:
            // padding 4 with 2 entries becomes 12.
            axisPadding += axisPadding * chart.ahcs().aryo().Length;
        }
        if (!MathHelper.ayjr(bounds) && chart.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != (ValueKind8)3 && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            // Rotated: if the room from the inner left edge to the anchor is below label width
            // plus padding, that whole amount comes off the left of bounds. Non-rotated charts use
            // the same four-side overshoot clipping as the depth labels.
            if (rotated)
            {
                PointF anchor = ComputeAnchorPoint(chart);
                int needed = axisLabelSize.Width + axisPadding;
                int available = (int)(anchor.X - innerBounds.X);
                if (available < needed)
                {
                    bounds.X += needed;
                    bounds.Width -= needed;
                }
            }
            else
            {
                Rectangle axisBounds = ChartRenderer4.ComputeLabelBounds(context, chart.__n4a44dc15364204a80fe80e90(), seriesCount, rotated);
                if (!axisBounds.IsEmpty && axisBounds.Width > 0 && axisBounds.Height > 0)
                {
                    if (axisBounds.Right > innerBounds.Right - spacing)
                    {
                        bounds.Width -= axisBounds.Right - (innerBounds.Right - spacing);
                    }
                    if (axisBounds.Bottom > innerBounds.Bottom - spacing)
                    {
                        bounds.Height -= axisBounds.Bottom - (innerBounds.Bottom - spacing);
                    }
                    if (axisBounds.X < innerBounds.X + spacing)
                    {
                        int shift = innerBounds.X + spacing - axisBounds.X;
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (axisBounds.Y < innerBounds.Y + spacing)
                    {
                        int shift = innerBounds.Y + spacing - axisBounds.Y;
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                }
            }
            ShapeRenderer2.DrawShape(chart, bounds, rotated);
        }
        if (!MathHelper.ayjr(bounds) && chart.__ne29c9c180c6279b0b02abd6a())
        {
            // The table row height is measured again against the reduced bounds, and only growth
            // is handled. The extra height goes to the table and comes off the plot. Under-plot
            // layouts also move the table up by the same amount so it stays against the plot's new
            // bottom.
            int requiredHeight = GridRenderer.MeasureHeight(context, chart.ahcq(), bounds);
            if (requiredHeight > chart.ahcq().aymj())
            {
                int extraHeight = requiredHeight - chart.ahcq().aymj();
                chart.ahcq().__n6b86b273ff34fce19d6b804e(requiredHeight);
                chart.ahcq().aylt.Height += extraHeight;
                if (chart.__n59e19706d51d39f66711c265() > 0 && !rotated)
                {
                    switch (quadrant)
                    {
                        case 0:
                        case 3:
                        case 4:
                        case 7:
                        case 8:
                            bounds.Height -= extraHeight + labelGap;
                            chart.__n4a44dc15364204a80fe80e90().ozw((ValueKind8)3);
                            chart.__n4a44dc15364204a80fe80e90().ozw((BorderStyle8)2);
                            chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e((BorderStyle8)2);
                            break;
                        case 1:
                        case 2:
                        case 5:
                        case 6:
                            bounds.Height -= extraHeight;
                            chart.ahcq().aylt.Y -= extraHeight;
                            break;
                    }
                }
                else
                {
                    bounds.Height -= extraHeight;
                    chart.ahcq().aylt.Y -= extraHeight;
                }
                ShapeRenderer2.DrawShape(chart, bounds, rotated);
            }
        }
        if (!MathHelper.ayjr(bounds) && chart.ahcu().__n19581e27de7ced00ff1ce50b())
        {
            // Tick retry happens only with auto range, more than 3 ticks, and a label extent above
            // a nonzero limit. The limit is hmr() when rotated and hmt() otherwise, passed through
            // MathHelper.ayjn. The tick list is then cleared, the captured auto values are written
            // back through four setters, and the ticks are recomputed against the final bounds.
            int labelExtent = AxisTickCalculator.MeasureLabelExtent2(context, chart.ahcu(), rotated, chart.ahcs().aryl(0), bounds);
            int limit = rotated ? MathHelper.ayjn(chart.ahcy().hmr()) : MathHelper.ayjn(chart.ahcy().hmt());
            if (autoRange && chart.ahcu().ozh.Count > 3 && labelExtent > limit && limit != 0)
            {
                chart.ahcu().ozh.Clear();
                chart.ahcu().__n2c624232cdd221771294dfbb(autoRange);
                chart.ahcu().__n19581e27de7ced00ff1ce50b(autoMajor);
                chart.ahcu().__n7902699be42c8a8e46fbbb45(autoMinor);
                chart.ahcu().__n7902699be42c8a8e46fbbb45(autoMaximum);
                AxisTickCalculator.ComputeTickPositions(context, chart.ahcu(), minValue, maxValue, boundsFound, chart.ahcu().ozh, chart.ahcs().aryl(0).__n4a44dc15364204a80fe80e90(), bounds, rotated, chart.ahcs().aryl(0));
            }
        }
        // Titles are positioned only after every cut, from the sizes captured earlier.
        // PositionTitle gets bounds by value and does not shrink it.
        if (!MathHelper.ayjr(bounds) && chart.__n4a44dc15364204a80fe80e90().pai().__n5feceb66ffc86f38d952786c() && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            PositionTitle(chart.__n4a44dc15364204a80fe80e90(), bounds, rotated, labelSize, axisLabelSize, axisPadding);
        }
        if (!MathHelper.ayjr(bounds) && chart.ahcu().pai().__n5feceb66ffc86f38d952786c() && chart.ahcu().__n19581e27de7ced00ff1ce50b())
        {
            PositionTitle(chart.ahcu(), bounds, rotated, labelSize, axisLabelSize, axisPadding);
        }
        if (!MathHelper.ayjr(bounds) && chart.ahcw().pai().__n5feceb66ffc86f38d952786c() && chart.ahcw().__n19581e27de7ced00ff1ce50b())
        {
            // The ahcw() title starts from legendSize, plus padding unless its kind is
            // (ValueKind8)3. With a slanted edge, quadrants 0, 4 and 8 put X right of the edge
            // midpoint by the projected width, and 3 and 7 put it left by the title width plus
            // that. Every slanted case sets Y to the midpoint. A level edge with a non-negative
            // __n59e19706d51d39f66711c265() only centres X on the midpoint.
            Size titleSize = legendSize;
            if (chart.ahcw().__n6f4b6612125fb3a0daecd279() != (ValueKind8)3)
            {
                titleSize.Width += legendPadding;
            }
            PointF[] edges = ComputeRotatedEdges(chart);
            if (edges[0].Y != edges[1].Y)
            {
                switch (quadrant)
                {
                    case 0:
                    case 4:
                    case 8:
                        chart.ahcw().pai().kkm().agzm.X = (int)(Math.Abs(edges[0].X + edges[1].X) / 2f + GetProjectedWidth(chart, titleSize));
                        break;
                    case 3:
                    case 7:
                        chart.ahcw().pai().kkm().agzm.X = (int)(Math.Abs(edges[0].X + edges[1].X) / 2f - chart.ahcw().pai().kkm().agzm.Width - GetProjectedWidth(chart, titleSize));
                        break;
                }
                chart.ahcw().pai().kkm().agzm.Y = (int)(Math.Abs(edges[0].Y + edges[1].Y) / 2f);
            }
            else if (chart.__n59e19706d51d39f66711c265() >= 0)
            {
                chart.ahcw().pai().kkm().agzm.X = (int)((edges[0].X + edges[1].X) / 2f - chart.ahcw().pai().kkm().agzm.Width / 2);
            }
        }
        if (!MathHelper.ayjr(bounds) && chart.__ne29c9c180c6279b0b02abd6a() && !rotated)
        {
            // Final table placement for the side layout: in those quadrants the table starts at
            // whichever of corners 0 and 1 lies further left and spans their horizontal distance.
            PointF[] corners = ComputeRotatedCorners(chart);
            if (chart.__n59e19706d51d39f66711c265() > 0)
            {
                switch (quadrant)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        {
                            int index = corners[0].X < corners[1].X ? 0 : 1;
                            chart.ahcq().aylt.X = (int)corners[index].X;
                            chart.ahcq().aylt.Y = (int)corners[index].Y;
                            chart.ahcq().aylt.Width = (int)Math.Abs(corners[1].X - corners[0].X);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Runs LayoutPage, then paints. savedHint is read before any change, so every AntiAlias switch
    /// below can be undone with it.
    /// </summary>
    internal static void RenderPage(ChartModel4 chart)
    {
        LayoutPage(chart);
        RenderContext2 context = chart.__n5feceb66ffc86f38d952786c();
        TextRenderingHint savedHint = chart.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
        SeriesCollection seriesList = chart.ahcs();
        if (chart.ahcs().Count == 0)
        {
            return;
        }
        if (AxisTickCalculator.GetLargestCount((IList)chart.ahcs().arys()) == 0)
        {
            return;
        }
        bool rotated = AxisTickCalculator.IsNavigationKey(chart.__n6b51d431df5d7f141cbececc());
        chart.ahct().aham();
        int seriesCount = chart.ahcs().aryq();
        // depthScale and heightScale come from interpolating the ahcu() series over two spans of
        // chart.ahcy(). The same two spans are applied to the __n4a44dc15364204a80fe80e90() series
        // together with the series collection.
        float depthScale = AxisTickCalculator.InterpolateValue(chart.ahcu(), (int)chart.ahcy().hmp(), (int)chart.ahcy().hmr(), rotated);
        double axisValue = chart.ahcu().__n4b227777d4dd1fc61c6f884f();
        float heightScale = AxisTickCalculator.InterpolateValue(chart.ahcu(), (int)(chart.ahcy().hmq() - chart.ahcy().hmt()), (int)chart.ahcy().hmt(), rotated);
        AxisTickCalculator.InterpolateWithRange(chart.__n4a44dc15364204a80fe80e90(), (int)(chart.ahcy().hmq() - chart.ahcy().hmt()), (int)chart.ahcy().hmt(), rotated, chart.ahcs());
        AxisTickCalculator.InterpolateWithRange(chart.__n4a44dc15364204a80fe80e90(), (int)chart.ahcy().hmp(), (int)chart.ahcy().hmr(), rotated, chart.ahcs());
        // The direct cast of element 0 throws InvalidCastException if that element is not a
        // ChartModel3. Its mwt() decides whether ahag() is called on ahct() or BorderPainter draws
        // it.
        ChartModel3 firstItem = (ChartModel3)chart.ahcs().aryt()[0];
        if (firstItem.mwt())
        {
            chart.ahct().ahag();
        }
        else
        {
            BorderPainter.alfy(context, chart.ahct());
        }
        // frame is read after that step. Each series label, and each point label of that series,
        // takes the width and height of agzl.
        Rectangle frame = chart.ahct().agzl;
        for (int row = 0; row < seriesList.Count; row++)
        {
            LabelInfo seriesLabel = seriesList.aryl(row).mvr();
            seriesLabel.abnb().ahaf(chart.ahct().agzl.Width);
            seriesLabel.abnb().__n6b86b273ff34fce19d6b804e(chart.ahct().agzl.Height);
            for (int column = 0; column < seriesList.__n5feceb66ffc86f38d952786c(row).__n4fc82b26aecb47d2868c4efb().Count; column++)
            {
                LabelInfo pointLabel = seriesList.aryl(row).mvy().oxl(column).yeq();
                pointLabel.abnb().ahaf(chart.ahct().agzl.Width);
                pointLabel.abnb().__n6b86b273ff34fce19d6b804e(chart.ahct().agzl.Height);
            }
        }
        // Polygons are filled before the per-kind drawing. The switch is skipped when
        // ahct().aham() is true, and unlisted kinds draw no series here. Kinds 4 and 5 share
        // SubdivideCurve and differ only in its last argument.
        ShapeRenderer2.FillPolygons(context, chart, rotated);
        if (!chart.ahct().aham())
        {
            switch (chart.__n6b51d431df5d7f141cbececc())
            {
                case (TokenKind)3:
                    BranchRenderer.DrawBranches(context, chart, heightScale, axisValue, seriesCount);
                    break;
                case (TokenKind)4:
                    BranchRenderer.SubdivideCurve(context, chart, heightScale, axisValue, seriesCount, false);
                    break;
                case (TokenKind)5:
                    BranchRenderer.SubdivideCurve(context, chart, heightScale, axisValue, seriesCount, true);
                    break;
                case (TokenKind)9:
                case (TokenKind)24:
                case (TokenKind)31:
                case (TokenKind)53:
                    BarLayout.ArrangeSeries(context, chart, depthScale, axisValue, seriesCount);
                    break;
                case (TokenKind)10:
                case (TokenKind)25:
                case (TokenKind)32:
                case (TokenKind)54:
                    BarLayout.LayoutBars(context, chart, axisValue, seriesCount);
                    break;
                case (TokenKind)11:
                case (TokenKind)26:
                case (TokenKind)33:
                case (TokenKind)55:
                    BarLayout.DrawBars(context, chart, axisValue, seriesCount);
                    break;
                case (TokenKind)17:
                case (TokenKind)27:
                case (TokenKind)34:
                case (TokenKind)56:
                    ChartLayout2.LayoutGroups(context, chart, heightScale, axisValue, seriesCount);
                    break;
                case (TokenKind)18:
                case (TokenKind)21:
                case (TokenKind)28:
                case (TokenKind)50:
                    ChartLayout2.BuildSeriesLabels(context, chart, heightScale, axisValue, seriesCount);
                    break;
                case (TokenKind)19:
                case (TokenKind)22:
                case (TokenKind)29:
                case (TokenKind)51:
                    ChartLayout2.BuildStackedLabels(context, chart, axisValue, seriesCount);
                    break;
                case (TokenKind)20:
                case (TokenKind)23:
                case (TokenKind)30:
                case (TokenKind)52:
                    ChartLayout2.LayoutLevels(context, chart, axisValue, seriesCount);
                    break;
                case (TokenKind)43:
                    ChartLayout2.LayoutSeriesRow(context, chart, heightScale, axisValue, seriesCount);
                    break;
                case (TokenKind)45:
                case (TokenKind)48:
                    ChartLayoutHelper.LayoutChartSeries(context, chart);
                    break;
            }
        }
        if (chart.ahcp().ahaa().__nd4735e3a265e16eee03f5971() && chart.ahct().ahaa().__nd4735e3a265e16eee03f5971())
        {
            // AntiAlias is set only when both ahaa() flags are true. The same test runs again
            // after the ahcw() tree to restore savedHint, so the switch covers only these labels.
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }
        if (chart.ahcu().__n19581e27de7ced00ff1ce50b())
        {
            // Rotated charts use RenderDataLabels and RenderCategoryLabels; the others use
            // PaintLabels and DrawDataLabels, and the latter also receives frame.
            if (rotated)
            {
                ChartRenderer4.RenderDataLabels(context, chart.ahcu());
            }
            else
            {
                ChartRenderer4.PaintLabels(context, chart.ahcu());
            }
        }
        if (chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            if (rotated)
            {
                ChartRenderer4.RenderCategoryLabels(context, chart.__n4a44dc15364204a80fe80e90(), seriesCount, frame);
            }
            else
            {
                ChartRenderer4.DrawDataLabels(context, chart.__n4a44dc15364204a80fe80e90(), seriesCount, frame, rotated);
            }
        }
        if (chart.ahcw().__n19581e27de7ced00ff1ce50b())
        {
            ChartRenderer4.DrawLabelTree(context, chart.ahcw());
        }
        if (chart.ahcp().ahaa().__nd4735e3a265e16eee03f5971() && chart.ahct().ahaa().__nd4735e3a265e16eee03f5971())
        {
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
        }
        // Axis titles are drawn after the hint is restored. DrawAxisTitle may still skip them.
        if (chart.ahcu().pai().__n5feceb66ffc86f38d952786c() && chart.ahcu().__n19581e27de7ced00ff1ce50b())
        {
            DrawAxisTitle(chart, context, chart.ahcu());
        }
        if (chart.__n4a44dc15364204a80fe80e90().pai().__n5feceb66ffc86f38d952786c() && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            DrawAxisTitle(chart, context, chart.__n4a44dc15364204a80fe80e90());
        }
        if (chart.ahcw().pai().__n5feceb66ffc86f38d952786c() && chart.ahcw().__n19581e27de7ced00ff1ce50b())
        {
            DrawAxisTitle(chart, context, chart.ahcw());
        }
        if (chart.ahcx().__n5feceb66ffc86f38d952786c())
        {
            // The page title measured and placed in LayoutPage is rendered here.
            LabelRenderer.RenderLabel(chart, chart.ahcx());
        }
        if (chart.__ne29c9c180c6279b0b02abd6a())
        {
            if (chart.ahcp().ahaa().__nd4735e3a265e16eee03f5971() && chart.ahct().ahaa().__nd4735e3a265e16eee03f5971())
            {
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }
            GridRenderer.DrawSheet(context, chart.ahcq(), rotated);
            if (chart.ahcp().ahaa().__nd4735e3a265e16eee03f5971() && chart.ahct().ahaa().__nd4735e3a265e16eee03f5971())
            {
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
            }
        }
        // Cell labels use the same branch test as LayoutPage but read the stored avds flag. Their
        // hint test uses ahcr().avdy() in place of ahct().
        if (chart.__nc6f3ac57944a531490cd3990())
        {
            if (chart.ahcp().ahaa().__nd4735e3a265e16eee03f5971() && chart.ahcr().avdy().ahaa().__nd4735e3a265e16eee03f5971())
            {
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }
            if (chart.__n6b51d431df5d7f141cbececc() == (TokenKind)48 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)45 || chart.ahcr().avds)
            {
                CellPainter.DrawCategoryLabels(context, chart.ahcr(), firstItem);
            }
            else
            {
                CellPainter.DrawDataLabels(context, chart.ahcr(), rotated, firstItem);
            }
            if (chart.ahcp().ahaa().__nd4735e3a265e16eee03f5971() && chart.ahcr().avdy().ahaa().__nd4735e3a265e16eee03f5971())
            {
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
            }
        }
    }

    /// <summary>
    /// Acts only on kinds 45 and 48. For each item of ahcs() it sets mvx(true) when mwa() is true,
    /// and on every iteration it clears both axis titles' texts, flags and alignments. Afterwards
    /// the value read by __n59e19706d51d39f66711c265() is held to 1..90 by writing through the
    /// one-argument overload. With no items the axis settings stay, but the limit still applies.
    /// </summary>
    private static void ResetSeriesAxes(ChartModel4 chart)
    {
        TokenKind kind = chart.__n6b51d431df5d7f141cbececc();
        if (kind != (TokenKind)45 && kind != (TokenKind)48)
        {
            return;
        }
        foreach (ChartModel3 item in chart.ahcs())
        {
            if (item.mwa())
            {
                item.mvx(true);
            }
            chart.__n6b86b273ff34fce19d6b804e(false);
            chart.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(false);
            chart.__n4a44dc15364204a80fe80e90().pai().__n5feceb66ffc86f38d952786c(string.Empty);
            chart.ahcu().__n2c624232cdd221771294dfbb(false);
            chart.ahcu().pai().__n5feceb66ffc86f38d952786c(string.Empty);
            chart.__n4a44dc15364204a80fe80e90().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
            chart.__n4a44dc15364204a80fe80e90().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
            chart.ahcu().paf().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
            chart.ahcu().pag().__n5feceb66ffc86f38d952786c((AlignmentKind2)0);
        }
        if (chart.__n59e19706d51d39f66711c265() < 1)
        {
            chart.__nd4735e3a265e16eee03f5971(1);
        }
        if (chart.__n59e19706d51d39f66711c265() > 90)
        {
            chart.__nd4735e3a265e16eee03f5971(90);
        }
    }

    /// <summary>
    /// Builds the four corners of a quadrilateral around (hmu(), hmq()). The first angle is folded
    /// into 0..45 within its 90-wide band, and sector is the unfolded angle divided by 45. Sectors
    /// 0, 3, 4, 7 and 8 take hmr() as width and hms() as depth; the others swap them. Sectors
    /// outside 0..8 return null, as does -45 or less, because integer division truncates toward
    /// zero.
    /// </summary>
    private static PointF[] ComputeFaceCorners(ChartModel4 chart, out int sector)
    {
        PointF center = new PointF(chart.ahcy().hmu(), chart.ahcy().hmq());
        int angle = chart.__nd029fa3a95e174a19934857f() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        sector = chart.__nd029fa3a95e174a19934857f() / 45;
        float width;
        float depth;
        switch (sector)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = chart.ahcy().hmr();
                depth = chart.ahcy().hms();
                break;
            default:
                width = chart.ahcy().hms();
                depth = chart.ahcy().hmr();
                break;
        }
        // Both values are treated as degrees. Example: angle 30, depth 100, width 200 and
        // __n59e19706d51d39f66711c265() 20 give offset 50, rise ≈ 34.2 and half 125. In sector 0
        // with centre X 300, the corner X values are 175, 375, 425 and 225, and the front pair
        // sits rise/2 below centre.
        float offset = depth * (float)Math.Sin(angle * Math.PI / 180.0);
        float rise = depth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180.0);
        float half = (width + offset) / 2f;
        PointF[] corners = new PointF[4];
        // Every sector spans centre ± half horizontally and centre ± rise/2 vertically. Corners 0
        // and 1 form one edge and corners 2 and 3 the opposite one; the sectors differ only in
        // start side and order.
        switch (sector)
        {
            case 0:
            case 8:
                corners[0].X = center.X - half;
                corners[1].X = corners[0].X + width;
                corners[2].X = corners[1].X + offset;
                corners[3].X = corners[0].X + offset;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - half;
                corners[1].X = corners[0].X + offset;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - half;
                corners[0].X = corners[1].X + offset;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - half;
                corners[0].X = corners[1].X + width;
                corners[2].X = corners[1].X + offset;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + half;
                corners[1].X = corners[0].X - width;
                corners[2].X = corners[1].X - offset;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + half;
                corners[1].X = corners[0].X - offset;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + half;
                corners[0].X = corners[1].X - offset;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + half;
                corners[0].X = corners[1].X - width;
                corners[2].X = corners[1].X - offset;
                corners[3].X = corners[2].X - width;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            default:
                return null;
        }
        return corners;
    }

    /// <summary>
    /// Reorders the corners so that result 0, 1 is one edge and result 2, 3 is the other. Sectors
    /// 2..5 take them as 3, 2, 0, 1 and the rest as 0, 1, 3, 2. A null face gives four zero points,
    /// which callers comparing Y values treat as a level edge.
    /// </summary>
    internal static PointF[] ComputeRotatedCorners(ChartModel4 chart)
    {
        int sector;
        PointF[] corners = ComputeFaceCorners(chart, out sector);
        PointF[] result = new PointF[4];
        if (corners == null)
        {
            return result;
        }
        if (sector >= 2 && sector <= 5)
        {
            result[0] = corners[3];
            result[1] = corners[2];
            result[2] = corners[0];
            result[3] = corners[1];
        }
        else
        {
            result[0] = corners[0];
            result[1] = corners[1];
            result[2] = corners[3];
            result[3] = corners[2];
        }
        return result;
    }

    /// <summary>
    /// Returns corners 0 and 3 for sectors 4..7 and corners 1 and 2 otherwise. The title code uses
    /// their midpoint and slant; two zero points come back when there is no face.
    /// </summary>
    internal static PointF[] ComputeRotatedEdges(ChartModel4 chart)
    {
        int sector;
        PointF[] corners = ComputeFaceCorners(chart, out sector);
        PointF[] result = new PointF[2];
        if (corners == null)
        {
            return result;
        }
        if (sector >= 4 && sector <= 7)
        {
            result[0] = corners[0];
            result[1] = corners[3];
        }
        else
        {
            result[0] = corners[1];
            result[1] = corners[2];
        }
        return result;
    }

    /// <summary>
    /// Picks one corner per sector: 0 for sectors 0, 5 and 8; 1 for 2 and 7; 2 for 1 and 4; 3 for 3
    /// and 6. Callers compare its X with hmu() to choose a side; PointF.Empty is returned when
    /// there is no face.
    /// </summary>
    internal static PointF ComputeAnchorPoint(ChartModel4 chart)
    {
        int sector;
        PointF[] corners = ComputeFaceCorners(chart, out sector);
        if (corners == null)
        {
            return PointF.Empty;
        }
        switch (sector)
        {
            case 0:
            case 5:
            case 8:
                return corners[0];
            case 2:
            case 7:
                return corners[1];
            case 1:
            case 4:
                return corners[2];
            default:
                return corners[3];
        }
    }

    /// <summary>
    /// Skips the title when series.pab().ahct().aham() is true, the same test that skips per-kind
    /// series drawing. context is not used here.
    /// </summary>
    private static void DrawAxisTitle(ChartModel4 chart, RenderContext2 context, ChartSeries2 series)
    {
        if (series.pab().ahct().aham())
        {
            return;
        }
        LabelRenderer.RenderLabel(chart, series.pai());
    }

    /// <summary>
    /// Returns width plus height times the sine of the folded angle, with width and height swapped
    /// in sectors 1, 2, 5 and 6; the product is truncated. Example: 80 by 20 at 20 gives 80 + 6 =
    /// 86. At 70 the angle folds to 20 and sector 1 swaps, giving 20 + 27 = 47.
    /// </summary>
    private static int GetProjectedWidth(ChartModel4 chart, Size size)
    {
        int width;
        int height;
        int angle = chart.__nd029fa3a95e174a19934857f() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        switch (chart.__nd029fa3a95e174a19934857f() / 45)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = size.Width;
                height = size.Height;
                break;
            default:
                width = size.Height;
                height = size.Width;
                break;
        }
        int offset = (int)(height * Math.Sin(angle * Math.PI / 180.0));
        return width + offset;
    }

    /// <summary>
    /// Reserves room for a side title and sometimes positions it. vertical starts from the caller's
    /// flag and flips when pac() is (AnchorMode2)1, while rotated keeps the unflipped value for the
    /// level-edge Y choice. bounds shrinks through ref, and plotArea is the inset plot from
    /// LayoutPage.
    /// </summary>
    private static void PlaceSideTitle(RenderContext2 context, ChartSeries2 series, Rectangle plotArea, ref Rectangle bounds, bool vertical)
    {
        bool rotated = vertical;
        Size titleSize = Size.Empty;
        ChartModel4 chart = series.pab();
        if (series.pac() == (AnchorMode2)1)
        {
            vertical = !vertical;
        }
        if (vertical)
        {
            // Vertical: the title is measured into 80 percent. On the left, only bounds move when
            // the room from plotArea.X to the anchor is too small. On the right, a lack of room
            // also puts the title at the right edge, centred vertically. Otherwise its position is
            // left for PositionTitle.
            SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
            titleSize = LabelRenderer.MeasureText(chart.__n5feceb66ffc86f38d952786c(), series.pai(), available);
            series.pai().kkm().agzm.Size = titleSize;
            PointF anchor = ComputeAnchorPoint(chart);
            if (anchor.X < chart.ahcy().hmu())
            {
                int space = (int)(anchor.X - plotArea.X);
                if (space < titleSize.Width)
                {
                    bounds.X += titleSize.Width;
                    bounds.Width -= titleSize.Width;
                }
            }
            else
            {
                int space = (int)(bounds.Right - anchor.X);
                if (space < titleSize.Width)
                {
                    series.pai().kkm().agzm.X = bounds.Right - titleSize.Width;
                    series.pai().kkm().agzm.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
                    bounds.Width -= titleSize.Width;
                }
            }
            ShapeRenderer2.DrawShape(chart, bounds, vertical);
            return;
        }
        PointF[] corners = ComputeRotatedCorners(chart);
        // A zero value puts the title labelGap above the bottom and cuts whatever room below
        // corners[0].Y is missing, returning before DrawShape. Example: bottom 400, corner Y 390,
        // title height 15 and gap 2 give room 10, so the height drops by 7.
        if (chart.__n59e19706d51d39f66711c265() == 0)
        {
            SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LabelRenderer.MeasureText(context, series.pai(), available);
            series.pai().kkm().agzm.Size = titleSize;
            series.pai().kkm().agzm.Y = bounds.Bottom - titleSize.Height - labelGap;
            int space = bounds.Bottom - (int)corners[0].Y;
            if (space < titleSize.Height + labelGap)
            {
                bounds.Height -= titleSize.Height + labelGap - space;
            }
            return;
        }
        // A negative value empties the title text, so the later PositionTitle and DrawAxisTitle
        // guards on pai() see it.
        if (chart.__n59e19706d51d39f66711c265() <= 0)
        {
            series.pai().__n5feceb66ffc86f38d952786c(string.Empty);
            return;
        }
        if (corners[0].Y != corners[1].Y)
        {
            // Slanted edge: the title is measured into 30 percent. Sectors 1 and 5 need room left
            // of the edge midpoint and 2 and 6 need room right of it; the room below the midpoint
            // is checked last.
            SizeF available = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
            titleSize = LabelRenderer.MeasureText(context, series.pai(), available);
            series.pai().kkm().agzm.Size = titleSize;
            switch (chart.__nd029fa3a95e174a19934857f() / 45)
            {
                case 1:
                case 5:
                    {
                        // The cast to int comes before halving, so a sum of 301.7 gives 150.
                        int left = (int)Math.Abs(corners[0].X + corners[1].X) / 2 - bounds.X;
                        if (left < titleSize.Width)
                        {
                            int shift = titleSize.Width - left;
                            bounds.X += shift;
                            bounds.Width -= shift;
                        }
                        break;
                    }
                case 2:
                case 6:
                    {
                        int right = bounds.Right - (int)Math.Abs(corners[0].X + corners[1].X) / 2;
                        if (right < titleSize.Width)
                        {
                            bounds.Width -= titleSize.Width - right;
                        }
                        break;
                    }
            }
            int below = bounds.Bottom - (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
            if (below < titleSize.Height)
            {
                bounds.Height -= titleSize.Height + labelGap - below;
            }
        }
        else
        {
            SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LabelRenderer.MeasureText(context, series.pai(), available);
            series.pai().kkm().agzm.Size = titleSize;
            // Level edge: rotated charts put the title labelGap above the bottom of bounds, the
            // others 4 gaps above the bottom of plotArea. bounds then lose the shortfall below
            // corners[0].Y.
            if (rotated)
            {
                series.pai().kkm().agzm.Y = bounds.Bottom - titleSize.Height - labelGap;
            }
            else
            {
                series.pai().kkm().agzm.Y = plotArea.Bottom - titleSize.Height - labelGap * 4;
            }
            int space = bounds.Bottom - (int)corners[0].Y;
            if (space < titleSize.Height + labelGap)
            {
                bounds.Height -= titleSize.Height + labelGap - space;
            }
        }
        ShapeRenderer2.DrawShape(chart, bounds, vertical);
    }

    /// <summary>
    /// Follows the horizontal part of PlaceSideTitle but measures from the rotated edges. Sectors 3
    /// and 7 need room on the left and 0, 4 and 8 on the right. DrawShape always runs without
    /// rotation, and a zero value returns before it.
    /// </summary>
    private static void PlaceDepthTitle(RenderContext2 context, ChartSeries2 series, ref Rectangle bounds)
    {
        Size titleSize = Size.Empty;
        ChartModel4 chart = series.pab();
        PointF[] edges = ComputeRotatedEdges(chart);
        if (chart.__n59e19706d51d39f66711c265() == 0)
        {
            SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LabelRenderer.MeasureText(context, series.pai(), available);
            series.pai().kkm().agzm.Size = titleSize;
            series.pai().kkm().agzm.Y = bounds.Bottom - titleSize.Height - labelGap;
            int space = bounds.Bottom - (int)edges[0].Y;
            if (space < titleSize.Height + labelGap)
            {
                bounds.Height -= titleSize.Height + labelGap - space;
            }
            return;
        }
        if (chart.__n59e19706d51d39f66711c265() <= 0)
        {
            series.pai().__n5feceb66ffc86f38d952786c(string.Empty);
            return;
        }
        if (edges[0].Y != edges[1].Y)
        {
            SizeF available = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
            titleSize = LabelRenderer.MeasureText(context, series.pai(), available);
            series.pai().kkm().agzm.Size = titleSize;
            switch (chart.__nd029fa3a95e174a19934857f() / 45)
            {
                case 3:
                case 7:
                    {
                        int left = (int)Math.Abs(edges[0].X + edges[1].X) / 2 - bounds.X;
                        if (left < titleSize.Width)
                        {
                            int shift = titleSize.Width - left;
                            bounds.X += shift;
                            bounds.Width -= shift;
                        }
                        break;
                    }
                case 0:
                case 4:
                case 8:
                    {
                        int right = bounds.Right - (int)Math.Abs(edges[0].X + edges[1].X) / 2;
                        if (right < titleSize.Width)
                        {
                            bounds.Width -= titleSize.Width - right;
                        }
                        break;
                    }
            }
            int below = bounds.Bottom - (int)Math.Abs(edges[0].Y + edges[1].Y) / 2;
            if (below < titleSize.Height)
            {
                bounds.Height -= titleSize.Height + labelGap - below;
            }
        }
        else
        {
            SizeF available = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LabelRenderer.MeasureText(context, series.pai(), available);
            series.pai().kkm().agzm.Size = titleSize;
            series.pai().kkm().agzm.Y = bounds.Bottom - titleSize.Height - labelGap;
            int space = bounds.Bottom - (int)edges[0].Y;
            if (space < titleSize.Height + labelGap)
            {
                bounds.Height -= titleSize.Height + labelGap - space;
            }
        }
        ShapeRenderer2.DrawShape(chart, bounds, false);
    }

    /// <summary>
    /// Sets the title position from sizes measured earlier; bounds is a copy and never changes.
    /// With pac() equal to (AnchorMode2)1 the value-label size is used and the orientation flips.
    /// Otherwise the axis-label size is used, plus padding unless the kind is (ValueKind8)3.
    /// </summary>
    private static void PositionTitle(ChartSeries2 series, Rectangle bounds, bool rotated, Size labelSize, Size axisSize, int padding)
    {
        bool vertical = rotated;
        Size size = Size.Empty;
        ChartModel4 chart = series.pab();
        if (series.pac() == (AnchorMode2)1)
        {
            size = labelSize;
            vertical = !rotated;
        }
        else
        {
            size = axisSize;
            if (series.__n6f4b6612125fb3a0daecd279() != (ValueKind8)3)
            {
                size.Width += padding;
            }
        }
        // Vertical: left of centre, the title ends at the anchor, or further left by the label
        // width when the kind is not (ValueKind8)3. Y centres it half of hmt() above the anchor.
        // On the right it is placed only when the room to the right edge fits it; otherwise the
        // position stays as PlaceSideTitle left it.
        if (vertical)
        {
            Size titleSize = series.pai().kkm().agzm.Size;
            PointF anchor = ComputeAnchorPoint(chart);
            if (anchor.X < chart.ahcy().hmu())
            {
                series.pai().kkm().agzm.X = (series.__n6f4b6612125fb3a0daecd279() == (ValueKind8)3) ? ((int)(anchor.X - titleSize.Width)) : ((int)(anchor.X - size.Width - titleSize.Width));
                series.pai().kkm().agzm.Y = (int)(anchor.Y - chart.ahcy().hmt() / 2f - titleSize.Height / 2);
                return;
            }
            int space = (int)(bounds.Right - anchor.X);
            if (space < titleSize.Width)
            {
                return;
            }
            series.pai().kkm().agzm.X = (series.__n6f4b6612125fb3a0daecd279() == (ValueKind8)3) ? ((int)anchor.X) : ((int)(anchor.X + size.Width));
            series.pai().kkm().agzm.Y = (int)(anchor.Y - chart.ahcy().hmt() / 2f - titleSize.Height / 2);
            return;
        }
        // Horizontal: a level edge centres X on the edge midpoint only for a non-negative
        // __n59e19706d51d39f66711c265(). A slanted edge puts the title left of the midpoint for
        // angles 45..89 and 225..269 and right of it otherwise, offset by GetProjectedWidth, with
        // Y at the midpoint. Here the midpoint keeps its fraction until the final cast.
        PointF[] corners = ComputeRotatedCorners(chart);
        if (corners[0].Y == corners[1].Y)
        {
            if (chart.__n59e19706d51d39f66711c265() >= 0)
            {
                series.pai().kkm().agzm.X = (int)((corners[0].X + corners[1].X) / 2f - series.pai().kkm().agzm.Width / 2);
            }
            return;
        }
        int angle = chart.__nd029fa3a95e174a19934857f();
        if ((angle >= 45 && angle < 90) || (angle >= 225 && angle < 270))
        {
            series.pai().kkm().agzm.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - series.pai().kkm().agzm.Width - GetProjectedWidth(chart, size));
        }
        else
        {
            series.pai().kkm().agzm.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetProjectedWidth(chart, size));
        }
        series.pai().kkm().agzm.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
    }

    /// <summary>
    /// Appends each item's mvx() to the ahcw() series list, keeping any entries already there. It
    /// then writes 0 and the item count through two setters, passes __nb7a56873cd771f2c446d369b()
    /// to ozw, and passes half of __n8527a891e224136950ff32ca() to paa. Example: 4 items give 0.0
    /// and 4.0.
    /// </summary>
    private static void FillCategoryValues(ChartModel4 chart)
    {
        ChartSeries2 series = chart.ahcw();
        ArrayList values = chart.ahcw().ozh;
        IList items = chart.ahcs().aryt();
        int index = 0;
        while (index < items.Count)
        {
            ChartModel3 item = (ChartModel3)items[index];
            values.Add(item.mvx());
            index++;
        }
        series.__nef2d127de37b942baad06145(0.0);
        series.__n4e07408562bedb8b60ce05c1((double)items.Count);
        series.ozw((double)series.__nb7a56873cd771f2c446d369b());
        series.paa(series.__n8527a891e224136950ff32ca() / 2.0);
    }

    /// <summary>
    /// Kinds 4 and 5, which RenderPage draws with SubdivideCurve, get 20 through the one-argument
    /// __n2c624232cdd221771294dfbb. All other kinds keep their current value.
    /// </summary>
    private static void ApplyDefaultGap(ChartModel4 chart)
    {
        if (chart.__n6b51d431df5d7f141cbececc() == (TokenKind)4)
        {
            chart.__n2c624232cdd221771294dfbb(20);
        }
        else if (chart.__n6b51d431df5d7f141cbececc() == (TokenKind)5)
        {
            chart.__n2c624232cdd221771294dfbb(20);
        }
    }
}
