/*
 * Computes, for the chart held in a ChartContext, a plot rectangle and the rectangles of its
 * labels, then hands both to the painters. ArrangeLabels starts from the canvas minus a margin and
 * places the top title. It then shrinks one Rectangle step by step as each label group reserves
 * room, calling LabelDrawer.umx with the reduced rectangle after each step so that later steps
 * read fresh geometry. GetRotatedBoundsCorners, GetOuterBoxCorners and GetLabelAnchorPoint all
 * build the same four-corner parallelogram from aicf() and two angles in degrees, and differ only
 * in which corners they return. RenderLabels runs ArrangeLabels first and depends on the asez flag
 * written there. The three static fields are set once in the static constructor and shared by all
 * methods.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;

internal partial struct LabelLayout
{
    /// <summary>
    /// Set from ChartMath.aour in the static constructor. ArrangeLabels insets all four canvas
    /// edges by this amount, and the top title's Y is set to it.
    /// </summary>
    private static int outerMargin;
    /// <summary>
    /// Set from ChartMath.aous in the static constructor, the same source ArrangeLabels reads for
    /// its local gap.
    /// </summary>
    private static int innerMargin;
    /// <summary>
    /// Fixed at 2 by the static constructor. It is the inset applied after axis scaling, the extra
    /// height taken in tilted depth layouts, and the space kept under bottom titles (four times
    /// this in one ReserveTitleSpace case).
    /// </summary>
    private static int labelPadding;

    /// <summary>
    /// Fills in layout state on A_0 and returns nothing. Space is reserved in a fixed order: top
    /// title, point area, plot scaling, axis titles, series title, depth band, series labels, value
    /// labels, category labels, a second depth pass, a possible value-scale retry, and then title
    /// placement. Each step that shrinks area is followed by LabelDrawer.umx with the new area, so
    /// moving a step changes the geometry that every later step reads. It returns early with
    /// nothing changed when the collection from aibz() is empty or ChartMath.aovc reports zero for
    /// its wmx() list.
    /// </summary>
    internal static void ArrangeLabels(ChartContext A_0)
    {
        // The drawing context is captured once here and passed to every measuring call below.
        EmfMetafileContext graphics = A_0.__nd59eced1ded07f84c145592f();
        A_0.__nd59eced1ded07f84c145592f().__ne629fa6598d732768f7c726b();
        SeriesCollection Texts = A_0.aibz();

        // Both guards are repeated at the top of RenderLabels, so an empty chart is skipped by
        // both methods.
        if (A_0.aibz().Count == 0)
        {
            return;
        }
        if (ChartMath.aovc((IList) A_0.aibz().wmx()) == 0)
        {
            return;
        }
        // Each of these two wm flags is only ever set to true here, never cleared, so a value left
        // from an earlier pass stays.
        if (A_0.__ne629fa6598d732768f7c726b().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            A_0.aibz().wmk = true;
        }
        if (A_0.__ne629fa6598d732768f7c726b().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            A_0.aibz().wml = true;
        }
        A_0.aibz().wms(ChartMath.aovd(A_0.aibz().__n5feceb66ffc86f38d952786c()));
        A_0.aibz().wmq(ChartMath.aovd(A_0.aibz().__n6b86b273ff34fce19d6b804e()));
        A_0.aibz().wmq(ChartMath.aove(A_0.aibz().__n5feceb66ffc86f38d952786c()));
        A_0.aibz().wms(ChartMath.aove(A_0.aibz().__n6b86b273ff34fce19d6b804e()));
        // ChartMath.aoux returns a message string, and any non-empty result stops the layout with
        // an ArgumentException before anything has been measured.
        string error = ChartMath.aoux(A_0);
        if (error != "")
        {
            throw new ArgumentException(error);
        }

        // Order matters here: NormalizeScatterPoints can change the angle values and axis settings
        // for pie charts, and ApplyChartKindStyle sets a value for surface kinds. Both must run
        // before the horizontal clamps and measuring below read those values.
        NormalizeScatterPoints(A_0);
        ChartMath.aova(A_0);
        ApplyChartKindStyle(A_0);
        GeometryUtil.ajse(A_0.aibu(), A_0.aicb(), A_0.aibz(), A_0.aibz().wms(0));
        // From this point the horizontal flag selects which side of the layout each axis label
        // group is reserved on.
        bool horizontal = ChartMath.aovb(A_0.__n4a44dc15364204a80fe80e90());
        bool showSeriesTitle = LabelDrawer.umx(A_0);
        // For horizontal kinds, both angle-like values are clamped to 0..44. For example, 60
        // becomes 44 and -5 becomes 0. Because 44 / 45 is 0, the later range switches then always
        // see range 0 for these kinds.
        if (horizontal)
        {
            if (A_0.__n5f9c4ab08cac7457e9111a30() < 0)
            {
                A_0.__n19581e27de7ced00ff1ce50b(0);
            }
            if (A_0.__n5f9c4ab08cac7457e9111a30() > 44)
            {
                A_0.__n19581e27de7ced00ff1ce50b(44);
            }
            if (A_0.__n785f3ec7eb32f30b90cd0fcf() < 0)
            {
                A_0.aibt(0);
            }
            if (A_0.__n785f3ec7eb32f30b90cd0fcf() > 44)
            {
                A_0.aibt(44);
            }
        }
        // When series titles are not shown, the aicd() label gets an empty string and a false
        // flag. This keeps the later aicd() title steps, which test ases() and
        // __n19581e27de7ced00ff1ce50b(), from reserving space for it.
        if (!showSeriesTitle)
        {
            A_0.aicd().aybi().aseq("");
            A_0.aicd().__n4e07408562bedb8b60ce05c1(false);
        }

        int gap = ChartMath.aous;
        // The working area starts as the canvas inset by outerMargin on each side. For example, a
        // 600x400 canvas with margin 10 gives (10, 10, 580, 380). Only the height is clamped to 0;
        // a negative width is kept.
        Rectangle area = new Rectangle(outerMargin, outerMargin, A_0.__n5feceb66ffc86f38d952786c() - outerMargin * 2, A_0.__n031b4af5197ec30a926f48cf() - outerMargin * 2);
        if (area.Height < 0)
        {
            area.Height = 0;
        }
        if (A_0.aice().ases())
        {
            // The top title is measured within 80% of the area and centred on the full canvas
            // width. For example, canvas width 600 and title width 200 give X = 200. The area then
            // moves down and loses the title height plus gap.
            SizeF maxTitle = new SizeF(area.Width * 0.8f, area.Height * 0.8f);
            Size titleSize = LabelSizer.auvn(graphics, A_0.aice(), maxTitle);
            A_0.aice().aseq().rba.X = (A_0.__n5feceb66ffc86f38d952786c() - titleSize.Width) / 2;
            A_0.aice().aseq().rba.Y = outerMargin;
            A_0.aice().aseq().rba.Size = titleSize;
            area.Y += titleSize.Height + gap;
            area.Height -= titleSize.Height + gap;
        }

        // The result is stored in aiby().asez so that RenderLabels later picks the same
        // PointLayoutHelper overload family that was used to reserve space here.
        bool pointsLaidOut = PointLayoutHelper.ums(A_0);
        A_0.aiby().asez = pointsLaidOut;
        ChartMath.aouz(A_0);
        // Both PointLayoutHelper.ums overloads take area by ref and may shrink it. Pie kinds, or a
        // true pointsLaidOut, use the overload keyed on the first data point. The other path first
        // calls ChartMath.aovg.
        if (A_0.__neb1e33e8a81b697b75855af6())
        {
            if (A_0.__n4a44dc15364204a80fe80e90() == CharKind.PieExploded || A_0.__n4a44dc15364204a80fe80e90() == CharKind.Pie || pointsLaidOut)
            {
                DataPoint first = (DataPoint) A_0.aibz().wmy()[0];
                PointLayoutHelper.ums(graphics, A_0.aiby(), first, ref area);
            }
            else
            {
                ChartMath.aovg(A_0);
                PointLayoutHelper.ums(graphics, A_0.aiby(), ref area);
            }
        }

        // ScaleHelper.rag may adjust area in place, and the result becomes aica().rba before the
        // branch on aica() below.
        ScaleHelper.rag(A_0, ref area);
        A_0.aica().rba = new Rectangle(area.X, area.Y, area.Width, area.Height);
        // Both shrink computations move the rectangle up and left by shrink and scale each side by
        // 1 - 2*shrink/canvasSide. For example, area width 500, shrink 10 and canvas width 600
        // give 500 * (1 - 20/600) ≈ 483.3, which is then passed to GeometryUtil.ajsh.
        if (A_0.aica().__n4fc82b26aecb47d2868c4efb())
        {
            int shrink = ChartMath.aout;
            A_0.aibt(new Rectangle(area.X - shrink, area.Y - shrink, GeometryUtil.ajsh(area.Width * (1f - 2f * shrink / A_0.__n5feceb66ffc86f38d952786c())), GeometryUtil.ajsh(area.Height * (1f - 2f * shrink / A_0.__n031b4af5197ec30a926f48cf()))));
        }
        else
        {
            A_0.aibt(A_0.aica().__n2c624232cdd221771294dfbb());
            // The sum of each pair of aica() values is capped at 4000 by lowering the first value.
            // For example, 3500 + 700 exceeds the cap, so the first becomes 4000 - 700 = 3300.
            if (A_0.aica().__n4ec9599fc203d176a301536c() + A_0.aica().__ne29c9c180c6279b0b02abd6a() > 4000)
            {
                A_0.aica().__ne7f6c011776e8db7cd330b54(4000 - A_0.aica().__ne29c9c180c6279b0b02abd6a());
            }
            if (A_0.aica().__n535fa30d7e25dd8a49f15367() + A_0.aica().__n7902699be42c8a8e46fbbb45() > 4000)
            {
                A_0.aica().__nd4735e3a265e16eee03f5971(4000 - A_0.aica().__n7902699be42c8a8e46fbbb45());
            }
            // The area is rebuilt from aica(), pushed 5 pixels right and down, and then cut so
            // that it ends at least 5 pixels before the right and bottom canvas edges. For
            // example, X 500 and width 120 on a 600-wide canvas give width 600 - 5 - 500 = 95.
            area.X = A_0.aica().rbt();
            area.Y = A_0.aica().rbu();
            area.Width = A_0.aica().__ne7f6c011776e8db7cd330b54();
            area.Height = A_0.aica().rbs();
            area.X += 5;
            area.Y += 5;
            if (area.Right + 5 > A_0.__n5feceb66ffc86f38d952786c())
            {
                area.Width = A_0.__n5feceb66ffc86f38d952786c() - 5 - area.X;
            }
            if (area.Bottom + 5 > A_0.__n031b4af5197ec30a926f48cf())
            {
                area.Height = A_0.__n031b4af5197ec30a926f48cf() - 5 - area.Y;
            }
            // Pie kinds run a second ScaleHelper.rag pass on the clipped area, then apply the same
            // shrink formula as the first branch.
            if (A_0.__n4a44dc15364204a80fe80e90() == CharKind.Pie || A_0.__n4a44dc15364204a80fe80e90() == CharKind.PieExploded)
            {
                ScaleHelper.rag(ref area, A_0, 0);
                int shrink = ChartMath.aout;
                A_0.aibt(new Rectangle(area.X - shrink, area.Y - shrink, GeometryUtil.ajsh(area.Width * (1f - 2f * shrink / A_0.__n5feceb66ffc86f38d952786c())), GeometryUtil.ajsh(area.Height * (1f - 2f * shrink / A_0.__n031b4af5197ec30a926f48cf()))));
            }
            A_0.aica().rba = new Rectangle(area.X, area.Y, area.Width, area.Height);
        }

        // Whichever branch ran, the final area is written to both aibt and aica().rba here,
        // replacing the values set inside the branch.
        A_0.aibt(new RectangleF((float) area.X, (float) area.Y, (float) area.Width, (float) area.Height));
        A_0.aica().rba = new Rectangle(area.X, area.Y, area.Width, area.Height);
        double scaleFirst, scaleSecond;
        // ChartMath.aove fills two scale bounds and reports whether automatic scaling applies. The
        // four aicb() values saved next are handed back to aicb() by the retry step near the end
        // of this method, if that step runs.
        bool autoScale = ChartMath.aove((IList) Texts.wmx(), out scaleFirst, out scaleSecond, A_0.aicb());
        bool savedAuto = A_0.aicb().__n35135aaa6cc23891b40cb3f3();
        bool savedVisible = A_0.aicb().__n624b60c58c9d8bfb6ff1886c();
        bool savedFlagA = A_0.aicb().__n59e19706d51d39f66711c265();
        bool savedFlagB = A_0.aicb().__n670671cd97404156226e5079();
        // The second bound is passed before the first in this call and in both later scale calls,
        // so all three see the same ordering.
        ChartMath.aouy(graphics, A_0.aicb(), scaleSecond, scaleFirst, autoScale, A_0.aicb().ayak, A_0.__n4a44dc15364204a80fe80e90(), area, horizontal, Texts.wms(0));
        ChartMath.aouy(graphics, A_0.aibu(), A_0.aibu().ayak, area, A_0.__n4a44dc15364204a80fe80e90(), Texts, horizontal);
        // Category labels for the aicd() group come from the data points only when series titles
        // are shown. This runs after both axis scales are built.
        if (showSeriesTitle)
        {
            FillCategoryLabels(A_0);
        }

        // All four sides are pulled in by labelPadding. With padding 2, a 580-wide area becomes
        // 576 wide.
        area.X += labelPadding;
        area.Y += labelPadding;
        area.Width -= 2 * labelPadding;
        area.Height -= 2 * labelPadding;
        LabelDrawer.umx(A_0, area, horizontal);
        LabelLayoutHelper.afkg(A_0);
        // inner keeps the area before any axis title has reserved room. ReserveTitleSpace measures
        // "space before" against this fixed rectangle, not against the area as it shrinks.
        Rectangle inner = new Rectangle(area.X, area.Y, area.Width, area.Height);
        // Every later step is guarded by GeometryUtil.ajsj(area), so once that call reports true
        // for the area, no further space is reserved or placed.
        if (!GeometryUtil.ajsj(area) && A_0.aibu().aybi().ases() && A_0.aibu().__n19581e27de7ced00ff1ce50b())
        {
            ReserveTitleSpace(graphics, A_0.aibu(), inner, ref area, horizontal);
        }
        if (!GeometryUtil.ajsj(area) && A_0.aicb().aybi().ases() && A_0.aicb().__n19581e27de7ced00ff1ce50b())
        {
            ReserveTitleSpace(graphics, A_0.aicb(), inner, ref area, horizontal);
        }
        if (!GeometryUtil.ajsj(area) && showSeriesTitle && A_0.aicd().aybi().ases() && A_0.aicd().__n19581e27de7ced00ff1ce50b())
        {
            ReserveRotatedTitleSpace(graphics, A_0.aicd(), ref area);
        }

        // Integer division splits the angle value into 45-degree ranges: 0..44 gives 0, 45..89
        // gives 1, and up to 360, which gives 8. C# truncates toward zero, so -1..-44 also gives
        // 0.
        int range = A_0.__n785f3ec7eb32f30b90cd0fcf() / 45;
        // First depth pass. A band of depthSize.Height plus depth is reserved, and its height is
        // stored in rci.Height.
        if (!GeometryUtil.ajsj(area) && A_0.__n624b60c58c9d8bfb6ff1886c())
        {
            ChartMath.aovb(A_0);
            Size depthSize = BoundsCalculator.una(graphics, A_0.__ne7f6c011776e8db7cd330b54(), area);
            A_0.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(depthSize);
            int depth = BoundsCalculator.umz(graphics, A_0.__ne7f6c011776e8db7cd330b54(), area);
            A_0.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(depth);
            int reservedHeight = depthSize.Height + depth;
            A_0.__ne7f6c011776e8db7cd330b54().rci.Height = reservedHeight;
            GetRotatedBoundsCorners(A_0);
            // tilted is true only when the second angle is positive and the chart is not
            // horizontal. Untilted layouts, and ranges 1, 2, 5 and 6, put the band below the area,
            // starting depthSize.Width to the right. Tilted layouts in ranges 0, 3, 4, 7 and 8
            // instead take padding as well, shift the area right, and set the aibu() label group
            // to no placement with centred anchors. A tilted layout with a range outside 0..8
            // matches neither branch.
            bool tilted = A_0.__n5f9c4ab08cac7457e9111a30() > 0 && !horizontal;
            if (!tilted || range == 1 || range == 2 || range == 5 || range == 6)
            {
                area.Height -= reservedHeight;
                A_0.__ne7f6c011776e8db7cd330b54().rci.X = area.X + depthSize.Width;
                A_0.__ne7f6c011776e8db7cd330b54().rci.Y = area.Bottom;
                A_0.__ne7f6c011776e8db7cd330b54().rci.Width = area.Width - depthSize.Width;
            }
            else if (range == 0 || range == 3 || range == 4 || range == 7 || range == 8)
            {
                area.Height -= reservedHeight + labelPadding;
                area.X += depthSize.Width;
                area.Width -= depthSize.Width;
                A_0.aibu().ayaz(LabelPlacement.None);
                A_0.aibu().__n6b86b273ff34fce19d6b804e(LabelAnchor.Center);
                A_0.aibu().ayaz(LabelAnchor.Center);
            }
            LabelDrawer.umx(A_0, area, horizontal);
        }

        // plotBounds is fixed here. Both label-bound checks below compare against it minus gap,
        // not against the area as it has shrunk since.
        Rectangle plotBounds = new Rectangle(area.X, area.Y, area.Width, area.Height);
        int seriesCount = A_0.aibz().wmv();
        // The series title size is measured now, while the area is still wide, and reused later
        // when placing that title.
        Size seriesTitleSize = LabelLayoutHelper.afkg(graphics, A_0.aicd(), area, Texts.Count, false, Texts.wms(0));
        int seriesTitleGap = A_0.aicd().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        if (!GeometryUtil.ajsj(area) && A_0.aicd().__n6f4b6612125fb3a0daecd279() != LabelPlacement.None && A_0.aicd().__n19581e27de7ced00ff1ce50b() && showSeriesTitle)
        {
            // Each side of the series label bounds that comes closer than gap to plotBounds
            // shrinks the area by the overlap. For example, plotBounds.Right 580, gap 5 and
            // bounds.Right 590 give width -= 15. Empty or zero-sized bounds skip the clamp, but
            // LabelDrawer.umx still runs.
            Rectangle seriesBounds = LabelLayoutHelper.afkg(graphics, A_0.aicd(), seriesCount, horizontal);
            if (!seriesBounds.IsEmpty && seriesBounds.Width > 0 && seriesBounds.Height > 0)
            {
                if (seriesBounds.Right > plotBounds.Right - gap)
                {
                    area.Width -= seriesBounds.Right - (plotBounds.Right - gap);
                }
                if (seriesBounds.Bottom > plotBounds.Bottom - gap)
                {
                    area.Height -= seriesBounds.Bottom - (plotBounds.Bottom - gap);
                }
                if (seriesBounds.X < plotBounds.X + gap)
                {
                    int shift = plotBounds.X + gap - seriesBounds.X;
                    area.X += shift;
                    area.Width -= shift;
                }
                if (seriesBounds.Y < plotBounds.Y + gap)
                {
                    int shift = plotBounds.Y + gap - seriesBounds.Y;
                    area.Y += shift;
                    area.Height -= shift;
                }
            }
            LabelDrawer.umx(A_0, area, false);
        }

        // Value label sizes are always measured, even when the block below is skipped, because the
        // title placement steps at the end reuse valueTitleSize.
        Size valueTitleSize = LabelLayoutHelper.afki(graphics, A_0.aicb(), Texts.wms(0), horizontal);
        if (!GeometryUtil.ajsj(area) && A_0.aicb().__n6f4b6612125fb3a0daecd279() != LabelPlacement.None && A_0.aicb().__n19581e27de7ced00ff1ce50b())
        {
            if (horizontal)
            {
                // When horizontal, the needed height is compared with the space between the area
                // bottom and the first rotated corner. The area loses only the shortfall. For
                // example, needed 20 with 12 available gives area.Height -= 8.
                PointF[] corners = GetRotatedBoundsCorners(A_0);
                int needed = valueTitleSize.Height;
                if (area.Bottom - (int) corners[0].Y < needed)
                {
                    area.Height = area.Height - needed + (area.Bottom - (int) corners[0].Y);
                }
            }
            else
            {
                // When vertical, the anchor corner decides the side: left of aicf().aowa() means
                // the labels sit before the plot, and the width of the existing aicb() title is
                // subtracted from the free space before comparing.
                PointF anchor = GetLabelAnchorPoint(A_0);
                if (anchor.X < A_0.aicf().aowa())
                {
                    int spaceBefore = (int) (anchor.X - area.X);
                    Size labelSize = A_0.aicb().aybi().aseq().rba.Size;
                    spaceBefore -= labelSize.Width;
                    if (spaceBefore < valueTitleSize.Width)
                    {
                        area.X += valueTitleSize.Width;
                        area.Width -= valueTitleSize.Width;
                    }
                }
                else
                {
                    int spaceAfter = (int) (area.Right - anchor.X);
                    if (spaceAfter < valueTitleSize.Width)
                    {
                        area.Width -= valueTitleSize.Width;
                    }
                }
                // A negative second angle checks the top edge of the aicn() canvas against half
                // the label height. Otherwise the bottom edge is checked, and only the height is
                // reduced.
                if (A_0.__n5f9c4ab08cac7457e9111a30() < 0)
                {
                    float top = anchor.Y - A_0.aicf().aovy();
                    RectangleF canvas = A_0.aicn();
                    if (top - canvas.Y < valueTitleSize.Height / 2)
                    {
                        area.Y += valueTitleSize.Height / 2;
                        area.Height -= valueTitleSize.Height / 2;
                    }
                }
                else
                {
                    RectangleF canvas = A_0.aicn();
                    if (canvas.Bottom - anchor.Y < valueTitleSize.Height / 2)
                    {
                        area.Height -= valueTitleSize.Height / 2;
                    }
                }
            }
            LabelDrawer.umx(A_0, area, horizontal);
        }

        // For horizontal charts with automatic scaling, the value scale is rebuilt against
        // aicf().aovw(), now that the area has shrunk, and its labels are measured again.
        if (horizontal && savedAuto)
        {
            ChartMath.aouy(A_0.aicb(), scaleSecond, scaleFirst, A_0.__n4a44dc15364204a80fe80e90(), A_0.aicf().aovw(), horizontal, Texts.wms(0), savedFlagA, savedFlagB, savedAuto);
            LabelLayoutHelper.afki(graphics, A_0.aicb(), Texts.wms(0), horizontal);
        }

        Size categoryTitleSize = LabelLayoutHelper.afkg(graphics, A_0.aibu(), area, seriesCount, horizontal, Texts.wms(0));
        // The category gap grows by one copy of itself for each entry in wmt(). For example, gap 4
        // with two entries gives 4 + 4*2 = 12. A null wmt() leaves the gap unchanged.
        int categoryGap = A_0.aibu().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        if (A_0.aibz().wmt() != null)
        {
            categoryGap += categoryGap * A_0.aibz().wmt().Length;
        }
        if (!GeometryUtil.ajsj(area) && A_0.aibu().__n6f4b6612125fb3a0daecd279() != LabelPlacement.None && A_0.aibu().__n19581e27de7ced00ff1ce50b())
        {
            if (horizontal)
            {
                // When horizontal, the category labels need their width plus gap between
                // plotBounds.X and the anchor corner. If less is free, the area moves right by the
                // whole needed amount, not only the shortfall.
                PointF anchor = GetLabelAnchorPoint(A_0);
                int needed = categoryTitleSize.Width + categoryGap;
                int available = (int) (anchor.X - plotBounds.X);
                if (available < needed)
                {
                    area.X += needed;
                    area.Width -= needed;
                }
            }
            else
            {
                // When vertical, the category label bounds are clamped against plotBounds minus
                // gap exactly as the series bounds were above.
                Rectangle categoryBounds = LabelLayoutHelper.afkg(graphics, A_0.aibu(), seriesCount, horizontal);
                if (!categoryBounds.IsEmpty && categoryBounds.Width > 0 && categoryBounds.Height > 0)
                {
                    if (categoryBounds.Right > plotBounds.Right - gap)
                    {
                        area.Width -= categoryBounds.Right - (plotBounds.Right - gap);
                    }
                    if (categoryBounds.Bottom > plotBounds.Bottom - gap)
                    {
                        area.Height -= categoryBounds.Bottom - (plotBounds.Bottom - gap);
                    }
                    if (categoryBounds.X < plotBounds.X + gap)
                    {
                        int shift = plotBounds.X + gap - categoryBounds.X;
                        area.X += shift;
                        area.Width -= shift;
                    }
                    if (categoryBounds.Y < plotBounds.Y + gap)
                    {
                        int shift = plotBounds.Y + gap - categoryBounds.Y;
                        area.Y += shift;
                        area.Height -= shift;
                    }
                }
            }
            LabelDrawer.umx(A_0, area, horizontal);
        }

        // Second depth pass. It only grows the band: when the new depth exceeds rcx(), the
        // difference is added to the band height. In the untilted case the band is also moved up
        // by that same amount, so its bottom stays where the first pass put it.
        if (!GeometryUtil.ajsj(area) && A_0.__n624b60c58c9d8bfb6ff1886c())
        {
            int depth = BoundsCalculator.umz(graphics, A_0.__ne7f6c011776e8db7cd330b54(), area);
            if (depth > A_0.__ne7f6c011776e8db7cd330b54().rcx())
            {
                int extra = depth - A_0.__ne7f6c011776e8db7cd330b54().rcx();
                A_0.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(depth);
                A_0.__ne7f6c011776e8db7cd330b54().rci.Height += extra;
                GetRotatedBoundsCorners(A_0);
                bool tilted = A_0.__n5f9c4ab08cac7457e9111a30() > 0 && !horizontal;
                if (!tilted || range == 1 || range == 2 || range == 5 || range == 6)
                {
                    area.Height -= extra;
                    A_0.__ne7f6c011776e8db7cd330b54().rci.Y -= extra;
                }
                else if (range == 0 || range == 3 || range == 4 || range == 7 || range == 8)
                {
                    area.Height -= extra + labelPadding;
                    A_0.aibu().ayaz(LabelPlacement.None);
                    A_0.aibu().__n6b86b273ff34fce19d6b804e(LabelAnchor.Center);
                    A_0.aibu().ayaz(LabelAnchor.Center);
                }
                LabelDrawer.umx(A_0, area, horizontal);
            }
        }

        if (!GeometryUtil.ajsj(area) && A_0.aicb().__n19581e27de7ced00ff1ce50b())
        {
            // The value-axis label extent is compared with the plot extent along the matching
            // direction: aovw() when horizontal, aovy() when vertical.
            int labelExtent = ChartMath.aove(graphics, A_0.aicb(), horizontal, A_0.aibz().wms(0), area);
            int available = 0;
            if (horizontal)
            {
                available = GeometryUtil.ajsf(A_0.aicf().aovw());
            }
            else
            {
                available = GeometryUtil.ajsf(A_0.aicf().aovy());
            }
            // The scale is rebuilt only when all four hold: automatic scaling was on, there are
            // more than three entries in ayak, the labels overflow, and the available extent is
            // non-zero. The entries are cleared and the four saved values are handed back to
            // aicb() before the rebuild.
            if (savedAuto && A_0.aicb().ayak.Count > 3 && labelExtent > available && available != 0)
            {
                A_0.aicb().ayak.Clear();
                A_0.aicb().__n2c624232cdd221771294dfbb(savedAuto);
                A_0.aicb().__n19581e27de7ced00ff1ce50b(savedVisible);
                A_0.aicb().__n7902699be42c8a8e46fbbb45(savedFlagA);
                A_0.aicb().__ne7f6c011776e8db7cd330b54(savedFlagB);
                ChartMath.aouy(graphics, A_0.aicb(), scaleSecond, scaleFirst, autoScale, A_0.aicb().ayak, A_0.aibz().wms(0).lhj(), area, horizontal, A_0.aibz().wms(0));
            }
        }

        // Axis titles are placed last, using the sizes measured above. PositionTitle only moves
        // title rectangles and never changes area.
        if (!GeometryUtil.ajsj(area) && A_0.aibu().aybi().ases() && A_0.aibu().__n19581e27de7ced00ff1ce50b())
        {
            PositionTitle(A_0.aibu(), area, horizontal, valueTitleSize, categoryTitleSize, categoryGap);
        }
        if (!GeometryUtil.ajsj(area) && A_0.aicb().aybi().ases() && A_0.aicb().__n19581e27de7ced00ff1ce50b())
        {
            PositionTitle(A_0.aicb(), area, horizontal, valueTitleSize, categoryTitleSize, categoryGap);
        }

        if (!GeometryUtil.ajsj(area) && A_0.aicd().aybi().ases() && A_0.aicd().__n19581e27de7ced00ff1ce50b())
        {
            // The series title is widened by its gap only when its labels have a placement other
            // than None.
            Size pos = seriesTitleSize;
            if (A_0.aicd().__n6f4b6612125fb3a0daecd279() != LabelPlacement.None)
            {
                pos.Width += seriesTitleGap;
            }
            PointF[] pre = GetOuterBoxCorners(A_0);
            // Equal Y values on the first two outer corners mean a flat edge. The title is then
            // centred on those corners, but only when the second angle is not negative.
            if (pre[0].Y == pre[1].Y)
            {
                if (A_0.__n5f9c4ab08cac7457e9111a30() >= 0)
                {
                    A_0.aicd().aybi().aseq().rba.X = (int) ((pre[0].X + pre[1].X) / 2F - A_0.aicd().aybi().aseq().rba.Width / 2);
                }
            }
            else
            {
                // Ranges 0, 4 and 8 put the title to the right of the corner midpoint, and ranges
                // 3 and 7 put it to the left, both offset by GetRotatedExtent. Other ranges keep X
                // and set only Y.
                switch (range)
                {
                    case 0:
                    case 4:
                    case 8:
                        A_0.aicd().aybi().aseq().rba.X = (int) (Math.Abs(pre[0].X + pre[1].X) / 2F + GetRotatedExtent(A_0, pos));
                        break;
                    case 3:
                    case 7:
                        A_0.aicd().aybi().aseq().rba.X = (int) (Math.Abs(pre[0].X + pre[1].X) / 2F - A_0.aicd().aybi().aseq().rba.Width - GetRotatedExtent(A_0, pos));
                        break;
                }
                A_0.aicd().aybi().aseq().rba.Y = (int) (Math.Abs(pre[0].Y + pre[1].Y) / 2F);
            }
        }

        // For tilted, non-horizontal charts in ranges 0, 3, 4, 7 and 8, the depth band is moved to
        // the left-most of the first two rotated corners, with its width set to their horizontal
        // distance.
        if (!GeometryUtil.ajsj(area) && A_0.__n624b60c58c9d8bfb6ff1886c() && !horizontal)
        {
            PointF[] pts = GetRotatedBoundsCorners(A_0);
            if (A_0.__n5f9c4ab08cac7457e9111a30() > 0)
            {
                switch (range)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        int corner = pts[0].X < pts[1].X ? 0 : 1;
                        A_0.__ne7f6c011776e8db7cd330b54().rci.X = (int) pts[corner].X;
                        A_0.__ne7f6c011776e8db7cd330b54().rci.Y = (int) pts[corner].Y;
                        A_0.__ne7f6c011776e8db7cd330b54().rci.Width = (int) Math.Abs(pts[1].X - pts[0].X);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Runs the full layout, then draws. The per-kind painters run first, then axis labels, then
    /// title measurement, the depth band, and last the point area. Text anti-aliasing is switched
    /// on only around some of these steps.
    /// </summary>
    internal static void RenderLabels(ChartContext A_0)
    {
        // The layout must run first: this method reads aiby().asez, aica().raz and the label
        // rectangles that ArrangeLabels set.
        ArrangeLabels(A_0);
        EmfMetafileContext graphics = A_0.__nd59eced1ded07f84c145592f();
        // The current rendering hint is saved here. Every AntiAlias switch below is followed by a
        // restore to this value under the same condition, so the condition must not change between
        // the two checks.
        TextRenderingHint OldTextRenderingHint = A_0.__nd59eced1ded07f84c145592f().__ne629fa6598d732768f7c726b();
        SeriesCollection Texts = A_0.aibz();

        if (A_0.aibz().Count == 0)
        {
            return;
        }
        if (ChartMath.aovc((IList) A_0.aibz().wmx()) == 0)
        {
            return;
        }

        bool horizontal = ChartMath.aovb(A_0.__n4a44dc15364204a80fe80e90());
        A_0.aica().rbz();
        int seriesCount = A_0.aibz().wmv();
        float valueOffset = ChartMath.aouy(A_0.aicb(), (int) A_0.aicf().aovu(), (int) A_0.aicf().aovw(), horizontal);
        double valueStep = A_0.aicb().__n5f9c4ab08cac7457e9111a30();
        float categoryOffset = ChartMath.aouy(A_0.aicb(), (int) (A_0.aicf().aovv() - A_0.aicf().aovy()), (int) A_0.aicf().aovy(), horizontal);
        ChartMath.aouy(A_0.aibu(), (int) (A_0.aicf().aovv() - A_0.aicf().aovy()), (int) A_0.aicf().aovy(), horizontal, A_0.aibz());
        ChartMath.aouy(A_0.aibu(), (int) A_0.aicf().aovu(), (int) A_0.aicf().aovw(), horizontal, A_0.aibz());
        // The first data point chooses how the aica() area is prepared: rbv() when lhv() is true,
        // otherwise SeriesFormatter.oqn.
        DataPoint Serie = (DataPoint) A_0.aibz().wmy()[0];
        if (Serie.lhv())
        {
            A_0.aica().rbv();
        }
        else
        {
            SeriesFormatter.oqn(graphics, A_0.aica());
        }

        // The aica().raz rectangle is copied before drawing starts, and the category-axis calls
        // below receive this copy.
        Rectangle ORIG_R = A_0.aica().raz;
        // Each series' own item, and each of its point items, gets the width and height of
        // aica().raz.
        for (int SI = 0; SI < Texts.Count; SI++)
        {
            ChartItem serie = Texts.wms(SI).lgq();
            serie.itx().__nef2d127de37b942baad06145(A_0.aica().raz.Width);
            serie.itx().__n6b86b273ff34fce19d6b804e(A_0.aica().raz.Height);
            for (int PI = 0; PI < Texts.wmq(SI).__n4fc82b26aecb47d2868c4efb().Count; PI++)
            {
                ChartItem item = Texts.wms(SI).lgx().zps(PI).ivw();
                item.itx().__nef2d127de37b942baad06145(A_0.aica().raz.Width);
                item.itx().__n6b86b273ff34fce19d6b804e(A_0.aica().raz.Height);
            }
        }

        LabelDrawer.umx(graphics, A_0, horizontal);
        // The painter is chosen by chart kind. valueOffset is used only by the plain column kinds.
        // categoryOffset goes to the surface, 3D, bar and bubble painters. Kinds not listed draw
        // nothing here.
        if (!A_0.aica().rbz())
        {
            switch (A_0.__n4a44dc15364204a80fe80e90())
            {
                case CharKind.Surface:
                    TextPainter.zpo(graphics, A_0, categoryOffset, valueStep, seriesCount);
                    break;
                case CharKind.SurfaceWireframe:
                    TextPainter.zpo(graphics, A_0, categoryOffset, valueStep, seriesCount, false);
                    break;
                case CharKind.SurfaceContour:
                    TextPainter.zpo(graphics, A_0, categoryOffset, valueStep, seriesCount, true);
                    break;
                case CharKind.Column:
                case CharKind.Cylinder:
                case CharKind.Cone:
                case CharKind.Pyramid:
                    CalloutPainter.amgh(graphics, A_0, valueOffset, valueStep, seriesCount);
                    break;
                case CharKind.ColumnStacked:
                case CharKind.CylinderStacked:
                case CharKind.ConeStacked:
                case CharKind.PyramidStacked:
                    CalloutPainter.amgi(graphics, A_0, valueStep, seriesCount);
                    break;
                case CharKind.ColumnPercent:
                case CharKind.CylinderPercent:
                case CharKind.ConePercent:
                case CharKind.PyramidPercent:
                    CalloutPainter.amgh(graphics, A_0, valueStep, seriesCount);
                    break;
                case CharKind.Column3D:
                case CharKind.Cylinder3D:
                case CharKind.Cone3D:
                case CharKind.Pyramid3D:
                    LabelPainter.lei(graphics, A_0, categoryOffset, valueStep, seriesCount);
                    break;
                case CharKind.Bar:
                case CharKind.CylinderBar:
                case CharKind.ConeBar:
                case CharKind.PyramidBar:
                    LabelPainter.lek(graphics, A_0, categoryOffset, valueStep, seriesCount);
                    break;
                case CharKind.BarStacked:
                case CharKind.CylinderBarStacked:
                case CharKind.ConeBarStacked:
                case CharKind.PyramidBarStacked:
                    LabelPainter.lei(graphics, A_0, valueStep, seriesCount);
                    break;
                case CharKind.BarPercent:
                case CharKind.CylinderBarPercent:
                case CharKind.ConeBarPercent:
                case CharKind.PyramidBarPercent:
                    LabelPainter.lej(graphics, A_0, valueStep, seriesCount);
                    break;
                case CharKind.Bubble:
                    LabelPainter.lej(graphics, A_0, categoryOffset, valueStep, seriesCount);
                    break;
                case CharKind.Pie:
                case CharKind.PieExploded:
                    ScaleHelper.rag(graphics, A_0);
                    break;
            }
        }

        // AntiAlias is used for axis labels only when both aibw().rbo() and aica().rbo() report
        // true.
        if (A_0.aibw().rbo().__nd4735e3a265e16eee03f5971() && A_0.aica().rbo().__nd4735e3a265e16eee03f5971())
        {
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }
        // Value labels and category labels each use a separate painting call for horizontal and
        // vertical charts.
        if (A_0.aicb().__n19581e27de7ced00ff1ce50b())
        {
            if (horizontal)
            {
                LabelLayoutHelper.afkl(graphics, A_0.aicb());
            }
            else
            {
                LabelLayoutHelper.afkj(graphics, A_0.aicb());
            }
        }
        if (A_0.aibu().__n19581e27de7ced00ff1ce50b())
        {
            if (horizontal)
            {
                LabelLayoutHelper.afkg(graphics, A_0.aibu(), seriesCount, ORIG_R);
            }
            else
            {
                LabelLayoutHelper.afkg(graphics, A_0.aibu(), seriesCount, ORIG_R, horizontal);
            }
        }
        if (A_0.aicd().__n19581e27de7ced00ff1ce50b())
        {
            LabelLayoutHelper.afkg(graphics, A_0.aicd());
        }
        if (A_0.aibw().rbo().__nd4735e3a265e16eee03f5971() && A_0.aica().rbo().__nd4735e3a265e16eee03f5971())
        {
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(OldTextRenderingHint);
        }

        // Titles are measured with MeasureLabel after the axes are drawn, in the order value,
        // category, series. The top title goes straight to LabelSizer.auvn.
        if (A_0.aicb().aybi().ases() && A_0.aicb().__n19581e27de7ced00ff1ce50b())
        {
            MeasureLabel(A_0, graphics, A_0.aicb());
        }
        if (A_0.aibu().aybi().ases() && A_0.aibu().__n19581e27de7ced00ff1ce50b())
        {
            MeasureLabel(A_0, graphics, A_0.aibu());
        }
        if (A_0.aicd().aybi().ases() && A_0.aicd().__n19581e27de7ced00ff1ce50b())
        {
            MeasureLabel(A_0, graphics, A_0.aicd());
        }
        if (A_0.aice().ases())
        {
            LabelSizer.auvn(A_0, A_0.aice());
        }

        if (A_0.__n624b60c58c9d8bfb6ff1886c())
        {
            if (A_0.aibw().rbo().__nd4735e3a265e16eee03f5971() && A_0.aica().rbo().__nd4735e3a265e16eee03f5971())
            {
                A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }
            BoundsCalculator.umz(graphics, A_0.__ne7f6c011776e8db7cd330b54(), horizontal);
            if (A_0.aibw().rbo().__nd4735e3a265e16eee03f5971() && A_0.aica().rbo().__nd4735e3a265e16eee03f5971())
            {
                A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(OldTextRenderingHint);
            }
        }

        // Without __neb1e33e8a81b697b75855af6(), the point-area drawing is skipped.
        if (!A_0.__neb1e33e8a81b697b75855af6())
        {
            return;
        }
        // The point area uses aiby().asff().rbo() in place of aica().rbo() in its anti-aliasing
        // test.
        if (A_0.aibw().rbo().__nd4735e3a265e16eee03f5971() && A_0.aiby().asff().rbo().__nd4735e3a265e16eee03f5971())
        {
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }
        // The overload is chosen by the same test ArrangeLabels used when it reserved space,
        // through the stored asez flag.
        if (A_0.__n4a44dc15364204a80fe80e90() == CharKind.PieExploded || A_0.__n4a44dc15364204a80fe80e90() == CharKind.Pie || A_0.aiby().asez)
        {
            PointLayoutHelper.umv(graphics, A_0.aiby(), Serie);
        }
        else
        {
            PointLayoutHelper.ums(graphics, A_0.aiby(), horizontal, Serie);
        }
        if (A_0.aibw().rbo().__nd4735e3a265e16eee03f5971() && A_0.aiby().asff().rbo().__nd4735e3a265e16eee03f5971())
        {
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(OldTextRenderingHint);
        }
    }

    /// <summary>
    /// Applies only to Pie and PieExploded; other kinds return at once. For pies, each data point
    /// with lgz() gets __nd4735e3a265e16eee03f5971(true). The aibu() and aicb() labels get false
    /// flags, empty strings and TextAlignment.None. After that, the second angle is clamped to
    /// 1..90.
    /// </summary>
    private static void NormalizeScatterPoints(ChartContext A_0)
    {
        CharKind kind = A_0.__n4a44dc15364204a80fe80e90();
        if (kind != CharKind.Pie && kind != CharKind.PieExploded)
        {
            return;
        }

        // The manual enumerator with Dispose in finally has the same effect as a foreach loop. The
        // chart-level resets sit inside the loop, so they repeat once per data point and do not
        // run at all when the collection is empty.
        IEnumerator enumerator3 = A_0.aibz().GetEnumerator();
        try
        {
            while (enumerator3.MoveNext())
            {
                DataPoint Serie = (DataPoint) enumerator3.Current;
                if (Serie.lgz())
                {
                    Serie.__nd4735e3a265e16eee03f5971(true);
                }

                A_0.__nd4735e3a265e16eee03f5971(false);
                A_0.aibu().__n4e07408562bedb8b60ce05c1(false);
                A_0.aibu().aybi().aseq("");
                A_0.aicb().__n4e07408562bedb8b60ce05c1(false);
                A_0.aicb().aybi().aseq("");
                A_0.aibu().ayaz().__n5feceb66ffc86f38d952786c(TextAlignment.None);
                A_0.aibu().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(TextAlignment.None);
                A_0.aicb().ayaz().__n5feceb66ffc86f38d952786c(TextAlignment.None);
                A_0.aicb().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(TextAlignment.None);
            }
        }
        finally
        {
            IDisposable disposable = enumerator3 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // The clamp runs even when no data points exist. For example, 0 becomes 1 and 120 becomes
        // 90.
        if (A_0.__n5f9c4ab08cac7457e9111a30() < 1)
        {
            A_0.__n19581e27de7ced00ff1ce50b(1);
        }
        if (A_0.__n5f9c4ab08cac7457e9111a30() > 90)
        {
            A_0.__n19581e27de7ced00ff1ce50b(90);
        }
    }

    /// <summary>
    /// Returns four corners of a parallelogram built around aicf() position (aowa, aovv). h and v
    /// swap between aovw and aovx by range. x2 is v times the sine of the first angle folded into
    /// 0..45, and x1 is v times the sine of the second angle. Example for range 0 with position
    /// (100, 50), h 60, v 20 and both angles 30: x2 = x1 = 10. This gives corners (65,55),
    /// (125,55), (75,45), (135,45).
    /// </summary>
    internal static PointF[] GetRotatedBoundsCorners(ChartContext A_0)
    {
        PointF position = new PointF(A_0.aicf().aowa(), A_0.aicf().aovv());
        // The first angle is folded into 0..45: 120 gives 30, and 150 gives 60, which becomes 90 -
        // 60 = 30.
        int calc_ANGLE = A_0.__n785f3ec7eb32f30b90cd0fcf() % 90;
        float h = 0F, v = 0F;
        PointF[] trg = null, result = null;
        if (calc_ANGLE >= 45)
        {
            calc_ANGLE = 90 - calc_ANGLE;
        }
        int range = A_0.__n785f3ec7eb32f30b90cd0fcf() / 45;
        switch (range)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                h = A_0.aicf().aovw();
                v = A_0.aicf().aovx();
                break;
            default:
                h = A_0.aicf().aovx();
                v = A_0.aicf().aovw();
                break;
        }
        float x2 = v * (float) Math.Sin(calc_ANGLE * Math.PI / 180);
        float x1 = v * (float) Math.Sin(A_0.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180);
        trg = new PointF[4];
        result = new PointF[4];
        // Each range lays out the corners in its own order and then reorders them, so result[0]
        // and result[1] always come from a pair with equal Y values. Callers test that pair for a
        // flat edge. A range outside 0..8 leaves all four points at the origin.
        switch (range)
        {
            case 0:
            case 8:
                trg[0].X = position.X - (h + x2) / 2F;
                trg[1].X = trg[0].X + h;
                trg[2].X = trg[1].X + x2;
                trg[3].X = trg[0].X + x2;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y - x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[0];
                result[1] = trg[1];
                result[2] = trg[3];
                result[3] = trg[2];
                break;
            case 1:
                trg[0].X = position.X - (h + x2) / 2F;
                trg[1].X = trg[0].X + x2;
                trg[2].X = trg[1].X + h;
                trg[3].X = trg[0].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y + x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[0];
                result[1] = trg[1];
                result[2] = trg[3];
                result[3] = trg[2];
                break;
            case 2:
                trg[1].X = position.X - (h + x2) / 2F;
                trg[0].X = trg[1].X + x2;
                trg[2].X = trg[1].X + h;
                trg[3].X = trg[0].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y + x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[3];
                result[1] = trg[2];
                result[2] = trg[0];
                result[3] = trg[1];
                break;
            case 3:
                trg[1].X = position.X - (h + x2) / 2F;
                trg[0].X = trg[1].X + h;
                trg[2].X = trg[1].X + x2;
                trg[3].X = trg[2].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y + x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[3];
                result[1] = trg[2];
                result[2] = trg[0];
                result[3] = trg[1];
                break;
            case 4:
                trg[0].X = position.X + (h + x2) / 2F;
                trg[1].X = trg[0].X - h;
                trg[2].X = trg[1].X - x2;
                trg[3].X = trg[2].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y + x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[3];
                result[1] = trg[2];
                result[2] = trg[0];
                result[3] = trg[1];
                break;
            case 5:
                trg[0].X = position.X + (h + x2) / 2F;
                trg[1].X = trg[0].X - x2;
                trg[2].X = trg[1].X - h;
                trg[3].X = trg[0].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y - x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[3];
                result[1] = trg[2];
                result[2] = trg[0];
                result[3] = trg[1];
                break;
            case 6:
                trg[1].X = position.X + (h + x2) / 2F;
                trg[0].X = trg[1].X - x2;
                trg[2].X = trg[1].X - h;
                trg[3].X = trg[0].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y - x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[0];
                result[1] = trg[1];
                result[2] = trg[3];
                result[3] = trg[2];
                break;
            case 7:
                trg[1].X = position.X + (h + x2) / 2F;
                trg[0].X = trg[1].X - h;
                trg[2].X = trg[1].X - x2;
                trg[3].X = trg[2].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y - x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[0];
                result[1] = trg[1];
                result[2] = trg[3];
                result[3] = trg[2];
                break;
        }
        return result;
    }

    /// <summary>
    /// Uses the same parallelogram as GetRotatedBoundsCorners but returns only two corners: trg[1]
    /// and trg[2] for ranges 0 to 3 and 8, and trg[0] and trg[3] for ranges 4 to 7. With the range
    /// 0 example from that method, the result is (125,55) and (135,45). These pairs differ in Y
    /// whenever x1 is non-zero, so a zero second angle is what makes them flat.
    /// </summary>
    internal static PointF[] GetOuterBoxCorners(ChartContext A_0)
    {
        PointF position = new PointF(A_0.aicf().aowa(), A_0.aicf().aovv());
        int calc_ANGLE = A_0.__n785f3ec7eb32f30b90cd0fcf() % 90;
        float h = 0F, v = 0F;
        PointF[] trg = null, result = null;
        if (calc_ANGLE >= 45)
        {
            calc_ANGLE = 90 - calc_ANGLE;
        }
        int range = A_0.__n785f3ec7eb32f30b90cd0fcf() / 45;
        switch (range)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                h = A_0.aicf().aovw();
                v = A_0.aicf().aovx();
                break;
            default:
                h = A_0.aicf().aovx();
                v = A_0.aicf().aovw();
                break;
        }
        float x2 = v * (float) Math.Sin(calc_ANGLE * Math.PI / 180);
        float x1 = v * (float) Math.Sin(A_0.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180);
        trg = new PointF[4];
        result = new PointF[2];
        switch (range)
        {
            case 0:
            case 8:
                trg[0].X = position.X - (h + x2) / 2F;
                trg[1].X = trg[0].X + h;
                trg[2].X = trg[1].X + x2;
                trg[3].X = trg[0].X + x2;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y - x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[1];
                result[1] = trg[2];
                break;
            case 1:
                trg[0].X = position.X - (h + x2) / 2F;
                trg[1].X = trg[0].X + x2;
                trg[2].X = trg[1].X + h;
                trg[3].X = trg[0].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y + x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[1];
                result[1] = trg[2];
                break;
            case 2:
                trg[1].X = position.X - (h + x2) / 2F;
                trg[0].X = trg[1].X + x2;
                trg[2].X = trg[1].X + h;
                trg[3].X = trg[0].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y + x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[1];
                result[1] = trg[2];
                break;
            case 3:
                trg[1].X = position.X - (h + x2) / 2F;
                trg[0].X = trg[1].X + h;
                trg[2].X = trg[1].X + x2;
                trg[3].X = trg[2].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y + x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[1];
                result[1] = trg[2];
                break;
            case 4:
                trg[0].X = position.X + (h + x2) / 2F;
                trg[1].X = trg[0].X - h;
                trg[2].X = trg[1].X - x2;
                trg[3].X = trg[2].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y + x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[0];
                result[1] = trg[3];
                break;
            case 5:
                trg[0].X = position.X + (h + x2) / 2F;
                trg[1].X = trg[0].X - x2;
                trg[2].X = trg[1].X - h;
                trg[3].X = trg[0].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y - x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[0];
                result[1] = trg[3];
                break;
            case 6:
                trg[1].X = position.X + (h + x2) / 2F;
                trg[0].X = trg[1].X - x2;
                trg[2].X = trg[1].X - h;
                trg[3].X = trg[0].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y - x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result[0] = trg[0];
                result[1] = trg[3];
                break;
            case 7:
                trg[1].X = position.X + (h + x2) / 2F;
                trg[0].X = trg[1].X - h;
                trg[2].X = trg[1].X - x2;
                trg[3].X = trg[2].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y - x1;
                trg[3].Y = trg[2].Y;
                result[0] = trg[0];
                result[1] = trg[3];
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns one corner of the same parallelogram, which callers compare with aicf().aowa() to
    /// decide whether labels go before or after the plot. With the range 0 example of
    /// GetRotatedBoundsCorners, the result is trg[0] = (65,55). A range outside 0..8 returns
    /// PointF.Empty.
    /// </summary>
    internal static PointF GetLabelAnchorPoint(ChartContext A_0)
    {
        PointF position = new PointF(A_0.aicf().aowa(), A_0.aicf().aovv());
        int calc_ANGLE = A_0.__n785f3ec7eb32f30b90cd0fcf() % 90;
        float h = 0F, v = 0F;

        PointF[] trg = null;
        PointF result = PointF.Empty;

        if (calc_ANGLE >= 45)
        {
            calc_ANGLE = 90 - calc_ANGLE;
        }
        int range = A_0.__n785f3ec7eb32f30b90cd0fcf() / 45;
        switch (range)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                h = A_0.aicf().aovw();
                v = A_0.aicf().aovx();
                break;
            default:
                h = A_0.aicf().aovx();
                v = A_0.aicf().aovw();
                break;
        }

        float x2 = v * (float) Math.Sin(calc_ANGLE * Math.PI / 180);
        float x1 = v * (float) Math.Sin(A_0.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180);
        trg = new PointF[4];
        result = PointF.Empty;
        switch (range)
        {
            case 0:
            case 8:
                trg[0].X = position.X - (h + x2) / 2F;
                trg[1].X = trg[0].X + h;
                trg[2].X = trg[1].X + x2;
                trg[3].X = trg[0].X + x2;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y - x1;
                trg[3].Y = trg[2].Y;
                result = trg[0];
                break;
            case 1:
                trg[0].X = position.X - (h + x2) / 2F;
                trg[1].X = trg[0].X + x2;
                trg[2].X = trg[1].X + h;
                trg[3].X = trg[0].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y + x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result = trg[2];
                break;
            case 2:
                trg[1].X = position.X - (h + x2) / 2F;
                trg[0].X = trg[1].X + x2;
                trg[2].X = trg[1].X + h;
                trg[3].X = trg[0].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y + x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result = trg[1];
                break;
            case 3:
                trg[1].X = position.X - (h + x2) / 2F;
                trg[0].X = trg[1].X + h;
                trg[2].X = trg[1].X + x2;
                trg[3].X = trg[2].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y + x1;
                trg[3].Y = trg[2].Y;
                result = trg[3];
                break;
            case 4:
                trg[0].X = position.X + (h + x2) / 2F;
                trg[1].X = trg[0].X - h;
                trg[2].X = trg[1].X - x2;
                trg[3].X = trg[2].X + h;
                trg[0].Y = position.Y - x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y + x1;
                trg[3].Y = trg[2].Y;
                result = trg[2];
                break;
            case 5:
                trg[0].X = position.X + (h + x2) / 2F;
                trg[1].X = trg[0].X - x2;
                trg[2].X = trg[1].X - h;
                trg[3].X = trg[0].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y - x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result = trg[0];
                break;
            case 6:
                trg[1].X = position.X + (h + x2) / 2F;
                trg[0].X = trg[1].X - x2;
                trg[2].X = trg[1].X - h;
                trg[3].X = trg[0].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y - x1;
                trg[2].Y = trg[1].Y;
                trg[3].Y = trg[0].Y;
                result = trg[3];
                break;
            case 7:
                trg[1].X = position.X + (h + x2) / 2F;
                trg[0].X = trg[1].X - h;
                trg[2].X = trg[1].X - x2;
                trg[3].X = trg[2].X - h;
                trg[0].Y = position.Y + x1 / 2F;
                trg[1].Y = trg[0].Y;
                trg[2].Y = trg[1].Y - x1;
                trg[3].Y = trg[2].Y;
                result = trg[1];
                break;
        }

        return result;
    }

    /// <summary>
    /// Skips measuring when the owning pane's aica().rbz() is true. Otherwise it passes the label's
    /// aybi() object to LabelSizer.auvn. A_1 is not read.
    /// </summary>
    private static void MeasureLabel(ChartContext A_0, EmfMetafileContext A_1, SeriesLabel A_2)
    {
        if (A_2.aybe().aica().rbz())
        {
            return;
        }
        LabelSizer.auvn(A_0, A_2.aybi());
    }

    /// <summary>
    /// Adds the rotated projection of a size to its leading side. Ranges 0, 3, 4, 7 and 8 use Width
    /// plus Height times the sine of the folded angle, and the other ranges swap the two. For
    /// example, 40x10 at angle 30 in range 0 gives 40 + (int)(10 * 0.5) = 45. The projection is
    /// truncated to int.
    /// </summary>
    private static int GetRotatedExtent(ChartContext A_0, Size A_1)
    {
        int Angle1 = A_0.__n785f3ec7eb32f30b90cd0fcf() % 90;
        if (Angle1 >= 45)
        {
            Angle1 = 90 - Angle1;
        }
        int Calc_Change1_1;
        int Calc_CHange1_2;
        switch (A_0.__n785f3ec7eb32f30b90cd0fcf() / 45)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                Calc_Change1_1 = A_1.Width;
                Calc_CHange1_2 = A_1.Height;
                break;
            default:
                Calc_Change1_1 = A_1.Height;
                Calc_CHange1_2 = A_1.Width;
                break;
        }
        int finale = (int) (Calc_CHange1_2 * Math.Sin(Angle1 * Math.PI / 180));
        return Calc_Change1_1 + finale;
    }

    /// <summary>
    /// Reserves room for one axis title. A_2 is the area before any title reservation, A_3 is
    /// shrunk in place, and A_4 is the horizontal flag, inverted when the label is Rotated. Side
    /// placement measures within 80% of the area. Bottom placement depends on the second angle:
    /// zero uses a flat bottom slot, negative empties the title, and positive uses the corner test.
    /// </summary>
    private static void ReserveTitleSpace(EmfMetafileContext A_0, SeriesLabel A_1, Rectangle A_2, ref Rectangle A_3, bool A_4)
    {
        // reverse keeps the flag as passed, before any Rotated inversion. The flat-edge case uses
        // it to choose the bottom edge for the title.
        bool reverse = A_4;
        Size size = Size.Empty;
        ChartContext pane = A_1.aybe();

        if (A_1.aybf() == LabelOrientation.Rotated)
        {
            A_4 = !A_4;
        }

        if (A_4)
        {
            SizeF nz = new SizeF(A_3.Width * 0.8f, A_3.Height * 0.8f);
            size = LabelSizer.auvn(pane.__nd59eced1ded07f84c145592f(), A_1.aybi(), nz);
            A_1.aybi().aseq().rba.Size = size;
            PointF scr = GetLabelAnchorPoint(pane);
            // An anchor left of the plot centre means the title sits before the plot, so the area
            // moves right by the full title width when the free space before it is smaller. On the
            // other side, the title is pinned to the right edge, centred vertically, and the width
            // is cut.
            if (scr.X < pane.aicf().aowa())
            {
                int speace_before = (int) (scr.X - A_2.X);
                if (speace_before < size.Width)
                {
                    A_3.X += size.Width;
                    A_3.Width -= size.Width;
                }
            }
            else
            {
                int speace_after = (int) (A_3.Right - scr.X);
                if (speace_after < size.Width)
                {
                    A_1.aybi().aseq().rba.X = A_3.Right - size.Width;
                    A_1.aybi().aseq().rba.Y = A_3.Y + (A_3.Height - size.Height) / 2;
                    A_3.Width -= size.Width;
                }
            }
            LabelDrawer.umx(pane, A_3, A_4);
            return;
        }

        PointF[] res = GetRotatedBoundsCorners(pane);
        // A zero second angle places the title on the area bottom, with labelPadding beneath it,
        // and shrinks the area only by the shortfall. For example, bottom 400, first corner Y 390,
        // height 14 and padding 2 give reserved 10 < 16, so Height -= 6.
        if (pane.__n5f9c4ab08cac7457e9111a30() == 0)
        {
            SizeF nz = new SizeF(A_3.Width * 0.8f, A_3.Height * 0.7f);
            size = LabelSizer.auvn(A_0, A_1.aybi(), nz);
            A_1.aybi().aseq().rba.Size = size;
            A_1.aybi().aseq().rba.Y = A_3.Bottom - size.Height - labelPadding;
            int reserved = A_3.Bottom - (int) res[0].Y;
            if (reserved < size.Height + labelPadding)
            {
                A_3.Height -= size.Height + labelPadding - reserved;
            }
            return;
        }
        // Zero was handled above, so only a negative second angle reaches this point. It empties
        // the title text without reserving room or calling LabelDrawer.umx.
        if (pane.__n5f9c4ab08cac7457e9111a30() <= 0)
        {
            A_1.aybi().aseq("");
            return;
        }

        if (res[0].Y == res[1].Y)
        {
            SizeF nz = new SizeF(A_3.Width * 0.8f, A_3.Height * 0.7f);
            size = LabelSizer.auvn(A_0, A_1.aybi(), nz);
            A_1.aybi().aseq().rba.Size = size;
            // When the flag was not inverted, the title is anchored to the inner rectangle's
            // bottom with four times the padding. Otherwise it uses the current area's bottom.
            if (!reverse)
            {
                A_1.aybi().aseq().rba.Y = A_2.Bottom - size.Height - labelPadding * 4;
            }
            else
            {
                A_1.aybi().aseq().rba.Y = A_3.Bottom - size.Height - labelPadding;
            }
            int reserved = A_3.Bottom - (int) res[0].Y;
            if (reserved < size.Height + labelPadding)
            {
                A_3.Height -= size.Height + labelPadding - reserved;
            }
        }
        else
        {
            // Tilted edges measure the title within only 30% of the area. Ranges 1 and 5 push the
            // left edge past the corner midpoint, and ranges 2 and 6 trim the right side.
            SizeF nz = new SizeF(A_3.Width * 0.3f, A_3.Height * 0.3f);
            size = LabelSizer.auvn(A_0, A_1.aybi(), nz);
            A_1.aybi().aseq().rba.Size = size;

            switch (pane.__n785f3ec7eb32f30b90cd0fcf() / 45)
            {
                case 1:
                case 5:
                    if ((int) Math.Abs(res[0].X + res[1].X) / 2 - A_3.X < size.Width)
                    {
                        int h = size.Width - ((int) Math.Abs(res[0].X + res[1].X) / 2 - A_3.X);
                        A_3.X += h;
                        A_3.Width -= h;
                    }
                    break;
                case 2:
                case 6:
                    if (A_3.Right - (int) Math.Abs(res[0].X + res[1].X) / 2 < size.Width)
                    {
                        int h = size.Width - (A_3.Right - (int) Math.Abs(res[0].X + res[1].X) / 2);
                        A_3.Width -= h;
                    }
                    break;
            }

            // The test compares against the title height alone, but the cut also includes
            // labelPadding. For example, 10 free against height 14 gives Height -= 14 + 2 - 10 =
            // 6.
            if (A_3.Bottom - (int) Math.Abs(res[0].Y + res[1].Y) / 2 < size.Height)
            {
                A_3.Height -= size.Height + labelPadding - (A_3.Bottom - (int) Math.Abs(res[0].Y + res[1].Y) / 2);
            }
        }

        LabelDrawer.umx(pane, A_3, A_4);
    }

    /// <summary>
    /// Works like the bottom placement in ReserveTitleSpace, with two differences: it uses
    /// GetOuterBoxCorners, and on tilted edges it trims the right side for ranges 0, 4 and 8 and
    /// pushes the left edge for ranges 3 and 7. It always ends with LabelDrawer.umx using a false
    /// flag.
    /// </summary>
    private static void ReserveRotatedTitleSpace(EmfMetafileContext A_0, SeriesLabel A_1, ref Rectangle A_2)
    {
        Size size = Size.Empty;
        ChartContext pane = A_1.aybe();

        PointF[] pts = GetOuterBoxCorners(pane);
        if (pane.__n5f9c4ab08cac7457e9111a30() == 0)
        {
            SizeF nz = new SizeF(A_2.Width * 0.8f, A_2.Height * 0.7f);
            size = LabelSizer.auvn(A_0, A_1.aybi(), nz);
            A_1.aybi().aseq().rba.Size = size;

            A_1.aybi().aseq().rba.Y = A_2.Bottom - size.Height - labelPadding;

            int reserved = A_2.Bottom - (int) pts[0].Y;
            if (reserved < size.Height + labelPadding)
            {
                A_2.Height -= size.Height + labelPadding - reserved;
            }
            return;
        }
        // A zero value returns from the first block, so only a negative value clears the title
        // here.
        if (pane.__n5f9c4ab08cac7457e9111a30() <= 0)
        {
            A_1.aybi().aseq("");
            return;
        }

        if (pts[0].Y == pts[1].Y)
        {
            SizeF nz2 = new SizeF(A_2.Width * 0.8f, A_2.Height * 0.7f);
            size = LabelSizer.auvn(A_0, A_1.aybi(), nz2);
            A_1.aybi().aseq().rba.Size = size;

            A_1.aybi().aseq().rba.Y = A_2.Bottom - size.Height - labelPadding;

            int reserved = A_2.Bottom - (int) pts[0].Y;
            if (reserved < size.Height + labelPadding)
            {
                A_2.Height -= size.Height + labelPadding - reserved;
            }
        }
        else
        {
            SizeF nz = new SizeF(A_2.Width * 0.3f, A_2.Height * 0.3f);
            size = LabelSizer.auvn(A_0, A_1.aybi(), nz);
            A_1.aybi().aseq().rba.Size = size;

            switch (pane.__n785f3ec7eb32f30b90cd0fcf() / 45)
            {
                case 0:
                case 4:
                case 8:
                    if (A_2.Right - (int) Math.Abs(pts[0].X + pts[1].X) / 2 < size.Width)
                    {
                        int missing = size.Width - (A_2.Right - (int) Math.Abs(pts[0].X + pts[1].X) / 2);
                        A_2.Width -= missing;
                    }
                    break;
                case 3:
                case 7:
                    if ((int) Math.Abs(pts[0].X + pts[1].X) / 2 - A_2.X < size.Width)
                    {
                        int missing = size.Width - ((int) Math.Abs(pts[0].X + pts[1].X) / 2 - A_2.X);
                        A_2.X += missing;
                        A_2.Width -= missing;
                    }
                    break;
            }

            if (A_2.Bottom - (int) Math.Abs(pts[0].Y + pts[1].Y) / 2 < size.Height)
            {
                A_2.Height -= size.Height + labelPadding - (A_2.Bottom - (int) Math.Abs(pts[0].Y + pts[1].Y) / 2);
            }
        }

        LabelDrawer.umx(pane, A_2, false);
    }

    /// <summary>
    /// Places an already-measured axis title without changing the area. A Rotated label uses the
    /// value label size A_3 and inverts the horizontal flag. Other labels use the category size
    /// A_4, widened by the gap A_5 when placement is not None. The offset is added on the label
    /// side only when that label group has a placement.
    /// </summary>
    private static void PositionTitle(SeriesLabel A_0, Rectangle A_1, bool A_2, Size A_3, Size A_4, int A_5)
    {
        bool reverse = A_2;
        Size size = Size.Empty;
        ChartContext pane = A_0.aybe();

        if (A_0.aybf() == LabelOrientation.Rotated)
        {
            size = A_3;
            reverse = !A_2;
        }
        else
        {
            size = A_4;
            if (A_0.__n6f4b6612125fb3a0daecd279() != LabelPlacement.None)
            {
                size.Width += A_5;
            }
        }

        if (reverse)
        {
            Size size1 = A_0.aybi().aseq().rba.Size;
            PointF position = GetLabelAnchorPoint(pane);

            // An anchor left of the centre puts the title's right edge at the anchor, minus the
            // offset. On the right, the title moves only when the free width is at least the title
            // width; otherwise its position is left as it was.
            if (position.X < pane.aicf().aowa())
            {
                if (A_0.__n6f4b6612125fb3a0daecd279() == LabelPlacement.None)
                {
                    A_0.aybi().aseq().rba.X = (int) (position.X - size1.Width);
                }
                else
                {
                    A_0.aybi().aseq().rba.X = (int) (position.X - size.Width - size1.Width);
                }
                // Y centres the title on a point half of aicf().aovy() above the anchor.
                A_0.aybi().aseq().rba.Y = (int) (position.Y - pane.aicf().aovy() / 2F - size1.Height / 2);
            }
            else
            {
                int speace_after = (int) (A_1.Right - position.X);
                if (speace_after >= size1.Width)
                {
                    if (A_0.__n6f4b6612125fb3a0daecd279() == LabelPlacement.None)
                    {
                        A_0.aybi().aseq().rba.X = (int) (position.X);
                    }
                    else
                    {
                        A_0.aybi().aseq().rba.X = (int) (position.X + size.Width);
                    }
                    A_0.aybi().aseq().rba.Y = (int) (position.Y - pane.aicf().aovy() / 2F - size1.Height / 2);
                }
            }
        }
        else
        {
            PointF[] res = GetRotatedBoundsCorners(pane);
            if (res[0].Y == res[1].Y)
            {
                if (pane.__n5f9c4ab08cac7457e9111a30() >= 0)
                {
                    A_0.aybi().aseq().rba.X = (int) ((res[0].X + res[1].X) / 2F - A_0.aybi().aseq().rba.Width / 2);
                }
            }
            else
            {
                int angle = pane.__n785f3ec7eb32f30b90cd0fcf();
                // For non-negative angles, these two intervals are exactly ranges 1 and 5, where
                // the title goes left of the corner midpoint. All other ranges put it to the
                // right.
                if ((angle >= 45 && angle < 90) || (angle >= 225 && angle < 270))
                {
                    A_0.aybi().aseq().rba.X = (int) (Math.Abs(res[0].X + res[1].X) / 2F - A_0.aybi().aseq().rba.Width - GetRotatedExtent(pane, size));
                }
                else
                {
                    A_0.aybi().aseq().rba.X = (int) (Math.Abs(res[0].X + res[1].X) / 2F + GetRotatedExtent(pane, size));
                }
                A_0.aybi().aseq().rba.Y = (int) (Math.Abs(res[0].Y + res[1].Y) / 2F);
            }
        }
    }

    /// <summary>
    /// Appends each data point's lgw() value to the aicd() label list, adding to any entries
    /// already there. It then sets the label's bounds from 0 to the point count, and another value
    /// to half of __n8527a891e224136950ff32ca(). For example, four points give bounds 0 and 4.
    /// </summary>
    private static void FillCategoryLabels(ChartContext A_0)
    {
        SeriesLabel serie = A_0.aicd();
        ArrayList guides = A_0.aicd().ayak;
        IList source = A_0.aibz().wmy();
        for (int i = 0; i < source.Count; i++)
        {
            DataPoint serieInfo = (DataPoint) source[i];
            guides.Add(serieInfo.lgw());
        }
        serie.__n4e07408562bedb8b60ce05c1(0.0);
        serie.ayaz((double) source.Count);
        serie.__n4b227777d4dd1fc61c6f884f((double) serie.__nb7a56873cd771f2c446d369b());
        serie.__ne7f6c011776e8db7cd330b54(serie.__n8527a891e224136950ff32ca() / 2.0);
    }

    /// <summary>
    /// Surface wireframe and contour kinds get __n2c624232cdd221771294dfbb(20); every other kind is
    /// left unchanged.
    /// </summary>
    private static void ApplyChartKindStyle(ChartContext A_0)
    {
        if (A_0.__n4a44dc15364204a80fe80e90() == CharKind.SurfaceWireframe || A_0.__n4a44dc15364204a80fe80e90() == CharKind.SurfaceContour)
        {
            A_0.__n2c624232cdd221771294dfbb(20);
        }
    }

    /// <summary>
    /// Runs once before any static member is used, so every layout pass shares these three values.
    /// </summary>
    static LabelLayout()
    {
        outerMargin = ChartMath.aour;
        innerMargin = ChartMath.aous;
        labelPadding = 2;
    }
}
