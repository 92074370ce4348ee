/*
 * Holds static chart layout helpers. One copies formatting settings from one writer to another.
 * One moves an item history along, and the rest walk a shape tree by depth. The level walks in
 * CollectLevels and CollectLeaves use GetDepth and the recursive CollectAtLevel. GetDepth follows
 * only the first child at each level, so the first branch's depth is taken as the depth of the
 * whole tree.
 */
using System.Collections;

internal partial struct ChartLayoutEngine
{
	public static int FirstCount;
	public static int ExtraSpacing;
	public static int ThirdCount;

	static ChartLayoutEngine()
	{
		FirstCount = 10;
		ExtraSpacing = 8;
		ThirdCount = 14;
	}

	private static void CopyProperties(ElementWriter2 target, ElementWriter2 source)
	{
		// A locked target is left unchanged. Otherwise each auto flag is copied, and its explicit
		// value is copied only when the source flag is off.
		if (target.IsLocked())
		{
			return;
		}
		target.SetValue(source.GetFirstValue());
		target.SetValue(source.GetSecondValue());
		target.SetOption(source.IsAutoValue());
		if (!source.IsAutoValue())
		{
			target.SetValue(source.GetThirdValue());
		}
		target.SetFormat(source.GetFormat());
		target.SetMetric(source.GetLeading());
		target.SetMetric(source.GetTrailing());
		target.SetAutoSize(source.IsAutoSize());
		if (!source.IsAutoSize())
		{
			target.SetMetric(source.GetSize());
		}
		target.SetAutoFill(source.IsAutoFill());
		if (!source.IsAutoFill())
		{
			target.SetOption(source.GetFillOption());
		}
		target.SetAutoColor(source.IsAutoColor());
		if (!source.IsAutoColor())
		{
			target.SetColor(source.GetColor());
		}
		target.SetAutoLine(source.IsAutoLine());
		if (!source.IsAutoLine())
		{
			target.SetLine(source.GetLine());
		}
	}

	/// <summary>
	/// Copies every current item into the previous list, empties the current list, then copies
	/// every pending item into it. The pending list is never cleared here. Clearing current before
	/// the first loop would lose those items.
	/// </summary>
	private static void ShiftItemHistory(DataSeriesSource source)
	{
		for (int i = 0; i < source.GetItemState().GetCurrentItems().Count; i++)
		{
			CellValue8 item = (CellValue8)source.GetItemState().GetCurrentItems()[i];
			// Each copy gets the same key and a null first argument, so no list holds the original
			// objects.
			CellValue8 copy = new CellValueEntry(null, item.GetKey());
			copy.Set(item.GetValue());
			copy.SetFormat(item.GetFormat());
			copy.SetStyle(item.GetStyle());
			copy.Set(item.GetText());
			source.GetItemState().GetPreviousItems().Add(copy);
		}
		source.GetItemState().GetCurrentItems().Clear();
		for (int i = 0; i < source.GetItemState().GetPendingItems().Count; i++)
		{
			CellValue8 item = (CellValue8)source.GetItemState().GetPendingItems()[i];
			CellValue8 copy = new CellValueEntry(null, item.GetKey());
			copy.Set(item.GetValue());
			copy.SetFormat(item.GetFormat());
			copy.SetStyle(item.GetStyle());
			copy.Set(item.GetText());
			source.GetItemState().GetCurrentItems().Add(copy);
		}
	}

	/// <summary>
	/// Returns one list per level above the leaves, or null when the depth is 0 or 1. For example,
	/// a depth of 3 gives two lists, for levels 0 and 1.
	/// </summary>
	internal static ArrayList[] CollectLevels(IShapeCollection shapes)
	{
		ArrayList[] levels = null;
		int depth = GetDepth(shapes);
		if (depth > 1)
		{
			levels = new ArrayList[depth - 1];
			for (int i = 0; i < depth - 1; i++)
			{
				levels[i] = new ArrayList();
				CollectAtLevel(shapes, i, 0, levels[i]);
			}
		}
		return levels;
	}

	internal static ArrayList CollectLeaves(IShapeCollection shapes)
	{
		ArrayList result = new ArrayList();
		int depth = GetDepth(shapes);
		// For an empty collection the depth is 0, so level -1 is never reached and the result
		// stays empty.
		CollectAtLevel(shapes, depth - 1, 0, result);
		return result;
	}

	private static int GetDepth(IShapeCollection shapes)
	{
		if (shapes.Count == 0)
		{
			return 0;
		}
		CellValue8 item = shapes.GetItem(0);
		int depth = 1;
		while (item.GetChildren().Count > 0)
		{
			depth++;
			item = item.GetChildren().GetItem(0);
		}
		return depth;
	}

	private static void CollectAtLevel(IShapeCollection shapes, int level, int currentLevel, ArrayList result)
	{
		// Each call goes one level deeper and adds every item found at the target level, in child
		// order.
		if (level == currentLevel)
		{
			for (int i = 0; i < shapes.Count; i++)
			{
				CellValue8 item = shapes.GetItem(i);
				result.Add(item);
			}
			return;
		}
		for (int i = 0; i < shapes.Count; i++)
		{
			CellValue8 item = shapes.GetItem(i);
			CollectAtLevel(item.GetChildren(), level, currentLevel + 1, result);
		}
	}
}
