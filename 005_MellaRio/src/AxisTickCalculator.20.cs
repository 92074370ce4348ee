/*
 * Moves values between chart node structures and flattens a node tree into per-level lists.
 * SyncNodes copies a fixed series of values from one sink to another, skipping some when a flag on
 * the source is set. RebuildLists turns the nodes of two model lists into CellValue3 entries.
 * SplitByLevel and LastLevelNodes use GetDepth to size the result and CollectAtDepth to gather the
 * nodes of each level.
 */
using System.Collections;

internal partial class AxisTickCalculator
{
	public static int DefaultWidth = 10;

	public static int DefaultHeight = 8;

	public static int PageSize = 5;

	public static int BufferSize = 16;

	/// <summary>
	/// Does nothing when the target's first check returns true. Each guarded copy runs only when
	/// the source getter just before it returns false.
	/// </summary>
	private static void SyncNodes(ElementSink target, ElementSink source)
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
	/// Each ChildNode in arym becomes a CellValue3 appended to aryl. Then each ChildNode in aryk
	/// becomes a CellValue3 in arym.
	/// </summary>
	private static void RebuildLists(ChartModel4 model)
	{
		for (int num = 0; num < model.ahcs().arym().Count; num++)
		{
			ChildNode childNode = (ChildNode)model.ahcs().arym()[num];
			CellValue3 cellValue = new CellValue3(null, childNode.__n5feceb66ffc86f38d952786c());
			cellValue.__n5feceb66ffc86f38d952786c(childNode.__n6b86b273ff34fce19d6b804e());
			cellValue.__n6b86b273ff34fce19d6b804e(childNode.__n4e07408562bedb8b60ce05c1());
			cellValue.__nd4735e3a265e16eee03f5971(childNode.__n4b227777d4dd1fc61c6f884f());
			cellValue.__n5feceb66ffc86f38d952786c(childNode.__nd4735e3a265e16eee03f5971());
			model.ahcs().aryl().Add(cellValue);
		}
		// Clearing must come after the first loop has read arym and before it is refilled from
		// aryk. Otherwise the old nodes would be lost or mixed with the new entries.
		model.ahcs().arym().Clear();
		for (int num2 = 0; num2 < model.ahcs().aryk().Count; num2++)
		{
			ChildNode childNode2 = (ChildNode)model.ahcs().aryk()[num2];
			CellValue3 cellValue2 = new CellValue3(null, childNode2.__n5feceb66ffc86f38d952786c());
			cellValue2.__n5feceb66ffc86f38d952786c(childNode2.__n6b86b273ff34fce19d6b804e());
			cellValue2.__n6b86b273ff34fce19d6b804e(childNode2.__n4e07408562bedb8b60ce05c1());
			cellValue2.__nd4735e3a265e16eee03f5971(childNode2.__n4b227777d4dd1fc61c6f884f());
			cellValue2.__n5feceb66ffc86f38d952786c(childNode2.__nd4735e3a265e16eee03f5971());
			model.ahcs().arym().Add(cellValue2);
		}
	}

	/// <summary>
	/// Returns null, not an empty array, when the tree has one level or none. For depth 3, result
	/// has two lists holding levels 0 and 1. The deepest level is left to LastLevelNodes.
	/// </summary>
	internal static ArrayList[] SplitByLevel(ItemList4 items)
	{
		ArrayList[] result = null;
		int depth = GetDepth(items);
		if (depth <= 1)
		{
			return result;
		}
		result = new ArrayList[depth - 1];
		for (int level = 0; level < depth - 1; level++)
		{
			result[level] = new ArrayList();
			CollectAtDepth(items, level, 0, result[level]);
		}
		return result;
	}

	/// <summary>
	/// For an empty list the depth is 0 and the target level is -1. No item is visited, so the
	/// result is an empty list.
	/// </summary>
	internal static ArrayList LastLevelNodes(ItemList4 items)
	{
		ArrayList arrayList = new ArrayList();
		int depth = GetDepth(items);
		CollectAtDepth(items, depth - 1, 0, arrayList);
		return arrayList;
	}

	/// <summary>
	/// Follows only the first child at each level, so every branch is assumed to be as deep as the
	/// first. For example, item to child to grandchild gives 3.
	/// </summary>
	private static int GetDepth(ItemList4 items)
	{
		if (items.get_Count() == 0)
		{
			return 0;
		}
		ChildNode node = items.__n5feceb66ffc86f38d952786c(0);
		int depth = 1;
		while (node.__nef2d127de37b942baad06145().get_Count() > 0)
		{
			depth++;
			node = node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
		}
		return depth;
	}

	/// <summary>
	/// Walks depth-first, children in index order. Nodes of the target level are appended left to
	/// right across the whole tree.
	/// </summary>
	private static void CollectAtDepth(ItemList4 items, int targetLevel, int currentLevel, ArrayList result)
	{
		if (targetLevel == currentLevel)
		{
			for (int i = 0; i < items.get_Count(); i++)
			{
				ChildNode value = items.__n5feceb66ffc86f38d952786c(i);
				result.Add(value);
			}
			return;
		}
		for (int j = 0; j < items.get_Count(); j++)
		{
			ChildNode childNode = items.__n5feceb66ffc86f38d952786c(j);
			CollectAtDepth(childNode.__nef2d127de37b942baad06145(), targetLevel, currentLevel + 1, result);
		}
	}
}
