/*
 * Static helpers for chart layout. A static constructor sets four numeric values. One routine
 * copies settings from one element sequence to another, and one moves copied items between lists
 * of a chart model. Three methods walk a tree of NodeList2 children, where each ArgumentList node
 * holds its own child list, and gather the nodes found at a chosen level.
 */
using System.Collections;

internal partial class ChartLayoutHelper
{
static ChartLayoutHelper()
{
  FirstValue = 10;
  LayoutSpacing = 8;
  ThirdValue = 5;
  FourthValue = 16;
}

/// <summary>
/// Does nothing when the target's check returns true. Each boolean read from the source is passed
/// to the target, and the value after it is copied only when that boolean is false.
/// </summary>
private static void CopyElementSettings(ElementSequence target, ElementSequence source)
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
/// Copies every entry of arxr into a new SeriesItem appended to arxq, then clears arxr and refills
/// it with copies of arxp's entries. Clearing must happen between the two loops, or arxr would keep
/// its old entries beside the new ones. Every entry must be an ArgumentList, or the cast throws.
/// </summary>
private static void CopySeriesItems(ChartModel2 model)
{
  for (int i = 0; i < model.ahbx().arxr().Count; i++)
  {
    ArgumentList item = (ArgumentList)model.ahbx().arxr()[i];
    SeriesItem copy = new SeriesItem(null, item.__n5feceb66ffc86f38d952786c());
    copy.__n5feceb66ffc86f38d952786c(item.__n6b86b273ff34fce19d6b804e());
    copy.__n6b86b273ff34fce19d6b804e(item.__n4e07408562bedb8b60ce05c1());
    copy.__nd4735e3a265e16eee03f5971(item.__n4b227777d4dd1fc61c6f884f());
    copy.__n5feceb66ffc86f38d952786c(item.__nd4735e3a265e16eee03f5971());
    model.ahbx().arxq().Add(copy);
  }
  model.ahbx().arxr().Clear();
  for (int j = 0; j < model.ahbx().arxp().Count; j++)
  {
    ArgumentList item2 = (ArgumentList)model.ahbx().arxp()[j];
    SeriesItem copy2 = new SeriesItem(null, item2.__n5feceb66ffc86f38d952786c());
    copy2.__n5feceb66ffc86f38d952786c(item2.__n6b86b273ff34fce19d6b804e());
    copy2.__n6b86b273ff34fce19d6b804e(item2.__n4e07408562bedb8b60ce05c1());
    copy2.__nd4735e3a265e16eee03f5971(item2.__n4b227777d4dd1fc61c6f884f());
    copy2.__n5feceb66ffc86f38d952786c(item2.__nd4735e3a265e16eee03f5971());
    model.ahbx().arxr().Add(copy2);
  }
}

/// <summary>
/// Returns null when depth is 0 or 1. Otherwise it holds one list per level except the deepest; for
/// depth 3, index 0 holds the top nodes and index 1 their children.
/// </summary>
internal static System.Collections.ArrayList[] GetPathArrays(NodeList2 nodes)
{
  System.Collections.ArrayList[] array = null;
  int depth = ChartLayoutHelper.GetDepth(nodes);
  if (depth <= 1)
  {
    return array;
  }
  array = new System.Collections.ArrayList[depth - 1];
  for (int i = 0; i < depth - 1; i++)
  {
    array[i] = new System.Collections.ArrayList();
    ChartLayoutHelper.CollectAtLevel(nodes, i, 0, array[i]);
  }
  return array;
}

/// <summary>
/// Collects only the deepest level. For an empty list the depth is 0, so the target level is -1, no
/// node is visited and the result is empty.
/// </summary>
internal static System.Collections.ArrayList GetPaths(NodeList2 nodes)
{
  System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
  int depth = ChartLayoutHelper.GetDepth(nodes);
  ChartLayoutHelper.CollectAtLevel(nodes, depth - 1, 0, arrayList);
  return arrayList;
}

/// <summary>
/// Follows only the first child at each level, so a tree whose branches differ in depth is measured
/// along its first branch.
/// </summary>
private static int GetDepth(NodeList2 nodes)
{
  int depth = 0;
  ArgumentList node = null;
  if (nodes.Count == 0)
  {
    return 0;
  }
  node = nodes.__n5feceb66ffc86f38d952786c(0);
  depth = 1;
  while (node.__nef2d127de37b942baad06145().Count > 0)
  {
    depth++;
    node = node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
  }
  return depth;
}

/// <summary>
/// Depth-first and left to right, so results keep sibling order. Branches that end above the target
/// level add nothing.
/// </summary>
private static void CollectAtLevel(NodeList2 nodes, int targetLevel, int currentLevel, System.Collections.ArrayList result)
{
  if (targetLevel == currentLevel)
  {
    for (int i = 0; i < nodes.Count; i++)
    {
      ArgumentList node = nodes.__n5feceb66ffc86f38d952786c(i);
      result.Add(node);
    }
    return;
  }
  for (int j = 0; j < nodes.Count; j++)
  {
    ArgumentList child = nodes.__n5feceb66ffc86f38d952786c(j);
    ChartLayoutHelper.CollectAtLevel(child.__nef2d127de37b942baad06145(), targetLevel, currentLevel + 1, result);
  }
}
}
