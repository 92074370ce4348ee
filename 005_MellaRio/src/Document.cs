/// <summary>
/// Abstract tree node that adds child navigation, visitor traversal and checked insertion and
/// removal on top of SerializableNode. Children live in the collection returned by vmethod_10,
/// which imethod_1 counts, __nada6ae4e29f88429e32eaf56 indexes and method_13, method_14 and
/// method_16 search, insert into and remove from. The node returned by __n53756e8604bd628b32d848d3
/// is treated as the parent by the insert and remove checks, and sibling lookup goes through it.
/// AcceptVisitor runs OnEnter, then ChildrenAccept (each child's Accept), then OnLeave through
/// ProcessAction, and a false result anywhere stops the walk. Insertion validates, detaches the
/// child from its old parent, places it, and only then calls SetParent.
/// </summary>
internal abstract class Document : SerializableNode, IStyleHolder
{
    private bool skipChildren;

    [System.Runtime.CompilerServices.SpecialName]
    public abstract NodeKind2 GetKind();

    [System.Runtime.CompilerServices.SpecialName]
    public IStyleHolder GetNextSibling()
    {
        // Sibling lookup works only when the parent node implements IEquationLayout; for any other
        // parent, and for a node without one, this returns null.
        return __n53756e8604bd628b32d848d3() is IEquationLayout layout ? layout.imethod_2().method_19(this) : null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IStyleHolder GetPreviousSibling()
    {
        return __n53756e8604bd628b32d848d3() is IEquationLayout layout ? layout.imethod_2().method_18(this) : null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Document FirstChild()
    {
        // LastChild returns null exactly when imethod_1 reports zero children, so this check keeps
        // index 0 from being read on an empty collection.
        return LastChild() == null ? null : vmethod_10().__nada6ae4e29f88429e32eaf56(0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Document LastChild()
    {
        // The last index is count minus one, e.g. three children give index 2.
        return vmethod_10().imethod_1() > 0 ? vmethod_10().__nada6ae4e29f88429e32eaf56(vmethod_10().imethod_1() - 1) : null;
    }

    internal abstract bool Accept(Visitor visitor);

    protected Document(Document2 document, Document parent) : base(document, parent)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    Document IStyleHolder.GetStyleOwner()
    {
        // The direct cast throws InvalidCastException when Parent is not a Document, whereas
        // ParentElement below yields null in that case.
        return (Document)Parent();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Document ParentElement()
    {
        return Parent() as Document;
    }

    /// <summary>
    /// The default Item0 means continue: children are visited and OnLeave is called.
    /// </summary>
    internal virtual RulerMode OnEnter(Visitor visitor)
    {
        return RulerMode.Item0;
    }

    internal virtual RulerMode OnLeave(Visitor visitor)
    {
        return RulerMode.Item0;
    }

    /// <summary>
    /// Item1 from OnEnter skips this node's children and OnLeave but still reports true, so the
    /// caller keeps walking; Item2 reports false and stops the whole traversal. Any other value
    /// falls through to the children.
    /// </summary>
    internal bool AcceptVisitor(Visitor visitor)
    {
        switch (OnEnter(visitor))
        {
            case RulerMode.Item1:
                return true;
            case RulerMode.Item2:
                return false;
        }

        if (!ChildrenAccept(visitor))
        {
            return false;
        }

        return ProcessAction(OnLeave(visitor));
    }

    internal bool ChildrenAccept(Visitor visitor)
    {
        // Iteration follows GetNextSibling, so it ends when that returns null or something that is
        // not a Document.
        for (Document child = FirstChild(); child != null; child = child.GetNextSibling() as Document)
        {
            if (!ShouldSkip(child) && !child.Accept(visitor))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The child argument is not consulted: the one skipChildren flag decides for every child, so
    /// either all children are skipped or none.
    /// </summary>
    private bool ShouldSkip(Document child)
    {
        return skipChildren;
    }

    internal bool ProcessAction(RulerMode action)
    {
        switch (action)
        {
            case RulerMode.Item0:
            case RulerMode.Item1:
                return true;
            case RulerMode.Item2:
                return false;
            default:
                // Only Item0, Item1 and Item2 are accepted; any other value from OnLeave throws
                // instead of being treated as continue.
                throw new System.InvalidOperationException("Unknown visitor action.");
        }
    }

    internal int IndexOf(IStyleHolder item)
    {
        return vmethod_10().method_10(item);
    }

    /// <summary>
    /// Walks upward from this node's parent and returns true when element is met on that chain,
    /// i.e. when element is above this node. Example: with A over B over C, C.IsAncestorOf(A) is
    /// true and A.IsAncestorOf(C) is false. Meeting this node again ends the walk with false.
    /// </summary>
    internal bool IsAncestorOf(Document element)
    {
        if (element == null)
        {
            throw new System.ArgumentNullException("Element");
        }

        Document node = __n53756e8604bd628b32d848d3();
        while (node != null)
        {
            if (node == this)
            {
                break;
            }

            if (node == element)
            {
                return true;
            }

            node = node.__n53756e8604bd628b32d848d3();
        }

        return false;
    }

    private Document InsertNode(Document newChild, Document reference, bool before)
    {
        if (reference != null && reference.__n53756e8604bd628b32d848d3() != this)
        {
            throw new System.ArgumentException("The reference object is not a child of this object.");
        }

        if (newChild == null)
        {
            throw new System.ArgumentException("Cannot insert a null object.");
        }

        if (newChild == this)
        {
            throw new System.ArgumentException("Cannot add a object to self.");
        }

        // Inserting a node that sits above this one would make it its own descendant and form a
        // cycle in the tree.
        if (IsAncestorOf(newChild))
        {
            throw new System.ArgumentException("The newChild is an ancestor of this object.");
        }

        if (newChild == reference)
        {
            throw new System.ArgumentException("Cannot add a object before/after itself.");
        }

        ElementBase document = GetContext2();
        if (newChild.GetContext2() != document)
        {
            throw new System.ArgumentException("The newChild was created from a different document than the one that created this Element.");
        }

        // Detaching first means a child moved within the same parent is removed before method_13
        // looks up the reference below, so the index reflects the order after removal.
        if (newChild.__n53756e8604bd628b32d848d3() != null)
        {
            newChild.__n53756e8604bd628b32d848d3().RemoveChild(newChild);
        }

        if (before)
        {
            if (reference != null)
            {
                // method_14 at the reference's own index shifts the reference one place on,
                // leaving newChild directly ahead of it.
                vmethod_10().method_14(vmethod_10().method_13(reference), newChild);
            }
            else
            {
                PlaceChild(newChild, LastChild());
            }
        }
        else if (reference != null)
        {
            // Placing at the next sibling's index puts newChild right after reference; when
            // reference is last, PlaceChild's last-index case appends after it instead.
            Document target = (Document)reference.GetNextSibling();
            if (target == null)
            {
                target = reference;
            }

            PlaceChild(newChild, target);
        }
        else
        {
            PlaceChild(newChild, LastChild());
        }

        // The parent link is set only after the collection holds the child, and only when every
        // check above has passed.
        newChild.SetParent(this);
        return newChild;
    }

    private void PlaceChild(Document newChild, Document reference)
    {
        if (newChild == null)
        {
            throw new System.ArgumentException("Cannot insert a null object.");
        }

        // A null reference means an empty parent here, so the child is appended at index
        // imethod_1.
        if (reference == null)
        {
            vmethod_10().method_14(vmethod_10().imethod_1(), newChild);
            return;
        }

        // The index is taken from the reference's own parent collection, while the insert goes
        // into this node's vmethod_10; InsertNode only passes children of this node.
        int index = reference.__n53756e8604bd628b32d848d3().vmethod_10().method_13(reference);
        // Children [a,b,c] with reference c give index 2, equal to 3-1, so x goes to 3: [a,b,c,x];
        // with reference b, x goes to 1: [a,x,b,c].
        if (index == reference.__n53756e8604bd628b32d848d3().vmethod_10().imethod_1() - 1)
        {
            vmethod_10().method_14(index + 1, newChild);
            return;
        }

        vmethod_10().method_14(index, newChild);
    }

    internal Document InsertBefore(Document newChild, Document reference)
    {
        return InsertNode(newChild, reference, before: true);
    }

    internal Document InsertAfter(Document newChild, Document reference)
    {
        return InsertNode(newChild, reference, before: false);
    }

    internal void RemoveFromParent()
    {
        if (__n53756e8604bd628b32d848d3() == null)
        {
            throw new System.InvalidOperationException("Cannot remove because there is no parent.");
        }

        __n53756e8604bd628b32d848d3().RemoveChild(this);
    }

    /// <summary>
    /// method_16 removes the child from the collection before SetParent(null) clears its link, and
    /// the detached child is returned so it can be inserted elsewhere.
    /// </summary>
    internal Document RemoveChild(Document oldChild)
    {
        if (oldChild == null)
        {
            throw new System.ArgumentNullException("oldChild");
        }

        if (oldChild.__n53756e8604bd628b32d848d3() != this)
        {
            throw new System.ArgumentException("This Element is not a parent of the old Child Element.");
        }

        vmethod_10().method_16(oldChild);
        oldChild.SetParent(null);
        return oldChild;
    }

    /// <summary>
    /// Any NodeKind2 value without an arm below falls to the default text instead of throwing.
    /// </summary>
    internal static string GetNodeTypeName(NodeKind2 kind)
    {
        return kind switch
        {
            NodeKind2.const_0 => "Document",
            NodeKind2.const_1 => "Section",
            NodeKind2.const_2 => "Body",
            NodeKind2.const_3 => "HeaderFooter",
            NodeKind2.const_4 => "Paragraph",
            NodeKind2.const_5 => "StructureDocumentTag",
            NodeKind2.const_6 => "StructureDocumentTagInline",
            NodeKind2.const_7 => "StructureDocumentTagRow",
            NodeKind2.const_8 => "StructureDocumentTagCell",
            NodeKind2.const_9 => "SDTBlockContent",
            NodeKind2.const_10 => "SDTInlineContent",
            NodeKind2.const_11 => "SDTRowContent",
            NodeKind2.const_12 => "SDTCellContent",
            NodeKind2.const_13 => "Table",
            NodeKind2.const_14 => "TableRow",
            NodeKind2.const_15 => "TableCell",
            NodeKind2.const_16 => "TextRange",
            NodeKind2.const_17 => "Picture",
            NodeKind2.const_18 => "Field",
            NodeKind2.const_19 => "FieldMark",
            NodeKind2.const_20 => "MergeField",
            NodeKind2.const_21 => "SeqField",
            NodeKind2.const_22 => "EmbededField",
            NodeKind2.const_23 => "ControlField",
            NodeKind2.const_24 => "TextFormField",
            NodeKind2.const_25 => "DropDownFormField",
            NodeKind2.const_26 => "CheckBox",
            NodeKind2.const_27 => "BookmarkStart",
            NodeKind2.const_28 => "BookmarkEnd",
            NodeKind2.const_31 => "Shape",
            NodeKind2.const_32 => "ShapeGroup",
            NodeKind2.const_33 => "ShapeLine",
            NodeKind2.const_34 => "ShapePath",
            NodeKind2.const_35 => "ShapeRect",
            NodeKind2.const_36 => "Comment",
            NodeKind2.const_37 => "Footnote",
            NodeKind2.const_38 => "TextBox",
            NodeKind2.const_39 => "Break",
            NodeKind2.const_40 => "Symbol",
            NodeKind2.const_41 => "TOC",
            NodeKind2.const_42 => "XmlParaItem",
            NodeKind2.const_43 => "Undefined",
            NodeKind2.const_44 => "CommentMark",
            NodeKind2.const_45 => "CommentEnd",
            NodeKind2.const_46 => "OleObject",
            NodeKind2.const_47 => "CustomXml",
            NodeKind2.const_48 => "SmartTag",
            NodeKind2.const_49 => "OfficeMath",
            NodeKind2.const_51 => "Ruby",
            _ => "Unknown document object type",
        };
    }
}
