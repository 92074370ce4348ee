/*
 * Builds a tree of SmartArt nodes from a diagram definition and answers structural questions about
 * it. When the tree is built from a DiagramDefinition, each node gets a parent-transition node
 * placed before it and a sibling-transition node placed after it in its parent's child list.
 * Navigation helpers work on that list to find level, 1-based position, neighbours and chain
 * links. CollectNodes runs a multi-step axis path from a ConnectionMap: at each step SelectNodes
 * gathers candidates through the Add* walkers, filters them with IsCompatible and IsIncluded, then
 * slices them by start, step and count. BuildConnectors and Traverse walk the finished tree to
 * emit connectors and gather node data.
 */
using System;
using System.Collections.Generic;

internal partial class SmartArtNode
{
	/// <summary>
	/// Null only for the root. Every non-root node reached through the definition constructor is
	/// also present in this parent's child list.
	/// </summary>
	private SmartArtNode m_parent;
	/// <summary>
	/// Created on first use by Children(), so code should read it through that method rather than
	/// the field.
	/// </summary>
	private NodeList m_children;
	private NodeData m_data;
	/// <summary>
	/// The only geometric value that can change after construction, through SetScale; position and
	/// size are fixed in the constructor.
	/// </summary>
	private UnitVector m_scale;
	private readonly UnitVector m_position;
	private readonly UnitVector m_size;

	public SmartArtNode Parent()
	{
		return m_parent;
	}

	public NodeData Data()
	{
		return m_data;
	}

	public NodeDirection Orientation()
	{
		return m_data.Direction;
	}

	public string Text()
	{
		if (m_data.TextBody() == null)
		{
			return string.Empty;
		}
		return m_data.TextBody().GetText();
	}

	public string Label()
	{
		return m_data.Caption();
	}

	/// <summary>
	/// Counts the parent links walked up to the root: the root is 0, its children 1, their children
	/// 2.
	/// </summary>
	public int GetLevel()
	{
		if (m_parent == null)
		{
			return 0;
		}
		int treeLevel = 1;
		SmartArtNode currentNode = m_parent;
		while (currentNode.m_parent != null)
		{
			currentNode = currentNode.m_parent;
			treeLevel++;
		}
		return treeLevel;
	}

	/// <summary>
	/// Returns the 1-based index in the parent's child list, which includes transition nodes.
	/// Throws if the node is missing from its parent's list.
	/// </summary>
	public int GetPosition()
	{
		if (m_parent == null)
		{
			return 1;
		}
		int index = 0;
		while (index < m_parent.Children().Count)
		{
			if (m_parent.Children()[index] == this)
			{
				return index + 1;
			}
			index++;
		}
		throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9));
	}

	/// <summary>
	/// Counts siblings up to and including this one that share its orientation. With children [PT,
	/// A, ST, PT, B, ST], where A and B are Node, B yields 2.
	/// </summary>
	public int CountSameKindSiblings()
	{
		if (m_parent == null)
		{
			return 1;
		}
		int count = 0;
		int index = 0;
		while (index < m_parent.Children().Count)
		{
			SmartArtNode sibling = m_parent.Children()[index];
			if (sibling.Orientation() == Orientation())
			{
				count++;
			}
			if (sibling == this)
			{
				return count;
			}
			index++;
		}
		throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));
	}

	/// <summary>
	/// Same count taken from the end of the list; in the [PT, A, ST, PT, B, ST] example B yields 1
	/// and A yields 2.
	/// </summary>
	public int CountSameKindSiblingsReversed()
	{
		if (m_parent == null)
		{
			return 1;
		}
		int count = 0;
		int index = m_parent.Children().Count - 1;
		while (index >= 0)
		{
			SmartArtNode sibling = m_parent.Children()[index];
			if (sibling.Orientation() == Orientation())
			{
				count++;
			}
			if (sibling == this)
			{
				return count;
			}
			index--;
		}
		throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
	}

	/// <summary>
	/// A root counts as both first and last child. A parent whose list is empty yields false.
	/// </summary>
	public bool IsFirstChild()
	{
		if (m_parent == null)
		{
			return true;
		}
		if (m_parent.Children().Count == 0)
		{
			return false;
		}
		return m_parent.Children()[0] == this;
	}

	public bool IsLastChild()
	{
		if (m_parent == null)
		{
			return true;
		}
		if (m_parent.Children().Count == 0)
		{
			return false;
		}
		return m_parent.Children()[m_parent.Children().Count - 1] == this;
	}

	public NodeList Children()
	{
		if (m_children == null)
		{
			m_children = new NodeList();
		}
		return m_children;
	}

	/// <summary>
	/// The index != 0 test makes the first child return null. A node absent from its parent's list
	/// also gets null here, where GetPosition would throw.
	/// </summary>
	public SmartArtNode PreviousSibling()
	{
		if (m_parent == null)
		{
			return null;
		}
		int index = 0;
		while (index < m_parent.Children().Count)
		{
			if (index != 0 && m_parent.Children()[index] == this)
			{
				return m_parent.Children()[index - 1];
			}
			index++;
		}
		return null;
	}

	/// <summary>
	/// The last child returns null because of the Count - 1 test.
	/// </summary>
	public SmartArtNode NextSibling()
	{
		if (m_parent == null)
		{
			return null;
		}
		int index = 0;
		while (index < m_parent.Children().Count)
		{
			if (index != m_parent.Children().Count - 1 && m_parent.Children()[index] == this)
			{
				return m_parent.Children()[index + 1];
			}
			index++;
		}
		return null;
	}

	public UnitVector Position()
	{
		return m_position;
	}

	public UnitVector Size()
	{
		return m_size;
	}

	public UnitVector Scale()
	{
		return m_scale;
	}

	public void SetScale(UnitVector value)
	{
		m_scale = value;
	}

	/// <summary>
	/// Values from the text properties are divided by 100000. A zero spacing or margin falls back
	/// to a scale of 1, so Spacing 50000 gives 0.5 and Spacing 0 gives 1. Zero position and size
	/// components stay 0.
	/// </summary>
	public SmartArtNode(SmartArtNode parent, NodeData data)
	{
		m_parent = parent;

		m_data = data;

		ShapeTextProperties spcs = m_data.TextProperties();
		double a = spcs.Spacing;
		double b = spcs.Margin;
		// m_data must be non-null and return text properties, or construction fails here.
		m_scale = new UnitVector(a != 0d ? a / 100000d : 1d, b != 0d ? b / 100000d : 1d);
		m_position = new UnitVector(spcs.Left / 100000d, spcs.Top / 100000d);
		m_size = new UnitVector(spcs.Right / 100000d, spcs.Bottom / 100000d);
	}

	/// <summary>
	/// Builds the subtree recursively. Each node appends [parent transition, itself] to its
	/// parent's list, its own children register themselves inside the loop, and then the sibling
	/// transition follows. Two definitions under one parent give [PT1, A, ST1, PT2, B, ST2]. A root
	/// (null parent) gets no transitions and is not added to any list.
	/// </summary>
	public SmartArtNode(SmartArtNode parent, DiagramDefinition definition)
		: this(parent, definition.Point)
	{
		if (parent != null)
		{
			parent.Children().Add(new SmartArtNode(parent, definition.ParentTransition.Point));
			parent.Children().Add(this);
		}
		foreach (DiagramDefinition subDefinition in definition.Children())
		{
			// The result is not kept because the constructor adds the new node to this node's
			// children.
			new SmartArtNode(this, subDefinition);
		}
		if (parent != null)
		{
			parent.Children().Add(new SmartArtNode(parent, definition.SiblingTransition.Point));
		}
	}

	/// <summary>
	/// Because of Conditional("DEBUG"), calls to this method are removed from builds that do not
	/// define DEBUG.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public virtual void DumpState(string msg)
	{
		Console.WriteLine(msg + String.Format("Tree Level {0}, Psition {1}, Parent : {2}, text : {3}",
			this.GetLevel(),
			this.GetPosition(),
			this.Orientation(),
			this.Text()
		   ));
	}

	/// <summary>
	/// For each Node or Assistant child, reads the neighbours on either side. In the built layout
	/// these are that child's parent transition and sibling transition. The connector takes the
	/// previous neighbour's model id, fill from the previous neighbour and line from the next. The
	/// method recurses only into children that have children of their own.
	/// </summary>
	public virtual void BuildConnectors(DrawingShapeList shapes)
	{
		int currentIndex = 0;

		while (currentIndex < this.Children().Count)
		{
			SmartArtNode currentNode = this.Children()[currentIndex];
			if (currentNode.Orientation() == NodeDirection.Assistant || currentNode.Orientation() == NodeDirection.Node)
			{
				SmartArtNode previous = this.Children()[currentIndex - 1];
				SmartArtNode next = this.Children()[currentIndex + 1];
				ConnectorShape connector = new ConnectorShape(Grade.Primary, previous.m_data.ModelId());
				connector.CountTitleMatches(m_data, shapes);
				connector.CountKindMatches(currentNode.m_data, shapes);
				connector.ApplyFill(previous.m_data);
				connector.ApplyLine(next.m_data);
				shapes.AddConnector(connector);

				if (currentNode.Children().Count > 0)
				{
					currentNode.BuildConnectors(shapes);
				}
			}
			currentIndex++;
		}
	}

	/// <summary>
	/// Depth-first pre-order walk that adds each node's data once. The duplicate check uses
	/// reference identity, so equal but distinct NodeData objects are both added.
	/// </summary>
	public void Traverse(NodeDataCollection collection)
	{
		bool contains = false;
		foreach (NodeData item in collection)
		{
			if (ReferenceEquals(item, m_data))
			{
				contains = true;
			}
		}
		if (!contains)
		{
			collection.Add(m_data);
		}
		foreach (SmartArtNode child in Children())
		{
			child.Traverse(collection);
		}
	}

	/// <summary>
	/// Normal accepts both Node and Assistant directions, and All accepts every direction.
	/// NonNormal, NonAssistant and any value not listed match nothing.
	/// </summary>
	public bool IsCompatible(NodeDirection direction, ElementFilter filter)
	{
		switch (filter)
		{
			case ElementFilter.All:
				return true;
			case ElementFilter.Node:
				return direction == NodeDirection.Node;
			case ElementFilter.Document:
				return direction == NodeDirection.Document;
			case ElementFilter.Normal:
				if (direction == NodeDirection.Assistant)
				{
					return true;
				}
				return direction == NodeDirection.Node;
			case ElementFilter.Assistant:
				return direction == NodeDirection.Assistant;
			case ElementFilter.NonNormal:
			case ElementFilter.NonAssistant:
				return false;
			case ElementFilter.ParentTransition:
				return direction == NodeDirection.ParentTransition;
			case ElementFilter.Presentation:
				return direction == NodeDirection.Presentation;
			case ElementFilter.SiblingTransition:
				return direction == NodeDirection.SiblingTransition;
			default:
				return false;
		}
	}

	/// <summary>
	/// An empty axis list yields an empty result rather than this node.
	/// </summary>
	public NodeList CollectNodes(ConnectionMap map, bool hideLastTransition)
	{
		if (map.Axes().Count <= 0)
		{
			return new NodeList();
		}
		return CollectNodes(map, 0, hideLastTransition);
	}

	/// <summary>
	/// Applies axis step index to this node, then feeds each selected node into step index + 1 and
	/// concatenates the results. Each per-step parameter is optional: count defaults to
	/// int.MaxValue, start to 1 and step to 1. A filter of None becomes All.
	/// </summary>
	private NodeList CollectNodes(ConnectionMap map, int index, bool hideLastTransition)
	{
		ElementFilter filter = (ElementFilter)(map.PointTypes().Count > 0 ? (int)map.PointTypes()[index] : 0);
		if (filter == ElementFilter.None)
		{
			filter = ElementFilter.All;
		}
		int count = map.Counts().Count > index ? map.Counts()[index] : int.MaxValue;
		int start = map.Starts().Count > index ? map.Starts()[index] : 1;
		int step = map.Steps().Count > index ? map.Steps()[index] : 1;
		// When a hide entry exists for this step, true passes the caller's flag and false turns
		// hiding off. Without an entry, the caller's flag is used.
		bool hide = map.HideLastTransitions().Count > index
			? (map.HideLastTransitions()[index] ? hideLastTransition : false)
			: hideLastTransition;

		NodeList selected = SelectNodes(map.Axes()[index], filter, count, start, step, hide);
		if (index + 1 == map.Axes().Count)
		{
			return selected;
		}

		NodeList result = new NodeList();
		foreach (SmartArtNode node in selected)
		{
			result.AddRange(node.CollectNodes(map, index + 1, hideLastTransition));
		}
		return result;
	}

	private NodeList SelectNodes(LayoutRule axis, ElementFilter filter, int count, int start, int step, bool hideLastTransition)
	{
		NodeList all = new NodeList();
		switch (axis)
		{
			case LayoutRule.Ancestor:
				AddAncestors(all, filter);
				break;
			case LayoutRule.AncestorOrSelf:
				AddAncestorsOrSelf(all, filter);
				break;
			case LayoutRule.Child:
				AddChildren(all, filter);
				break;
			case LayoutRule.Descendant:
				AddDescendants(all, filter, hideLastTransition);
				break;
			case LayoutRule.DescendantOrSelf:
				AddDescendantsOrSelf(all, filter, hideLastTransition);
				break;
			case LayoutRule.Follow:
				AddFollowing(all, filter, hideLastTransition);
				break;
			case LayoutRule.FollowingSibling:
				AddFollowingSiblings(all, filter, hideLastTransition);
				break;
			case LayoutRule.Parent:
				AddParent(all, filter);
				break;
			case LayoutRule.Preceding:
				AddPreceding(all, filter, hideLastTransition);
				break;
			case LayoutRule.PrecedingSibling:
				AddPrecedingSiblings(all, filter);
				break;
			case LayoutRule.Root:
				AddRoot(all, filter);
				break;
			case LayoutRule.Self:
				AddSelf(all, filter, hideLastTransition);
				break;
		}

		// Only an explicit count of 0 with start 1 and step 1 returns the candidates unsliced. The
		// default count of int.MaxValue goes through slicing, which keeps everything.
		if (count == 0 && start == 1 && step == 1)
		{
			return all;
		}

		NodeList result = new NodeList();
		if (count == int.MaxValue)
		{
			count = all.Count;
		}
		if (step == 0)
		{
			step = 1;
		}

		// Preceding axes, and negative start or step, select from the end. With 5 candidates,
		// start 1 and step 2, indices 4, 2, 0 are taken. Start 0 gives a first index of all.Count,
		// which the bounds check skips.
		if (axis == LayoutRule.Preceding || axis == LayoutRule.PrecedingSibling || step < 0 || start < 0)
		{
			if (step < 0)
			{
				step = -step;
			}
			if (start < 0)
			{
				start = -start;
			}
			int taken = 0;
			for (int index = all.Count - 1 - (start - 1); index >= 0 && taken < count; index -= step)
			{
				if (index < all.Count)
				{
					result.Add(all[index]);
					taken++;
				}
			}
		}
		else
		{
			if (step <= 0)
			{
				step = 1;
			}
			if (start <= 0)
			{
				start = 1;
			}
			// Turns count into an exclusive end index: start 2 with count 3 takes indices 1, 2 and
			// 3.
			count += start - 1;
			for (int index = start - 1; index < all.Count && index < count; index += step)
			{
				result.Add(all[index]);
			}
		}
		return result;
	}

	private void AddAncestors(NodeList list, ElementFilter filter)
	{
		SmartArtNode currentNode = m_parent;
		while (currentNode != null)
		{
			if (IsCompatible(currentNode.Orientation(), filter))
			{
				list.Add(currentNode);
			}
			currentNode = currentNode.m_parent;
		}
	}

	/// <summary>
	/// Ancestors are added only when this node itself passes the filter.
	/// </summary>
	private void AddAncestorsOrSelf(NodeList list, ElementFilter filter)
	{
		if (IsCompatible(Orientation(), filter))
		{
			list.Add(this);
			AddAncestors(list, filter);
		}
	}

	private void AddChildren(NodeList list, ElementFilter filter)
	{
		foreach (SmartArtNode child in Children())
		{
			if (IsCompatible(child.Orientation(), filter))
			{
				list.Add(child);
			}
		}
	}

	/// <summary>
	/// Pre-order: each child is tested, then its subtree is walked whether or not the child itself
	/// was added.
	/// </summary>
	private void AddDescendants(NodeList list, ElementFilter filter, bool hideLastTransition)
	{
		for (int index = 0; index < Children().Count; index++)
		{
			SmartArtNode child = Children()[index];
			if (IsIncluded(child, filter, index, Children().Count, hideLastTransition))
			{
				list.Add(child);
			}
			child.AddDescendants(list, filter, hideLastTransition);
		}
	}

	private void AddDescendantsOrSelf(NodeList list, ElementFilter filter, bool hideLastTransition)
	{
		if (IsCompatible(Orientation(), filter))
		{
			list.Add(this);
		}
		AddDescendants(list, filter, hideLastTransition);
	}

	/// <summary>
	/// Covers only later siblings within the same parent and their subtrees. Siblings of ancestors
	/// are not visited.
	/// </summary>
	private void AddFollowing(NodeList list, ElementFilter filter, bool hideLastTransition)
	{
		if (m_parent == null)
		{
			return;
		}
		bool found = false;
		foreach (SmartArtNode sibling in m_parent.Children())
		{
			if (found)
			{
				sibling.AddDescendantsOrSelf(list, filter, hideLastTransition);
			}
			else if (sibling == this)
			{
				found = true;
			}
		}
	}

	private void AddFollowingSiblings(NodeList list, ElementFilter filter, bool hideLastTransition)
	{
		if (m_parent == null)
		{
			return;
		}
		bool found = false;
		for (int index = 0; index < m_parent.Children().Count; index++)
		{
			SmartArtNode sibling = m_parent.Children()[index];
			if (!found)
			{
				if (sibling == this)
				{
					found = true;
				}
			}
			else if (IsIncluded(sibling, filter, index, m_parent.Children().Count, hideLastTransition))
			{
				list.Add(sibling);
			}
		}
	}

	private void AddParent(NodeList list, ElementFilter filter)
	{
		if (m_parent != null && IsCompatible(m_parent.Orientation(), filter))
		{
			list.Add(m_parent);
		}
	}

	/// <summary>
	/// Adds earlier siblings and their subtrees in list order, stopping at this node. SelectNodes
	/// then reads this list from the end, so the nearest nodes come first.
	/// </summary>
	private void AddPreceding(NodeList list, ElementFilter filter, bool hideLastTransition)
	{
		if (m_parent == null)
		{
			return;
		}
		foreach (SmartArtNode sibling in m_parent.Children())
		{
			if (sibling == this)
			{
				return;
			}
			sibling.AddDescendantsOrSelf(list, filter, hideLastTransition);
		}
	}

	private void AddPrecedingSiblings(NodeList list, ElementFilter filter)
	{
		if (m_parent == null)
		{
			return;
		}
		foreach (SmartArtNode sibling in m_parent.Children())
		{
			if (sibling == this)
			{
				return;
			}
			if (IsCompatible(sibling.Orientation(), filter))
			{
				list.Add(sibling);
			}
		}
	}

	private void AddRoot(NodeList list, ElementFilter filter)
	{
		SmartArtNode currentNode = this;
		while (currentNode.m_parent != null)
		{
			currentNode = currentNode.m_parent;
		}
		if (IsCompatible(currentNode.Orientation(), filter))
		{
			list.Add(currentNode);
		}
	}

	private void AddSelf(NodeList list, ElementFilter filter, bool hideLastTransition)
	{
		if (IsCompatible(Orientation(), filter))
		{
			list.Add(this);
		}
	}

	/// <summary>
	/// Rejects nodes that fail the filter. When hiding is on, it also rejects a sibling transition
	/// in the last slot, which in the built layout is the trailing transition after the final node.
	/// </summary>
	private bool IsIncluded(SmartArtNode node, ElementFilter filter, int index, int count, bool hideLastTransition)
	{
		bool isLastTransition = index == count - 1 ? node.Orientation() == NodeDirection.SiblingTransition : false;
		if (!IsCompatible(node.Orientation(), filter))
		{
			return false;
		}
		if (!hideLastTransition)
		{
			return true;
		}
		return !isLastTransition;
	}

	/// <summary>
	/// Maps a node to the node it hangs from. A document node maps to itself, a parent transition
	/// to its parent and a sibling transition to the node just before it. Any other direction gives
	/// null.
	/// </summary>
	public SmartArtNode GetAnchor()
	{
		if (Orientation() == NodeDirection.Document)
		{
			return this;
		}
		if (Orientation() == NodeDirection.ParentTransition)
		{
			return Parent();
		}
		if (Orientation() == NodeDirection.SiblingTransition)
		{
			return PreviousSibling();
		}
		return null;
	}

	/// <summary>
	/// A parent transition leads to the node after it. A sibling transition skips two places to the
	/// next real node: in [PT1, A, ST1, PT2, B, ST2], ST1 leads to B, and ST2 leads to null.
	/// </summary>
	public SmartArtNode GetNextInChain()
	{
		if (Orientation() == NodeDirection.Document)
		{
			return this;
		}
		if (Orientation() == NodeDirection.ParentTransition)
		{
			return NextSibling();
		}
		if (Orientation() != NodeDirection.SiblingTransition || m_parent == null)
		{
			return null;
		}
		int index = 0;
		while (index < m_parent.Children().Count)
		{
			if (index != m_parent.Children().Count - 1 && m_parent.Children()[index] == this)
			{
				if (m_parent.Children().Count <= index + 2)
				{
					return null;
				}
				return m_parent.Children()[index + 2];
			}
			index++;
		}
		return null;
	}
}
