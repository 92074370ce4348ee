/*
 * Keeps an ordered list of sprỏ segments tied to one LayoutContext and answers counting, lookup
 * and ordering queries over them. Segments enter through CreateSegment, AppendSegment or
 * InsertSegment, and each of these writes to the inner list directly. The ordering methods split
 * segments into lists by marker and by their series' ᜥ() flag. They optionally reverse those lists
 * using axis settings read from the layout context, then join them into a new list, with
 * SelectByMarker and ReverseWithinGroups as helpers. The counts and HasSelection each walk the
 * list from the start.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class PathSegmentCollection
   : CollectionBase, IPathSegmentList
{
    /// <summary>
    /// Passed to every segment this collection creates, and queried for series and axis settings
    /// during ordering.
    /// </summary>
    private LayoutContext layoutContext;

    internal PathSegmentCollection(LayoutContext context)
    {
        this.layoutContext = context;
    }

    //Properties
    [SpecialName]
    public sprỏ Item(int index)
    {
        // Throws if index is out of range or if the stored item is not a sprỏ.
        return (sprỏ) this.List[index];
    }

    //Methods
    public ColorList CreateSegment(int index)
    {
        // The new segment gets the context, a value from its rdg() and the caller's index, and is
        // appended at the end whatever that index is.
        sprỏ segment = new sprỏ(this.layoutContext, this.layoutContext.rdg(), index);
        // Writing to InnerList skips CollectionBase's OnInsert and OnValidate hooks.
        this.InnerList.Add(segment);
        return segment;
    }

    ColorList IPathSegmentList.ᜀ(int index)
    {
        return this.CreateSegment(index);
    }

    internal void AppendSegment(sprỏ segment)
    {
        // No duplicate check is made, so a segment appended twice is listed and counted twice.
        this.InnerList.Add(segment);
    }

    [SpecialName]
    internal int VisibleCount()
    {
        sprỏ segment = null;
        int count = 0;
        IEnumerator enumerator = this.List.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                segment = (sprỏ)enumerator.Current;
                if (!segment.ᜆ())
                {
                    continue;
                }
                count = count + 1;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return count;
    }

    [SpecialName]
    internal int HiddenCount()
    {
        sprỏ segment = null;
        int count = 0;
        IEnumerator enumerator = this.List.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                segment = (sprỏ)enumerator.Current;
                if (segment.ᜆ())
                {
                    continue;
                }
                count = count + 1;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return count;
    }

    /// <summary>
    /// A linear scan returns the first segment whose ᜁ() equals index, or null when none match;
    /// this index is the segment's own value, not its position in the list.
    /// </summary>
    internal sprỏ FindSegment(int index)
    {
        IEnumerator enumerator = this.InnerList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                sprỏ segment = (sprỏ)enumerator.Current;
                if (segment.ᜁ() == index)
                {
                    return segment;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the order from marker ᜀ segments without and with the series flag ᜥ(), then marker ᜁ
    /// segments likewise, so segments with any other marker are left out. For example, with
    /// checkDirection true, no paf() or pah() series, rde().ᜐ() false and reverse true, doReverse
    /// is true and the lists are reversed before joining.
    /// </summary>
    internal ArrayList GetOrderedSegments(bool reverse, bool checkDirection)
    {
        ArrayList firstPlain = this.SelectByMarker(Markers.ᜀ, false);
        ArrayList firstMarked = this.SelectByMarker(Markers.ᜀ, true);
        ArrayList secondPlain = this.SelectByMarker(Markers.ᜁ, false);
        ArrayList secondMarked = this.SelectByMarker(Markers.ᜁ, true);
        bool firstAxisFlag = this.layoutContext.rde().ᜐ();
        bool secondAxisFlag = this.layoutContext.rdh().ᜐ();
        bool naturalOrder = true;
        ArrayList seriesList = this.layoutContext.ᜪ().ᜆ();
        // When the first series of the layout has ᜥ() set, flagged segments are placed before
        // unflagged ones within each marker.
        if (seriesList.Count > 0 && ((DataSeries)seriesList[0]).ᜥ())
        {
            naturalOrder = false;
        }

        // Only the first segment of each marker ᜀ list is consulted, so that segment's series
        // decides for all.
        bool flagged = false;
        if (firstPlain.Count > 0)
        {
            DataSeries firstSeries = ((sprỏ)firstPlain[0]).ᜀ();
            if (firstSeries.paf() || firstSeries.pah())
            {
                flagged = true;
            }
        }
        if (firstMarked.Count > 0)
        {
            DataSeries markedSeries = ((sprỏ)firstMarked[0]).ᜀ();
            if (markedSeries.paf() || markedSeries.pah())
            {
                flagged = true;
            }
        }

        bool doReverse;
        if (checkDirection)
        {
            // With checkDirection, a flagged series follows rdh().ᜐ() and an unflagged one follows
            // the inverse of rde().ᜐ(); reverse must also be true.
            doReverse = (flagged ? secondAxisFlag : !firstAxisFlag) && reverse;
        }
        else
        {
            doReverse = flagged && reverse;
        }
        if (doReverse)
        {
            // Marker ᜀ lists are reversed within each run of one series, which keeps the series
            // order, while marker ᜁ lists are reversed as a whole.
            firstPlain = this.ReverseWithinGroups(firstPlain);
            firstMarked = this.ReverseWithinGroups(firstMarked);
            secondPlain.Reverse();
            secondMarked.Reverse();
        }

        ArrayList result = new ArrayList();
        if (naturalOrder)
        {
            result.AddRange((ICollection)firstPlain);
            result.AddRange((ICollection)firstMarked);
            result.AddRange((ICollection)secondPlain);
            result.AddRange((ICollection)secondMarked);
        }
        else
        {
            result.AddRange((ICollection)firstMarked);
            result.AddRange((ICollection)firstPlain);
            result.AddRange((ICollection)secondMarked);
            result.AddRange((ICollection)secondPlain);
        }
        return result;
    }

    private ArrayList SelectByMarker(Markers marker)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < this.Count; index++)
        {
            sprỏ segment = this.Item(index);
            if (segment.ᜉ() == marker)
            {
                result.Add(segment);
            }
        }
        return result;
    }

    /// <summary>
    /// Selects and reverses like GetOrderedSegments, but always puts unflagged before flagged and
    /// takes flagged from the first unflagged marker ᜀ segment's series. The series argument is
    /// used only when that list is empty, and must then be non-null.
    /// </summary>
    internal ArrayList GetOrderedEdges(bool reverse, bool checkDirection, DataSeries series)
    {
        ArrayList firstPlain = this.SelectByMarker(Markers.ᜀ, false);
        ArrayList firstMarked = this.SelectByMarker(Markers.ᜀ, true);
        ArrayList secondPlain = this.SelectByMarker(Markers.ᜁ, false);
        ArrayList secondMarked = this.SelectByMarker(Markers.ᜁ, true);
        bool firstAxisFlag = this.layoutContext.rde().ᜐ();
        bool secondAxisFlag = this.layoutContext.rdh().ᜐ();
        if (firstPlain.Count > 0)
        {
            series = ((sprỏ)firstPlain[0]).ᜀ();
        }
        bool flagged = series.paf() || series.pah();

        bool doReverse;
        if (checkDirection)
        {
            doReverse = (flagged ? secondAxisFlag : !firstAxisFlag) && reverse;
        }
        else
        {
            doReverse = flagged && reverse;
        }
        if (doReverse)
        {
            firstPlain = this.ReverseWithinGroups(firstPlain);
            firstMarked = this.ReverseWithinGroups(firstMarked);
            secondPlain.Reverse();
            secondMarked.Reverse();
        }

        ArrayList result = new ArrayList();
        result.AddRange((ICollection)firstPlain);
        result.AddRange((ICollection)firstMarked);
        result.AddRange((ICollection)secondPlain);
        result.AddRange((ICollection)secondMarked);
        return result;
    }

    /// <summary>
    /// Splits the list into runs of adjacent segments whose series share pac() and reverses each
    /// run. For pac values A1, A2, B1, A3 the runs are [A1, A2], [B1], [A3], and the result is A2,
    /// A1, B1, A3; segments of one series that are not adjacent never merge.
    /// </summary>
    private ArrayList ReverseWithinGroups(ArrayList segments)
    {
        ArrayList groups = new ArrayList();
        // An empty input is returned as it is rather than copied.
        if (segments.Count <= 0)
        {
            return segments;
        }

        DataSeries currentSeries = ((sprỏ)segments[0]).ᜀ();
        ArrayList firstGroup = new ArrayList();
        firstGroup.Add(segments[0]);
        groups.Add(firstGroup);
        for (int index = 1; index < segments.Count; index++)
        {
            sprỏ segment = (sprỏ)segments[index];
            if (segment.ᜀ().pac() != currentSeries.pac())
            {
                currentSeries = segment.ᜀ();
                ArrayList group = new ArrayList();
                group.Add(segments[index]);
                groups.Add(group);
            }
            else
            {
                ArrayList lastGroup = (ArrayList)groups[groups.Count - 1];
                lastGroup.Add(segments[index]);
            }
        }

        ArrayList result = new ArrayList();
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ArrayList group = (ArrayList)groups[groupIndex];
            group.Reverse();
            result.AddRange((ICollection)group);
        }
        return result;
    }

    private ArrayList SelectByMarker(Markers marker, bool flag)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < this.Count; index++)
        {
            sprỏ segment = this.Item(index);
            // Both the marker and the series flag must match, so each segment with this marker
            // lands in only one of the two lists for it.
            if (segment.ᜉ() == marker && segment.ᜀ().ᜥ() == flag)
            {
                result.Add(segment);
            }
        }
        return result;
    }

    public void InsertSegment(int index, sprỏ segment)
    {
        // An index past Count throws ArgumentOutOfRangeException; CollectionBase hooks are skipped
        // here as well.
        this.InnerList.Insert(index, segment);
    }

    [SpecialName]
    internal bool HasSelection()
    {
        sprỏ segment = null;
        IEnumerator enumerator = null;
        if (this.List == null)
        {
            return false;
        }
        enumerator = this.List.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                segment = (sprỏ)enumerator.Current;
                if (segment.ᜉ() == Markers.ᜁ)
                {
                    return true;
                }
                if (segment.ᜉ() == Markers.ᜀ && segment.ᜀ().ᝏ())
                {
                    return true;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return false;
    }
}
