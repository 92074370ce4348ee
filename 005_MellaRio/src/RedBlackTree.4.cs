/*
 * Keeps key/value records in a red-black binary search tree ordered by an IComparer, with one
 * sentinel node standing in for every empty child and doubling as the header. The sentinel's
 * ParentNode holds the root, its LeftNode the smallest node and its RightNode the largest, so
 * inserts, removals and rotations must keep those three links current whenever the root or an end
 * node changes. Lookups go through FindLowerBound, while Add descends to an empty slot and hands
 * off to InsertNode for recoloring and rotation. Remove unlinks a node and then restores the
 * colour rules. NextNode and PreviousNode step in key order and return the sentinel past either
 * end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Represents a sorted collection of key/value pairs kept in a red-black tree.
/// </summary>
internal partial class RedBlackTree : IEnumerable
{
    //fields

    private RecordTableNode nilNode;
    /// <summary>
    /// Number of nodes; InsertNode raises it and Remove lowers it only after a matching key was
    /// found and unlinked.
    /// </summary>
    private int count;
    /// <summary>
    /// Used unless the constructor is given another comparer; every ordering decision, lookup and
    /// equality test in the tree goes through it.
    /// </summary>
    private IComparer comparer = Comparer<object>.Default;

    /// <summary>
    /// Callback that Traverse calls once for each node.
    /// </summary>
    internal delegate void NodeVisitor(RecordTableNode node);

    //constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="RedBlackTree"/> class.
    /// </summary>
    public RedBlackTree()
    {
        Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RedBlackTree"/> class.
    /// </summary>
    /// <param name="c">The comparer used to order the keys.</param>
    public RedBlackTree(IComparer c)
    {
        // Checked here because every method calls the comparer without a null test of its own.
        if (c == null)
        {
            throw new ArgumentNullException("c");
        }
        Initialize();
        comparer = c;
    }

    //methods

    /// <summary>
    /// Gets the header node.
    /// </summary>
    public RecordTableNode GetHeader()
    {
        // The sentinel is returned, not the root: its ParentNode is the root, LeftNode the minimum
        // and RightNode the maximum, and on an empty tree all three point back at it.
        return nilNode;
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    public int GetCount()
    {
        return count;
    }

    /// <summary>
    /// Gets the element with the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    public object GetValue(object key)
    {
        // The lower bound is the first node with a key not less than key, so it holds the match
        // when one exists; with keys 10, 20, 30 and key 20 it is the 20 node, while with key 25 it
        // is the 30 node, the comparison below fails and null is returned.
        RecordTableNode node = FindLowerBound(key);
        if (comparer.Compare(node.Key, key) == 0)
        {
            return node.Value;
        }
        return null;
    }

    /// <summary>
    /// Sets the element with the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The element.</param>
    public void SetValue(object key, object value)
    {
        RecordTableNode node = FindLowerBound(key);
        // IsNil is tested first because the sentinel's key is null and would otherwise be handed
        // to the comparer.
        if (!node.IsNil && comparer.Compare(node.Key, key) == 0)
        {
            node.Value = value;
            return;
        }
        // No match, so a new node is inserted; going through here keeps keys unique, while Add on
        // its own accepts an equal key and places it to the right of the existing one.
        Add(key, value);
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    protected void Initialize()
    {
        // The sentinel is black, so the insert fix-up stops at the root and empty children count
        // as black during removal.
        nilNode = new RecordTableNode(null, null, null, null, null, NodeColor.Black);
        nilNode.IsNil = true;
        // Pointing all three links at itself marks the tree as empty: no root, and the sentinel
        // serving as both minimum and maximum.
        nilNode.RightNode = nilNode;
        nilNode.LeftNode = nilNode;
        nilNode.ParentNode = nilNode;
        count = 0;
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
        // Walks from the root; resetting the sentinel's links afterwards detaches every node from
        // the tree.
        ClearNodes(nilNode.ParentNode);
        nilNode.RightNode = nilNode;
        nilNode.LeftNode = nilNode;
        nilNode.ParentNode = nilNode;
        count = 0;
    }

    /// <summary>
    /// Adds the specified key with the specified element.
    /// </summary>
    /// <param name="key">The key to add.</param>
    /// <param name="val">The element to add.</param>
    public void Add(object key, object val)
    {
        // Descends from the root to the empty slot where key belongs, remembering the last real
        // node as the parent and which side was taken.
        RecordTableNode node1 = nilNode.ParentNode;
        RecordTableNode node = nilNode;
        // Stays true on an empty tree, where InsertNode ignores it because the parent is the
        // sentinel.
        bool flag = true;
        while (!node1.IsNil)
        {
            node = node1;
            // Equal keys go right, so a duplicate ends up after the existing entries with the same
            // key.
            flag = comparer.Compare(key, node1.Key) < 0;
            if (flag)
            {
                node1 = node1.LeftNode;
            }
            else
            {
                node1 = node1.RightNode;
            }
        }
        InsertNode(flag, node, key, val);
    }

    /// <summary>
    /// Determines whether the tree contains the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    public bool ContainsKey(object key)
    {
        RecordTableNode node = FindLowerBound(key);

        // The sentinel is compared by reference, so when nothing qualifies the key is never passed
        // to the comparer.
        if (node != nilNode)
        {
            return comparer.Compare(node.Key, key) == 0;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Removes the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    public void Remove(object key)
    {
        // With duplicate keys the lower bound is the leftmost equal key, so that is the one
        // removed.
        RecordTableNode node = FindLowerBound(key);
        if (node.IsNil || comparer.Compare(node.Key, key) != 0)
        {
            return;
        }

        // removed is the node physically taken out of its place: node itself when it has at most
        // one child, otherwise its in-order successor, which then takes node's position.
        RecordTableNode removed = node;
        RecordTableNode child;
        RecordTableNode childParent;

        if (node.LeftNode.IsNil)
        {
            child = removed.RightNode;
        }
        else if (node.RightNode.IsNil)
        {
            child = removed.LeftNode;
        }
        else
        {
            // The successor is the minimum of the right subtree, so it has no left child and child
            // is its only possible child.
            removed = NextNode(node);
            child = removed.RightNode;
        }

        // Two-child case: the successor is relinked into node's position, taking over node's left
        // subtree and parent link.
        if (removed != node)
        {
            node.LeftNode.ParentNode = removed;
            removed.LeftNode = node.LeftNode;
            // When the successor lies deeper than node's right child it is a left child, so its
            // right subtree moves up to its parent's left side before it adopts node's right
            // subtree.
            if (removed != node.RightNode)
            {
                childParent = removed.ParentNode;
                if (!child.IsNil)
                {
                    child.ParentNode = childParent;
                }
                childParent.LeftNode = child;
                removed.RightNode = node.RightNode;
                node.RightNode.ParentNode = removed;
            }
            else
            {
                // The successor was node's right child, so it keeps its own right subtree and
                // becomes child's parent after the move.
                childParent = removed;
            }

            if (nilNode.ParentNode == node)
            {
                nilNode.ParentNode = removed;
            }
            else if (node.ParentNode.LeftNode == node)
            {
                node.ParentNode.LeftNode = removed;
            }
            else
            {
                node.ParentNode.RightNode = removed;
            }
            removed.ParentNode = node.ParentNode;
            // Swapping colours leaves node.Color holding the colour that vanished from the
            // successor's old spot, which is what the black check below tests.
            NodeColor color = node.Color;
            node.Color = removed.Color;
            removed.Color = color;
        }
        else
        {
            // At most one child: child takes node's place. The minimum and maximum links need no
            // update in the two-child case, since such a node is neither.
            childParent = removed.ParentNode;
            if (!child.IsNil)
            {
                child.ParentNode = childParent;
            }

            if (nilNode.ParentNode == node)
            {
                nilNode.ParentNode = child;
            }
            else if (childParent.LeftNode == node)
            {
                childParent.LeftNode = child;
            }
            else
            {
                childParent.RightNode = child;
            }

            // If the minimum went away, the new minimum is the smallest node of the child subtree
            // or, with no child, the former parent; with root 20, left leaf 10 and 10 removed, it
            // becomes 20.
            if (nilNode.LeftNode == node)
            {
                nilNode.LeftNode = child.IsNil ? childParent : FindMin(child);
            }
            if (nilNode.RightNode == node)
            {
                nilNode.RightNode = child.IsNil ? childParent : FindMax(child);
            }
        }

        // Removing a red node keeps black heights equal; removing a black one leaves child's path
        // one black short, which the loop repairs.
        if (node.Color == NodeColor.Black)
        {
            // childParent is tracked apart from child because child may be the sentinel, whose
            // ParentNode is the root rather than child's real parent. The loop ends at the root or
            // at a red node.
            while (child != nilNode.ParentNode && child.Color == NodeColor.Black)
            {
                if (child == childParent.LeftNode)
                {
                    RecordTableNode sibling = childParent.RightNode;
                    // A red sibling is rotated above childParent so that the new sibling is black
                    // and the cases below apply.
                    if (sibling.Color == NodeColor.Red)
                    {
                        sibling.Color = NodeColor.Black;
                        childParent.Color = NodeColor.Red;
                        RotateLeft(childParent);
                        sibling = childParent.RightNode;
                    }
                    // An empty sibling has nothing to give, so the shortfall moves up one level.
                    if (sibling.IsNil)
                    {
                        child = childParent;
                        childParent = child.ParentNode;
                        continue;
                    }
                    // Both nephews black: making the sibling red evens the two sides and moves the
                    // shortfall up to childParent.
                    if (sibling.LeftNode.Color == NodeColor.Black && sibling.RightNode.Color == NodeColor.Black)
                    {
                        sibling.Color = NodeColor.Red;
                        child = childParent;
                        childParent = child.ParentNode;
                        continue;
                    }
                    // A black far nephew means the near one is red; rotating at the sibling makes
                    // the red nephew the far one for the final case.
                    if (sibling.RightNode.Color == NodeColor.Black)
                    {
                        sibling.LeftNode.Color = NodeColor.Black;
                        sibling.Color = NodeColor.Red;
                        RotateRight(sibling);
                        sibling = childParent.RightNode;
                    }
                    // Final case: the rotation at childParent adds a black to child's side, which
                    // ends the repair.
                    sibling.Color = childParent.Color;
                    childParent.Color = NodeColor.Black;
                    sibling.RightNode.Color = NodeColor.Black;
                    RotateLeft(childParent);
                    break;
                }
                else
                {
                    // Mirror image of the branch above, with left and right exchanged.
                    RecordTableNode sibling = childParent.LeftNode;
                    if (sibling.Color == NodeColor.Red)
                    {
                        sibling.Color = NodeColor.Black;
                        childParent.Color = NodeColor.Red;
                        RotateRight(childParent);
                        sibling = childParent.LeftNode;
                    }
                    if (sibling.IsNil)
                    {
                        child = childParent;
                        childParent = child.ParentNode;
                        continue;
                    }
                    if (sibling.RightNode.Color == NodeColor.Black && sibling.LeftNode.Color == NodeColor.Black)
                    {
                        sibling.Color = NodeColor.Red;
                        child = childParent;
                        childParent = child.ParentNode;
                        continue;
                    }
                    if (sibling.LeftNode.Color == NodeColor.Black)
                    {
                        sibling.RightNode.Color = NodeColor.Black;
                        sibling.Color = NodeColor.Red;
                        RotateLeft(sibling);
                        sibling = childParent.LeftNode;
                    }
                    sibling.Color = childParent.Color;
                    childParent.Color = NodeColor.Black;
                    sibling.LeftNode.Color = NodeColor.Black;
                    RotateRight(childParent);
                    break;
                }
            }
            // Turning the stopping node black supplies the missing black when it was red, and
            // keeps the root and the sentinel black.
            child.Color = NodeColor.Black;
        }

        // Guarded so the count never drops below zero.
        if (count > 0)
        {
            count--;
        }
    }

    /// <summary>
    /// Finds the node with the smallest key in the subtree.
    /// </summary>
    /// <param name="node">The root of the subtree.</param>
    /// <returns></returns>
    public static RecordTableNode FindMin(RecordTableNode node)
    {
        // Follows left links until the left child is the sentinel, so a node with no left child is
        // returned as is.
        while (!node.LeftNode.IsNil)
        {
            node = node.LeftNode;
        }
        return node;
    }

    /// <summary>
    /// Finds the node with the largest key in the subtree.
    /// </summary>
    /// <param name="node">The root of the subtree.</param>
    /// <returns></returns>
    public static RecordTableNode FindMax(RecordTableNode node)
    {
        while (!node.RightNode.IsNil)
        {
            node = node.RightNode;
        }
        return node;
    }

    /// <summary>
    /// Gets the node that follows the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns></returns>
    public static RecordTableNode NextNode(RecordTableNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        // The sentinel is returned unchanged, so stepping past the end stays at the end.
        if (node.IsNil)
        {
            return node;
        }
        // With a right subtree the successor is its minimum; for 20 with right child 30 whose left
        // child is 25, the result is 25.
        if (!node.RightNode.IsNil)
        {
            return FindMin(node.RightNode);
        }
        // Otherwise climb while node is a right child; the first ancestor reached from its left
        // side is the successor, and past the maximum the climb ends at the sentinel, the root's
        // parent.
        RecordTableNode parent = node.ParentNode;
        while (!parent.IsNil && node == parent.RightNode)
        {
            node = parent;
            parent = parent.ParentNode;
        }
        return parent;
    }

    /// <summary>
    /// Gets the node that precedes the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns></returns>
    public static RecordTableNode PreviousNode(RecordTableNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // Stepping back from the sentinel yields the maximum, so a reverse walk can start from the
        // end position.
        if (node.IsNil)
        {
            return node.RightNode;
        }
        if (!node.LeftNode.IsNil)
        {
            return FindMax(node.LeftNode);
        }
        // Mirror of NextNode: climb while node is a left child; before the minimum the result is
        // the sentinel.
        RecordTableNode parent = node.ParentNode;
        while (!parent.IsNil && node == parent.LeftNode)
        {
            node = parent;
            parent = parent.ParentNode;
        }
        return parent;
    }

    /// <summary>
    /// Finds the first node whose key is not less than the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    protected RecordTableNode FindLowerBound(object key)
    {
        // Each node whose key is not less than key becomes the candidate, and the search goes left
        // for a smaller one; with keys 10, 20, 30 and key 15 the result is 20, and the sentinel
        // when every key is smaller.
        RecordTableNode node = nilNode.ParentNode;
        RecordTableNode result = nilNode;
        while (!node.IsNil)
        {
            if (comparer.Compare(node.Key, key) >= 0)
            {
                result = node;
                node = node.LeftNode;
            }
            else
            {
                node = node.RightNode;
            }
        }
        return result;
    }

    /// <summary>
    /// Finds the first node whose key is greater than the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    protected RecordTableNode FindUpperBound(object key)
    {
        RecordTableNode node = nilNode.ParentNode;
        RecordTableNode result = nilNode;
        while (!node.IsNil)
        {
            // Keys equal to key are passed to the right, so with 10, 20, 30 and key 20 the result
            // is the 30 node.
            if (comparer.Compare(key, node.Key) >= 0)
            {
                node = node.RightNode;
            }
            else
            {
                result = node;
                node = node.LeftNode;
            }
        }
        return result;
    }

    /// <summary>
    /// Rotates the left.
    /// </summary>
    /// <param name="node">The node.</param>
    protected void RotateLeft(RecordTableNode node)
    {
        // Precondition: node has a real right child, which takes node's place while node becomes
        // its left child.
        RecordTableNode right = node.RightNode;
        node.RightNode = right.LeftNode;

        if (!right.LeftNode.IsNil)
        {
            right.LeftNode.ParentNode = node;
        }
        right.ParentNode = node.ParentNode;
        // The sentinel's ParentNode is the root link, so a rotation at the root must update it.
        if (node == nilNode.ParentNode)
        {
            nilNode.ParentNode = right;
        }
        else if (node == node.ParentNode.LeftNode)
        {
            node.ParentNode.LeftNode = right;
        }
        else
        {
            node.ParentNode.RightNode = right;
        }
        right.LeftNode = node;
        node.ParentNode = right;
    }

    /// <summary>
    /// Rotates the right.
    /// </summary>
    /// <param name="node">The node.</param>
    protected void RotateRight(RecordTableNode node)
    {
        // Mirror of RotateLeft: node's left child takes its place and node becomes its right
        // child.
        RecordTableNode left = node.LeftNode;
        node.LeftNode = left.RightNode;

        if (!left.RightNode.IsNil)
        {
            left.RightNode.ParentNode = node;
        }
        left.ParentNode = node.ParentNode;
        if (node == nilNode.ParentNode)
        {
            nilNode.ParentNode = left;
        }
        else if (node == node.ParentNode.RightNode)
        {
            node.ParentNode.RightNode = left;
        }
        else
        {
            node.ParentNode.LeftNode = left;
        }
        left.RightNode = node;
        node.ParentNode = left;
    }

    /// <summary>
    /// Walks the nodes of the subtree.
    /// </summary>
    /// <param name="node">The root of the subtree.</param>
    protected void ClearNodes(RecordTableNode node)
    {
        // Recurses into each right subtree and loops down the left spine, so recursion depth grows
        // only with right links; no node is changed here.
        while (!node.IsNil)
        {
            ClearNodes(node.RightNode);
            node = node.LeftNode;
        }
    }

    /// <summary>
    /// Inserts a new node and rebalances the tree.
    /// </summary>
    /// <param name="insertLeft">if set to <c>true</c> the node becomes the left child.</param>
    /// <param name="parent">The parent.</param>
    /// <param name="key">The key.</param>
    /// <param name="val">The val.</param>
    protected void InsertNode(bool insertLeft, RecordTableNode parent, object key, object val)
    {
        // The new node starts with both children set to the sentinel and is linked under parent
        // below.
        RecordTableNode node = new RecordTableNode(nilNode, parent, nilNode, key, val);
        count++;

        // Empty tree: the new node becomes root, minimum and maximum at once.
        if (parent == nilNode)
        {
            nilNode.RightNode = node;
            nilNode.LeftNode = node;
            nilNode.ParentNode = node;
        }
        else if (insertLeft)
        {
            parent.LeftNode = node;
            // Going left of the current minimum makes the new node the minimum; the right side
            // mirrors this for the maximum.
            if (parent == nilNode.LeftNode)
            {
                nilNode.LeftNode = node;
            }
        }
        else
        {
            parent.RightNode = node;
            if (parent == nilNode.RightNode)
            {
                nilNode.RightNode = node;
            }
        }

        RecordTableNode current = node;
        // Repairs a red node under a red parent; the sentinel is black, so the loop stops once
        // current reaches the root.
        while (current.ParentNode.Color == NodeColor.Red)
        {
            if (current.ParentNode == current.ParentNode.ParentNode.LeftNode)
            {
                RecordTableNode uncle = current.ParentNode.ParentNode.RightNode;
                // Red uncle: recolouring moves the red up to the grandparent, and the check
                // repeats from there.
                if (uncle.Color == NodeColor.Red)
                {
                    current.ParentNode.Color = NodeColor.Black;
                    uncle.Color = NodeColor.Black;
                    current.ParentNode.ParentNode.Color = NodeColor.Red;
                    current = current.ParentNode.ParentNode;
                }
                else
                {
                    // Black uncle with current as an inner child: a first rotation makes it an
                    // outer child, then the rotation at the grandparent puts a black node on top
                    // and ends the loop.
                    if (current == current.ParentNode.RightNode)
                    {
                        current = current.ParentNode;
                        RotateLeft(current);
                    }
                    current.ParentNode.Color = NodeColor.Black;
                    current.ParentNode.ParentNode.Color = NodeColor.Red;
                    RotateRight(current.ParentNode.ParentNode);
                }
            }
            else
            {
                // Mirror of the branch above, with the uncle on the left.
                RecordTableNode uncle = current.ParentNode.ParentNode.LeftNode;
                if (uncle.Color == NodeColor.Red)
                {
                    current.ParentNode.Color = NodeColor.Black;
                    uncle.Color = NodeColor.Black;
                    current.ParentNode.ParentNode.Color = NodeColor.Red;
                    current = current.ParentNode.ParentNode;
                }
                else
                {
                    if (current == current.ParentNode.LeftNode)
                    {
                        current = current.ParentNode;
                        RotateRight(current);
                    }
                    current.ParentNode.Color = NodeColor.Black;
                    current.ParentNode.ParentNode.Color = NodeColor.Red;
                    RotateLeft(current.ParentNode.ParentNode);
                }
            }
        }
        // Forces the root black, which covers the case where recolouring pushed red all the way
        // up.
        nilNode.ParentNode.Color = NodeColor.Black;
    }

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
        // Enumeration starts at the minimum; on an empty tree that is the sentinel.
        return new RedBlackTreeEnumerator(nilNode.LeftNode);
    }

    #endregion

    #region Internal Methods

    internal void Traverse(NodeVisitor visitor)
    {
        // Starts the walk at the root.
        this.Traverse(nilNode.ParentNode, visitor);
    }

    private void Traverse(RecordTableNode node, NodeVisitor visitor)
    {
        if (node == null || node.IsNil)
        {
            return;
        }
        // Preorder: each node is visited before its subtrees, so the visit order is not key order.
        visitor(node);
        this.Traverse(node.LeftNode, visitor);
        this.Traverse(node.RightNode, visitor);
    }

    #endregion
}
