/*
 * Keeps a chart's entry links in insertion order and derives drawing orders from them. Links are
 * grouped by kind (fill or stroke) and by whether their series uses the secondary axis. Within
 * each kind, the primary and secondary lists are put in sequence. Depending on stacking, axis
 * reversal and the caller's flags, fills are reversed within runs of one series group and strokes
 * are reversed as a whole. Counting and overlap queries scan the same stored list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class PageCollection : CollectionBase, IPageCollection
{
	#region Fields
    /// <summary>
    /// Chart that owns the links; it supplies new link indexes and the axes and series collection
    /// consulted when ordering.
    /// </summary>
    private ChartModel2 m_owner;
    #endregion
	
	#region Constructors
    internal PageCollection(ChartModel2 owner)
    {
        m_owner = owner;
    }
	#endregion

	#region Indexors

    /// <summary>
    /// Read-only; an index outside 0..Count-1 throws from the underlying list.
    /// </summary>
    public EntryLink this[int index]
    {
        get
        {
            return (EntryLink)List[index];
        }
    }
	#endregion
	
	#region Methods
    /// <summary>
    /// The new link's index comes from the owner's GetNextIndex, so FindPage can later locate it by
    /// that number. It is added through InnerList, which skips the CollectionBase
    /// OnInsert/OnValidate hooks.
    /// </summary>
    public ColorList Add(int priority)
    {
        EntryLink link = new EntryLink(m_owner, m_owner.GetNextIndex(), priority);
        InnerList.Add(link);
        return link;
    }
	
    /// <summary>
    /// Returns the position the link was stored at, which ArrayList.Add gives as the old Count.
    /// </summary>
    public int Add(EntryLink value)
    {
        return InnerList.Add(value);
    }

    /// <summary>
    /// Calls IsActive on every link on each read, so the cost grows with the collection size.
    /// </summary>
    internal int ActiveCount
    {
        get 
        {
            int activeCount = 0;
            foreach (EntryLink link in List)
            {
                if (link.IsActive())
                    activeCount++;
            }
            return activeCount;
        }
    }

    internal int InactiveCount
    {
        get
        {
            int inactiveCount = 0;
            foreach (EntryLink link in List)
            {
                if (!link.IsActive())
                    inactiveCount++;
            }
            return inactiveCount;
        }
    }

    /// <summary>
    /// The result lists all primary and secondary fills, then all primary and secondary strokes. If
    /// the owner's first series is on the secondary axis, the secondary list comes first within
    /// each kind.
    /// </summary>
    internal ArrayList GetLinksInOrder(bool allowReverse, bool useAxisDirection)
    {
        ArrayList fillPrimary = GetLinks(ElementKind3.Fill, false);
        ArrayList fillSecondary = GetLinks(ElementKind3.Fill, true);
        ArrayList strokePrimary = GetLinks(ElementKind3.Stroke, false);
        ArrayList strokeSecondary = GetLinks(ElementKind3.Stroke, true);
        bool primaryReversed = m_owner.GetPrimaryAxis().IsReversed();
        bool secondaryReversed = m_owner.GetSecondaryAxis().IsReversed();
        bool primaryFirst = true;
        ArrayList seriesList = m_owner.GetSeriesCollection().GetItems();
        if ((seriesList.Count > 0) && ((DataSeries)seriesList[0]).IsSecondary())
            primaryFirst = false;

        // Stacking is judged only from the first fill link on each axis; either one being stacked
        // or percent-stacked is enough.
        bool isStacked = false;
        if (fillPrimary.Count > 0)
        {
            DataSeries series = ((EntryLink)fillPrimary[0]).GetSeries();
            if (series.IsStacked() || series.IsPercentStacked())
                isStacked = true;
        }
        if (fillSecondary.Count > 0)
        {
            DataSeries series = ((EntryLink)fillSecondary[0]).GetSeries();
            if (series.IsStacked() || series.IsPercentStacked())
                isStacked = true;
        }

        // With axis direction, a stacked chart reverses when the secondary axis is reversed, and
        // an unstacked one reverses when the primary axis is not reversed. Without it, only
        // stacked charts reverse.
        bool reverse;
        if (useAxisDirection)
        {
            if (isStacked)
                reverse = secondaryReversed;
            else
                reverse = !primaryReversed;
        }
        else
        {
            reverse = isStacked;
        }

        if (reverse && allowReverse)
        {
            fillPrimary = ReversePriority(fillPrimary);
            fillSecondary = ReversePriority(fillSecondary);
            // These lists are new ones built by GetLinks, so reversing them in place leaves the
            // stored order unchanged.
            strokePrimary.Reverse();
            strokeSecondary.Reverse();
        }

        ArrayList ranges = new ArrayList();
        if (primaryFirst)
        {
            ranges.AddRange(fillPrimary);
            ranges.AddRange(fillSecondary);
            ranges.AddRange(strokePrimary);
            ranges.AddRange(strokeSecondary);
        }
        else
        {
            ranges.AddRange(fillSecondary);
            ranges.AddRange(fillPrimary);
            ranges.AddRange(strokeSecondary);
            ranges.AddRange(strokePrimary);
        }
        return ranges;
    }

    private ArrayList GetLinks(ElementKind3 kind)
    {
        ArrayList links = new ArrayList();
        for (int i = 0; i < Count; i++)
        {
            EntryLink link = this[i];
            if (link.GetKind() == kind)
            {
                links.Add(link);
            }
        }

        return links;
    }

    /// <summary>
    /// Returns the first link whose own index matches; this is not a list position. Returns null
    /// when there is no match.
    /// </summary>
    internal EntryLink FindPage(int index)
    {
        foreach (EntryLink link in InnerList)
        {
            if (link.GetIndex() == index)
                return link;
        }
        return null;
    }

    /// <summary>
    /// Unlike the overload above, primary lists always come first. The series argument decides
    /// stacking only when there is no primary fill link.
    /// </summary>
    internal ArrayList GetLinksInOrder(bool allowReverse, bool useAxisDirection, DataSeries series)
    {
        ArrayList fillPrimary = GetLinks(ElementKind3.Fill, false);
        ArrayList fillSecondary = GetLinks(ElementKind3.Fill, true);
        ArrayList strokePrimary = GetLinks(ElementKind3.Stroke, false);
        ArrayList strokeSecondary = GetLinks(ElementKind3.Stroke, true);
        bool primaryReversed = m_owner.GetPrimaryAxis().IsReversed();
        bool secondaryReversed = m_owner.GetSecondaryAxis().IsReversed();
        if (fillPrimary.Count > 0)
            series = ((EntryLink)fillPrimary[0]).GetSeries();

        bool isStacked = series.IsStacked() || series.IsPercentStacked();

        bool reverse;
        if (useAxisDirection)
        {
            if (isStacked)
                reverse = secondaryReversed;
            else
                reverse = !primaryReversed;
        }
        else
        {
            reverse = isStacked;
        }

        if (reverse && allowReverse)
        {
            fillPrimary = ReversePriority(fillPrimary);
            fillSecondary = ReversePriority(fillSecondary);
            strokePrimary.Reverse();
            strokeSecondary.Reverse();
        }

        ArrayList groups = new ArrayList();
        groups.AddRange(fillPrimary);
        groups.AddRange(fillSecondary);
        groups.AddRange(strokePrimary);
        groups.AddRange(strokeSecondary);
        return groups;
    }

    /// <summary>
    /// Keeps the order of runs of links that share a series group id and reverses the links inside
    /// each run. For example, group ids A1,A2,B1,B2,B3 become A2,A1,B3,B2,B1. Runs are consecutive
    /// only, so ids A,B,A form three runs. An empty input is returned as the same instance.
    /// </summary>
    private ArrayList ReversePriority(ArrayList links)
    {
        ArrayList groups = new ArrayList();
        DataSeries series = null;
        if (links.Count <= 0)
            return links;

        series = ((EntryLink)links[0]).GetSeries();
        ArrayList firstGroup = new ArrayList();
        firstGroup.Add(links[0]);
        groups.Add(firstGroup);
        for (int i = 1; i < links.Count; i++)
        {
            EntryLink link = (EntryLink)links[i];
            if (link.GetSeries().GetGroupId() != series.GetGroupId())
            {
                series = link.GetSeries();
                ArrayList group = new ArrayList();
                group.Add(links[i]);
                groups.Add(group);
            }
            else
            {
                ((ArrayList)groups[groups.Count - 1]).Add(links[i]);
            }
        }

        ArrayList results = new ArrayList();
        int j = 0;
        while (j < groups.Count)
        {
            ArrayList groupLinks = (ArrayList)groups[j];
            groupLinks.Reverse();
            results.AddRange(groupLinks);
            j++;
        }

        return results;
    }

    /// <summary>
    /// Filters by kind and by the axis of the link's series, keeping the stored order that
    /// ReversePriority relies on to find runs.
    /// </summary>
    private ArrayList GetLinks(ElementKind3 kind, bool isSecondary)
    {
        ArrayList links = new ArrayList();
        for (int i = 0; i < Count; i++)
        {
            EntryLink link = this[i];
            if ((link.GetKind() == kind) &&
                (link.GetSeries().IsSecondary() == isSecondary))
            {
                links.Add(link);
            }
        }

        return links;
    }

    /// <summary>
    /// Goes through InnerList like the Add methods, so the CollectionBase hooks are not raised.
    /// </summary>
    public void Insert(int index, EntryLink link)
    {
        InnerList.Insert(index, link);
    }

    /// <summary>
    /// Any stroke link counts as overlapping. A fill link counts only when its series reports
    /// HasOverlap. The scan stops at the first link that qualifies.
    /// </summary>
    internal bool HasOverlappingLinks
    {
        get
        {
            if (List == null)
                return false;
            foreach (EntryLink link in List)
            {
                if (link.GetKind() == ElementKind3.Stroke)
                    return true;
                if ((link.GetKind() == ElementKind3.Fill) && link.GetSeries().HasOverlap())
                    return true;
            }
            return false;
        }
    }
    #endregion
}
