/*
 * Lays out a node's text child nodes along the direction from Host.aotr(). It uses either a single
 * stacked run or, when Host.aott() gives a direction on the other axis, a grid two items deep.
 * Update picks the path: ArrangeInPairs for the cross-axis case, otherwise AlignNodes followed by
 * StackByBounds or StackSequential, depending on the kind ResolveKind reports. Positions are
 * written through each child's Metrics().gof, and sizes are read from goz/gpd or from the
 * rectangle lists of gpw. ApplyScale and PlaceWithin scale the node's spacing properties by one
 * factor, and PlaceWithin also scales each child's width and end padding.
 */
using System;
using System.Collections.Generic;

internal class ItemLayoutEngine : ShapeBase
{
	/// <summary>
	/// Only Spacing and SecondarySiblingSpacing report as enabled; SiblingSpacing and BeginPadding
	/// return false even though ApplyScale scales them.
	/// </summary>
	public override bool IsEnabledFor(ShapeProperty property)
	{
		if (property != ShapeProperty.SecondarySiblingSpacing)
		{
			return property == ShapeProperty.Spacing;
		}
		return true;
	}

	public override void ApplyScale(ChartNode2 node, double scale)
	{
		// Scales only the node itself; its children are left untouched here, unlike in
		// PlaceWithin.
		node.Scale(scale, new[]
		{
			ShapeProperty.Spacing,
			ShapeProperty.SecondarySiblingSpacing,
			ShapeProperty.SiblingSpacing,
			ShapeProperty.BeginPadding
		});
	}

	public override bool PlaceWithin(ChartNode2 node, AvailableSize size)
	{
		// The smaller of the two axis ratios is used so that both axes fit, e.g. ratios 0.8 and
		// 0.5 give 0.5; a zero metric yields infinity or NaN under double division.
		double num = (double)size.astt() / node.Metrics().goj();
		double num2 = (double)size.astr() / node.Metrics().goo();
		double num3 = Math.Min(num, num2);
		// The scale is applied only when ShapeBase.IsNearlyUnit accepts it; otherwise nothing
		// changes and false is returned.
		if (ShapeBase.IsNearlyUnit(num3))
		{
			foreach (ChartNode2 item in node.efw())
			{
				item.Scale(num3, new[]
				{
					ShapeProperty.Width,
					ShapeProperty.EndPadding
				});
			}
			node.Scale(num3, new[]
			{
				ShapeProperty.Spacing,
				ShapeProperty.SecondarySiblingSpacing,
				ShapeProperty.SiblingSpacing,
				ShapeProperty.BeginPadding
			});
			return true;
		}
		return false;
	}

	public override bool Update(ChartNode2 node)
	{
		// A None direction leaves the node untouched, but true is still returned.
		if (this.Host.aotr() != LoadState.None)
		{
			List<ChartNode2> list = node.GetTextNodes();
			if (list.Count > 0)
			{
				double spacing = node.ComputeValue(ShapeProperty.SecondarySiblingSpacing);
				bool primaryVertical = this.Host.aotr() == LoadState.TopToBottom || this.Host.aotr() == LoadState.BottomToTop;
				bool secondaryVertical = this.Host.aott() == LoadState.TopToBottom || this.Host.aott() == LoadState.BottomToTop;
				// The paired grid is used only when aott() is set and lies on the other axis than
				// aotr(); a secondary direction on the same axis falls through to the single run.
				if (this.Host.aott() != LoadState.None && primaryVertical != secondaryVertical)
				{
					double siblingSpacing = node.ComputeValue(ShapeProperty.SiblingSpacing);
					LayoutSize offset = this.ArrangeInPairs(list, spacing, siblingSpacing);
					node.Metrics().gol(GeometryProperty.OffsetX, offset.aqmw());
					node.Metrics().gol(GeometryProperty.OffsetY, offset.aqmx());
				}
				else
				{
					ItemState state = node.ResolveKind(this.Group());
					// The Compact and Fitted kinds stack by the children's actual rectangles; any
					// other kind stacks by box sizes.
					bool byBounds = state == ItemState.Compact || state == ItemState.Fitted;
					AvailableSize available = node.Metrics().gol(true);
					ItemLayoutEngine.AlignNodes(list, this.Host.aotr(), this.Host.aots(), available.astt(), available.astr());
					if (byBounds)
					{
						this.StackByBounds(list, spacing);
					}
					else
					{
						this.StackSequential(list, spacing);
					}
				}
				node.Metrics().gpa();
				ShapeBase.ApplyAnchor(node, this.Host.qep(), this.Host.qer());
			}
		}
		return true;
	}

	/// <summary>
	/// Items at even indexes form the first column and items at odd indexes form the second. Each
	/// pair steps along aotr(), and each new pair starts a new row along aott(). All positions are
	/// collected first, then shifted by the aotz()/aoua() values of the rectangle BoundsHelper.awpr
	/// builds from them.
	/// </summary>
	private LayoutSize ArrangeInPairs(IList<ChartNode2> nodes, double spacing, double siblingSpacing)
	{
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		double num4 = 0.0;
		int count = nodes.Count;
		// Each column holds at most this many items, e.g. 5 items give 3 and 2.
		int num5 = (int)Math.Ceiling((double)nodes.Count / 2.0);
		List<ChartNode2> list = new List<ChartNode2>(num5);
		List<ChartNode2> list2 = new List<ChartNode2>(num5);
		for (int i = 0; i < count; i++)
		{
			ChartNode2 item = nodes[i];
			double width = item.Metrics().goz();
			double height = item.Metrics().gpd();
			// num and num2 track the widest and tallest even-index item; num3 and num4 track those
			// at odd indexes.
			if (i % 2 == 0)
			{
				num = ((num < width) ? width : num);
				num2 = ((num2 < height) ? height : num2);
				list.Add(item);
			}
			else
			{
				num3 = ((num3 < width) ? width : num3);
				num4 = ((num4 < height) ? height : num4);
				list2.Add(item);
			}
		}
		int index = 0;
		double x = 0.0;
		double y = 0.0;
		ItemRect[] array = new ItemRect[count];
		while (index < count)
		{
			double rowHeight = 0.0;
			double rowWidth = 0.0;
			// A row's size is the largest of at most two items starting at index, so a lone last
			// item forms a row of one.
			for (int k = index, taken = 0; taken < 2 && k < count; taken++, k++)
			{
				BoxModel box = nodes[k].Metrics();
				rowWidth = ((rowWidth < box.goz()) ? box.goz() : rowWidth);
				rowHeight = ((rowHeight < box.gpd()) ? box.gpd() : rowHeight);
			}
			for (int slot = 0; slot < 2 && index < count; slot++, index++)
			{
				nodes[index].Metrics();
				double columnWidth = (slot == 0) ? num : num3;
				double columnHeight = (slot == 0) ? num2 : num4;
				switch (this.Host.aotr())
				{
				// For the negative directions, the cursor moves by the size before the item is
				// placed, e.g. column height 10 and siblingSpacing 4 from y=0 put the item at -10
				// and leave y at -14.
				case LoadState.BottomToTop:
					y -= columnHeight;
					array[index] = new ItemRect(x, y);
					y -= siblingSpacing;
					break;
				case LoadState.LeftToRight:
					array[index] = new ItemRect(x, y);
					x += columnWidth + siblingSpacing;
					break;
				case LoadState.RightToLeft:
					x -= columnWidth;
					array[index] = new ItemRect(x, y);
					x -= siblingSpacing;
					break;
				case LoadState.TopToBottom:
					array[index] = new ItemRect(x, y);
					y += columnHeight + siblingSpacing;
					break;
				}
			}
			// After each pair, the cursor resets on the primary axis and advances by the row size
			// plus spacing, e.g. TopToBottom with rowHeight 20 and spacing 5 adds 25 to y.
			switch (this.Host.aott())
			{
			case LoadState.BottomToTop:
				x = 0.0;
				y -= spacing + rowHeight;
				break;
			case LoadState.LeftToRight:
				y = 0.0;
				x += spacing + rowWidth;
				break;
			case LoadState.RightToLeft:
				y = 0.0;
				x -= spacing + rowWidth;
				break;
			case LoadState.TopToBottom:
				x = 0.0;
				y += spacing + rowHeight;
				break;
			}
		}
		BoundsRect val = BoundsHelper.awpr(array);
		for (int num11 = 0; num11 < count; num11++)
		{
			ItemRect position = array[num11];
			nodes[num11].Metrics().gof((double)position.afhx() - val.aotz(), (double)position.afhy() - val.aoua());
		}
		// Each column is aligned against its own largest item; each full pair is then aligned
		// against the pair's larger size using aotu().
		ItemLayoutEngine.AlignNodes(list, this.Host.aott(), this.Host.aots(), num, num2);
		ItemLayoutEngine.AlignNodes(list2, this.Host.aott(), this.Host.aots(), num3, num4);
		List<ChartNode2> pair = new List<ChartNode2>();
		// When count is odd, the last item has no partner and is skipped here.
		for (int num8 = 0; num8 + 1 < count; num8 += 2)
		{
			ChartNode2 first = nodes[num8];
			ChartNode2 second = nodes[num8 + 1];
			pair.Clear();
			pair.Add(first);
			pair.Add(second);
			double num9 = Math.Max(first.Metrics().goz(), second.Metrics().goz());
			double num10 = Math.Max(first.Metrics().gpd(), second.Metrics().gpd());
			ItemLayoutEngine.AlignNodes(pair, this.Host.aotr(), this.Host.aotu(), num9, num10);
		}
		// The offset reaches the middle of the gap between columns, e.g. LeftToRight with a
		// first-column width of 30 and siblingSpacing 10 gives 35; a None direction returns the
		// default size.
		switch (this.Host.aotr())
		{
		case LoadState.BottomToTop:
			return new LayoutSize(0.0, num4 + siblingSpacing / 2.0);
		case LoadState.LeftToRight:
			return new LayoutSize(num + siblingSpacing / 2.0, 0.0);
		case LoadState.RightToLeft:
			return new LayoutSize(num3 + siblingSpacing / 2.0, 0.0);
		case LoadState.TopToBottom:
			return new LayoutSize(0.0, num2 + siblingSpacing / 2.0);
		default:
			return default(LayoutSize);
		}
	}

	/// <summary>
	/// For BottomToTop and RightToLeft the walk starts at the last item, so that item sits at 0;
	/// e.g. widths 10 and 20 with spacing 5 place the items at 0 and 15.
	/// </summary>
	private void StackSequential(IList<ChartNode2> nodes, double spacing)
	{
		LoadState direction = this.Host.aotr();
		double num3 = 0.0;
		double num4 = 0.0;
		bool flag = direction == LoadState.BottomToTop || direction == LoadState.RightToLeft;
		int num6 = flag ? (nodes.Count - 1) : 0;
		while (flag ? (num6 >= 0) : (num6 < nodes.Count))
		{
			BoxModel box = nodes[num6].Metrics();
			switch (direction)
			{
			case LoadState.LeftToRight:
			case LoadState.RightToLeft:
				box.gof(num3, num4);
				num3 += box.goz() + spacing;
				break;
			case LoadState.BottomToTop:
			case LoadState.TopToBottom:
				box.gof(num3, num4);
				num4 += box.gpd() + spacing;
				break;
			}
			num6 += (flag ? (-1) : 1);
		}
	}

	/// <summary>
	/// The gap to the next item is computed from the gpw() rectangles of every item placed so far,
	/// not from whole boxes. Only one axis of the cursor moves; the other stays 0.
	/// </summary>
	private void StackByBounds(IList<ChartNode2> nodes, double spacing)
	{
		List<BoundsRect> list = new List<BoundsRect>();
		double num = 0.0;
		double num2 = 0.0;
		LoadState direction = this.Host.aotr();
		bool vertical = direction == LoadState.TopToBottom || direction == LoadState.BottomToTop;
		bool flag = direction == LoadState.BottomToTop || direction == LoadState.RightToLeft;
		int step = flag ? (-1) : 1;
		int i;
		for (i = (flag ? (nodes.Count - 1) : 0); flag ? (i >= 0) : (i < nodes.Count); i += step)
		{
			ChartNode2 item = nodes[i];
			item.Metrics().gof(num, num2);
			// The last item in walk order adds nothing, so no index past either end is read.
			if (flag ? (i + step >= 0) : (i + step < nodes.Count))
			{
				list.AddRange(item.Metrics().gpw());
				if (!vertical)
				{
					// The cursor is set rather than advanced, because the offset is measured from
					// the accumulated rectangles.
					num = spacing + ItemLayoutEngine.HorizontalOffset(list, nodes[i + step].Metrics().gpw());
				}
				else
				{
					num2 = spacing + ItemLayoutEngine.VerticalOffset(list, nodes[i + step].Metrics().gpw());
				}
			}
		}
	}

	/// <summary>
	/// Only two combinations act: a vertical direction with Right alignment, or a horizontal
	/// direction with Bottom alignment. E.g. width 50 and a 20-wide node give x 30; any other
	/// combination leaves the nodes as they are.
	/// </summary>
	private static void AlignNodes(IList<ChartNode2> nodes, LoadState direction, Orientation alignment, double width, double height)
	{
		bool vertical = direction == LoadState.TopToBottom || direction == LoadState.BottomToTop;
		bool horizontal = direction == LoadState.LeftToRight || direction == LoadState.RightToLeft;
		if (vertical && alignment == Orientation.Right)
		{
			foreach (ChartNode2 current in nodes)
			{
				current.Metrics().gof(width - current.Metrics().goz(), 0.0);
			}
		}
		else if (horizontal && alignment == Orientation.Bottom)
		{
			foreach (ChartNode2 current2 in nodes)
			{
				current2.Metrics().gof(0.0, height - current2.Metrics().gpd());
			}
		}
	}

	/// <summary>
	/// A candidate counts when either of its aotz/aoub edges falls inside a placed span. The result
	/// is the largest placed aouc minus candidate aoua, e.g. 40 minus 5 gives 35; with no overlap
	/// the result is 0.
	/// </summary>
	private static double VerticalOffset(IEnumerable<BoundsRect> placed, IEnumerable<BoundsRect> candidates)
	{
		double num = double.MinValue;
		bool flag = false;
		foreach (BoundsRect current in candidates)
		{
			foreach (BoundsRect current2 in placed)
			{
				if ((current.aotz() >= current2.aotz() && current.aotz() <= current2.aoub()) || (current.aoub() >= current2.aotz() && current.aoub() <= current2.aoub()))
				{
					double num2 = current2.aouc() - current.aoua();
					num = Math.Max(num, num2);
					flag = true;
				}
			}
		}
		if (!flag)
		{
			return 0.0;
		}
		return num;
	}

	/// <summary>
	/// Mirrors VerticalOffset with the axes swapped: the test uses aoua/aouc edges, and the result
	/// is the largest aoub minus aotz.
	/// </summary>
	private static double HorizontalOffset(IEnumerable<BoundsRect> placed, IEnumerable<BoundsRect> candidates)
	{
		double num = double.MinValue;
		bool flag = false;
		foreach (BoundsRect current in candidates)
		{
			foreach (BoundsRect current2 in placed)
			{
				if ((current.aoua() >= current2.aoua() && current.aoua() <= current2.aouc()) || (current.aouc() >= current2.aoua() && current.aouc() <= current2.aouc()))
				{
					double num2 = current2.aoub() - current.aotz();
					num = Math.Max(num, num2);
					flag = true;
				}
			}
		}
		if (!flag)
		{
			return 0.0;
		}
		return num;
	}

	/// <summary>
	/// The cast runs on every access and throws InvalidCastException if Placement() returns another
	/// type.
	/// </summary>
	private LayoutHost Host
	{
		get
		{
			return (LayoutHost)this.Placement();
		}
	}
}
