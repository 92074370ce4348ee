/*
 * Lays out a chart sheet in one pass. It checks the series, splits them into two groups by ᝁ() and
 * prepares axis and cell state. It then takes space out of a working rectangle, plot, for the
 * chart title, axis titles, data table, axis labels and their margins. When context.ᝄ().ᜢ() is
 * true, plot itself shrinks and is compared against the snapshot initialPlot; otherwise many steps
 * grow the outer rectangle context.rcx/rcy/rcz/rda instead. Value ranges and tick lists are built
 * before the axes are sized, and are rebuilt if labels need more room than is left. Each step
 * reads the plot left by the one before, so the order of the blocks matters.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLayout
{
    /// <summary>
    /// Ends by storing plot through context.ᝄ(), positioning the axis titles, setting every axis
    /// line's endpoints and setting context.rdb to true.
    /// </summary>
    internal static void LayoutSheet(LayoutContext context)
    {
        RenderContext render = context.ᝅ();
        spr⃭ series = context.ᜪ();
        // With no series there is nothing to lay out, so the method returns before any context
        // state is changed.
        if (context.ᜪ().Count == 0)
        {
            return;
        }
        // A second early exit: when MaxChildCount over ᜏ() of the whole collection is 0, the
        // method also returns silently.
        if (MaxChildCount(context.ᜪ().ᜏ()) == 0)
        {
            return;
        }
        // ᜊ returns a message, and any non-empty message aborts the layout with ArgumentException
        // before any state is changed.
        string error = ᜊ(context);
        if (error != "")
        {
            throw new ArgumentException(error);
        }

        spr⃭ primarySeries = new spr⃭(context);
        spr⃭ secondarySeries = new spr⃭(context);
        // Each series goes into exactly one group: those whose ᝁ() equals AxisKind.ᜀ go to
        // primarySeries, and any other value goes to secondarySeries.
        foreach (DataSeries item in series)
        {
            if (item.ᝁ() == AxisKind.ᜀ)
            {
                primarySeries.ᜀ(item);
            }
            else
            {
                secondarySeries.ᜀ(item);
            }
        }
        // When this condition holds, tti is set on both rde() and rdf(). Later, a true rde().tti
        // makes ExportRange run over all series rather than only the primary group, and makes
        // rdf() take rde()'s tick data instead of exporting its own.
        if (!context.ᜃ().ᜉ() && IsSequenceValid(context))
        {
            context.rdf().tti = true;
            context.rde().tti = true;
        }
        // These calls run before the ibl/ibm flags and the GroupNodesByLevel/CollectNodes results
        // are stored, so those results come from the state they leave behind.
        ᜀ(context, primarySeries, secondarySeries);
        ResetShapes(context);
        if (context.__n9d088a6996e792cf3545a42f().ᜀ().Count > 0)
        {
            context.ᜪ().ibl = true;
        }
        if (context.__n9d088a6996e792cf3545a42f().ᜁ().Count > 0)
        {
            context.ᜪ().ibm = true;
        }
        // GroupNodesByLevel and CollectNodes are each applied to both ᜃ() and ᜍ(), and their
        // results are stored back on the same collection.
        context.ᜪ().ᜁ(GroupNodesByLevel(context.ᜪ().ᜃ()));
        context.ᜪ().ᜀ(GroupNodesByLevel(context.ᜪ().ᜍ()));
        context.ᜪ().ᜀ(CollectNodes(context.ᜪ().ᜃ()));
        context.ᜪ().ᜁ(CollectNodes(context.ᜪ().ᜍ()));
        // The same condition as above is tested again, so CopyCellState and CopyRows run only
        // after the node groupings have been built.
        if (!context.ᜃ().ᜉ() && IsSequenceValid(context))
        {
            CopyCellState(context.ᜃ(), context.ᜅ());
            CopyRows(context);
        }

        // Entries are pruned per group: rde() against the primary group and rdf() against the
        // secondary group.
        RenderDefaults.PruneEmptyEntries(context.rde(), context.ᜪ().ᜅ(), primarySeries);
        RenderDefaults.PruneEmptyEntries(context.rdf(), context.ᜪ().ᜊ(), secondarySeries);
        // When a group is empty, a DataSeries made with null and spr‿.ᜎ takes the place of its
        // first series, so later pac(), ᝇ() and pai() calls always have an object to call.
        DataSeries primaryFirst = primarySeries.Count > 0 ? primarySeries.ᜁ(0) : new DataSeries(context, null, spr‿.ᜎ);
        DataSeries secondaryFirst = new DataSeries(context, null, spr‿.ᜎ);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (DataSeries)secondarySeries.ᜀ(0);
        }
        // ApplyLogScale pairs rde() with rdh() for the primary group and rdf() with ᜦ() for the
        // secondary group, the same pairing used in the rest of the method.
        RenderDefaults.ApplyLogScale(context.rde(), context.rdh(), primarySeries, primaryFirst);
        RenderDefaults.ApplyLogScale(context.rdf(), context.ᜦ(), secondarySeries, secondaryFirst);
        // The two grouped flags pick the orientation used later. For example, the label-crowding
        // checks compare against plot.Width when the flag is true and against plot.Height when it
        // is false.
        bool primaryGrouped = IsGroupable(primaryFirst.pac());
        bool secondaryGrouped = IsGroupable(secondaryFirst.pac());
        ᜀ(context, primaryGrouped, secondaryGrouped);
        // The painter's result is stored on rdg() and also decides, below, whether the
        // single-series painting path is taken.
        bool painted = CellPainter.ᜀ(context);
        context.rdg().jiv = painted;
        FillGradientCells(context);
        // The plot starts as the area from ᜟ() inset by DepthLimit on every side. For a 400×300
        // area at the origin, it starts at (DepthLimit, DepthLimit) and is 400 − 2·DepthLimit wide
        // and 300 − 2·DepthLimit high.
        Rectangle plot = new Rectangle(DepthLimit + context.ᜟ().X, DepthLimit + context.ᜟ().Y, context.ᜟ().Width - DepthLimit * 2, context.ᜟ().Height - DepthLimit * 2);

        // Chart title
        if (context.ᝀ().ᜉ())
        {
            // The title may use at most 80% of the plot width and half of its height.
            SizeF titleLimit = new SizeF(plot.Width * 0.8f, plot.Height * 0.5f);
            Size titleSize = context.ᝀ().ᜀ(titleLimit);
            // The title is centred across ᜢ(), not across plot. For example, with ᜢ() of 600 and a
            // 200-wide title, X = (600 − 200) / 2 = 200.
            context.ᝀ().ᜀ().fjl.X = (context.ᜢ() - titleSize.Width) / 2;
            context.ᝀ().ᜀ().fjl.Y = context.ᜟ().Y + DepthLimit;
            context.ᝀ().ᜀ().fjl.Size = titleSize;
            // The plot loses the title height plus ColumnWidth at its top, so every later step
            // works below the title.
            plot.Y += titleSize.Height + ColumnWidth;
            plot.Height -= titleSize.Height + ColumnWidth;
        }

        if (context.__nf49f21b85715087a7275ff65())
        {
            // This path runs only with no secondary series and when the first primary series has
            // pac() ᜬ or ᜣ, or when the painter returned true. Otherwise BuildLayout runs first
            // and the painter is called without a series.
            if (secondarySeries.Count == 0 && (primaryFirst.pac() == spr‿.ᜬ || primaryFirst.pac() == spr‿.ᜣ || painted))
            {
                DataSeries widest = primaryFirst;
                // The search starts at index 1 because widest already holds the first series. A
                // later series replaces it only when its ᜋ() count is larger than the current ᜏ()
                // count and both lists are non-null.
                if (primaryFirst.ᝇ() == spr‿.ᜣ || primaryFirst.ᝇ() == spr‿.ᜤ)
                {
                    for (int index = 1; index < context.ᜪ().Count; index++)
                    {
                        if (context.ᜪ().ᜀ(index).ᜋ() != null && widest.ᜏ() != null && context.ᜪ().ᜀ(index).ᜋ().Count > widest.ᜏ().Count)
                        {
                            widest = context.ᜪ().ᜁ(index);
                        }
                    }
                }
                CellPainter.ᜀ(render, context.rdg(), widest, ref plot);
            }
            else
            {
                BuildLayout(context);
                CellPainter.ᜀ(render, context.rdg(), ref plot);
            }
        }

        // Axis titles
        if (context.rde().ᜫ().ᜉ())
        {
            // RotateShape runs before the checks below, so they read the value it leaves in
            // __nf49f21b85715087a7275ff65().ᜁ().
            RotateShape(context.rde(), primaryGrouped);
            // Worked cases for rde(): when ᜇ() is sprỨ.ᜁ, a value of -1 becomes -1 − 89 = -90.
            // Otherwise -1 becomes 0 and 89 becomes 90. Any other value is left as it is.
            if (context.rde().ᜇ() == sprỨ.ᜁ)
            {
                if (context.rde().__nf49f21b85715087a7275ff65().ᜁ() == -1)
                {
                    sprᰲ rotation = context.rde().__nf49f21b85715087a7275ff65();
                    rotation.ᜀ(rotation.ᜁ() - 89);
                }
            }
            else if (context.rde().__nf49f21b85715087a7275ff65().ᜁ() == -1 || context.rde().__nf49f21b85715087a7275ff65().ᜁ() == 89)
            {
                sprᰲ rotation = context.rde().__nf49f21b85715087a7275ff65();
                rotation.ᜀ(rotation.ᜁ() + 1);
            }
            // rdh() gets the mirror rule: when ᜇ() is sprỨ.ᜀ, 89 becomes 0. Otherwise 89 becomes
            // 90 and -1 becomes 0.
            if (context.rdh().ᜇ() == sprỨ.ᜀ)
            {
                if (context.rdh().__nf49f21b85715087a7275ff65().ᜁ() == 89)
                {
                    sprᰲ rotation = context.rdh().__nf49f21b85715087a7275ff65();
                    rotation.ᜀ(rotation.ᜁ() - 89);
                }
            }
            else if (context.rdh().__nf49f21b85715087a7275ff65().ᜁ() == 89 || context.rdh().__nf49f21b85715087a7275ff65().ᜁ() == -1)
            {
                sprᰲ rotation = context.rdh().__nf49f21b85715087a7275ff65();
                rotation.ᜀ(rotation.ᜁ() + 1);
            }
            // Axis titles are measured against 90% of the whole canvas (ᜢ() by
            // __n353581f5e56762bc03effb33()), not against the current plot.
            SizeF categoryTitleLimit = new SizeF(context.ᜢ() * 0.9f, context.__n353581f5e56762bc03effb33() * 0.9f);
            Size categoryTitleSize = context.rde().ᜫ().ᜀ(categoryTitleLimit);
            // ttf on rde() is cleared when rdh().ᜃ() being ContentKind2.ᜁ disagrees with
            // rdh().ᜐ(). The rdh() block below applies the same test the other way round.
            if ((context.rdh().ᜃ() == ContentKind2.ᜁ) != context.rdh().ᜐ())
            {
                context.rde().ttf = false;
            }
            // PlaceAnchored takes the title size out of plot by reference, so the titles that
            // follow are placed in what is left.
            PlaceAnchored(context.rde(), ref plot, primaryGrouped, categoryTitleSize);
        }
        if (context.rdh().ᜫ().ᜉ())
        {
            RotateShape(context.rdh(), primaryGrouped);
            SizeF valueTitleLimit = new SizeF(context.ᜢ() * 0.9f, context.__n353581f5e56762bc03effb33() * 0.9f);
            Size valueTitleSize = context.rdh().ᜫ().ᜀ(valueTitleLimit);
            if ((context.rde().ᜃ() == ContentKind2.ᜁ) != context.rde().ᜐ())
            {
                context.rdh().ttf = false;
            }
            PlaceAnchored(context.rdh(), ref plot, primaryGrouped, valueTitleSize);
        }
        if (context.rdf().ᜫ().ᜉ() && secondarySeries.Count > 0)
        {
            RotateShape(context.rdf(), secondaryGrouped);
            SizeF secondaryCategoryTitleLimit = new SizeF(context.ᜢ() * 0.9f, context.__n353581f5e56762bc03effb33() * 0.9f);
            Size secondaryCategoryTitleSize = context.rdf().ᜫ().ᜀ(secondaryCategoryTitleLimit);
            // Secondary ttf is always the opposite of a primary flag. When the two groups have
            // different orientations, rdf() mirrors rdh(); when they match, it mirrors rde().
            if (primaryGrouped != secondaryGrouped)
            {
                context.rdf().ttf = !context.rdh().ttf;
            }
            else
            {
                context.rdf().ttf = !context.rde().ttf;
            }
            PlaceAnchored(context.rdf(), ref plot, secondaryGrouped, secondaryCategoryTitleSize);
        }
        if (context.ᜦ().ᜫ().ᜉ() && secondarySeries.Count > 0)
        {
            RotateShape(context.ᜦ(), secondaryGrouped);
            SizeF secondaryValueTitleLimit = new SizeF(context.ᜢ() * 0.9f, context.__n353581f5e56762bc03effb33() * 0.9f);
            Size secondaryValueTitleSize = context.ᜦ().ᜫ().ᜀ(secondaryValueTitleLimit);
            // Same rule for ᜦ(): with different orientations it takes the opposite of rde().ttf,
            // and with matching orientations the opposite of rdh().ttf.
            if (primaryGrouped != secondaryGrouped)
            {
                context.ᜦ().ttf = !context.rde().ttf;
            }
            else
            {
                context.ᜦ().ttf = !context.rdh().ttf;
            }
            PlaceAnchored(context.ᜦ(), ref plot, secondaryGrouped, secondaryValueTitleSize);
        }

        // rdg() receives the plot left after the chart and axis titles have been removed, and
        // before the data table and the axes take their share.
        CellPainter.ᜀ(context.rdg(), plot);
        // canvas is the full drawing area from the origin. It is used when sizing the category
        // axes below.
        Rectangle canvas = new Rectangle(0, 0, context.ᜢ(), context.__n353581f5e56762bc03effb33());

        // Manually placed plot area
        if (!context.ᝄ().ᜢ())
        {
            // A negative Y is folded into the top value: adding a negative Y moves the top up by
            // that amount, and Y is then reset to 0. Negative X is handled the same way with ᜑ().
            if (context.ᝄ().ᜍ().Y < 0)
            {
                ScrollState verticalArea = context.ᝄ();
                int top = verticalArea.__ne22aa5195d3e052c35b9387e();
                verticalArea.ᜁ(top + context.ᝄ().ᜍ().Y);
                context.ᝄ().ᜂ(0);
            }
            if (context.ᝄ().ᜍ().X < 0)
            {
                ScrollState horizontalArea = context.ᝄ();
                int left = horizontalArea.ᜑ();
                horizontalArea.ᜆ(left + context.ᝄ().ᜍ().X);
                context.ᝄ().ᜃ(0);
            }
            // Far edges are capped at 4000. For example, with ᜑ() at 3900 and ᜡ() at 300 the sum
            // is 4200, so ᜑ() is set to 4000 − 300 = 3700. The vertical pair is capped the same
            // way.
            if (context.ᝄ().ᜑ() + context.ᝄ().ᜡ() > 4000)
            {
                context.ᝄ().ᜆ(4000 - context.ᝄ().ᜡ());
            }
            if (context.ᝄ().__ne22aa5195d3e052c35b9387e() + context.ᝄ().ᜠ() > 4000)
            {
                context.ᝄ().ᜁ(4000 - context.ᝄ().ᜠ());
            }
            // The plot is replaced by the rectangle from ᝄ(), then cut back so that it does not
            // pass the right or bottom edge of the canvas.
            plot.X = context.ᝄ().fjz();
            plot.Y = context.ᝄ().fka();
            plot.Width = context.ᝄ().ᜅ();
            plot.Height = context.ᝄ().ᜤ();
            if (plot.Right > context.ᜢ())
            {
                plot.Width = context.ᜢ() - plot.X;
            }
            if (plot.Bottom > context.__n353581f5e56762bc03effb33())
            {
                plot.Height = context.__n353581f5e56762bc03effb33() - plot.Y;
            }
            // The height of one line of text in rde()'s font is measured and kept free below the
            // plot for a footer row.
            SizeF footerSize = TextMeasurer2.ᜂ(render, RecordTableEnumerator.b("", 2), context.rde().__n8e460346e8391531988bbcb9().ᜀ());
            int footerHeight = (int)footerSize.Height;
            // Example: with a canvas 300 high, plot.Bottom at 290 and a footer 16 high, the gap is
            // 10, so overflow is 6 and the plot loses 6 in height.
            if (context.__n353581f5e56762bc03effb33() - plot.Bottom < footerHeight)
            {
                int overflow = footerHeight - (context.__n353581f5e56762bc03effb33() - plot.Bottom);
                plot.Height -= overflow;
            }
        }

        // The plot is stored in the context and in ᝄ().fjl at this point. initialPlot keeps a
        // copy, and the later margin checks that run when ᝄ().ᜢ() is true measure against it.
        context.ᜀ(plot.X, plot.Y, plot.Width, plot.Height);
        context.ᝄ().fjl = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        Rectangle initialPlot = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        bool axesHidden = false;
        // showDataTable decides whether the table rectangle wil is placed under the plot and
        // whether the table height is later taken out of outerBounds.
        bool showDataTable = CanExportAsText(context.rde()) || IsCurrencyFormat(context.__n8b3ded6986c981496ff2e029());
        int tableHeight = 0;

        // Data table
        if (!RenderDefaults.IsNonEmpty(plot) && context.ᜠ())
        {
            // When neither group is grouped and no data table is shown, tte on rde() and rdf() is
            // set to 0, both ᜅ() and ᜃ() get BorderStyles.ᜂ, and axesHidden stops both category
            // axes from being sized later.
            ᜆ(context);
            if (!primaryGrouped && !secondaryGrouped && !showDataTable)
            {
                context.rde().tte = 0;
                context.ᜅ().ᜀ(BorderStyles.ᜂ);
                context.ᜅ().ᜁ(BorderStyles.ᜂ);
                context.rdf().tte = 0;
                context.ᜃ().ᜀ(BorderStyles.ᜂ);
                context.ᜃ().ᜁ(BorderStyles.ᜂ);
                axesHidden = true;
            }
            // The table size is measured first. Its rows are then measured in the plot narrowed by
            // that width, and the two heights together give tableHeight.
            Size tableSize = ColumnSizer.ᜁ(render, context.ᜈ());
            context.ᜈ().ᜀ(tableSize);
            int tableRowsHeight = ColumnSizer.ᜀ(render, context.ᜈ(), new Rectangle(plot.X, plot.Y, plot.Width - tableSize.Width, plot.Height));
            context.ᜈ().ᜀ(tableRowsHeight);
            tableHeight = tableSize.Height + tableRowsHeight;
            // With ᝄ().ᜢ() true, the table takes its width from the left of plot and its height
            // from the bottom. Example: a 60×20 size with 40 of rows gives tableHeight 60, so X
            // grows by 60 and width and height each shrink by 60, plus IndentWidth more in height
            // when wil is placed.
            if (context.ᝄ().ᜢ())
            {
                plot.X += tableSize.Width;
                plot.Width -= tableSize.Width;
                plot.Height -= tableHeight;
                if (showDataTable)
                {
                    context.ᜈ().wil.X = plot.X;
                    context.ᜈ().wil.Y = plot.Bottom;
                    context.ᜈ().wil.Width = plot.Width;
                    plot.Height -= IndentWidth;
                }
            }
            else if (context.__ne22aa5195d3e052c35b9387e())
            {
                // In this branch the plot is left alone and the outer rectangle grows instead: it
                // moves left and widens by the table width, and gets taller by tableHeight.
                context.rcx -= tableSize.Width;
                context.rcz += tableSize.Width;
                context.rda += tableHeight;
                if (showDataTable)
                {
                    context.ᜈ().wil.Y = plot.Bottom + IndentWidth;
                }
            }
            else
            {
                plot.X += tableSize.Width;
                plot.Width -= tableSize.Width;
                plot.Height -= tableHeight;
                if (showDataTable)
                {
                    context.ᜈ().wil.X = plot.X;
                    context.ᜈ().wil.Y = plot.Bottom;
                    context.ᜈ().wil.Width = plot.Width;
                    plot.Height -= IndentWidth;
                }
            }
        }

        // Value ranges
        int primaryDepth = MaxChildCount(primarySeries.ᜏ());
        int secondaryDepth = MaxChildCount(secondarySeries.ᜏ());
        bool rangeFlag = false;
        double rangeLow;
        double rangeHigh;
        // The range can be shared by both groups. In that case one extent is computed over both
        // groups, and the low, high and chosen axis are stored in rcv, rcw and rcu, with rct set
        // to true. Otherwise the extent comes from the primary group alone, measured on rdh().
        if (ᜀ(context, primarySeries.ᜏ(), secondarySeries.ᜏ()))
        {
            sprᤲ sharedAxis = ᜄ(context);
            rangeFlag = ᜀ(primarySeries.ᜏ(), secondarySeries.ᜏ(), out rangeLow, out rangeHigh, sharedAxis);
            context.rcv = rangeLow;
            context.rcw = rangeHigh;
            context.rct = true;
            context.rcu = sharedAxis;
        }
        else
        {
            rangeFlag = ComputeExtent(primarySeries.ᜏ(), out rangeLow, out rangeHigh, context.rdh());
        }
        // The range is saved before any recomputation, and FitAxisRange reads the saved values
        // near the end.
        double savedHigh = rangeHigh;
        double savedLow = rangeLow;
        // These four options are read from rdh() before its ticks are built. The crowding
        // relayouts later pass them back through ᜃ, ᜆ, ᜀ and ᜁ so that a rebuild starts from the
        // same settings.
        bool valueOption1 = context.rdh().__n956e6de7a9f35b6174829277();
        bool valueOption2 = context.rdh().__n7e6de8310002e8a3b1672ab1();
        bool valueOption3 = context.rdh().__n844e20388dd97f9e974f1348();
        bool valueOption4 = context.rdh().__n31947bfb9e0da96472aaac41();
        if (context.rct)
        {
            // The shared range builds ticks only on the axis that is not rcu: ᜦ() with the
            // secondary first series, or rdh() with the primary one.
            if (context.rcu != context.rdh())
            {
                ᜀ(render, context.ᜦ(), rangeHigh, rangeLow, rangeFlag, context.ᜦ().ttd, secondaryFirst.pac(), plot, secondaryGrouped, secondarySeries.ᜁ(0));
            }
            else
            {
                ᜀ(render, context.rdh(), rangeHigh, rangeLow, rangeFlag, context.rdh().ttd, primaryFirst.pac(), plot, primaryGrouped, primaryFirst);
            }
            // When both first series report pai(), each value axis instead gets its own extent,
            // from its own group, and both are then passed to ᜃ.
            if (primaryFirst.pai() && secondaryFirst.pai())
            {
                double low;
                double high;
                bool primaryRange = ComputeExtent(primarySeries.ᜏ(), out low, out high, context.rdh());
                ᜀ(render, context.rdh(), high, low, primaryRange, context.rdh().ttd, primaryFirst.pac(), plot, primaryGrouped, primaryFirst);
                rangeFlag = ComputeExtent(secondarySeries.ᜏ(), out low, out high, context.ᜦ());
                ᜀ(render, context.ᜦ(), high, low, primaryRange, context.ᜦ().ttd, secondaryFirst.pac(), plot, secondaryGrouped, secondarySeries.ᜁ(0));
                ᜃ(context.rdh());
                ᜃ(context.ᜦ());
            }
            // The axis returned by ᜃ(context) is then linked to rcu.
            sprᤲ otherAxis = ᜃ(context);
            ᜀ(otherAxis, context.rcu);
        }
        else
        {
            ᜀ(render, context.rdh(), rangeHigh, rangeLow, rangeFlag, context.rdh().ttd, primaryFirst.pac(), plot, primaryGrouped, primaryFirst);
        }

        bool categoryOption1 = context.rde().__n956e6de7a9f35b6174829277();
        bool categoryOption2 = context.rde().__n7e6de8310002e8a3b1672ab1();
        bool categoryOption3 = context.rde().__n844e20388dd97f9e974f1348();
        bool categoryOption4 = context.rde().__n31947bfb9e0da96472aaac41();
        // Category ticks span every series when rde().tti is true, and only the primary group
        // otherwise.
        if (context.rde().tti)
        {
            ExportRange(render, context.rde(), context.rde().ttd, plot, primaryFirst.pac(), series, primaryGrouped);
        }
        else
        {
            ExportRange(render, context.rde(), context.rde().ttd, plot, primaryFirst.pac(), primarySeries, primaryGrouped);
        }

        // Primary value axis
        if (!RenderDefaults.IsNonEmpty(plot) && primaryFirst.pac() != spr‿.Type57 && primaryFirst.pac() != spr‿.Type59)
        {
            // The primary value axis is sized unless the first primary series is Type57 or Type59,
            // or IsNonEmpty(plot) returns true. Its title margin is measured against initialPlot's
            // size, not the shrunken plot.
            ResolveTiming(context.rdh(), context.rde(), primarySeries, context);
            Size valueAxisSize = IndexMath.ᜁ(render, context.rdh(), primaryFirst, primaryGrouped);
            RotateTextShape(context.rdh(), primaryGrouped);
            SizeF valueAvailable = new SizeF(initialPlot.Width, initialPlot.Height);
            Size valueAxisMargin = context.rdh().ᜄ().ᜀ(valueAvailable);
            ApplyMargins(context, render, context.rdh(), valueAxisSize, valueAxisMargin, ref plot, primaryGrouped);
        }

        // Primary category axis
        if (!RenderDefaults.IsNonEmpty(plot) && !axesHidden && context.rde().ᜥ() && primaryFirst.pac() != spr‿.Type57 && primaryFirst.pac() != spr‿.Type59)
        {
            // The category axis is sized against both the current plot and the full canvas, with
            // the primary group's MaxChildCount as depth.
            ResolveTiming(context.rde(), context.rdh(), primarySeries, context);
            Size categoryAxisSize = IndexMath.ᜀ(render, context.rde(), plot, canvas, primaryDepth, primaryGrouped, primaryFirst);
            // The extent is the sum of three measures rounded by adding 0.5 before the int cast.
            // For example, 12.3 + 4 + 3.4 = 19.7, which becomes 20.
            int categoryAxisExtent = (int)(context.rde().ᜆ().ᜀ() + context.rde().ᜅ() + context.rde().ttx() + 0.5);
            if (context.ᜪ().ᜉ() != null)
            {
                // Each entry of ᜪ().ᜉ() adds another full copy of the extent. For example, 20 with
                // two entries gives 20 + 20·2 = 60.
                categoryAxisExtent += categoryAxisExtent * context.ᜪ().ᜉ().Length;
            }
            // For Type60 and ᜌ, the title block's height is also added to the extent.
            if (primaryFirst.pac() == spr‿.Type60 || primaryFirst.pac() == spr‿.ᜌ)
            {
                RotateTextShape(context.rde(), primaryGrouped);
                SizeF categoryAvailable = new SizeF(initialPlot.Width, initialPlot.Height);
                Size categoryTitleBlock = context.rde().ᜄ().ᜀ(categoryAvailable);
                categoryAxisExtent += categoryTitleBlock.Height;
            }
            ArrangeDock(context, render, context.rde(), categoryAxisSize, categoryAxisExtent, ref plot, primaryGrouped, showDataTable);
            // Once the category axis has taken its space, long value labels are checked. The
            // rebuild runs only with valueOption1 set, more than 3 ticks, and a measured label
            // length greater than the non-zero room left. For example, 6 ticks with a length of
            // 500 against a width of 400 triggers it.
            if (context.ᝄ().ᜢ() && context.rdh().ᜥ() && primaryFirst.pac() != spr‿.Type57 && primaryFirst.pac() != spr‿.Type59)
            {
                int labelLength = MeasureAxisLabel(render, context.rdh(), primaryGrouped, primaryFirst, plot);
                int availableLength = primaryGrouped ? plot.Width : plot.Height;
                if (valueOption1 && context.rdh().ttd.Count > 3 && labelLength > availableLength && availableLength != 0)
                {
                    double previousExtent = context.rdh().__n353581f5e56762bc03effb33();
                    context.rdh().ttd.Clear();
                    context.rdh().ᜃ(valueOption1);
                    context.rdh().ᜆ(valueOption2);
                    context.rdh().ᜀ(valueOption3);
                    context.rdh().ᜁ(valueOption4);
                    // Ticks are rebuilt with the current, smaller plot. The value axis is sized
                    // again only if __n353581f5e56762bc03effb33() has grown past its earlier
                    // value.
                    ᜀ(render, context.rdh(), rangeHigh, rangeLow, rangeFlag, context.rdh().ttd, primaryFirst.pac(), plot, primaryGrouped, primaryFirst);
                    if (context.rdh().__n353581f5e56762bc03effb33() > previousExtent)
                    {
                        IndexMath.ᜁ(render, context.rdh(), primaryFirst, primaryGrouped);
                    }
                }
            }
        }

        // Secondary axes
        if (secondarySeries.Count > 0)
        {
            // When rct is false, no shared range was built, so the secondary value axis gets its
            // own extent and ticks here.
            if (!context.rct)
            {
                double secondaryLow;
                double secondaryHigh;
                bool secondaryRange = ComputeExtent(secondarySeries.ᜏ(), out secondaryLow, out secondaryHigh, context.ᜦ());
                ᜀ(render, context.ᜦ(), secondaryHigh, secondaryLow, secondaryRange, context.ᜦ().ttd, secondaryFirst.pac(), plot, secondaryGrouped, secondarySeries.ᜁ(0));
            }
            ᜀ(context.ᜦ(), secondarySeries);
            // When rde().tti is true, rdf() takes rde()'s tick list and four of its values instead
            // of exporting its own, so both category axes show the same ticks.
            if (context.rde().tti)
            {
                context.rdf().ttd = context.rde().ttd;
                context.rdf().ᜁ(context.rde().__n353581f5e56762bc03effb33());
                context.rdf().ᜀ(context.rde().__n9ba8e90e2376b82eff7294a5());
                context.rdf().ᜆ(context.rde().ᜈ());
                context.rdf().ᜈ(context.rde().__n01485efd6a05ab365aec7ee8());
            }
            else
            {
                ExportRange(render, context.rdf(), context.rdf().ttd, plot, secondaryFirst.pac(), secondarySeries, secondaryGrouped);
            }
            ᜀ(context.rdf(), secondarySeries);
            // The secondary axes follow the same guards as the primary ones, each on its own ᜥ()
            // flag, and axesHidden again stops the category side.
            if (!RenderDefaults.IsNonEmpty(plot) && context.ᜦ().ᜥ() && secondaryFirst.pac() != spr‿.Type57 && secondaryFirst.pac() != spr‿.Type59)
            {
                ResolveTiming(context.ᜦ(), context.rdf(), secondarySeries, context);
                Size secondaryValueSize = IndexMath.ᜁ(render, context.ᜦ(), secondaryFirst, secondaryGrouped);
                RotateTextShape(context.ᜦ(), secondaryGrouped);
                SizeF secondaryValueAvailable = new SizeF(initialPlot.Width, initialPlot.Height);
                Size secondaryValueMargin = context.ᜦ().ᜄ().ᜀ(secondaryValueAvailable);
                ApplyMargins(context, render, context.ᜦ(), secondaryValueSize, secondaryValueMargin, ref plot, secondaryGrouped);
            }
            if (!RenderDefaults.IsNonEmpty(plot) && !axesHidden && context.rdf().ᜥ() && secondaryFirst.pac() != spr‿.Type57 && secondaryFirst.pac() != spr‿.Type59)
            {
                ResolveTiming(context.rdf(), context.ᜦ(), secondarySeries, context);
                Size secondaryCategorySize = IndexMath.ᜀ(render, context.rdf(), plot, canvas, secondaryDepth, secondaryGrouped, secondaryFirst);
                int secondaryCategoryExtent = (int)(context.rdf().ᜆ().ᜀ() + context.rdf().ᜅ() + context.rdf().ttx() + 0.5);
                if (secondaryFirst.pac() == spr‿.Type60 || secondaryFirst.pac() == spr‿.ᜌ)
                {
                    RotateTextShape(context.rde(), secondaryGrouped);
                    SizeF secondaryCategoryAvailable = new SizeF(initialPlot.Width, initialPlot.Height);
                    Size secondaryTitleBlock = context.rde().ᜄ().ᜀ(secondaryCategoryAvailable);
                    secondaryCategoryExtent += secondaryTitleBlock.Height;
                }
                // rdf().tte is set to 0 when it matches the primary axis it would line up with,
                // unless it is 3. That primary axis is rdh() when the orientations differ and
                // rde() when they match.
                if (primaryGrouped != secondaryGrouped)
                {
                    if (context.rdf().tte != 3 && context.rdf().tte == context.rdh().tte)
                    {
                        context.rdf().tte = 0;
                    }
                }
                else if (context.rdf().tte != 3 && context.rdf().tte == context.rde().tte)
                {
                    context.rdf().tte = 0;
                }
                ArrangeDock(context, render, context.rdf(), secondaryCategorySize, secondaryCategoryExtent, ref plot, secondaryGrouped, showDataTable);
            }
        }

        // Margins of the primary value axis
        if (!RenderDefaults.IsNonEmpty(plot) && context.rdh().ᜥ() && context.rdh().__n6235e2d6b703075f237d6e78() != VisibilityState.ᜃ && primaryFirst.pac() != spr‿.Type57 && primaryFirst.pac() != spr‿.Type59)
        {
            // ttb and ttc act as start and end margins. When grouped they apply left and right;
            // otherwise the end margin applies at the top and the start margin at the bottom.
            IndexMath.ᜀ(render, context.rdh(), primaryFirst, primaryGrouped);
            float valueMarginStart = context.rdh().ttb;
            float valueMarginEnd = context.rdh().ttc;
            if (primaryGrouped)
            {
                if (context.ᝄ().ᜢ())
                {
                    // Example: with initialPlot.X at 20, plot.X at 30 and a start margin of 25,
                    // the gap is 10, so plot moves right by 15 and loses 15 in width.
                    if (plot.X - initialPlot.X < valueMarginStart)
                    {
                        int shift = (int)(valueMarginStart - (plot.X - initialPlot.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }
                    if (initialPlot.Right - plot.Right < valueMarginEnd)
                    {
                        int shift = (int)(valueMarginEnd - (initialPlot.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
                else
                {
                    // Without ᝄ().ᜢ(), a missing margin makes the outer rectangle wider (rcx, rcz)
                    // and leaves plot unchanged.
                    if (plot.X - context.rcx < valueMarginStart)
                    {
                        int shift = (int)(valueMarginStart - (plot.X - context.rcx));
                        context.rcx -= shift;
                        context.rcz += shift;
                    }
                    if (context.rcx + context.rcz - plot.Right < valueMarginEnd)
                    {
                        int shift = (int)(valueMarginEnd - (context.rcx + context.rcz - plot.Right));
                        context.rcz += shift;
                    }
                }
            }
            else if (context.ᝄ().ᜢ())
            {
                if (plot.Y - initialPlot.Y < valueMarginEnd)
                {
                    int shift = (int)(valueMarginEnd - (plot.Y - initialPlot.Y));
                    plot.Y += shift;
                    plot.Height -= shift;
                }
                if (initialPlot.Bottom - plot.Bottom < valueMarginStart)
                {
                    int shift = (int)(valueMarginStart - (initialPlot.Bottom - plot.Bottom));
                    plot.Height -= shift;
                }
            }
            else
            {
                // Vertical form of the same rule: a short top gap moves rcy up and adds to rda,
                // and a short bottom gap adds only to rda.
                if (plot.Y - context.rcy < valueMarginEnd)
                {
                    int shift = (int)(valueMarginEnd - (plot.Y - context.rcy));
                    context.rcy -= shift;
                    context.rda += shift;
                }
                if (context.rcy + context.rda - plot.Bottom < valueMarginStart)
                {
                    int shift = (int)(valueMarginStart - (context.rcy + context.rda - plot.Bottom));
                    context.rda += shift;
                }
            }
        }

        // Margins of the primary category axis
        if (!RenderDefaults.IsNonEmpty(plot) && context.rde().ᜥ() && context.rde().__n6235e2d6b703075f237d6e78() != VisibilityState.ᜃ && primaryFirst.pac() != spr‿.Type57 && primaryFirst.pac() != spr‿.Type59 && (context.rde().ttb > 0f || context.rde().ttc > 0f))
        {
            float categoryMarginStart = context.rde().ttb;
            float categoryMarginEnd = context.rde().ttc;
            if (primaryGrouped)
            {
                if (context.ᝄ().ᜢ())
                {
                    if (plot.Y - initialPlot.Y < categoryMarginEnd)
                    {
                        int shift = (int)(categoryMarginEnd - (plot.Y - initialPlot.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }
                    if (initialPlot.Bottom - plot.Bottom < categoryMarginStart)
                    {
                        int shift = (int)(categoryMarginStart - (initialPlot.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
                else
                {
                    if (plot.Y - context.rcy < categoryMarginEnd)
                    {
                        int shift = (int)(categoryMarginEnd - (plot.Y - context.rcy));
                        context.rcy -= shift;
                        context.rda += shift;
                    }
                    if (context.rcy + context.rda - plot.Bottom < categoryMarginStart)
                    {
                        int shift = (int)(categoryMarginStart - (context.rcy + context.rda - plot.Bottom));
                        context.rda += shift;
                    }
                }
            }
            else if (context.ᝄ().ᜢ())
            {
                if (plot.X - initialPlot.X < categoryMarginStart)
                {
                    int shift = (int)(categoryMarginStart - (plot.X - initialPlot.X));
                    plot.X += shift;
                    plot.Width -= shift;
                }
                if (initialPlot.Right - plot.Right < categoryMarginEnd)
                {
                    int shift = (int)(categoryMarginEnd - (initialPlot.Right - plot.Right));
                    plot.Width -= shift;
                }
            }
            else
            {
                if (plot.X - context.rcx < categoryMarginStart)
                {
                    int shift = (int)(categoryMarginStart - (plot.X - context.rcx));
                    context.rcx -= shift;
                    context.rcz += shift;
                }
                if (context.rcx + context.rcz - plot.Right < categoryMarginEnd)
                {
                    int shift = (int)(categoryMarginEnd - (context.rcx + context.rcz - plot.Right));
                    context.rcz += shift;
                }
            }
        }

        // Margins of the secondary axes
        if (secondarySeries.Count > 0)
        {
            // Secondary margins apply only when ᝄ().ᜢ() is true. Half the axis's tsx, or tsy, is
            // kept on both sides. For example, tsx of 30 keeps at least 15 on each side.
            if (!RenderDefaults.IsNonEmpty(plot) && context.ᝄ().ᜢ() && context.ᜦ().ᜥ() && context.ᜦ().__n6235e2d6b703075f237d6e78() != VisibilityState.ᜃ && secondaryFirst.pac() != spr‿.Type57 && secondaryFirst.pac() != spr‿.Type59)
            {
                if (secondaryGrouped)
                {
                    float halfWidth = context.ᜦ().tsx / 2f;
                    if (plot.X - initialPlot.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plot.X - initialPlot.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }
                    if (initialPlot.Right - plot.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (initialPlot.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = context.ᜦ().tsy / 2f;
                    if (plot.Y - initialPlot.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plot.Y - initialPlot.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }
                    if (initialPlot.Bottom - plot.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (initialPlot.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
            }
            // The secondary category margin uses the other dimension: tsy when grouped and tsx
            // otherwise.
            if (!RenderDefaults.IsNonEmpty(plot) && context.ᝄ().ᜢ() && context.rdf().ᜥ() && context.rdf().__n6235e2d6b703075f237d6e78() != VisibilityState.ᜃ && secondaryFirst.pac() != spr‿.Type57 && secondaryFirst.pac() != spr‿.Type59 && (context.rdf().ttb > 0f || context.rdf().ttc > 0f))
            {
                if (secondaryGrouped)
                {
                    float halfHeight = context.rdf().tsy / 2f;
                    if (plot.Y - initialPlot.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plot.Y - initialPlot.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }
                    if (initialPlot.Bottom - plot.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (initialPlot.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
                else
                {
                    float halfWidth = context.rdf().tsx / 2f;
                    if (plot.X - initialPlot.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plot.X - initialPlot.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }
                    if (initialPlot.Right - plot.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (initialPlot.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
            }
        }

        // When IsNonEmpty(plot) returns true, the plot is stored without clipping and the legend
        // entries are not laid out. Otherwise it is clipped, stored, and then passed to
        // LayoutLegendEntries, which can still change it by reference before it goes into ᝄ().fjl.
        if (RenderDefaults.IsNonEmpty(plot))
        {
            context.ᜀ(new RectangleF(plot.X, plot.Y, plot.Width, plot.Height));
        }
        else
        {
            ClipToBounds(context, ref plot);
            context.ᜀ(new RectangleF(plot.X, plot.Y, plot.Width, plot.Height));
            LayoutLegendEntries(render, context, primaryFirst, secondaryFirst, ref plot);
        }
        context.ᝄ().fjl = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        Rectangle outerBounds = new Rectangle(context.rcx, context.rcy, context.rcz, context.rda);
        // When the table was added to the outer rectangle, it is taken back out here, less
        // ColumnWidth, before the titles are snapped to that rectangle.
        if (context.__ne22aa5195d3e052c35b9387e() && context.ᜠ() && showDataTable && tableHeight != 0)
        {
            outerBounds.Height -= tableHeight - ColumnWidth;
        }
        // Axis titles snap to the outer rectangle only when ᝄ().ᜢ() is false.
        if (!RenderDefaults.IsNonEmpty(plot) && !context.ᝄ().ᜢ())
        {
            if (context.rde().ᜫ().ᜉ())
            {
                SnapToEdge(context.rde(), outerBounds, primaryGrouped);
            }
            if (context.rdf().ᜫ().ᜉ() && secondarySeries.Count > 0)
            {
                SnapToEdge(context.rdf(), outerBounds, secondaryGrouped);
            }
            if (context.rdh().ᜫ().ᜉ())
            {
                SnapToEdge(context.rdh(), outerBounds, primaryGrouped);
            }
            if (context.ᜦ().ᜫ().ᜉ() && secondarySeries.Count > 0)
            {
                SnapToEdge(context.ᜦ(), outerBounds, secondaryGrouped);
            }
        }
        // fkb() is called before fjk is read, here and again before the axis lines, and the titles
        // are then positioned within that rectangle.
        context.ᝄ().fkb();
        Rectangle plotBounds = context.ᝄ().fjk;
        if (!RenderDefaults.IsNonEmpty(plot) && context.rde().ᜫ().ᜉ())
        {
            PositionWithin(context.rde(), primaryGrouped, plotBounds);
        }
        if (!RenderDefaults.IsNonEmpty(plot) && context.rdh().ᜫ().ᜉ())
        {
            PositionWithin(context.rdh(), primaryGrouped, plotBounds);
        }
        if (!RenderDefaults.IsNonEmpty(plot) && context.rdf().ᜫ().ᜉ() && secondarySeries.Count > 0)
        {
            PositionWithin(context.rdf(), secondaryGrouped, plotBounds);
        }
        if (!RenderDefaults.IsNonEmpty(plot) && context.ᜦ().ᜫ().ᜉ() && secondarySeries.Count > 0)
        {
            PositionWithin(context.ᜦ(), secondaryGrouped, plotBounds);
        }

        // Relayout of crowded value labels
        if (context.ᝄ().ᜢ() && context.rdh().ᜥ() && primaryFirst.pac() != spr‿.Type57 && primaryFirst.pac() != spr‿.Type59)
        {
            int finalLabelLength = MeasureAxisLabel(render, context.rdh(), primaryGrouped, primaryFirst, plot);
            int finalAvailableLength = primaryGrouped ? plot.Width : plot.Height;
            if (valueOption1 && context.rdh().ttd.Count > 3 && finalLabelLength > finalAvailableLength && finalAvailableLength != 0)
            {
                double extentBefore = context.rdh().__n353581f5e56762bc03effb33();
                context.rdh().ttd.Clear();
                context.rdh().ᜃ(valueOption1);
                context.rdh().ᜆ(valueOption2);
                context.rdh().ᜀ(valueOption3);
                context.rdh().ᜁ(valueOption4);
                ᜀ(render, context.rdh(), rangeHigh, rangeLow, rangeFlag, context.rdh().ttd, primaryFirst.pac(), plot, primaryGrouped, primaryFirst);
                if (context.rdh().__n353581f5e56762bc03effb33() > extentBefore)
                {
                    IndexMath.ᜁ(render, context.rdh(), primaryFirst, primaryGrouped);
                }
            }
        }

        // Relayout of crowded category labels
        if (context.ᝄ().ᜢ() && context.rde().ᜥ() && primaryFirst.pac() == spr‿.Type60)
        {
            // Only Type60 gets the category check. The length is always measured with true, while
            // the room is chosen by primaryGrouped. A rebuild restores the four category options
            // and exports again over the primary group.
            int categoryLabelLength = MeasureAxisLabel(render, context.rde(), true, primaryFirst, plot);
            int categoryAvailableLength = primaryGrouped ? plot.Width : plot.Height;
            if (categoryOption1 && context.rde().ttd.Count > 3 && categoryLabelLength > categoryAvailableLength && categoryAvailableLength != 0)
            {
                context.rde().ttd.Clear();
                context.rde().ᜃ(categoryOption1);
                context.rde().ᜆ(categoryOption2);
                context.rde().ᜀ(categoryOption3);
                context.rde().ᜁ(categoryOption4);
                ExportRange(render, context.rde(), context.rde().ttd, plot, primaryFirst.pac(), primarySeries, primaryGrouped);
            }
        }

        // FitAxisRange gets the range saved before any rebuild and the final plot width, and runs
        // only when the primary group is grouped and valueOption1 is set.
        if (primaryGrouped && valueOption1)
        {
            FitAxisRange(context.rdh(), savedHigh, savedLow, context.__n8b3ded6986c981496ff2e029(), (float)plot.Width, primaryGrouped, series.ᜁ(0), valueOption3, valueOption4, valueOption1);
        }
        if (IsPairedChar(context.__n8b3ded6986c981496ff2e029()))
        {
            ChartLayout.ᜀ(render, series, plot, series.ᜐ(), categoryOption1, categoryOption2, categoryOption3, categoryOption4, valueOption1, valueOption2, valueOption3, valueOption4);
        }

        // Axis lines
        context.ᝄ().fkb();
        plot = context.ᝄ().fjk;
        // Positions across and along the plot come from the primary axes. The secondary axis lines
        // below reuse valueX, valueY, categoryY and categoryX.
        float valueX = InterpolateValue(context.rdh(), plot.X, plot.Width, primaryGrouped);
        InterpolateValue(context.ᜦ(), plot.X, plot.Width, secondaryGrouped);
        float valueY = InterpolateValue(context.rdh(), plot.Y, plot.Height, primaryGrouped);
        InterpolateValue(context.ᜦ(), plot.Y, plot.Height, secondaryGrouped);
        float categoryY = InterpolateValue(context.rde(), plot.Y, plot.Height, primaryGrouped, primarySeries);
        InterpolateValue(context.rdf(), plot.Y, plot.Height, secondaryGrouped, secondarySeries);
        float categoryX;
        // For ᜌ and Type60, the category X position is interpolated with the opposite orientation
        // flag and without the series list.
        if (primaryFirst.pac() == spr‿.ᜌ || primaryFirst.pac() == spr‿.Type60)
        {
            categoryX = InterpolateValue(context.rde(), plot.X, plot.Width, !primaryGrouped);
        }
        else
        {
            categoryX = InterpolateValue(context.rde(), plot.X, plot.Width, primaryGrouped, primarySeries);
        }
        if (secondaryFirst.pac() == spr‿.ᜌ || secondaryFirst.pac() == spr‿.Type60)
        {
            InterpolateValue(context.rdf(), plot.X, plot.Width, !secondaryGrouped);
        }
        else
        {
            InterpolateValue(context.rdf(), plot.X, plot.Width, secondaryGrouped, secondarySeries);
        }

        // When grouped, the rde() line is vertical at valueX from top to bottom; otherwise it is
        // horizontal at valueY. ᜐ() decides which endpoint goes to ᜀ and which to ᜁ.
        if (primaryGrouped)
        {
            PointF categoryStart = new PointF(valueX, plot.Y);
            PointF categoryEnd = new PointF(valueX, plot.Bottom);
            if (context.rde().ᜐ())
            {
                context.rde().ᜀ(categoryStart);
                context.rde().ᜁ(categoryEnd);
            }
            else
            {
                context.rde().ᜀ(categoryEnd);
                context.rde().ᜁ(categoryStart);
            }
        }
        else
        {
            PointF categoryStart = new PointF(plot.X, valueY);
            PointF categoryEnd = new PointF(plot.Right, valueY);
            if (context.rde().ᜐ())
            {
                context.rde().ᜀ(categoryEnd);
                context.rde().ᜁ(categoryStart);
            }
            else
            {
                context.rde().ᜀ(categoryStart);
                context.rde().ᜁ(categoryEnd);
            }
        }
        if (secondaryGrouped)
        {
            PointF secondaryCategoryStart = new PointF(valueX, plot.Y);
            PointF secondaryCategoryEnd = new PointF(valueX, plot.Bottom);
            if (context.rdf().ᜐ())
            {
                context.rdf().ᜀ(secondaryCategoryStart);
                context.rdf().ᜁ(secondaryCategoryEnd);
            }
            else
            {
                context.rdf().ᜀ(secondaryCategoryEnd);
                context.rdf().ᜁ(secondaryCategoryStart);
            }
        }
        else
        {
            PointF secondaryCategoryStart = new PointF(plot.X, valueY);
            PointF secondaryCategoryEnd = new PointF(plot.Right, valueY);
            if (context.rdf().ᜐ())
            {
                context.rdf().ᜀ(secondaryCategoryEnd);
                context.rdf().ᜁ(secondaryCategoryStart);
            }
            else
            {
                context.rdf().ᜀ(secondaryCategoryStart);
                context.rdf().ᜁ(secondaryCategoryEnd);
            }
        }
        // The rdh() line is perpendicular to rde(): horizontal at categoryY when grouped, vertical
        // at categoryX otherwise. Its endpoint order flips with ᜐ() in the opposite sense to
        // rde()'s in each orientation.
        if (primaryGrouped)
        {
            PointF valueStart = new PointF(plot.X, categoryY);
            PointF valueEnd = new PointF(plot.Right, categoryY);
            if (context.rdh().ᜐ())
            {
                context.rdh().ᜀ(valueEnd);
                context.rdh().ᜁ(valueStart);
            }
            else
            {
                context.rdh().ᜀ(valueStart);
                context.rdh().ᜁ(valueEnd);
            }
        }
        else
        {
            PointF valueStart = new PointF(categoryX, plot.Y);
            PointF valueEnd = new PointF(categoryX, plot.Bottom);
            if (context.rdh().ᜐ())
            {
                context.rdh().ᜀ(valueStart);
                context.rdh().ᜁ(valueEnd);
            }
            else
            {
                context.rdh().ᜀ(valueEnd);
                context.rdh().ᜁ(valueStart);
            }
        }
        if (secondaryGrouped)
        {
            PointF secondaryValueStart = new PointF(plot.X, categoryY);
            PointF secondaryValueEnd = new PointF(plot.Right, categoryY);
            if (context.ᜦ().ᜐ())
            {
                context.ᜦ().ᜀ(secondaryValueEnd);
                context.ᜦ().ᜁ(secondaryValueStart);
            }
            else
            {
                context.ᜦ().ᜀ(secondaryValueStart);
                context.ᜦ().ᜁ(secondaryValueEnd);
            }
        }
        else
        {
            PointF secondaryValueStart = new PointF(categoryX, plot.Y);
            PointF secondaryValueEnd = new PointF(categoryX, plot.Bottom);
            if (context.ᜦ().ᜐ())
            {
                context.ᜦ().ᜀ(secondaryValueStart);
                context.ᜦ().ᜁ(secondaryValueEnd);
            }
            else
            {
                context.ᜦ().ᜀ(secondaryValueEnd);
                context.ᜦ().ᜁ(secondaryValueStart);
            }
        }

        // The sides are arranged last, and rdb is set to true only after every placement above has
        // finished.
        ArrangeAllSides(context);
        context.rdb = true;
    }
}
