/*
 * Stores key/value pairs in a red-black tree ordered by an IComparer, with a single header node
 * that also acts as the sentinel. The header's baiq() link holds the root, and its baim() and
 * baio() links track the leftmost and rightmost nodes. Every downward walk stops at a node whose
 * bain() is true, which the header is. The indexer, ContainsKey and Remove locate keys through
 * LowerBound. Add walks to a leaf and hands off to InsertNode, which links the node, updates the
 * header's extreme links and rebalances with RotateLeft and RotateRight. Remove splices a node out
 * and repairs colors with the same rotations.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class RedBlackTree : System.Collections.IEnumerable
{
    private TreeNode header;
    private int count;
    /// <summary>
    /// Defaults to Comparer&lt;object&gt;.Default, which orders keys through their IComparable
    /// implementation; the constructor that takes a comparer replaces it.
    /// </summary>
    private IComparer comparer = Comparer<object>.Default;

    public TreeNode Header
    {
        get
        {
            return header;
        }
    }

    public int Count
    {
        get
        {
            return count;
        }
    }

    /// <summary>
    /// Both accessors start from LowerBound, the first node whose key is not less than the given
    /// key, and then test that node's key for equality.
    /// </summary>
    public object this[object key]
    {
        get
        {
            TreeNode node = LowerBound(key);
            // A missing key yields null, so a stored null value cannot be told apart from an
            // absent key here.
            if (comparer.Compare(node.bait(), key) == 0)
            {
                return node.baiu();
            }
            return null;
        }
        set
        {
            // When an equal key already exists, the existing node is changed in place and no node
            // is added; otherwise Add inserts a new pair.
            TreeNode node = LowerBound(key);
            if (!node.bain() && comparer.Compare(node.bait(), key) == 0)
            {
                node.bain(value);
                return;
            }
            Add(key, value);
        }
    }

    public RedBlackTree()
    {
        CreateSentinel();
    }

    /// <summary>
    /// The argument is checked before the sentinel is built, so a null comparer leaves no
    /// half-built tree.
    /// </summary>
    public RedBlackTree(IComparer comparer)
    {
        if (comparer == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("?=\\'1\u000012,::'=<&", 18));
        }
        CreateSentinel();
        this.comparer = comparer;
    }

    /// <summary>
    /// The header starts black and flagged through bair(true), and all three of its links point to
    /// itself. An empty tree is therefore just the header looping back on itself, which is the
    /// state every walk starting from header.baiq() treats as having no nodes.
    /// </summary>
    protected void CreateSentinel()
    {
        header = new TreeNode((TreeNode)null, (TreeNode)null, (TreeNode)null, (object)null, (object)null, Spire.CompoundFile.XLS.Net.NodeColor.Black);
        header.bair(true);
        header.baip(header);
        header.bain(header);
        header.bair(header);
        count = 0;
    }

    /// <summary>
    /// After walking the old nodes, the header's three links are pointed back at itself and count
    /// is zeroed, matching the state CreateSentinel produces.
    /// </summary>
    public void Clear()
    {
        ClearNodes(header.baiq());
        header.baip(header);
        header.bain(header);
        header.bair(header);
        count = 0;
    }

    /// <summary>
    /// Walks down from the root, tracking the last real node as the parent and which side the walk
    /// left it by, until it reaches the sentinel.
    /// </summary>
    public void Add(object key, object value)
    {
        TreeNode current = header.baiq();
        TreeNode parent = header;
        bool insertLeft = true;
        while (!current.bain())
        {
            parent = current;
            // Only a strictly smaller key goes left, so a key equal to an existing one goes right
            // and lands after it in order. Add itself never rejects duplicates; only the indexer
            // setter avoids them.
            insertLeft = comparer.Compare(key, current.bait()) < 0;
            current = insertLeft ? current.baim() : current.baio();
        }
        InsertNode(insertLeft, parent, key, value);
    }

    /// <summary>
    /// Unlike the indexer getter, this checks for the header first, so a key beyond every stored
    /// key returns false without comparing against the header's key.
    /// </summary>
    public bool ContainsKey(object key)
    {
        TreeNode node = LowerBound(key);
        if (node != header)
        {
            return comparer.Compare(node.bait(), key) == 0;
        }
        return false;
    }

    /// <summary>
    /// Returns quietly when the key is absent. Otherwise it picks the node that will actually leave
    /// its position, relinks the tree, rebalances if a black position was removed, and decrements
    /// count.
    /// </summary>
    public void Remove(object key)
    {
        TreeNode node = LowerBound(key);
        if (node.bain() || comparer.Compare(node.bait(), key) != 0)
        {
            return;
        }
        TreeNode target = node;
        TreeNode child;
        TreeNode parent;
        // With at most one real child, the node is unlinked directly and that child, possibly the
        // sentinel, takes its place.
        if (target.baim().bain())
        {
            child = target.baio();
        }
        else if (target.baio().bain())
        {
            child = target.baim();
        }
        else
        {
            // With two children, the in-order successor has no baim() child, so it can be lifted
            // into the removed node's position.
            target = Successor(node);
            child = target.baio();
        }
        // The successor node itself is moved into the removed node's place rather than copying its
        // key and value, so other nodes keep their own keys.
        if (target != node)
        {
            node.baim().bair(target);
            target.bain(node.baim());
            // When the successor sits deeper than the direct right child, its own right child is
            // first hooked to the successor's old parent, and the successor adopts the removed
            // node's right subtree.
            if (target != node.baio())
            {
                parent = target.baiq();
                if (!child.bain())
                {
                    child.bair(parent);
                }
                parent.bain(child);
                target.baip(node.baio());
                node.baio().bair(target);
            }
            else
            {
                parent = target;
            }
            // The node taking over is linked under the removed node's parent on the same side, or
            // becomes the root through the header.
            if (header.baiq() == node)
            {
                header.bair(target);
            }
            else if (node.baiq().baim() == node)
            {
                node.baiq().bain(target);
            }
            else
            {
                node.baiq().baip(target);
            }
            target.bair(node.baiq());
            // Swapping colors leaves the color of the vacated position on the removed node, which
            // the rebalancing test below reads.
            Spire.CompoundFile.XLS.Net.NodeColor color = node.bais();
            node.bair(target.bais());
            target.bair(color);
        }
        else
        {
            // The child is linked to the parent only when it is a real node. The parent is kept in
            // a local variable because the fix-up below must climb from it even when the child is
            // the sentinel.
            parent = node.baiq();
            if (!child.bain())
            {
                child.bair(parent);
            }
            if (header.baiq() == node)
            {
                header.bair(child);
            }
            else if (parent.baim() == node)
            {
                parent.bain(child);
            }
            else
            {
                parent.baip(child);
            }
            // Only this branch can remove an extreme node. The new leftmost is the parent when the
            // child is the sentinel, or else the leftmost node under the child; the rightmost is
            // found the same way.
            if (header.baim() == node)
            {
                header.bain(child.bain() ? parent : FindLeftmost(child));
            }
            if (header.baio() == node)
            {
                header.baip(child.bain() ? parent : FindRightmost(child));
            }
        }
        // Removing a black position shortens one path by a black node; the loop pushes that
        // deficit upward until it can be absorbed or reaches the root.
        if (node.bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black)
        {
            while (child != header.baiq() && child.bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black)
            {
                if (child == parent.baim())
                {
                    TreeNode sibling = parent.baio();
                    // A red sibling is recolored and rotated above the parent, so the new sibling
                    // is black and the cases below apply.
                    if (sibling.bais() == Spire.CompoundFile.XLS.Net.NodeColor.Red)
                    {
                        sibling.bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                        parent.bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                        RotateLeft(parent);
                        sibling = parent.baio();
                    }
                    // A sentinel sibling gives no nodes to recolor, so the walk moves up a level.
                    if (sibling.bain())
                    {
                        child = parent;
                        parent = child.baiq();
                        continue;
                    }
                    // With both nephews black, reddening the sibling removes one black from its
                    // side as well, and the deficit moves to the parent.
                    if (sibling.baim().bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black && sibling.baio().bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black)
                    {
                        sibling.bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                        child = parent;
                        parent = child.baiq();
                        continue;
                    }
                    // When the far nephew is black, the near nephew is turned into the sibling by
                    // a rotation, so the final case always has a red far nephew.
                    if (sibling.baio().bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black)
                    {
                        sibling.baim().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                        sibling.bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                        RotateRight(sibling);
                        sibling = parent.baio();
                    }
                    // The sibling takes the parent's color and the parent and far nephew turn
                    // black; one rotation then restores the black count and the loop ends.
                    sibling.bair(parent.bais());
                    parent.bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    sibling.baio().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    RotateLeft(parent);
                    break;
                }
                else
                {
                    // This branch mirrors the one above with left and right exchanged.
                    TreeNode sibling = parent.baim();
                    if (sibling.bais() == Spire.CompoundFile.XLS.Net.NodeColor.Red)
                    {
                        sibling.bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                        parent.bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                        RotateRight(parent);
                        sibling = parent.baim();
                    }
                    if (sibling.bain())
                    {
                        child = parent;
                        parent = child.baiq();
                        continue;
                    }
                    if (sibling.baio().bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black && sibling.baim().bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black)
                    {
                        sibling.bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                        child = parent;
                        parent = child.baiq();
                        continue;
                    }
                    if (sibling.baim().bais() == Spire.CompoundFile.XLS.Net.NodeColor.Black)
                    {
                        sibling.baio().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                        sibling.bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                        RotateLeft(sibling);
                        sibling = parent.baim();
                    }
                    sibling.bair(parent.bais());
                    parent.bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    sibling.baim().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    RotateRight(parent);
                    break;
                }
            }
            // Ending on a red node, or on the root, needs only blackening that node to absorb the
            // missing black.
            child.bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
        }
        // The guard keeps count from going below zero.
        if (count > 0)
        {
            count--;
        }
    }

    /// <summary>
    /// Follows baim() links until the next one is the sentinel; the node passed in must be a real
    /// node.
    /// </summary>
    public static TreeNode FindLeftmost(TreeNode node)
    {
        while (!node.baim().bain())
        {
            node = node.baim();
        }
        return node;
    }

    public static TreeNode FindRightmost(TreeNode node)
    {
        while (!node.baio().bain())
        {
            node = node.baio();
        }
        return node;
    }

    /// <summary>
    /// Returns the next node in key order: the leftmost node of the right subtree if there is one,
    /// otherwise the first ancestor reached from its left side. Past the largest key this climb
    /// ends at the header.
    /// </summary>
    public static TreeNode Successor(TreeNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        // The sentinel is its own successor, so stepping forward from the end stays at the end.
        if (node.bain())
        {
            return node;
        }
        if (!node.baio().bain())
        {
            return FindLeftmost(node.baio());
        }
        TreeNode parent;
        while (!(parent = node.baiq()).bain() && node == parent.baio())
        {
            node = parent;
        }
        return parent;
    }

    /// <summary>
    /// Returns the previous node in key order, mirroring Successor. For the sentinel it returns the
    /// header's baio() link, so stepping back from the end reaches the largest key.
    /// </summary>
    public static TreeNode Predecessor(TreeNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        if (node.bain())
        {
            return node.baio();
        }
        if (!node.baim().bain())
        {
            return FindRightmost(node.baim());
        }
        TreeNode parent;
        while (!(parent = node.baiq()).bain() && node == parent.baim())
        {
            node = parent;
        }
        return parent;
    }

    /// <summary>
    /// Finds the first node whose key is not less than key, or the header if there is none. With
    /// keys 2, 4 and 6, key 5 returns the node with 6 and key 7 returns the header.
    /// </summary>
    protected TreeNode LowerBound(object key)
    {
        TreeNode current = header.baiq();
        TreeNode result = header;
        while (!current.bain())
        {
            // A match is recorded and the search continues left, so among equal keys the earliest
            // in order is found.
            if (comparer.Compare(current.bait(), key) >= 0)
            {
                result = current;
                current = current.baim();
            }
            else
            {
                current = current.baio();
            }
        }
        return result;
    }

    /// <summary>
    /// Finds the first node whose key is strictly greater than key, or the header. With keys 2, 4
    /// and 6, key 4 returns the node with 6.
    /// </summary>
    protected TreeNode UpperBound(object key)
    {
        TreeNode current = header.baiq();
        TreeNode result = header;
        while (!current.bain())
        {
            if (comparer.Compare(key, current.bait()) >= 0)
            {
                current = current.baio();
            }
            else
            {
                result = current;
                current = current.baim();
            }
        }
        return result;
    }

    /// <summary>
    /// The right child rises into the node's place, the right child's left subtree becomes the
    /// node's right subtree, and the node becomes the right child's left child. The right child
    /// must be a real node.
    /// </summary>
    protected void RotateLeft(TreeNode node)
    {
        TreeNode pivot = node.baio();
        node.baip(pivot.baim());
        if (!pivot.baim().bain())
        {
            pivot.baim().bair(node);
        }
        pivot.bair(node.baiq());
        // The header's baiq() link holds the root, so rotating at the root replaces that link
        // rather than a parent's child link.
        if (node == header.baiq())
        {
            header.bair(pivot);
        }
        else if (node == node.baiq().baim())
        {
            node.baiq().bain(pivot);
        }
        else
        {
            node.baiq().baip(pivot);
        }
        pivot.bain(node);
        node.bair(pivot);
    }

    /// <summary>
    /// This is the mirror of RotateLeft: the left child rises, and its right subtree moves over to
    /// become the node's left subtree.
    /// </summary>
    protected void RotateRight(TreeNode node)
    {
        TreeNode pivot = node.baim();
        node.bain(pivot.baio());
        if (!pivot.baio().bain())
        {
            pivot.baio().bair(node);
        }
        pivot.bair(node.baiq());
        if (node == header.baiq())
        {
            header.bair(pivot);
        }
        else if (node == node.baiq().baio())
        {
            node.baiq().baip(pivot);
        }
        else
        {
            node.baiq().bain(pivot);
        }
        pivot.baip(node);
        node.bair(pivot);
    }

    /// <summary>
    /// Visits the subtree by recursing into each node's baio() side while looping down its baim()
    /// side.
    /// </summary>
    protected void ClearNodes(TreeNode node)
    {
        TreeNode current = node;
        while (!current.bain())
        {
            ClearNodes(current.baio());
            current = current.baim();
        }
    }

    /// <summary>
    /// Counts and links the new node on the chosen side of the parent, updates the header's
    /// leftmost or rightmost link when the parent was that extreme, then rebalances.
    /// </summary>
    protected void InsertNode(bool insertLeft, TreeNode parent, object key, object value)
    {
        TreeNode node = new TreeNode(header, parent, header, key, value);
        count++;
        // In an empty tree, the new node becomes the root, the leftmost and the rightmost at once.
        if (parent == header)
        {
            header.baip(node);
            header.bain(node);
            header.bair(node);
        }
        else if (insertLeft)
        {
            parent.bain(node);
            if (parent == header.baim())
            {
                header.bain(node);
            }
        }
        else
        {
            parent.baip(node);
            if (parent == header.baio())
            {
                header.baip(node);
            }
        }
        TreeNode current = node;
        // The loop only runs while the parent is red. At the root the parent is the header, which
        // stays black, so the loop stops there.
        while (current.baiq().bais() == Spire.CompoundFile.XLS.Net.NodeColor.Red)
        {
            if (current.baiq() == current.baiq().baiq().baim())
            {
                TreeNode uncle = current.baiq().baiq().baio();
                // A red uncle lets the parent and uncle turn black and the grandparent red, which
                // keeps black counts unchanged; the check then repeats two levels up.
                if (uncle.bais() == Spire.CompoundFile.XLS.Net.NodeColor.Red)
                {
                    current.baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    uncle.bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    current.baiq().baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                    current = current.baiq().baiq();
                }
                else
                {
                    // An inner child is first rotated into the outer position, so one rotation at
                    // the grandparent finishes the repair.
                    if (current == current.baiq().baio())
                    {
                        current = current.baiq();
                        RotateLeft(current);
                    }
                    current.baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    current.baiq().baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                    RotateRight(current.baiq().baiq());
                }
            }
            else
            {
                // This branch mirrors the one above with left and right exchanged.
                TreeNode uncle = current.baiq().baiq().baim();
                if (uncle.bais() == Spire.CompoundFile.XLS.Net.NodeColor.Red)
                {
                    current.baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    uncle.bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    current.baiq().baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                    current = current.baiq().baiq();
                }
                else
                {
                    if (current == current.baiq().baim())
                    {
                        current = current.baiq();
                        RotateRight(current);
                    }
                    current.baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
                    current.baiq().baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Red);
                    RotateLeft(current.baiq().baiq());
                }
            }
        }
        // The root is always left black, which also covers a root reddened by the uncle recoloring
        // step.
        header.baiq().bair(Spire.CompoundFile.XLS.Net.NodeColor.Black);
    }

    /// <summary>
    /// The enumerator starts from the header's leftmost link, the node with the smallest key.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new TreeEnumerator(header.baim());
    }

    internal void ForEachNode(RedBlackTree.NodeAction action)
    {
        ForEachNode(header, action);
    }

    /// <summary>
    /// Preorder: the action runs on a node before its baim() subtree and then its baio() subtree. A
    /// null node or a node whose bain() is true is never passed to the action.
    /// </summary>
    private void ForEachNode(TreeNode node, RedBlackTree.NodeAction action)
    {
        if (node == null)
        {
            return;
        }
        if (node.bain() && node.baim().bain() && node.baio().bain())
        {
            return;
        }
        if (!node.bain())
        {
            action(node);
        }
        ForEachNode(node.baim(), action);
        ForEachNode(node.baio(), action);
    }

    internal delegate void NodeAction(TreeNode node);
}
