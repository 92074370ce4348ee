/*
 * Keeps an ordered collection of ChartSeries tied to one ChartData2, along with side lists (nodes,
 * links, groups, pending, spans) that callers read and replace through get/set pairs. Series enter
 * through AddNew, AttachNode or InsertNodeAt, and each route gives the series this collection's
 * chart data. Most queries scan the series by Mode, IsTextKind or a template, then return the
 * first match, a count or a filtered list. Several queries sort a copy with EntryComparer, so
 * positions they report follow that order rather than insertion order.
 */
using System.Collections;

internal class NodeList : CollectionBase, INodeCollection
{
	private ChartData2 chartData;

	private EffectList3 firstList;

	private EffectList3 secondList;

	private ArrayList nodes;

	private ArrayList links;

	internal bool isSorted;

	internal bool isLocked;

	private ArrayList[] groups;

	/// <summary>
	/// Groups and spans stay null until SetGroups or SetSpans is called, while pending, nodes and
	/// links always start as empty lists.
	/// </summary>
	private ArrayList pending = new ArrayList();

	private ArrayList[] spans;

	internal NodeList(ChartData2 chartData)
	{
		this.chartData = chartData;
		// Both index lists start with a null argument and are handed out as ItemList by
		// GetFirstIndex and GetSecondIndex.
		firstList = new EffectList3(null);
		secondList = new EffectList3(null);
		nodes = new ArrayList();
		links = new ArrayList();
	}

	public ItemList GetFirstIndex()
	{
		return firstList;
	}

	public ItemList GetSecondIndex()
	{
		return secondList;
	}

	public ArrayList GetNodes()
	{
		return nodes;
	}

	public void SetNodes(ArrayList value)
	{
		nodes = value;
	}

	public ArrayList GetLinks()
	{
		return links;
	}

	public void SetLinks(ArrayList value)
	{
		links = value;
	}

	public ArrayList[] GetGroups()
	{
		return groups;
	}

	public void SetGroups(ArrayList[] value)
	{
		groups = value;
	}

	public ArrayList GetPending()
	{
		return pending;
	}

	public ArrayList[] GetSpans()
	{
		return spans;
	}

	public void SetSpans(ArrayList[] value)
	{
		spans = value;
	}

	public BaseEffect this[int index]
	{
		get
		{
			// Each entry is cast to ChartSeries, so an entry of any other type throws
			// InvalidCastException here.
			return (ChartSeries)List[index];
		}
	}

	internal ChartSeries GetNodeAt(int index)
	{
		return (ChartSeries)List[index];
	}

	public BaseEffect AddNew(SymbolSet template)
	{
		ChartSeries series = new ChartSeries(chartData, this, template);
		// Index, order and plot order all take the count before the add, so the third series added
		// gets 2 for each; adding through InnerList skips CollectionBase's OnInsert and OnValidate
		// hooks.
		series.SetIndex(Count);
		series.SetOrder(Count);
		series.SetPlotOrder(Count);
		InnerList.Add(series);
		return series;
	}

	internal int AttachNode(ChartSeries node)
	{
		// A series that already has a parent keeps it, but its chart data is always replaced.
		if (node.Parent() == null)
		{
			node.SetParent(this);
		}
		node.SetChartData(chartData);
		// Returns the new position; unlike AddNew, index and order values are left as the series
		// has them.
		return InnerList.Add(node);
	}

	public void InsertNodeAt(int index, ChartSeries node)
	{
		if (node.Parent() == null)
		{
			node.SetParent(this);
		}
		node.SetChartData(chartData);
		InnerList.Insert(index, node);
	}

	internal int GetMaxChildCount()
	{
		ArrayList counts = new ArrayList();
		for (int i = 0; i < Count; i++)
		{
			counts.Add(this[i].Values().Count);
		}
		counts.Sort();
		// Sorting puts the largest count last, so this is the maximum. With no series, counts is
		// empty and the result is zero.
		if (counts.Count == 0)
			return 0;
		return (int)counts[counts.Count - 1];
	}

	internal void GetBounds(out double min, out double max)
	{
		// Both bounds start at zero, so zero is always inside the range: values from 3 to 7 give
		// min 0 and max 7.
		min = 0.0;
		max = 0.0;
		for (int i = 0; i < Count; i++)
		{
			DataSeries series = GetNodeAt(i).Values2();
			for (int j = 0; j < series.Count; j++)
			{
				double value = series.GetItem(j).GetValue();
				if (value < min)
				{
					min = value;
				}
				if (value > max)
				{
					max = value;
				}
			}
		}
	}

	internal ChartSeries FindFirstByKind(ArrowType2 kind)
	{
		foreach (ChartSeries series in this)
		{
			if (series.IsTextKind() && series.Mode() == kind)
			{
				return series;
			}
		}
		return null;
	}

	internal int CountByKind(ArrowType2 kind)
	{
		int num = 0;
		foreach (ChartSeries series in this)
		{
			if (series.IsTextKind() && kind == series.Mode())
			{
				num++;
			}
		}
		return num;
	}

	internal ChartSeries FindFirstByKindAndTemplate(ArrowType2 kind, SymbolSet template)
	{
		foreach (ChartSeries series in this)
		{
			// Matches on CurrentKind, while FindFirstByTemplate below matches on TargetKind.
			if (series.CurrentKind() == template && kind == series.Mode())
			{
				return series;
			}
		}
		return null;
	}

	internal ChartSeries FindFirstByTemplate(SymbolSet template)
	{
		foreach (ChartSeries series in this)
		{
			if (series.TargetKind() == template)
			{
				return series;
			}
		}
		return null;
	}

	internal int CountByKindAndTemplate(ArrowType2 kind, SymbolSet template)
	{
		int num = 0;
		foreach (ChartSeries series in this)
		{
			if (series.CurrentKind() == template && kind == series.Mode())
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Despite the name, this returns true when any series has Mode Stealth.
	/// </summary>
	internal bool HasKindTwoNode()
	{
		foreach (ChartSeries series in this)
		{
			if (series.Mode() == ArrowType2.Stealth)
			{
				return true;
			}
		}
		return false;
	}

	internal ArrayList GetInnerNodes()
	{
		return InnerList;
	}

	internal ArrayList GetSortedNodes()
	{
		ArrayList sorted = new ArrayList();
		// Sorting a copy leaves the collection's own order untouched.
		sorted.AddRange(InnerList);
		EntryComparer comparer = new EntryComparer();
		sorted.Sort(comparer);
		return sorted;
	}

	internal IList GetNodesByKindAndTemplates(ArrowType2 kind, SymbolSet[] templates)
	{
		IList list = GetSortedNodes();
		ArrayList result = new ArrayList();
		foreach (ChartSeries series in list)
		{
			if (series.IsInTemplates(templates) && series.Mode() == kind)
			{
				result.Add(series);
			}
		}
		return result;
	}

	internal ChartSeries GetNodeByKindAndTemplatesAt(int index, ArrowType2 kind, SymbolSet[] templates)
	{
		IList list = GetNodesByKindAndTemplates(kind, templates);
		// An index at or past the match count returns null instead of throwing.
		if (list.Count > index)
		{
			return (ChartSeries)list[index];
		}
		return null;
	}

	internal int IndexOfNodeByKindAndTemplates(ChartSeries node, ArrowType2 kind, SymbolSet[] templates)
	{
		ArrayList matches = new ArrayList();
		foreach (ChartSeries series in this)
		{
			if (series.Mode() != kind)
			{
				continue;
			}
			foreach (SymbolSet template in templates)
			{
				if (series.CurrentKind() == template)
				{
					matches.Add(series);
					break;
				}
			}
		}
		// No series with this mode and a listed template gives -1, as does a node that is not
		// among the matches.
		if (matches.Count <= 0)
		{
			return -1;
		}
		EntryComparer comparer = new EntryComparer();
		matches.Sort(comparer);
		for (int i = 0; i < matches.Count; i++)
		{
			// The position is counted in EntryComparer order over the matches only, so it can
			// differ from the node's place in the whole collection.
			if (node.Equals(matches[i]))
			{
				return i;
			}
		}
		return -1;
	}

	internal ArrayList GetAllChildren()
	{
		ArrayList result = new ArrayList();
		// Reads the series list held by chartData, not necessarily this instance.
		ArrayList sorted = chartData.GetSeriesList().GetSortedNodes();
		for (int i = 0; i < sorted.Count; i++)
		{
			ChartSeries series = (ChartSeries)sorted[i];
			result.AddRange(series.Format2().GetChildren());
		}
		return result;
	}

	internal ArrayList CollectChildElements()
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < List.Count; i++)
		{
			ChartSeries series = GetNodeAt(i);
			// Only series that are not excluded contribute; CollectAllItems below does the
			// opposite and takes excluded series only.
			if (series.IsExcluded())
			{
				continue;
			}
			for (int j = 0; j < series.Format2().Count; j++)
			{
				result.Add(series.Format2().GetItem(j));
			}
		}
		return result;
	}

	internal ArrayList CollectAllItems()
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < List.Count; i++)
		{
			ChartSeries series = GetNodeAt(i);
			if (!series.IsExcluded())
			{
				continue;
			}
			for (int j = 0; j < series.Format2().Count; j++)
			{
				result.Add(series.Format2().GetItem(j));
			}
		}
		return result;
	}

	internal bool HasAnyNodes()
	{
		// True when at least one series in chartData's sorted list has children.
		if (GetAllChildren().Count == 0)
		{
			return false;
		}
		return true;
	}

	internal bool AnyNodeIsEmpty()
	{
		if (List == null)
		{
			return false;
		}
		foreach (ChartSeries series in List)
		{
			// Returns true as soon as one series reports IsEnabled, and false when none does or
			// the list is empty.
			if (series.IsEnabled())
			{
				return true;
			}
		}
		return false;
	}
}
