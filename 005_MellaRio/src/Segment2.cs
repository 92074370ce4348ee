/*
 * Holds a segment from StartIndex to EndIndex with a width, a level and optional linked data, and
 * checks how it lines up with its Span entry or with a following segment.
 */
using System;
using System.Collections;
class Segment2
{
    internal int StartIndex;
    internal int EndIndex;
    internal int Width = 1;
    internal int Level = -1;
    internal Cell4 Owner;
    internal ArrayList Children;
    internal Span Entry;
    internal Segment2[] Parts;
    internal CellAddress2 Options;
    internal CellValue4 Attributes;
    /// <summary>
    /// False when Entry is null; otherwise true only when both of the Entry's bounds equal
    /// StartIndex and EndIndex.
    /// </summary>
    internal bool IsClosingMatch()
    {
        if (Entry == null)
        {
            return false;
        }
        if (Entry.apwb != StartIndex)
        {
            return false;
        }
        return Entry.apwd == EndIndex;
    }
    /// <summary>
    /// Also false when Entry is null; with an Entry it is the exact opposite of IsClosingMatch.
    /// </summary>
    internal bool IsOpeningMismatch()
    {
        if (Entry == null)
        {
            return false;
        }
        if (Entry.apwb != StartIndex)
        {
            return true;
        }
        return !(Entry.apwd == EndIndex);
    }
    internal int EndPosition()
    {
        if (Entry != null)
        {
            return Entry.apwe;
        }
        // Without an Entry, with EndIndex 5 and Width 3 this gives 7.
        return EndIndex + Width - 1;
    }
    /// <summary>
    /// True only when Owner is null or its ubb returns true and every other link is empty; a
    /// Children list with no items still counts as empty.
    /// </summary>
    internal bool IsLeaf()
    {
        if (Owner != null && !Owner.ubb())
        {
            return false;
        }
        if (Entry != null)
        {
            return false;
        }
        if (Options != null)
        {
            return false;
        }
        if (Children != null && Children.Count > 0)
        {
            return false;
        }
        if (Attributes != null)
        {
            return false;
        }
        return Parts == null;
    }
    internal bool MatchesSpan(RecordTable3 table, Segment2 other)
    {
        if (StartIndex != other.StartIndex)
        {
            return false;
        }
        // Requires other to start right after this segment's width, e.g. EndIndex 4 and Width 2
        // need other.EndIndex 6.
        if (EndIndex + Width != other.EndIndex)
        {
            return false;
        }
        if (!other.IsLeaf())
        {
            return false;
        }
        return Level == other.Level;
    }
}
