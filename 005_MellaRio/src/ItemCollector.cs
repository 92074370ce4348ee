/*
 * Gathers the other nodes from frg() that lie wholly inside this collector's bounds. Nodes whose
 * fse() is Absolute are tested against a rectangle built from ftp, ftq, fsx and ftc. OneCell and
 * TwoCell nodes are tested against start and end anchors, each a cell value plus an offset. Each
 * contained node is added to the result, followed by the akwb() entries of nodes whose frm() is
 * true.
 */
#pragma warning disable 109

using System.Collections;

internal class ItemCollector : NodeBase
{
    private bool isReady;

    internal ItemCollector(ParentHost host) : base(host, spr4874.Group, host)
    {
        fpp = new ItemHelper(this);
    }

    public bool IsReady
    {
        get
        {
            return isReady;
        }
        set
        {
            isReady = value;
        }
    }

    internal ArrayList CollectItems()
    {
        // The result list is filled in frg() order, with each node's akwb() entries placed
        // directly after that node.
        ArrayList items = new ArrayList();
        ItemMode mode = fse();
        // The eight anchor values are read with the mode forced to TwoCell. The saved mode is
        // restored at once, so this collector's own mode is unchanged after the call.
        fqa(ItemMode.TwoCell);
        int firstStart = fsf();
        int firstStartOffset = fsg();
        int secondStart = fsi();
        int secondStartOffset = fsk();
        int firstEnd = fsn();
        int firstEndOffset = fsp();
        int secondEnd = fsr();
        int secondEndOffset = fst();
        fqa(mode);
        // A value of -1 marks the collector's own rectangle as not yet computed. It is worked out
        // only when the first Absolute node is met.
        int left = -1;
        int top = -1;
        int bottom = -1;
        int right = -1;
        foreach (NodeBase item in frg())
        {
            // The collector never contains itself. Nodes reporting frq() are also skipped.
            if (item == this || item.frq())
            {
                continue;
            }

            bool contained = false;
            // A node whose mode is none of the three handled cases keeps contained false and is
            // left out.
            switch (item.fse())
            {
                case ItemMode.Absolute:
                {
                    if (left == -1)
                    {
                        left = ftp();
                        top = ftq();
                        bottom = top + fsx();
                        right = left + ftc();
                    }

                    int itemLeft = item.ftp();
                    int itemTop = item.ftq();
                    int itemBottom = itemTop + item.fsx();
                    int itemRight = itemLeft + item.ftc();
                    // Edges are inclusive. Example: own left 10, width 100 gives right 110. A node
                    // with left 20 and width 90 also has right 110 and still counts as contained.
                    contained = itemLeft >= left && itemRight <= right
                        && itemTop >= top && itemBottom <= bottom;
                    break;
                }
                case ItemMode.OneCell:
                case ItemMode.TwoCell:
                {
                    int itemFirstStart = item.fsf();
                    int itemFirstStartOffset = item.fsg();
                    int itemSecondStart = item.fsi();
                    int itemSecondStartOffset = item.fsk();
                    // Starts are compared with the cell value first and the offset breaking ties.
                    // Example: with an own start of cell 3, offset 50, a node at 3/40 fails, while
                    // 3/50 and 4/0 pass.
                    if ((itemFirstStart > firstStart
                            || (itemFirstStart == firstStart && itemFirstStartOffset >= firstStartOffset))
                        && (itemSecondStart > secondStart
                            || (itemSecondStart == secondStart && itemSecondStartOffset >= secondStartOffset)))
                    {
                        ItemMode itemMode = item.fse();
                        // The node's end anchors are read in TwoCell mode too. Its own mode is put
                        // back at 95.
                        item.fqa(ItemMode.TwoCell);
                        int itemFirstEnd = item.fsn();
                        int itemFirstEndOffset = item.fsp();
                        int itemSecondEnd = item.fsr();
                        int itemSecondEndOffset = item.fst();
                        // This applies the same cell-then-offset order to the ends, but the node's
                        // ends must not pass the collector's ends.
                        contained = (itemFirstEnd < firstEnd
                                || (itemFirstEnd == firstEnd && itemFirstEndOffset <= firstEndOffset))
                            && (itemSecondEnd < secondEnd
                                || (itemSecondEnd == secondEnd && itemSecondEndOffset <= secondEndOffset));
                        item.fqa(itemMode);
                    }

                    break;
                }
            }

            if (!contained)
            {
                continue;
            }

            items.Add(item);
            if (item.frm())
            {
                // Entries from akwb() are added without the containment test.
                items.AddRange(((ChildCollection)(object)item).akwb());
            }
        }

        return items;
    }

    internal void CopyFrom(ItemCollector source, CopyState state)
    {
        // fqa(source, state) copies the base state first, then the ready flag is copied.
        fqa(source, state);
        isReady = source.isReady;
    }
}
