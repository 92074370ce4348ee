/*
 * Renders one chart from the state object `cs`. It runs the layout step if needed and stops early
 * when there is nothing to plot. Otherwise it splits the series between two axis sets and derives
 * per-axis pixel positions from one copied container rectangle. Each series is routed by its token
 * kind into one of four item lists. Those lists are then handed to their builders after shapes are
 * clipped and cells are rendered, and axes, overlays, the `arty` parts, the `aldo` block and the
 * `aldp` block follow. The text rendering hint saved at the start is the shared state that every
 * temporary switch to AntiAlias restores.
 */
using System;
using System.Drawing;
using System.Web;
using System.Collections;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal partial struct AxisLayout
{
    /// <summary>
    /// Renders the chart: plot area, series, axes, labels and legend.
    /// </summary>
    /// <param name="cs">Chart state object.</param>
    internal static void Render(Worksheet3 cs)
    {
        // `ArrangeLayout` runs only while `cs.aldi` is false; when it is true, the existing
        // arrangement is reused as is.
        if (!cs.aldi)
        {
            ArrangeLayout(cs);
        }

        // The hint is captured before any switch to AntiAlias, so every later restore returns
        // exactly to this value rather than to an intermediate one.
        TextRenderingHint trh = cs.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
        CellRenderer.abhc(cs);
        RenderContext pen = cs.__n5feceb66ffc86f38d952786c();
        SeriesList series = cs.aldq();

        // `CellRenderer.abhc(cs)` above has already run, so it executes even when this check
        // returns early with an empty series list or a zero group size.
        if (cs.aldq().Count == 0 || MaxGroupSize(cs.aldq().ovk()) == 0)
        {
            return;
        }

        // split series between primary and secondary axes
        SeriesList primarySeries = new SeriesList(cs);
        // Only series whose `agwk()` equals `ScaleMode.axop` go to the primary list; every other
        // mode lands in the secondary list.
        SeriesList secondarySeries = new SeriesList(cs);
        foreach (DataSeries ptsitem in series)
        {
            if (ptsitem.agwk() == ScaleMode.axop)
                primarySeries.ovd(ptsitem);
            else
                secondarySeries.ovd(ptsitem);
        }

        // The check above guarantees `series` is non-empty, so `series.ovd(0)` is a valid fallback
        // when no series uses the primary mode.
        DataSeries primaryValue = primarySeries.Count > 0 ? primarySeries.ovd(0) : series.ovd(0);
        // The placeholder of kind `Kind14` ensures the kind checks below always have a secondary
        // object to test, even when the secondary list is empty; it is replaced by the first
        // secondary series when one exists.
        DataSeries secondaryValue = new DataSeries(cs, null, TokenKind.Kind14);
        if (secondarySeries.Count > 0)
        {
            secondaryValue = (DataSeries)secondarySeries.__n5feceb66ffc86f38d952786c(0);
        }

        // These flags come from the representative series of each axis set and choose between the
        // numeric and category variants of every position, preparation and axis call below.
        bool primaryNumeric = IsNumericFormat(primaryValue.__n4a44dc15364204a80fe80e90());
        bool secondaryNumeric = IsNumericFormat(secondaryValue.__n4a44dc15364204a80fe80e90());
        int primaryGroupSize = MaxGroupSize(primarySeries.ovk());
        int secondaryGroupSize = MaxGroupSize(secondarySeries.ovk());
        // `hjy()` is read before `hju()` and `hkb()` run. When it is true, only the dispatch loop
        // is skipped; clipping, cell rendering and axis output still happen.
        bool skipSeries = cs.aldr().hjy();
        cs.aldr().hju();
        cs.aldr().hkb();
        // `Rectangle` is a value type, so this is a snapshot taken after `hju()` and `hkb()`.
        // Later changes to `hiw` do not reach `containerBounds`, although the `aldo` placement
        // below reads `hiw` directly.
        Rectangle containerBounds = cs.aldr().hiw;

        // axis coordinates
        float primaryStart = InterpolateAxisPosition(cs.alds(), containerBounds.X, containerBounds.Width, primaryNumeric);
        double primaryOrigin = cs.alds().__n4b227777d4dd1fc61c6f884f();
        float secondaryStart = InterpolateAxisPosition(cs.aldt(), containerBounds.X, containerBounds.Width, secondaryNumeric);
        double secondaryOrigin = cs.aldt().__n4b227777d4dd1fc61c6f884f();
        // The same two value-axis objects are interpolated twice: against X and Width for the
        // start offsets, and against Y and Height for the top offsets.
        float primaryTop = InterpolateAxisPosition(cs.alds(), containerBounds.Y, containerBounds.Height, primaryNumeric);
        float secondaryTop = InterpolateAxisPosition(cs.aldt(), containerBounds.Y, containerBounds.Height, secondaryNumeric);
        float primaryFraction = ComputeFraction(cs.__n3fdba35f04dc8c462986c992(), containerBounds.Y, containerBounds.Height, primaryNumeric, primarySeries);
        float secondaryFraction = ComputeFraction(cs.aldm(), containerBounds.Y, containerBounds.Height, secondaryNumeric, secondarySeries);
        float primaryCategoryPosition;
        float secondaryCategoryPosition;

        // For `Kind12` and `Kind60` the category position is interpolated with the numeric flag
        // inverted. All other kinds take a fraction along X that also depends on the primary
        // series list.
        if (primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12 || primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60)
        {
            primaryCategoryPosition = InterpolateAxisPosition(cs.__n3fdba35f04dc8c462986c992(), containerBounds.X, containerBounds.Width, !primaryNumeric);
        }
        else
        {
            primaryCategoryPosition = ComputeFraction(cs.__n3fdba35f04dc8c462986c992(), containerBounds.X, containerBounds.Width, primaryNumeric, primarySeries);
        }

        if (secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12 || secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60)
        {
            secondaryCategoryPosition = InterpolateAxisPosition(cs.aldm(), containerBounds.X, containerBounds.Width, !secondaryNumeric);
        }
        else
        {
            secondaryCategoryPosition = ComputeFraction(cs.aldm(), containerBounds.X, containerBounds.Width, secondaryNumeric, secondarySeries);
            // When both value axes share the same `arsy` and it is not 3, the secondary category
            // position moves left by the primary label width; for example, 400 with a label 35
            // wide becomes 365.
            if (cs.aldt().arsy != 3 && cs.aldt().arsy == cs.alds().arsy)
            {
                Size labelSize = ChartRenderer.umu(pen, cs.alds(), primaryValue, primaryNumeric);
                secondaryCategoryPosition -= labelSize.Width;
            }
        }

        // prepare primary axes
        if (primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind57 || primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind59)
        {
            // `Kind57` and `Kind59` prepare only the value axis, using the group-size overload.
            // Every other kind prepares both the category-type axis and the value axis from the
            // representative series.
            ChartRenderer.ums(pen, cs.alds(), containerBounds, primaryGroupSize);
        }
        else
        {
            ChartRenderer.ums(pen, cs.__n3fdba35f04dc8c462986c992(), containerBounds, primaryNumeric, primaryValue);
            ChartRenderer.ums(pen, cs.alds(), containerBounds, primaryNumeric, primaryValue);
        }

        // prepare secondary axes
        if (secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind57 || secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind59)
        {
            ChartRenderer.ums(pen, cs.aldt(), containerBounds, secondaryGroupSize);
        }
        else
        {
            ChartRenderer.ums(pen, cs.aldm(), containerBounds, secondaryNumeric, secondaryValue);
            ChartRenderer.ums(pen, cs.aldt(), containerBounds, secondaryNumeric, secondaryValue);
        }

        // These variables are reused by both per-series loops. `resized` limits
        // `ArrayResizer.ayfo` to the first series of kind `Kind44` or `Kind35` in a single call.
        int groupSize = 0;
        float offsetX = 0f;
        float offsetY = 0f;
        double origin = 0d;
        // `valueList` drives all three per-series loops, so series are always visited in the order
        // `ovl()` returns.
        IList valueList = series.ovl();
        ArrayList anchorItems = new ArrayList();
        ArrayList plotItems = new ArrayList();
        ArrayList layoutItems = new ArrayList();
        ArrayList messageItems = new ArrayList();
        bool resized = false;
        int ctr = 0;

        // draw each series according to its type
        while (ctr < valueList.Count && !skipSeries)
        {
            DataSeries value = (DataSeries)valueList[ctr];

            // `groupSize` follows the series' own mode, while the offsets and origin may be
            // overridden just below.
            if (value.agwk() == ScaleMode.axop)
            {
                groupSize = primaryGroupSize;
                offsetX = primaryStart;
                origin = primaryOrigin;
                offsetY = primaryTop;
            }
            else
            {
                groupSize = secondaryGroupSize;
                offsetX = secondaryStart;
                origin = secondaryOrigin;
                offsetY = secondaryTop;
            }

            // When `cs.alda` is set, the offsets and origin come from whether `alds()` is the very
            // same object as `cs.aldb`, not from the series' mode. `groupSize` keeps its
            // per-series value.
            if (cs.alda)
            {
                if (ReferenceEquals(cs.alds(), cs.aldb))
                {
                    offsetX = primaryStart;
                    origin = primaryOrigin;
                    offsetY = primaryTop;
                }
                else
                {
                    offsetX = secondaryStart;
                    origin = secondaryOrigin;
                    offsetY = secondaryTop;
                }
            }

            // Only the first matching test in this chain applies. A series that matches none of
            // the kinds adds nothing to any list, but it is still clipped and rendered below.
            if (value.agvs(new TokenKind[] { TokenKind.Kind14 }))
            {
                anchorItems.AddRange(AnchorCalculator.apki(pen, value, containerBounds, offsetY, origin, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind15 }))
            {
                anchorItems.AddRange(AnchorCalculator.apki(pen, value, containerBounds, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind16 }))
            {
                anchorItems.AddRange(AnchorCalculator.apkj(pen, value, containerBounds, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind37, TokenKind.Kind40 }))
            {
                plotItems.AddRange(AnchorCalculator.apkj(pen, value, containerBounds, offsetY, origin, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind38, TokenKind.Kind41 }))
            {
                plotItems.AddRange(AnchorCalculator.apki(pen, value, containerBounds, offsetY, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind39, TokenKind.Kind42 }))
            {
                plotItems.AddRange(AnchorCalculator.apkj(pen, value, containerBounds, offsetY, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind6 }))
            {
                layoutItems.AddRange(ChartLayout3.LayoutRows(pen, cs, value, containerBounds, offsetX, origin, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind7 }))
            {
                layoutItems.AddRange(ChartLayout3.LayoutBars(pen, cs, value, containerBounds, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind8 }))
            {
                layoutItems.AddRange(ChartLayout3.LayoutSeries(pen, cs, value, containerBounds, groupSize));
            }
            else if (value.__n6b86b273ff34fce19d6b804e(new TokenKind[] { TokenKind.Kind60 }))
            {
                plotItems.AddRange(BlockBuilder.mri(pen, value, containerBounds, offsetY, origin, groupSize));
            }
            else if (value.agvs(new TokenKind[] { default(TokenKind) }))
            {
                plotItems.AddRange(ExpressionBuilder.aevc(pen, cs, value, containerBounds, offsetY, origin, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind1 }))
            {
                plotItems.AddRange(ExpressionBuilder.aevd(pen, cs, value, containerBounds, offsetY, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind2 }))
            {
                plotItems.AddRange(ExpressionBuilder.aevc(pen, cs, value, containerBounds, offsetY, groupSize));
            }
            else if (value.__n6b86b273ff34fce19d6b804e(new TokenKind[] { TokenKind.Kind44, TokenKind.Kind35 }) && !resized)
            {
                ArrayResizer.ayfo(pen, containerBounds, value);
                resized = true;
            }
            else if (value.__n6b86b273ff34fce19d6b804e(new TokenKind[] { TokenKind.Kind57, TokenKind.Kind59 }))
            {
                messageItems.AddRange(MessageBuilder.amyo(pen, value, containerBounds, groupSize));
            }
            else if (value.agvs(new TokenKind[] { TokenKind.Kind12, TokenKind.Kind13 }))
            {
                plotItems.AddRange(ChartLayout.LayoutSegments(pen, value, containerBounds, offsetY, origin, groupSize));
            }

            ctr++;
        }

        // clip series shapes to the plot area
        int newind = 0;
        // Clipping covers every series regardless of `skipSeries`. Both the `agvv()` and `agvw()`
        // shapes are clipped against the same container rectangle.
        while (newind < valueList.Count)
        {
            DataSeries vallistitem = (DataSeries)valueList[newind];
            DrawingHelper.ClipShapeToBounds(pen, vallistitem.agvv(), vallistitem.__n4a44dc15364204a80fe80e90(), containerBounds);
            DrawingHelper.ClipShapeToBounds(pen, vallistitem.agvw(), vallistitem.__n4a44dc15364204a80fe80e90(), containerBounds);
            newind++;
        }

        // draw series cells
        int obj = 0;
        while (obj < valueList.Count)
        {
            DataSeries old = (DataSeries)valueList[obj];

            // Here only the series' mode picks the coordinates; the `cs.alda` override applied in
            // the dispatch loop is not repeated.
            if (old.agwk() == ScaleMode.axop)
            {
                offsetX = primaryStart;
                origin = primaryOrigin;
                offsetY = primaryTop;
            }
            else
            {
                offsetX = secondaryStart;
                origin = secondaryOrigin;
                offsetY = secondaryTop;
            }

            // Only series whose `agwc()` is non-empty get cell output. Kinds 6, 7 and 8, the ones
            // laid out by `ChartLayout3`, receive the horizontal offset; all others receive the
            // vertical one.
            if (old.agwc().Count > 0)
            {
                if (old.__n4a44dc15364204a80fe80e90() == TokenKind.Kind6
                    || old.__n4a44dc15364204a80fe80e90() == TokenKind.Kind7
                    || old.__n4a44dc15364204a80fe80e90() == TokenKind.Kind8)
                {
                    CellRenderer.abhc(pen, old, containerBounds, offsetX, origin);
                }
                else
                {
                    CellRenderer.abhd(pen, old, containerBounds, offsetY, origin);
                }
            }

            obj++;
        }

        // The four lists are handed over only after every series' cells are done, always in the
        // order anchors, plot items, layout entries, messages.
        AnchorCalculator.apkk(pen, cs, anchorItems);
        AnchorCalculator.apki(pen, cs, plotItems);
        ChartLayout3.DrawEntries(pen, cs, containerBounds, layoutItems);
        MessageBuilder.amyo(pen, cs, messageItems);

        if (cs.aldv().__n5feceb66ffc86f38d952786c())
        {
            cs.aldv().alai();
        }

        // This AntiAlias switch is paired with the restore to `trh` after the value axes, under
        // the same `aldn().hjm().albg()` test. That pairing keeps the hint change confined to axis
        // output.
        if (cs.aldn().hjm().albg())
        {
            cs.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }

        // primary axes
        if (primaryValue.agwv())
        {
            ChartRenderer.umu(pen, primarySeries, cs.__n3fdba35f04dc8c462986c992(), containerBounds);
        }
        else if (cs.__n3fdba35f04dc8c462986c992().__n19581e27de7ced00ff1ce50b()
            && primaryValue.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57
            && primaryValue.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
        {
            // Numeric series use the start offset; `Kind60` and `Kind12` use the top offset with
            // the representative series; all other kinds use the top offset with the group size
            // and flag.
            if (primaryNumeric)
            {
                ChartRenderer.ums(pen, cs.__n3fdba35f04dc8c462986c992(), cs.alds().__n73475cb40a568e8da8a045ce(), primaryStart, containerBounds, primaryGroupSize);
            }
            else if (primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60 || primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12)
            {
                ChartRenderer.ums(pen, cs.__n3fdba35f04dc8c462986c992(), cs.alds().__n73475cb40a568e8da8a045ce(), primaryTop, containerBounds, primaryValue);
            }
            else
            {
                ChartRenderer.ums(pen, cs.__n3fdba35f04dc8c462986c992(), cs.alds().__n73475cb40a568e8da8a045ce(), primaryTop, containerBounds, primaryGroupSize, primaryNumeric);
            }
        }

        // secondary axes
        if (secondaryValue.agwv())
        {
            ChartRenderer.umu(pen, secondarySeries, cs.aldm(), containerBounds);
        }
        else if (cs.aldm().__n19581e27de7ced00ff1ce50b()
            && secondaryValue.__n4a44dc15364204a80fe80e90() != TokenKind.Kind57
            && secondaryValue.__n4a44dc15364204a80fe80e90() != TokenKind.Kind59)
        {
            if (secondaryNumeric)
            {
                ChartRenderer.ums(pen, cs.aldm(), cs.aldt().__n73475cb40a568e8da8a045ce(), secondaryStart, containerBounds, secondaryGroupSize);
            }
            else if (secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind60 || secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind12)
            {
                ChartRenderer.ums(pen, cs.aldm(), cs.aldt().__n73475cb40a568e8da8a045ce(), secondaryTop, containerBounds, secondaryValue);
            }
            else
            {
                ChartRenderer.ums(pen, cs.aldm(), cs.aldt().__n73475cb40a568e8da8a045ce(), secondaryTop, containerBounds, secondaryGroupSize, secondaryNumeric);
            }
        }

        // The value axis uses the fraction when numeric and the series-list overload for `Kind57`
        // and `Kind59`. Every other kind uses the category position computed earlier, including
        // the label-width shift on the secondary side.
        if (cs.alds().__n19581e27de7ced00ff1ce50b())
        {
            if (primaryNumeric)
            {
                ChartRenderer.umu(pen, cs.alds(), cs.__n3fdba35f04dc8c462986c992().__n73475cb40a568e8da8a045ce(), primaryFraction, containerBounds, primaryValue);
            }
            else if (primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind57 || primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind59)
            {
                ChartRenderer.ums(pen, primarySeries, cs.alds(), containerBounds);
            }
            else
            {
                ChartRenderer.umt(pen, cs.alds(), cs.__n3fdba35f04dc8c462986c992().__n73475cb40a568e8da8a045ce(), primaryCategoryPosition, containerBounds, primaryValue);
            }
        }

        if (cs.aldt().__n19581e27de7ced00ff1ce50b())
        {
            if (secondaryNumeric)
            {
                ChartRenderer.umu(pen, cs.aldt(), cs.aldm().__n73475cb40a568e8da8a045ce(), secondaryFraction, containerBounds, secondaryValue);
            }
            else if (secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind57 || secondaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind59)
            {
                ChartRenderer.ums(pen, secondarySeries, cs.aldt(), containerBounds);
            }
            else
            {
                ChartRenderer.umt(pen, cs.aldt(), cs.aldm().__n73475cb40a568e8da8a045ce(), secondaryCategoryPosition, containerBounds, secondaryValue);
            }
        }

        if (cs.aldn().hjm().albg())
        {
            cs.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(trh);
        }

        // draw series overlays
        int opt = 0;
        // The hint is switched and restored around each series individually, and only when both
        // `aldn` and `aldr` report `albg()`.
        while (opt < valueList.Count)
        {
            if (cs.aldn().hjm().albg() && cs.aldr().hjm().albg())
            {
                cs.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }

            DataSeries item = (DataSeries)valueList[opt];
            CellRenderer.abhc(pen, item);

            if (cs.aldn().hjm().albg() && cs.aldr().hjm().albg())
            {
                cs.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(trh);
            }

            opt++;
        }

        // The primary `arty` objects are checked unconditionally, but the secondary ones are
        // processed only when at least one series uses the secondary mode.
        if (cs.__n3fdba35f04dc8c462986c992().arty().__n5feceb66ffc86f38d952786c())
        {
            cs.__n3fdba35f04dc8c462986c992().arty().alai();
        }

        if (cs.alds().arty().__n5feceb66ffc86f38d952786c())
        {
            cs.alds().arty().alai();
        }

        if (cs.aldm().arty().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            cs.aldm().arty().alai();
        }

        if (cs.aldt().arty().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            cs.aldt().arty().alai();
        }

        // In the wrapped case only X and Width of `ayhb` are set and Y keeps its current value.
        // Otherwise Y is placed at the bottom of `hiw`, and `ArrowLayout.ayga` then receives these
        // coordinates.
        if (cs.__ne29c9c180c6279b0b02abd6a())
        {
            bool wrapped = ShouldWrapText(cs.__n3fdba35f04dc8c462986c992()) || ValidateSource(cs.__n6b51d431df5d7f141cbececc());

            if (wrapped)
            {
                cs.aldo().ayhb.X = cs.aldr().hiw.X;
                cs.aldo().ayhb.Width = cs.aldr().hiw.Width;
            }
            else
            {
                cs.aldo().ayhb.X = cs.aldr().hiw.X;
                cs.aldo().ayhb.Y = cs.aldr().hiw.Bottom;
                cs.aldo().ayhb.Width = cs.aldr().hiw.Width;
            }

            ArrowLayout.ayga(pen, cs.aldo(), cs.aldo().ayhb.X, cs.aldo().ayhb.Y, cs.aldo().ayhb.Width, primaryNumeric);
        }

        // `rws` is read before the AntiAlias switch and, together with the kind test below,
        // decides which `BoundsHelper` call is made.
        bool placeInside = cs.aldp().rws;
        if (cs.__nc6f3ac57944a531490cd3990())
        {
            if (cs.aldn().hjm().albg() && cs.aldp().rwx().hjm().albg())
            {
                cs.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }

            // The `ayfv` path applies only when no series uses the secondary mode. Every other
            // case goes through `ayfx` with the numeric flag.
            if (secondarySeries.Count == 0
                && (primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind44
                    || primaryValue.__n4a44dc15364204a80fe80e90() == TokenKind.Kind35
                    || placeInside))
            {
                // pick the series with the most entries
                DataSeries pre = primaryValue;
                // The scan starts at index 1 and replaces `pre` only when a candidate's
                // `__n4fc82b26aecb47d2868c4efb()` count is strictly greater than `pre.agwb()`'s
                // count. With counts 3, 5 and 5, index 1 wins and ties keep the earlier series.
                if (primaryValue.__n8527a891e224136950ff32ca() == TokenKind.Kind35 || primaryValue.__n8527a891e224136950ff32ca() == TokenKind.Kind36)
                {
                    int pts = 1;
                    while (pts < cs.aldq().Count)
                    {
                        if (cs.aldq().__n5feceb66ffc86f38d952786c(pts).__n4fc82b26aecb47d2868c4efb() != null
                            && pre.agwb() != null
                            && cs.aldq().__n5feceb66ffc86f38d952786c(pts).__n4fc82b26aecb47d2868c4efb().Count > pre.agwb().Count)
                        {
                            pre = cs.aldq().ovd(pts);
                        }

                        pts++;
                    }
                }

                BoundsHelper.ayfv(pen, cs.aldp(), pre);
            }
            else
            {
                BoundsHelper.ayfx(pen, cs.aldp(), primaryNumeric, primaryValue);
            }

            if (cs.aldn().hjm().albg() && cs.aldp().rwx().hjm().albg())
            {
                cs.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(trh);
            }
        }

        // This final call passes `aldn`'s own `hiw` rectangle to the object returned by `hjn()`,
        // and it runs after every other step whenever the early return was not taken.
        cs.aldn().hjn().__n5feceb66ffc86f38d952786c(cs.aldn().hiw);
    }
}
