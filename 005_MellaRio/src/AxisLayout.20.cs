/*
 * Copies reader state between elements, duplicates the records in a sheet's three record lists,
 * and flattens an item tree into per-level lists. CountDepth measures the tree, and CollectPath
 * walks it depth-first to gather every item at one level; SplitIntoLevels and GetLastPath both use
 * that pair.
 */
using System.Collections;
internal partial struct AxisLayout
{
    public static int AxisSpacing = 14;
    /// <summary>
    /// Returns at once, copying nothing, when the target's first check is true. Otherwise it copies
    /// values pair by pair. Where a source value is a boolean, the value that follows it is copied
    /// only when that boolean is false.
    /// </summary>
    private static void CopyTreeState(ElementReader target, ElementReader source)
    {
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
    /// Runs in two passes over the sheet's record lists, and the order matters. First every record
    /// in ove is copied into ovd as a new CellValue4. Only then is ove cleared and refilled with
    /// copies of each record in ovc. Clearing first would lose the ove records before they reach
    /// ovd.
    /// </summary>
    private static void CloneChildren(Worksheet3 sheet)
    {
        CellRecord3 current;
        CellRecord3 copy;
        CellRecord3 original;
        for(int index = 0; index < sheet.aldq().ove().Count; index++)
        {
            current = ((CellRecord3)(sheet.aldq().ove()[index]));
            copy = new CellValue4(null, current.__n5feceb66ffc86f38d952786c());
            copy.__n5feceb66ffc86f38d952786c(current.__n6b86b273ff34fce19d6b804e());
            copy.__n6b86b273ff34fce19d6b804e(current.__n4e07408562bedb8b60ce05c1());
            copy.__nd4735e3a265e16eee03f5971(current.__n4b227777d4dd1fc61c6f884f());
            copy.__n5feceb66ffc86f38d952786c(current.__nd4735e3a265e16eee03f5971());
            sheet.aldq().ovd().Add(copy);
        }

        sheet.aldq().ove().Clear();
        for(int index = 0; index < sheet.aldq().ovc().Count; index++)
        {
            original = ((CellRecord3)(sheet.aldq().ovc()[index]));
            copy = new CellValue4(null, original.__n5feceb66ffc86f38d952786c());
            copy.__n5feceb66ffc86f38d952786c(original.__n6b86b273ff34fce19d6b804e());
            copy.__n6b86b273ff34fce19d6b804e(original.__n4e07408562bedb8b60ce05c1());
            copy.__nd4735e3a265e16eee03f5971(original.__n4b227777d4dd1fc61c6f884f());
            copy.__n5feceb66ffc86f38d952786c(original.__nd4735e3a265e16eee03f5971());
            sheet.aldq().ove().Add(copy);
        }
    }

    /// <summary>
    /// Returns null when the depth is 0 or 1. For depth 3, levels[0] holds the top items and
    /// levels[1] the second-level items. The deepest level is left out here and is what GetLastPath
    /// returns.
    /// </summary>
    internal static ArrayList[] SplitIntoLevels(IItemCollection items) {
        ArrayList[] levels;
        int depth;
        levels = null;
        depth = CountDepth(items);
        if (depth > 1)
        {
            levels = new ArrayList[depth-1];
            for (int i = 0; i < depth-1; i++)
            {
                levels[i] = new ArrayList();
                CollectPath(items, i, 0, levels[i]);
            }
        }
        return levels;
    }

    /// <summary>
    /// On an empty collection the depth is 0, so the target is -1. The loop over zero items never
    /// runs, and the result is an empty list.
    /// </summary>
    internal static ArrayList GetLastPath(IItemCollection items) {
        System.Collections.ArrayList result = null;
        result = new ArrayList();
        int i = 0;
        i = CountDepth(items);
        CollectPath(items, i-1, 0, result);
        return result;
    }

    /// <summary>
    /// Follows only the first item and its first child at each step, so the count is right only
    /// when every branch is as deep as the first. For example, a first item whose single child has
    /// no children gives 2.
    /// </summary>
    private static int CountDepth(IItemCollection items)
    {
        CellRecord3 item = null;
        int i = 0;
        if (items.Count == 0)
        {
             return 0;
        }
        else
        {
            item = items.__n5feceb66ffc86f38d952786c(0);
            i = 1;
            while(true)
            {
                 if (item.__nef2d127de37b942baad06145().Count > 0)
                 {
                     i++;
                     item = item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
                 }
                 else
                 {
                     return i;
                 }

            }
        }
    }

    /// <summary>
    /// Items are added in left-to-right, depth-first order. A branch that ends before targetLevel
    /// adds nothing.
    /// </summary>
    private static void CollectPath(IItemCollection items, int targetLevel, int currentLevel, ArrayList result)
    {
        if (targetLevel == currentLevel)
        {
            for(int index = 0; index < items.Count; index++)
            {
                CellRecord3 item = items.__n5feceb66ffc86f38d952786c(index);
                result.Add(item);
            }
            
            return;
        }
        
        for(int index = 0; index < items.Count; index++)
        {
            CellRecord3 item = items.__n5feceb66ffc86f38d952786c(index);
            CollectPath(item.__nef2d127de37b942baad06145(), targetLevel, currentLevel + 1, result);
        }
    }
}
