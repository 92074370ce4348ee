internal partial class LayoutEngine2
{
    /// <summary>
    /// Public mutable statics: the static constructor below assigns them, but any code may
    /// overwrite them afterwards.
    /// </summary>
    public static int EdgeMargin;
    public static int Gap;
    public static int InitialDepthLimit;
    public static int Padding;

    /// <summary>
    /// Runs once before the class is first used, so these four values are in place before any other
    /// member reads them.
    /// </summary>
    static LayoutEngine2()
    {
        EdgeMargin = 10;
        Gap = 8;
        InitialDepthLimit = 5;
        Padding = 16;
    }

    /// <summary>
    /// Calls the setters on target in a fixed order, each with the value of a getter on source, so
    /// the order of the calls is kept as written. Where a boolean getter on source is followed by
    /// an if, the next value is passed only when that boolean is false.
    /// </summary>
    private static void CopyNodes(IStyleWriter target, IStyleWriter source)
    {
        // When this call on target returns true, nothing is copied at all.
        if (target.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }
        target.__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c());
        target.__n5feceb66ffc86f38d952786c(source.__n4e07408562bedb8b60ce05c1());
        target.__n4b227777d4dd1fc61c6f884f(source.__n4a44dc15364204a80fe80e90());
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

    /// <summary>
    /// Appends a new LabelItem2 to aqqn for each entry of aqqk, then empties aqqk and refills it
    /// with new LabelItem2 objects built from aqqi. Every entry read is cast to DepthCounter, so
    /// any other type throws InvalidCastException.
    /// </summary>
    private static void RebuildChildren(ChartModel model)
    {
        int i;
        for (i = 0; i < model.agbb().aqqk().Count; i++)
        {
            DepthCounter current = (DepthCounter) model.agbb().aqqk()[i];
            
            // Each copy is built with null as its first constructor argument and then given four
            // values read from the source entry.
            LabelItem2 finalItem = new LabelItem2(null, current.__n5feceb66ffc86f38d952786c());
            finalItem.__n5feceb66ffc86f38d952786c(current.__n6b86b273ff34fce19d6b804e());
            finalItem.__n6b86b273ff34fce19d6b804e(current.__n4e07408562bedb8b60ce05c1());
            finalItem.__nd4735e3a265e16eee03f5971(current.__n4b227777d4dd1fc61c6f884f());
            finalItem.__n5feceb66ffc86f38d952786c(current.__nd4735e3a265e16eee03f5971());
            model.agbb().aqqn().Add(finalItem);
        }
        // The clear has to come after the first loop has read aqqk and before the refill;
        // otherwise the new items would be appended after the old ones.
        model.agbb().aqqk().Clear();
        for (i = 0; i < model.agbb().aqqi().Count; i++)
        {
            DepthCounter original = (DepthCounter) model.agbb().aqqi()[i];
            
            LabelItem2 workingItem = new LabelItem2(null, original.__n5feceb66ffc86f38d952786c());
            workingItem.__n5feceb66ffc86f38d952786c(original.__n6b86b273ff34fce19d6b804e());
            workingItem.__n6b86b273ff34fce19d6b804e(original.__n4e07408562bedb8b60ce05c1());
            workingItem.__nd4735e3a265e16eee03f5971(original.__n4b227777d4dd1fc61c6f884f());
            workingItem.__n5feceb66ffc86f38d952786c(original.__nd4735e3a265e16eee03f5971());
            model.agbb().aqqk().Add(workingItem);
        }
    }

    /// <summary>
    /// Returns one list per level except the deepest, which GetLastLevel returns. For example,
    /// depth 3 gives two lists, holding levels 0 and 1. When depth is 0 or 1 the result is null,
    /// not an empty array.
    /// </summary>
    internal static System.Collections.ArrayList[] SplitLevels(NodeList2 nodes)
    {
        System.Collections.ArrayList[] levels = null;
        int depth = LayoutEngine2.CountLevels(nodes);
        if (depth <= 1)
        {
            return null;
        }
        levels = new System.Collections.ArrayList[depth - 1];
        for (int i = 0; i < depth - 1; i++)
        {
            levels[i] = new System.Collections.ArrayList();
            LayoutEngine2.CollectLevel(nodes, i, 0, levels[i]);
        }
        return levels;
    }

    /// <summary>
    /// With an empty list, depth is 0 and the target level is -1. CollectLevel starts at level 0
    /// and only counts up, so it never matches -1, and the result comes back empty.
    /// </summary>
    internal static System.Collections.ArrayList GetLastLevel(NodeList2 nodes)
    {
        System.Collections.ArrayList result = null;
        result = new System.Collections.ArrayList();
        int depth = LayoutEngine2.CountLevels(nodes);
        LayoutEngine2.CollectLevel(nodes, depth - 1, 0, result);
        return result;
    }

    /// <summary>
    /// Measures depth by following only the first child at each step. For example, when the first
    /// node has a child and that child has none, the result is 2. Deeper branches under later nodes
    /// are not counted.
    /// </summary>
    private static int CountLevels(NodeList2 nodes)
    {
        if (nodes.Count == 0)
        {
            return 0;
        }
        DepthCounter node = nodes.__n5feceb66ffc86f38d952786c(0);
        int depth = 1;
        while (node.__nef2d127de37b942baad06145().Count > 0)
        {
            depth++;
            node = node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
        }
        return depth;
    }

    /// <summary>
    /// Walks the tree depth-first and appends the nodes at targetLevel in left-to-right order.
    /// Nodes above that level with no children add nothing.
    /// </summary>
    private static void CollectLevel(NodeList2 nodes, int targetLevel, int currentLevel, System.Collections.ArrayList result)
    {
        if (targetLevel == currentLevel)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                DepthCounter node = nodes.__n5feceb66ffc86f38d952786c(i);
                
                result.Add(node);
            }
            return;
        }
        for (int index = 0; index < nodes.Count; index++)
        {
            DepthCounter parent = nodes.__n5feceb66ffc86f38d952786c(index);
            
            LayoutEngine2.CollectLevel(parent.__nef2d127de37b942baad06145(), targetLevel, currentLevel + 1, result);
        }
    }
}
