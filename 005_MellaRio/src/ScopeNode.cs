/*
 * Tree node that carries an optional character format and a collection of child items, and exposes
 * that format as a keyed store. The format is resolved lazily: when the node's own format is
 * missing or empty, it adopts the first non-empty format found among its children. Each
 * keyed-store member works through that resolved format. Attach must be given the node's own
 * paragraph, and it applies that paragraph's base format before recording the nesting level.
 * Release closes the format and empties the children.
 */
using System;

internal abstract partial class ScopeNode : ElementBase, IStyleHolder, INamedStyle, IKeyedStore
{
    [System.Runtime.CompilerServices.SpecialName]
    public override ItemCollectionBase Children()
    {
        return childItems;
    }

    [System.Runtime.CompilerServices.SpecialName]
    Paragraph2 INamedStyle.GetOwnerParagraph()
    {
        return GetOwner() as Paragraph2;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLabel()
    {
        if (characterFormat != null)
        {
            return characterFormat.GetName();
        }
        return string.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ItemCollection4 GetValueStore()
    {
        // Values live in the owning EquationNode's properties when the owner is one. Otherwise
        // they come from the paragraph's items.
        if (GetOwner() is EquationNode)
        {
            return (GetOwner() as EquationNode).Properties();
        }
        return GetParagraph().GetItems();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetLocked()
    {
        return locked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLocked(bool value)
    {
        locked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetDepth()
    {
        return depth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDepth(int value)
    {
        depth = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual int GetPosition()
    {
        // By default the position equals the depth set by Attach. Subclasses may override it.
        return GetDepth();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsRoot()
    {
        return GetOwnerNode() == null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CharacterFormat ResolveEntries()
    {
        // Children are scanned in order, and non-ScopeNode items are skipped. The first child
        // whose own recursive resolution is non-empty supplies the format, which is then cached in
        // characterFormat. For example, with an empty own format and children [plain item, node
        // with 2 entries], the second child's format is adopted. If no child qualifies, the
        // current value, possibly null, is returned.
        if (characterFormat == null || characterFormat.Count() == 0)
        {
            if (Children() != null && Children().Count() > 0)
            {
                for (int i = 0; i < Children().Count(); i++)
                {
                    ScopeNode child = Children().ItemAt(i) as ScopeNode;
                    if (child != null && child.ResolveEntries() != null && child.ResolveEntries().Count() > 0)
                    {
                        characterFormat = child.ResolveEntries();
                        break;
                    }
                }
            }
        }
        return characterFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void SetEntries(CharacterFormat value)
    {
        characterFormat = value;
    }

    protected ScopeNode(Document2 document)
        : base(document, null)
    {
        childItems = new ItemCollection4(document);
    }

    internal virtual void Attach(Paragraph2 owner, int level)
    {
        if (owner == null)
        {
            throw new System.ArgumentNullException("owner");
        }
        // The node must belong to the given paragraph and must have an owner node. Either failure
        // throws InvalidOperationException before anything changes.
        if (owner != GetParagraph())
        {
            throw new System.InvalidOperationException();
        }
        if (IsRoot())
        {
            throw new System.InvalidOperationException();
        }
        if (GetParagraph().GetParagraphFormat().GetBaseFormat() != null)
        {
            ResolveEntries()?.ApplyBase(GetParagraph().GetParagraphFormat().GetBaseFormat());
        }
        SetDepth(level);
    }

    public void SetParentStyle(CharacterFormat value)
    {
        if (value != null)
        {
            // A clone is stored, so later changes to value do not reach this node. The clone is
            // re-owned by this node. A null value leaves the current format untouched.
            characterFormat = value.Clone() as CharacterFormat;
            characterFormat.SetOwner(this);
        }
    }

    internal CharacterFormat GetEntryList()
    {
        return characterFormat;
    }

    /// <summary>
    /// After release both fields are null, so Children returns null.
    /// </summary>
    internal virtual void Release()
    {
        if (characterFormat != null)
        {
            characterFormat.Close();
            characterFormat = null;
        }
        if (childItems != null)
        {
            childItems.Clear();
            childItems = null;
        }
    }

    public Document FindByKind(NodeKind2 kind)
    {
        Document node = GetOwner();
        // The search starts at the immediate owner, not at this node. It climbs until the kind
        // matches, and returns null once an element has no owner.
        while (node.GetKind() != kind)
        {
            if (node.GetOwner() == null)
            {
                return null;
            }
            node = node.GetOwner();
        }
        return node;
    }

    internal override bool Accept(Visitor visitor)
    {
        return VisitChildren(visitor);
    }

    object IKeyedStore.Lookup(int index)
    {
        return ResolveEntries().GetValue(index);
    }

    [System.Runtime.CompilerServices.SpecialName]
    int IKeyedStore.GetStyleOwner()
    {
        // Despite its name, this member returns the number of entries in the resolved format.
        return ResolveEntries().Count();
    }

    void IKeyedStore.FetchEntry(int index, out int key, out object value)
    {
        key = ResolveEntries().GetKey(index);
        value = ResolveEntries().GetValueAt(index);
    }

    object IKeyedStore.PeekAt(int index)
    {
        return ResolveEntries().GetValue(index);
    }

    void IKeyedStore.StoreAt(int key, object value)
    {
        ResolveEntries().SetValue(key, value);
    }

    void IKeyedStore.Clear()
    {
        ResolveEntries().Clear();
    }
}
