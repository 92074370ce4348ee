/// <summary>
/// Keeps key/value pairs sorted by an IComparer in a red-black tree that uses one header node in
/// three roles: it is the sentinel for every empty child link, and it holds the top node (Parent),
/// the smallest node (Left) and the largest node (Right). Add and Remove first walk down from the
/// top node and relink nodes, then recolor and rotate through RotateLeft and RotateRight. Both keep
/// header.Left and header.Right current, so enumeration can start at the minimum. Lookups go
/// through LowerBound, which returns the header when no key qualifies, so callers must test for the
/// header or IsNil before trusting a match. Initialize must run before any other member, because
/// every walk stops on the header's IsNil flag.
/// </summary>
internal class OrderedTree : System.Collections.IEnumerable
{
    /// <summary>
    /// Sentinel node whose Parent is the top data node, Left the minimum and Right the maximum;
    /// when the tree is empty, all three links point back at the header itself.
    /// </summary>
    private RecordNode2 header;
    private int count;
    /// <summary>
    /// Returns the header sentinel, not the top data node; the top node is Root.Parent.
    /// </summary>
    public RecordNode2 Root
    {
        get
        {
            return this.header;
        }
    }
    public int Count
    {
        get
        {
            return this.count;
        }
    }
    /// <summary>
    /// Used by every ordering decision; the default compares the keys themselves, so they must be
    /// mutually comparable unless a comparer is passed in.
    /// </summary>
    private System.Collections.IComparer comparer = System.Collections.Generic.Comparer<object>.Default;
    /// <summary>
    /// Reading returns null both for an absent key and for a key stored with a null value, so the
    /// two cases cannot be told apart here.
    /// </summary>
    public object this[object key]
    {
        get
        {
            // LowerBound yields the first node whose key is not less than the key, so an exact
            // match can only be this node.
            RecordNode2 node = this.LowerBound(key);
            if (this.comparer.Compare(node.Key, key) == 0)
            {
                return node.Value;
            }
            return null;
        }
        set
        {
            // An existing key is overwritten in place, so setting through the indexer never
            // creates a duplicate; any other key falls through to Add.
            RecordNode2 node = this.LowerBound(key);
            if (!node.IsNil && this.comparer.Compare(node.Key, key) == 0)
            {
                node.Value = value;
                return;
            }
            this.Add(key, value);
        }
    }
    public OrderedTree()
    {
        this.Initialize();
    }
    public OrderedTree(System.Collections.IComparer comparer)
    {
        if (comparer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u1B00\u1B06\u1B1B\u1B01\u1B06\u1B1B\u1B06\u1B1C\u1B05\u1B1B\u1B3A\u1B17\u1B1B\u1B1F\u1B17\u1B15\u1B1C\u1B1C\u1B1B\u1B24\u1B19\u1B1D\u1B1D\u0005\u1B01\u1B06\u1B1B\u1B03\u1B06\u1B1C\u1B11\u1B37", 14));
        }
        this.Initialize();
        this.comparer = comparer;
    }
    protected void Initialize()
    {
        // The header is colored black so the insert fix-up loop stops when it reaches it, and
        // every empty link counts as a black leaf.
        this.header = new RecordNode2(null, null, null, null, null, NodeColor.Black);
        this.header.IsNil = true;
        this.header.Right = this.header;
        this.header.Left = this.header;
        this.header.Parent = this.header;
        this.count = 0;
    }
    public void Clear()
    {
        this.ClearSubtree(this.header.Parent);
        // Pointing the header's three links at itself restores the same empty state that
        // Initialize sets up.
        this.header.Right = this.header;
        this.header.Left = this.header;
        this.header.Parent = this.header;
        this.count = 0;
    }
    /// <summary>
    /// Equal keys are sent right, because Compare returns 0 and not less than 0, so Add accepts
    /// duplicates and each one is placed after the existing equal keys.
    /// </summary>
    public void Add(object key, object value)
    {
        RecordNode2 node = this.header.Parent;
        RecordNode2 parent = this.header;
        // In an empty tree the loop never runs, so parent stays the header and
        // RebalanceAfterInsert makes the new node the top node.
        bool goLeft = true;
        while (!node.IsNil)
        {
            parent = node;
            goLeft = (this.comparer.Compare(key, node.Key) < 0);
            node = (goLeft ? node.Left : node.Right);
        }
        this.RebalanceAfterInsert(goLeft, parent, key, value);
    }
    public bool ContainsKey(object key)
    {
        RecordNode2 node = this.LowerBound(key);
        // The header test is needed because LowerBound returns the header when every stored key is
        // smaller than the key.
        return node != this.header && this.comparer.Compare(node.Key, key) == 0;
    }
    public void Remove(object key)
    {
        RecordNode2 node = this.LowerBound(key);
        if (node.IsNil)
        {
            return;
        }
        RecordNode2 spliced = node;
        RecordNode2 child;
        RecordNode2 childParent;
        // A node with at most one child is unlinked directly. A node with two children is replaced
        // by its successor, the leftmost node of its right subtree, which has no left child.
        if (spliced.Left.IsNil)
        {
            child = spliced.Right;
        }
        else if (spliced.Right.IsNil)
        {
            child = spliced.Left;
        }
        else
        {
            spliced = OrderedTree.Successor(node);
            child = spliced.Right;
        }
        // In the two-child case the successor moves into the removed node's place and takes over
        // its left subtree.
        if (spliced != node)
        {
            node.Left.Parent = spliced;
            spliced.Left = node.Left;
            // When the successor sits deeper than node.Right, it is a left child, so its right
            // subtree moves into that left slot of its parent.
            if (spliced != node.Right)
            {
                childParent = spliced.Parent;
                // A nil child is the header, and writing its Parent would move the root pointer;
                // childParent carries the parent separately for the fix-up loop.
                if (!child.IsNil)
                {
                    child.Parent = childParent;
                }
                childParent.Left = child;
                spliced.Right = node.Right;
                node.Right.Parent = spliced;
            }
            else
            {
                // When the successor is node.Right, it keeps its own right subtree, so the fix-up
                // starts below the successor itself.
                childParent = spliced;
            }
            if (this.header.Parent == node)
            {
                this.header.Parent = spliced;
            }
            else if (node.Parent.Left == node)
            {
                node.Parent.Left = spliced;
            }
            else
            {
                node.Parent.Right = spliced;
            }
            spliced.Parent = node.Parent;
            // Swapping colors makes node.Color hold the color of the position actually vacated,
            // which is what the check below needs. The minimum and maximum cannot change here,
            // because a node with two children is neither.
            NodeColor color = node.Color;
            node.Color = spliced.Color;
            spliced.Color = color;
        }
        else
        {
            childParent = node.Parent;
            if (!child.IsNil)
            {
                child.Parent = childParent;
            }
            if (this.header.Parent == node)
            {
                this.header.Parent = child;
            }
            else if (childParent.Left == node)
            {
                childParent.Left = child;
            }
            else
            {
                childParent.Right = child;
            }
            if (this.header.Left == node)
            {
                // Example: the minimum 10 with no children under parent 20 is removed, so
                // header.Left becomes 20. If the tree is now empty, childParent is the header and
                // header.Left points back at the header.
                this.header.Left = (child.IsNil ? childParent : OrderedTree.FindMinimum(child));
            }
            if (this.header.Right == node)
            {
                this.header.Right = (child.IsNil ? childParent : OrderedTree.FindMaximum(child));
            }
        }
        // Removing a black node leaves paths through child one black short; the loop pushes that
        // deficit upward until a red node or the top node absorbs it.
        if (node.Color == NodeColor.Black)
        {
            while (child != this.header.Parent && child.Color == NodeColor.Black)
            {
                if (child == childParent.Left)
                {
                    RecordNode2 sibling = childParent.Right;
                    // A red sibling is rotated above childParent so that the sibling handled by
                    // the cases below is black.
                    if (sibling.Color == NodeColor.Red)
                    {
                        sibling.Color = NodeColor.Black;
                        childParent.Color = NodeColor.Red;
                        this.RotateLeft(childParent);
                        sibling = childParent.Right;
                    }
                    // An empty sibling cannot lend a red node, so the deficit moves up to
                    // childParent.
                    if (sibling.IsNil)
                    {
                        child = childParent;
                    }
                    else if (sibling.Left.Color == NodeColor.Black && sibling.Right.Color == NodeColor.Black)
                    {
                        sibling.Color = NodeColor.Red;
                        child = childParent;
                    }
                    else
                    {
                        // When only the near child of the sibling is red, a rotation moves the red
                        // to the far side, so the final rotation can close the deficit.
                        if (sibling.Right.Color == NodeColor.Black)
                        {
                            sibling.Left.Color = NodeColor.Black;
                            sibling.Color = NodeColor.Red;
                            this.RotateRight(sibling);
                            sibling = childParent.Right;
                        }
                        sibling.Color = childParent.Color;
                        childParent.Color = NodeColor.Black;
                        sibling.Right.Color = NodeColor.Black;
                        this.RotateLeft(childParent);
                        // After the final rotation every path has its black count restored, so the
                        // loop ends.
                        break;
                    }
                }
                else
                {
                    // Mirror image of the branch above, with child as a right child.
                    RecordNode2 sibling = childParent.Left;
                    if (sibling.Color == NodeColor.Red)
                    {
                        sibling.Color = NodeColor.Black;
                        childParent.Color = NodeColor.Red;
                        this.RotateRight(childParent);
                        sibling = childParent.Left;
                    }
                    if (sibling.IsNil)
                    {
                        child = childParent;
                    }
                    else if (sibling.Right.Color == NodeColor.Black && sibling.Left.Color == NodeColor.Black)
                    {
                        sibling.Color = NodeColor.Red;
                        child = childParent;
                    }
                    else
                    {
                        if (sibling.Left.Color == NodeColor.Black)
                        {
                            sibling.Right.Color = NodeColor.Black;
                            sibling.Color = NodeColor.Red;
                            this.RotateLeft(sibling);
                            sibling = childParent.Left;
                        }
                        sibling.Color = childParent.Color;
                        childParent.Color = NodeColor.Black;
                        sibling.Left.Color = NodeColor.Black;
                        this.RotateRight(childParent);
                        break;
                    }
                }
                // Only reached after moving up, when child is a real node whose Parent link is
                // valid.
                childParent = child.Parent;
            }
            // Blackening child absorbs the extra black when it stopped on a red node, and keeps
            // the top node black.
            child.Color = NodeColor.Black;
        }
        if (this.count > 0)
        {
            // The guard keeps the count from going below zero.
            this.count--;
        }
    }
    /// <summary>
    /// Follows left links until the next one is the header; the argument must be a real node, since
    /// the header's Left is not nil-flagged.
    /// </summary>
    public static RecordNode2 FindMinimum(RecordNode2 node)
    {
        while (!node.Left.IsNil)
        {
            node = node.Left;
        }
        return node;
    }

    public static RecordNode2 FindMaximum(RecordNode2 node)
    {
        while (!node.Right.IsNil)
        {
            node = node.Right;
        }
        return node;
    }
    /// <summary>
    /// Returns the in-order next node, or the header when node is the maximum. A header argument is
    /// returned unchanged.
    /// </summary>
    public static RecordNode2 Successor(RecordNode2 node)
    {
        if (node == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u1B00\u1B06\u1B1B\u1B01\u1B06\u1B1B\u1B06\u1B1C\u1B05\u1B1B\u1B3A\u1B17\u1B1B\u1B1F\u1B17\u1B15\u1B1C\u1B1C\u1B1B\u1B24\u1B19\u1B1D\u1B1D\u0005\u1B01\u1B06\u1B1B\u1B03\u1B06\u1B1C\u1B11\u1B37", 5));
        }
        if (node.IsNil)
        {
            return node;
        }
        if (!node.Right.IsNil)
        {
            return OrderedTree.FindMinimum(node.Right);
        }
        RecordNode2 parent;
        // With no right subtree, climb while node is a right child; the first ancestor reached
        // from its left is the successor, and reaching the header means there is none.
        while (!(parent = node.Parent).IsNil && node == parent.Right)
        {
            node = parent;
        }
        return parent;
    }
    /// <summary>
    /// Returns the in-order previous node, or the header when node is the minimum.
    /// </summary>
    public static RecordNode2 Predecessor(RecordNode2 node)
    {
        if (node == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u1B00\u1B06\u1B1B\u1B01\u1B06\u1B1B\u1B06\u1B1C\u1B05\u1B1B\u1B3A\u1B17\u1B1B\u1B1F\u1B17\u1B15\u1B1C\u1B1C\u1B1B\u1B24\u1B19\u1B1D\u1B1D\u0005\u1B01\u1B06\u1B1B\u1B03\u1B06\u1B1C\u1B11\u1B37", 0));
        }
        if (node.IsNil)
        {
            // Stepping back from the header yields header.Right, the maximum, so reverse walks can
            // start from the end position.
            return node.Right;
        }
        if (!node.Left.IsNil)
        {
            return OrderedTree.FindMaximum(node.Left);
        }
        RecordNode2 parent;
        while (!(parent = node.Parent).IsNil && node == parent.Left)
        {
            node = parent;
        }
        return parent;
    }
    /// <summary>
    /// Example: with keys 10, 20 and 30, LowerBound(20) and LowerBound(15) both give 20, while
    /// LowerBound(40) gives the header.
    /// </summary>
    protected RecordNode2 LowerBound(object key)
    {
        RecordNode2 node = this.header.Parent;
        RecordNode2 result = this.header;
        while (!node.IsNil)
        {
            if (this.comparer.Compare(node.Key, key) >= 0)
            {
                result = node;
                node = node.Left;
            }
            else
            {
                node = node.Right;
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the first node whose key is strictly greater; example: with keys 10, 20 and 30,
    /// UpperBound(20) gives 30 and UpperBound(30) gives the header.
    /// </summary>
    protected RecordNode2 UpperBound(object key)
    {
        RecordNode2 node = this.header.Parent;
        RecordNode2 result = this.header;
        while (!node.IsNil)
        {
            if (this.comparer.Compare(key, node.Key) >= 0)
            {
                node = node.Right;
            }
            else
            {
                result = node;
                node = node.Left;
            }
        }
        return result;
    }
    /// <summary>
    /// Lifts node.Right into node's place; node must have a real right child. header.Parent is
    /// updated when node was the top node.
    /// </summary>
    protected void RotateLeft(RecordNode2 node)
    {
        RecordNode2 pivot = node.Right;
        node.Right = pivot.Left;
        // Skipping nil links keeps the header's Parent, the root pointer, from being overwritten.
        if (!pivot.Left.IsNil)
        {
            pivot.Left.Parent = node;
        }
        pivot.Parent = node.Parent;
        if (node == this.header.Parent)
        {
            this.header.Parent = pivot;
        }
        else if (node == node.Parent.Left)
        {
            node.Parent.Left = pivot;
        }
        else
        {
            node.Parent.Right = pivot;
        }
        pivot.Left = node;
        node.Parent = pivot;
    }
    /// <summary>
    /// Mirror of RotateLeft, lifting node.Left; the same nil-link guard protects the header's
    /// Parent.
    /// </summary>
    protected void RotateRight(RecordNode2 node)
    {
        RecordNode2 pivot = node.Left;
        node.Left = pivot.Right;
        if (!pivot.Right.IsNil)
        {
            pivot.Right.Parent = node;
        }
        pivot.Parent = node.Parent;
        if (node == this.header.Parent)
        {
            this.header.Parent = pivot;
        }
        else if (node == node.Parent.Right)
        {
            node.Parent.Right = pivot;
        }
        else
        {
            node.Parent.Left = pivot;
        }
        pivot.Right = node;
        node.Parent = pivot;
    }
    protected void ClearSubtree(RecordNode2 node)
    {
        while (!node.IsNil)
        {
            this.ClearSubtree(node.Right);
            node = node.Left;
        }
    }
    /// <summary>
    /// Creates the node with the header in both child slots, links it under parent, updates the
    /// minimum or maximum, and then restores the red-black rules.
    /// </summary>
    protected void RebalanceAfterInsert(bool insertLeft, RecordNode2 parent, object key, object value)
    {
        RecordNode2 node = new RecordNode2(this.header, parent, this.header, key, value);
        this.count++;
        // The first node becomes the top node, the minimum and the maximum at once.
        if (parent == this.header)
        {
            this.header.Right = node;
            this.header.Left = node;
            this.header.Parent = node;
        }
        else if (insertLeft)
        {
            parent.Left = node;
            // A new left child of the current minimum is smaller than every key; example: adding 5
            // under minimum 10 makes header.Left the node for 5.
            if (parent == this.header.Left)
            {
                this.header.Left = node;
            }
        }
        else
        {
            parent.Right = node;
            if (parent == this.header.Right)
            {
                this.header.Right = node;
            }
        }
        RecordNode2 current = node;
        // The loop runs only while there are two reds in a row; it stops at the top node because
        // the header parent is black.
        while (current.Parent.Color == NodeColor.Red)
        {
            if (current.Parent == current.Parent.Parent.Left)
            {
                RecordNode2 uncle = current.Parent.Parent.Right;
                // A red uncle allows a plain recolor, after which the check repeats two levels up
                // at the grandparent.
                if (uncle.Color == NodeColor.Red)
                {
                    current.Parent.Color = NodeColor.Black;
                    uncle.Color = NodeColor.Black;
                    current.Parent.Parent.Color = NodeColor.Red;
                    current = current.Parent.Parent;
                    continue;
                }
                // An inner grandchild is first rotated to the outer side, so a single rotation at
                // the grandparent finishes the repair.
                if (current == current.Parent.Right)
                {
                    current = current.Parent;
                    this.RotateLeft(current);
                }
                current.Parent.Color = NodeColor.Black;
                current.Parent.Parent.Color = NodeColor.Red;
                this.RotateRight(current.Parent.Parent);
            }
            else
            {
                RecordNode2 uncle = current.Parent.Parent.Left;
                if (uncle.Color == NodeColor.Red)
                {
                    current.Parent.Color = NodeColor.Black;
                    uncle.Color = NodeColor.Black;
                    current.Parent.Parent.Color = NodeColor.Red;
                    current = current.Parent.Parent;
                    continue;
                }
                if (current == current.Parent.Left)
                {
                    current = current.Parent;
                    this.RotateRight(current);
                }
                current.Parent.Color = NodeColor.Black;
                current.Parent.Parent.Color = NodeColor.Red;
                this.RotateLeft(current.Parent.Parent);
            }
        }
        // Recoloring can leave the top node red, and setting it black is always allowed.
        this.header.Parent.Color = NodeColor.Black;
    }
    public System.Collections.IEnumerator GetEnumerator()
    {
        // Enumeration begins at the smallest node, or at the header when the tree is empty.
        return new ChainEnumerator(this.header.Left);
    }
    internal void ForEachNode(OrderedTree.NodeVisitor visitor)
    {
        this.VisitSubtree(this.header, visitor);
    }
    private void VisitSubtree(RecordNode2 node, OrderedTree.NodeVisitor visitor)
    {
        if (node == null)
        {
            return;
        }
        if (node.IsNil && node.Left.IsNil && node.Right.IsNil)
        {
            return;
        }
        if (!node.IsNil)
        {
            visitor(node);
        }
        this.VisitSubtree(node.Left, visitor);
        this.VisitSubtree(node.Right, visitor);
    }
    /// <summary>
    /// Callback that ForEachNode calls with each visited data node.
    /// </summary>
    internal delegate void NodeVisitor(RecordNode2 node);
}
