/*
 * Offers static helpers for layout data: it merges one element sequence into another, rebuilds a
 * plot area's lists by copying entries between them, and groups a node tree by depth. Depth
 * grouping works in two steps. CountDepth measures the tree along its first children, then
 * CollectAtDepth walks the tree recursively and gathers the nodes at one chosen level. The three
 * default sizes are set once by the static constructor.
 */
using System.Collections;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Starts at 10, and the two fields below start at 8 and 14, all assigned in the static
    /// constructor. Being static, a change affects every later use.
    /// </summary>
    public static int DefaultWidth;

    public static int DefaultHeight;

    public static int DefaultMargin;

    private static void MergeElements(ElementSequence target, ElementSequence source)
    {
        // If this check on the target is true, nothing is merged and the target is left unchanged.
        if (target.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }
        target.__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c());
        target.__n5feceb66ffc86f38d952786c(source.__n4e07408562bedb8b60ce05c1());
        target.__n4b227777d4dd1fc61c6f884f(source.__n4a44dc15364204a80fe80e90());
        // Some values are copied only when a preceding flag read from the source is false. When
        // that flag is true, only the flag itself is passed on, and the related value in the
        // target keeps what it had.
        if (!source.__n4a44dc15364204a80fe80e90())
        {
            target.__n5feceb66ffc86f38d952786c(source.__nd4735e3a265e16eee03f5971());
        }
        target.__n6b86b273ff34fce19d6b804e(source.__ne629fa6598d732768f7c726b());
        target.__nd4735e3a265e16eee03f5971(source.__n9400f1b21cb527d7fa3d3eab());
        target.__nd4735e3a265e16eee03f5971(source.__n2c624232cdd221771294dfbb());
        target.__n2c624232cdd221771294dfbb(source.__n35135aaa6cc23891b40cb3f3());
        if (!source.__n35135aaa6cc23891b40cb3f3())
        {
            target.__nd4735e3a265e16eee03f5971(source.__n8527a891e224136950ff32ca());
        }
        target.__n19581e27de7ced00ff1ce50b(source.__n624b60c58c9d8bfb6ff1886c());
        if (!source.__n624b60c58c9d8bfb6ff1886c())
        {
            target.__n4b227777d4dd1fc61c6f884f(source.__n4ec9599fc203d176a301536c());
        }
        target.__n7902699be42c8a8e46fbbb45(source.__n59e19706d51d39f66711c265());
        if (!source.__n59e19706d51d39f66711c265())
        {
            target.__n4e07408562bedb8b60ce05c1(source.__nb17ef6d19c7a5b1ee83b907c());
        }
        target.__ne7f6c011776e8db7cd330b54(source.__n670671cd97404156226e5079());
        if (!source.__n670671cd97404156226e5079())
        {
            target.__nef2d127de37b942baad06145(source.__nf5ca38f748a1d6eaf726b8a4());
        }
    }

    private static void RebuildLists(PlotArea2 plotArea)
    {
        // Each entry in ovt is copied into a new CellValue4 and appended to ovs. The copies are
        // new objects, so ovs never shares instances with ovt.
        for (int i = 0; i < plotArea.aleg().ovt().Count; i++)
        {
            ArgumentList current = (ArgumentList)plotArea.aleg().ovt()[i];
            ArgumentList copy = new CellValue4(null, current.__n5feceb66ffc86f38d952786c());
            copy.__n5feceb66ffc86f38d952786c(current.__n6b86b273ff34fce19d6b804e());
            copy.__n6b86b273ff34fce19d6b804e(current.__n4e07408562bedb8b60ce05c1());
            copy.__nd4735e3a265e16eee03f5971(current.__n4b227777d4dd1fc61c6f884f());
            copy.__n5feceb66ffc86f38d952786c(current.__nd4735e3a265e16eee03f5971());
            plotArea.aleg().ovs().Add(copy);
        }
        // ovt must be cleared before the ovr copies are added. Otherwise ovt would end up holding
        // both its old entries and the new ones.
        plotArea.aleg().ovt().Clear();
        for (int j = 0; j < plotArea.aleg().ovr().Count; j++)
        {
            ArgumentList pending = (ArgumentList)plotArea.aleg().ovr()[j];
            ArgumentList copy = new CellValue4(null, pending.__n5feceb66ffc86f38d952786c());
            copy.__n5feceb66ffc86f38d952786c(pending.__n6b86b273ff34fce19d6b804e());
            copy.__n6b86b273ff34fce19d6b804e(pending.__n4e07408562bedb8b60ce05c1());
            copy.__nd4735e3a265e16eee03f5971(pending.__n4b227777d4dd1fc61c6f884f());
            copy.__n5feceb66ffc86f38d952786c(pending.__nd4735e3a265e16eee03f5971());
            plotArea.aleg().ovt().Add(copy);
        }
    }

    internal static ArrayList[] SplitByLevel(NodeList2 nodes)
    {
        ArrayList[] result = null;
        // Returns null when the tree has at most one level, including when it is empty. For a
        // depth of 3, the result holds 2 lists, for levels 0 and 1. The deepest level is left to
        // CollectLeaves.
        int num = CountDepth(nodes);
        if (num > 1)
        {
            result = new ArrayList[num - 1];
            for (int level = 0; level < num - 1; level++)
            {
                result[level] = new ArrayList();
                CollectAtDepth(nodes, level, 0, result[level]);
            }
        }
        return result;
    }

    internal static ArrayList CollectLeaves(NodeList2 nodes)
    {
        ArrayList arrayList = null;
        arrayList = new ArrayList();
        int num = CountDepth(nodes);
        // For an empty list the depth is 0, so the target level is -1. CollectAtDepth then finds
        // no nodes at level 0 to descend into, and the result is an empty list rather than null.
        CollectAtDepth(nodes, num - 1, 0, arrayList);
        return arrayList;
    }

    private static int CountDepth(NodeList2 nodes)
    {
        if (nodes.Count == 0)
        {
            return 0;
        }
        // Depth is measured only along the first child at each level, so it assumes every branch
        // is equally deep.
        ArgumentList node = nodes.__n5feceb66ffc86f38d952786c(0);
        int depth = 1;
        while (node.__nef2d127de37b942baad06145().Count > 0)
        {
            depth++;
            node = node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
        }
        return depth;
    }

    private static void CollectAtDepth(NodeList2 nodes, int targetDepth, int currentDepth, ArrayList output)
    {
        if (targetDepth == currentDepth)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                ArgumentList item = nodes.__n5feceb66ffc86f38d952786c(i);
                output.Add(item);
            }
        }
        else
        {
            for (int j = 0; j < nodes.Count; j++)
            {
                ArgumentList child = nodes.__n5feceb66ffc86f38d952786c(j);
                // The recursion goes one level deeper per call until the current level matches the
                // target. A branch that ends early passes an empty child list and adds nothing.
                CollectAtDepth(child.__nef2d127de37b942baad06145(), targetDepth, currentDepth + 1, output);
            }
        }
    }

    static LayoutEngine()
    {
        LayoutEngine.DefaultWidth = 10;
        LayoutEngine.DefaultHeight = 8;
        LayoutEngine.DefaultMargin = 14;
    }
}
