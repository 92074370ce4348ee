/*
 * Computes where a plot rectangle and its four side elements go, using a layout's series list, and
 * writes bounds, flags, ranges and line endpoints back onto the layout. Series are split into a
 * primary and a secondary group by scale mode. Each group gets its own sample data, an orientation
 * flag from hkm, and two elements: __n4a44dc15364204a80fe80e90()/ahbj() for the primary group and
 * ahbd()/ahbk() for the secondary group. One Rectangle, plot, is cut down in a fixed order: outer
 * inset, title, border, label space, shape clamping, edge block, element sizes, then margins. The
 * method ends by setting each element's start and end points and setting ahaz.
 */
using System;
using System.Drawing;

internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Runs as one pass. Every step reads and narrows the same local plot rectangle, so moving a
    /// block changes how much space the blocks after it see. It returns early without touching the
    /// layout when there is nothing to place, and in that case ahaz is not set.
    /// </summary>
    internal static void ArrangeRegions(LayoutContext layout)
    {
        // Fetched once and passed to every measuring and layout call below, so all text sizes come
        // from the same context.
        var renderContext = layout.__n5feceb66ffc86f38d952786c();
        var allSeries = layout.ahbh();
        // An empty series list ends the method here, before validation or any change. This also
        // guarantees that allSeries.arxa(0) further down has an element to return.
        if (layout.ahbh().Count == 0)
        {
            return;
        }

        // A list whose largest count from GetMaxCount is zero is treated the same as an empty one
        // and returns before validation.
        if (GetMaxCount(layout.ahbh().arxh()) == 0)
        {
            return;
        }

        // ExportRecords reports problems as a string. Any non-empty result is thrown as
        // ArgumentException before the layout is changed, so a caller never sees a half-arranged
        // layout from this check.
        var error = ExportRecords(layout);
        if (error != "")
        {
            throw new ArgumentException(error);
        }

        // Each series goes into exactly one group: primary when mux() equals ScaleMode 1,
        // secondary for every other value. Both collections are bound to the same layout.
        var primarySeries = new SeriesCollection(layout);
        var secondarySeries = new SeriesCollection(layout);
        foreach (ChartData series in allSeries)
        {
            if (series.mux() == (ScaleMode)1)
            {
                primarySeries.arxa(series);
            }
            else
            {
                secondarySeries.arxa(series);
            }
        }

        if (!layout.__n7902699be42c8a8e46fbbb45().__n19581e27de7ced00ff1ce50b() && ContainsDigitPlaceholder(layout))
        {
            layout.ahbd().oyf = true;
            layout.__n4a44dc15364204a80fe80e90().oyf = true;
        }

        // ApplySheetProperties gets both groups before hkl runs. The arwu/arwv flags below are set
        // only after both calls, from the two collections of __n4523540f1504cd17100c4835().
        ApplySheetProperties(layout, primarySeries, secondarySeries);
        hkl(layout);
        if (layout.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            layout.ahbh().arwu = true;
        }

        if (layout.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            layout.ahbh().arwv = true;
        }

        // The path results are appended to the series list before the leaf results, for the
        // __n5feceb66ffc86f38d952786c and __n6b86b273ff34fce19d6b804e collections. Keep this order
        // if the appended items depend on it.
        layout.ahbh().arxa(CollectPaths(layout.ahbh().__n5feceb66ffc86f38d952786c()));
        layout.ahbh().arxc(CollectPaths(layout.ahbh().__n6b86b273ff34fce19d6b804e()));
        layout.ahbh().arxa(CollectLeaves(layout.ahbh().__n5feceb66ffc86f38d952786c()));
        layout.ahbh().arxc(CollectLeaves(layout.ahbh().__n6b86b273ff34fce19d6b804e()));
        if (layout.ahbd().oyf)
        {
            MergeElements(layout.__n7902699be42c8a8e46fbbb45(), layout.__ne7f6c011776e8db7cd330b54());
            CloneChildren(layout);
        }

        // MathHelper.ayhz is applied to each side element with its own group. The secondary
        // elements get the secondary group even when that group is empty.
        MathHelper.ayhz(layout.__n4a44dc15364204a80fe80e90(), layout.ahbh().arwz(), primarySeries);
        MathHelper.ayhz(layout.ahbd(), layout.ahbh().arxb(), secondarySeries);
        // When every series is secondary, the primary sample falls back to the first series
        // overall. This index is valid because of the empty check at the start.
        var primaryData = primarySeries.Count > 0 ? primarySeries.arxa(0) : allSeries.arxa(0);
        // A placeholder of kind 14 stands in when there is no secondary series, so every later
        // call on secondaryData has a non-null object.
        var secondaryData = new ChartData(layout, null, (TokenKind)14);
        if (secondarySeries.Count > 0)
        {
            secondaryData = (ChartData)secondarySeries.__n5feceb66ffc86f38d952786c(0);
        }

        MathHelper.ayhz(layout.__n4a44dc15364204a80fe80e90(), layout.ahbj(), primarySeries, primaryData);
        MathHelper.ayhz(layout.ahbd(), layout.ahbk(), secondarySeries, secondaryData);
        // Each orientation flag comes from the sample's kind through hkm. These two flags decide,
        // for every block below, whether a side element takes width or height from plot.
        var primaryInverted = hkm(primaryData.__n4a44dc15364204a80fe80e90());
        var secondaryInverted = hkm(secondaryData.__n4a44dc15364204a80fe80e90());
        SetFlagsRecursive(layout, primaryInverted, secondaryInverted);
        var hasBorder = BorderPainter.mry(layout);
        layout.ahbg().avcg = hasBorder;
        RenderPixels(layout);
        // Plot starts inset by DefaultWidth on every side. For example, with a 400 by 300 area and
        // DefaultWidth 10 it is (10, 10, 380, 280).
        var plot = new Rectangle(DefaultWidth, DefaultWidth, layout.__nd4735e3a265e16eee03f5971() - DefaultWidth * 2, layout.__nc6f3ac57944a531490cd3990() - DefaultWidth * 2);
        if (layout.ahbm().__n5feceb66ffc86f38d952786c())
        {
            // The title may take at most 80% of the plot width and half its height.
            var titleBound = new SizeF(plot.Width * 0.8f, plot.Height * 0.5f);
            var titleSize = MeasureHelper.kip(renderContext, layout.ahbm(), titleBound);
            // Centres the title horizontally across the full layout width, not the plot width. For
            // example, a width of 400 and a title 120 wide gives X = 140.
            layout.ahbm().kjc().defaultBounds.X = (layout.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
            layout.ahbm().kjc().defaultBounds.Y = DefaultWidth;
            layout.ahbm().kjc().defaultBounds.Size = titleSize;
            // Moves the top edge down by the title height plus DefaultDepth and shrinks the height
            // by the same amount, so the bottom edge stays where it was.
            plot.Y += titleSize.Height + DefaultDepth;
            plot.Height -= titleSize.Height + DefaultDepth;
        }

        if (layout.__nc6f3ac57944a531490cd3990())
        {
            // The overload that takes a selected series is used only when there is no secondary
            // series and the primary kind is 44 or 35, or a border was detected.
            if (secondarySeries.Count == 0 && (primaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)44 || primaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)35 || hasBorder))
            {
                var selected = primaryData;
                // For kinds 35 and 36, it searches for the series whose
                // __n4fc82b26aecb47d2868c4efb() collection is larger than the current choice's
                // muo() count. Index 0 is skipped because selected starts as primaryData. Any null
                // collection leaves the current choice as it is.
                if (primaryData.__n8527a891e224136950ff32ca() == (TokenKind)35 || primaryData.__n8527a891e224136950ff32ca() == (TokenKind)36)
                {
                    for (var index = 1; index < layout.ahbh().Count; index++)
                    {
                        if (layout.ahbh().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb() != null
                            && selected.muo() != null
                            && layout.ahbh().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb().Count > selected.muo().Count)
                        {
                            selected = layout.ahbh().arxa(index);
                        }
                    }
                }

                // Plot is passed by reference, so the painter can take its space directly out of
                // the remaining rectangle.
                BorderPainter.mry(renderContext, layout.ahbg(), selected, ref plot);
            }
            else
            {
                // BuildLines must run before this painter overload, which takes no series.
                BuildLines(layout);
                BorderPainter.mry(renderContext, layout.ahbg(), ref plot);
            }
        }

        // The four blocks below reserve label space one after another, each measuring against the
        // plot left over by the one before it. The value-side label box is wide and flat (90% by
        // 20%) unless the orientation is inverted, where it is narrow and tall. For example, 380
        // by 280 gives 342 by 56, or 76 by 252 when inverted.
        if (layout.__n4a44dc15364204a80fe80e90().oyy().__n5feceb66ffc86f38d952786c())
        {
            hkn(layout.__n4a44dc15364204a80fe80e90(), primaryInverted);
            SizeF valueLabelBound;
            if (!primaryInverted)
            {
                valueLabelBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            }
            else
            {
                valueLabelBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            }

            var valueLabelSize = MeasureHelper.kip(renderContext, layout.__n4a44dc15364204a80fe80e90().oyy(), valueLabelBound);
            // oxz is cleared when (alignment of ahbj() equals 1) differs from ahbj()'s
            // __n44cb730c420480a0477b505a flag. Otherwise it keeps whatever value it already had;
            // it is never set to true here.
            if (layout.ahbj().__nef2d127de37b942baad06145() == (Alignment2)1)
            {
                if (!layout.ahbj().__n44cb730c420480a0477b505a())
                {
                    layout.__n4a44dc15364204a80fe80e90().oxz = false;
                }
            }
            else if (layout.ahbj().__n44cb730c420480a0477b505a())
            {
                layout.__n4a44dc15364204a80fe80e90().oxz = false;
            }

            // Takes the measured label size out of plot on the side that hkj picks from the
            // orientation.
            hkj(layout.__n4a44dc15364204a80fe80e90(), ref plot, primaryInverted, valueLabelSize);
        }

        // The category side uses the opposite box shape from the value side for the same
        // orientation, so the two sets of labels sit on perpendicular edges.
        if (layout.ahbj().oyy().__n5feceb66ffc86f38d952786c())
        {
            hkn(layout.ahbj(), primaryInverted);
            SizeF categoryLabelBound;
            if (primaryInverted)
            {
                categoryLabelBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            }
            else
            {
                categoryLabelBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            }

            var categoryLabelSize = MeasureHelper.kip(renderContext, layout.ahbj().oyy(), categoryLabelBound);
            if (layout.__n4a44dc15364204a80fe80e90().__nef2d127de37b942baad06145() == (Alignment2)1)
            {
                if (!layout.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
                {
                    layout.ahbj().oxz = false;
                }
            }
            else if (layout.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
            {
                layout.ahbj().oxz = false;
            }

            hkj(layout.ahbj(), ref plot, primaryInverted, categoryLabelSize);
        }

        // Secondary label space is reserved only when the secondary group has series. A visible
        // secondary element with no series takes no room.
        if (layout.ahbd().oyy().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            hkn(layout.ahbd(), secondaryInverted);
            SizeF secondaryValueLabelBound;
            if (!secondaryInverted)
            {
                secondaryValueLabelBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            }
            else
            {
                secondaryValueLabelBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            }

            var secondaryValueLabelSize = MeasureHelper.kip(renderContext, layout.ahbd().oyy(), secondaryValueLabelBound);
            // The secondary value element is put on the opposite side from its counterpart. When
            // the two orientations differ, the counterpart is the primary category element;
            // otherwise it is the primary value element.
            if (primaryInverted != secondaryInverted)
            {
                layout.ahbd().oxz = !layout.ahbj().oxz;
            }
            else
            {
                layout.ahbd().oxz = !layout.__n4a44dc15364204a80fe80e90().oxz;
            }

            hkj(layout.ahbd(), ref plot, secondaryInverted, secondaryValueLabelSize);
        }

        // The secondary category element follows the same pattern: the opposite of the primary
        // value element's oxz when orientations differ, otherwise the opposite of the primary
        // category element's oxz.
        if (layout.ahbk().oyy().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            hkn(layout.ahbk(), secondaryInverted);
            SizeF secondaryCategoryLabelBound;
            if (secondaryInverted)
            {
                secondaryCategoryLabelBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            }
            else
            {
                secondaryCategoryLabelBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            }

            var secondaryCategoryLabelSize = MeasureHelper.kip(renderContext, layout.ahbk().oyy(), secondaryCategoryLabelBound);
            if (primaryInverted != secondaryInverted)
            {
                layout.ahbk().oxz = !layout.__n4a44dc15364204a80fe80e90().oxz;
            }
            else
            {
                layout.ahbk().oxz = !layout.ahbj().oxz;
            }

            hkj(layout.ahbk(), ref plot, secondaryInverted, secondaryCategoryLabelSize);
        }

        // In auto-size mode the plot area computed so far is stored, widened by DefaultSpan on the
        // top and left, with width and height passed through MathHelper.ayic.
        if (layout.ahbi().SizeAuto())
        {
            layout.ahbc(new Rectangle(plot.X - DefaultSpan, plot.Y - DefaultSpan, MathHelper.ayic(plot.Width), MathHelper.ayic(plot.Height)));
        }
        else
        {
            // In fixed mode, the shape's own area replaces the computed plot. Its position is
            // clamped below before plot is rebuilt from it.
            layout.ahbc(layout.ahbi().Area());
            layout.ahau = layout.ahbi().Area();
            var area = layout.ahbi().Area();
            // A negative top is clipped. The height loses the part above zero and the top is set
            // to 0. For example, Y = -20 with height 200 becomes top 0 and height 180.
            if (area.Y < 0)
            {
                var shape = layout.ahbi();
                var height = shape.Height();
                area = layout.ahbi().Area();
                shape.Height(height + area.Y);
                layout.ahbi().Top(0);
            }

            area = layout.ahbi().Area();
            // A negative left is handled the same way, with __nef2d127de37b942baad06145 acting as
            // the width setter.
            if (area.X < 0)
            {
                var shape = layout.ahbi();
                var width = shape.Width();
                area = layout.ahbi().Area();
                shape.__nef2d127de37b942baad06145(width + area.X);
                layout.ahbi().Left(0);
            }

            // The right and bottom edges are capped at 4000. For example, Left 3900 with Width 300
            // becomes Width 100.
            if (layout.ahbi().Width() + layout.ahbi().Left() > 4000)
            {
                layout.ahbi().__nef2d127de37b942baad06145(4000 - layout.ahbi().Left());
            }

            if (layout.ahbi().Height() + layout.ahbi().Top() > 4000)
            {
                layout.ahbi().Height(4000 - layout.ahbi().Top());
            }

            // Plot is rebuilt from the clamped shape using its scaled and computed values, then
            // shifted in by DefaultSpan.
            plot.X = layout.ahbi().__nef2d127de37b942baad06145();
            plot.Y = layout.ahbi().ScaledTop();
            plot.Width = layout.ahbi().ComputeWidth();
            plot.Height = layout.ahbi().ComputeHeight();
            plot.X += DefaultSpan;
            plot.Y += DefaultSpan;
            // Trims width and height so the plot ends at least DefaultSpan inside the layout. The
            // X and Y origin are not moved here.
            if (plot.Right + DefaultSpan > layout.__nd4735e3a265e16eee03f5971())
            {
                plot.Width = layout.__nd4735e3a265e16eee03f5971() - DefaultSpan - plot.X;
            }

            if (plot.Bottom + DefaultSpan > layout.__nc6f3ac57944a531490cd3990())
            {
                plot.Height = layout.__nc6f3ac57944a531490cd3990() - DefaultSpan - plot.Y;
            }

            // In fixed mode, these non-ref hkj calls place label boxes against the given plot
            // without shrinking it.
            if (layout.__n4a44dc15364204a80fe80e90().oyy().__n5feceb66ffc86f38d952786c())
            {
                hkj(layout.__n4a44dc15364204a80fe80e90(), plot, primaryInverted);
            }

            if (layout.ahbd().oyy().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
            {
                hkj(layout.ahbd(), plot, secondaryInverted);
            }

            if (layout.ahbj().oyy().__n5feceb66ffc86f38d952786c())
            {
                hkj(layout.ahbj(), plot, primaryInverted);
            }

            if (layout.ahbk().oyy().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
            {
                hkj(layout.ahbk(), plot, secondaryInverted);
            }
        }

        var initial = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        layout.ahbi().defaultBounds = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        var axesReset = false;
        var reserveFooter = ShouldSkipBlankCells(layout.__n4a44dc15364204a80fe80e90()) || IsSupportedType(layout.__n6b51d431df5d7f141cbececc());
        // When the condition holds, it builds child entries and reserves an edge block on the left
        // and bottom of plot.
        if (layout.__ne29c9c180c6279b0b02abd6a())
        {
            BuildChildEntries(layout);
            if (!primaryInverted && !secondaryInverted
                && layout.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1() != (Alignment3)2
                && layout.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1() != (Alignment3)2)
            {
                layout.__n4a44dc15364204a80fe80e90().oxy = 0;
                layout.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c((AlignMode2)2);
                layout.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e((AlignMode2)2);
                layout.ahbd().oxy = 0;
                layout.__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c((AlignMode2)2);
                layout.__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e((AlignMode2)2);
                axesReset = true;
            }

            var edgeSize = EdgeCollector.kir(renderContext, layout.ahbf(), plot);
            layout.ahbf().aykm(edgeSize);
            var edgeExtra = EdgeCollector.kiq(renderContext, layout.ahbf(), plot);
            layout.ahbf().__n6b86b273ff34fce19d6b804e(edgeExtra);
            // The width of the edge block comes off the left side. Its height plus the extra
            // amount comes off the bottom, so plot.Y stays the same.
            var edgeHeight = edgeSize.Height + edgeExtra;
            plot.X += edgeSize.Width;
            plot.Width -= edgeSize.Width;
            plot.Height -= edgeHeight;
            // The footer strip is placed at the new bottom edge with the plot's current X and
            // Width, and then DefaultDepth more height is taken for it.
            if (reserveFooter)
            {
                layout.ahbf().aykg.X = plot.X;
                layout.ahbf().aykg.Y = plot.Bottom;
                layout.ahbf().aykg.Width = plot.Width;
                plot.Height -= DefaultDepth;
            }
        }

        var primaryCount = GetMaxCount(primarySeries.arxh());
        var secondaryCount = GetMaxCount(secondarySeries.arxh());
        bool hasRange;
        double rangeLow;
        double rangeHigh;
        // When the groups can be merged, one range covering both groups is computed against the
        // chosen boundary element and stored on the layout. Otherwise the range comes only from
        // the primary group, measured against ahbj().
        if (AreMergeable(layout, primarySeries.arxh(), secondarySeries.arxh()))
        {
            var boundary = PickBoundary(layout);
            hasRange = TryGetValueRange(primarySeries.arxh(), secondarySeries.arxh(), out rangeLow, out rangeHigh, boundary);
            layout.ahax = rangeLow;
            layout.ahay = rangeHigh;
            layout.ahav = true;
            layout.ahaw = boundary;
        }
        else
        {
            hasRange = GetExtent(primarySeries.arxh(), out rangeLow, out rangeHigh, layout.ahbj());
        }

        var savedHigh = rangeHigh;
        var savedLow = rangeLow;
        var categoryFlag1 = layout.ahbj().__n35135aaa6cc23891b40cb3f3();
        var categoryFlag2 = layout.ahbj().__n624b60c58c9d8bfb6ff1886c();
        var categoryFlag3 = layout.ahbj().__n59e19706d51d39f66711c265();
        var categoryFlag4 = layout.ahbj().__n670671cd97404156226e5079();
        // With a merged range, only the element that is not ahaw is laid out from the shared
        // range. The secondary category element is used when ahaw is not ahbj().
        if (layout.ahav)
        {
            if (layout.ahaw != layout.ahbj())
            {
                LayoutSeries(renderContext, layout.ahbk(), rangeHigh, rangeLow, hasRange, layout.ahbk().oxx, secondaryData.__n4a44dc15364204a80fe80e90(), plot, secondaryInverted, secondarySeries.arxa(0));
            }
            else
            {
                LayoutSeries(renderContext, layout.ahbj(), rangeHigh, rangeLow, hasRange, layout.ahbj().oxx, primaryData.__n4a44dc15364204a80fe80e90(), plot, primaryInverted, primarySeries.arxa(0));
            }

            // When both samples report mvk(), each category element is laid out again from its own
            // group's extent and its state is snapshotted. This replaces the shared-range layout
            // from the step above.
            if (primaryData.mvk() && secondaryData.mvk())
            {
                double extentLow;
                double extentHigh;
                var extentFound = GetExtent(primarySeries.arxh(), out extentLow, out extentHigh, layout.ahbj());
                LayoutSeries(renderContext, layout.ahbj(), extentHigh, extentLow, extentFound, layout.ahbj().oxx, primaryData.__n4a44dc15364204a80fe80e90(), plot, primaryInverted, primarySeries.arxa(0));
                extentFound = GetExtent(secondarySeries.arxh(), out extentLow, out extentHigh, layout.ahbk());
                LayoutSeries(renderContext, layout.ahbk(), extentHigh, extentLow, extentFound, layout.ahbk().oxx, secondaryData.__n4a44dc15364204a80fe80e90(), plot, secondaryInverted, secondarySeries.arxa(0));
                SnapshotState(layout.ahbj());
                SnapshotState(layout.ahbk());
            }

            // The state of ahaw is copied onto the leading boundary element. PickLeadingBoundary
            // must run after every LayoutSeries call above.
            var leadingBoundary = PickLeadingBoundary(layout);
            CopyState(leadingBoundary, layout.ahaw);
        }
        else if (primaryData.__n4a44dc15364204a80fe80e90() != (TokenKind)44 && primaryData.__n4a44dc15364204a80fe80e90() != (TokenKind)35)
        {
            LayoutSeries(renderContext, layout.ahbj(), rangeHigh, rangeLow, hasRange, layout.ahbj().oxx, primaryData.__n4a44dc15364204a80fe80e90(), plot, primaryInverted, primarySeries.arxa(0));
        }

        var valueFlag1 = layout.__n4a44dc15364204a80fe80e90().__n35135aaa6cc23891b40cb3f3();
        var valueFlag2 = layout.__n4a44dc15364204a80fe80e90().__n624b60c58c9d8bfb6ff1886c();
        var valueFlag3 = layout.__n4a44dc15364204a80fe80e90().__n59e19706d51d39f66711c265();
        var valueFlag4 = layout.__n4a44dc15364204a80fe80e90().__n670671cd97404156226e5079();
        new SeriesCollection(layout);
        // With oyf set, value labels are built from every series instead of only the primary
        // group.
        if (!layout.__n4a44dc15364204a80fe80e90().oyf)
        {
            LayoutLabels(renderContext, layout.__n4a44dc15364204a80fe80e90(), layout.__n4a44dc15364204a80fe80e90().oxx, plot, primaryData.__n4a44dc15364204a80fe80e90(), primarySeries, primaryInverted);
        }
        else
        {
            LayoutLabels(renderContext, layout.__n4a44dc15364204a80fe80e90(), layout.__n4a44dc15364204a80fe80e90().oxx, plot, primaryData.__n4a44dc15364204a80fe80e90(), allSeries, primaryInverted);
        }

        // Each sizing step below is skipped once MathHelper.ayie(plot) is true. It is also skipped
        // when the sample's mvk() is true.
        if (!MathHelper.ayie(plot) && layout.ahbj().__n19581e27de7ced00ff1ce50b() && !primaryData.mvk())
        {
            ArrangeBoundsByState(layout.ahbj(), layout.__n4a44dc15364204a80fe80e90(), primarySeries, layout);
            // The category element's own size is measured first, then the title box, which is
            // bounded by the orientation rule and measured against the initial rectangle. Both
            // then come off plot with padding.
            var primaryAxisSize = Arithmetic.ayiz(renderContext, layout.ahbj(), primaryData, primaryInverted);
            hko(layout.ahbj(), primaryInverted);
            SizeF primaryTitleBound;
            if (primaryInverted)
            {
                primaryTitleBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            }
            else
            {
                primaryTitleBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            }

            var primaryTitleSize = MeasureHelper.kip(layout, layout.ahbj().oym(), primaryTitleBound, initial);
            ArrangeBoundsWithPadding(layout, renderContext, layout.ahbj(), primaryAxisSize, primaryTitleSize, ref plot, primaryInverted);
        }

        if (!MathHelper.ayie(plot) && !axesReset && layout.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b() && !primaryData.mvk())
        {
            ArrangeBoundsByState(layout.__n4a44dc15364204a80fe80e90(), layout.ahbj(), primarySeries, layout);
            var collapsed = plot.Height <= 15 || plot.Height <= layout.__n4a44dc15364204a80fe80e90().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            var labelRect = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
            if (collapsed)
            {
                labelRect.Height += 2 * layout.__n4a44dc15364204a80fe80e90().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            }

            var valueAxisSize = Arithmetic.ayiz(renderContext, layout.__n4a44dc15364204a80fe80e90(), labelRect, primaryCount, primaryInverted, primaryData);
            // The extent is rounded by adding 0.5 and truncating. For example, 12.3 + 2 + 1.4 =
            // 15.7 becomes 16.
            var valueAxisExtent = (int)(layout.__n4a44dc15364204a80fe80e90().oyx().hly() + layout.__n4a44dc15364204a80fe80e90().oze() + layout.__n4a44dc15364204a80fe80e90().ozf() + 0.5);
            if (layout.ahbh().arxd() != null)
            {
                // The extent is multiplied by one plus the array length. For example, 16 with an
                // array of length 2 becomes 48.
                valueAxisExtent += valueAxisExtent * layout.ahbh().arxd().Length;
            }

            // Only kinds 60 and 12 add the measured title height to the value-element extent.
            if (primaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)60 || primaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)12)
            {
                hko(layout.__n4a44dc15364204a80fe80e90(), primaryInverted);
                SizeF valueTitleBound;
                if (!primaryInverted)
                {
                    valueTitleBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
                }
                else
                {
                    valueTitleBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
                }

                var valueTitleSize = MeasureHelper.kip(layout, layout.__n4a44dc15364204a80fe80e90().oym(), valueTitleBound, initial);
                valueAxisExtent += valueTitleSize.Height;
            }

            if (!collapsed)
            {
                ArrangeBoundsWithMargin(layout, renderContext, layout.__n4a44dc15364204a80fe80e90(), valueAxisSize, valueAxisExtent, ref plot, primaryInverted);
            }
        }

        if (secondarySeries.Count > 0)
        {
            // Without a merged range, the secondary category element has not been laid out yet, so
            // it is laid out here from the secondary group's own extent.
            if (!layout.ahav)
            {
                double secondaryLow;
                double secondaryHigh;
                var secondaryHasRange = GetExtent(secondarySeries.arxh(), out secondaryLow, out secondaryHigh, layout.ahbk());
                LayoutSeries(renderContext, layout.ahbk(), secondaryHigh, secondaryLow, secondaryHasRange, layout.ahbk().oxx, secondaryData.__n4a44dc15364204a80fe80e90(), plot, secondaryInverted, secondarySeries.arxa(0));
            }

            BuildLayoutRows(layout.ahbk(), secondarySeries);
            // With oyf set, the secondary value element does not lay out its own labels. It copies
            // the labels and four properties from the primary value element instead.
            if (!layout.__n4a44dc15364204a80fe80e90().oyf)
            {
                LayoutLabels(renderContext, layout.ahbd(), layout.ahbd().oxx, plot, secondaryData.__n4a44dc15364204a80fe80e90(), secondarySeries, secondaryInverted);
            }
            else
            {
                layout.ahbd().oxx = layout.__n4a44dc15364204a80fe80e90().oxx;
                layout.ahbd().__n4e07408562bedb8b60ce05c1(layout.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c());
                layout.ahbd().__nef2d127de37b942baad06145(layout.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4());
                layout.ahbd().oym(layout.__n4a44dc15364204a80fe80e90().__n8527a891e224136950ff32ca());
                layout.ahbd().oyq(layout.__n4a44dc15364204a80fe80e90().__n4ec9599fc203d176a301536c());
            }

            BuildLayoutRows(layout.ahbd(), secondarySeries);
            if (!MathHelper.ayie(plot) && layout.ahbk().__n19581e27de7ced00ff1ce50b() && !secondaryData.mvk())
            {
                ArrangeBoundsByState(layout.ahbk(), layout.ahbd(), secondarySeries, layout);
                var secondaryAxisSize = Arithmetic.ayiz(renderContext, layout.ahbk(), secondaryData, secondaryInverted);
                hko(layout.ahbk(), secondaryInverted);
                SizeF secondaryTitleBound;
                if (secondaryInverted)
                {
                    secondaryTitleBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
                }
                else
                {
                    secondaryTitleBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
                }

                var secondaryTitleSize = MeasureHelper.kip(layout, layout.ahbk().oym(), secondaryTitleBound, initial);
                // oxy is reset to 0 when it equals the oxy of the parallel primary element, unless
                // it is 3. Which element counts as parallel depends on whether the orientations
                // differ.
                if (primaryInverted != secondaryInverted)
                {
                    if (layout.ahbk().oxy != 3 && layout.ahbk().oxy == layout.__n4a44dc15364204a80fe80e90().oxy)
                    {
                        layout.ahbk().oxy = 0;
                    }
                }
                else if (layout.ahbk().oxy != 3 && layout.ahbk().oxy == layout.ahbj().oxy)
                {
                    layout.ahbk().oxy = 0;
                }

                ArrangeBoundsWithPadding(layout, renderContext, layout.ahbk(), secondaryAxisSize, secondaryTitleSize, ref plot, secondaryInverted);
            }

            if (!MathHelper.ayie(plot) && !axesReset && layout.ahbd().__n19581e27de7ced00ff1ce50b() && !secondaryData.mvk())
            {
                ArrangeBoundsByState(layout.ahbd(), layout.ahbk(), secondarySeries, layout);
                // Unlike the primary value element, this size is measured against plot as it
                // stands, with no collapsed-height padding.
                var secondaryValueAxisSize = Arithmetic.ayiz(renderContext, layout.ahbd(), plot, secondaryCount, secondaryInverted, secondaryData);
                var secondaryValueAxisExtent = (int)(layout.ahbd().oyx().hly() + layout.ahbd().oze() + layout.ahbd().ozf() + 0.5);
                if (secondaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)60 || secondaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)12)
                {
                    // The size is measured from the secondary value axis title.
                    hko(layout.ahbd(), secondaryInverted);
                    SizeF secondaryValueTitleBound;
                    if (!secondaryInverted)
                    {
                        secondaryValueTitleBound = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
                    }
                    else
                    {
                        secondaryValueTitleBound = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
                    }

                    var secondaryValueTitleSize = MeasureHelper.kip(layout, layout.ahbd().oym(), secondaryValueTitleBound, initial);
                    secondaryValueAxisExtent += secondaryValueTitleSize.Height;
                }

                if (primaryInverted != secondaryInverted)
                {
                    if (layout.ahbd().oxy != 3 && layout.ahbd().oxy == layout.ahbj().oxy)
                    {
                        layout.ahbd().oxy = 0;
                    }
                }
                else if (layout.ahbd().oxy != 3 && layout.ahbd().oxy == layout.__n4a44dc15364204a80fe80e90().oxy)
                {
                    layout.ahbd().oxy = 0;
                }

                ArrangeBoundsWithMargin(layout, renderContext, layout.ahbd(), secondaryValueAxisSize, secondaryValueAxisExtent, ref plot, secondaryInverted);
            }
        }

        // The category element's margins oxv and oxw come from Arithmetic.ayix. Plot is moved in
        // only when the space already taken on an edge is smaller than the margin. For example,
        // initial.X 10, plot.X 40 and a lead margin of 50 give a shift of 20, so X becomes 60 and
        // Width shrinks by 20.
        if (!MathHelper.ayie(plot) && layout.ahbj().__n19581e27de7ced00ff1ce50b() && layout.ahbj().__n6f4b6612125fb3a0daecd279() != (AlignmentMode5)3 && !primaryData.mvk())
        {
            var tooSmall = plot.Height <= 15 || plot.Height <= layout.ahbj().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            if (!tooSmall)
            {
                Arithmetic.ayix(renderContext, layout.ahbj(), primaryData, primaryInverted);
                var categoryLeadMargin = layout.ahbj().oxv;
                var categoryTrailMargin = layout.ahbj().oxw;
                if (primaryInverted)
                {
                    if (plot.X - initial.X < categoryLeadMargin)
                    {
                        var shift = (int)(categoryLeadMargin - (plot.X - initial.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }

                    if (initial.Right - plot.Right < categoryTrailMargin)
                    {
                        var shift = (int)(categoryTrailMargin - (initial.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
                else
                {
                    // When not inverted, the top edge uses the trail margin and the bottom edge
                    // uses the lead margin. Only the top shift moves Y.
                    if (plot.Y - initial.Y < categoryTrailMargin)
                    {
                        var shift = (int)(categoryTrailMargin - (plot.Y - initial.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }

                    if (initial.Bottom - plot.Bottom < categoryLeadMargin)
                    {
                        var shift = (int)(categoryLeadMargin - (initial.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
            }
        }

        // This value-element margin pass runs only when a margin is positive. It uses the opposite
        // orientation from the category pass, so the margins apply along the other axis.
        if (!MathHelper.ayie(plot) && layout.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b()
            && layout.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != (AlignmentMode5)3
            && !primaryData.mvk()
            && (layout.__n4a44dc15364204a80fe80e90().oxv > 0f || layout.__n4a44dc15364204a80fe80e90().oxw > 0f))
        {
            var valueLeadMargin = layout.__n4a44dc15364204a80fe80e90().oxv;
            var valueTrailMargin = layout.__n4a44dc15364204a80fe80e90().oxw;
            if (!primaryInverted)
            {
                if (plot.X - initial.X < valueLeadMargin)
                {
                    var shift = (int)(valueLeadMargin - (plot.X - initial.X));
                    plot.X += shift;
                    plot.Width -= shift;
                }

                if (initial.Right - plot.Right < valueTrailMargin)
                {
                    var shift = (int)(valueTrailMargin - (initial.Right - plot.Right));
                    plot.Width -= shift;
                }
            }
            else
            {
                if (plot.Y - initial.Y < valueTrailMargin)
                {
                    var shift = (int)(valueTrailMargin - (plot.Y - initial.Y));
                    plot.Y += shift;
                    plot.Height -= shift;
                }

                if (initial.Bottom - plot.Bottom < valueLeadMargin)
                {
                    var shift = (int)(valueLeadMargin - (initial.Bottom - plot.Bottom));
                    plot.Height -= shift;
                }
            }
        }

        // The secondary elements pad both ends by half of oxr (horizontal) or oxs (vertical). Each
        // end is moved in only by the amount not already covered by earlier shrinking.
        if (secondarySeries.Count > 0)
        {
            if (!MathHelper.ayie(plot) && layout.ahbk().__n19581e27de7ced00ff1ce50b() && layout.ahbk().__n6f4b6612125fb3a0daecd279() != (AlignmentMode5)3 && !secondaryData.mvk())
            {
                if (secondaryInverted)
                {
                    var halfWidth = layout.ahbk().oxr / 2f;
                    if (plot.X - initial.X < halfWidth)
                    {
                        var shift = (int)(halfWidth - (plot.X - initial.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }

                    if (initial.Right - plot.Right < halfWidth)
                    {
                        var shift = (int)(halfWidth - (initial.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
                else
                {
                    var halfHeight = layout.ahbk().oxs / 2f;
                    if (plot.Y - initial.Y < halfHeight)
                    {
                        var shift = (int)(halfHeight - (plot.Y - initial.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }

                    if (initial.Bottom - plot.Bottom < halfHeight)
                    {
                        var shift = (int)(halfHeight - (initial.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
            }

            // This runs only when oxv or oxw is positive, but the padding applied is half of oxr
            // or oxs.
            if (!MathHelper.ayie(plot) && layout.ahbd().__n19581e27de7ced00ff1ce50b() && layout.ahbd().__n6f4b6612125fb3a0daecd279() != (AlignmentMode5)3
                && !secondaryData.mvk()
                && (layout.ahbd().oxv > 0f || layout.ahbd().oxw > 0f))
            {
                if (!secondaryInverted)
                {
                    var halfWidth = layout.ahbd().oxr / 2f;
                    if (plot.X - initial.X < halfWidth)
                    {
                        var shift = (int)(halfWidth - (plot.X - initial.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }

                    if (initial.Right - plot.Right < halfWidth)
                    {
                        var shift = (int)(halfWidth - (initial.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
                else
                {
                    var halfHeight = layout.ahbd().oxs / 2f;
                    if (plot.Y - initial.Y < halfHeight)
                    {
                        var shift = (int)(halfHeight - (plot.Y - initial.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }

                    if (initial.Bottom - plot.Bottom < halfHeight)
                    {
                        var shift = (int)(halfHeight - (initial.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
            }
        }

        // The plot is recorded before ArrangeLayout, which takes plot by reference and may still
        // change it.
        layout.ahbc(new RectangleF(plot.X, plot.Y, plot.Width, plot.Height));
        if (!MathHelper.ayie(plot))
        {
            ArrangeLayout(renderContext, layout, primaryData, secondaryData, ref plot);
        }

        layout.ahbi().defaultBounds = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        BorderPainter.mry(layout.ahbg(), plot);
        // Each visible label box gets a final hkp pass. Secondary boxes are included only when the
        // secondary group has series.
        if (layout.__n4a44dc15364204a80fe80e90().oyy().__n5feceb66ffc86f38d952786c())
        {
            hkp(layout.__n4a44dc15364204a80fe80e90(), primaryInverted);
        }

        if (layout.ahbj().oyy().__n5feceb66ffc86f38d952786c())
        {
            hkp(layout.ahbj(), primaryInverted);
        }

        if (layout.ahbd().oyy().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            hkp(layout.ahbd(), secondaryInverted);
        }

        if (layout.ahbk().oyy().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            hkp(layout.ahbk(), secondaryInverted);
        }

        if (!MathHelper.ayie(plot) && layout.ahbj().__n19581e27de7ced00ff1ce50b() && !primaryData.mvk())
        {
            // The measured label extent is compared with the plot length along the element: height
            // when not inverted, width when inverted. The cramped test below always uses height.
            var labelExtent = hkp(renderContext, layout.ahbj(), primaryInverted, primaryData, plot);
            int available;
            if (!primaryInverted)
            {
                available = plot.Height;
            }
            else
            {
                available = plot.Width;
            }

            var cramped = plot.Height <= 15 || plot.Height <= layout.ahbj().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            var minLabels = 3;
            if (cramped)
            {
                minLabels = 2;
            }

            // When labels overflow and there are more than the minimum number (3, or 2 when
            // cramped), they are cleared, the captured flags are restored, and the layout is run
            // again with the same range. A zero available length skips the retry. The element is
            // measured again only if its spacing is now larger than the value read before the
            // retry.
            if (categoryFlag1 && layout.ahbj().oxx.Count > minLabels && labelExtent > available && available != 0)
            {
                var previousSpacing = layout.__n2c624232cdd221771294dfbb().__nb17ef6d19c7a5b1ee83b907c();
                layout.ahbj().oxx.Clear();
                layout.ahbj().__n2c624232cdd221771294dfbb(categoryFlag1);
                layout.ahbj().__n19581e27de7ced00ff1ce50b(categoryFlag2);
                layout.ahbj().__n7902699be42c8a8e46fbbb45(categoryFlag3);
                layout.ahbj().__n7902699be42c8a8e46fbbb45(categoryFlag4);
                LayoutSeries(renderContext, layout.ahbj(), rangeHigh, rangeLow, hasRange, layout.ahbj().oxx, primaryData.__n4a44dc15364204a80fe80e90(), plot, primaryInverted, primarySeries.arxa(0));
                if (layout.ahbj().__nb17ef6d19c7a5b1ee83b907c() > previousSpacing)
                {
                    Arithmetic.ayiz(renderContext, layout.ahbj(), primaryData, primaryInverted);
                }
            }
        }

        // This value-label retry runs only in auto-size mode for kind 60. hkp is called with true
        // as the orientation argument.
        if (layout.ahbi().SizeAuto() && layout.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b() && primaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)60)
        {
            var valueLabelExtent = hkp(renderContext, layout.__n4a44dc15364204a80fe80e90(), true, primaryData, plot);
            int valueAvailable;
            if (!primaryInverted)
            {
                valueAvailable = plot.Height;
            }
            else
            {
                valueAvailable = plot.Width;
            }

            if (valueFlag1 && layout.__n4a44dc15364204a80fe80e90().oxx.Count > 3 && valueLabelExtent > valueAvailable && valueAvailable != 0)
            {
                layout.__n4a44dc15364204a80fe80e90().oxx.Clear();
                layout.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(valueFlag1);
                layout.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b(valueFlag2);
                layout.__n4a44dc15364204a80fe80e90().__n7902699be42c8a8e46fbbb45(valueFlag3);
                layout.__n4a44dc15364204a80fe80e90().__n7902699be42c8a8e46fbbb45(valueFlag4);
                LayoutLabels(renderContext, layout.__n4a44dc15364204a80fe80e90(), layout.__n4a44dc15364204a80fe80e90().oxx, plot, primaryData.__n4a44dc15364204a80fe80e90(), primarySeries, primaryInverted);
            }
        }

        // UpdateAxisLayout is given the range saved before the category layouts and uses the plot
        // width.
        if (!MathHelper.ayie(plot) && primaryInverted && categoryFlag1)
        {
            UpdateAxisLayout(layout.ahbj(), savedHigh, savedLow, layout.__n6b51d431df5d7f141cbececc(), plot.Width, primaryInverted, allSeries.arxa(0), categoryFlag3, categoryFlag4, categoryFlag1);
        }

        // RenderSeries gets all eight captured flags, so it sees the settings from before any
        // retry.
        if (!MathHelper.ayie(plot) && IsNewlineToken(layout.__n6b51d431df5d7f141cbececc()))
        {
            ChartPlotHelper.RenderSeries(renderContext, allSeries, plot, allSeries.arxf(), valueFlag1, valueFlag2, valueFlag3, valueFlag4, categoryFlag1, categoryFlag2, categoryFlag3, categoryFlag4);
        }

        // From here on, positions come from the shape's updated bounds, not from the local plot
        // rectangle.
        layout.ahbi().UpdateBounds();
        plot = layout.ahbi().bounds;
        // Each hkj call returns the crossing coordinate of an element within the given span.
        // __n4b227777d4dd1fc61c6f884f is called on both category elements between the X pass and
        // the Y pass.
        var categoryX = hkj(layout.ahbj(), plot.X, plot.Width, primaryInverted);
        layout.ahbj().__n4b227777d4dd1fc61c6f884f();
        hkj(layout.ahbk(), plot.X, plot.Width, secondaryInverted);
        layout.ahbk().__n4b227777d4dd1fc61c6f884f();
        var categoryY = hkj(layout.ahbj(), plot.Y, plot.Height, primaryInverted);
        hkj(layout.ahbk(), plot.Y, plot.Height, secondaryInverted);
        var valueY = hkj(layout.__n4a44dc15364204a80fe80e90(), plot.Y, plot.Height, primaryInverted, primarySeries);
        hkj(layout.ahbd(), plot.Y, plot.Height, secondaryInverted, secondarySeries);
        float valueX;
        // For kinds 12 and 60, valueX is computed with the orientation flipped and no series.
        // Other kinds pass the primary series.
        if (primaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)12 || primaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)60)
        {
            valueX = hkj(layout.__n4a44dc15364204a80fe80e90(), plot.X, plot.Width, !primaryInverted);
        }
        else
        {
            valueX = hkj(layout.__n4a44dc15364204a80fe80e90(), plot.X, plot.Width, primaryInverted, primarySeries);
        }

        if (secondaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)12 || secondaryData.__n4a44dc15364204a80fe80e90() == (TokenKind)60)
        {
            hkj(layout.ahbd(), plot.X, plot.Width, !secondaryInverted);
        }
        else
        {
            hkj(layout.ahbd(), plot.X, plot.Width, secondaryInverted, secondarySeries);
        }

        // When not inverted, the primary value element's line runs horizontally at categoryY
        // across the plot. When inverted, it runs vertically at categoryX. The
        // __n44cb730c420480a0477b505a flag swaps which end goes to oym and which goes to
        // __n6b86b273ff34fce19d6b804e. The inverted case uses the opposite pairing for the same
        // flag value.
        if (!primaryInverted)
        {
            var start = new PointF(plot.X, categoryY);
            var end = new PointF(plot.Right, categoryY);
            if (layout.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
            {
                layout.__n4a44dc15364204a80fe80e90().oym(end);
                layout.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.__n4a44dc15364204a80fe80e90().oym(start);
                layout.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            var start = new PointF(categoryX, plot.Y);
            var end = new PointF(categoryX, plot.Bottom);
            if (!layout.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
            {
                layout.__n4a44dc15364204a80fe80e90().oym(end);
                layout.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.__n4a44dc15364204a80fe80e90().oym(start);
                layout.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // The secondary value element uses the primary crossing points categoryX and categoryY.
        // The secondary-side hkj results above are not kept.
        if (!secondaryInverted)
        {
            var start = new PointF(plot.X, categoryY);
            var end = new PointF(plot.Right, categoryY);
            if (layout.ahbd().__n44cb730c420480a0477b505a())
            {
                layout.ahbd().oym(end);
                layout.ahbd().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.ahbd().oym(start);
                layout.ahbd().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            var start = new PointF(categoryX, plot.Y);
            var end = new PointF(categoryX, plot.Bottom);
            if (!layout.ahbd().__n44cb730c420480a0477b505a())
            {
                layout.ahbd().oym(end);
                layout.ahbd().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.ahbd().oym(start);
                layout.ahbd().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // The primary category element's line is vertical at valueX when not inverted and
        // horizontal at valueY when inverted, with the same end-swapping rule.
        if (!primaryInverted)
        {
            var start = new PointF(valueX, plot.Y);
            var end = new PointF(valueX, plot.Bottom);
            if (!layout.ahbj().__n44cb730c420480a0477b505a())
            {
                layout.ahbj().oym(end);
                layout.ahbj().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.ahbj().oym(start);
                layout.ahbj().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            var start = new PointF(plot.X, valueY);
            var end = new PointF(plot.Right, valueY);
            if (layout.ahbj().__n44cb730c420480a0477b505a())
            {
                layout.ahbj().oym(end);
                layout.ahbj().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.ahbj().oym(start);
                layout.ahbj().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // The secondary category element also uses the primary valueX and valueY.
        if (!secondaryInverted)
        {
            var start = new PointF(valueX, plot.Y);
            var end = new PointF(valueX, plot.Bottom);
            if (!layout.ahbk().__n44cb730c420480a0477b505a())
            {
                layout.ahbk().oym(end);
                layout.ahbk().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.ahbk().oym(start);
                layout.ahbk().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            var start = new PointF(plot.X, valueY);
            var end = new PointF(plot.Right, valueY);
            if (layout.ahbk().__n44cb730c420480a0477b505a())
            {
                layout.ahbk().oym(end);
                layout.ahbk().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                layout.ahbk().oym(start);
                layout.ahbk().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // ahaz is set only here, after the tree states are reset, so it marks a pass that reached
        // the end.
        ResetTreeStates(layout);
        layout.ahaz = true;
    }
}
