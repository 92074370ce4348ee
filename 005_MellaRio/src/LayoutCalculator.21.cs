internal partial class LayoutCalculator {
    public static int FirstCount = 10;
    public static int ExtraHeight = 8;
    public static int MaxDepth = 5;
    public static int FourthCount = 16;

    public LayoutCalculator() {
    }

    /// <summary>
    /// Returns at once when A_0's __n19581e27de7ced00ff1ce50b getter is true. Otherwise it copies a
    /// fixed sequence of values from A_1 into A_0. Five of these copies come in pairs: a flag is
    /// copied first, and the paired value is copied only when A_1's flag reads false.
    /// </summary>
    private static void SyncRecords(BoxValue A_0, BoxValue A_1) {
        if (A_0.__n19581e27de7ced00ff1ce50b()) {
            return;
        }
        A_0.__n5feceb66ffc86f38d952786c(A_1.__n5feceb66ffc86f38d952786c());
        A_0.__n5feceb66ffc86f38d952786c(A_1.__n4e07408562bedb8b60ce05c1());
        A_0.__n4b227777d4dd1fc61c6f884f(A_1.__n4a44dc15364204a80fe80e90());
        if (!A_1.__n4a44dc15364204a80fe80e90()) {
            A_0.__n5feceb66ffc86f38d952786c(A_1.__nd4735e3a265e16eee03f5971());
        }
        A_0.__n6b86b273ff34fce19d6b804e(A_1.__ne629fa6598d732768f7c726b());
        A_0.__nd4735e3a265e16eee03f5971(A_1.__n9400f1b21cb527d7fa3d3eab());
        A_0.__nd4735e3a265e16eee03f5971(A_1.__n2c624232cdd221771294dfbb());
        A_0.__n2c624232cdd221771294dfbb(A_1.__n35135aaa6cc23891b40cb3f3());
        if (!A_1.__n35135aaa6cc23891b40cb3f3()) {
            A_0.__nd4735e3a265e16eee03f5971(A_1.__n8527a891e224136950ff32ca());
        }
        A_0.__n19581e27de7ced00ff1ce50b(A_1.__n624b60c58c9d8bfb6ff1886c());
        if (!A_1.__n624b60c58c9d8bfb6ff1886c()) {
            A_0.__n4b227777d4dd1fc61c6f884f(A_1.__n4ec9599fc203d176a301536c());
        }
        A_0.__n7902699be42c8a8e46fbbb45(A_1.__n59e19706d51d39f66711c265());
        if (!A_1.__n59e19706d51d39f66711c265()) {
            A_0.__n4e07408562bedb8b60ce05c1(A_1.__nb17ef6d19c7a5b1ee83b907c());
        }
        A_0.__ne7f6c011776e8db7cd330b54(A_1.__n670671cd97404156226e5079());
        if (!A_1.__n670671cd97404156226e5079()) {
            A_0.__nef2d127de37b942baad06145(A_1.__nf5ca38f748a1d6eaf726b8a4());
        }
    }

    /// <summary>
    /// Appends a LabelItem copy of each entry in aqbr to aqbq, then clears aqbr and refills it with
    /// LabelItem copies of each entry in aqbp. aqbr must be copied before it is cleared, or its
    /// contents would be lost. Each copy is built with a null first argument and takes five values
    /// from the source CellList.
    /// </summary>
    private static void RebuildOutline(ChartData2 A_0) {
        int index = 0;
        CellList lineStyle;
        while (index < A_0.afnh().aqbr().Count) {
            lineStyle = A_0.afnh().aqbr()[index] as CellList;
            LabelItem lineStyleNode = new LabelItem(null, lineStyle.__n5feceb66ffc86f38d952786c());
            lineStyleNode.__n5feceb66ffc86f38d952786c(lineStyle.__n6b86b273ff34fce19d6b804e());
            lineStyleNode.__n6b86b273ff34fce19d6b804e(lineStyle.__n4e07408562bedb8b60ce05c1());
            lineStyleNode.__nd4735e3a265e16eee03f5971(lineStyle.__n4b227777d4dd1fc61c6f884f());
            lineStyleNode.__n5feceb66ffc86f38d952786c(lineStyle.__nd4735e3a265e16eee03f5971());
            A_0.afnh().aqbq().Add(lineStyleNode);
            index++;
        }
        A_0.afnh().aqbr().Clear();
        index = 0;
        CellList sheets;
        LabelItem node;
        while (index < A_0.afnh().aqbp().Count) {
            sheets = A_0.afnh().aqbp()[index] as CellList;
            node = new LabelItem(null, sheets.__n5feceb66ffc86f38d952786c());
            node.__n5feceb66ffc86f38d952786c(sheets.__n6b86b273ff34fce19d6b804e());
            node.__n6b86b273ff34fce19d6b804e(sheets.__n4e07408562bedb8b60ce05c1());
            node.__nd4735e3a265e16eee03f5971(sheets.__n4b227777d4dd1fc61c6f884f());
            node.__n5feceb66ffc86f38d952786c(sheets.__nd4735e3a265e16eee03f5971());
            A_0.afnh().aqbr().Add(node);
            index++;
        }
    }

    /// <summary>
    /// Returns one list per level above the deepest, holding levels 0 through depth−2. For example,
    /// a depth of 3 yields two lists, for levels 0 and 1. When the depth is 0 or 1, it returns
    /// null, not an empty array.
    /// </summary>
    internal static System.Collections.ArrayList[] SplitByLevel(ItemList2 A_0) {
        int index;
        int num;
        System.Collections.ArrayList[] list = null;
        num = LayoutCalculator.CountLeaves(A_0);
        if (num <= 1) {
            return list;
        }
        list = new System.Collections.ArrayList[num - 1];
        for (index = 0; index < num - 1; index++) {
            list[index] = new System.Collections.ArrayList();
            LayoutCalculator.CollectLevel(A_0, index, 0, list[index]);
        }
        return list;
    }

    /// <summary>
    /// Collects only the nodes at the deepest level, depth−1. An empty ItemList2 gives depth 0 and
    /// a target level of −1, which is never matched, so the result is an empty list.
    /// </summary>
    internal static System.Collections.ArrayList GetDeepestLevel(ItemList2 A_0) {
        System.Collections.ArrayList list = null;
        list = new System.Collections.ArrayList();
        int deps = LayoutCalculator.CountLeaves(A_0);
        LayoutCalculator.CollectLevel(A_0, deps - 1, 0, list);
        return list;
    }

    /// <summary>
    /// Measures depth rather than counting leaves. It follows only the first child at each level
    /// until it reaches a node with an empty child list. For example, a root list whose first item
    /// has one childless child gives 2. Other branches are assumed to be just as deep.
    /// </summary>
    private static int CountLeaves(ItemList2 A_0) {
        CellList node = null;
        int deps = 0;
        if (A_0.Count == 0) {
            return 0;
        }
        deps++;
        node = A_0.__n5feceb66ffc86f38d952786c(0);
        while (node.__nef2d127de37b942baad06145().Count > 0) {
            deps++;
            node = node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
        }
        return deps;
    }

    /// <summary>
    /// Recursive walk in which A_1 is the target level and A_2 the current one. At the target
    /// level, every node of A_0 is appended in order. Otherwise the walk descends into each node's
    /// child list with A_2+1. The result is left-to-right level order. Recursion ends at empty
    /// child lists even when the target is never reached.
    /// </summary>
    private static void CollectLevel(ItemList2 A_0, int A_1, int A_2, System.Collections.ArrayList A_3) {
        if (A_1 == A_2) {
            int index = 0;
            while (index < A_0.Count) {
                CellList node = A_0.__n5feceb66ffc86f38d952786c(index);
                A_3.Add(node);
                index++;
            }
            return;
        }
        int arithCount = 0;
        while (arithCount < A_0.Count) {
            CellList node = A_0.__n5feceb66ffc86f38d952786c(arithCount);
            LayoutCalculator.CollectLevel(node.__nef2d127de37b942baad06145(), A_1, A_2 + 1, A_3);
            arithCount++;
        }
    }
}
