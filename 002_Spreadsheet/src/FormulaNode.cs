using System;
using System.Collections;
using System.Text;
using Spire.Spreadsheet.Forms;

/// <summary>
/// A node of a formula tree, linked to its first child and its next sibling.
/// </summary>
internal class FormulaNode : ICloneable
{
    private FormulaNode firstChild;
    private FormulaNode nextSibling;
    private int ordinal;
    private string name;

    /// <summary>
    ///  Initialize a node from a labeled value.
    /// </summary>
    public FormulaNode(LabeledValue value)
    {
        LoadFrom(value);
    }

    /// <summary>
    /// Copy constructor (copies the string and the integer of the node).
    /// </summary>
    public FormulaNode(FormulaNode source)
    {
        CopyFrom(source);
    }

    /// <summary>
    /// Construct a new node.
    /// </summary>
    /// <param name="number">The integer used to create a new node.</param>
    /// <param name="text">The string object used to create a new node.
    /// </param>
    public FormulaNode(int number, string text)
    {
        Initialize(number, text);
    }

    /// <summary>
    /// Add the node as the last child of this node.
    /// </summary>
    public void AddChild(FormulaNode child)
    {
        if (child == null)
        {
            return;
        }
        FormulaNode node = firstChild;
        while (true)
        {
            if (node == null)
            {
                firstChild = child;
                return;
            }
            if (node.nextSibling == null)
            {
                node.nextSibling = child;
                return;
            }
            node = node.nextSibling;
        }
    }


    /// <summary>
    /// Add the node as the last sibling after this node.
    /// </summary>
    public void AddSibling(FormulaNode sibling)
    {
        if (sibling == null)
        {
            return;
        }
        FormulaNode node = nextSibling;
        while (true)
        {
            if (node == null)
            {
                nextSibling = sibling;
                return;
            }
            if (node.nextSibling == null)
            {
                node.nextSibling = sibling;
                return;
            }
            node = node.nextSibling;
        }
    }

    /// <summary>
    /// Preorder traversal of the tree, collecting the nodes that match the pattern.
    /// </summary>
    private void CollectMatches(ArrayList result, FormulaNode pattern, bool strict)
    {
        for (FormulaNode node = this; node != null; node = node.GetNextSibling())
        {
            if (strict)
            {
                if (node.IsPeerOf(pattern))
                {
                    result.Add(node);
                }
            }
            else if (node.ContainsNode(pattern))
            {
                result.Add(node);
            }
            if (node.GetFirstChild() != null)
            {
                node.GetFirstChild().CollectMatches(result, pattern, strict);
            }
        }
    }

    /// <summary>
    /// Returns the hash code of this node.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Tests this node for equality with another.
    /// </summary>
    /// <param name="obj">The other object.</param>
    /// <returns>True if the nodes are equal.</returns>
    public override bool Equals(object obj)
    {
        if (obj != null)
        {
            if (GetType() != obj.GetType())
            {
                return false;
            }
            return IsSameNode((FormulaNode)obj);
        }
        return false;
    }

    /// <summary>
    /// Tests this node for equality with another.
    /// </summary>
    /// <param name="other">The other node.</param>
    /// <returns>True if the nodes are equal.</returns>
    public bool IsSameNode(FormulaNode other)
    {
        if ((other != null) && (GetOrdinal() == other.GetOrdinal()))
        {
            return object.Equals(GetName(), other.GetName());
        }
        return false;
    }

    /// <summary>
    /// Tests this tree for equality with another, recursively.
    /// </summary>
    /// <param name="other">The other node.</param>
    /// <returns>True if the trees (and all its children) are equal.
    /// </returns>
    public bool HasSameLayout(FormulaNode other)
    {
        if (other == null)
        {
            return false;
        }
        FormulaNode node = this;
        while ((node != null) && (other != null))
        {
            if (!node.IsSameNode(other))
            {
                return false;
            }
            if (node.GetFirstChild() == null)
            {
                if (other.GetFirstChild() != null)
                {
                    return false;
                }
            }
            else if (!node.GetFirstChild().HasSameLayout(other.GetFirstChild()))
            {
                return false;
            }
            node = node.GetNextSibling();
            other = other.GetNextSibling();
        }
        return ((node == null) && (other == null));
    }

    /// <summary>
    /// Tests this tree for equality with another, recursively.
    /// </summary>
    /// <param name="other">The other node.</param>
    /// <returns>True if the trees (and all its children) are equal.
    /// </returns>
    public bool HasSameTree(FormulaNode other)
    {
        for (FormulaNode node = this; node != null; node = node.GetNextSibling())
        {
            if (other == null)
            {
                return true;
            }
            if (!node.IsSameNode(other))
            {
                return false;
            }
            if ((node.GetFirstChild() != null) && !node.GetFirstChild().HasSameTree(other.GetFirstChild()))
            {
                return false;
            }
            other = other.GetNextSibling();
        }
        return (other == null);
    }

    /// <summary>
    /// Tests this tree for equality with another, recursively.
    /// </summary>
    /// <param name="other">The other node.</param>
    /// <returns>True if the trees (and all its children) are equal.
    /// </returns>
    public bool ContainsNode(FormulaNode other)
    {
        if (!IsSameNode(other))
        {
            return false;
        }
        if (GetFirstChild() == null)
        {
            if (other.GetFirstChild() == null)
            {
                return true;
            }
            return false;
        }
        return GetFirstChild().HasSameLayout(other.GetFirstChild());
    }

    /// <summary>
    /// Tests this node and its children for equality with another.
    /// </summary>
    /// <param name="other">The other node.</param>
    /// <returns>True if the node (and all its children) are equal.
    /// </returns>
    public bool IsPeerOf(FormulaNode other)
    {
        if (other == null)
        {
            return true;
        }
        if (!IsSameNode(other))
        {
            return false;
        }
        if ((GetFirstChild() != null) && !GetFirstChild().HasSameTree(other.GetFirstChild()))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Return an IEnumerator with the nodes of this tree that contain the pattern.
    /// </summary>
    public IEnumerator EnumerateMatches(FormulaNode pattern)
    {
        ArrayList arrayList = new ArrayList();
        if (pattern != null)
        {
            CollectMatches(arrayList, pattern, false);
            return arrayList.GetEnumerator();
        }
        return null;
    }

    /// <summary>
    /// Return an IEnumerator with the nodes of this tree that are peers of the pattern.
    /// </summary>
    public IEnumerator EnumerateMatchesStrict(FormulaNode pattern)
    {
        ArrayList arrayList = new ArrayList();
        if (pattern != null)
        {
            CollectMatches(arrayList, pattern, true);
            return arrayList.GetEnumerator();
        }
        return null;
    }

    /// <summary>
    /// Return the first child.
    /// </summary>
    public FormulaNode GetFirstChild()
    {
        return firstChild;
    }

    /// <summary>
    /// Return the next sibling.
    /// </summary>
    public FormulaNode GetNextSibling()
    {
        return nextSibling;
    }

    /// <summary>
    /// Return the node's string object.
    /// </summary>
    public string GetName()
    {
        return name;
    }

    /// <summary>
    /// Return the node's integer.
    /// </summary>
    public int GetOrdinal()
    {
        return ordinal;
    }

    /// <summary>
    /// Set the integer for this node.
    /// </summary>
    /// <param name="value">The integer to set.</param>
    public void SetOrdinal(int value)
    {
        this.ordinal = value;
    }

    /// <summary>
    /// Return the number of children this node has.
    /// </summary>
    public int CountSiblings()
    {
        int count = 0;
        FormulaNode node = firstChild;
        while (true)
        {
            if (node == null)
            {
                return count;
            }
            if (node.nextSibling != null)
            {
                node = node.nextSibling;
                count++;
            }
            else
            {
                return (count + 1);
            }
        }
    }
    /// <summary>
    /// Assign the node's integer and string.
    /// </summary>
    /// <param name="number">The integer to assign.</param>
    /// <param name="text">The string to assign.</param>
    public void Initialize(int number, string text)
    {
        this.SetName(text);
        this.SetOrdinal(number);
    }

    /// <summary>
    /// Assign the node to be the same as a specified node.
    /// </summary>
    /// <param name="source">The node to copy.</param>
    public void CopyFrom(FormulaNode source)
    {
        this.SetName(source.GetName());
        this.SetOrdinal(source.GetOrdinal());
    }

    /// <summary>
    /// Assign the node from a labeled value.
    /// </summary>
    /// <param name="source">The labeled value to copy.</param>
    public void LoadFrom(LabeledValue source)
    {
        this.SetName(source.GetLabel());
        this.SetOrdinal(source.GetCode());
    }

    /// <summary>
    /// Set the first child of this node.
    /// </summary>
    /// <param name="child">The first child to set.</param>
    public void SetFirstChild(FormulaNode child)
    {
        this.firstChild = child;
    }

    /// <summary>
    /// Set the next sibling for this node.
    /// </summary>
    /// <param name="node">The next sibling node to set.</param>
    public void SetNextSibling(FormulaNode node)
    {
        this.nextSibling = node;
    }

    /// <summary>
    /// Set the node's string.
    /// </summary>
    /// <param name="value">The string to set.</param>
    public void SetName(string value)
    {
        this.name = value;
    }

    /// <summary>
    /// Set the node's integer.
    /// </summary>
    /// <param name="value">The integer to set.</param>
    public void SetIndex(int value)
    {
        this.ordinal = value;
    }

    /// <summary>
    /// Returns a string representation of the node.
    /// </summary>
    /// <returns>The node's string.</returns>
    public string ToString2()
    {
        return GetName();
    }

    /// <summary>
    /// Returns a bracketed representation of the node, its children and its siblings.
    /// </summary>
    /// <returns>The bracketed text.</returns>
    public string ToIndentedString()
    {
        String result = "";
        if (GetFirstChild() != null)
        {
            result += Delimiter.OpenBraces();
        }
        result += ToString2();
        if (GetFirstChild() != null)
        {
            result += GetFirstChild().ToIndentedString();
        }
        if (GetFirstChild() != null)
        {
            result += Delimiter.CloseBrace();
        }
        if (GetNextSibling() != null)
        {
            result += GetNextSibling().ToIndentedString();
        }
        return result;
    }

    /// <summary>
    /// Returns a bracketed representation of the node and its children.
    /// </summary>
    /// <returns>The bracketed text.</returns>
    public string ToFlatString()
    {
        String result = "";
        if (GetFirstChild() != null)
        {
            result += Delimiter.OpenBraces();
        }
        result += ToString2();
        if (GetFirstChild() != null)
        {
            result += GetFirstChild().ToIndentedString();
        }
        if (GetFirstChild() != null)
        {
            result += Delimiter.CloseBrace();
        }
        return result;
    }

    /// <summary>
    /// Return a textual representation of the tree.
    /// </summary>
    public string ToTreeString()
    {
        return ToIndentedTreeString(string.Empty);
    }

    /// <summary>
    /// Return a textual representation of the tree.
    /// </summary>
    /// <param name="indent">(used internally for making
    /// spaces for nice listing)</param>
    public string ToIndentedTreeString(string indent)
    {
        StringBuilder builder = new StringBuilder(indent);
        builder.Append(ToString2());
        builder.Append(System.Environment.NewLine);
        if (GetFirstChild() != null)
        {
            builder.Append(GetFirstChild().ToIndentedTreeString(indent + Delimiter.SpaceDelimiter));
        }
        if (GetNextSibling() != null)
        {
            builder.Append(GetNextSibling().ToIndentedTreeString(indent));
        }
        return builder.ToString();
    }

    public object Clone()
    {
        return new FormulaNode(this);
    }
}
