/*
 * Arranges row items and a tree of grouped nodes for layout. CopyRows adds copies of the items in
 * one context list to a second list, empties the first and then refills it with copies from a
 * third, so the clear has to come between the two loops. GroupNodesByLevel and CollectNodes
 * measure the tree's depth with CountNodes and then use the recursive FillLevel to gather the
 * nodes at a chosen depth.
 */
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Drawing.Charts;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Implementation;
using MellaRio.Core.Spreadsheet.QueryTables;
using Spire.Additions.Ss.Chart;

internal partial struct AxisLayout
{
	static AxisLayout()
	{
		DepthLimit = 10;
		ColumnWidth = 8;
		IndentWidth = 14;
	}

	/// <summary>
	/// Each copy is a new sprṕ built from the source item's ᜀ() value, with four more properties
	/// carried over, so the added entries are new objects rather than the source items.
	/// </summary>
	private static void CopyRows(LayoutContext context)
	{
		for (int i = 0; i < context.ᜪ().ᜊ().Count; i++)
		{
			RowItem item = (RowItem)context.ᜪ().ᜊ()[i];
			RowItem copy = new sprṕ(null, item.ᜀ());
			copy.ᜀ(item.ᜁ());
			copy.ᜁ(item.ᜃ());
			copy.ᜂ(item.ᜄ());
			copy.ᜀ(item.ᜂ());
			context.ᜪ().ᜂ().Add(copy);
		}
		context.ᜪ().ᜊ().Clear();
		for (int j = 0; j < context.ᜪ().ᜅ().Count; j++)
		{
			RowItem item2 = (RowItem)context.ᜪ().ᜅ()[j];
			RowItem copy2 = new sprṕ(null, item2.ᜀ());
			copy2.ᜀ(item2.ᜁ());
			copy2.ᜁ(item2.ᜃ());
			copy2.ᜂ(item2.ᜄ());
			copy2.ᜀ(item2.ᜂ());
			context.ᜪ().ᜊ().Add(copy2);
		}
	}

	internal static ArrayList[] GroupNodesByLevel(GroupBuilder nodes)
	{
		int num = CountNodes(nodes);
		ArrayList[] array = null;
		// For a depth of 3 the array holds two lists, index 0 the top nodes and index 1 their
		// children; the deepest level is left out, and a depth of 0 or 1 yields null.
		if (num > 1)
		{
			array = new ArrayList[num - 1];
			for (int i = 0; i < num - 1; i++)
			{
				array[i] = new ArrayList();
				FillLevel(nodes, i, 0, array[i]);
			}
		}
		return array;
	}

	internal static ArrayList CollectNodes(GroupBuilder nodes)
	{
		ArrayList arrayList = null;
		arrayList = new ArrayList();
		int num = CountNodes(nodes);
		// On an empty tree the level is -1, which FillLevel never reaches, so an empty list comes
		// back.
		FillLevel(nodes, num - 1, 0, arrayList);
		return arrayList;
	}

	private static int CountNodes(GroupBuilder nodes)
	{
		if (nodes.Count == 0)
		{
			return 0;
		}
		// Depth is read along the first child of each level only, so other branches do not change
		// the count.
		RowItem item = nodes.ᜀ(0);
		int num = 1;
		while (item.ᜅ().Count > 0)
		{
			num++;
			item = item.ᜅ().ᜀ(0);
		}
		return num;
	}

	private static void FillLevel(GroupBuilder nodes, int level, int depth, ArrayList result)
	{
		if (level == depth)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				RowItem value = nodes.ᜀ(i);
				result.Add(value);
			}
			return;
		}
		// Branches that end before the requested level add nothing to the result.
		for (int j = 0; j < nodes.Count; j++)
		{
			RowItem item = nodes.ᜀ(j);
			FillLevel(item.ᜅ(), level, depth + 1, result);
		}
	}
}
