/*
 * Keeps key/value pairs ordered by an IComparer in a red-black tree. A single head node stands in
 * for every empty child link and also holds the links to the root and to the smallest and largest
 * nodes. Add walks down to an empty link and passes the spot to InsertFixup, which links the new
 * node, updates the extremes and recolors and rotates. Remove finds its target with LowerBound,
 * splices out that node or its in-order successor, then rebalances. Initialize must run before any
 * other call so that the head exists.
 */
using Spire.CompoundFile.XLS.Net;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class RedBlackTree : IEnumerable
{
	/// <summary>
	/// Comparer&lt;object&gt;.Default orders keys through IComparable; the second constructor
	/// replaces it.
	/// </summary>
	private IComparer mComparer = Comparer<object>.Default;
	/// <summary>
	/// Sentinel created by Initialize; every real node's empty links and the root's parent point at
	/// it.
	/// </summary>
	private TreeNode mHead;
	private int mCount;

	public TreeNode Head
	{
		get
		{
			return this.mHead;
		}
	}

	public int Count
	{
		get
		{
			return this.mCount;
		}
	}

	/// <summary>
	/// A read returns null when no key compares equal, so a stored null value and a missing key
	/// look the same. A write overwrites the value of an equal key and otherwise calls Add.
	/// </summary>
	public object this[object key]
	{
		get
		{
			TreeNode node = LowerBound(key);
			object result;
			if (mComparer.Compare(node.azsx(), key) == 0)
			{
				result = node.azsy();
			}
			else
			{
				result = null;
			}
			return result;
		}
		set
		{
			TreeNode node = LowerBound(key);
			// Checking for the head first keeps a write from landing on the sentinel when every
			// stored key is smaller than the given one.
			if (!node.azsv() && mComparer.Compare(node.azsx(), key) == 0)
			{
				node.azsr(value);
			}
			else
			{
				this.Add(key, value);
			}
		}
	}

	public RedBlackTree()
	{
		Initialize();
	}

	public RedBlackTree(IComparer comparer)
	{
		if (comparer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		// Initialize runs before the comparer is stored, so both constructors build the head the
		// same way.
		Initialize();
		mComparer = comparer;
	}

	protected void Initialize()
	{
		mHead = new TreeNode(null, null, null, null, null, NodeColor.Black);
		// The head starts black with its links pointing at itself, so an empty tree's root and
		// both extremes are the sentinel and every search from the root stops at once.
		mHead.azsr(true);
		mHead.azst(mHead);
		mHead.azsr(mHead);
		mHead.azsv(mHead);
		mCount = 0;
	}

	public void Clear()
	{
		ClearNodes(mHead.azsu());
		// Pointing the head's links back at itself is what empties the tree for every other
		// method.
		mHead.azst(mHead);
		mHead.azsr(mHead);
		mHead.azsv(mHead);
		mCount = 0;
	}

	/// <summary>
	/// Equal keys are allowed. A key that is not less goes right, so it sorts after existing equal
	/// keys. Example: with root 3 and right child 7, adding 5 goes right of 3 and then left of 7,
	/// so insertLeft is true and parent is 7.
	/// </summary>
	public void Add(object key, object value)
	{
		TreeNode current = mHead.azsu();
		TreeNode parent = mHead;
		bool insertLeft = true;
		while (!current.azsv())
		{
			parent = current;
			insertLeft = (mComparer.Compare(key, current.azsx()) < 0);
			if (insertLeft)
			{
				current = current.azsr();
			}
			else
			{
				current = current.azss();
			}
		}
		this.InsertFixup(insertLeft, parent, key, value);
	}

	public bool Contains(object key)
	{
		TreeNode node = LowerBound(key);
		bool result;
		// LowerBound returns the head when every key is smaller, so that case answers false
		// without comparing against the sentinel.
		if (node != mHead)
		{
			result = (mComparer.Compare(node.azsx(), key) == 0);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public void Remove(object key)
	{
		TreeNode removed = LowerBound(key);
		if (removed.azsv())
		{
			return;
		}
		TreeNode spliced = removed;
		TreeNode child;
		TreeNode childParent;
		// A node with at most one real child is spliced out directly. A node with two children is
		// replaced by its in-order successor, which has no left child, so the successor's right
		// child is the one that moves up.
		if (spliced.azsr().azsv())
		{
			child = spliced.azss();
		}
		else if (spliced.azss().azsv())
		{
			child = spliced.azsr();
		}
		else
		{
			spliced = GetSuccessor(removed);
			child = spliced.azss();
		}
		// In the successor case, the successor takes over the removed node's parent, children and
		// color. The two swap colors, so removed carries the color that actually leaves the tree
		// for the fixup below.
		if (spliced != removed)
		{
			removed.azsr().azsv(spliced);
			spliced.azsr(removed.azsr());
			// When the successor lies deeper than the removed node's right child, its own right
			// child first takes its old place under childParent.
			if (spliced != removed.azss())
			{
				childParent = spliced.azsu();
				if (!child.azsv())
				{
					child.azsv(childParent);
				}
				childParent.azsr(child);
				spliced.azst(removed.azss());
				removed.azss().azsv(spliced);
			}
			else
			{
				childParent = spliced;
			}
			if (mHead.azsu() == removed)
			{
				mHead.azsv(spliced);
			}
			else if (removed.azsu().azsr() == removed)
			{
				removed.azsu().azsr(spliced);
			}
			else
			{
				removed.azsu().azst(spliced);
			}
			spliced.azsv(removed.azsu());
			NodeColor color = removed.azsw();
			removed.azsr(spliced.azsw());
			spliced.azsr(color);
		}
		else
		{
			childParent = spliced.azsu();
			if (!child.azsv())
			{
				child.azsv(childParent);
			}
			if (mHead.azsu() == removed)
			{
				mHead.azsv(child);
			}
			else if (childParent.azsr() == removed)
			{
				childParent.azsr(child);
			}
			else
			{
				childParent.azst(child);
			}
			// The extremes are only updated in this branch, because a node with two real children
			// is never the smallest or the largest.
			if (mHead.azsr() == removed)
			{
				// If the removed minimum had a real child, the new minimum is the smallest node
				// under that child; otherwise it is the parent.
				mHead.azsr(child.azsv() ? childParent : FindMinimum(child));
			}
			if (mHead.azss() == removed)
			{
				mHead.azst(child.azsv() ? childParent : FindMaximum(child));
			}
		}
		// Taking out a black node leaves its paths one black short. The loop either moves that
		// deficit up toward the root or ends it with rotations, with the cases mirrored for each
		// side.
		if (removed.azsw() == NodeColor.Black)
		{
			while (child != mHead.azsu() && child.azsw() == NodeColor.Black)
			{
				if (child == childParent.azsr())
				{
					TreeNode sibling = childParent.azss();
					if (sibling.azsw() == NodeColor.Red)
					{
						sibling.azsr(NodeColor.Black);
						childParent.azsr(NodeColor.Red);
						RotateLeft(childParent);
						sibling = childParent.azss();
					}
					// A sentinel sibling has no children to inspect, so the deficit moves up to
					// the parent.
					if (sibling.azsv())
					{
						child = childParent;
					}
					else if (sibling.azsr().azsw() == NodeColor.Black && sibling.azss().azsw() == NodeColor.Black)
					{
						// When both nephews are black, reddening the sibling balances this level
						// and passes the deficit to the parent.
						sibling.azsr(NodeColor.Red);
						child = childParent;
					}
					else
					{
						// When the near nephew is red and the far one black, the sibling is
						// rotated so the red nephew becomes the far one. The rotation at the
						// parent then ends the loop.
						if (sibling.azss().azsw() == NodeColor.Black)
						{
							sibling.azsr().azsr(NodeColor.Black);
							sibling.azsr(NodeColor.Red);
							RotateRight(sibling);
							sibling = childParent.azss();
						}
						sibling.azsr(childParent.azsw());
						childParent.azsr(NodeColor.Black);
						sibling.azss().azsr(NodeColor.Black);
						RotateLeft(childParent);
						break;
					}
				}
				else
				{
					TreeNode sibling = childParent.azsr();
					if (sibling.azsw() == NodeColor.Red)
					{
						sibling.azsr(NodeColor.Black);
						childParent.azsr(NodeColor.Red);
						RotateRight(childParent);
						sibling = childParent.azsr();
					}
					if (sibling.azsv())
					{
						child = childParent;
					}
					else if (sibling.azss().azsw() == NodeColor.Black && sibling.azsr().azsw() == NodeColor.Black)
					{
						sibling.azsr(NodeColor.Red);
						child = childParent;
					}
					else
					{
						if (sibling.azsr().azsw() == NodeColor.Black)
						{
							sibling.azss().azsr(NodeColor.Black);
							sibling.azsr(NodeColor.Red);
							RotateLeft(sibling);
							sibling = childParent.azsr();
						}
						sibling.azsr(childParent.azsw());
						childParent.azsr(NodeColor.Black);
						sibling.azsr().azsr(NodeColor.Black);
						RotateRight(childParent);
						break;
					}
				}
				childParent = child.azsu();
			}
			// Painting child black settles the case of a red replacement at once and leaves a new
			// root black.
			child.azsr(NodeColor.Black);
		}
		// This guard keeps Count from going below zero.
		if (mCount > 0)
		{
			mCount--;
		}
	}

	public static TreeNode FindMinimum(TreeNode node)
	{
		while (!node.azsr().azsv())
		{
			node = node.azsr();
		}
		return node;
	}

	public static TreeNode FindMaximum(TreeNode node)
	{
		while (!node.azss().azsv())
		{
			node = node.azss();
		}
		return node;
	}

	/// <summary>
	/// When the node has no real right child, the method climbs while the node is a right child.
	/// For the largest node the climb reaches the head, which is returned. Given the head itself,
	/// it returns the head unchanged.
	/// </summary>
	public static TreeNode GetSuccessor(TreeNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (node.azsv())
		{
			return node;
		}
		if (!node.azss().azsv())
		{
			return FindMinimum(node.azss());
		}
		TreeNode parent = node.azsu();
		while (!parent.azsv() && node == parent.azss())
		{
			node = parent;
			parent = node.azsu();
		}
		return parent;
	}

	public static TreeNode GetPredecessor(TreeNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		// Given the head, this returns its link to the largest node, so stepping back from the end
		// lands on the last element.
		if (node.azsv())
		{
			return node.azss();
		}
		if (!node.azsr().azsv())
		{
			return FindMaximum(node.azsr());
		}
		TreeNode parent = node.azsu();
		while (!parent.azsv() && node == parent.azsr())
		{
			node = parent;
			parent = node.azsu();
		}
		if (parent.azsv())
		{
			return node;
		}
		return parent;
	}

	/// <summary>
	/// Returns the leftmost node whose key is not less than key, or the head if there is none.
	/// Example: with keys 2, 4 and 6, key 5 gives the node 6 and key 7 gives the head.
	/// </summary>
	protected TreeNode LowerBound(object key)
	{
		TreeNode it = mHead.azsu();
		TreeNode result = mHead;
		while (!it.azsv())
		{
			if (mComparer.Compare(it.azsx(), key) >= 0)
			{
				result = it;
				it = it.azsr();
			}
			else
			{
				it = it.azss();
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same walk but returns the first node whose key is strictly greater. With keys 2, 4,
	/// 4 and 6, key 4 gives 6.
	/// </summary>
	protected TreeNode UpperBound(object key)
	{
		TreeNode it = mHead.azsu();
		TreeNode result = mHead;
		while (!it.azsv())
		{
			if (mComparer.Compare(key, it.azsx()) >= 0)
			{
				it = it.azss();
			}
			else
			{
				result = it;
				it = it.azsr();
			}
		}
		return result;
	}

	/// <summary>
	/// Needs a real right child, the pivot. The pivot takes node's place under node's parent, or
	/// becomes the root on the head. Node becomes the pivot's left child and takes the pivot's
	/// former left subtree as its right.
	/// </summary>
	protected void RotateLeft(TreeNode node)
	{
		TreeNode pivot = node.azss();
		node.azst(pivot.azsr());
		// Only a real subtree gets its parent link rewritten; the shared sentinel is left as it
		// is.
		if (!pivot.azsr().azsv())
		{
			pivot.azsr().azsv(node);
		}
		pivot.azsv(node.azsu());
		if (node == mHead.azsu())
		{
			mHead.azsv(pivot);
		}
		else
		{
			if (node == node.azsu().azsr())
			{
				node.azsu().azsr(pivot);
			}
			else
			{
				node.azsu().azst(pivot);
			}
		}
		pivot.azsr(node);
		node.azsv(pivot);
	}

	protected void RotateRight(TreeNode node)
	{
		TreeNode pivot = node.azsr();
		node.azsr(pivot.azss());
		if (!pivot.azss().azsv())
		{
			pivot.azss().azsv(node);
		}
		pivot.azsv(node.azsu());
		if (node == mHead.azsu())
		{
			mHead.azsv(pivot);
		}
		else
		{
			if (node == node.azsu().azss())
			{
				node.azsu().azst(pivot);
			}
			else
			{
				node.azsu().azsr(pivot);
			}
		}
		pivot.azst(node);
		node.azsv(pivot);
	}

	/// <summary>
	/// Recurses into right subtrees and loops down left ones until it reaches the sentinel. It
	/// rewrites no links, so Clear detaches the nodes by resetting the head afterwards.
	/// </summary>
	protected void ClearNodes(TreeNode node)
	{
		while (!node.azsv())
		{
			ClearNodes(node.azss());
			node = node.azsr();
		}
	}

	protected void InsertFixup(bool insertLeft, TreeNode parent, object key, object value)
	{
		TreeNode newNode = new TreeNode(mHead, parent, mHead, key, value);
		mCount++;
		// When the parent is the head the tree was empty, so the new node becomes the root and
		// both extremes.
		if (parent == mHead)
		{
			mHead.azst(newNode);
			mHead.azsr(newNode);
			mHead.azsv(newNode);
		}
		else if (insertLeft)
		{
			parent.azsr(newNode);
			// A node added left of the current minimum becomes the new minimum; the right branch
			// does the same for the maximum.
			if (parent == mHead.azsr())
			{
				mHead.azsr(newNode);
			}
		}
		else
		{
			parent.azst(newNode);
			if (parent == mHead.azss())
			{
				mHead.azst(newNode);
			}
		}
		TreeNode current = newNode;
		// A red uncle means the parent, uncle and grandparent are recolored and the loop continues
		// from the grandparent. A black uncle means an inner child is first rotated outward, then
		// one rotation at the grandparent finishes the repair.
		while (current.azsu().azsw() == NodeColor.Red)
		{
			if (current.azsu() == current.azsu().azsu().azsr())
			{
				TreeNode uncle = current.azsu().azsu().azss();
				if (uncle.azsw() == NodeColor.Red)
				{
					current.azsu().azsr(NodeColor.Black);
					uncle.azsr(NodeColor.Black);
					current.azsu().azsu().azsr(NodeColor.Red);
					current = current.azsu().azsu();
				}
				else
				{
					if (current == current.azsu().azss())
					{
						current = current.azsu();
						RotateLeft(current);
					}
					current.azsu().azsr(NodeColor.Black);
					current.azsu().azsu().azsr(NodeColor.Red);
					RotateRight(current.azsu().azsu());
				}
			}
			else
			{
				TreeNode uncle = current.azsu().azsu().azsr();
				if (uncle.azsw() == NodeColor.Red)
				{
					current.azsu().azsr(NodeColor.Black);
					uncle.azsr(NodeColor.Black);
					current.azsu().azsu().azsr(NodeColor.Red);
					current = current.azsu().azsu();
				}
				else
				{
					if (current == current.azsu().azsr())
					{
						current = current.azsu();
						RotateRight(current);
					}
					current.azsu().azsr(NodeColor.Black);
					current.azsu().azsu().azsr(NodeColor.Red);
					RotateLeft(current.azsu().azsu());
				}
			}
		}
		// Whatever the loop recolored, the root ends black.
		mHead.azsu().azsr(NodeColor.Black);
	}

	public IEnumerator GetEnumerator()
	{
		// Enumeration starts at the smallest node; in an empty tree that is the head.
		return new TreeEnumerator(mHead.azsr());
	}

	internal void Walk(RedBlackTree.NodeVisitor visitor)
	{
		this.VisitNode(mHead, visitor);
	}

	private void VisitNode(TreeNode node, RedBlackTree.NodeVisitor visitor)
	{
		if (node == null)
		{
			return;
		}
		// A sentinel whose two child links are both sentinels ends the recursion, as the head of
		// an empty tree does.
		if (node.azsv() && node.azsr().azsv() && node.azss().azsv())
		{
			return;
		}
		// The head is not passed to the visitor, but its links are still followed.
		if (!node.azsv())
		{
			visitor(node);
		}
		this.VisitNode(node.azsr(), visitor);
		this.VisitNode(node.azss(), visitor);
	}

	internal delegate void NodeVisitor(TreeNode node);
}
