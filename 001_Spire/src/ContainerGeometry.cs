/*
 * Sizes and places a container's children in one row or column along the flow direction set by the
 * layout context, then scales them toward the node's limits. Arrange drives the work in a fixed
 * order. AdjustToLabels first rescales label-covered runs, and MeasureContent plus the node's
 * bounds then set the node's size. PositionChildren and the two Place overloads stack the
 * children, and a scale derived from GetLimits is pushed into the children and the label targets.
 * Fit rescales the children to an outside available size and writes that size into every
 * SmartArtLayoutEngine node of the subtree.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Lays out the children of a container one after another, in a row or in a column.
/// </summary>
internal class ContainerGeometry : ShapeBase
{
	/// <summary>
	/// Scales the children of a node to the available size.
	/// </summary>
	public override bool Fit(ChartNode2 node, AvailableSize available)
	{
		double widthRatio, heightRatio;
		double childWidthRatio, childHeightRatio;

		// These ratios compare the available size with the node's size and apply to every child
		// that is not a GridPanel. Example: available 200x100 over a 400x100 node gives widthRatio
		// 0.5 and heightRatio 1.
		widthRatio = available.Width() / node.Metrics().Width();
		heightRatio = available.Height() / node.Metrics().Height();

		foreach (ChartNode2 child in node.Children())
		{
			// A GridPanel child is measured against its own preferred size. A zero preferred
			// dimension gives ratio 1 instead of a division.
			if (child.Visitor() is GridPanel)
			{
				childWidthRatio = (child.Metrics().PreferredWidth() != 0d) ? available.Width() / child.Metrics().PreferredWidth() : 1d;
				childHeightRatio = (child.Metrics().PreferredHeight() != 0d) ? available.Height() / child.Metrics().PreferredHeight() : 1d;

				// Each axis is distributed independently, and only when IsNearlyUnit accepts that
				// axis's ratio.
				if (IsNearlyUnit(childWidthRatio))
				{
					child.Distribute(childWidthRatio, ShapeProperty.Width);
				}

				if (IsNearlyUnit(childHeightRatio))
				{
					child.Distribute(childHeightRatio, ShapeProperty.Height);
				}
			}
			else
			{
				if (IsNearlyUnit(widthRatio))
				{
					child.Distribute(widthRatio, ShapeProperty.Width);
				}

				if (IsNearlyUnit(heightRatio))
				{
					child.Distribute(heightRatio, ShapeProperty.Height);
				}
			}
		}

		// This runs after distribution, so SmartArtLayoutEngine nodes receive the raw available
		// size whichever ratios were applied.
		ApplyAvailableSize(node, available);

		// Only the node-level ratios decide the result; the GridPanel children's own ratios never
		// affect it.
		return IsNearlyUnit(widthRatio) || IsNearlyUnit(heightRatio);
	}

	/// <summary>
	/// Passes the available size down to every layout engine in the tree.
	/// </summary>
	private static void ApplyAvailableSize(ChartNode2 node, AvailableSize available)
	{
		// The node itself is checked before recursing, so the root is set too and every descendant
		// is visited.
		if (node.Visitor() is SmartArtLayoutEngine)
		{
			node.SetValue(ShapeProperty.Width, available.Width());
			node.SetValue(ShapeProperty.Height, available.Height());
		}

		foreach (ChartNode2 child in node.Children())
		{
			ApplyAvailableSize(child, available);
		}
	}

	/// <summary>
	/// Sizes the node to its content, positions its children and scales them to fit.
	/// </summary>
	public override bool Arrange(ChartNode2 node)
	{
		AvailableSize content, outer, limit, size, limits;
		double widthRatio, heightRatio, scale;
		double left, top;
		bool uniform;

		// Label rescaling runs first so that MeasureContent sees the adjusted child sizes.
		AdjustToLabels(node);
		content = MeasureContent(node);
		outer = node.Metrics().Bounds(true);
		limit = node.Metrics().Bounds(false);

		// The flow axis takes the measured content length and the cross axis takes the outer
		// bound. Only the cross axis is clamped to the inner bound, and the extents below keep the
		// unclamped size.
		if (IsVertical)
		{
			size = new AvailableSize(outer.Width(), content.Height());
			node.Metrics().SetWidth(Math.Min(limit.Width(), size.Width()));
			node.Metrics().SetHeight(size.Height());
		}
		else
		{
			size = new AvailableSize(content.Width(), outer.Height());
			node.Metrics().SetWidth(size.Width());
			node.Metrics().SetHeight(Math.Min(limit.Height(), size.Height()));
		}

		node.Metrics().SetExtentWidth(size.Width());
		node.Metrics().SetExtentHeight(size.Height());
		limits = GetLimits(node);

		// A zero size counts as ratio 1. Example: size 300x100 with limits 150x200 gives 0.5 and
		// 2. Uniform mode picks 0.5; otherwise a row uses 0.5 and a column uses 2.
		widthRatio = (size.Width() == 0d) ? 1d : limits.Width() / size.Width();
		heightRatio = (size.Height() == 0d) ? 1d : limits.Height() / size.Height();
		uniform = Context.ScaleMode() == ParagraphAlignment.Uniform;

		if (uniform)
		{
			scale = Math.Min(widthRatio, heightRatio);
		}
		else
		{
			scale = IsVertical ? heightRatio : widthRatio;
		}

		// Anchoring runs before PositionChildren stacks the children.
		ApplyAnchor(node, Context.AnchorStage(), Context.AnchorSpacing());
		PositionChildren(node);

		left = 0d;
		top = 0d;

		// This finds the most negative left and top among children with a positive width or height
		// factor. Because the search starts from 0, non-negative positions never count.
		foreach (ChartNode2 child in node.Children())
		{
			BoxModel box = child.Metrics();

			if (box.WidthFactor() > 0d || box.HeightFactor() > 0d)
			{
				if (box.Left() < left)
				{
					left = box.Left();
				}

				if (box.Top() < top)
				{
					top = box.Top();
				}
			}
		}

		// Every child is shifted, including those with no positive factor. Example: a minimum left
		// of -20 moves every child 20 to the right.
		if (left != 0d || top != 0d)
		{
			foreach (ChartNode2 child in node.Children())
			{
				child.Metrics().Offset(-left, -top);
			}
		}

		// When IsNearlyUnit rejects the scale, nothing is scaled. A node with a parent stores its
		// measured size as the current value, and true returns with the pending state left in
		// place.
		if (!IsNearlyUnit(scale))
		{
			if (node.Parent() != null)
			{
				node.SetCurrent(ShapeProperty.Width, size.Width());
				node.SetCurrent(ShapeProperty.Height, size.Height());
			}

			return true;
		}

		// Every child is distributed along the flow axis, and in uniform mode along the cross axis
		// too. The child's own visitor then applies the same scale.
		foreach (ChartNode2 child in node.Children())
		{
			if (IsVertical)
			{
				if (uniform)
				{
					child.Distribute(scale, ShapeProperty.Width);
				}

				child.Distribute(scale, ShapeProperty.Height);
			}
			else
			{
				if (uniform)
				{
					child.Distribute(scale, ShapeProperty.Height);
				}

				child.Distribute(scale, ShapeProperty.Width);
			}

			child.Visitor().ApplyScale(child, scale);
		}

		// Targets are collected into a distinct list first, so a node covered by several labels
		// has its margins scaled only once.
		if (node.Engine() != null)
		{
			List<ChartNode2> targets = new List<ChartNode2>();

			foreach (Label label in node.Engine().Labels())
			{
				foreach (ChartNode2 target in label.Collect(node))
				{
					if (!targets.Contains(target))
					{
						targets.Add(target);
					}
				}
			}

			foreach (ChartNode2 target in targets)
			{
				target.Metrics().Invalidate();

				// Every target is invalidated, but only unlocked, scalable ones get their four
				// margins scaled.
				if (!target.Metrics().IsLocked() && target.Metrics().CanScale())
				{
					target.Scale(scale, new ShapeProperty[]
					{
						ShapeProperty.LeftMargin,
						ShapeProperty.RightMargin,
						ShapeProperty.TopMargin,
						ShapeProperty.BottomMargin
					});
				}
			}
		}

		// Pending state is cleared only on this path, after the scale was applied.
		node.ClearPending();
		return false;
	}

	/// <summary>
	/// Gets the largest size the node may take.
	/// </summary>
	private AvailableSize GetLimits(ChartNode2 node)
	{
		double width, height, extentWidth, extentHeight;

		// A computed size of 0 becomes positive infinity, and a larger non-NaN extent then raises
		// the limit. Example: computed width 100 with extent 120 gives 120, while a width of 0
		// stays infinite.
		width = node.ComputeValue(ShapeProperty.Width);
		height = node.ComputeValue(ShapeProperty.Height);

		if (width == 0d)
		{
			width = Double.PositiveInfinity;
		}

		if (height == 0d)
		{
			height = Double.PositiveInfinity;
		}

		extentWidth = node.GetExtent(ShapeProperty.Width);
		extentHeight = node.GetExtent(ShapeProperty.Height);

		if (!Double.IsNaN(extentWidth) && extentWidth > width)
		{
			width = extentWidth;
		}

		if (!Double.IsNaN(extentHeight) && extentHeight > height)
		{
			height = extentHeight;
		}

		return new AvailableSize(width, height);
	}

	/// <summary>
	/// Places the children one after another in the flow direction.
	/// </summary>
	private void PositionChildren(ChartNode2 node)
	{
		LoadState flow;
		bool reversed;
		int count, index;
		double left, top;
		ChartNode2 child;

		flow = Context.Flow();
		// Bottom-to-top and right-to-left flows walk the children from last to first, so the last
		// child lands at offset 0.
		reversed = (flow == LoadState.FromBottom) || (flow == LoadState.FromRight);
		count = node.Children().Count;
		left = 0d;
		top = 0d;

		index = reversed ? count - 1 : 0;

		while (reversed ? index >= 0 : index < count)
		{
			child = (ChartNode2)node.Children()[index];

			// Offsets are running sums of child sizes with no spacing between children. Rows align
			// against the node height using ChildSpacing, and columns align against the node width
			// using ChildStage.
			if (!IsVertical)
			{
				left += Place(child, left, node.Metrics().Height(), Context.ChildSpacing());
			}
			else
			{
				top += Place(child, top, node.Metrics().Width(), Context.ChildStage());
			}

			index += reversed ? -1 : 1;
		}
	}

	/// <summary>
	/// Places a node in a column and returns its height.
	/// </summary>
	private double Place(ChartNode2 node, double offset, double extent, Stage stage)
	{
		// Center gives (extent - width) / 2 and End gives extent - width, e.g. 30 and 60 for
		// extent 100 and width 40; any other stage leaves 0. The offset becomes the y coordinate.
		double position = 0d;

		if (stage == Stage.Center)
		{
			position = (extent - node.Metrics().Width()) / 2d;
		}
		else if (stage == Stage.End)
		{
			position = extent - node.Metrics().Width();
		}

		node.Metrics().SetPosition(new LayoutSize(position, offset));
		return node.Metrics().Height();
	}

	/// <summary>
	/// Places a node in a row and returns its width.
	/// </summary>
	private double Place(ChartNode2 node, double offset, double extent, LayoutSpacing spacing)
	{
		// This mirrors the column overload on the other axis: the cross axis is height, the
		// computed position becomes y, and the offset becomes x.
		double position = 0d;

		if (spacing == LayoutSpacing.Center)
		{
			position = (extent - node.Metrics().Height()) / 2d;
		}
		else if (spacing == LayoutSpacing.End)
		{
			position = extent - node.Metrics().Height();
		}

		node.Metrics().SetPosition(new LayoutSize(offset, position));
		return node.Metrics().Width();
	}

	/// <summary>
	/// Computes the node's gap size from its leading and trailing gaps. The flow-axis leading gap
	/// is scaled by the absolute factor of a reference node, and every other term uses the node's
	/// own factor without Abs. The reference is the nearest sibling with a nonzero factor, searched
	/// after the node first, then before it, and otherwise the node itself.
	/// </summary>
	public override LayoutSize GetSize(ChartNode2 node)
	{
		double width, height;
		double widthFactor, heightFactor;
		double ownWidthFactor, ownHeightFactor;
		ChartNode2 reference, parent, sibling;
		LayoutSize leading, trailing;
		int ownIndex, index;

		width = 0d;
		height = 0d;
		reference = null;
		parent = node.Parent();

		if (parent != null)
		{
			// Index() minus one serves as the list position, so the forward search starts at the
			// next sibling and the backward search at the previous one.
			ownIndex = node.Index() - 1;

			for (index = ownIndex + 1; index < parent.Children().Count; index++)
			{
				sibling = (ChartNode2)parent.Children()[index];

				if (sibling.Metrics().WidthFactor() != 0d || sibling.Metrics().HeightFactor() != 0d)
				{
					reference = sibling;
					break;
				}
			}

			if (reference == null)
			{
				for (index = ownIndex - 1; index >= 0; index--)
				{
					sibling = (ChartNode2)parent.Children()[index];

					if (sibling.Metrics().WidthFactor() != 0d || sibling.Metrics().HeightFactor() != 0d)
					{
						reference = sibling;
						break;
					}
				}
			}
		}

		if (reference == null)
		{
			reference = node;
		}

		widthFactor = Math.Abs(reference.Metrics().WidthFactor());
		heightFactor = Math.Abs(reference.Metrics().HeightFactor());
		leading = node.LeadingGap();
		ownWidthFactor = node.Metrics().WidthFactor();
		ownHeightFactor = node.Metrics().HeightFactor();
		trailing = node.TrailingGap();

		// Example in a row: trailing width 6, own width factor 0.5, leading width 10 and reference
		// factor -2 give 6 * 0.5 + 10 * 2 = 23.
		if (!IsVertical)
		{
			width = trailing.Width() * ownWidthFactor + leading.Width() * widthFactor;
			height = (trailing.Height() + leading.Height()) * ownHeightFactor;
		}
		else
		{
			width = (trailing.Width() + leading.Width()) * ownWidthFactor;
			height = trailing.Height() * ownHeightFactor + leading.Height() * heightFactor;
		}

		return new LayoutSize(width, height);
	}

	/// <summary>
	/// Scales the children covered by each label in the flow direction.
	/// </summary>
	private void AdjustToLabels(ChartNode2 node)
	{
		ShapeProperty property;
		AvailableSize limits;
		List<ChartNode2> range;
		double fixedWidth, fixedHeight, rangeWidth, rangeHeight;
		double freeWidth, freeHeight, ratio;
		int first, end, index;

		// Only labels whose property matches the flow-axis dimension and whose level is not
		// Excluded are handled.
		property = IsVertical ? ShapeProperty.Height : ShapeProperty.Width;

		if (node.Engine() == null)
		{
			return;
		}

		foreach (Label label in node.Engine().Labels())
		{
			if (label.Level() == Level2.Excluded || property != label.Property())
			{
				continue;
			}

			limits = GetLimits(node);
			range = label.Range(node);
			fixedWidth = 0d;
			fixedHeight = 0d;
			rangeWidth = 0d;
			rangeHeight = 0d;
			// The range must hold at least one node, because its first and last entries give the
			// span. The list is then cleared and refilled with the children at positions first to
			// end - 1.
			first = range[0].Index() - 1;
			end = range[range.Count - 1].Index();
			range.Clear();

			// The fixed size counts every child before the range plus only the single child
			// directly after it. Widths and heights are both summed whatever the flow.
			for (index = 0; index < first; index++)
			{
				ChartNode2 before = (ChartNode2)node.Children()[index];
				fixedWidth += before.Metrics().Width();
				fixedHeight += before.Metrics().Height();
			}

			if (end < node.Children().Count)
			{
				ChartNode2 after = (ChartNode2)node.Children()[end];
				fixedWidth += after.Metrics().Width();
				fixedHeight += after.Metrics().Height();
			}

			for (index = first; index < end; index++)
			{
				ChartNode2 member = (ChartNode2)node.Children()[index];
				range.Add(member);
				rangeWidth += member.Metrics().Width();
				rangeHeight += member.Metrics().Height();
			}

			foreach (ChartNode2 member in range)
			{
				freeWidth = limits.Width() - fixedWidth;
				freeHeight = limits.Height() - fixedHeight;
				// The ratio is the free flow-axis space over the range's flow-axis total, the same
				// for every member. Example: limit width 300, fixed width 100 and range width 250
				// give 0.8.
				ratio = IsVertical ? freeHeight / rangeHeight : freeWidth / rangeWidth;

				if (IsNearlyUnit(ratio))
				{
					member.Distribute(ratio, property);
					member.ClearPending();
					member.Tick();
				}
			}
		}
	}

	/// <summary>
	/// Measures the extent covered by the children laid out one after another.
	/// </summary>
	private static AvailableSize MeasureContent(ChartNode2 node)
	{
		double top, left, minTop, minLeft, maxBottom, maxRight;
		double width, height, contentWidth, contentHeight;

		// Children are laid end to end on both axes at once, so the result is a stacked height and
		// a side-by-side width regardless of flow.
		top = 0d;
		left = 0d;
		minTop = Double.MaxValue;
		minLeft = Double.MaxValue;
		maxBottom = Double.MinValue;
		maxRight = Double.MinValue;

		foreach (ChartNode2 child in node.Children())
		{
			width = child.Metrics().Width();
			height = child.Metrics().Height();

			// Only a positive size widens the span, but every child advances the offset. Example:
			// heights 10, 0 and 20 give tops 0, 10 and 10, so the span runs from 0 to 30.
			if (height > 0d)
			{
				minTop = Math.Min(minTop, top);
				maxBottom = Math.Max(maxBottom, top + height);
			}

			top += height;

			if (width > 0d)
			{
				minLeft = Math.Min(minLeft, left);
				maxRight = Math.Max(maxRight, left + width);
			}

			left += width;
		}

		// If no child had a positive size on an axis, the sentinels stay untouched and that
		// dimension is 0.
		if (minTop != Double.MaxValue && maxBottom != Double.MinValue)
		{
			contentHeight = Math.Abs(maxBottom - minTop);
		}
		else
		{
			contentHeight = 0d;
		}

		if (minLeft != Double.MaxValue && maxRight != Double.MinValue)
		{
			contentWidth = Math.Abs(maxRight - minLeft);
		}
		else
		{
			contentWidth = 0d;
		}

		return new AvailableSize(contentWidth, contentHeight);
	}

	private LayoutContext2 Context
	{
		get
		{
			// Placement() must return a LayoutContext2, otherwise the cast throws
			// InvalidCastException.
			return (LayoutContext2)Placement();
		}
	}

	private bool IsVertical
	{
		get
		{
			// Top and bottom flows form columns; every other flow is treated as a row.
			return Context.Flow() == LoadState.FromBottom || Context.Flow() == LoadState.FromTop;
		}
	}
}
