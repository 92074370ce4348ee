/*
 * Stores key/value pairs as a red-black binary search tree ordered by an IComparer, with a single
 * shared black sentinel node standing in for every empty link. The sentinel also serves as a
 * header: its IParent is the root, its ILeft the smallest node and its IRight the largest, so
 * enumeration can start at the minimum without a search. Add finds the leaf position and hands off
 * to InsertNode, which links the node, keeps the header's minimum and maximum current and then
 * recolors and rotates. Remove(key) unlinks a node and runs the matching delete rebalancing.
 * Lookups go through FindNode, a lower-bound search whose result callers must still test for an
 * exact match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RedBlackTree : IEnumerable
{
	/// <summary>
	/// Shared header and empty-link marker; every leaf's child links point here.
	/// </summary>
	private TreeNode2 m_sentinel;

	/// <summary>
	/// Incremented for each insert and decremented for each removal, never below zero.
	/// </summary>
	private int m_count;

	/// <summary>
	/// The default comparer requires keys to be mutually comparable, for example via IComparable.
	/// </summary>
	private IComparer m_innerComparer = Comparer<object>.Default;

	public TreeNode2 ISentinel => m_sentinel;

	public int ICount => m_count;

	/// <summary>
	/// Reads return the value only on an exact key match and otherwise null; writes overwrite an
	/// existing equal key or insert a new pair.
	/// </summary>
	public object this[object key]
	{
		get
		{
			TreeNode2 node = FindNode(key);
			if (m_innerComparer.Compare(node.IKey, key) == 0)
			{
				return node.IValue;
			}
			return null;
		}
		set
		{
			TreeNode2 node = FindNode(key);
			// The sentinel test is needed because FindNode returns the sentinel when every key is
			// smaller.
			if (!node.IIsSentinel && m_innerComparer.Compare(node.IKey, key) == 0)
			{
				node.IValue = value;
				return;
			}
			Add(key, value);
		}
	}

	public RedBlackTree()
	{
		Clear();
	}

	public RedBlackTree(IComparer comparer)
	{
		int num = 6;
		if (comparer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		Clear();
		m_innerComparer = comparer;
	}

	protected void Clear()
	{
		// Clear builds a fresh sentinel whose three links point to itself, which is the empty-tree
		// state that every loop here tests against.
		m_sentinel = new TreeNode2(null, null, null, null, null, NodeColor.Black);
		m_sentinel.IIsSentinel = true;
		m_sentinel.IRight = m_sentinel;
		m_sentinel.ILeft = m_sentinel;
		m_sentinel.IParent = m_sentinel;
		m_count = 0;
	}

	/// <summary>
	/// Resets the header links and count so the tree reads as empty.
	/// </summary>
	public void Remove()
	{
		RemoveNode(m_sentinel.IParent);
		m_sentinel.IRight = m_sentinel;
		m_sentinel.ILeft = m_sentinel;
		m_sentinel.IParent = m_sentinel;
		m_count = 0;
	}

	/// <summary>
	/// Duplicates are not rejected: an equal key compares as not less, so it descends right and
	/// ends up after the existing equal keys.
	/// </summary>
	public void Add(object key, object value)
	{
		TreeNode2 node = m_sentinel.IParent;
		TreeNode2 parent = m_sentinel;
		bool addLeft = true;
		while (!node.IIsSentinel)
		{
			parent = node;
			addLeft = m_innerComparer.Compare(key, node.IKey) < 0;
			node = addLeft ? node.ILeft : node.IRight;
		}
		InsertNode(addLeft, parent, key, value);
	}

	public bool ContainsKey(object key)
	{
		TreeNode2 obj = FindNode(key);
		if (m_sentinel != obj)
		{
			return m_innerComparer.Compare(obj.IKey, key) == 0;
		}
		return false;
	}

	/// <summary>
	/// FindNode returns the smallest node whose key is not less than the given key, and that node
	/// is the one unlinked.
	/// </summary>
	public void Remove(object key)
	{
		TreeNode2 node = FindNode(key);
		if (node.IIsSentinel)
		{
			return;
		}
		TreeNode2 replacement = node;
		TreeNode2 child;
		TreeNode2 parent;
		if (replacement.ILeft.IIsSentinel)
		{
			child = replacement.IRight;
		}
		else if (replacement.IRight.IIsSentinel)
		{
			child = replacement.ILeft;
		}
		else
		{
			// A node with two children is replaced by its in-order successor, which has no left
			// child, so its right child is the only link to reattach.
			replacement = Successor(node);
			child = replacement.IRight;
		}
		if (replacement != node)
		{
			node.ILeft.IParent = replacement;
			replacement.ILeft = node.ILeft;
			if (replacement != node.IRight)
			{
				parent = replacement.IParent;
				if (!child.IIsSentinel)
				{
					child.IParent = parent;
				}
				parent.ILeft = child;
				replacement.IRight = node.IRight;
				node.IRight.IParent = replacement;
			}
			else
			{
				parent = replacement;
			}
			if (m_sentinel.IParent == node)
			{
				m_sentinel.IParent = replacement;
			}
			else if (node.IParent.ILeft == node)
			{
				node.IParent.ILeft = replacement;
			}
			else
			{
				node.IParent.IRight = replacement;
			}
			replacement.IParent = node.IParent;
			// Swapping colors leaves the replacement with the removed node's color, so node.IColor
			// now holds the color actually taken out of the tree, which decides whether
			// rebalancing is needed.
			NodeColor color = node.IColor;
			node.IColor = replacement.IColor;
			replacement.IColor = color;
		}
		else
		{
			parent = node.IParent;
			if (!child.IIsSentinel)
			{
				child.IParent = parent;
			}
			if (m_sentinel.IParent == node)
			{
				m_sentinel.IParent = child;
			}
			else if (parent.ILeft == node)
			{
				parent.ILeft = child;
			}
			else
			{
				parent.IRight = child;
			}
			// Only this branch can remove the minimum or maximum, since a node with two children
			// is neither; e.g. deleting minimum leaf 10 whose parent is 20 makes 20 the new
			// minimum.
			if (m_sentinel.ILeft == node)
			{
				m_sentinel.ILeft = child.IIsSentinel ? parent : Minimum(child);
			}
			if (m_sentinel.IRight == node)
			{
				m_sentinel.IRight = child.IIsSentinel ? parent : Maximum(child);
			}
		}
		if (node.IColor == NodeColor.Black)
		{
			// Standard delete fix-up: the loop pushes the extra black upward until it reaches a
			// red node or the root, which are then painted black.
			while (child != m_sentinel.IParent && child.IColor == NodeColor.Black)
			{
				if (child == parent.ILeft)
				{
					TreeNode2 sibling = parent.IRight;
					if (sibling.IColor == NodeColor.Red)
					{
						sibling.IColor = NodeColor.Black;
						parent.IColor = NodeColor.Red;
						RotateLeft(parent);
						sibling = parent.IRight;
					}
					// A sentinel sibling has no children to recolor, so the deficit simply moves
					// up to the parent.
					if (sibling.IIsSentinel)
					{
						child = parent;
					}
					else if (sibling.ILeft.IColor == NodeColor.Black && sibling.IRight.IColor == NodeColor.Black)
					{
						sibling.IColor = NodeColor.Red;
						child = parent;
					}
					else
					{
						if (sibling.IRight.IColor == NodeColor.Black)
						{
							sibling.ILeft.IColor = NodeColor.Black;
							sibling.IColor = NodeColor.Red;
							RotateRight(sibling);
							sibling = parent.IRight;
						}
						sibling.IColor = parent.IColor;
						parent.IColor = NodeColor.Black;
						sibling.IRight.IColor = NodeColor.Black;
						RotateLeft(parent);
						break;
					}
				}
				else
				{
					TreeNode2 sibling = parent.ILeft;
					if (sibling.IColor == NodeColor.Red)
					{
						sibling.IColor = NodeColor.Black;
						parent.IColor = NodeColor.Red;
						RotateRight(parent);
						sibling = parent.ILeft;
					}
					if (sibling.IIsSentinel)
					{
						child = parent;
					}
					else if (sibling.IRight.IColor == NodeColor.Black && sibling.ILeft.IColor == NodeColor.Black)
					{
						sibling.IColor = NodeColor.Red;
						child = parent;
					}
					else
					{
						if (sibling.ILeft.IColor == NodeColor.Black)
						{
							sibling.IRight.IColor = NodeColor.Black;
							sibling.IColor = NodeColor.Red;
							RotateLeft(sibling);
							sibling = parent.ILeft;
						}
						sibling.IColor = parent.IColor;
						parent.IColor = NodeColor.Black;
						sibling.ILeft.IColor = NodeColor.Black;
						RotateRight(parent);
						break;
					}
				}
				parent = child.IParent;
			}
			child.IColor = NodeColor.Black;
		}
		// The guard keeps the count from going negative.
		if (m_count > 0)
		{
			m_count--;
		}
	}

	public static TreeNode2 Minimum(TreeNode2 node)
	{
		while (!node.ILeft.IIsSentinel)
		{
			node = node.ILeft;
		}
		return node;
	}

	public static TreeNode2 Maximum(TreeNode2 node)
	{
		while (!node.IRight.IIsSentinel)
		{
			node = node.IRight;
		}
		return node;
	}

	/// <summary>
	/// Returns the sentinel after the maximum: climbing from a right child ends when the parent is
	/// the sentinel.
	/// </summary>
	public static TreeNode2 Successor(TreeNode2 node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (node.IIsSentinel)
		{
			return node;
		}
		if (!node.IRight.IIsSentinel)
		{
			return Minimum(node.IRight);
		}
		TreeNode2 parent;
		while (!(parent = node.IParent).IIsSentinel && node == parent.IRight)
		{
			node = parent;
		}
		return parent;
	}

	public static TreeNode2 Predecessor(TreeNode2 node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		// Stepping back from the sentinel yields the maximum, so iteration can run backward from
		// the end.
		if (node.IIsSentinel)
		{
			return node.IRight;
		}
		if (!node.ILeft.IIsSentinel)
		{
			return Maximum(node.ILeft);
		}
		TreeNode2 parent;
		while (!(parent = node.IParent).IIsSentinel && node == parent.ILeft)
		{
			node = parent;
		}
		// For the minimum the climb reaches the root, and the root is returned rather than the
		// sentinel.
		if (parent.IIsSentinel)
		{
			return node;
		}
		return parent;
	}

	/// <summary>
	/// Lower-bound search: with keys 10, 20 and 30, key 15 yields 20, key 20 yields 20 and key 35
	/// yields the sentinel.
	/// </summary>
	protected TreeNode2 FindNode(object key)
	{
		TreeNode2 left = m_sentinel.IParent;
		TreeNode2 result = m_sentinel;
		while (!left.IIsSentinel)
		{
			if (m_innerComparer.Compare(left.IKey, key) >= 0)
			{
				result = left;
				left = left.ILeft;
			}
			else
			{
				left = left.IRight;
			}
		}
		return result;
	}

	/// <summary>
	/// Upper-bound search: the first key strictly greater, so with keys 10, 20 and 30, key 20
	/// yields 30.
	/// </summary>
	protected TreeNode2 FindNodeNotContains(object key)
	{
		TreeNode2 left = m_sentinel.IParent;
		TreeNode2 result = m_sentinel;
		while (!left.IIsSentinel)
		{
			if (m_innerComparer.Compare(key, left.IKey) >= 0)
			{
				left = left.IRight;
			}
			else
			{
				result = left;
				left = left.ILeft;
			}
		}
		return result;
	}

	protected void RotateLeft(TreeNode2 node)
	{
		TreeNode2 right = node.IRight;
		node.IRight = right.ILeft;
		if (!right.ILeft.IIsSentinel)
		{
			right.ILeft.IParent = node;
		}
		right.IParent = node.IParent;
		// The root is recognized through the header, since the root's IParent is the sentinel and
		// not a real node.
		if (node == m_sentinel.IParent)
		{
			m_sentinel.IParent = right;
		}
		else if (node == node.IParent.ILeft)
		{
			node.IParent.ILeft = right;
		}
		else
		{
			node.IParent.IRight = right;
		}
		right.ILeft = node;
		node.IParent = right;
	}

	protected void RotateRight(TreeNode2 node)
	{
		TreeNode2 left = node.ILeft;
		node.ILeft = left.IRight;
		if (!left.IRight.IIsSentinel)
		{
			left.IRight.IParent = node;
		}
		left.IParent = node.IParent;
		if (node == m_sentinel.IParent)
		{
			m_sentinel.IParent = left;
		}
		else if (node == node.IParent.IRight)
		{
			node.IParent.IRight = left;
		}
		else
		{
			node.IParent.ILeft = left;
		}
		left.IRight = node;
		node.IParent = left;
	}

	protected void RemoveNode(TreeNode2 iNode)
	{
		while (!iNode.IIsSentinel)
		{
			RemoveNode(iNode.IRight);
			iNode = iNode.ILeft;
		}
	}

	protected void InsertNode(bool addLeft, TreeNode2 parent, object key, object value)
	{
		// The new node gets sentinel children and is linked under parent.
		TreeNode2 node = new TreeNode2(m_sentinel, parent, m_sentinel, key, value);
		m_count++;
		// In an empty tree the first node becomes root, minimum and maximum at once.
		if (parent == m_sentinel)
		{
			m_sentinel.IRight = node;
			m_sentinel.ILeft = node;
			m_sentinel.IParent = node;
		}
		else if (addLeft)
		{
			parent.ILeft = node;
			// A left child of the current minimum is smaller than every key, so it becomes the new
			// minimum; the right branch mirrors this for the maximum.
			if (parent == m_sentinel.ILeft)
			{
				m_sentinel.ILeft = node;
			}
		}
		else
		{
			parent.IRight = node;
			if (parent == m_sentinel.IRight)
			{
				m_sentinel.IRight = node;
			}
		}
		TreeNode2 current = node;
		// The loop ends at the root because the root's parent is the black sentinel; a red uncle
		// pushes the conflict two levels up, while a black uncle is resolved by at most two
		// rotations.
		while (current.IParent.IColor == NodeColor.Red)
		{
			if (current.IParent == current.IParent.IParent.ILeft)
			{
				TreeNode2 uncle = current.IParent.IParent.IRight;
				if (uncle.IColor == NodeColor.Red)
				{
					current.IParent.IColor = NodeColor.Black;
					uncle.IColor = NodeColor.Black;
					current.IParent.IParent.IColor = NodeColor.Red;
					current = current.IParent.IParent;
				}
				else
				{
					if (current == current.IParent.IRight)
					{
						current = current.IParent;
						RotateLeft(current);
					}
					current.IParent.IColor = NodeColor.Black;
					current.IParent.IParent.IColor = NodeColor.Red;
					RotateRight(current.IParent.IParent);
				}
			}
			else
			{
				TreeNode2 uncle = current.IParent.IParent.ILeft;
				if (uncle.IColor == NodeColor.Red)
				{
					current.IParent.IColor = NodeColor.Black;
					uncle.IColor = NodeColor.Black;
					current.IParent.IParent.IColor = NodeColor.Red;
					current = current.IParent.IParent;
				}
				else
				{
					if (current == current.IParent.ILeft)
					{
						current = current.IParent;
						RotateRight(current);
					}
					current.IParent.IColor = NodeColor.Black;
					current.IParent.IParent.IColor = NodeColor.Red;
					RotateLeft(current.IParent.IParent);
				}
			}
		}
		// The root is repainted black because the recoloring above can leave it red.
		m_sentinel.IParent.IColor = NodeColor.Black;
	}

	public IEnumerator GetEnumerator()
	{
		// Enumeration begins at the smallest node held in the header.
		return new TreeEnumerator(m_sentinel.ILeft);
	}

	internal void Traverse(NodeAction action)
	{
		Traverse(m_sentinel, action);
	}

	private void Traverse(TreeNode2 iNode, NodeAction action)
	{
		if (iNode == null)
		{
			return;
		}
		if (iNode.IIsSentinel && iNode.ILeft.IIsSentinel && iNode.IRight.IIsSentinel)
		{
			return;
		}
		if (!iNode.IIsSentinel)
		{
			action(iNode);
		}
		Traverse(iNode.ILeft, action);
		Traverse(iNode.IRight, action);
	}

	internal delegate void NodeAction(TreeNode2 node);
}
