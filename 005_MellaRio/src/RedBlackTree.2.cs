using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.XLS.Net;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Implements a sorted collection using a Red-Black BST.
/// </summary>
internal partial class RedBlackTree : IEnumerable
{
	#region Private Fields
	// Our header node. Its parent is the root of the tree, its left child the
	//  minimum node and its right child the maximum node.
	private RedBlackNode header;

	// The number of items in the tree.
	private int count;

	// Our default comparer to compare our keys.
	private IComparer comparer = Comparer<object>.Default;
	#endregion

	/// <summary>
	/// Default constructor.
	/// </summary>
	public RedBlackTree()
	{
		Initialize();
	}

	/// <summary>
	/// Parameter constructor.
	/// </summary>
	/// <param name="comparer">IComparer to compare our keys.</param>
	public RedBlackTree(IComparer comparer)
	{
		int value1 = 13;
		if (comparer == null) throw new ArgumentNullException(RecordTableEnumerator.b("", value1));

		Initialize();
		this.comparer = comparer;
	}

	/// <summary>
	/// Gets the header node of the tree.
	/// </summary>
	public RedBlackNode Sentinel
	{
		get { return header; }
	}

	/// <summary>
	/// Gets the number of items in the tree.
	/// </summary>
	public int Count
	{
		get { return count; }
	}

	#region Protected Methods
	//
	// Performs all the initialization for our constructors.
	//
	protected void Initialize()
	{
		// The header node needs to have itself defined as its sentinel.
		header = new RedBlackNode(null, null, null, null, null, NodeColor.Black);
		header.IsSentinel = true;
		header.Parent = header.Left = header.Right = header;
		count = 0;
	}

	public void Clear()
	{
		ReleaseNodes(header.Parent);
		header.Parent = header.Left = header.Right = header;
		count = 0;
	}

	internal void Traverse(NodeVisitor visitor)
	{
		this.Traverse(header.Parent, visitor);
	}

	private void Traverse(RedBlackNode node, NodeVisitor visitor)
	{
		if (node == null || node.IsSentinel)
			return;

		visitor(node);

		this.Traverse(node.Left, visitor);
		this.Traverse(node.Right, visitor);
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Adds an item to the tree.
	/// </summary>
	/// <param name="key">Key of the item to add.</param>
	/// <param name="value">Value of the item to add.</param>
	public void Add(object key, object value)
	{
		RedBlackNode node = header.Parent;
		RedBlackNode parent = header;
		bool result = true;

		while (!node.IsSentinel)
		{
			parent = node;

			if ((result = (comparer.Compare(key, node.Key) < 0)))
				node = node.Left;
			else
				node = node.Right;
		}

		FixupInsert(result, parent, key, value);
	}

	/// <summary>
	/// Removes an item from the tree.
	/// </summary>
	/// <param name="key">The key of the item to remove.</param>
	public void Remove(object key)
	{
		// Find our node to delete in the binary search tree.
		RedBlackNode z = LowerBound(key);

		// If our node was not found, there is nothing to do.
		if (z.IsSentinel || comparer.Compare(z.Key, key) != 0)
			return;

		// See if our node has a sentinel child. If not, y will point to the node
		//  that actually follows the one the user wants to remove.
		RedBlackNode y = z, x, xParent;

		if (y.Left.IsSentinel)
			x = y.Right;
		else if (y.Right.IsSentinel)
			x = y.Left;
		else
		{
			y = Successor(z);
			x = y.Right;
		}

		if (y != z)
		{
			z.Left.Parent = y;
			y.Left = z.Left;

			if (y != z.Right)
			{
				xParent = y.Parent;
				if (!x.IsSentinel)
					x.Parent = xParent;
				xParent.Left = x;
				y.Right = z.Right;
				z.Right.Parent = y;
			}
			else
				xParent = y;

			if (header.Parent == z)
				header.Parent = y;
			else if (z.Parent.Left == z)
				z.Parent.Left = y;
			else
				z.Parent.Right = y;

			y.Parent = z.Parent;

			NodeColor color = z.Color;
			z.Color = y.Color;
			y.Color = color;
		}
		else
		{
			xParent = z.Parent;
			if (!x.IsSentinel)
				x.Parent = xParent;

			if (header.Parent == z)
				header.Parent = x;
			else if (xParent.Left == z)
				xParent.Left = x;
			else
				xParent.Right = x;

			if (header.Left == z)
				header.Left = x.IsSentinel ? xParent : Minimum(x);

			if (header.Right == z)
				header.Right = x.IsSentinel ? xParent : Maximum(x);
		}

		if (z.Color == NodeColor.Black)
		{
			while (x != header.Parent && x.Color == NodeColor.Black)
			{
				RedBlackNode w;

				if (x == xParent.Left)
				{
					w = xParent.Right;
					if (w.Color == NodeColor.Red)
					{
						w.Color = NodeColor.Black;
						xParent.Color = NodeColor.Red;
						RotateLeft(xParent);
						w = xParent.Right;
					}

					if (w.IsSentinel)
						x = xParent;
					else if (w.Left.Color == NodeColor.Black && w.Right.Color == NodeColor.Black)
					{
						w.Color = NodeColor.Red;
						x = xParent;
					}
					else
					{
						if (w.Right.Color == NodeColor.Black)
						{
							w.Left.Color = NodeColor.Black;
							w.Color = NodeColor.Red;
							RotateRight(w);
							w = xParent.Right;
						}

						w.Color = xParent.Color;
						xParent.Color = NodeColor.Black;
						w.Right.Color = NodeColor.Black;
						RotateLeft(xParent);
						break;
					}
				}
				else
				{
					w = xParent.Left;
					if (w.Color == NodeColor.Red)
					{
						w.Color = NodeColor.Black;
						xParent.Color = NodeColor.Red;
						RotateRight(xParent);
						w = xParent.Left;
					}

					if (w.IsSentinel)
						x = xParent;
					else if (w.Right.Color == NodeColor.Black && w.Left.Color == NodeColor.Black)
					{
						w.Color = NodeColor.Red;
						x = xParent;
					}
					else
					{
						if (w.Left.Color == NodeColor.Black)
						{
							w.Right.Color = NodeColor.Black;
							w.Color = NodeColor.Red;
							RotateLeft(w);
							w = xParent.Left;
						}

						w.Color = xParent.Color;
						xParent.Color = NodeColor.Black;
						w.Left.Color = NodeColor.Black;
						RotateRight(xParent);
						break;
					}
				}

				xParent = x.Parent;
			}

			x.Color = NodeColor.Black;
		}

		if (count > 0)
			count--;
	}

	/// <summary>
	/// Determines if the key is found in the tree.
	/// </summary>
	/// <param name="key">Key to find in the tree.</param>
	/// <returns>True if the key is found. Otherwise false.</returns>
	public bool ContainsKey(object key)
	{
		// Find the node in the tree by performing a binary search.
		RedBlackNode node = this.LowerBound(key);

		// If our node is not the header and equals the key, we have found our node.
		return node != header && comparer.Compare(node.Key, key) == 0;
	}

	/// <summary>
	/// Finds an item in the tree and sets its value if one is found.<br/>
	/// If an item is not found, an item is added with the new value.
	/// </summary>
	/// <param name="key">The item to find in the tree.</param>
	/// <returns>The value of the found item.</returns>
	public object this[object key]
	{
		get
		{
			RedBlackNode node = LowerBound(key);

			if (comparer.Compare(node.Key, key) != 0) return null;

			return node.Value;
		}
		set
		{
			// Find the node by performing a binary search in the tree.
			RedBlackNode node = LowerBound(key);

			if (!node.IsSentinel && comparer.Compare(node.Key, key) == 0)
			{
				node.Value = value;
				return;
			}

			Add(key, value);
		}
	}

	/// <summary>
	/// Gets the node with the smallest key in the subtree.
	/// </summary>
	public static RedBlackNode Minimum(RedBlackNode node)
	{
		while (!node.Left.IsSentinel)
			node = node.Left;

		return node;
	}

	/// <summary>
	/// Gets the node with the largest key in the subtree.
	/// </summary>
	public static RedBlackNode Maximum(RedBlackNode node)
	{
		while (!node.Right.IsSentinel)
			node = node.Right;

		return node;
	}

	/// <summary>
	/// Gets the node that follows the given node.
	/// </summary>
	public static RedBlackNode Successor(RedBlackNode node)
	{
		if (node == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

		if (node.IsSentinel)
			return node;

		if (!node.Right.IsSentinel)
			return Minimum(node.Right);

		RedBlackNode z;
		while (!(z = node.Parent).IsSentinel && node == z.Right)
			node = z;

		return z;
	}

	/// <summary>
	/// Gets the node that precedes the given node.
	/// </summary>
	public static RedBlackNode Predecessor(RedBlackNode node)
	{
		if (node == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		if (node.IsSentinel)
			return node.Right;

		if (!node.Left.IsSentinel)
			return Maximum(node.Left);

		RedBlackNode z;
		while (!(z = node.Parent).IsSentinel && node == z.Left)
			node = z;

		if (!z.IsSentinel)
			node = z;

		return node;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Gets the first node whose key is equal to or comes after the key passed in.
	/// If there is none, the header node is returned.
	/// </summary>
	/// <param name="key">The key to search for.</param>
	protected RedBlackNode LowerBound(object key)
	{
		RedBlackNode node = header.Parent, parent = header;

		while (!node.IsSentinel)
		{
			if (comparer.Compare(node.Key, key) >= 0)
			{
				parent = node;
				node = node.Left;
			}
			else
				node = node.Right;
		}

		return parent;
	}

	/// <summary>
	/// Gets the first node whose key comes after the key passed in.
	/// If there is none, the header node is returned.
	/// </summary>
	/// <param name="key">The key to search for.</param>
	protected RedBlackNode UpperBound(object key)
	{
		RedBlackNode node = header.Parent, parent = header;

		while (!node.IsSentinel)
		{
			if (comparer.Compare(key, node.Key) >= 0)
				node = node.Right;
			else
			{
				parent = node;
				node = node.Left;
			}
		}

		return parent;
	}

	//
	// Rotates left.
	//
	protected void RotateLeft(RedBlackNode node)
	{
		RedBlackNode a = node.Right;
		node.Right = a.Left;

		if (!a.Left.IsSentinel)
			a.Left.Parent = node;

		a.Parent = node.Parent;

		if (node == header.Parent)
			header.Parent = a;
		else if (node == node.Parent.Left)
			node.Parent.Left = a;
		else
			node.Parent.Right = a;

		a.Left = node;
		node.Parent = a;
	}

	//
	// Rotates right.
	//
	protected void RotateRight(RedBlackNode node)
	{
		RedBlackNode a = node.Left;
		node.Left = a.Right;

		if (!a.Right.IsSentinel)
			a.Right.Parent = node;

		a.Parent = node.Parent;

		if (node == header.Parent)
			header.Parent = a;
		else if (node == node.Parent.Right)
			node.Parent.Right = a;
		else
			node.Parent.Left = a;

		a.Right = node;
		node.Parent = a;
	}

	//
	// Walks the nodes of a subtree.
	//
	protected void ReleaseNodes(RedBlackNode node)
	{
		while (!node.IsSentinel)
		{
			ReleaseNodes(node.Right);
			node = node.Left;
		}
	}

	//
	// Adds a new node below the given parent and balances the tree.
	//
	protected void FixupInsert(bool toLeft, RedBlackNode parent, object key, object value)
	{
		RedBlackNode x = new RedBlackNode(header, parent, header, key, value);
		count++;

		if (parent == header)
		{
			header.Parent = header.Left = header.Right = x;
		}
		else if (toLeft)
		{
			parent.Left = x;
			if (parent == header.Left)
				header.Left = x;
		}
		else
		{
			parent.Right = x;
			if (parent == header.Right)
				header.Right = x;
		}

		RedBlackNode node = x;

		while (node.Parent.Color == NodeColor.Red)
		{
			RedBlackNode y;

			if (node.Parent == node.Parent.Parent.Left)
			{
				y = node.Parent.Parent.Right;
				if (y.Color == NodeColor.Red)
				{
					node.Parent.Color = NodeColor.Black;
					y.Color = NodeColor.Black;
					node.Parent.Parent.Color = NodeColor.Red;
					node = node.Parent.Parent;
				}
				else
				{
					if (node == node.Parent.Right)
					{
						node = node.Parent;
						RotateLeft(node);
					}

					node.Parent.Color = NodeColor.Black;
					node.Parent.Parent.Color = NodeColor.Red;
					RotateRight(node.Parent.Parent);
				}
			}
			else
			{
				y = node.Parent.Parent.Left;
				if (y.Color == NodeColor.Red)
				{
					node.Parent.Color = NodeColor.Black;
					y.Color = NodeColor.Black;
					node.Parent.Parent.Color = NodeColor.Red;
					node = node.Parent.Parent;
				}
				else
				{
					if (node == node.Parent.Left)
					{
						node = node.Parent;
						RotateRight(node);
					}

					node.Parent.Color = NodeColor.Black;
					node.Parent.Parent.Color = NodeColor.Red;
					RotateLeft(node.Parent.Parent);
				}
			}
		}

		// Insure our root is black.
		header.Parent.Color = NodeColor.Black;
	}
	#endregion

	#region IEnumerable Members
	///<summary>
	///
	///<seealso cref='IEnumerable.GetEnumerator'/>
	///</summary>
	///<returns>
	///<seealso cref='TreeEnumerator'/>
	///</returns>
	public IEnumerator GetEnumerator()
	{
		return new TreeEnumerator(header.Left);
	}
	#endregion

	// Visits a node of the tree.
	internal delegate void NodeVisitor(RedBlackNode node);
}
