/*
 * Works on trees of CellRecord3 items. CountDepth measures a tree by following first children, and
 * CollectAtDepth walks it depth-first to gather the items of one level. CollectPaths runs that
 * walk for every level above the leaves, and CollectLeaves runs it for the deepest level.
 * MergeElements copies values between two ElementReader objects, and CloneChildren refills the
 * context's ahbh() lists with fresh CellValue2 copies.
 */
using System.Collections;

internal partial class ArrangeLayoutHelper
{
	#region Variables
	public static int DefaultWidth = 10;
	public static int DefaultDepth = 8;
	public static int DefaultSpan = 5;
	public static int DefaultLimit = 16;
	#endregion

	#region Methods

	/// <summary>
	/// Does nothing when target.__n19581e27de7ced00ff1ce50b() is true; otherwise five of the copies
	/// happen only when the source flag read just before them is false.
	/// </summary>
	private static void MergeElements(ElementReader target, ElementReader source)
	{
		if(target.__n19581e27de7ced00ff1ce50b()) return;
		target.__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c());
		target.__n5feceb66ffc86f38d952786c(source.__n4e07408562bedb8b60ce05c1());
		target.__n4b227777d4dd1fc61c6f884f(source.__n4a44dc15364204a80fe80e90());
		if(!source.__n4a44dc15364204a80fe80e90()) target.__n5feceb66ffc86f38d952786c(source.__nd4735e3a265e16eee03f5971());
		target.__n6b86b273ff34fce19d6b804e(source.__ne629fa6598d732768f7c726b());
		target.__nd4735e3a265e16eee03f5971(source.__n9400f1b21cb527d7fa3d3eab());
		target.__nd4735e3a265e16eee03f5971(source.__n2c624232cdd221771294dfbb());
		target.__n2c624232cdd221771294dfbb(source.__n35135aaa6cc23891b40cb3f3());
		if(!source.__n35135aaa6cc23891b40cb3f3()) target.__nd4735e3a265e16eee03f5971(source.__n8527a891e224136950ff32ca());
		target.__n19581e27de7ced00ff1ce50b(source.__n624b60c58c9d8bfb6ff1886c());
		if(!source.__n624b60c58c9d8bfb6ff1886c()) target.__n4b227777d4dd1fc61c6f884f(source.__n4ec9599fc203d176a301536c());
		target.__n7902699be42c8a8e46fbbb45(source.__n59e19706d51d39f66711c265());
		if(!source.__n59e19706d51d39f66711c265()) target.__n4e07408562bedb8b60ce05c1(source.__nb17ef6d19c7a5b1ee83b907c());
		target.__ne7f6c011776e8db7cd330b54(source.__n670671cd97404156226e5079());
		if(!source.__n670671cd97404156226e5079()) target.__nef2d127de37b942baad06145(source.__nf5ca38f748a1d6eaf726b8a4());
	}

	private static void CloneChildren(LayoutContext context)
	{
		// Copies of arxb's items go to arxa, then arxb is cleared and refilled with copies of
		// arwz's items; clearing between the loops keeps arxb's old items out of the refill.
		for(int index = 0;index < context.ahbh().arxb().Count;index++)
		{
			CellRecord3 source = (CellRecord3)context.ahbh().arxb()[index];
			CellRecord3 copy = new CellValue2(null, source.__n5feceb66ffc86f38d952786c());
			copy.__n5feceb66ffc86f38d952786c(source.__n6b86b273ff34fce19d6b804e());
			copy.__n6b86b273ff34fce19d6b804e(source.__n4e07408562bedb8b60ce05c1());
			copy.__nd4735e3a265e16eee03f5971(source.__n4b227777d4dd1fc61c6f884f());
			copy.__n5feceb66ffc86f38d952786c(source.__nd4735e3a265e16eee03f5971());
			context.ahbh().arxa().Add(copy);
		}
		context.ahbh().arxb().Clear();
		for(int index = 0;index < context.ahbh().arwz().Count;index++)
		{
			CellRecord3 source = (CellRecord3)context.ahbh().arwz()[index];
			CellRecord3 copy = new CellValue2(null, source.__n5feceb66ffc86f38d952786c());
			copy.__n5feceb66ffc86f38d952786c(source.__n6b86b273ff34fce19d6b804e());
			copy.__n6b86b273ff34fce19d6b804e(source.__n4e07408562bedb8b60ce05c1());
			copy.__nd4735e3a265e16eee03f5971(source.__n4b227777d4dd1fc61c6f884f());
			copy.__n5feceb66ffc86f38d952786c(source.__nd4735e3a265e16eee03f5971());
			context.ahbh().arxb().Add(copy);
		}
	}

	internal static ArrayList[] CollectPaths(IItemCollection items)
	{
		ArrayList[] levels = null;
		int depth = CountDepth(items);
		// Returns null, not an empty array, for a depth of one or zero. For depth 3 the array
		// holds two lists: the top items, then their children.
		if(depth <= 1) return levels;
		levels = new ArrayList[depth - 1];
		for(int level = 0;level < depth - 1;level++)
		{
			levels[level] = new ArrayList();
			CollectAtDepth(items, level, 0, levels[level]);
		}
		return levels;
	}

	internal static ArrayList CollectLeaves(IItemCollection items)
	{
		ArrayList leaves = new ArrayList();
		int depth = CountDepth(items);
		// An empty collection gives depth 0 and target level -1, so no items are visited and the
		// list comes back empty.
		CollectAtDepth(items, depth - 1, 0, leaves);
		return leaves;
	}

	private static int CountDepth(IItemCollection items)
	{
		// Only the first item at each level is followed, so every branch is taken to be as deep as
		// the first.
		if(items.Count == 0) return 0;
		CellRecord3 item = items.__n5feceb66ffc86f38d952786c(0);
		int depth = 1;
		while(item.__nef2d127de37b942baad06145().Count > 0)
		{
			depth++;
			item = item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
		}
		return depth;
	}

	private static void CollectAtDepth(IItemCollection items, int targetDepth, int currentDepth, ArrayList result)
	{
		// Items are appended in collection order, and children are visited depth-first, so each
		// parent's items stay together.
		if(targetDepth == currentDepth)
		{
			for(int index = 0;index < items.Count;index++)
			{
				CellRecord3 item = items.__n5feceb66ffc86f38d952786c(index);
				result.Add(item);
			}
			return;
		}
		for(int index = 0;index < items.Count;index++)
		{
			CellRecord3 item = items.__n5feceb66ffc86f38d952786c(index);
			CollectAtDepth(item.__nef2d127de37b942baad06145(), targetDepth, currentDepth + 1, result);
		}
	}
	#endregion
}
