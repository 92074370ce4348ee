using System;

internal abstract partial class ReaderBase
{
    private spr㾥 extra;

    /// <summary>
    /// Cursor used by the navigation and insertion methods below; it starts at the owner.
    /// </summary>
    private Document currentNode;

    private bool flag;

    [System.Runtime.CompilerServices.SpecialName]
    public abstract PartReaderBase GetPayload();

    protected ReaderBase(Document2 owner)
    {
        // Owner and cursor begin as the same object, so a Document2 is accepted wherever the
        // cursor's Document type is expected.
        class560_0 = owner;
        currentNode = owner;
    }

    internal void InsertBefore(Document node)
    {
        currentNode.method_15(node);
        // Runs before the cursor is reassigned, so node receives the previous cursor rather than
        // itself.
        node.method_2(currentNode);
        currentNode = node;
    }

    internal void MoveTo(Document node)
    {
        currentNode = node;
    }

    internal void Attach(Document node)
    {
        currentNode = node;
    }

    internal void Consume(NodeKind2 expectedKind)
    {
        // Checks the cursor's kind first; on mismatch the exception reports both kinds and the
        // cursor stays where it was.
        if (currentNode.imethod_6() != expectedKind)
        {
            throw new InvalidOperationException(string.Format("Wise {0} but {1}.", expectedKind, currentNode.imethod_6()));
        }
        // The cursor advances only after the check passes.
        currentNode = currentNode.method_6();
    }

    internal void Splice(Document node)
    {
        // The cursor is both parent and source of the reference, so SpliceCore compares this value
        // with a second method_10 call on the same node.
        SpliceWith(currentNode, node, currentNode.method_10());
    }

    internal void SpliceWith(Document parent, Document node, Document reference)
    {
        SpliceCore(parent, node, reference, append: true);
    }

    private void SpliceCore(Document parent, Document node, Document reference, bool append)
    {
        // SpliceWith always passes append as true.
        if (append)
        {
            // Reference-equality test: when the reference is what method_10 returns, the node goes
            // through method_15, otherwise method_19 receives the reference.
            if (reference == parent.method_10())
            {
                parent.method_15(node);
            }
            else
            {
                parent.method_19(node, reference);
            }
        }
        else
        {
            parent.method_20(node, reference);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Document2 GetOwner()
    {
        return class560_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Document GetCurrentNode()
    {
        return currentNode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCurrentNode(Document node)
    {
        currentNode = node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFlagSet()
    {
        return flag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlag(bool value)
    {
        flag = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal spr㾥 GetExtra()
    {
        return extra;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetExtra(spr㾥 value)
    {
        extra = value;
    }
}
