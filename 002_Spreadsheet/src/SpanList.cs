/*
 * Keeps a list of inclusive index ranges, each a ViewState whose Id is the first index, Position
 * the last and Size its nesting level, with level 0 outermost; FindParent and Demote treat a span
 * at level n+1 lying within one at level n as its child. InsertSpan places a range into that
 * hierarchy by walking from the deepest level upward, widening, splitting or pushing down existing
 * spans, then calls Merge and Sort. ReplaceRange, DeleteAt and TrimTo edit ranges and rebuild the
 * whole list by reinserting each survivor through InsertSpan. ShiftStart moves ranges in place,
 * and ApplyEdit and SetBounds write Offset, Extent, IsEnabled and IsDirty onto spans relative to a
 * window of indices.
 */
using System;
using System.Collections;

internal class SpanList
{
    /// <summary>
    /// AddSpan appends without sorting or merging, so order and nesting only hold after InsertSpan
    /// or a rebuild.
    /// </summary>
    private ArrayList items;
    internal Worksheet2 owner;

    public SpanList(Worksheet2 owner)
    {
        this.owner = owner;
        this.items = new ArrayList();
    }

    /// <summary>
    /// Returns the live internal list, so changes made through it skip the Merge and Sort that
    /// InsertSpan performs.
    /// </summary>
    public ArrayList Spans
    {
        get { return this.items; }
    }

    /// <summary>
    /// Yields null for any index outside 0..Count-1 instead of throwing.
    /// </summary>
    public ViewState this[int index]
    {
        get
        {
            if (index >= 0)
            {
                if (index < this.items.Count)
                {
                    return (ViewState) this.items[index];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Deepest nesting level present, or -1 when the list is empty.
    /// </summary>
    internal int Depth
    {
        get { return this.MaxSize(); }
    }

    /// <summary>
    /// Returns false as soon as one span with IsVisible set contains index in its inclusive
    /// Id..Position range, and true otherwise, including on an empty list.
    /// </summary>
    internal bool Covers(int index)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            if (item.Id <= index && item.Position >= index && item.IsVisible)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears IsVisible on every span that contains index; spans not covering index are left as
    /// they are.
    /// </summary>
    internal void Unmark(int index)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            if (item.Id <= index && item.Position >= index && item.IsVisible)
            {
                item.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// The span starting exactly at index takes offset, and every span ending at or after index
    /// takes offset + length as Extent, so SetBounds(5, 40, 20) gives span 2..7 an Extent of 60.
    /// </summary>
    internal void SetBounds(int index, int offset, int length)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            if (item.Id == index)
            {
                item.Offset = offset;
            }
            if (item.Position >= index)
            {
                item.Extent = offset + length;
            }
        }
    }

    /// <summary>
    /// Recomputes each span's Offset, Extent, IsEnabled and IsDirty for a window starting at
    /// visibleStart; the frozen branch also treats indices up to frozenEnd as a leading block, and
    /// the other branch uses visibleEnd as the window's last index. Both first set both flags and
    /// clear them again when any ancestor has IsVisible set.
    /// </summary>
    internal void ApplyEdit(bool frozen, int offset, int frozenEnd, int count, int frozenExtent, int visibleStart, int visibleEnd, int startOffset, int endExtent)
    {
        if (frozen)
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                ViewState item = this[i];
                item.IsEnabled = true;
                item.IsDirty = true;
                bool hidden = false;
                // Walks the ancestor chain one level at a time until FindParent finds no enclosing
                // span one level up, at the latest for a level-0 span.
                ViewState parent = this.FindParent(item);
                while (parent != null)
                {
                    if (parent.IsVisible)
                    {
                        hidden = true;
                        break;
                    }
                    parent = this.FindParent(parent);
                }
                if (hidden)
                {
                    item.IsDirty = false;
                    item.IsEnabled = false;
                }
                // A span starting in the frozen block that ends in the gap between frozenEnd and
                // visibleStart is cut off at frozenExtent.
                if (item.Id <= frozenEnd)
                {
                    if (item.Position > frozenEnd && item.Position < visibleStart)
                    {
                        item.Extent = frozenExtent;
                        item.IsDirty = false;
                    }
                }
                else if (item.Id < visibleStart)
                {
                    // Span starting in the gap: if it reaches into the window it takes startOffset
                    // as Offset, otherwise every value is zeroed.
                    if (item.Position >= visibleStart)
                    {
                        item.Offset = startOffset;
                        item.IsEnabled = false;
                    }
                    else
                    {
                        item.Offset = 0;
                        item.IsEnabled = false;
                        item.Extent = 0;
                        item.IsDirty = false;
                    }
                }
            }
            return;
        }

        // Unfrozen case: the checks below run in order and later ones overwrite earlier ones, so a
        // span with Id 0 ending before visibleStart first gets IsEnabled cleared and then set
        // again, with Offset and Extent both equal to startOffset.
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            item.IsEnabled = true;
            item.IsDirty = true;
            bool hidden = false;
            ViewState parent = this.FindParent(item);
            while (parent != null)
            {
                if (parent.IsVisible)
                {
                    hidden = true;
                    break;
                }
                parent = this.FindParent(parent);
            }
            if (hidden)
            {
                item.IsDirty = false;
                item.IsEnabled = false;
            }
            if (item.Id < visibleStart)
            {
                item.Offset = startOffset;
                item.IsEnabled = false;
            }
            // Spans running past the window's end are cut off at endExtent.
            if (item.Position > visibleEnd)
            {
                item.Extent = endExtent;
                item.IsDirty = false;
            }
            if (item.Position < visibleStart)
            {
                if (item.Id == 0)
                {
                    item.Offset = startOffset;
                    item.IsEnabled = true;
                    item.Extent = startOffset;
                    item.IsDirty = true;
                }
                else
                {
                    item.Offset = 0;
                    item.IsEnabled = false;
                    item.Extent = 0;
                    item.IsDirty = false;
                }
            }
            // Spans starting after the window are zeroed whatever the earlier checks set.
            if (item.Id > visibleEnd)
            {
                item.Offset = 0;
                item.IsEnabled = false;
                item.Extent = 0;
                item.IsDirty = false;
            }
        }
    }

    /// <summary>
    /// Orders the list with ItemComparer; InsertSpan calls it last, after Merge.
    /// </summary>
    private void Sort()
    {
        this.items.Sort(new ItemComparer());
    }

    /// <summary>
    /// Starting at -1 makes an empty list report -1, which InsertSpan uses to detect that it has no
    /// spans yet.
    /// </summary>
    private int MaxSize()
    {
        int max = -1;
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            if (item.Size > max)
            {
                max = item.Size;
            }
        }
        return max;
    }

    /// <summary>
    /// Collects one level's spans into a new list, so callers can add to or remove from items while
    /// looping over the result.
    /// </summary>
    private ArrayList GetBySize(int size)
    {
        ArrayList list = new ArrayList();
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            if (item.Size == size)
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the first span in list order one level shallower whose range contains item's range,
    /// skipping item itself; for a level-0 span it searches level -1 and returns null.
    /// </summary>
    private ViewState FindParent(ViewState item)
    {
        ArrayList candidates = this.GetBySize(item.Size - 1);
        for (int i = 0; i < candidates.Count; i++)
        {
            ViewState candidate = (ViewState) candidates[i];
            if (candidate.Id > item.Id)
            {
                continue;
            }
            if (candidate.Position < item.Position)
            {
                continue;
            }
            if (candidate == item)
            {
                continue;
            }
            return candidate;
        }
        return null;
    }

    /// <summary>
    /// Pushes item one level deeper and recursively does the same to each span at the old next
    /// level lying inside it, so the subtree keeps its relative nesting; the child list is taken
    /// before the increment, so item is never in it.
    /// </summary>
    private void Demote(ViewState item)
    {
        ArrayList children = this.GetBySize(item.Size + 1);
        item.Size++;
        for (int i = 0; i < children.Count; i++)
        {
            ViewState child = (ViewState) children[i];
            if (child.Id < item.Id)
            {
                continue;
            }
            if (child.Position > item.Position)
            {
                continue;
            }
            this.Demote(child);
        }
    }

    /// <summary>
    /// Within each level, joins every pair of overlapping ranges into the earlier-listed one and
    /// removes the other: at level 1, 2..5 and 4..8 become 2..8, while 2..5 and 6..8 only touch and
    /// are both kept.
    /// </summary>
    private void Merge()
    {
        int maxSize = this.MaxSize();
        for (int size = 0; size <= maxSize; size++)
        {
            ArrayList group = this.GetBySize(size);
            bool[] merged = new bool[group.Count];
            for (int i = 0; i < group.Count - 1; i++)
            {
                for (int j = 1; j < group.Count; j++)
                {
                    if (merged[i] || merged[j] || i == j)
                    {
                        continue;
                    }
                    ViewState target = (ViewState) group[i];
                    ViewState other = (ViewState) group[j];
                    // Skips the pair unless the inclusive ranges share at least one index.
                    if (target.Id > other.Position || other.Id > target.Position)
                    {
                        continue;
                    }
                    if (target.Id > other.Id)
                    {
                        target.Id = other.Id;
                    }
                    if (target.Position < other.Position)
                    {
                        target.Position = other.Position;
                    }
                    merged[j] = true;
                }
            }
            // Absorbed spans leave items only after every pair at this level is compared; group is
            // a separate list, so its indices stay unaffected.
            for (int k = group.Count - 1; k >= 0; k--)
            {
                if (merged[k])
                {
                    this.items.Remove(group[k]);
                }
            }
        }
    }

    /// <summary>
    /// Appends a span with an explicit level; Merge, Sort and the nesting checks are not applied.
    /// </summary>
    public void AddSpan(int start, int end, int size, bool visible)
    {
        ViewState item = new ViewState(start, end, size, visible);
        this.items.Add(item);
    }

    /// <summary>
    /// Visits levels from the deepest upward, comparing the new range with each span of that level;
    /// a branch that settles placement clears searching to stop before the next level. Adjacent
    /// ranges are joined: with one level-0 span 3..5, InsertSpan(6, 9, v) matches Position == start
    /// - 1 and widens it to 3..9 without adding a span.
    /// </summary>
    public void InsertSpan(int start, int end, bool visible)
    {
        int level = this.MaxSize();
        // An empty list takes the range as its first level-0 span.
        if (level < 0)
        {
            ViewState first = new ViewState(start, end, 0, visible);
            this.items.Add(first);
            return;
        }

        bool searching = true;
        do
        {
            ArrayList group = this.GetBySize(level);
            for (int i = 0; i < group.Count; i++)
            {
                ViewState item = (ViewState) group[i];
                ViewState parent = this.FindParent(item);
                // Existing span lies inside the new range: the new span takes its level and the
                // old one sinks with its children, as when 1..8 is inserted over level-0 span
                // 3..5. If the parent does not enclose the new range, only the old span sinks.
                if (item.Id >= start && item.Position <= end)
                {
                    if (parent == null)
                    {
                        this.items.Add(new ViewState(start, end, item.Size, visible));
                        this.Demote(item);
                    }
                    else if (parent.Id == start && parent.Position == end)
                    {
                        this.items.Add(new ViewState(start, end, item.Size, visible));
                        this.Demote(item);
                        searching = false;
                        break;
                    }
                    else if (parent.Id <= start && parent.Position >= end)
                    {
                        this.items.Add(new ViewState(start, end, item.Size, visible));
                        this.Demote(item);
                    }
                    else
                    {
                        item.Size++;
                    }
                }
                else if (item.Id <= start && item.Position >= end)
                {
                    // New range lies inside this span, so it becomes a child one level deeper and
                    // the search ends; inserting 3..5 under level-0 span 1..8 yields 3..5 at level
                    // 1.
                    this.items.Add(new ViewState(start, end, item.Size + 1, visible));
                    searching = false;
                    break;
                }
                else if (item.Id > end + 1)
                {
                    // A span separated from the new range by a gap only places it when that span
                    // is a root and the last one examined at this level.
                    if (parent == null && i == group.Count - 1)
                    {
                        this.items.Add(new ViewState(start, end, item.Size, visible));
                        searching = false;
                        break;
                    }
                }
                else if (item.Id > start && item.Id <= end && item.Position >= end)
                {
                    // Overlap at the right end: the part item.Id..end goes one level deeper, and
                    // the span's start moves to start, but not before its parent's start.
                    this.items.Add(new ViewState(item.Id, end, item.Size + 1, visible));
                    item.Id = parent == null ? start : Math.Max(start, parent.Id);
                }
                else if (item.Id == end + 1)
                {
                    // Span begins just after end, so it is stretched back to start, bounded by its
                    // parent.
                    item.Id = parent == null ? start : Math.Max(start, parent.Id);
                }
                else if (item.Position < start - 1)
                {
                    if (parent == null && i == group.Count - 1)
                    {
                        this.items.Add(new ViewState(start, end, item.Size, visible));
                        searching = false;
                        break;
                    }
                }
                else if (item.Position < end && item.Id < start && item.Position >= start)
                {
                    // Overlap at the left end, handled as the mirror of the right-end case.
                    this.items.Add(new ViewState(start, item.Position, item.Size + 1, visible));
                    item.Position = parent == null ? end : Math.Min(end, parent.Position);
                }
                else if (item.Position == start - 1)
                {
                    item.Position = parent == null ? end : Math.Min(end, parent.Position);
                }
            }
            level--;
        }
        while (level >= 0 && searching);

        // Widening above can leave ranges of one level overlapping, which Merge joins before Sort
        // restores order.
        this.Merge();
        this.Sort();
    }

    /// <summary>
    /// Removes start..end from every span and rebuilds the list by reinserting the surviving
    /// pieces, so levels are recomputed and only start, end and IsVisible of each piece carry over.
    /// </summary>
    public void ReplaceRange(int start, int end)
    {
        // The holes begin as the one removed range, are narrowed or split by Split, and stay
        // shared across all spans.
        ArrayList holes = new ArrayList();
        holes.Add(new ViewState(start, end, 0, false));
        ArrayList kept = new ArrayList();
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            this.Split(item, kept, holes);
        }
        this.items.RemoveRange(0, this.items.Count);
        for (int i = 0; i < kept.Count; i++)
        {
            ViewState item = (ViewState) kept[i];
            this.InsertSpan(item.Id, item.Position, item.IsVisible);
        }
    }

    /// <summary>
    /// Adds to result the parts of item outside the holes: span 2..9 against hole 4..6 yields 2..3
    /// and 7..9 and drops the hole, while a span strictly inside a hole is dropped and the hole is
    /// split around it.
    /// </summary>
    private void Split(ViewState item, ArrayList result, ArrayList holes)
    {
        if (holes.Count == 0)
        {
            result.Add(item.Clone());
            return;
        }

        bool keep = false;
        // keep is overwritten for every hole, so the span is copied whole only when the last hole
        // tested, at index 0, lies clear of it.
        for (int i = holes.Count - 1; i >= 0; i--)
        {
            ViewState hole = (ViewState) holes[i];
            int holeStart = hole.Id;
            int holeEnd = hole.Position;
            if (item.Id > holeStart && item.Position < holeEnd)
            {
                ViewState before = new ViewState(holeStart, item.Id - 1, 0, false);
                ViewState after = new ViewState(item.Position + 1, holeEnd, 0, false);
                holes.Remove(hole);
                holes.Add(before);
                holes.Add(after);
                keep = false;
            }
            else if (item.Id > holeEnd || item.Position < holeStart)
            {
                keep = true;
            }
            else if (item.Id >= holeStart && item.Id <= holeEnd && item.Position > holeEnd)
            {
                hole.Position = item.Id - 1;
                ViewState tail = item.Clone();
                tail.Id = holeEnd + 1;
                result.Add(tail);
                keep = false;
            }
            else if (item.Id < holeStart && item.Position >= holeStart && item.Position <= holeEnd)
            {
                hole.Id = item.Position + 1;
                ViewState head = item.Clone();
                head.Position = holeStart - 1;
                result.Add(head);
                keep = false;
            }
            else if (item.Id <= holeStart && item.Position >= holeEnd)
            {
                keep = false;
                holes.Remove(hole);
                if (item.Id != holeStart)
                {
                    ViewState head = item.Clone();
                    head.Position = holeStart - 1;
                    result.Add(head);
                }
                if (item.Position != holeEnd)
                {
                    ViewState tail = item.Clone();
                    tail.Id = holeEnd + 1;
                    result.Add(tail);
                }
            }
        }

        if (keep)
        {
            result.Add(item.Clone());
        }
    }

    /// <summary>
    /// Spans starting after index move up by one and spans containing it grow by one, so 3..5
    /// becomes 4..6 for ShiftStart(2) and 3..6 for ShiftStart(3).
    /// </summary>
    public void ShiftStart(int index)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            ViewState item = this[i];
            if (index < item.Id)
            {
                item.Id++;
                item.Position++;
            }
            else if (item.Position >= index)
            {
                item.Position++;
            }
        }
    }

    /// <summary>
    /// A one-index span on index is dropped, later spans move down and spans containing it shrink,
    /// so 3..5 becomes 3..4 for DeleteAt(4); the loop runs backward because it removes while
    /// iterating.
    /// </summary>
    public void DeleteAt(int index)
    {
        for (int i = this.items.Count - 1; i >= 0; i--)
        {
            ViewState item = this[i];
            if (index == item.Id && index == item.Position)
            {
                this.items.Remove(item);
            }
            else if (index < item.Id)
            {
                item.Id--;
                item.Position--;
            }
            else if (item.Position >= index)
            {
                item.Position--;
            }
        }

        // Shrinking can leave spans duplicate, overlapping or misnested, so the list is rebuilt
        // through InsertSpan, which recomputes levels and keeps only range and IsVisible.
        ArrayList copy = new ArrayList(this.items);
        this.items.RemoveRange(0, this.items.Count);
        for (int i = 0; i < copy.Count; i++)
        {
            ViewState item = (ViewState) copy[i];
            this.InsertSpan(item.Id, item.Position, item.IsVisible);
        }
    }

    /// <summary>
    /// Keeps only indices 0..count-1: with count 5, span 6..8 is removed and 3..7 is clamped to
    /// 3..4, then the list is rebuilt as in DeleteAt; zero clears everything.
    /// </summary>
    public void TrimTo(int count)
    {
        if (count == 0)
        {
            this.items.RemoveRange(0, this.items.Count);
            return;
        }

        int last = count - 1;
        for (int i = this.items.Count - 1; i >= 0; i--)
        {
            ViewState item = this[i];
            if (item.Id > last)
            {
                this.items.Remove(item);
            }
            else if (item.Position >= last)
            {
                item.Position = last;
            }
        }

        ArrayList copy = new ArrayList(this.items);
        this.items.RemoveRange(0, this.items.Count);
        for (int i = 0; i < copy.Count; i++)
        {
            ViewState item = (ViewState) copy[i];
            this.InsertSpan(item.Id, item.Position, item.IsVisible);
        }
    }
}
