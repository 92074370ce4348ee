/*
 * Builds the ordered list of row labels for a chart, then measures value ranges across groups of
 * series. BuildRows first appends one label per series to the chart's second column collection,
 * skipping keys that the first collection already marks with ᜅ(). It then places marker labels
 * into the same collection in key order through AppendRows. TryMeasureRange uses SplitIntoGroups
 * to merge per-group bounds, and the axis may override either end of the range.
 */
using System.Collections;

internal partial class AxisLayoutEngine
{
    // Methods
    internal static void BuildRows(SeriesSource source)
    {
        ArrayList reg = source.ᜧ().ᜆ();
        ChartElement chart = source.pck();
        ColumnCollection2 async = chart.ᜇ();
        ColumnCollection2 async2 = chart.ᜃ();
        // Set to false when the first series reports ᜦ(). This selects which marker list (ᜌ
        // instead of ᜈ) is used after the loop.
        bool flag = true;
        int index = 0;
        while (true)
        {
            if (index >= reg.Count)
            {
                break;
            }
            sprᾪ series = (sprᾪ)reg[index];
            if (index == 0 && series.ᜦ())
            {
                flag = false;
            }
            int left = series.ᝐ();
            DataLabel existing = async.ᜀ(left);
            // With no label at this key, a fresh one is made. If the existing label reports ᜅ(),
            // the series is skipped entirely.
            if (existing == null)
            {
                DataLabel label = new DataLabel(source, chart, left);
                label.ᜀ(series.ᝇ());
                label.ᜀ(BorderStyle5.ᜀ);
                label.ᜀ(series);
                async2.ᜀ(label);
            }
            else if (!existing.ᜅ())
            {
                DataLabel label = new DataLabel(source, chart, left);
                label.ᜀ(series.ᝇ());
                label.ᜀ(BorderStyle5.ᜀ);
                label.ᜀ(series);
                // Carries the existing label's ᜆ() value over to the replacement.
                label.ᜀ(existing.ᜆ());
                async2.ᜀ(label);
            }
            index++;
        }
        ArrayList markers = flag ? source.ᜧ().ᜈ() : source.ᜧ().ᜌ();
        // Marker insertion starts at the last series label, so the scan in AppendRows does not
        // begin at the first series label. With no rows, it starts at 0.
        int arg = 0;
        if (async2.Count > 0)
        {
            arg = async2.Count - 1;
        }
        for (int i = 0; i < markers.Count; i++)
        {
            Marker marker = (Marker)markers[i];
            // Offsets marker keys by the series count so they fall after the series keys. For
            // example, 4 series and marker ᜉ()=2 give key 6.
            int num = reg.Count + marker.ᜉ();
            DataLabel existing = async.ᜀ(num);
            if (existing == null)
            {
                DataLabel label = new DataLabel(source, chart, num);
                label.ᜀ(marker.__n6235e2d6b703075f237d6e78());
                label.ᜀ(BorderStyle5.ᜁ);
                label.ᜀ(marker.ᜁ().ᜁ());
                label.ᜀ(marker);
                AppendRows(label, async2, arg);
            }
            else if (!existing.ᜅ())
            {
                DataLabel label = new DataLabel(source, chart, num);
                label.ᜀ(marker.__n6235e2d6b703075f237d6e78());
                label.ᜀ(BorderStyle5.ᜁ);
                label.ᜀ(marker.ᜁ().ᜁ());
                label.ᜀ(marker);
                label.ᜀ(existing.ᜆ());
                AppendRows(label, async2, arg);
            }
        }
    }

    /// <summary>
    /// Inserts the label before the first row at or after startIndex whose ᜉ() is greater, or
    /// appends it. Equal keys go after existing ones. For example, with keys [1,3,5] and a start of
    /// 0, key 4 is inserted at position 2.
    /// </summary>
    private static void AppendRows(DataLabel label, ColumnCollection2 rows, int startIndex)
    {
        bool flag = true;
        int position = 0;
        if (rows.Count != 0)
        {
            flag = false;
            position = startIndex;
            while (position < rows.Count)
            {
                if (rows.ᜁ(position).ᜉ() > label.ᜉ())
                {
                    rows.ᜀ(position, label);
                    flag = true;
                    break;
                }
                position++;
            }
            if (!flag)
            {
                rows.ᜀ(label);
            }
        }
        else
        {
            rows.ᜀ(label);
        }
    }

    /// <summary>
    /// Returns the largest ᜐ() count among the groups by sorting and taking the last item, or 0 for
    /// an empty list. For example, counts [3,7,2] sort to [2,3,7] and give 7.
    /// </summary>
    internal static int MaxGroupSize(IList groups)
    {
        ArrayList counts = new ArrayList();
        for (int i = 0; i < groups.Count; i++)
        {
            counts.Add(((sprᾪ) groups[i]).ᜐ().Count);
        }
        counts.Sort();
        if (counts.Count > 0)
        {
            return (int) counts[counts.Count - 1];
        }
        return 0;
    }

    internal static bool TryMeasureRange(IList series, out double minimum, out double maximum, sprᩩ axis)
    {
        ArrayList groups = SplitIntoGroups(series);
        minimum = 0.0;
        maximum = 0.0;
        // Index of the group that seeds the range. Each leading group without bounds moves the
        // seed to the next group.
        int first = 0;
        for (int num2 = 0; num2 < groups.Count; num2++)
        {
            double min;
            double max;
            bool found = TryGetSeriesBounds((ArrayList) groups[num2], out min, out max, axis);
            if (num2 == first)
            {
                if (found)
                {
                    minimum = min;
                    maximum = max;
                }
                else
                {
                    first++;
                }
            }
            else
            {
                // Later groups only widen the range, using min and max whether or not found was
                // set for that group.
                if (min < minimum)
                {
                    minimum = min;
                }
                if (max > maximum)
                {
                    maximum = max;
                }
            }
        }
        // If this check is false, the axis value replaces the computed minimum. On a logarithmic
        // axis (ᜍ), the value is converted with Log10Value.
        if (!axis.__n31947bfb9e0da96472aaac41())
        {
            double num3;
            if (axis.ᜍ())
            {
                num3 = ChartRenderer.Log10Value(axis.__n9ba8e90e2376b82eff7294a5());
            }
            else
            {
                num3 = axis.__n9ba8e90e2376b82eff7294a5();
            }
            minimum = num3;
        }
        if (!axis.__n844e20388dd97f9e974f1348())
        {
            double single;
            if (axis.ᜍ())
            {
                single = ChartRenderer.Log10Value(axis.__n7d47d6f177ecfcc035affa0d());
            }
            else
            {
                single = axis.__n7d47d6f177ecfcc035affa0d();
            }
            maximum = single;
        }
        // The result comes from AllElementsUnset on the full series list, not from whether any
        // bounds were found.
        return AllElementsUnset(series);
    }

    /// <summary>
    /// Groups series by kind into at most three lists. The first list holds items matching the
    /// first item's ᝉ(), the second holds those matching the first leftover, and the rest form a
    /// third. For example, kinds A,B,A,C,B give [A,A], [B,B], [C].
    /// </summary>
    private static ArrayList SplitIntoGroups(IList series)
    {
        // The list must be non-empty, because its first element is read unconditionally.
        sprᾪ reference = (sprᾪ)series[0];
        ArrayList groups = new ArrayList();
        ArrayList others = new ArrayList();
        ArrayList sameKind = new ArrayList();
        foreach (sprᾪ item in series)
        {
            TokenKind[] array = new TokenKind[1];
            array[0] = reference.ᝉ();
            if (item.ᜁ(array))
            {
                sameKind.Add(item);
            }
            else
            {
                others.Add(item);
            }
        }
        if (sameKind.Count > 0)
        {
            groups.Add(sameKind);
        }
        ArrayList secondKind = new ArrayList();
        if (others.Count > 0)
        {
            reference = (sprᾪ)others[0];
            ArrayList pending = new ArrayList();
            // Copies the leftovers so that others can be cleared and refilled with items that
            // still do not match.
            pending.AddRange(others);
            others.Clear();
            foreach (sprᾪ item in pending)
            {
                TokenKind[] array3 = new TokenKind[1];
                array3[0] = reference.ᝉ();
                if (item.ᜁ(array3))
                {
                    secondKind.Add(item);
                }
                else
                {
                    others.Add(item);
                }
            }
        }
        if (secondKind.Count > 0)
        {
            groups.Add(secondKind);
        }
        if (others.Count > 0)
        {
            groups.Add(others);
        }
        return groups;
    }
}
