/*
 * Keeps BlockInfo segments in a list sorted ascending by xuz(), alongside an optional head block
 * and a default width. The binary searches and the insert-position lookup rely on that order, so
 * every add must keep it. AdjustSegments and InsertGap shift offsets within 0..16383 when ranges
 * are removed or opened. ResolveLength and ComputeScaledTotal consult only head and width, not the
 * list. BuildRuns merges contiguous matching segments into MetaRecord runs, and head fills gaps up
 * to 256.
 */
using System.Collections;

using System.Windows.Forms;




using System.Security.Permissions;

using System.Security.Cryptography;







using System.Web;

internal class CellCollection5 : CollectionBase {
    internal BlockInfo head;
    private double width;
    private WorkbookContext context;
    internal CellCollection5(WorkbookContext context, double width) {
        this.context = context;
        this.width = width;
    }
    /// <summary>
    /// Created on first read at offset 0, so reading Head makes the head-based checks below stop
    /// returning their empty-head defaults.
    /// </summary>
    internal BlockInfo Head {
        get {
            if (head == null) {
                head = new BlockInfo(0, context, width);
            }
            return head;
        }
    }
    internal double Width {
        get {
            return width;
        }
        set {
            width = value;
        }
    }
    /// <summary>
    /// Looks only at head, never at the list: -1 unless head exists, starts at or before offset and
    /// xvj() is true.
    /// </summary>
    internal int FindSegmentIndex(int offset) {
        if (head == null || head.xuz() > offset || !head.xvj()) {
            return -1;
        }
        return head.xva();
    }
    internal bool ContainsOffset(int offset) {
        if (head == null || head.xuz() > offset) {
            return false;
        }
        return head.xvh();
    }
    /// <summary>
    /// Offsets before head (or with no head) get the default width; a head with xvh() set yields 0
    /// unless includeHidden.
    /// </summary>
    internal double ResolveLength(int offset, bool includeHidden) {
        if (head == null || head.xuz() > offset) {
            return width;
        }
        if (!includeHidden && head.xvh()) {
            return 0d;
        }
        return head.xuw;
    }
    /// <summary>
    /// Sums the converted per-offset lengths over start..end inclusive, then scales by 1.05 only
    /// when applyScale and FitToPage both hold; adding 0.5 before the cast rounds, e.g. a total of
    /// 20 becomes 21.
    /// </summary>
    internal int ComputeScaledTotal(int start, int end, bool includeHidden, bool applyScale) {
        bool fitToPage = context.lqh() == CellType2.FitToPage;
        double scale = applyScale && fitToPage ? 1.05 : 1.0;
        int total = 0;
        for (int offset = start; offset <= end; offset++) {
            double length = width;
            if (head != null && head.xuz() <= offset) {
                if (!includeHidden && head.xvh()) {
                    length = 0d;
                } else {
                    length = head.xuw;
                }
            }
            total += NameValidator2.bbjf(length, context.lnj());
        }
        return (int)(total * scale + 0.5);
    }
    /// <summary>
    /// Both getters index by position, not by offset.
    /// </summary>
    public BlockInfo GetSegment(int index) {
        return (BlockInfo)InnerList[index];
    }
    public BlockInfo GetSegmentByIndex(int index) {
        return (BlockInfo)InnerList[index];
    }
    /// <summary>
    /// Returns null unless a segment sits at exactly this offset.
    /// </summary>
    internal BlockInfo FindSegment(int offset) {
        int index = IndexOfOffset(offset);
        if (index == -1) {
            return null;
        }
        return (BlockInfo)List[index];
    }
    internal bool IsSegmentFlagged(int offset) {
        BlockInfo block = FindSegment(offset);
        if (block != null) {
            return block.xvj();
        }
        return false;
    }
    /// <summary>
    /// When absent, the new block is built with head passed along and inserted at the sorted
    /// position, so list order is kept.
    /// </summary>
    public BlockInfo GetOrInsertSegment(int offset) {
        int index = -1;
        bool found = TryGetIndexOfOffset(offset, out index);
        if (!found) {
            BlockInfo block = new BlockInfo((short)offset, context, width, head);
            InnerList.Insert(index, (object)block);
            return block;
        }
        return (BlockInfo)InnerList[index];
    }
    /// <summary>
    /// Appends without sorting, so callers must add offsets in ascending order.
    /// </summary>
    internal BlockInfo AddSegment(int offset) {
        BlockInfo block = new BlockInfo((short)offset, context, width);
        InnerList.Add((object)block);
        return block;
    }
    internal int IndexOfOffset(int offset) {
        if (Count == 0) {
            return -1;
        }
        int low = 0;
        int high = Count - 1;
        while (low <= high) {
            int mid = (low + high) / 2;
            BlockInfo block = (BlockInfo)InnerList[mid];
            if (block.xuz() == offset) {
                return mid;
            }
            if (block.xuz() > offset) {
                high = mid - 1;
            } else {
                low = mid + 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// On a miss, index is the insertion point: for offsets [2,5,9], searching 6 ends on 9 and
    /// gives 2, while searching 10 ends on 9 and gives 3; an empty list gives 0.
    /// </summary>
    internal bool TryGetIndexOfOffset(int offset, out int index) {
        if (Count == 0) {
            index = 0;
            return false;
        }
        int low = 0;
        int high = Count - 1;
        int mid = 0;
        BlockInfo block = null;
        while (low <= high) {
            mid = (low + high) / 2;
            block = (BlockInfo)InnerList[mid];
            if (block.xuz() == offset) {
                index = mid;
                return true;
            }
            if (block.xuz() > offset) {
                high = mid - 1;
            } else {
                low = mid + 1;
            }
        }
        if (block.xuz() >= offset) {
            index = mid;
        } else {
            index = mid + 1;
        }
        return false;
    }
    /// <summary>
    /// The bounds are trusted as given and are not checked against Count.
    /// </summary>
    internal int FindIndexInRange(int offset, int low, int high) {
        if (Count == 0) {
            return -1;
        }
        while (low <= high) {
            int mid = (low + high) / 2;
            BlockInfo block = (BlockInfo)InnerList[mid];
            if (block.xuz() == offset) {
                return mid;
            }
            if (block.xuz() > offset) {
                high = mid - 1;
            } else {
                low = mid + 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// Removes segments at offset..offset+count-1 and shifts later ones down by count; the check on
    /// the last segment is taken before the shift.
    /// </summary>
    internal void AdjustSegments(int offset, int count) {
        if (Count == 0) {
            return;
        }
        BlockInfo last = (BlockInfo)InnerList[Count - 1];
        int maxOffset = 16383;
        bool lastAtEnd = maxOffset == last.xuz();
        for (int i = 0; i < count; i++) {
            int index = IndexOfOffset(offset + i);
            if (index != -1) {
                InnerList.RemoveAt(index);
            }
        }
        for (int i = 0; i < Count; i++) {
            BlockInfo block = (BlockInfo)InnerList[i];
            if (block.xuz() > offset) {
                block.xva(block.xuz() - count);
            }
        }
        // Only when the last segment sat at 16383 does the tail get refilled to the end with
        // copies of its settings. With count 2 it moves to 16381, and new blocks fill 16382 and
        // 16383.
        if (!lastAtEnd || offset + count - 1 >= maxOffset) {
            return;
        }
        for (int i = 1; i <= count; i++) {
            BlockInfo block = new BlockInfo((short)(last.xuz() + i), context, width);
            block.xvc(last.xva());
            block.xvc(last.xvf());
            block.xvc(last.xvb());
            InnerList.Add((object)block);
        }
    }
    /// <summary>
    /// Shifts segments at or after offset up by count; since the list is sorted, the first one
    /// pushed past 16383 and all after it are removed.
    /// </summary>
    internal void InsertGap(int offset, int count) {
        if (Count == 0) {
            return;
        }
        for (int i = 0; i < Count; i++) {
            BlockInfo block = GetSegmentByIndex(i);
            if (block.xuz() < offset) {
                continue;
            }
            if (block.xuz() + count > 16383) {
                while (i < Count) {
                    RemoveAt(i);
                }
                break;
            }
            block.xva(block.xuz() + count);
        }
        // New segments offset..offset+count-1 copy the settings of the segment at offset-1 and go
        // right after it; if none exists there, the gap stays empty.
        if (offset <= 0) {
            return;
        }
        int index = IndexOfOffset(offset - 1);
        if (index == -1) {
            return;
        }
        BlockInfo source = GetSegmentByIndex(index);
        for (int i = 0; i < count; i++) {
            BlockInfo block = new BlockInfo((short)(offset + i), context, width);
            block.xvc(source.xva());
            block.xvc(source.xvf());
            block.xvc(source.xvb());
            InnerList.Insert(index + i + 1, (object)block);
        }
    }
    /// <summary>
    /// Head serves as the filler only when xvm() is true, and it is copied first; limit is head's
    /// offset capped at 256. Example with head at 10, segments 3,4 and 20: runs 3..4, 10..19
    /// (filler), 20..20, 21..256 (filler).
    /// </summary>
    internal ArrayList BuildRuns() {
        ArrayList runs = new ArrayList();
        BlockInfo defaultBlock = head;
        int limit = 16383;
        if (defaultBlock != null) {
            if (!defaultBlock.xvm()) {
                defaultBlock = null;
            } else {
                BlockInfo copy = new BlockInfo(defaultBlock.xuz(), context, width, defaultBlock);
                defaultBlock = copy;
                limit = copy.xuz();
                if (limit > 256) {
                    limit = 256;
                }
            }
        }
        int next = 0;
        int i = 0;
        while (i < Count) {
            BlockInfo current = GetSegmentByIndex(i);
            // Filler runs begin no earlier than limit, so gaps before head's offset stay
            // uncovered.
            if (current.xuz() - next != 0 && defaultBlock != null && current.xuz() > limit) {
                if (next < limit) {
                    next = limit;
                }
                MetaRecord gap = new MetaRecord();
                gap.rzi(defaultBlock, context.lnj().tbq(), context.lnj().tco(), next, current.xuz() - 1);
                runs.Add((object)gap);
            }
            int start = current.xuz();
            int length = 0;
            i++;
            while (i < Count) {
                BlockInfo following = GetSegmentByIndex(i);
                // Merges while offsets stay consecutive and xva(following) holds on the run's
                // first segment.
                if (following.xuz() != current.xuz() + length + 1 || !current.xva(following)) {
                    break;
                }
                length++;
                i++;
            }
            MetaRecord run = new MetaRecord();
            run.rzi(current, context.lnj().tbq(), context.lnj().tco(), start, start + length);
            runs.Add((object)run);
            next = start + length + 1;
        }
        // The tail filler is only emitted if coverage has not already passed 256.
        if (defaultBlock != null && next <= 256) {
            if (next < limit) {
                next = limit;
            }
            MetaRecord tail = new MetaRecord();
            tail.rzi(defaultBlock, context.lnj().tbq(), context.lnj().tco(), next, 256);
            runs.Add((object)tail);
        }
        return runs;
    }
    /// <summary>
    /// Rebuilds the list in the source's order, which keeps it sorted. If the source has no head,
    /// this collection's head is left unchanged.
    /// </summary>
    internal void CopyFrom(CellCollection5 source, CopyOptions options) {
        width = source.width;
        InnerList.Clear();
        for (int i = 0; i < source.Count; i++) {
            BlockInfo from = source.GetSegmentByIndex(i);
            BlockInfo to = AddSegment(from.xuz());
            to.xvc(from, options);
        }
        if (source.head == null) {
            return;
        }
        head = new BlockInfo(source.head.xuz(), context, width);
        head.xvc(source.head, options);
    }
}
