/*
 * Computes value ranges for lists of series during plot layout. ComputeListBounds scans each
 * series' points, widens the result by cursor extents, and then lets a canvas override either end.
 * ComputeCombinedBounds merges two lists through GetListBounds, which partitions a list and folds
 * together the bounds of each group. HasSameShape and the two Select methods compare a plot area's
 * two canvases. CopyInterval and SaveIntervalSnapshot move values between canvas fields. The
 * boolean results come from AllEntriesValid or AllEntriesMatch, which both scan every series in
 * the list.
 */
using System;
using System.Collections;

internal partial struct LayoutEngine {

    /// <summary>
    /// Returns the min and max across eligible series; when NoneEligible reports true, every series
    /// is scanned instead. The return value is AllEntriesMatch over the whole list, regardless of
    /// which series were scanned.
    /// </summary>
    private static bool ComputeListBounds(IList seriesList, out double min, out double max, Canvas2 canvas) {
        // The sentinels start inverted so the first scanned series sets both bounds. If the list
        // is empty or every series is skipped, min stays above max unless the canvas overrides
        // them.
        min = 2.147483647E+09;
        max = -2.147483648E+09;
        bool noneEligible = NoneEligible(seriesList);
        for (int index = 0; index < seriesList.Count; index++) {
            Series2 series = (Series2) seriesList[index];
            DataPointList points = series.agwr();
            if (!IsEligible(series) && !noneEligible) {
                continue;
            }
            double low = 2.147483647E+09;
            double high = -2.147483648E+09;
            bool first = true;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
                var point = points.__n5feceb66ffc86f38d952786c(pointIndex);
                // Points that are null, that return true from the first call, or whose kind is
                // Error, Text or Blank contribute nothing.
                if (point == null
                    || point.__n6b86b273ff34fce19d6b804e()
                    || point.__n4a44dc15364204a80fe80e90() == ItemKind.Error
                    || point.__n4a44dc15364204a80fe80e90() == ItemKind.Text
                    || point.__n4a44dc15364204a80fe80e90() == ItemKind.Blank) {
                    continue;
                }
                double value = point.__n19581e27de7ced00ff1ce50b();
                // The first counted point seeds both low and high; for example, values 3, -1, 7
                // give low -1 and high 7.
                if (first) {
                    low = value;
                    high = value;
                    first = false;
                }
                if (value < low) {
                    low = value;
                }
                if (value > high) {
                    high = value;
                }
            }
            // A series with no counted points is treated as spanning 0..0, so it still pulls the
            // overall range to include zero.
            if (first) {
                low = 0;
                high = 0;
            }
            double upperExtent = 0;
            double lowerExtent = 0;
            // Only cursors whose nested check passes are counted. The largest value from each
            // accessor is kept, starting from zero, so negative extents never shrink the range.
            for (int cursorIndex = 0; cursorIndex < series.agws().Count; cursorIndex++) {
                NodeCursor cursor = series.agws().__n6b86b273ff34fce19d6b804e(cursorIndex);
                if (!cursor.abiu().agyb()) {
                    continue;
                }
                if (cursor.__n4a44dc15364204a80fe80e90() > upperExtent) {
                    upperExtent = cursor.__n4a44dc15364204a80fe80e90();
                }
                if (cursor.__nd4735e3a265e16eee03f5971() > lowerExtent) {
                    lowerExtent = cursor.__nd4735e3a265e16eee03f5971();
                }
            }
            // For example, low 2 and high 10 with lowerExtent 1 and upperExtent 3 become 1..13
            // before being compared with the running totals.
            low -= lowerExtent;
            high += upperExtent;
            if (low < min) {
                min = low;
            }
            if (high > max) {
                max = high;
            }
        }
        // When this flag is false, the computed min is discarded and replaced by the canvas value.
        // That value first passes through aruh when the other flag is set.
        if (!canvas.__n670671cd97404156226e5079()) {
            min = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4()) : canvas.__nf5ca38f748a1d6eaf726b8a4();
        }
        if (!canvas.__n59e19706d51d39f66711c265()) {
            max = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c()) : canvas.__nb17ef6d19c7a5b1ee83b907c();
        }
        return AllEntriesMatch(seriesList);
    }

    /// <summary>
    /// Returns true only when both lists are non-empty and their first series belong to the same
    /// family: area kinds, line kinds, or scatter. Any other first kind gives false, and so does
    /// both canvases answering true to the same check.
    /// </summary>
    private static bool HasSameShape(PlotArea2 area, IList firstList, IList secondList) {
        if (secondList.Count <= 0) {
            return false;
        }
        if (firstList.Count <= 0) {
            return false;
        }
        Canvas2 startInterval = area.alei();
        Canvas2 endInterval = area.alej();
        Series2 first = (Series2) firstList[0];
        Series2 second = (Series2) secondList[0];
        TokenKind firstKind = first.__n4a44dc15364204a80fe80e90();
        TokenKind secondKind = second.__n4a44dc15364204a80fe80e90();
        if (firstKind == TokenKind.Area || firstKind == TokenKind.AreaStacked
            || firstKind == TokenKind.AreaFull || firstKind == TokenKind.AreaExtended) {
            if (secondKind != TokenKind.Area && secondKind != TokenKind.AreaStacked
                && secondKind != TokenKind.AreaFull && secondKind != TokenKind.AreaExtended) {
                return false;
            }
        } else if (firstKind == TokenKind.Line || firstKind == TokenKind.LineStacked || firstKind == TokenKind.LineFull) {
            if (secondKind != TokenKind.Line && secondKind != TokenKind.LineStacked && secondKind != TokenKind.LineFull) {
                return false;
            }
        } else if (firstKind == TokenKind.Scatter) {
            if (secondKind != TokenKind.Scatter) {
                return false;
            }
        } else {
            return false;
        }
        if (!startInterval.__n19581e27de7ced00ff1ce50b()) {
            return true;
        }
        return !endInterval.__n19581e27de7ced00ff1ce50b();
    }

    private static Canvas2 SelectStartInterval(PlotArea2 area) {
        Canvas2 startInterval = area.alei();
        Canvas2 endInterval = area.alej();
        // The start canvas is returned if it passes the check, or if neither canvas does; only
        // when just the end canvas passes does the end canvas come back instead.
        if (startInterval.__n19581e27de7ced00ff1ce50b()) {
            return startInterval;
        }
        if (!endInterval.__n19581e27de7ced00ff1ce50b()) {
            return startInterval;
        }
        return endInterval;
    }

    private static Canvas2 SelectEndInterval(PlotArea2 area) {
        Canvas2 startInterval = area.alei();
        Canvas2 endInterval = area.alej();
        // Mirrors SelectStartInterval, returning whichever of the two canvases that method did not
        // pick.
        if (startInterval.__n19581e27de7ced00ff1ce50b()) {
            return endInterval;
        }
        if (!endInterval.__n19581e27de7ced00ff1ce50b()) {
            return endInterval;
        }
        return startInterval;
    }

    /// <summary>
    /// Unlike ComputeListBounds, this applies no eligibility filter and no cursor extents. It takes
    /// the wider of the two list ranges (0..5 and -2..3 give -2..5) and then applies the same
    /// canvas overrides.
    /// </summary>
    internal static bool ComputeCombinedBounds(IList firstList, IList secondList, out double min, out double max, Canvas2 canvas) {
        double firstMin;
        double firstMax;
        double secondMin;
        double secondMax;
        GetListBounds(firstList, out firstMin, out firstMax);
        GetListBounds(secondList, out secondMin, out secondMax);
        min = firstMin < secondMin ? firstMin : secondMin;
        max = firstMax < secondMax ? secondMax : firstMax;
        if (!canvas.__n670671cd97404156226e5079()) {
            min = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4()) : canvas.__nf5ca38f748a1d6eaf726b8a4();
        }
        if (!canvas.__n59e19706d51d39f66711c265()) {
            max = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c()) : canvas.__nb17ef6d19c7a5b1ee83b907c();
        }
        // Both lists must pass; a failing first list skips the scan of the second.
        if (!AllEntriesValid(firstList)) {
            return false;
        }
        return AllEntriesValid(secondList);
    }

    /// <summary>
    /// An empty partition leaves both bounds at 0. Otherwise the first group seeds the bounds
    /// instead of zero, so ranges that exclude zero are kept as they are.
    /// </summary>
    internal static void GetListBounds(IList list, out double min, out double max) {
        IList groups = Partition(list);
        min = 0;
        max = 0;
        for (int index = 0; index < groups.Count; index++) {
            double groupMin;
            double groupMax;
            // Each group must be an ArrayList, or the cast throws InvalidCastException.
            ComputeBounds((ArrayList) groups[index], out groupMin, out groupMax);
            if (index == 0) {
                min = groupMin;
                max = groupMax;
                continue;
            }
            if (groupMin < min) {
                min = groupMin;
            }
            if (groupMax > max) {
                max = groupMax;
            }
        }
    }

    /// <summary>
    /// Copies the source's values into the target through the target's setters, in the order shown.
    /// </summary>
    private static void CopyInterval(Canvas2 target, Canvas2 source) {
        target.artn = source.artn;
        target.aruj(source.__nb17ef6d19c7a5b1ee83b907c());
        target.__nef2d127de37b942baad06145(source.__nf5ca38f748a1d6eaf726b8a4());
        target.arud(source.__ne629fa6598d732768f7c726b());
        target.arud(source.__n8527a891e224136950ff32ca());
        target.aruc(source.__n9400f1b21cb527d7fa3d3eab());
        target.__ne7f6c011776e8db7cd330b54(source.__n4ec9599fc203d176a301536c());
    }

    /// <summary>
    /// Records the canvas's current values into its own fields arta through arte.
    /// </summary>
    private static void SaveIntervalSnapshot(Canvas2 canvas) {
        canvas.arta = canvas.artn;
        canvas.artb = canvas.__nb17ef6d19c7a5b1ee83b907c();
        canvas.artc = canvas.__nf5ca38f748a1d6eaf726b8a4();
        canvas.artd = canvas.__n8527a891e224136950ff32ca();
        canvas.arte = canvas.__n4ec9599fc203d176a301536c();
    }

    /// <summary>
    /// Checks every series without stopping early; an empty list yields true, and each element must
    /// be a Series2 or the foreach cast throws.
    /// </summary>
    private static bool AllEntriesValid(IList list) {
        bool result = true;
        foreach (Series2 series in list) {
            if (!series.agwz()) {
                result = false;
            }
        }
        return result;
    }

    private static bool AllEntriesMatch(IList list) {
        bool result = true;
        foreach (Series2 series in list) {
            if (!series.agwy()) {
                result = false;
            }
        }
        return result;
    }
}
