/*
 * Computes where every part of a chart goes and then draws it. LayoutChart starts from the chart's
 * full size less a margin and carves a working rectangle down in a fixed order: chart title,
 * legend, plot area, axis titles, data table, then the depth, value and category labels. After
 * most of these steps it passes the new rectangle to LabelPlacer.abjv before the next step
 * measures. The three corner helpers turn the rotation into an octant (rotation / 45) and rebuild
 * a projected parallelogram of the plot from the chart's ahcd() values; titles, labels and the
 * data table take their positions from its corners. RenderChart runs LayoutChart first and then
 * draws series, labels, titles, table and legend, sharing the static margin and padding set once
 * by the static constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Inset kept between the chart's outer edge and the area LayoutChart works in. It is taken off
    /// both sides, so the working width is the chart width less twice this value.
    /// </summary>
    private static int margin;
    private static int spacing;
    /// <summary>
    /// Extra gap of 2 pixels used around the plot rectangle, between titles and the bottom of
    /// bounds, and under the data table.
    /// </summary>
    private static int padding;

    /// <summary>
    /// Runs once before any static member is used, so margin and padding already hold their values
    /// on every layout call.
    /// </summary>
    static ChartLabelLayout()
    {
        margin = ChartLayoutHelper.FirstValue;
        spacing = ChartLayoutHelper.LayoutSpacing;
        padding = 2;
    }

    /// <summary>
    /// Fits every chart element into the chart's size and writes the results into the chart model;
    /// it draws nothing. The steps run in a fixed order because each one may shrink the rectangle
    /// bounds that the following steps measure against, so moving a step changes where everything
    /// after it lands. Throws ArgumentException when ChartLayoutHelper.ReadSheetText returns a
    /// message.
    /// </summary>
    internal static void LayoutChart(ChartModel2 chart)
    {
        RenderContext graphics = chart.__n5feceb66ffc86f38d952786c();
        chart.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
        SeriesCollection seriesList = chart.ahbx();

        // Nothing to lay out: an empty series collection, or a maximum offset of zero across the
        // arxx() data, returns before any layout step runs.
        if (chart.ahbx().Count == 0)
            return;
        if (ChartLayoutHelper.FindMaxOffset(chart.ahbx().arxx()) == 0)
            return;

        // arxk and arxl are set on the series collection when the matching collections under
        // __n4523540f1504cd17100c4835 have entries; this method only ever sets them to true, never
        // back to false.
        if (chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
            chart.ahbx().arxk = true;
        if (chart.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
            chart.ahbx().arxl = true;

        // Each of the two collections is run first through ChartLayoutHelper.hld and then through
        // hle, with each result handed back through arxq or arxs respectively.
        chart.ahbx().arxq(ChartLayoutHelper.hld(chart.ahbx().__n5feceb66ffc86f38d952786c()));
        chart.ahbx().arxs(ChartLayoutHelper.hld(chart.ahbx().__n6b86b273ff34fce19d6b804e()));
        chart.ahbx().arxq(ChartLayoutHelper.hle(chart.ahbx().__n5feceb66ffc86f38d952786c()));
        chart.ahbx().arxs(ChartLayoutHelper.hle(chart.ahbx().__n6b86b273ff34fce19d6b804e()));

        // Any non-empty message stops the layout with an ArgumentException carrying that message,
        // before the pie preparation and child layout below run.
        string error = ChartLayoutHelper.ReadSheetText(chart);
        if (error != "")
            throw new ArgumentException(error);

        // PreparePieChart comes before LayoutChildren so a pie chart already has its axis settings
        // changed when children are laid out; ApplyDefaultGap changes only the two stacked area
        // kinds.
        PreparePieChart(chart);
        ChartLayoutHelper.LayoutChildren(chart);
        ApplyDefaultGap(chart);
        MathHelper2.ayir(chart.__n4a44dc15364204a80fe80e90(), chart.ahbz(), chart.ahbx(), chart.ahbx().arxq(0));
        // The rotated layout is chosen from the chart kind alone. hasDepthAxis comes from
        // LabelPlacer.abjv and decides whether FillDepthAxis runs and whether depth-axis titles
        // and labels are considered at all.
        bool isRotatedLayout = ChartLayoutHelper.IsNavigationKey(chart.__n6b51d431df5d7f141cbececc());
        bool hasDepthAxis = LabelPlacer.abjv(chart);

        // In the rotated layout both __n59e19706d51d39f66711c265 and __nd029fa3a95e174a19934857f
        // are checked against 0..44; when one lies outside, the bound it crossed (0 or 44) is
        // passed to __nd4735e3a265e16eee03f5971 or ahbw respectively.
        if (isRotatedLayout)
        {
            if (chart.__n59e19706d51d39f66711c265() < 0)
                chart.__nd4735e3a265e16eee03f5971(0);
            if (chart.__n59e19706d51d39f66711c265() > 44)
                chart.__nd4735e3a265e16eee03f5971(44);
            if (chart.__nd029fa3a95e174a19934857f() < 0)
                chart.ahbw(0);
            if (chart.__nd029fa3a95e174a19934857f() > 44)
                chart.ahbw(44);
        }

        // Without a depth axis its title text is set to empty and false is passed to its
        // __n2c624232cdd221771294dfbb.
        if (!hasDepthAxis)
        {
            chart.ahcb().ozn().__n5feceb66ffc86f38d952786c("");
            chart.ahcb().__n2c624232cdd221771294dfbb(false);
        }

        int gap = ChartLayoutHelper.LayoutSpacing;
        // Working rectangle: the chart size less margin on every side. For a 400 by 300 chart and
        // a margin of 10 it starts as (10, 10, 380, 280). Only the height is clamped at zero here;
        // a negative width is left as it is.
        Rectangle bounds = new Rectangle(margin, margin,
            chart.__nd4735e3a265e16eee03f5971() - margin * 2,
            chart.__nc6f3ac57944a531490cd3990() - margin * 2);
        if (bounds.Height < 0)
            bounds.Height = 0;

        // chart title at the top
        if (chart.ahcc().__n5feceb66ffc86f38d952786c())
        {
            // The title may use at most 80% of the working width and height. It is centred on the
            // whole chart width rather than on bounds, so a 120-pixel title on a 400-pixel chart
            // sits at X 140; bounds then loses the title height plus gap from its top.
            SizeF titleLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
            Size titleSize = RotatedTextRenderer.MeasureText(graphics, chart.ahcc(), titleLimit);
            chart.ahcc().kjr().agyr.X = (chart.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
            chart.ahcc().kjr().agyr.Y = margin;
            chart.ahcc().kjr().agyr.Size = titleSize;
            bounds.Y += titleSize.Height + gap;
            bounds.Height -= titleSize.Height + gap;
        }

        // legend
        bool legendInside = CellDrawer.msp(chart);
        // Stored on the legend object so that RenderChart later picks the same drawing path that
        // was used here to size the legend.
        chart.ahbw().avcx = legendInside;
        ChartLayoutHelper.ParseMarkup(chart);
        // Pie charts and an inside legend size the legend from the first series; every other case
        // arranges the legend entries first. Both calls take bounds by reference and may move or
        // shrink it.
        if (chart.__nc6f3ac57944a531490cd3990())
        {
            if (chart.__n6b51d431df5d7f141cbececc() == TokenKind.Pie3D
                || chart.__n6b51d431df5d7f141cbececc() == TokenKind.Pie
                || legendInside)
            {
                DataSeries firstSeries = (DataSeries)chart.ahbx().arxy()[0];
                CellDrawer.msp(graphics, chart.ahbw(), firstSeries, ref bounds);
            }
            else
            {
                ChartLayoutHelper.Arrange(chart);
                CellDrawer.msp(graphics, chart.ahbw(), ref bounds);
            }
        }

        // After BoundsHelper.owj adjusts bounds, the result becomes the plot rectangle agyr on
        // ahby().
        BoundsHelper.owj(chart, ref bounds);
        chart.ahby().agyr = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);

        // When ahby().__n4fc82b26aecb47d2868c4efb() is true, ahbs receives bounds moved out by
        // inset and scaled by 1 - 2 * inset / chart size on each axis; with an inset of 10, a
        // 500-wide chart and a 400-wide bounds the width becomes 400 * 0.96 = 384 before
        // MathHelper2.ayiu.
        if (chart.ahby().__n4fc82b26aecb47d2868c4efb())
        {
            int inset = ChartLayoutHelper.ThirdValue;
            chart.ahbs(new Rectangle(bounds.X - inset, bounds.Y - inset,
                MathHelper2.ayiu(bounds.Width * (1f - 2f * inset / chart.__nd4735e3a265e16eee03f5971())),
                MathHelper2.ayiu(bounds.Height * (1f - 2f * inset / chart.__nc6f3ac57944a531490cd3990()))));
        }
        else
        {
            // Otherwise the rectangle stored on ahby() is used. When __n4b227777d4dd1fc61c6f884f
            // plus __ne7f6c011776e8db7cd330b54 exceeds 4000, 4000 minus the second value goes to
            // __nef2d127de37b942baad06145; the other pair is handled the same way through agze.
            chart.ahbs(chart.ahby().__n2c624232cdd221771294dfbb());
            if (chart.ahby().__n4b227777d4dd1fc61c6f884f() + chart.ahby().__ne7f6c011776e8db7cd330b54() > 4000)
                chart.ahby().__nef2d127de37b942baad06145(4000 - chart.ahby().__ne7f6c011776e8db7cd330b54());
            if (chart.ahby().__nb7a56873cd771f2c446d369b() + chart.ahby().__n7902699be42c8a8e46fbbb45() > 4000)
                chart.ahby().agze(4000 - chart.ahby().__n7902699be42c8a8e46fbbb45());

            // bounds is rebuilt from the stored rectangle, moved 5 pixels right and down, and cut
            // so 5 pixels stay free at the chart's right and bottom: a stored X of 300 and width
            // 210 on a 500-wide chart give X 305, a Right of 515, and a width cut to 500 - 5 - 305
            // = 190.
            bounds.X = chart.ahby().__nef2d127de37b942baad06145();
            bounds.Y = chart.ahby().agzk();
            bounds.Width = chart.ahby().agzi();
            bounds.Height = chart.ahby().agzj();
            bounds.X += 5;
            bounds.Y += 5;
            if (bounds.Right + 5 > chart.__nd4735e3a265e16eee03f5971())
                bounds.Width = chart.__nd4735e3a265e16eee03f5971() - 5 - bounds.X;
            if (bounds.Bottom + 5 > chart.__nc6f3ac57944a531490cd3990())
                bounds.Height = chart.__nc6f3ac57944a531490cd3990() - 5 - bounds.Y;

            // Pie charts get a further BoundsHelper.owj pass on bounds and then the same
            // inset-scaled rectangle as above, computed from the adjusted bounds.
            if (chart.__n6b51d431df5d7f141cbececc() == TokenKind.Pie
                || chart.__n6b51d431df5d7f141cbececc() == TokenKind.Pie3D)
            {
                BoundsHelper.owj(ref bounds, chart, 0);
                int pieInset = ChartLayoutHelper.ThirdValue;
                chart.ahbs(new Rectangle(bounds.X - pieInset, bounds.Y - pieInset,
                    MathHelper2.ayiu(bounds.Width * (1f - 2f * pieInset / chart.__nd4735e3a265e16eee03f5971())),
                    MathHelper2.ayiu(bounds.Height * (1f - 2f * pieInset / chart.__nc6f3ac57944a531490cd3990()))));
            }
            chart.ahby().agyr = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        // Both branches end by giving ahbs and the plot rectangle agyr the current bounds,
        // replacing the rectangle that ahbs received inside the branch.
        chart.ahbs(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        chart.ahby().agyr = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);

        // Measure fills the data minimum and maximum used by both value-axis layouts in this
        // method.
        double minValue, maxValue;
        bool measured = ChartLayoutHelper.Measure(seriesList.arxx(), out minValue, out maxValue, chart.ahbz());
        // Four flags of ahbz are captured before the first axis layout so that the relayout near
        // the end can pass them back after clearing the label list.
        bool autoFlag = chart.ahbz().__n35135aaa6cc23891b40cb3f3();
        bool visibleFlag = chart.ahbz().__n624b60c58c9d8bfb6ff1886c();
        bool scaleFlag = chart.ahbz().__n59e19706d51d39f66711c265();
        bool reverseFlag = chart.ahbz().__n670671cd97404156226e5079();

        // First layout of the ahbz axis against the plot rectangle; its labels collect in
        // ahbz().oym, which the label-count check near the end may clear and rebuild. The category
        // axis is laid out next from its own oym list.
        ChartLayoutHelper.ApplyLayoutConstraints(graphics, chart.ahbz(), maxValue, minValue, measured, chart.ahbz().oym,
            chart.__n6b51d431df5d7f141cbececc(), bounds, isRotatedLayout, seriesList.arxq(0));
        ChartLayoutHelper.LayoutNodes(graphics, chart.__n4a44dc15364204a80fe80e90(), chart.__n4a44dc15364204a80fe80e90().oym,
            bounds, chart.__n6b51d431df5d7f141cbececc(), seriesList, isRotatedLayout);

        // Only with a depth axis is FillDepthAxis run, giving that axis one label per series.
        if (hasDepthAxis)
            FillDepthAxis(chart);

        // Pulls the plot in by padding on every side: with padding 2, (10, 40, 380, 240) becomes
        // (12, 42, 376, 236). LabelPlacer.abjv is then given the new rectangle, as it is after
        // most later changes to bounds.
        bounds.X += padding;
        bounds.Y += padding;
        bounds.Width -= 2 * padding;
        bounds.Height -= 2 * padding;
        LabelPlacer.abjv(chart, bounds, isRotatedLayout);
        LabelLayout2.ResetDisplayState(chart);
        // Snapshot of the plot before the axis titles take their space; FitAxisTitle measures
        // left-hand room against this fixed rectangle rather than against the shrinking bounds.
        Rectangle plotBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);

        // axis titles
        if (!MathHelper2.ayiw(bounds)
            && chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c()
            && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            FitAxisTitle(graphics, chart.__n4a44dc15364204a80fe80e90(), plotBounds, ref bounds, isRotatedLayout);
        }
        // The ahbz title is fitted after the category title, so its room checks see the space the
        // first title already took.
        if (!MathHelper2.ayiw(bounds)
            && chart.ahbz().ozn().__n5feceb66ffc86f38d952786c()
            && chart.ahbz().__n19581e27de7ced00ff1ce50b())
        {
            FitAxisTitle(graphics, chart.ahbz(), plotBounds, ref bounds, isRotatedLayout);
        }
        if (!MathHelper2.ayiw(bounds)
            && hasDepthAxis
            && chart.ahcb().ozn().__n5feceb66ffc86f38d952786c()
            && chart.ahcb().__n19581e27de7ced00ff1ce50b())
        {
            // The depth title is fitted along the edge from ComputeLeaderPoints rather than the
            // label corners.
            FitDepthAxisTitle(graphics, chart.ahcb(), ref bounds);
        }

        // Octant of the rotation in 45-degree steps: 100 gives 2, 359 gives 7, 360 to 404 give 8.
        // The groups 0,3,4,7,8 and 1,2,5,6 used below match ComputeLabelCorners, whose first edge
        // is level in the first group and slanted in the second whenever the tilt is not zero.
        int octant = chart.__nd029fa3a95e174a19934857f() / 45;

        // data table
        if (!MathHelper2.ayiw(bounds) && chart.__ne29c9c180c6279b0b02abd6a())
        {
            // Header size and row height are measured against the current bounds, stored on
            // ahbv(), and summed into tableHeight; a 60 by 20 header with 45 pixels of rows gives
            // 65.
            ChartLayoutHelper.BuildEntries(chart);
            Size tableHeader = TableRenderer.MeasureContent(graphics, chart.ahbv(), bounds);
            chart.ahbv().ayle(tableHeader);
            int rowsHeight = TableRenderer.MeasureHeight(graphics, chart.ahbv(), bounds);
            chart.ahbv().__n6b86b273ff34fce19d6b804e(rowsHeight);
            int tableHeight = tableHeader.Height + rowsHeight;
            chart.ahbv().ayky.Height = tableHeight;
            ComputeLabelCorners(chart);

            // With a positive __n59e19706d51d39f66711c265 and no rotation, octants 0,3,4,7,8 take
            // tableHeight plus padding off the bottom of bounds and the header width off its left
            // (67 and 60 in the example) and switch the category axis to LayoutMode2.None and
            // LabelPosition4.Low; the table rectangle is placed at the end from the corners.
            // Octants 1,2,5,6 put the table right under the reduced bounds. A rotation of 405 or
            // more matches no case and takes no room.
            if (chart.__n59e19706d51d39f66711c265() > 0 && !isRotatedLayout)
            {
                switch (octant)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        bounds.Height -= tableHeight + padding;
                        bounds.X += tableHeader.Width;
                        bounds.Width -= tableHeader.Width;
                        chart.__n4a44dc15364204a80fe80e90().ozb(LayoutMode2.None);
                        chart.__n4a44dc15364204a80fe80e90().ozb(LabelPosition4.Low);
                        chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(LabelPosition4.Low);
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                        bounds.Height -= tableHeight;
                        chart.ahbv().ayky.X = bounds.X + tableHeader.Width;
                        chart.ahbv().ayky.Y = bounds.Bottom;
                        chart.ahbv().ayky.Width = bounds.Width - tableHeader.Width;
                        break;
                }
            }
            else
            {
                // The table rectangle sits at the new bottom of bounds, shifted right by the
                // header width so header and rows line up.
                bounds.Height -= tableHeight;
                chart.ahbv().ayky.X = bounds.X + tableHeader.Width;
                chart.ahbv().ayky.Y = bounds.Bottom;
                chart.ahbv().ayky.Width = bounds.Width - tableHeader.Width;
            }
            LabelPlacer.abjv(chart, bounds, isRotatedLayout);
        }

        // areaBounds fixes the limits the label overflow checks compare against, so later cuts to
        // bounds do not move those limits.
        Rectangle areaBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int seriesCount = chart.ahbx().arxv();
        // Measured before the label passes cut bounds; the size is reused for the depth title
        // position near the end.
        Size depthLabelSize = LabelLayout2.MeasureCellText(graphics, chart.ahcb(), bounds, seriesList.Count, false, seriesList.arxq(0));
        int depthLabelOffset = chart.ahcb().ozm().hmn();

        // depth axis labels
        if (!MathHelper2.ayiw(bounds)
            && chart.ahcb().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None
            && chart.ahcb().__n19581e27de7ced00ff1ce50b()
            && hasDepthAxis)
        {
            // The depth labels' rectangle is compared with areaBounds shrunk by gap, and bounds
            // loses exactly the overflow on each side. With areaBounds.Right 500, gap 4 and labels
            // reaching 510 the width drops by 14; labels starting at X 10 against an areaBounds.X
            // of 20 move bounds right by 14. An empty or zero-sized label rectangle changes
            // nothing.
            Rectangle depthBounds = LabelLayout2.LayoutLabelBounds(graphics, chart.ahcb(), seriesCount, isRotatedLayout);
            if (!depthBounds.IsEmpty && depthBounds.Width > 0 && depthBounds.Height > 0)
            {
                if (depthBounds.Right > areaBounds.Right - gap)
                    bounds.Width -= depthBounds.Right - (areaBounds.Right - gap);
                if (depthBounds.Bottom > areaBounds.Bottom - gap)
                    bounds.Height -= depthBounds.Bottom - (areaBounds.Bottom - gap);
                if (depthBounds.X < areaBounds.X + gap)
                {
                    int shiftLeft = areaBounds.X + gap - depthBounds.X;
                    bounds.X += shiftLeft;
                    bounds.Width -= shiftLeft;
                }
                if (depthBounds.Y < areaBounds.Y + gap)
                {
                    int shiftTop = areaBounds.Y + gap - depthBounds.Y;
                    bounds.Y += shiftTop;
                    bounds.Height -= shiftTop;
                }
            }
            // This pass gives LabelPlacer.abjv false for rotation, unlike the neighbouring steps.
            LabelPlacer.abjv(chart, bounds, false);
        }

        // value axis labels
        Size valueLabelSize = LabelLayout2.MeasureRadarLabels(graphics, chart.ahbz(), seriesList.arxq(0), isRotatedLayout);
        if (!MathHelper2.ayiw(bounds)
            && chart.ahbz().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None
            && chart.ahbz().__n19581e27de7ced00ff1ce50b())
        {
            if (isRotatedLayout)
            {
                // Rotated: the space between bounds.Bottom and the first label corner must hold
                // the label height. A Bottom of 400, a corner Y of 390 and labels 16 high leave
                // 10, so the height shrinks by the missing 6.
                PointF[] valueCorners = ComputeLabelCorners(chart);
                int neededHeight = valueLabelSize.Height;
                if (bounds.Bottom - (int)valueCorners[0].Y < neededHeight)
                    bounds.Height = bounds.Height - neededHeight + (bounds.Bottom - (int)valueCorners[0].Y);
            }
            else
            {
                // Unrotated: an anchor left of the centre X hlz needs the label width to its left
                // after the axis title width is taken off; if that is short, bounds moves right by
                // the full label width, not just the shortfall. An anchor on the right needs the
                // same room before bounds.Right, and only the width shrinks.
                PointF valueAnchor = ComputeLabelAnchor(chart);
                if (valueAnchor.X < chart.ahcd().hlz())
                {
                    int roomLeft = (int)(valueAnchor.X - bounds.X);
                    roomLeft -= chart.ahbz().ozn().kjr().agyr.Size.Width;
                    if (roomLeft < valueLabelSize.Width)
                    {
                        bounds.X += valueLabelSize.Width;
                        bounds.Width -= valueLabelSize.Width;
                    }
                }
                else
                {
                    int roomRight = (int)(bounds.Right - valueAnchor.X);
                    if (roomRight < valueLabelSize.Width)
                        bounds.Width -= valueLabelSize.Width;
                }

                // Vertically half the label height is needed. With a negative
                // __n59e19706d51d39f66711c265 it is checked above the anchor (anchor Y less hly)
                // against the top of ahcm() and taken from the top of bounds; otherwise it is
                // checked below the anchor against the bottom of ahcm() and taken from the height.
                // Integer division rounds down, so a height of 15 needs 7.
                if (chart.__n59e19706d51d39f66711c265() < 0)
                {
                    float top = valueAnchor.Y - chart.ahcd().hly();
                    RectangleF upperArea = chart.ahcm();
                    if (top - upperArea.Y < valueLabelSize.Height / 2)
                    {
                        bounds.Y += valueLabelSize.Height / 2;
                        bounds.Height -= valueLabelSize.Height / 2;
                    }
                }
                else
                {
                    RectangleF lowerArea = chart.ahcm();
                    if (lowerArea.Bottom - valueAnchor.Y < valueLabelSize.Height / 2)
                        bounds.Height -= valueLabelSize.Height / 2;
                }
            }
            LabelPlacer.abjv(chart, bounds, isRotatedLayout);
        }

        // With rotation and the auto flag, series layout is redone from hlw and the value labels
        // measured again; the size from this second measurement is not kept.
        if (isRotatedLayout && autoFlag)
        {
            ChartLayoutHelper.LayoutSeries(chart.ahbz(), maxValue, minValue, chart.__n6b51d431df5d7f141cbececc(),
                chart.ahcd().hlw(), isRotatedLayout, seriesList.arxq(0), scaleFlag, reverseFlag, autoFlag);
            LabelLayout2.MeasureRadarLabels(graphics, chart.ahbz(), seriesList.arxq(0), isRotatedLayout);
        }

        // category axis labels
        Size categoryLabelSize = LabelLayout2.MeasureCellText(graphics, chart.__n4a44dc15364204a80fe80e90(), bounds, seriesCount, isRotatedLayout, seriesList.arxq(0));
        int categoryLabelOffset = chart.__n4a44dc15364204a80fe80e90().ozm().hmn();
        // The category label offset grows by one offset per arxt() entry: an offset of 6 with two
        // entries becomes 6 + 12 = 18. It is added to the label width when checking room and when
        // placing titles.
        if (chart.ahbx().arxt() != null)
            categoryLabelOffset += categoryLabelOffset * chart.ahbx().arxt().Length;

        if (!MathHelper2.ayiw(bounds)
            && chart.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None
            && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            if (isRotatedLayout)
            {
                // Rotated: the labels need their width plus offset between areaBounds.X and the
                // anchor; when that is short, bounds moves right by the whole amount needed.
                PointF categoryAnchor = ComputeLabelAnchor(chart);
                int neededWidth = categoryLabelSize.Width + categoryLabelOffset;
                int available = (int)(categoryAnchor.X - areaBounds.X);
                if (available < neededWidth)
                {
                    bounds.X += neededWidth;
                    bounds.Width -= neededWidth;
                }
            }
            else
            {
                // Unrotated: the same four-sided overflow trim as for the depth labels, against
                // areaBounds less gap.
                Rectangle categoryBounds = LabelLayout2.LayoutLabelBounds(graphics, chart.__n4a44dc15364204a80fe80e90(), seriesCount, isRotatedLayout);
                if (!categoryBounds.IsEmpty && categoryBounds.Width > 0 && categoryBounds.Height > 0)
                {
                    if (categoryBounds.Right > areaBounds.Right - gap)
                        bounds.Width -= categoryBounds.Right - (areaBounds.Right - gap);
                    if (categoryBounds.Bottom > areaBounds.Bottom - gap)
                        bounds.Height -= categoryBounds.Bottom - (areaBounds.Bottom - gap);
                    if (categoryBounds.X < areaBounds.X + gap)
                    {
                        int moveLeft = areaBounds.X + gap - categoryBounds.X;
                        bounds.X += moveLeft;
                        bounds.Width -= moveLeft;
                    }
                    if (categoryBounds.Y < areaBounds.Y + gap)
                    {
                        int moveTop = areaBounds.Y + gap - categoryBounds.Y;
                        bounds.Y += moveTop;
                        bounds.Height -= moveTop;
                    }
                }
            }
            LabelPlacer.abjv(chart, bounds, isRotatedLayout);
        }

        // data table growth after the axes were placed
        if (!MathHelper2.ayiw(bounds) && chart.__ne29c9c180c6279b0b02abd6a())
        {
            // The table is measured again now that the axes have narrowed bounds; only growth
            // beyond the stored height aylo is handled, and a smaller result leaves everything as
            // it is.
            int newHeight = TableRenderer.MeasureHeight(graphics, chart.ahbv(), bounds);
            if (newHeight > chart.ahbv().aylo())
            {
                // The growth is measured against the stored height aylo before it is updated
                // with newHeight.
                int growth = newHeight - chart.ahbv().aylo();
                chart.ahbv().__n6b86b273ff34fce19d6b804e(newHeight);
                chart.ahbv().ayky.Height += growth;
                ComputeLabelCorners(chart);

                // Growth is split as in the first table pass: octants 0,3,4,7,8 take growth plus
                // padding off bounds and keep the category axis settings, while the others shrink
                // the height and move the table up by the growth, so its bottom edge stays where
                // it was; 20 more pixels of rows raise ayky.Y by 20 and add 20 to its height.
                if (chart.__n59e19706d51d39f66711c265() > 0 && !isRotatedLayout)
                {
                    switch (octant)
                    {
                        case 0:
                        case 3:
                        case 4:
                        case 7:
                        case 8:
                            bounds.Height -= growth + padding;
                            chart.__n4a44dc15364204a80fe80e90().ozb(LayoutMode2.None);
                            chart.__n4a44dc15364204a80fe80e90().ozb(LabelPosition4.Low);
                            chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(LabelPosition4.Low);
                            break;
                        case 1:
                        case 2:
                        case 5:
                        case 6:
                            bounds.Height -= growth;
                            chart.ahbv().ayky.Y -= growth;
                            break;
                    }
                }
                else
                {
                    bounds.Height -= growth;
                    chart.ahbv().ayky.Y -= growth;
                }
                LabelPlacer.abjv(chart, bounds, isRotatedLayout);
            }
        }

        // too many value labels: lay the value axis out again
        if (!MathHelper2.ayiw(bounds) && chart.ahbz().__n19581e27de7ced00ff1ce50b())
        {
            // The count from ChartLayoutHelper.hle for the final bounds is compared with
            // MathHelper2.ayis of hlw when rotated, or of hly otherwise.
            int labelCount = ChartLayoutHelper.hle(graphics, chart.ahbz(), isRotatedLayout, chart.ahbx().arxq(0), bounds);
            int capacity;
            if (isRotatedLayout)
                capacity = MathHelper2.ayis(chart.ahcd().hlw());
            else
                capacity = MathHelper2.ayis(chart.ahcd().hly());

            // Relayout only for an auto axis that already has more than three labels and whose
            // count exceeds a non-zero capacity: the label list is cleared, the captured flags are
            // passed back and ApplyLayoutConstraints runs again with the final bounds. A count of
            // 12 against a capacity of 8 triggers it; against 0 it does not.
            if (autoFlag && chart.ahbz().oym.Count > 3 && labelCount > capacity && capacity != 0)
            {
                chart.ahbz().oym.Clear();
                chart.ahbz().__n2c624232cdd221771294dfbb(autoFlag);
                chart.ahbz().__n19581e27de7ced00ff1ce50b(visibleFlag);
                chart.ahbz().__n7902699be42c8a8e46fbbb45(scaleFlag);
                chart.ahbz().__n7902699be42c8a8e46fbbb45(reverseFlag);
                ChartLayoutHelper.ApplyLayoutConstraints(graphics, chart.ahbz(), maxValue, minValue, measured, chart.ahbz().oym,
                    chart.ahbx().arxq(0).__n4a44dc15364204a80fe80e90(), bounds, isRotatedLayout, chart.ahbx().arxq(0));
            }
        }

        // axis title positions
        if (!MathHelper2.ayiw(bounds)
            && chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c()
            && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            PositionAxisTitle(chart.__n4a44dc15364204a80fe80e90(), bounds, isRotatedLayout, valueLabelSize, categoryLabelSize, categoryLabelOffset);
        }
        if (!MathHelper2.ayiw(bounds)
            && chart.ahbz().ozn().__n5feceb66ffc86f38d952786c()
            && chart.ahbz().__n19581e27de7ced00ff1ce50b())
        {
            PositionAxisTitle(chart.ahbz(), bounds, isRotatedLayout, valueLabelSize, categoryLabelSize, categoryLabelOffset);
        }

        if (!MathHelper2.ayiw(bounds)
            && chart.ahcb().ozn().__n5feceb66ffc86f38d952786c()
            && chart.ahcb().__n19581e27de7ced00ff1ce50b())
        {
            // Room for the depth title: the measured depth label size, widened by depthLabelOffset
            // when those labels are shown.
            Size depthTitleSize = depthLabelSize;
            if (chart.ahcb().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
                depthTitleSize.Width += depthLabelOffset;

            PointF[] depthPoints = ComputeLeaderPoints(chart);
            // A level leader edge centres the title between its two points unless
            // __n59e19706d51d39f66711c265 is negative; Y stays where FitDepthAxisTitle put it.
            if (depthPoints[0].Y == depthPoints[1].Y)
            {
                if (chart.__n59e19706d51d39f66711c265() >= 0)
                {
                    chart.ahcb().ozn().kjr().agyr.X = (int)((depthPoints[0].X + depthPoints[1].X) / 2f
                        - chart.ahcb().ozn().kjr().agyr.Width / 2);
                }
            }
            else
            {
                // A slanted edge puts the title at the edge midpoint, moved right by
                // GetRotatedExtent in octants 0,4,8 and left by its own width plus that extent in
                // octants 3,7. Points at X 383 and 417 give a midpoint of 400, and an extent of 90
                // puts the title at 490 in octant 0. Other octants keep X; Y always moves to the
                // midpoint.
                switch (octant)
                {
                    case 0:
                    case 4:
                    case 8:
                        chart.ahcb().ozn().kjr().agyr.X = (int)(Math.Abs(depthPoints[0].X + depthPoints[1].X) / 2f
                            + GetRotatedExtent(chart, depthTitleSize));
                        break;
                    case 3:
                    case 7:
                        chart.ahcb().ozn().kjr().agyr.X = (int)(Math.Abs(depthPoints[0].X + depthPoints[1].X) / 2f
                            - chart.ahcb().ozn().kjr().agyr.Width - GetRotatedExtent(chart, depthTitleSize));
                        break;
                }
                chart.ahcb().ozn().kjr().agyr.Y = (int)(Math.Abs(depthPoints[0].Y + depthPoints[1].Y) / 2f);
            }
        }

        // data table position
        if (!MathHelper2.ayiw(bounds) && chart.__ne29c9c180c6279b0b02abd6a() && !isRotatedLayout)
        {
            PointF[] tableCorners = ComputeLabelCorners(chart);
            if (chart.__n59e19706d51d39f66711c265() > 0)
            {
                switch (octant)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        {
                            int start = tableCorners[0].X < tableCorners[1].X ? 0 : 1;
                            chart.ahbv().ayky.X = (int)tableCorners[start].X;
                            chart.ahbv().ayky.Y = (int)tableCorners[start].Y;
                            chart.ahbv().ayky.Width = (int)Math.Abs(tableCorners[1].X - tableCorners[0].X);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Lays the chart out and then draws it in this order: series, axis labels, axis titles, chart
    /// title, data table, legend. The text rendering hint is switched to anti-aliasing only around
    /// the label, table and legend drawing and set back to the hint read at the start.
    /// </summary>
    internal static void RenderChart(ChartModel2 chart)
    {
        LayoutChart(chart);

        RenderContext graphics = chart.__n5feceb66ffc86f38d952786c();
        TextRenderingHint savedHint = chart.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
        SeriesCollection seriesList = chart.ahbx();

        // The same early exits as in LayoutChart, checked again after it, so a chart with no
        // series or a zero maximum offset draws nothing.
        if (chart.ahbx().Count == 0)
            return;
        if (ChartLayoutHelper.FindMaxOffset(chart.ahbx().arxx()) == 0)
            return;

        bool isRotatedLayout = ChartLayoutHelper.IsNavigationKey(chart.__n6b51d431df5d7f141cbececc());
        chart.ahby().agzr();
        int seriesCount = chart.ahbx().arxv();
        // categoryStep is interpolated from hlu and hlw, valueStep from hlv minus hly and hly; the
        // category axis is then run through InterpolateAcrossRange over both of those ranges.
        float categoryStep = ChartLayoutHelper.InterpolateValue(chart.ahbz(), (int)chart.ahcd().hlu(), (int)chart.ahcd().hlw(), isRotatedLayout);
        double baseValue = chart.ahbz().__n4b227777d4dd1fc61c6f884f();
        float valueStep = ChartLayoutHelper.InterpolateValue(chart.ahbz(), (int)(chart.ahcd().hlv() - chart.ahcd().hly()), (int)chart.ahcd().hly(), isRotatedLayout);
        ChartLayoutHelper.InterpolateAcrossRange(chart.__n4a44dc15364204a80fe80e90(), (int)(chart.ahcd().hlv() - chart.ahcd().hly()), (int)chart.ahcd().hly(), isRotatedLayout, chart.ahbx());
        ChartLayoutHelper.InterpolateAcrossRange(chart.__n4a44dc15364204a80fe80e90(), (int)chart.ahcd().hlu(), (int)chart.ahcd().hlw(), isRotatedLayout, chart.ahbx());

        DataSeries firstSeries = (DataSeries)chart.ahbx().arxy()[0];
        // When the first series reports mvy() true, ahby().agzl() is called; otherwise
        // BorderDrawer.alfd is called with ahby().
        if (firstSeries.mvy())
            chart.ahby().agzl();
        else
            BorderDrawer.alfd(graphics, chart.ahby());

        Rectangle plotBounds = chart.ahby().agyq;
        // Every series label and every point label is given the plot rectangle's width and height
        // before LabelPlacer.abjv places labels.
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            SliceLabel seriesLabel = seriesList.arxq(seriesIndex).muw();
            seriesLabel.abmg().agzk(chart.ahby().agyq.Width);
            seriesLabel.abmg().__n6b86b273ff34fce19d6b804e(chart.ahby().agyq.Height);
            for (int pointIndex = 0; pointIndex < seriesList.__n5feceb66ffc86f38d952786c(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
            {
                SliceLabel pointLabel = seriesList.arxq(seriesIndex).mvd().owq(pointIndex).ydv();
                pointLabel.abmg().agzk(chart.ahby().agyq.Width);
                pointLabel.abmg().__n6b86b273ff34fce19d6b804e(chart.ahby().agyq.Height);
            }
        }

        LabelPlacer.abjv(graphics, chart, isRotatedLayout);

        // Series are drawn only when ahby().agzr() is false. Each chart kind maps to one drawing
        // routine; column, cone, cylinder and pyramid kinds share routines by stacking mode, as do
        // the bar kinds, and a kind not listed draws no series here.
        if (!chart.ahby().agzr())
        {
            switch (chart.__n6b51d431df5d7f141cbececc())
            {
                case TokenKind.Area:
                    ChartLayout2.RenderSegments(graphics, chart, valueStep, baseValue, seriesCount);
                    break;
                case TokenKind.AreaStacked:
                    ChartLayout2.BuildProfile(graphics, chart, valueStep, baseValue, seriesCount, false);
                    break;
                case TokenKind.AreaStacked100:
                    ChartLayout2.BuildProfile(graphics, chart, valueStep, baseValue, seriesCount, true);
                    break;
                case TokenKind.ColumnClustered:
                case TokenKind.ConeClustered:
                case TokenKind.CylinderClustered:
                case TokenKind.PyramidClustered:
                    ChartLayout.LayoutColumns(graphics, chart, categoryStep, baseValue, seriesCount);
                    break;
                case TokenKind.ColumnStacked:
                case TokenKind.ConeStacked:
                case TokenKind.CylinderStacked:
                case TokenKind.PyramidStacked:
                    ChartLayout.LayoutClusteredBars(graphics, chart, baseValue, seriesCount);
                    break;
                case TokenKind.ColumnStacked100:
                case TokenKind.ConeStacked100:
                case TokenKind.CylinderStacked100:
                case TokenKind.PyramidStacked100:
                    ChartLayout.LayoutClusteredLabels(graphics, chart, baseValue, seriesCount);
                    break;
                case TokenKind.Column3D:
                case TokenKind.Cone3D:
                case TokenKind.Cylinder3D:
                case TokenKind.Pyramid3D:
                    ChartRenderer2.LayoutBranches(graphics, chart, valueStep, baseValue, seriesCount);
                    break;
                case TokenKind.BarClustered:
                case TokenKind.Bar3DClustered:
                case TokenKind.ConeBarClustered:
                case TokenKind.CylinderBarClustered:
                    ChartRenderer2.PlaceSeriesPoints(graphics, chart, valueStep, baseValue, seriesCount);
                    break;
                case TokenKind.BarStacked:
                case TokenKind.Bar3DStacked:
                case TokenKind.ConeBarStacked:
                case TokenKind.CylinderBarStacked:
                    ChartRenderer2.PlaceGroupedBars(graphics, chart, baseValue, seriesCount);
                    break;
                case TokenKind.BarStacked100:
                case TokenKind.Bar3DStacked100:
                case TokenKind.ConeBarStacked100:
                case TokenKind.CylinderBarStacked100:
                    ChartRenderer2.LayoutSubtree(graphics, chart, baseValue, seriesCount);
                    break;
                case TokenKind.Line3D:
                    ChartRenderer2.PlaceSubtree(graphics, chart, valueStep, baseValue, seriesCount);
                    break;
                case TokenKind.Pie:
                case TokenKind.Pie3D:
                    BoundsHelper.owj(graphics, chart);
                    break;
            }
        }

        // Anti-aliasing needs both the ahbu() and ahby() style flags; the same pair of tests later
        // sets the hint back to savedHint, so the two tests have to stay identical or the hint is
        // left changed.
        if (chart.ahbu().agzf().__nd4735e3a265e16eee03f5971() && chart.ahby().agzf().__nd4735e3a265e16eee03f5971())
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);

        if (chart.ahbz().__n19581e27de7ced00ff1ce50b())
        {
            // Rotated charts draw the ahbz labels with LabelLayout2.ayju and the category labels
            // with the four-argument ayjp; unrotated charts use DrawCellText and the five-argument
            // ayjp.
            if (isRotatedLayout)
                LabelLayout2.ayju(graphics, chart.ahbz());
            else
                LabelLayout2.DrawCellText(graphics, chart.ahbz());
        }

        if (chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
        {
            if (isRotatedLayout)
                LabelLayout2.ayjp(graphics, chart.__n4a44dc15364204a80fe80e90(), seriesCount, plotBounds);
            else
                LabelLayout2.ayjp(graphics, chart.__n4a44dc15364204a80fe80e90(), seriesCount, plotBounds, isRotatedLayout);
        }

        if (chart.ahcb().__n19581e27de7ced00ff1ce50b())
            LabelLayout2.LayoutLabels(graphics, chart.ahcb());

        if (chart.ahbu().agzf().__nd4735e3a265e16eee03f5971() && chart.ahby().agzf().__nd4735e3a265e16eee03f5971())
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);

        // Axis titles are painted after the hint is set back, each only when it has text and its
        // axis flag is set.
        if (chart.ahbz().ozn().__n5feceb66ffc86f38d952786c() && chart.ahbz().__n19581e27de7ced00ff1ce50b())
            PaintTitle(chart, graphics, chart.ahbz());
        if (chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c() && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b())
            PaintTitle(chart, graphics, chart.__n4a44dc15364204a80fe80e90());
        if (chart.ahcb().ozn().__n5feceb66ffc86f38d952786c() && chart.ahcb().__n19581e27de7ced00ff1ce50b())
            PaintTitle(chart, graphics, chart.ahcb());

        if (chart.ahcc().__n5feceb66ffc86f38d952786c())
            RotatedTextRenderer.PaintNode(chart, chart.ahcc());

        if (chart.__ne29c9c180c6279b0b02abd6a())
        {
            if (chart.ahbu().agzf().__nd4735e3a265e16eee03f5971() && chart.ahby().agzf().__nd4735e3a265e16eee03f5971())
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            TableRenderer.RenderTable(graphics, chart.ahbv(), isRotatedLayout);
            if (chart.ahbu().agzf().__nd4735e3a265e16eee03f5971() && chart.ahby().agzf().__nd4735e3a265e16eee03f5971())
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
        }

        // legend drawing
        if (chart.__nc6f3ac57944a531490cd3990())
        {
            // The legend tests ahbw().avdd() instead of ahby() for anti-aliasing, and picks its
            // drawing path from the same pie-kind and avcx test that LayoutChart used when sizing
            // it.
            if (chart.ahbu().agzf().__nd4735e3a265e16eee03f5971() && chart.ahbw().avdd().agzf().__nd4735e3a265e16eee03f5971())
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);

            if (chart.__n6b51d431df5d7f141cbececc() == TokenKind.Pie3D
                || chart.__n6b51d431df5d7f141cbececc() == TokenKind.Pie
                || chart.ahbw().avcx)
            {
                CellDrawer.mss(graphics, chart.ahbw(), firstSeries);
            }
            else
            {
                CellDrawer.msp(graphics, chart.ahbw(), isRotatedLayout, firstSeries);
            }

            if (chart.ahbu().agzf().__nd4735e3a265e16eee03f5971() && chart.ahbw().avdd().agzf().__nd4735e3a265e16eee03f5971())
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
        }
    }

    /// <summary>
    /// Changes only pie kinds. Each series with mvf() set gets mvc(true); the axis settings that
    /// follow sit inside the loop, so they run once per series and not at all when there are none.
    /// They pass false to __n2c624232cdd221771294dfbb on both axes, empty both axis titles and set
    /// the anchor modes of both axes to None. Finally a __n59e19706d51d39f66711c265 below 1 or
    /// above 90 passes 1 or 90 to __nd4735e3a265e16eee03f5971.
    /// </summary>
    private static void PreparePieChart(ChartModel2 chart)
    {
        TokenKind kind = chart.__n6b51d431df5d7f141cbececc();
        if (kind != TokenKind.Pie && kind != TokenKind.Pie3D)
            return;

        foreach (DataSeries series in chart.ahbx())
        {
            if (series.mvf())
                series.mvc(true);
            chart.__n6b86b273ff34fce19d6b804e(false);
            chart.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(false);
            chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c("");
            chart.ahbz().__n2c624232cdd221771294dfbb(false);
            chart.ahbz().ozn().__n5feceb66ffc86f38d952786c("");
            chart.__n4a44dc15364204a80fe80e90().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.None);
            chart.__n4a44dc15364204a80fe80e90().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.None);
            chart.ahbz().ozk().__n5feceb66ffc86f38d952786c(AnchorMode.None);
            chart.ahbz().ozl().__n5feceb66ffc86f38d952786c(AnchorMode.None);
        }

        if (chart.__n59e19706d51d39f66711c265() < 1)
            chart.__nd4735e3a265e16eee03f5971(1);
        if (chart.__n59e19706d51d39f66711c265() > 90)
            chart.__nd4735e3a265e16eee03f5971(90);
    }

    /// <summary>
    /// Returns four points of the plot's projected parallelogram, the first two forming the edge
    /// that labels, titles and the data table follow. The angle is rotation modulo 90 folded to at
    /// most 45 (80 becomes 10); skew = depth * sin(angle) and tilt = depth *
    /// sin(__n59e19706d51d39f66711c265). Octant 0 with centre (300, 200), width 200, depth 100,
    /// rotation 20 and 30 gives skew 34.2, tilt 50 and (182.9, 225), (382.9, 225), (217.1, 175),
    /// (417.1, 175). A rotation of 405 or more returns four zero points.
    /// </summary>
    internal static PointF[] ComputeLabelCorners(ChartModel2 chart)
    {
        PointF center = new PointF(chart.ahcd().hlz(), chart.ahcd().hlv());
        int angle = chart.__nd029fa3a95e174a19934857f() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        int octant = chart.__nd029fa3a95e174a19934857f() / 45;

        float width, depth;
        // In octants 1,2,5,6 hlx serves as the width and hlw as the depth, the reverse of the
        // other octants.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = chart.ahcd().hlw();
                depth = chart.ahcd().hlx();
                break;
            default:
                width = chart.ahcd().hlx();
                depth = chart.ahcd().hlw();
                break;
        }

        float skew = depth * (float)Math.Sin(angle * Math.PI / 180.0);
        float tilt = depth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180.0);
        PointF[] corners = new PointF[4];
        PointF[] result = new PointF[4];
        // Each octant starts from a corner (width + skew) / 2 left or right of the centre and
        // builds the others by adding or subtracting width, skew and tilt. The reorder then puts
        // two points sharing a Y first in octants 0,3,4,7,8, and a pair that differs by tilt first
        // in octants 1,2,5,6.
        switch (octant)
        {
            case 0:
            case 8:
                corners[0].X = center.X - (width + skew) / 2f;
                corners[1].X = corners[0].X + width;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[0].X + skew;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - tilt;
                corners[3].Y = corners[2].Y;
                result = new PointF[] { corners[0], corners[1], corners[3], corners[2] };
                break;
            case 1:
                corners[0].X = center.X - (width + skew) / 2f;
                corners[1].X = corners[0].X + skew;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y + tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result = new PointF[] { corners[0], corners[1], corners[3], corners[2] };
                break;
            case 2:
                corners[1].X = center.X - (width + skew) / 2f;
                corners[0].X = corners[1].X + skew;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y + tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result = new PointF[] { corners[3], corners[2], corners[0], corners[1] };
                break;
            case 3:
                corners[1].X = center.X - (width + skew) / 2f;
                corners[0].X = corners[1].X + width;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + tilt;
                corners[3].Y = corners[2].Y;
                result = new PointF[] { corners[3], corners[2], corners[0], corners[1] };
                break;
            case 4:
                corners[0].X = center.X + (width + skew) / 2f;
                corners[1].X = corners[0].X - width;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + tilt;
                corners[3].Y = corners[2].Y;
                result = new PointF[] { corners[3], corners[2], corners[0], corners[1] };
                break;
            case 5:
                corners[0].X = center.X + (width + skew) / 2f;
                corners[1].X = corners[0].X - skew;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y - tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result = new PointF[] { corners[3], corners[2], corners[0], corners[1] };
                break;
            case 6:
                corners[1].X = center.X + (width + skew) / 2f;
                corners[0].X = corners[1].X - skew;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y - tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result = new PointF[] { corners[0], corners[1], corners[3], corners[2] };
                break;
            case 7:
                corners[1].X = center.X + (width + skew) / 2f;
                corners[0].X = corners[1].X - width;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - tilt;
                corners[3].Y = corners[2].Y;
                result = new PointF[] { corners[0], corners[1], corners[3], corners[2] };
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the same parallelogram as ComputeLabelCorners but returns the two ends of another
    /// edge: corners 1 and 2 in octants 0 to 3 and 8, corners 0 and 3 in octants 4 to 7. This edge
    /// differs by tilt in octants 0,3,4,7,8 and is level in 1,2,5,6, the reverse of the label edge;
    /// in the octant 0 example it runs from (382.9, 225) to (417.1, 175). With zero tilt both edges
    /// are level. A rotation of 405 or more returns two zero points.
    /// </summary>
    internal static PointF[] ComputeLeaderPoints(ChartModel2 chart)
    {
        PointF center = new PointF(chart.ahcd().hlz(), chart.ahcd().hlv());
        int angle = chart.__nd029fa3a95e174a19934857f() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        int octant = chart.__nd029fa3a95e174a19934857f() / 45;

        float width, depth;
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = chart.ahcd().hlw();
                depth = chart.ahcd().hlx();
                break;
            default:
                width = chart.ahcd().hlx();
                depth = chart.ahcd().hlw();
                break;
        }

        float skew = depth * (float)Math.Sin(angle * Math.PI / 180.0);
        float tilt = depth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180.0);
        PointF[] corners = new PointF[4];
        PointF[] result = new PointF[2];
        switch (octant)
        {
            case 0:
            case 8:
                corners[0].X = center.X - (width + skew) / 2f;
                corners[1].X = corners[0].X + width;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[0].X + skew;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - tilt;
                corners[3].Y = corners[2].Y;
                result[0] = corners[1];
                result[1] = corners[2];
                break;
            case 1:
                corners[0].X = center.X - (width + skew) / 2f;
                corners[1].X = corners[0].X + skew;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y + tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result[0] = corners[1];
                result[1] = corners[2];
                break;
            case 2:
                corners[1].X = center.X - (width + skew) / 2f;
                corners[0].X = corners[1].X + skew;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y + tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result[0] = corners[1];
                result[1] = corners[2];
                break;
            case 3:
                corners[1].X = center.X - (width + skew) / 2f;
                corners[0].X = corners[1].X + width;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + tilt;
                corners[3].Y = corners[2].Y;
                result[0] = corners[1];
                result[1] = corners[2];
                break;
            case 4:
                corners[0].X = center.X + (width + skew) / 2f;
                corners[1].X = corners[0].X - width;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + tilt;
                corners[3].Y = corners[2].Y;
                result[0] = corners[0];
                result[1] = corners[3];
                break;
            case 5:
                corners[0].X = center.X + (width + skew) / 2f;
                corners[1].X = corners[0].X - skew;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y - tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result[0] = corners[0];
                result[1] = corners[3];
                break;
            case 6:
                corners[1].X = center.X + (width + skew) / 2f;
                corners[0].X = corners[1].X - skew;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y - tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                result[0] = corners[0];
                result[1] = corners[3];
                break;
            case 7:
                corners[1].X = center.X + (width + skew) / 2f;
                corners[0].X = corners[1].X - width;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - tilt;
                corners[3].Y = corners[2].Y;
                result[0] = corners[0];
                result[1] = corners[3];
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns one corner of the same parallelogram, which callers compare with the centre X hlz to
    /// decide whether labels and titles go to the left or the right. In the octant 0 example it is
    /// (182.9, 225), left of the centre at 300. A rotation of 405 or more returns PointF.Empty.
    /// </summary>
    internal static PointF ComputeLabelAnchor(ChartModel2 chart)
    {
        PointF center = new PointF(chart.ahcd().hlz(), chart.ahcd().hlv());
        int angle = chart.__nd029fa3a95e174a19934857f() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        int octant = chart.__nd029fa3a95e174a19934857f() / 45;

        float width, depth;
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = chart.ahcd().hlw();
                depth = chart.ahcd().hlx();
                break;
            default:
                width = chart.ahcd().hlx();
                depth = chart.ahcd().hlw();
                break;
        }

        float skew = depth * (float)Math.Sin(angle * Math.PI / 180.0);
        float tilt = depth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180.0);
        PointF[] corners = new PointF[4];
        PointF anchor = PointF.Empty;
        switch (octant)
        {
            case 0:
            case 8:
                corners[0].X = center.X - (width + skew) / 2f;
                corners[1].X = corners[0].X + width;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[0].X + skew;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - tilt;
                corners[3].Y = corners[2].Y;
                anchor = corners[0];
                break;
            case 1:
                corners[0].X = center.X - (width + skew) / 2f;
                corners[1].X = corners[0].X + skew;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y + tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                anchor = corners[2];
                break;
            case 2:
                corners[1].X = center.X - (width + skew) / 2f;
                corners[0].X = corners[1].X + skew;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y + tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                anchor = corners[1];
                break;
            case 3:
                corners[1].X = center.X - (width + skew) / 2f;
                corners[0].X = corners[1].X + width;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + tilt;
                corners[3].Y = corners[2].Y;
                anchor = corners[3];
                break;
            case 4:
                corners[0].X = center.X + (width + skew) / 2f;
                corners[1].X = corners[0].X - width;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + tilt;
                corners[3].Y = corners[2].Y;
                anchor = corners[2];
                break;
            case 5:
                corners[0].X = center.X + (width + skew) / 2f;
                corners[1].X = corners[0].X - skew;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y - tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                anchor = corners[0];
                break;
            case 6:
                corners[1].X = center.X + (width + skew) / 2f;
                corners[0].X = corners[1].X - skew;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y - tilt;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                anchor = corners[3];
                break;
            case 7:
                corners[1].X = center.X + (width + skew) / 2f;
                corners[0].X = corners[1].X - width;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X - width;
                corners[0].Y = center.Y + tilt / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - tilt;
                corners[3].Y = corners[2].Y;
                anchor = corners[1];
                break;
        }
        return anchor;
    }

    /// <summary>
    /// Skips the title when the axis's chart reports ahby().agzr() true, the same test RenderChart
    /// uses to skip drawing the series.
    /// </summary>
    private static void PaintTitle(ChartModel2 chart, RenderContext graphics, ValueRange axis)
    {
        if (axis.ozg().ahby().agzr())
            return;
        RotatedTextRenderer.PaintItem(chart, axis.ozn());
    }

    /// <summary>
    /// Adds the box side chosen by octant (width in 0,3,4,7,8, height otherwise) to the other side
    /// times the sine of the folded angle, truncated to int. Rotation 30 with an 80 by 20 box gives
    /// 80 + (int)(20 * 0.5) = 90; rotation 120 gives 20 + (int)(80 * 0.5) = 60.
    /// </summary>
    private static int GetRotatedExtent(ChartModel2 chart, Size size)
    {
        int angle = chart.__nd029fa3a95e174a19934857f() % 90;
        if (angle >= 45)
            angle = 90 - angle;

        int along, across;
        switch (chart.__nd029fa3a95e174a19934857f() / 45)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                along = size.Width;
                across = size.Height;
                break;
            default:
                along = size.Height;
                across = size.Width;
                break;
        }

        int extra = (int)(across * Math.Sin(angle * Math.PI / 180.0));
        return along + extra;
    }

    /// <summary>
    /// Measures an axis title and takes room for it from bounds. A Reversed axis flips the rotation
    /// flag and so follows the other orientation's branch, while originalRotated keeps the caller's
    /// value for the level case below.
    /// </summary>
    private static void FitAxisTitle(RenderContext graphics, ValueRange axis, Rectangle plotBounds, ref Rectangle bounds, bool rotated)
    {
        bool originalRotated = rotated;
        Size titleSize = Size.Empty;
        ChartModel2 chart = axis.ozg();
        if (axis.ozh() == DisplayMode.Reversed)
            rotated = !rotated;

        if (rotated)
        {
            // Rotated branch: the title is limited to 80% of bounds. On the left the room is
            // counted from plotBounds.X, and if short bounds moves right by the whole title width;
            // anchor X 60, plotBounds.X 12 and a 56-wide title leave 48, so bounds.X grows by 56.
            // On the right a short room also pins the title to the right edge, centred vertically.
            SizeF rotatedLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
            titleSize = RotatedTextRenderer.MeasureText(chart.__n5feceb66ffc86f38d952786c(), axis.ozn(), rotatedLimit);
            axis.ozn().kjr().agyr.Size = titleSize;
            PointF anchor = ComputeLabelAnchor(chart);
            if (anchor.X < chart.ahcd().hlz())
            {
                int roomLeft = (int)(anchor.X - plotBounds.X);
                if (roomLeft < titleSize.Width)
                {
                    bounds.X += titleSize.Width;
                    bounds.Width -= titleSize.Width;
                }
            }
            else
            {
                int roomRight = (int)(bounds.Right - anchor.X);
                if (roomRight < titleSize.Width)
                {
                    axis.ozn().kjr().agyr.X = bounds.Right - titleSize.Width;
                    axis.ozn().kjr().agyr.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
                    bounds.Width -= titleSize.Width;
                }
            }
            LabelPlacer.abjv(chart, bounds, rotated);
            return;
        }

        PointF[] corners = ComputeLabelCorners(chart);
        // Flat case, where the value is 0: the title is limited to 80% of the width and 70% of the
        // height and set just above bounds.Bottom, and only the shortfall below the first corner
        // is taken. Bottom 400, corner Y 380, title 24 high and padding 2 leave 20 against 26
        // needed, so the height drops by 6. This path returns without calling LabelPlacer.abjv.
        if (chart.__n59e19706d51d39f66711c265() == 0)
        {
            SizeF flatLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = RotatedTextRenderer.MeasureText(graphics, axis.ozn(), flatLimit);
            axis.ozn().kjr().agyr.Size = titleSize;
            axis.ozn().kjr().agyr.Y = bounds.Bottom - titleSize.Height - padding;
            int flatRoom = bounds.Bottom - (int)corners[0].Y;
            if (flatRoom < titleSize.Height + padding)
                bounds.Height -= titleSize.Height + padding - flatRoom;
            return;
        }

        // A negative value empties the title text instead of reserving room for it.
        if (chart.__n59e19706d51d39f66711c265() <= 0)
        {
            axis.ozn().__n5feceb66ffc86f38d952786c("");
            return;
        }

        // Level label edge: the same 80%/70% limits. A Reversed axis reached from a rotated caller
        // (originalRotated true) sits on bounds.Bottom; otherwise the title sits four paddings
        // above plotBounds.Bottom. Only the shortfall below the edge comes off the height.
        if (corners[0].Y == corners[1].Y)
        {
            SizeF levelLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = RotatedTextRenderer.MeasureText(graphics, axis.ozn(), levelLimit);
            axis.ozn().kjr().agyr.Size = titleSize;
            if (originalRotated)
                axis.ozn().kjr().agyr.Y = bounds.Bottom - titleSize.Height - padding;
            else
                axis.ozn().kjr().agyr.Y = plotBounds.Bottom - titleSize.Height - padding * 4;
            int levelRoom = bounds.Bottom - (int)corners[0].Y;
            if (levelRoom < titleSize.Height + padding)
                bounds.Height -= titleSize.Height + padding - levelRoom;
        }
        else
        {
            // Slanted edge: the title is limited to 30% of bounds and needs room beside the edge
            // midpoint, to the left in octants 1 and 5 and to the right in 2 and 6; bounds loses
            // only the shortfall. Midpoint 150, bounds.X 100 and a 70-wide title leave 50, so
            // bounds.X moves by 20. The vertical shortfall below the midpoint, plus padding, comes
            // off the height.
            SizeF slantLimit = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
            titleSize = RotatedTextRenderer.MeasureText(graphics, axis.ozn(), slantLimit);
            axis.ozn().kjr().agyr.Size = titleSize;
            int middleX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
            switch (chart.__nd029fa3a95e174a19934857f() / 45)
            {
                case 1:
                case 5:
                    if (middleX - bounds.X < titleSize.Width)
                    {
                        int shiftLeft = titleSize.Width - (middleX - bounds.X);
                        bounds.X += shiftLeft;
                        bounds.Width -= shiftLeft;
                    }
                    break;
                case 2:
                case 6:
                    if (bounds.Right - middleX < titleSize.Width)
                    {
                        int shiftRight = titleSize.Width - (bounds.Right - middleX);
                        bounds.Width -= shiftRight;
                    }
                    break;
            }
            int middleY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
            if (bounds.Bottom - middleY < titleSize.Height)
                bounds.Height -= titleSize.Height + padding - (bounds.Bottom - middleY);
        }
        LabelPlacer.abjv(chart, bounds, rotated);
    }

    /// <summary>
    /// Fits the depth title like the unrotated part of FitAxisTitle, but along the
    /// ComputeLeaderPoints edge: slanted octants 0,4,8 need room on the right and 3,7 on the left,
    /// and a level title always sits on bounds.Bottom. It gives LabelPlacer.abjv false for
    /// rotation, and its flat case returns without calling it.
    /// </summary>
    private static void FitDepthAxisTitle(RenderContext graphics, ValueRange axis, ref Rectangle bounds)
    {
        Size titleSize = Size.Empty;
        ChartModel2 chart = axis.ozg();
        PointF[] points = ComputeLeaderPoints(chart);

        if (chart.__n59e19706d51d39f66711c265() == 0)
        {
            SizeF flatLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = RotatedTextRenderer.MeasureText(graphics, axis.ozn(), flatLimit);
            axis.ozn().kjr().agyr.Size = titleSize;
            axis.ozn().kjr().agyr.Y = bounds.Bottom - titleSize.Height - padding;
            int flatRoom = bounds.Bottom - (int)points[0].Y;
            if (flatRoom < titleSize.Height + padding)
                bounds.Height -= titleSize.Height + padding - flatRoom;
            return;
        }

        if (chart.__n59e19706d51d39f66711c265() <= 0)
        {
            axis.ozn().__n5feceb66ffc86f38d952786c("");
            return;
        }

        if (points[0].Y == points[1].Y)
        {
            SizeF levelLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = RotatedTextRenderer.MeasureText(graphics, axis.ozn(), levelLimit);
            axis.ozn().kjr().agyr.Size = titleSize;
            axis.ozn().kjr().agyr.Y = bounds.Bottom - titleSize.Height - padding;
            int levelRoom = bounds.Bottom - (int)points[0].Y;
            if (levelRoom < titleSize.Height + padding)
                bounds.Height -= titleSize.Height + padding - levelRoom;
        }
        else
        {
            SizeF slantLimit = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
            titleSize = RotatedTextRenderer.MeasureText(graphics, axis.ozn(), slantLimit);
            axis.ozn().kjr().agyr.Size = titleSize;
            int middleX = (int)Math.Abs(points[0].X + points[1].X) / 2;
            switch (chart.__nd029fa3a95e174a19934857f() / 45)
            {
                case 0:
                case 4:
                case 8:
                    if (bounds.Right - middleX < titleSize.Width)
                    {
                        int shiftRight = titleSize.Width - (bounds.Right - middleX);
                        bounds.Width -= shiftRight;
                    }
                    break;
                case 3:
                case 7:
                    if (middleX - bounds.X < titleSize.Width)
                    {
                        int shiftLeft = titleSize.Width - (middleX - bounds.X);
                        bounds.X += shiftLeft;
                        bounds.Width -= shiftLeft;
                    }
                    break;
            }
            int middleY = (int)Math.Abs(points[0].Y + points[1].Y) / 2;
            if (bounds.Bottom - middleY < titleSize.Height)
                bounds.Height -= titleSize.Height + padding - (bounds.Bottom - middleY);
        }
        LabelPlacer.abjv(chart, bounds, false);
    }

    /// <summary>
    /// Sets the final position of an axis title whose size FitAxisTitle stored. A Reversed axis
    /// uses the value label size and the opposite orientation; any other axis uses the category
    /// label size, widened by the label offset when its labels are shown, so the title clears them.
    /// </summary>
    private static void PositionAxisTitle(ValueRange axis, Rectangle bounds, bool rotated, Size valueLabelSize, Size categoryLabelSize, int categoryLabelOffset)
    {
        bool useRotated = rotated;
        Size labelSize = Size.Empty;
        ChartModel2 chart = axis.ozg();

        if (axis.ozh() == DisplayMode.Reversed)
        {
            labelSize = valueLabelSize;
            useRotated = !rotated;
        }
        else
        {
            labelSize = categoryLabelSize;
            if (axis.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
                labelSize.Width += categoryLabelOffset;
        }

        if (useRotated)
        {
            // Rotated: left of centre the title ends at the anchor, or at the anchor less the
            // label width when labels are shown, centred vertically on anchor.Y - hly / 2. On the
            // right it starts at the anchor or after the labels, but only when bounds still has
            // the title width to the right of the anchor; otherwise the position from FitAxisTitle
            // stays.
            Size titleSize = axis.ozn().kjr().agyr.Size;
            PointF anchor = ComputeLabelAnchor(chart);
            if (anchor.X < chart.ahcd().hlz())
            {
                axis.ozn().kjr().agyr.X = axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None
                    ? (int)(anchor.X - titleSize.Width)
                    : (int)(anchor.X - labelSize.Width - titleSize.Width);
                axis.ozn().kjr().agyr.Y = (int)(anchor.Y - chart.ahcd().hly() / 2f - titleSize.Height / 2);
                return;
            }

            int roomRight = (int)(bounds.Right - anchor.X);
            if (roomRight < titleSize.Width)
                return;
            axis.ozn().kjr().agyr.X = axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None
                ? (int)anchor.X
                : (int)(anchor.X + labelSize.Width);
            axis.ozn().kjr().agyr.Y = (int)(anchor.Y - chart.ahcd().hly() / 2f - titleSize.Height / 2);
            return;
        }

        PointF[] corners = ComputeLabelCorners(chart);
        // Level label edge: the title is centred on the edge midpoint unless
        // __n59e19706d51d39f66711c265 is negative; its Y stays as FitAxisTitle set it.
        if (corners[0].Y == corners[1].Y)
        {
            if (chart.__n59e19706d51d39f66711c265() < 0)
                return;
            axis.ozn().kjr().agyr.X = (int)((corners[0].X + corners[1].X) / 2f - axis.ozn().kjr().agyr.Width / 2);
            return;
        }

        // Slanted edge: rotations 45..89 and 225..269, octants 1 and 5, put the title left of the
        // edge midpoint by its width plus GetRotatedExtent of the label box; every other rotation
        // puts it right of the midpoint by that extent. Y moves to the midpoint.
        int rotation = chart.__nd029fa3a95e174a19934857f();
        if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270))
        {
            axis.ozn().kjr().agyr.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f
                - axis.ozn().kjr().agyr.Width - GetRotatedExtent(chart, labelSize));
        }
        else
        {
            axis.ozn().kjr().agyr.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f
                + GetRotatedExtent(chart, labelSize));
        }
        axis.ozn().kjr().agyr.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
    }

    /// <summary>
    /// Appends one label per series, taken from series.mvc(), to the ahcb() label list, then gives
    /// the axis 0 and the series count (3 series give 3.0), and passes __nb7a56873cd771f2c446d369b
    /// to ozb and half of __n8527a891e224136950ff32ca to ozf.
    /// </summary>
    private static void FillDepthAxis(ChartModel2 chart)
    {
        ValueRange axis = chart.ahcb();
        ArrayList labels = chart.ahcb().oym;
        IList seriesItems = chart.ahbx().arxy();
        for (int index = 0; index < seriesItems.Count; index++)
        {
            DataSeries series = (DataSeries)seriesItems[index];
            labels.Add(series.mvc());
        }
        axis.__nef2d127de37b942baad06145(0d);
        axis.__n4e07408562bedb8b60ce05c1((double)seriesItems.Count);
        axis.ozb((double)axis.__nb7a56873cd771f2c446d369b());
        axis.ozf(axis.__n8527a891e224136950ff32ca() / 2d);
    }

    /// <summary>
    /// Only the two stacked area kinds pass 20 to __n2c624232cdd221771294dfbb; every other kind
    /// keeps its own value.
    /// </summary>
    private static void ApplyDefaultGap(ChartModel2 chart)
    {
        if (chart.__n6b51d431df5d7f141cbececc() == TokenKind.AreaStacked
            || chart.__n6b51d431df5d7f141cbececc() == TokenKind.AreaStacked100)
        {
            chart.__n2c624232cdd221771294dfbb(20);
        }
    }
}
