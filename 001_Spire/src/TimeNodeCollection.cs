/*
 * Keeps an ordered list of ShapeGroup3 nodes under one owner node and edits the tree they form.
 * AddNewNode builds a TypedNode with three AnimationBehaviorElement parts, appends it to the
 * owner's Host list and numbers it by that list's count after the append. RemoveAndPromoteChildren
 * takes a node out of its parent's Host list, then either lifts its first child into the freed
 * slot or renumbers the later siblings. Both of these methods finish by calling fdg on the owner's
 * context.
 */
using System;
using System.Collections;
using Spire.Presentation;

internal class TimeNodeCollection : System.Collections.IEnumerable
{
    /// <summary>
    /// Add makes this node the parent of each node it appends.
    /// </summary>
    internal ShapeGroup3 owner;

    /// <summary>
    /// Untyped list; the indexer casts entries back to ShapeGroup3, so any other object stored here
    /// fails when read.
    /// </summary>
    internal System.Collections.ArrayList items = new ArrayList();

    internal TimeNodeCollection(ShapeGroup3 owner)
    {
        this.owner = owner;
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public ShapeGroup3 this[int index]
    {
        get
        {
            return ((ShapeGroup3)(this.items[index]));
        }
    }

    /// <summary>
    /// Sets parent before appending and returns the zero-based index that ArrayList.Add gives the
    /// new entry.
    /// </summary>
    internal int Add(ShapeGroup3 node)
    {
        node.parent = this.owner;
        return this.items.Add(node);
    }

    /// <summary>
    /// Removes the first equal entry; a node not in the list is ignored, and the node's parent is
    /// left unchanged.
    /// </summary>
    internal void Remove(ShapeGroup3 node)
    {
        this.items.Remove(node);
    }

    /// <summary>
    /// The owner must be a TypedNode, because it is cast to one for the constructor.
    /// </summary>
    public ShapeGroup3 AddNewNode()
    {
        ShapeGroup3 node = new TypedNode(((TypedNode)(this.owner)), this.owner.context);

        AnimationBehaviorElement element = new AnimationBehaviorElement(null);
        // Each element's RawValue holds a fresh upper-cased GUID, so every call yields distinct
        // values.
        element.RawValue = Spire.Presentation.Collections.AnimationEffectCollection.b("", 10) + System.Guid.NewGuid().ToString().ToUpper() + Spire.Presentation.Collections.AnimationEffectCollection.b("", 10);
        element.Kind = EffectKind7.Shape;
        element.FillSettings.gku = "";
        element.ChildNode = ((ExtensionElement)(this.owner.context.fci.CreateElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("", 10))));
        element.ChildNode.__nd4735e3a265e16eee03f5971();
        element.ActiveSlideTracker = new TextFrame2((IActiveSlide)null);
        node.frame = element;

        // The Behavior and Timing elements below both take this one name as LocalName, while each
        // keeps its own GUID in RawValue.
        String timingName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 10) + System.Guid.NewGuid().ToString().ToUpper() + Spire.Presentation.Collections.AnimationEffectCollection.b("", 10);
        element = new AnimationBehaviorElement(null);
        element.RawValue = Spire.Presentation.Collections.AnimationEffectCollection.b("", 10) + System.Guid.NewGuid().ToString().ToUpper() + Spire.Presentation.Collections.AnimationEffectCollection.b("", 10);
        element.Kind = EffectKind7.Behavior;
        element.LocalName = timingName;
        element.ChildNode = ((ExtensionElement)(this.owner.context.fci.CreateElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("", 10))));
        element.ChildNode.__nd4735e3a265e16eee03f5971();
        node.firstSlot.ehd = element;

        element = new AnimationBehaviorElement(null);
        element.RawValue = Spire.Presentation.Collections.AnimationEffectCollection.b("", 10) + System.Guid.NewGuid().ToString().ToUpper() + Spire.Presentation.Collections.AnimationEffectCollection.b("", 10);
        element.Kind = EffectKind7.Timing;
        element.LocalName = timingName;
        element.ChildNode = ((ExtensionElement)(this.owner.context.fci.CreateElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("", 10))));
        element.ChildNode.__nd4735e3a265e16eee03f5971();
        node.secondSlot.ehd = element;

        node.totalCount = this.owner.totalCount + 1;

        // The node is appended to the owner's Host list, not to items here. Position is read after
        // the append, so with two existing children the new node gets 3.
        this.owner.Host.items.Add(node);
        node.position = this.owner.Host.Count;

        this.owner.context.fdg();
        return node;
    }

    public void RemoveAt(int index)
    {
        // Valid indexes run from 0 to Count-1; with three items, either 3 or -1 throws.
        if (index < 0 || index > this.items.Count - 1)
        {
            throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8));
        }
        ShapeGroup3 node = ((ShapeGroup3)(this.items[index]));
        this.RemoveAndPromoteChildren(node);
    }

    /// <summary>
    /// node.parent must be set, because its Host list is searched whether or not the node has
    /// children.
    /// </summary>
    public void RemoveAndPromoteChildren(ShapeGroup3 node)
    {
        ShapeGroup3 promoted = null;
        // With children, the first child takes over the node's parent, position and totalCount.
        if (node.Host.Count > 0)
        {
            promoted = node.Host[0];
            promoted.parent = node.parent;
            promoted.position = node.position;
            promoted.totalCount = node.totalCount;
        }
        int index = node.parent.Host.items.IndexOf(node);
        node.parent.Host.items.Remove(node);
        if (promoted != null)
        {
            // The promoted child is inserted at the exact index the node held, which keeps sibling
            // order.
            node.parent.Host.items.Insert(index, promoted);
            int promotedIndex = node.Host.items.IndexOf(promoted);
            node.Host.items.RemoveAt(promotedIndex);
            // The remaining children move under the promoted one, each dropping one position to
            // close its gap. Children at 1, 2 and 3 leave the first promoted and the other two at
            // 1 and 2.
            foreach (ShapeGroup3 child in node.Host)
            {
                if (child != promoted)
                {
                    int newPosition = child.Position - 1;
                    child.Position = newPosition;
                    child.position = newPosition;
                    promoted.Host.Add(child);
                    child.parent = promoted;
                }
            }
        }
        else
        {
            // Without children, later siblings shift down, so removing position 2 of 1, 2, 3 turns
            // 3 into 2. The node has already left the list, so the loop never visits it.
            foreach (ShapeGroup3 sibling in node.parent.Host)
            {
                if (sibling.Position > node.Position)
                {
                    sibling.position = sibling.position - 1;
                }
            }
        }
        this.owner.context.fdg();
    }

    /// <summary>
    /// Matches on Position, not on list index, and returns the first hit in list order, or null.
    /// </summary>
    public ShapeGroup3 FindById(int id)
    {
        foreach (ShapeGroup3 node in this)
        {
            if (node.Position == id)
            {
                return node;
            }
        }
        return null;
    }

    public bool RemoveById(int id)
    {
        ShapeGroup3 node = FindById(id);
        if (node != null)
        {
            // Removal goes through the node's own Detach rather than through this list.
            node.Detach();
            return true;
        }
        return false;
    }

    /// <summary>
    /// This overwrites the position that AddNewNode already assigned before it called fdg.
    /// </summary>
    public ShapeGroup3 AddNewNodeAt(int position)
    {
        ShapeGroup3 node = AddNewNode();
        node.Position = position;
        return node;
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    public void CopyTo(System.Array array, int index)
    {
        this.items.CopyTo(array, index);
    }

    /// <summary>
    /// Reports no thread safety; SyncRoot returns the collection itself as the lock object.
    /// </summary>
    public bool IsSynchronized
    {
        get
        {
            return false;
        }
    }

    public object SyncRoot
    {
        get
        {
            return this;
        }
    }
}
