/*
 * Provides static layout helpers: a cursor-settings copy, a snapshot-and-replace of a layout's
 * node lists, and routines that flatten a tree of CellNode items level by level. SplitIntoPaths
 * and CollectPaths both take the tree depth from CountLeadingItems and gather nodes through the
 * recursive FlattenInto. MirrorNodes works through the layout's previous, current and source lists
 * in a fixed order.
 */
using System.Collections;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Runs once, before any static member of the struct is first used, and assigns the three
    /// static values.
    /// </summary>
    static LayoutEngine()
    {
        EdgeMargin = 10;
        ExtraGap = 8;
        ResetState = 14;
    }

    /// <summary>
    /// A locked target is left untouched. Each auto flag is copied before its explicit value, and
    /// the value is copied only when the source flag is off, so an auto setting keeps the target's
    /// own value.
    /// </summary>
    private static void CopyRecords(RecordCursor target, RecordCursor source)
    {
        if (target.IsLocked())
        {
            return;
        }

        target.SetStyle(source.GetStyle());
        target.SetFormat(source.GetFormat());
        target.SetAutoMinimum(source.IsAutoMinimum());
        if (!source.IsAutoMinimum())
        {
            target.SetMinimum(source.GetMinimum());
        }

        target.SetCrossMode(source.GetCrossMode());
        target.SetMajorTick(source.GetMajorTick());
        target.SetMinorTick(source.GetMinorTick());
        target.SetAutoMaximum(source.IsAutoMaximum());
        if (!source.IsAutoMaximum())
        {
            target.SetMaximum(source.GetMaximum());
        }

        target.SetAutoMajorUnit(source.IsAutoMajorUnit());
        if (!source.IsAutoMajorUnit())
        {
            target.SetMajorUnit(source.GetMajorUnit());
        }

        target.SetAutoMinorUnit(source.IsAutoMinorUnit());
        if (!source.IsAutoMinorUnit())
        {
            target.SetMinorUnit(source.GetMinorUnit());
        }

        target.SetAutoCrossValue(source.IsAutoCrossValue());
        if (!source.IsAutoCrossValue())
        {
            target.SetCrossValue(source.GetCrossValue());
        }
    }

    /// <summary>
    /// Previous nodes are appended without being cleared first, so repeated calls add up there.
    /// Copies keep the key, row, column, value and text but are created with a null first argument,
    /// and children are not copied.
    /// </summary>
    private static void MirrorNodes(LayoutContext context)
    {
        // keep a copy of the current nodes before they are rebuilt
        for (int i = 0; i < context.GetLayout().GetCurrentNodes().Count; i++)
        {
            CellNode node = (CellNode)context.GetLayout().GetCurrentNodes()[i];
            CellNode copy = new CellItem(null, node.GetKey());
            copy.SetRow(node.GetRow());
            copy.SetColumn(node.GetColumn());
            copy.SetValue(node.GetValue());
            copy.SetText(node.GetText());
            context.GetLayout().GetPreviousNodes().Add(copy);
        }

        // Clearing the current list here keeps the source copies from being added after the old
        // entries.
        context.GetLayout().GetCurrentNodes().Clear();

        for (int i = 0; i < context.GetLayout().GetSourceNodes().Count; i++)
        {
            CellNode node = (CellNode)context.GetLayout().GetSourceNodes()[i];
            CellNode copy = new CellItem(null, node.GetKey());
            copy.SetRow(node.GetRow());
            copy.SetColumn(node.GetColumn());
            copy.SetValue(node.GetValue());
            copy.SetText(node.GetText());
            context.GetLayout().GetCurrentNodes().Add(copy);
        }
    }

    /// <summary>
    /// Returns null when the depth is 0 or 1. Otherwise it returns one list per level except the
    /// deepest; for example, depth 3 gives two lists holding the level-0 and level-1 nodes.
    /// </summary>
    internal static ArrayList[] SplitIntoPaths(ItemCollection3 items)
    {
        ArrayList[] result = null;
        int depth = CountLeadingItems(items);
        if (depth > 1)
        {
            result = new ArrayList[depth - 1];
            for (int i = 0; i < depth - 1; i++)
            {
                result[i] = new ArrayList();
                FlattenInto(items, i, 0, result[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Gathers only the deepest level. An empty collection gives target level -1, which never
    /// matches, so an empty list comes back.
    /// </summary>
    internal static ArrayList CollectPaths(ItemCollection3 items)
    {
        ArrayList result = new ArrayList();
        int depth = CountLeadingItems(items);
        FlattenInto(items, depth - 1, 0, result);
        return result;
    }

    /// <summary>
    /// Depth is measured only along the chain of first children; for example, an item whose first
    /// child has one childless child gives 3.
    /// </summary>
    private static int CountLeadingItems(ItemCollection3 items)
    {
        if (items.Count == 0)
        {
            return 0;
        }

        CellNode node = items.GetItem(0);
        int depth = 1;
        while (node.GetChildren().Count > 0)
        {
            depth++;
            node = node.GetChildren().GetItem(0);
        }
        return depth;
    }

    /// <summary>
    /// Walks depth-first, left to right, so nodes come out in tree order. A branch that ends before
    /// the target level adds nothing.
    /// </summary>
    private static void FlattenInto(ItemCollection3 items, int targetLevel, int level, ArrayList result)
    {
        if (targetLevel == level)
        {
            for (int i = 0; i < items.Count; i++)
            {
                CellNode node = items.GetItem(i);
                result.Add(node);
            }
            return;
        }

        for (int i = 0; i < items.Count; i++)
        {
            CellNode node = items.GetItem(i);
            FlattenInto(node.GetChildren(), targetLevel, level + 1, result);
        }
    }
}
