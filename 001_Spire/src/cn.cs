/*
 * Keeps a chart's nodes in one list, counts and searches them, and returns them in drawing order.
 * The ordering methods split nodes by kind and by main or secondary series, may reverse them
 * according to stacking and axis direction, and join the parts back together. The adapter resolves
 * a paragraph's level format from the master text style once, at construction. Its bullet text and
 * numbering properties then read and write that format.
 */
using System;
using System.Collections;
using System.Reflection;
[DefaultMember("Item")]
internal class EntryCollection2 : CollectionBase, ISearchable
{
    /// <summary>
    /// Owner that supplies the presentation for new nodes and the axes and series source used by
    /// the ordering methods.
    /// </summary>
    private ChartModel2 model;
    internal EntryCollection2(ChartModel2 owner) 
    {
       this.model  =  owner;
    }
    public ChartNode GetSegment(int index)
    {
        // Goes through the CollectionBase List view, so an index outside 0 to Count-1 throws
        // ArgumentOutOfRangeException, and a non-ChartNode item would fail the cast.
        return  (ChartNode) this.List[index];
    }
    public IFontSettings AddParagraph(int index) 
    {
       // The index goes to the node's constructor and does not pick a position: the node is always
       // appended at the end.
       ChartNode node = new ChartNode(this.model.GetPresentation(), index);
       // Adding through InnerList skips CollectionBase's OnInsert and OnValidate hooks, as Add and
       // Insert below also do.
       this.InnerList.Add(node);
       return node;
    }
    public int Add(ChartNode node) 
    {
      return  this.InnerList.Add(node);
    }
    public void Insert(int index, ChartNode node)
    {
        this.InnerList.Insert(index, node);
    }
    internal int SegmentCount
    {
       get
       {
           int count = 0;
           // Counts the nodes for which IsHidden returns true, the reverse of VisibleSegmentCount.
           foreach (ChartNode node in this.List)
           {
             if (node.IsHidden())
             {
               count++;
             }
           }
           return count;
       }
    }
    internal int VisibleSegmentCount
    {
       get
       {
           int count = 0;
           foreach (ChartNode node in this.List)
           {
             if (!node.IsHidden())
             {
               count++;
             }
           }
           return count;
       }
    }
    internal bool HasOverlay
    {
        get
        {
            if (this.List == null)
            {
                return false;
            }
            // Returns true on the first node that has kind Second, or that has kind First with an
            // overlaid series; an empty list gives false.
            foreach (ChartNode node in this.List)
            {
                if (node.GetKind() == TwoWay.Second)
                {
                    return true;
                }
                if (node.GetKind() == TwoWay.First && node.GetSeries().IsOverlaid())
                {
                    return true;
                }
            }
            return false;
        }
    }
    internal ArrayList GetOrderedNodes(bool reverse, bool byStacking)
    {
        // Each partition keeps collection order, so the groups reversed below are runs of
        // neighbouring nodes.
        ArrayList firstMain = SelectNodes(TwoWay.First, false);
        ArrayList firstSecondary = SelectNodes(TwoWay.First, true);
        ArrayList secondMain = SelectNodes(TwoWay.Second, false);
        ArrayList secondSecondary = SelectNodes(TwoWay.Second, true);
        bool horizontalReversed = model.GetHorizontalAxis().IsReversed();
        bool verticalReversed = model.GetVerticalAxis().IsReversed();
        bool mainGroupFirst = true;
        ArrayList seriesList = model.GetSeriesSource().GetSeriesList();
        // Only the first series in the source list decides whether the main groups or the
        // secondary groups come first in the result.
        if (seriesList.Count > 0 && ((ChartSeries2) seriesList[0]).IsSecondary())
        {
            mainGroupFirst = false;
        }
        bool stacked = false;
        // The stacked check reads only the first node of each First partition, so it assumes every
        // node there shares that stacking style.
        if (firstMain.Count > 0)
        {
            ChartSeries2 series = ((ChartNode) firstMain[0]).GetSeries();
            if (series.IsStacked() || series.IsStackedPercent())
            {
                stacked = true;
            }
        }
        if (firstSecondary.Count > 0)
        {
            ChartSeries2 series = ((ChartNode) firstSecondary[0]).GetSeries();
            if (series.IsStacked() || series.IsStackedPercent())
            {
                stacked = true;
            }
        }
        bool reverseGroups;
        if (byStacking)
        {
            // With byStacking, stacked charts follow the vertical axis and other charts reverse
            // unless the horizontal axis is reversed; without it, only stacked charts reverse.
            reverseGroups = stacked ? verticalReversed : !horizontalReversed;
        }
        else
        {
            reverseGroups = stacked;
        }
        if (reverse && reverseGroups)
        {
            // First-kind lists are reversed within each series group, while second-kind lists are
            // reversed as a whole.
            firstMain = ReverseGroups(firstMain);
            firstSecondary = ReverseGroups(firstSecondary);
            secondMain.Reverse();
            secondSecondary.Reverse();
        }
        ArrayList result = new ArrayList();
        if (mainGroupFirst)
        {
            result.AddRange(firstMain);
            result.AddRange(firstSecondary);
            result.AddRange(secondMain);
            result.AddRange(secondSecondary);
        }
        else
        {
            result.AddRange(firstSecondary);
            result.AddRange(firstMain);
            result.AddRange(secondSecondary);
            result.AddRange(secondMain);
        }
        return result;
    }
    internal ChartNode FindSegmentById(int id) 
    {
        // Linear scan that returns the first node with a matching id, or null when none matches.
        foreach (ChartNode node in this.InnerList) 
        {
            if (node.GetId() == id) 
            {
                return node;
            }
        }
        return null;
    }
    internal ArrayList GetOrderedNodes(bool reverse, bool byStacking, ChartSeries2 series) 
    {
        ArrayList firstMain = SelectNodes(TwoWay.First, false);
        ArrayList firstSecondary = SelectNodes(TwoWay.First, true);
        ArrayList secondMain = SelectNodes(TwoWay.Second, false);
        ArrayList secondSecondary = SelectNodes(TwoWay.Second, true);
        bool horizontalReversed = model.GetHorizontalAxis().IsReversed();
        bool verticalReversed = model.GetVerticalAxis().IsReversed();
        if (firstMain.Count > 0)
        {
            series = ((ChartNode) firstMain[0]).GetSeries();
        }
        bool stacked = series.IsStacked() || series.IsStackedPercent();
        bool reverseGroups;
        if (byStacking)
        {
            reverseGroups = stacked ? verticalReversed : !horizontalReversed;
        }
        else
        {
            reverseGroups = stacked;
        }
        if (reverse && reverseGroups)
        {
            firstMain = ReverseGroups(firstMain);
            firstSecondary = ReverseGroups(firstSecondary);
            secondMain.Reverse();
            secondSecondary.Reverse();
        }
        ArrayList result = new ArrayList();
        // Unlike the other overload, this one always places main lists before secondary ones.
        result.AddRange(firstMain);
        result.AddRange(firstSecondary);
        result.AddRange(secondMain);
        result.AddRange(secondSecondary);
        return result;
    }
    private ArrayList ReverseGroups(ArrayList nodes)
    {
        // An empty list is returned as the same instance, not as a copy.
        if (nodes.Count <= 0)
        {
            return nodes;
        }
        ArrayList groups = new ArrayList();
        ChartSeries2 current = ((ChartNode) nodes[0]).GetSeries();
        ArrayList firstGroup = new ArrayList();
        firstGroup.Add(nodes[0]);
        groups.Add(firstGroup);
        for (int i = 1; i < nodes.Count; i++)
        {
            ChartNode node = (ChartNode) nodes[i];
            // A new run starts each time the group key changes from the previous node's key. Keys
            // A, A, B, A therefore make three runs, and equal keys apart from each other are not
            // merged.
            if (node.GetSeries().GetGroupKey() != current.GetGroupKey())
            {
                current = node.GetSeries();
                ArrayList group = new ArrayList();
                group.Add(nodes[i]);
                groups.Add(group);
            }
            else
            {
                ArrayList last = (ArrayList) groups[groups.Count - 1];
                last.Add(nodes[i]);
            }
        }
        ArrayList result = new ArrayList();
        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList) groups[i];
            // Each run is reversed in place, but the runs keep their order. Nodes a1, a2, b1 with
            // keys A, A, B become a2, a1, b1.
            group.Reverse();
            result.AddRange(group);
        }
        return result;
    }
    private ArrayList SelectNodes(TwoWay kind, bool secondary) 
    {
        ArrayList result = new ArrayList();
        for (int i = 0; i < this.Count; i++) 
        {
            ChartNode node = GetSegment(i);
            if (node.GetKind() != kind) 
            {
                continue;
            }
            if (node.GetSeries().IsSecondary() != secondary)
            {
                continue;
            }
            result.Add(node);
        }
        return result;
    }
}
internal sealed class TextLineAdapter : FillWriter 
{
    private readonly int level;
    private readonly TextFormatSource format;
    /// <summary>
    /// This constructor leaves format null, so the properties return empty text or false and their
    /// setters do nothing.
    /// </summary>
    internal TextLineAdapter(Encoder2 encoder) : base(encoder) 
    {
    }
    internal TextLineAdapter(Encoder2 encoder, LeafNode leaf) : base(encoder, leaf) 
    {
        bool resolved = false;
        ParagraphSpan paragraph = leaf == null ? null : leaf.GetParagraph();
        FillFormat2 paragraphFormat = paragraph == null ? null : paragraph.GetFormat();
        // If the leaf, paragraph, paragraph format, level table or level entry is missing, format
        // stays unresolved and construction fails.
        if (paragraphFormat != null)
        {
            // This level number is the key for the entry looked up in the master's level format
            // table.
            level = (int) paragraphFormat.GetLevelNumber();
            FormatTable table = GetOwner().GetDocument().GetMaster().GetTextStyle().GetLevelFormats();
            if (table != null)
            {
                format = table.GetLevel(level);
                resolved = format != null;
            }
        }
        if (!resolved)
        {
          // Throws rather than building an adapter with no level format.
          throw new ValidationException("lstd1b");
        }
    }
    public string Text 
    {
        get 
        {
            if (format == null) 
            {
                return string.Empty;
            }
            return format.GetBullet().GetText();
        }
        set 
        {
            if (format != null)
            {
                format.GetBullet().SetText(value);
            }
        }
    }
    public bool IsEnabled 
    {
        get 
        {
            if (format != null) 
            {
                // Reads and writes go straight to the shared level format, so changing them
                // affects every paragraph at that level.
                return format.GetBullet().GetNumbering().IsEnabled();
            }
            return false;
        }
        set 
        {
            if (format != null)
            {
                format.GetBullet().GetNumbering().SetEnabled(value);
            }
        }
    }
    public bool IsVisible 
    {
        get 
        {
            if (format != null) 
            {
                return format.GetBullet().GetNumbering().IsVisible();
            }
            return false;
        }
        set 
        {
            if (format != null)
            {
                format.GetBullet().GetNumbering().SetVisible(value);
            }
        }
    }
}
