/*
 * Lays out a chart in place: it validates the series, splits them into a primary and a secondary
 * group, and then places each element into one shared rectangle, `bounds`. That rectangle starts
 * as the full drawing area. It then shrinks in a fixed order: chart title, legend, axis titles,
 * plot area, data table, axis labels, axis margins and series labels. `primaryAnchored` and
 * `secondaryAnchored` choose the orientation of every strip carved from it, so title areas,
 * margins and axis line endpoints switch between horizontal and vertical together. After the
 * rectangle is final, tick counts are reduced where labels do not fit, and the axis line endpoints
 * are computed from `source.ᝁ().ozq`.
 */
using System.Collections;
using System.Drawing;

internal partial class AxisLayoutEngine
{
    /// <summary>
    /// Works entirely on `source` and returns nothing. It exits early on empty input and throws
    /// `ArgumentException` when `ExtractRecordSummary` reports a problem. On success it ends by
    /// setting `source.pch`, so that flag is only set after every layout step has run.
    /// </summary>
    internal static void Arrange(SeriesSource source)
    {
        RenderContext2 context = source.ᜢ();
        sprᰯ series = source.ᜧ();
        // There are two early exits: `source.ᜧ()` has no entries, or `ᜃ` over its `ᜎ()` list gives
        // zero. In either case nothing below runs, and `pch` is not set.
        if (source.ᜧ().Count == 0)
        {
            return;
        }
        if (ᜃ((IList)source.ᜧ().ᜎ()) == 0)
        {
            return;
        }
        // Any non-empty text returned here is used as the exception message. That aborts the
        // layout before the grouping and placement steps below run.
        string error = ExtractRecordSummary(source);
        if (error != "")
        {
            throw new System.ArgumentException(error);
        }

        // Each item goes to exactly one group, decided by `ᝃ()`. Any value other than
        // `AxisKind2.None2` sends it to `secondary`; `None2` sends it to `primary`. Both groups
        // are new `sprᰯ` instances built from `source`, and items are added in the order of
        // `series`.
        sprᰯ primary = new sprᰯ(source);
        sprᰯ secondary = new sprᰯ(source);
        foreach (sprᾪ item in series)
        {
            if (item.ᝃ() != AxisKind2.None2)
            {
                secondary.ᜀ(item);
            }
            else
            {
                primary.ᜀ(item);
            }
        }

        // Setting `ico` on both `ᜱ()` and `ᜑ()` has effects further down. `ᜑ().ico` makes the
        // primary category layout use the whole `series` list and makes the secondary category
        // axis copy its settings. `ᜱ().ico` gates the extra step just below.
        if (!source.__nd1d331877692f8f41256dc49().ᜉ() && ValidateSeparators(source))
        {
            source.ᜱ().ico = true;
            source.ᜑ().ico = true;
        }
        // `DistributeCells` and `ArrangeAllSides` run before the `ᜮ()` lists are checked, so the
        // `ttx`/`tty` flags reflect the state after those calls. Both flags are only ever set to
        // true here, never cleared.
        DistributeCells(source, primary, secondary);
        ArrangeAllSides(source);
        if (source.ᜮ().ᜀ().Count > 0)
        {
            source.ᜧ().ttx = true;
        }
        if (source.ᜮ().ᜁ().Count > 0)
        {
            source.ᜧ().tty = true;
        }
        // The `ᜃ()` result feeds `ᜁ` through `ᜂ` and then `ᜀ` through `AllElementsUnset`. The
        // `ᜍ()` result takes the opposite pairing, `ᜀ` through `ᜂ` and then `ᜁ` through
        // `AllElementsUnset`.
        source.ᜧ().ᜁ(ᜂ(source.ᜧ().ᜃ()));
        source.ᜧ().ᜀ(ᜂ(source.ᜧ().ᜍ()));
        source.ᜧ().ᜀ(AllElementsUnset(source.ᜧ().ᜃ()));
        source.ᜧ().ᜁ(AllElementsUnset(source.ᜧ().ᜍ()));
        if (source.ᜱ().ico)
        {
            ᜀ(source.__nd1d331877692f8f41256dc49(), source.ᜃ());
            ᜀ(source);
        }

        // Pruning and the logarithmic trend are applied per group, each with its own axis pair.
        // The primary group is paired with `ᜑ()` and `ᜰ()`, the secondary group with `ᜱ()` and
        // `ᜣ()`.
        ChartRenderer.PruneEntries(source.ᜑ(), source.ᜧ().ᜅ(), primary);
        ChartRenderer.PruneEntries(source.ᜱ(), source.ᜧ().ᜊ(), secondary);
        // The primary list is read at index 0 when it has entries; with no primary series the
        // same placeholder as for the secondary group stands in.
        sprᾪ primaryFirst = primary.Count > 0 ? primary.ᜁ(0) : new sprᾪ(source, null, TokenKind.Unspecified);
        // Starting with a placeholder built from a null and `TokenKind.Unspecified` means
        // `secondaryFirst` is never null. Every later `hiq()` and `hix()` call on it works even
        // when the secondary group is empty.
        sprᾪ secondaryFirst = new sprᾪ(source, null, TokenKind.Unspecified);
        if (secondary.Count > 0)
        {
            secondaryFirst = (sprᾪ)secondary.ᜀ(0);
        }
        ChartRenderer.ApplyLogarithmicTrend(source.ᜑ(), source.ᜰ(), primary, primaryFirst);
        ChartRenderer.ApplyLogarithmicTrend(source.ᜱ(), source.ᜣ(), secondary, secondaryFirst);
        // Anchoring is decided from the first item of each group only. It flips strip orientation
        // everywhere below. For example, a non-anchored category title gets a wide strip of 90%
        // width by 20% height, while an anchored one gets 20% width by 90% height.
        bool primaryAnchored = IsAnchorValue(primaryFirst.hiq());
        bool secondaryAnchored = IsAnchorValue(secondaryFirst.hiq());
        ᜀ(source, primaryAnchored, secondaryAnchored);
        // The plain-formula result is stored on `pck()` and also widens the condition for using
        // the full legend layout below.
        bool plainFormula = AxisLabelLayout.IsPlainFormula(source);
        source.pck().vbw = plainFormula;
        ᜉ(source);
        // `bounds` starts as the whole drawing area inset by `fix` on every side. For example,
        // with `ᜟ()` = 600, a height of 400 and `fix` = 5, it is (5, 5, 590, 390). Every later
        // block only moves it inward.
        Rectangle bounds = new Rectangle(fix, fix, source.ᜟ() - fix * 2, source.__nf1d07b80994e46a0992108fb() - fix * 2);

        // Chart title
        if (source.pcl().ᜈ())
        {
            // The title may use up to 80% of the width and half of the height. With `bounds` of
            // 590×390 the limit is 472×195.
            SizeF titleArea = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.5f);
            Size titleSize = SizeAdjuster.ᜀ(context, source.pcl(), titleArea);
            // The title is centred on the full width `ᜟ()`, not on `bounds`. With `ᜟ()` = 600 and
            // a title 200 wide, X = 200.
            source.pcl().ᜀ().ozr.X = (source.ᜟ() - titleSize.Width) / 2;
            source.pcl().ᜀ().ozr.Y = fix;
            source.pcl().ᜀ().ozr.Size = titleSize;
            // Y moves down and Height shrinks by the same amount, so `bounds.Bottom` stays where
            // it was and the title plus a `CompletedCount` gap is removed from the top.
            bounds.Y += titleSize.Height + CompletedCount;
            bounds.Height -= titleSize.Height + CompletedCount;
        }

        // Legend
        if (source.__nb90eea43b1018d208bd0d121())
        {
            // The full legend layout is used only when there is no secondary series and the first
            // primary item is `Automatic2`, `Image2` or a plain formula. Every other case calls
            // `ᜅ(source)` and then the compact legend placement.
            if (secondary.Count == 0 && (primaryFirst.hiq() == TokenKind.Automatic2 || primaryFirst.hiq() == TokenKind.Image2 || plainFormula))
            {
                sprᾪ legendSource = primaryFirst;
                if (primaryFirst.ᝉ() == TokenKind.Image2 || primaryFirst.ᝉ() == TokenKind.Chart)
                {
                    // The scan starts at index 1 and switches `legendSource` to
                    // `source.ᜧ().ᜁ(index)` whenever that entry's `ᜋ()` list is longer than the
                    // current `legendSource.ᜐ()`. A null on either side skips the entry. Each
                    // later entry is compared against the latest pick.
                    for (int index = 1; index < source.ᜧ().Count; index++)
                    {
                        if (source.ᜧ().ᜀ(index).ᜋ() != null && legendSource.ᜐ() != null && source.ᜧ().ᜀ(index).ᜋ().Count > legendSource.ᜐ().Count)
                        {
                            legendSource = source.ᜧ().ᜁ(index);
                        }
                    }
                }
                // Both legend placements take `bounds` by `ref` and can reduce it.
                AxisLabelLayout.PositionLegend(context, source.pck(), legendSource, ref bounds);
            }
            else
            {
                ᜅ(source);
                AxisLabelLayout.PositionLegendCompact(context, source.pck(), ref bounds);
            }
        }

        // Axis titles
        if (source.ᜑ().ᜫ().ᜈ())
        {
            ApplyLeftDock(source.ᜑ(), primaryAnchored);
            SizeF categoryTitleArea;
            if (!primaryAnchored)
            {
                categoryTitleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                categoryTitleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            Size categoryTitleSize = SizeAdjuster.ᜀ(context, source.ᜑ().ᜫ(), categoryTitleArea);
            // `ici` on the category axis is cleared when exactly one of two things holds: the
            // value axis kind is `ValueType.Fixed`, or its `ᜐ()` is true. When both hold or
            // neither does, `ici` keeps its earlier value.
            if (source.ᜰ().ᜃ() == ValueType.Fixed)
            {
                if (!source.ᜰ().ᜐ())
                {
                    source.ᜑ().ici = false;
                }
            }
            else if (source.ᜰ().ᜐ())
            {
                source.ᜑ().ici = false;
            }
            // `PlaceDockedControl` takes `bounds` by `ref`, so the axis title's strip is taken
            // from the rectangle before the next title is sized.
            PlaceDockedControl(source.ᜑ(), ref bounds, primaryAnchored, categoryTitleSize);
        }
        if (source.ᜰ().ᜫ().ᜈ())
        {
            ApplyLeftDock(source.ᜰ(), primaryAnchored);
            SizeF valueTitleArea;
            if (primaryAnchored)
            {
                valueTitleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                valueTitleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            Size valueTitleSize = SizeAdjuster.ᜀ(context, source.ᜰ().ᜫ(), valueTitleArea);
            // Mirrors the category title rule with the roles swapped: `ᜰ().ici` is cleared when
            // exactly one of `ᜑ()` being `Fixed` and `ᜑ().ᜐ()` holds.
            if (source.ᜑ().ᜃ() == ValueType.Fixed)
            {
                if (!source.ᜑ().ᜐ())
                {
                    source.ᜰ().ici = false;
                }
            }
            else if (source.ᜑ().ᜐ())
            {
                source.ᜰ().ici = false;
            }
            PlaceDockedControl(source.ᜰ(), ref bounds, primaryAnchored, valueTitleSize);
        }
        // Secondary axis titles are only placed when the secondary group has items, even if the
        // title itself is set.
        if (source.ᜱ().ᜫ().ᜈ() && secondary.Count > 0)
        {
            ApplyLeftDock(source.ᜱ(), secondaryAnchored);
            SizeF secondaryCategoryTitleArea;
            if (!secondaryAnchored)
            {
                secondaryCategoryTitleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                secondaryCategoryTitleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            Size secondaryCategoryTitleSize = SizeAdjuster.ᜀ(context, source.ᜱ().ᜫ(), secondaryCategoryTitleArea);
            // Unlike the primary axes, the secondary `ici` is always assigned here. It is the
            // opposite of the primary axis that shares its orientation: the value axis `ᜰ()` when
            // anchoring differs, otherwise the category axis `ᜑ()`.
            if (primaryAnchored != secondaryAnchored)
            {
                source.ᜱ().ici = !source.ᜰ().ici;
            }
            else
            {
                source.ᜱ().ici = !source.ᜑ().ici;
            }
            PlaceDockedControl(source.ᜱ(), ref bounds, secondaryAnchored, secondaryCategoryTitleSize);
        }
        if (source.ᜣ().ᜫ().ᜈ() && secondary.Count > 0)
        {
            ApplyLeftDock(source.ᜣ(), secondaryAnchored);
            SizeF secondaryValueTitleArea;
            if (secondaryAnchored)
            {
                secondaryValueTitleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                secondaryValueTitleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            Size secondaryValueTitleSize = SizeAdjuster.ᜀ(context, source.ᜣ().ᜫ(), secondaryValueTitleArea);
            // Same rule as the secondary category title: when anchoring differs, the primary axis
            // with the same orientation is `ᜑ()`, otherwise it is `ᜰ()`.
            if (primaryAnchored != secondaryAnchored)
            {
                source.ᜣ().ici = !source.ᜑ().ici;
            }
            else
            {
                source.ᜣ().ici = !source.ᜰ().ici;
            }
            PlaceDockedControl(source.ᜣ(), ref bounds, secondaryAnchored, secondaryValueTitleSize);
        }

        // Plot area
        if (source.ᝁ().ᜡ())
        {
            // When `ᝁ().ᜡ()` is true, the plot rectangle follows the space left in `bounds`,
            // shifted up and left by `FailedCount`. Otherwise the stored rectangle of `ᝁ()`
            // decides `bounds`, as in the branch below.
            source.ᜀ(new Rectangle(bounds.X - FailedCount, bounds.Y - FailedCount, ChartRenderer.RoundHalfUp(bounds.Width), ChartRenderer.RoundHalfUp(bounds.Height)));
        }
        else
        {
            source.ᜀ(source.ᝁ().ᜎ());
            source.pcb = source.ᝁ().ᜎ();
            Rectangle origin = source.ᝁ().ᜎ();
            // A negative Y is folded into the value read from `__ne22aa…`, and then Y is reset to
            // 0. For example, with top 100 and Y −20, `ᜂ(80)` is called.
            if (origin.Y < 0)
            {
                ShapeModel shape = source.ᝁ();
                int top = shape.__ne22aa5195d3e052c35b9387e();
                origin = source.ᝁ().ᜎ();
                shape.ᜂ(top + origin.Y);
                source.ᝁ().ᜃ(0);
            }
            origin = source.ᝁ().ᜎ();
            if (origin.X < 0)
            {
                // Same folding for a negative X, using the value from `__n01485…`. For example,
                // with left 50 and X −10, `ᜆ(40)` is called.
                ShapeModel shape = source.ᝁ();
                int left = shape.__n01485efd6a05ab365aec7ee8();
                origin = source.ᝁ().ᜎ();
                shape.ᜆ(left + origin.X);
                source.ᝁ().ᜄ(0);
            }
            // Keeps the sum of position and extent at or below 4000. For example, 3900 + 300 =
            // 4200 is over the limit, so `ᜆ(3700)` is called.
            if (source.ᝁ().__n01485efd6a05ab365aec7ee8() + source.ᝁ().ᜠ() > 4000)
            {
                source.ᝁ().ᜆ(4000 - source.ᝁ().ᜠ());
            }
            if (source.ᝁ().__ne22aa5195d3e052c35b9387e() + source.ᝁ().ᜟ() > 4000)
            {
                source.ᝁ().ᜂ(4000 - source.ᝁ().ᜟ());
            }
            // `bounds` is taken from the shape and inset by `FailedCount`, then trimmed so its
            // right and bottom edges plus `FailedCount` stay inside `ᜟ()` and the height. For
            // example, with `ᜟ()` = 600, `FailedCount` = 2, X = 10 and width 600, Right + 2 = 612
            // is too far, so Width becomes 588.
            bounds.X = source.ᝁ().paf();
            bounds.Y = source.ᝁ().pag();
            bounds.Width = source.ᝁ().ᜆ();
            bounds.Height = source.ᝁ().pae();
            bounds.X += FailedCount;
            bounds.Y += FailedCount;
            if (bounds.Right + FailedCount > source.ᜟ())
            {
                bounds.Width = source.ᜟ() - FailedCount - bounds.X;
            }
            if (bounds.Bottom + FailedCount > source.__nf1d07b80994e46a0992108fb())
            {
                bounds.Height = source.__nf1d07b80994e46a0992108fb() - FailedCount - bounds.Y;
            }
            // With a stored plot rectangle, no strips were carved for the axis titles, so each
            // visible title is anchored against the final `bounds` instead.
            if (source.ᜑ().ᜫ().ᜈ())
            {
                AnchorControlToBounds(source.ᜑ(), bounds, primaryAnchored);
            }
            if (source.ᜱ().ᜫ().ᜈ() && secondary.Count > 0)
            {
                AnchorControlToBounds(source.ᜱ(), bounds, secondaryAnchored);
            }
            if (source.ᜰ().ᜫ().ᜈ())
            {
                AnchorControlToBounds(source.ᜰ(), bounds, primaryAnchored);
            }
            if (source.ᜣ().ᜫ().ᜈ() && secondary.Count > 0)
            {
                AnchorControlToBounds(source.ᜣ(), bounds, secondaryAnchored);
            }
        }

        // `plotArea` is a snapshot taken before the data table, labels and margins shrink
        // `bounds`. The margin blocks below measure how far `bounds` has already moved in from
        // this snapshot.
        Rectangle plotArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        source.ᝁ().ozr = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        bool axesSuppressed = false;
        // The data-table check is computed before the table block. It only decides whether `wim`
        // is positioned and whether the extra `CompletedCount` gap is taken.
        bool hasDataTable = ScanRangeRows(source.ᜑ()) || ScanRecords(source.__n595c7b38217c1132528da2a7());

        // Data table
        if (source.__n956e6de7a9f35b6174829277())
        {
            ᜆ(source);
            // Only when neither group is anchored and neither storage mode is `Hidden`: both
            // category axes get `ich` = 0 and `Empty2` colours, and `axesSuppressed` is set. That
            // flag later skips both category label layouts.
            if (!primaryAnchored && !secondaryAnchored && source.ᜃ().ᜃ() != StorageMode.Hidden && source.__nd1d331877692f8f41256dc49().ᜃ() != StorageMode.Hidden)
            {
                source.ᜑ().ich = 0;
                source.ᜃ().ᜀ(ColorKind2.Empty2);
                source.ᜃ().ᜁ(ColorKind2.Empty2);
                source.ᜱ().ich = 0;
                source.__nd1d331877692f8f41256dc49().ᜀ(ColorKind2.Empty2);
                source.__nd1d331877692f8f41256dc49().ᜁ(ColorKind2.Empty2);
                axesSuppressed = true;
            }
            Size tableSize = SheetRenderer.MeasureTable(context, source.ᜆ(), bounds);
            source.ᜆ().ᜀ(tableSize);
            int tableHeight = SheetRenderer.GetTableHeight(context, source.ᜆ(), bounds);
            source.ᜆ().ᜀ(tableHeight);
            // The table takes width from the left and height from the bottom. For example, with a
            // table of 80×40 and a header height of 60, X grows by 80, Width shrinks by 80 and
            // Height shrinks by 100.
            int tableTotal = tableSize.Height + tableHeight;
            bounds.X += tableSize.Width;
            bounds.Width -= tableSize.Width;
            bounds.Height -= tableTotal;
            if (hasDataTable)
            {
                // `wim` is placed at the new `bounds.Bottom`, directly under the remaining area,
                // with a further `CompletedCount` gap taken out above it.
                source.ᜆ().wim.X = bounds.X;
                source.ᜆ().wim.Y = bounds.Bottom;
                source.ᜆ().wim.Width = bounds.Width;
                bounds.Height -= CompletedCount;
            }
        }

        // Value ranges
        int primaryCount = ᜃ((IList)primary.ᜎ());
        int secondaryCount = ᜃ((IList)secondary.ᜎ());
        bool boundsFound;
        double low;
        double high;
        // When the two groups' lists match, one range is computed for both. The result is kept in
        // `pce`, `pcg`, `pcc` and `pcd`, and `pcc` selects the shared-range branch below.
        // Otherwise only the primary range is computed here.
        if (ListsMatch(source, primary.ᜎ(), secondary.ᜎ()))
        {
            sprᩩ firstMatch = SeekFirstMatch(source);
            boundsFound = AreSameBounds(primary.ᜎ(), secondary.ᜎ(), out low, out high, firstMatch);
            source.pce = low;
            source.pcg = high;
            source.pcc = true;
            source.pcd = firstMatch;
        }
        else
        {
            boundsFound = TryGetSeriesBounds(primary.ᜎ(), out low, out high, source.ᜰ());
        }
        // These four `ᜰ()` flags are captured before any axis layout. The tick reduction below
        // writes them back through `ᜃ`, `ᜆ`, `ᜀ` and `ᜁ` before a second `RenderAxisLayout`, and
        // they are also passed to `ElementPainter`.
        bool valueOption1 = source.ᜰ().__n956e6de7a9f35b6174829277();
        bool valueOption2 = source.ᜰ().__n7e6de8310002e8a3b1672ab1();
        bool valueOption3 = source.ᜰ().__n844e20388dd97f9e974f1348();
        bool valueOption4 = source.ᜰ().__n31947bfb9e0da96472aaac41();
        if (source.pcc)
        {
            // This is a reference comparison. When the first match found is not the primary value
            // axis, the shared range is laid out on `ᜣ()` with the first secondary item; otherwise
            // it is laid out on `ᜰ()`.
            if ((object)source.pcd != (object)source.ᜰ())
            {
                RenderAxisLayout(context, source.ᜣ(), high, low, boundsFound, source.ᜣ().icg, secondaryFirst.hiq(), bounds, secondaryAnchored, secondary.ᜁ(0));
            }
            else
            {
                RenderAxisLayout(context, source.ᜰ(), high, low, boundsFound, source.ᜰ().icg, primaryFirst.hiq(), bounds, primaryAnchored, primaryFirst);
            }
            // When both first items report `hix()`, each value axis is laid out again from its own
            // group's range. `SyncStyleFields` then runs on both axes.
            if (primaryFirst.hix() && secondaryFirst.hix())
            {
                double rangeLow;
                double rangeHigh;
                bool rangeFound = TryGetSeriesBounds(primary.ᜎ(), out rangeLow, out rangeHigh, source.ᜰ());
                RenderAxisLayout(context, source.ᜰ(), rangeHigh, rangeLow, rangeFound, source.ᜰ().icg, primaryFirst.hiq(), bounds, primaryAnchored, primaryFirst);
                rangeFound = TryGetSeriesBounds(secondary.ᜎ(), out rangeLow, out rangeHigh, source.ᜣ());
                RenderAxisLayout(context, source.ᜣ(), rangeHigh, rangeLow, rangeFound, source.ᜣ().icg, secondaryFirst.hiq(), bounds, secondaryAnchored, secondary.ᜁ(0));
                SyncStyleFields(source.ᜰ());
                SyncStyleFields(source.ᜣ());
            }
            // After the shared layout, the style of the last match is copied onto `pcd`, the first
            // match.
            sprᩩ lastMatch = SeekLastMatch(source);
            CopyCellStyle(lastMatch, source.pcd);
        }
        else if (primaryFirst.hiq() != TokenKind.Automatic2 && primaryFirst.hiq() != TokenKind.Image2)
        {
            RenderAxisLayout(context, source.ᜰ(), high, low, boundsFound, source.ᜰ().icg, primaryFirst.hiq(), bounds, primaryAnchored, primaryFirst);
        }

        bool categoryOption1 = source.ᜑ().__n956e6de7a9f35b6174829277();
        bool categoryOption2 = source.ᜑ().__n7e6de8310002e8a3b1672ab1();
        bool categoryOption3 = source.ᜑ().__n844e20388dd97f9e974f1348();
        bool categoryOption4 = source.ᜑ().__n31947bfb9e0da96472aaac41();
        // With `ico` set, the primary category layout covers every series rather than only the
        // primary group.
        if (source.ᜑ().ico)
        {
            ᜀ(context, source.ᜑ(), source.ᜑ().icg, bounds, primaryFirst.hiq(), series, primaryAnchored);
        }
        else
        {
            ᜀ(context, source.ᜑ(), source.ᜑ().icg, bounds, primaryFirst.hiq(), primary, primaryAnchored);
        }

        // Primary value axis labels
        if (!ChartRenderer.IsEmptyRectangle(bounds) && source.ᜰ().ᜥ() && !primaryFirst.hix())
        {
            // `ApplyStepMachine` runs before the label size is measured. The measured size and the
            // adjusted title size then decide how much `ArrangeBetweenSizes` takes from `bounds`.
            ApplyStepMachine(source.ᜰ(), source.ᜑ(), primary, source);
            Size valueSize = ValueFormatter.ᜁ(context, source.ᜰ(), primaryFirst, primaryAnchored);
            ApplyRightDock(source.ᜰ(), primaryAnchored);
            SizeF valueArea;
            if (primaryAnchored)
            {
                valueArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                valueArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            Size valueAdjust = SizeAdjuster.ᜀ(source, source.ᜰ().ᜄ(), valueArea, plotArea);
            ArrangeBetweenSizes(source, context, source.ᜰ(), valueSize, valueAdjust, ref bounds, primaryAnchored);
        }

        // Primary category axis labels
        if (!ChartRenderer.IsEmptyRectangle(bounds) && !axesSuppressed && source.ᜑ().ᜥ() && !primaryFirst.hix())
        {
            ApplyStepMachine(source.ᜑ(), source.ᜰ(), primary, source);
            // A region is cramped when its height is 15 or less, or not more than one label's
            // height. The measurement then uses a rectangle extended by twice that label height,
            // and `ArrangeWithOffset` is skipped so `bounds` is not reduced further. For example,
            // Height 12 with a label height of 14 is measured as 40.
            bool categoryCramped = bounds.Height <= 15 || bounds.Height <= source.ᜑ().__n8e460346e8391531988bbcb9().ᜀ().Height;
            Rectangle categoryBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            if (categoryCramped)
            {
                categoryBounds.Height += 2 * source.ᜑ().__n8e460346e8391531988bbcb9().ᜀ().Height;
            }
            Size categorySize = ValueFormatter.ᜁ(context, source.ᜑ(), categoryBounds, primaryCount, primaryAnchored, primaryFirst);
            // Adding 0.5 before the `int` cast rounds the offset half-up when the sum is positive.
            // For example, 3.2 + 4 + 2.6 = 9.8, plus 0.5 is 10.3, which becomes 10.
            int categoryOffset = (int)(source.ᜑ().ᜆ().ᜀ() + source.ᜑ().ᜅ() + source.ᜑ().ida() + 0.5);
            if (source.ᜧ().ᜉ() != null)
            {
                // The offset is multiplied by one plus the array length. For example, an offset of
                // 10 with a length of 2 becomes 10 + 20 = 30.
                categoryOffset += categoryOffset * source.ᜧ().ᜉ().Length;
            }
            // Only for `Bar` and `Text2` first items is the adjusted title height added to the
            // category offset.
            if (primaryFirst.hiq() == TokenKind.Bar || primaryFirst.hiq() == TokenKind.Text2)
            {
                ApplyRightDock(source.ᜑ(), primaryAnchored);
                SizeF categoryArea;
                if (!primaryAnchored)
                {
                    categoryArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                }
                else
                {
                    categoryArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                }
                Size extraSize = SizeAdjuster.ᜀ(source, source.ᜑ().ᜄ(), categoryArea, plotArea);
                categoryOffset += extraSize.Height;
            }
            if (!categoryCramped)
            {
                ArrangeWithOffset(source, context, source.ᜑ(), categorySize, categoryOffset, ref bounds, primaryAnchored);
            }
        }

        // Secondary axes
        if (secondary.Count > 0)
        {
            // The secondary value range is computed here only when there is no shared range,
            // because the shared branch above has already laid it out.
            if (!source.pcc)
            {
                double secondaryLow;
                double secondaryHigh;
                bool secondaryFound = TryGetSeriesBounds(secondary.ᜎ(), out secondaryLow, out secondaryHigh, source.ᜣ());
                RenderAxisLayout(context, source.ᜣ(), secondaryHigh, secondaryLow, secondaryFound, source.ᜣ().icg, secondaryFirst.hiq(), bounds, secondaryAnchored, secondary.ᜁ(0));
            }
            ᜀ(source.ᜣ(), secondary);
            // With `ico` set, the secondary category axis copies `icg` and four settings from the
            // primary category axis instead of being laid out itself.
            if (source.ᜑ().ico)
            {
                source.ᜱ().icg = source.ᜑ().icg;
                source.ᜱ().ᜀ(source.ᜑ().__n7d47d6f177ecfcc035affa0d());
                source.ᜱ().ᜃ(source.ᜑ().__n9ba8e90e2376b82eff7294a5());
                source.ᜱ().ᜄ(source.ᜑ().ᜈ());
                source.ᜱ().ᜆ(source.ᜑ().__n01485efd6a05ab365aec7ee8());
            }
            else
            {
                ᜀ(context, source.ᜱ(), source.ᜱ().icg, bounds, secondaryFirst.hiq(), secondary, secondaryAnchored);
            }
            ᜀ(source.ᜱ(), secondary);

            if (!ChartRenderer.IsEmptyRectangle(bounds) && source.ᜣ().ᜥ() && !secondaryFirst.hix())
            {
                ApplyStepMachine(source.ᜣ(), source.ᜱ(), secondary, source);
                Size secondaryValueSize = ValueFormatter.ᜁ(context, source.ᜣ(), secondaryFirst, secondaryAnchored);
                ApplyRightDock(source.ᜣ(), secondaryAnchored);
                SizeF secondaryValueArea;
                if (secondaryAnchored)
                {
                    secondaryValueArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                }
                else
                {
                    secondaryValueArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                }
                Size secondaryValueAdjust = SizeAdjuster.ᜀ(source, source.ᜣ().ᜄ(), secondaryValueArea, plotArea);
                // A secondary `ich` that is not 3 and equals the `ich` of the primary axis with
                // the same orientation is reset to 0. That primary axis is `ᜑ()` when anchoring
                // differs, otherwise `ᜰ()`.
                if (primaryAnchored != secondaryAnchored)
                {
                    if (source.ᜣ().ich != 3 && source.ᜣ().ich == source.ᜑ().ich)
                    {
                        source.ᜣ().ich = 0;
                    }
                }
                else if (source.ᜣ().ich != 3 && source.ᜣ().ich == source.ᜰ().ich)
                {
                    source.ᜣ().ich = 0;
                }
                ArrangeBetweenSizes(source, context, source.ᜣ(), secondaryValueSize, secondaryValueAdjust, ref bounds, secondaryAnchored);
            }

            if (!ChartRenderer.IsEmptyRectangle(bounds) && !axesSuppressed && source.ᜱ().ᜥ() && !secondaryFirst.hix())
            {
                ApplyStepMachine(source.ᜱ(), source.ᜣ(), secondary, source);
                Size secondaryCategorySize = ValueFormatter.ᜁ(context, source.ᜱ(), bounds, secondaryCount, secondaryAnchored, secondaryFirst);
                int secondaryCategoryOffset = (int)(source.ᜱ().ᜆ().ᜀ() + source.ᜱ().ᜅ() + source.ᜱ().ida() + 0.5);
                if (secondaryFirst.hiq() == TokenKind.Bar || secondaryFirst.hiq() == TokenKind.Text2)
                {
                    ApplyRightDock(source.ᜱ(), secondaryAnchored);
                    SizeF secondaryCategoryArea;
                    if (!secondaryAnchored)
                    {
                        secondaryCategoryArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                    }
                    else
                    {
                        secondaryCategoryArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                    }
                    Size extraSize = SizeAdjuster.ᜀ(source, source.ᜱ().ᜄ(), secondaryCategoryArea, plotArea);
                    secondaryCategoryOffset += extraSize.Height;
                }
                // Same `ich` rule for the secondary category axis. Its same-orientation primary
                // axis is `ᜰ()` when anchoring differs, otherwise `ᜑ()`.
                if (primaryAnchored != secondaryAnchored)
                {
                    if (source.ᜱ().ich != 3 && source.ᜱ().ich == source.ᜰ().ich)
                    {
                        source.ᜱ().ich = 0;
                    }
                }
                else if (source.ᜱ().ich != 3 && source.ᜱ().ich == source.ᜑ().ich)
                {
                    source.ᜱ().ich = 0;
                }
                ArrangeWithOffset(source, context, source.ᜱ(), secondaryCategorySize, secondaryCategoryOffset, ref bounds, secondaryAnchored);
            }
        }

        // `delta` is a scratch value reused by every margin block below. Each block recomputes it
        // before use.
        int delta;

        // Primary value axis margins
        if (!ChartRenderer.IsEmptyRectangle(bounds) && source.ᜰ().ᜥ() && source.ᜰ().__n6235e2d6b703075f237d6e78() != AxisKind.Horizontal2 && !primaryFirst.hix())
        {
            // Margins are skipped when the axis kind is `Horizontal2`, when the first item reports
            // `hix()`, or when the remaining height is cramped by the same rule used for the
            // labels.
            bool valueCramped = bounds.Height <= 15 || bounds.Height <= source.ᜰ().__n8e460346e8391531988bbcb9().ᜀ().Height;
            if (!valueCramped)
            {
                ValueFormatter.ᜀ(context, source.ᜰ(), primaryFirst, primaryAnchored);
                float marginStart = source.ᜰ().ice;
                float marginEnd = source.ᜰ().icf;
                if (primaryAnchored)
                {
                    // Each side is only topped up to the required margin. For example, `ice` = 30
                    // with `bounds` already 10 in from `plotArea` gives `delta` = 20, so X grows
                    // by 20 and Width shrinks by 20. A gap of 30 or more is left as it is.
                    if (bounds.X - plotArea.X < marginStart)
                    {
                        delta = (int)(marginStart - (bounds.X - plotArea.X));
                        bounds.X += delta;
                        bounds.Width -= delta;
                    }
                    if (plotArea.Right - bounds.Right < marginEnd)
                    {
                        delta = (int)(marginEnd - (plotArea.Right - bounds.Right));
                        bounds.Width -= delta;
                    }
                }
                else
                {
                    // When not anchored, `icf` is applied at the top and `ice` at the bottom,
                    // whereas the anchored case uses `ice` on the left and `icf` on the right.
                    if (bounds.Y - plotArea.Y < marginEnd)
                    {
                        delta = (int)(marginEnd - (bounds.Y - plotArea.Y));
                        bounds.Y += delta;
                        bounds.Height -= delta;
                    }
                    if (plotArea.Bottom - bounds.Bottom < marginStart)
                    {
                        delta = (int)(marginStart - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= delta;
                    }
                }
            }
        }

        // Primary category axis margins
        if (!ChartRenderer.IsEmptyRectangle(bounds) && source.ᜑ().ᜥ() && source.ᜑ().__n6235e2d6b703075f237d6e78() != AxisKind.Horizontal2 && !primaryFirst.hix()
            && (source.ᜑ().ice > 0f || source.ᜑ().icf > 0f))
        {
            // The category margins mirror the value margins with orientation inverted: horizontal
            // sides when not anchored. They only run when at least one margin is positive.
            float marginStart = source.ᜑ().ice;
            float marginEnd = source.ᜑ().icf;
            if (!primaryAnchored)
            {
                if (bounds.X - plotArea.X < marginStart)
                {
                    delta = (int)(marginStart - (bounds.X - plotArea.X));
                    bounds.X += delta;
                    bounds.Width -= delta;
                }
                if (plotArea.Right - bounds.Right < marginEnd)
                {
                    delta = (int)(marginEnd - (plotArea.Right - bounds.Right));
                    bounds.Width -= delta;
                }
            }
            else
            {
                if (bounds.Y - plotArea.Y < marginEnd)
                {
                    delta = (int)(marginEnd - (bounds.Y - plotArea.Y));
                    bounds.Y += delta;
                    bounds.Height -= delta;
                }
                if (plotArea.Bottom - bounds.Bottom < marginStart)
                {
                    delta = (int)(marginStart - (plotArea.Bottom - bounds.Bottom));
                    bounds.Height -= delta;
                }
            }
        }

        // Secondary axis margins
        if (secondary.Count > 0)
        {
            if (!ChartRenderer.IsEmptyRectangle(bounds) && source.ᜣ().ᜥ() && source.ᜣ().__n6235e2d6b703075f237d6e78() != AxisKind.Horizontal2 && !secondaryFirst.hix())
            {
                if (secondaryAnchored)
                {
                    // The secondary value axis uses half of `ica` or `icb` on both sides. For
                    // example, `ica` = 40 needs a gap of at least 20 on the left and on the right.
                    float halfWidth = source.ᜣ().ica / 2f;
                    if (bounds.X - plotArea.X < halfWidth)
                    {
                        delta = (int)(halfWidth - (bounds.X - plotArea.X));
                        bounds.X += delta;
                        bounds.Width -= delta;
                    }
                    if (plotArea.Right - bounds.Right < halfWidth)
                    {
                        delta = (int)(halfWidth - (plotArea.Right - bounds.Right));
                        bounds.Width -= delta;
                    }
                }
                else
                {
                    float halfHeight = source.ᜣ().icb / 2f;
                    if (bounds.Y - plotArea.Y < halfHeight)
                    {
                        delta = (int)(halfHeight - (bounds.Y - plotArea.Y));
                        bounds.Y += delta;
                        bounds.Height -= delta;
                    }
                    if (plotArea.Bottom - bounds.Bottom < halfHeight)
                    {
                        delta = (int)(halfHeight - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= delta;
                    }
                }
            }
            if (!ChartRenderer.IsEmptyRectangle(bounds) && source.ᜱ().ᜥ() && source.ᜱ().__n6235e2d6b703075f237d6e78() != AxisKind.Horizontal2 && !secondaryFirst.hix()
                && (source.ᜱ().ice > 0f || source.ᜱ().icf > 0f))
            {
                if (!secondaryAnchored)
                {
                    // The secondary category axis follows the same half-size rule, with
                    // orientation inverted relative to the secondary value axis.
                    float halfWidth = source.ᜱ().ica / 2f;
                    if (bounds.X - plotArea.X < halfWidth)
                    {
                        delta = (int)(halfWidth - (bounds.X - plotArea.X));
                        bounds.X += delta;
                        bounds.Width -= delta;
                    }
                    if (plotArea.Right - bounds.Right < halfWidth)
                    {
                        delta = (int)(halfWidth - (plotArea.Right - bounds.Right));
                        bounds.Width -= delta;
                    }
                }
                else
                {
                    float halfHeight = source.ᜱ().icb / 2f;
                    if (bounds.Y - plotArea.Y < halfHeight)
                    {
                        delta = (int)(halfHeight - (bounds.Y - plotArea.Y));
                        bounds.Y += delta;
                        bounds.Height -= delta;
                    }
                    if (plotArea.Bottom - bounds.Bottom < halfHeight)
                    {
                        delta = (int)(halfHeight - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= delta;
                    }
                }
            }
        }

        // The rectangle is stored before `ArrangeSeriesLabels`, which takes `bounds` by `ref` and
        // may shrink it further. `ozr` is then updated with the result.
        source.ᜀ(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        if (!ChartRenderer.IsEmptyRectangle(bounds))
        {
            ArrangeSeriesLabels(context, source, primaryFirst, secondaryFirst, ref bounds);
        }
        source.ᝁ().ozr = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // The legend and axis titles are centred against the final `bounds`, which is why this
        // step comes after every shrinking step.
        AxisLabelLayout.CenterInBounds(source.pck(), bounds);
        if (source.ᜑ().ᜫ().ᜈ())
        {
            CenterControl(source.ᜑ(), primaryAnchored);
        }
        if (source.ᜰ().ᜫ().ᜈ())
        {
            CenterControl(source.ᜰ(), primaryAnchored);
        }
        if (source.ᜱ().ᜫ().ᜈ() && secondary.Count > 0)
        {
            CenterControl(source.ᜱ(), secondaryAnchored);
        }
        if (source.ᜣ().ᜫ().ᜈ() && secondary.Count > 0)
        {
            CenterControl(source.ᜣ(), secondaryAnchored);
        }

        // Reduce value axis ticks when the labels do not fit
        if (!ChartRenderer.IsEmptyRectangle(bounds) && source.ᜰ().ᜥ() && !primaryFirst.hix())
        {
            // Ticks are rebuilt when the measured label extent exceeds the available length along
            // the axis and there are more than 3 ticks, or 2 when cramped. A zero available length
            // skips the rebuild.
            int valueLabelExtent = MeasureLabelSize(context, source.ᜰ(), primaryAnchored, primaryFirst, bounds);
            int valueAvailable;
            if (!primaryAnchored)
            {
                valueAvailable = bounds.Height;
            }
            else
            {
                valueAvailable = bounds.Width;
            }
            bool valueCramped = bounds.Height <= 15 || bounds.Height <= source.ᜰ().__n8e460346e8391531988bbcb9().ᜀ().Height;
            int maxTicks = 3;
            if (valueCramped)
            {
                maxTicks = 2;
            }
            if (valueOption1 && source.ᜰ().icg.Count > maxTicks && valueLabelExtent > valueAvailable && valueAvailable != 0)
            {
                // The limit is read before the relayout. The formatter runs again only if the
                // relaid axis value exceeds it.
                double valueLimit = source.__n72e339a6c48df2d7f70e5ceb().ᜐ();
                source.ᜰ().icg.Clear();
                source.ᜰ().ᜃ(valueOption1);
                source.ᜰ().ᜆ(valueOption2);
                source.ᜰ().ᜀ(valueOption3);
                source.ᜰ().ᜁ(valueOption4);
                RenderAxisLayout(context, source.ᜰ(), high, low, boundsFound, source.ᜰ().icg, primaryFirst.hiq(), bounds, primaryAnchored, primaryFirst);
                if (source.ᜰ().__n7d47d6f177ecfcc035affa0d() > valueLimit)
                {
                    ValueFormatter.ᜁ(context, source.ᜰ(), primaryFirst, primaryAnchored);
                }
            }
        }

        // Reduce category axis ticks when the labels do not fit
        if (source.ᝁ().ᜡ() && source.ᜑ().ᜥ() && primaryFirst.hiq() == TokenKind.Bar)
        {
            // Category ticks are only reduced for `Bar` charts with a computed plot area. The
            // measurement always passes `true` as the anchoring argument, and the threshold is
            // fixed at 3 ticks.
            int categoryLabelExtent = MeasureLabelSize(context, source.ᜑ(), true, primaryFirst, bounds);
            int categoryAvailable;
            if (!primaryAnchored)
            {
                categoryAvailable = bounds.Height;
            }
            else
            {
                categoryAvailable = bounds.Width;
            }
            if (categoryOption1 && source.ᜑ().icg.Count > 3 && categoryLabelExtent > categoryAvailable && categoryAvailable != 0)
            {
                source.ᜑ().icg.Clear();
                source.ᜑ().ᜃ(categoryOption1);
                source.ᜑ().ᜆ(categoryOption2);
                source.ᜑ().ᜀ(categoryOption3);
                source.ᜑ().ᜁ(categoryOption4);
                ᜀ(context, source.ᜑ(), source.ᜑ().icg, bounds, primaryFirst.hiq(), primary, primaryAnchored);
            }
        }

        // This extra value-axis pass only runs for an anchored primary group with `valueOption1`
        // set. It uses the width of `bounds` and the first entry of the full series list.
        if (!ChartRenderer.IsEmptyRectangle(bounds) && primaryAnchored && valueOption1)
        {
            ᜀ(source.ᜰ(), high, low, source.__n595c7b38217c1132528da2a7(), (float)bounds.Width, primaryAnchored, series.ᜁ(0), valueOption3, valueOption4, valueOption1);
        }
        if (!ChartRenderer.IsEmptyRectangle(bounds) && ScanRangeRows(source.__n595c7b38217c1132528da2a7()))
        {
            // The painter receives the flag values captured before layout, not the values the axes
            // hold now.
            ElementPainter.ᜀ(context, series, bounds, series.ᜏ(), categoryOption1, categoryOption2, categoryOption3, categoryOption4, valueOption1, valueOption2, valueOption3, valueOption4);
        }

        // Axis line positions
        source.ᝁ().pah();
        // The axis line geometry below uses `ᝁ().ozq`, read after `pah()`, rather than the local
        // `bounds` built above.
        bounds = source.ᝁ().ozq;
        // `valueX` and `valueY` come from the primary value axis along X and Y. `categoryY` and
        // `categoryX` come from the primary category axis. For `Bar` and `Text2`, the category X
        // uses `InterpolateValue` with the anchoring inverted.
        float valueX = InterpolateValue(source.ᜰ(), bounds.X, bounds.Width, primaryAnchored);
        source.ᜰ().__nf49f21b85715087a7275ff65();
        InterpolateValue(source.ᜣ(), bounds.X, bounds.Width, secondaryAnchored);
        source.ᜣ().__nf49f21b85715087a7275ff65();
        float valueY = InterpolateValue(source.ᜰ(), bounds.Y, bounds.Height, primaryAnchored);
        InterpolateValue(source.ᜣ(), bounds.Y, bounds.Height, secondaryAnchored);
        float categoryY = InterpolateWithCurve(source.ᜑ(), bounds.Y, bounds.Height, primaryAnchored, primary);
        InterpolateWithCurve(source.ᜱ(), bounds.Y, bounds.Height, secondaryAnchored, secondary);
        float categoryX;
        if (primaryFirst.hiq() == TokenKind.Text2 || primaryFirst.hiq() == TokenKind.Bar)
        {
            categoryX = InterpolateValue(source.ᜑ(), bounds.X, bounds.Width, !primaryAnchored);
        }
        else
        {
            categoryX = InterpolateWithCurve(source.ᜑ(), bounds.X, bounds.Width, primaryAnchored, primary);
        }
        if (secondaryFirst.hiq() == TokenKind.Text2 || secondaryFirst.hiq() == TokenKind.Bar)
        {
            InterpolateValue(source.ᜱ(), bounds.X, bounds.Width, !secondaryAnchored);
        }
        else
        {
            InterpolateWithCurve(source.ᜱ(), bounds.X, bounds.Width, secondaryAnchored, secondary);
        }

        // The category axis line is vertical at `valueX` when anchored and horizontal at `valueY`
        // otherwise. `ᜐ()` decides which end goes to `ᜀ` and which to `ᜁ`: vertical lines start at
        // the bottom when `ᜐ()` is false, horizontal lines start at the right when it is true.
        if (primaryAnchored)
        {
            PointF top = new PointF(valueX, (float)bounds.Y);
            PointF bottom = new PointF(valueX, (float)bounds.Bottom);
            if (!source.ᜑ().ᜐ())
            {
                source.ᜑ().ᜀ(bottom);
                source.ᜑ().ᜁ(top);
            }
            else
            {
                source.ᜑ().ᜀ(top);
                source.ᜑ().ᜁ(bottom);
            }
        }
        else
        {
            PointF left = new PointF((float)bounds.X, valueY);
            PointF right = new PointF((float)bounds.Right, valueY);
            if (source.ᜑ().ᜐ())
            {
                source.ᜑ().ᜀ(right);
                source.ᜑ().ᜁ(left);
            }
            else
            {
                source.ᜑ().ᜀ(left);
                source.ᜑ().ᜁ(right);
            }
        }

        // The secondary category axis line uses the primary axis positions `valueX` and `valueY`,
        // with orientation decided by its own anchoring.
        if (secondaryAnchored)
        {
            PointF top = new PointF(valueX, (float)bounds.Y);
            PointF bottom = new PointF(valueX, (float)bounds.Bottom);
            if (!source.ᜱ().ᜐ())
            {
                source.ᜱ().ᜀ(bottom);
                source.ᜱ().ᜁ(top);
            }
            else
            {
                source.ᜱ().ᜀ(top);
                source.ᜱ().ᜁ(bottom);
            }
        }
        else
        {
            PointF left = new PointF((float)bounds.X, valueY);
            PointF right = new PointF((float)bounds.Right, valueY);
            if (source.ᜱ().ᜐ())
            {
                source.ᜱ().ᜀ(right);
                source.ᜱ().ᜁ(left);
            }
            else
            {
                source.ᜱ().ᜀ(left);
                source.ᜱ().ᜁ(right);
            }
        }

        // The value axis lines follow the same endpoint rule, placed at the category positions:
        // vertical at `categoryX` when not anchored, horizontal at `categoryY` when anchored.
        if (!primaryAnchored)
        {
            PointF top = new PointF(categoryX, (float)bounds.Y);
            PointF bottom = new PointF(categoryX, (float)bounds.Bottom);
            if (!source.ᜰ().ᜐ())
            {
                source.ᜰ().ᜀ(bottom);
                source.ᜰ().ᜁ(top);
            }
            else
            {
                source.ᜰ().ᜀ(top);
                source.ᜰ().ᜁ(bottom);
            }
        }
        else
        {
            PointF left = new PointF((float)bounds.X, categoryY);
            PointF right = new PointF((float)bounds.Right, categoryY);
            if (source.ᜰ().ᜐ())
            {
                source.ᜰ().ᜀ(right);
                source.ᜰ().ᜁ(left);
            }
            else
            {
                source.ᜰ().ᜀ(left);
                source.ᜰ().ᜁ(right);
            }
        }

        if (secondaryAnchored)
        {
            PointF left = new PointF((float)bounds.X, categoryY);
            PointF right = new PointF((float)bounds.Right, categoryY);
            if (source.ᜣ().ᜐ())
            {
                source.ᜣ().ᜀ(right);
                source.ᜣ().ᜁ(left);
            }
            else
            {
                source.ᜣ().ᜀ(left);
                source.ᜣ().ᜁ(right);
            }
        }
        else
        {
            PointF top = new PointF(categoryX, (float)bounds.Y);
            PointF bottom = new PointF(categoryX, (float)bounds.Bottom);
            if (!source.ᜣ().ᜐ())
            {
                source.ᜣ().ᜀ(bottom);
                source.ᜣ().ᜁ(top);
            }
            else
            {
                source.ᜣ().ᜀ(top);
                source.ᜣ().ᜁ(bottom);
            }
        }

        // `pch` is set only after `ᜇ(source)` and every step above have completed. The early
        // returns at the top leave it untouched.
        ᜇ(source);
        source.pch = true;
    }
}
