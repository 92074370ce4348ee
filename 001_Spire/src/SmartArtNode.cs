using System;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Diagrams;

internal partial class SmartArtNode : ShapeNode, ISmartArtNode
{
    /// <summary>
    /// Backs the ISmartArtNode.ChildNodes property. The context constructor creates it with this
    /// node as its owner; the parameterless constructor leaves it null.
    /// </summary>
    private NodeCollection childNodes;
    /// <summary>
    /// Stored one higher than the public ISmartArtNode.Level, which subtracts 1, so a stored value
    /// of 1 reports as 0.
    /// </summary>
    internal int Level;
    /// <summary>
    /// Index among the parent's children, rearranged through the ISmartArtNode.Position setter.
    /// </summary>
    internal int Position;
    internal NodeData NodeData;
    internal NodeLink leftLink;
    internal NodeLink rightLink;
    internal SmartArtNode Parent;
    internal DiagramContext diagramContext;
    internal ActiveSlideWriter TextProperties = new ActiveSlideWriter((IActiveSlide)null);
    internal ArrayList childList = new ArrayList();
    internal ShapeCollection Shapes = new ShapeCollection();
    /// <summary>
    /// Candidates searched by FindEntry, whereas ContainsEntry compares against records.
    /// </summary>
    internal Column2 entries = new Column2();
    internal ArrayList pendingNodes = new ArrayList();
    internal ArrayList records = new ArrayList();

    public SmartArtNode()
    {
    }

    /// <summary>
    /// The context must be non-null, because its Owner is read to build the GroupShape that owns
    /// Shapes. Each node gets its own left and right links pointing back to itself.
    /// </summary>
    internal SmartArtNode(SmartArtNode parent, DiagramContext context)
    {
        this.diagramContext = context;
        this.Parent = parent;
        this.leftLink = new NodeLink(this);
        this.rightLink = new NodeLink(this);
        this.childNodes = new ChildNodeCollection((INodeOwner)this);
        this.Shapes.OwnerGroup = new GroupShape(this.diagramContext.Owner);
    }

    /// <summary>
    /// None returns this node's own NodeData unconditionally. Otherwise the own data is checked,
    /// then the right link's target, then the left link's target, and the first whose kind
    /// MatchesKind is returned. A null right target ends the search with null before the left link
    /// is consulted.
    /// </summary>
    internal NodeData FindSlot(AlignmentKind kind)
    {
        if (kind == AlignmentKind.None)
        {
            return this.NodeData;
        }
        if (this.diagramContext.MatchesKind(this.NodeData.Kind, kind))
        {
            return this.NodeData;
        }
        if (this.rightLink.Target == null)
        {
            return null;
        }
        if (this.diagramContext.MatchesKind(this.rightLink.Target.Kind, kind))
        {
            return this.rightLink.Target;
        }
        if (this.diagramContext.MatchesKind(this.leftLink.Target.Kind, kind))
        {
            return this.leftLink.Target;
        }
        return null;
    }

    /// <summary>
    /// Walks depth-first, adding each child's NodeData before the NodeData of that child's
    /// descendants.
    /// </summary>
    private void CollectElements(CellMargin margin, ArrayList result)
    {
        foreach (SmartArtNode child in this.GetChildNodes())
        {
            result.Add(child.NodeData);
            child.CollectElements(margin, result);
        }
    }

    /// <summary>
    /// Adds all direct children before recursing into each one. For children A and B, where A has
    /// child A1, the result is A, B, A1. A null list returns without doing any work.
    /// </summary>
    internal void CollectDescendants(ArrayList result)
    {
        if (result == null)
        {
            return;
        }
        foreach (SmartArtNode child in this.GetChildNodes())
        {
            result.Add(child);
        }
        foreach (SmartArtNode child in this.GetChildNodes())
        {
            child.CollectDescendants(result);
        }
    }

    /// <summary>
    /// Returns null for a root node. For siblings [A, B, C, D] with this node as C: -1 gives B, A
    /// (nearest first), 1 gives D, and 0 gives A, B, D. Any other direction returns an empty list.
    /// If this node is not found by reference, index stays 0.
    /// </summary>
    internal ArrayList GetSiblings(int direction)
    {
        if (this.Parent == null)
        {
            return null;
        }
        ArrayList list = new ArrayList();
        int index = 0;
        for (int i = 0; i < this.Parent.GetChildNodes().Count; i++)
        {
            if (object.ReferenceEquals(this, this.Parent.GetChildNodes()[i]))
            {
                index = i;
                break;
            }
        }
        switch (direction)
        {
            case -1:
                for (int i = index - 1; i >= 0; i--)
                {
                    list.Add(this.Parent.GetChildNodes()[i]);
                }
                break;

            case 0:
                foreach (SmartArtNode node in this.Parent.GetChildNodes())
                {
                    if (!object.ReferenceEquals(this, node))
                    {
                        list.Add(node);
                    }
                }
                break;

            case 1:
                for (int i = index + 1; i < this.Parent.GetChildNodes().Count; i++)
                {
                    list.Add(this.Parent.GetChildNodes()[i]);
                }
                break;
        }
        return list;
    }

    /// <summary>
    /// Returns the first entry matching all four fields, or null if none matches. Strings are
    /// compared by value.
    /// </summary>
    private ParagraphProperties2 FindEntry(Level2 alignment, string fontName, AlignmentKind startLevel, ShapeProperty unit)
    {
        foreach (ParagraphProperties2 entry in this.entries)
        {
            if (alignment == entry.HorizontalAlignment
                && fontName == entry.FontName
                && startLevel == entry.StartLevel
                && unit == entry.SecondaryUnit)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches field by field rather than by reference, so an equal copy in records counts as
    /// present.
    /// </summary>
    internal bool ContainsEntry(ParagraphProperties2 entry)
    {
        foreach (ParagraphProperties2 record in this.records)
        {
            if (record.HorizontalAlignment == entry.HorizontalAlignment
                && record.FontName == entry.FontName
                && record.StartLevel == entry.StartLevel
                && record.SecondaryUnit == entry.SecondaryUnit)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the matching entry only when one exists in entries and no equal record is already
    /// present. When nothing matches, this does nothing.
    /// </summary>
    internal void EnsureEntry(Level2 alignment, string fontName, AlignmentKind startLevel, ShapeProperty unit)
    {
        ParagraphProperties2 entry = this.FindEntry(alignment, fontName, startLevel, unit);
        if (entry == null)
        {
            return;
        }
        if (!this.ContainsEntry(entry))
        {
            entry.ApplyTo(this, this.diagramContext);
        }
    }

    ISmartArtNodeCollection ISmartArtNode.ChildNodes
    {
        get
        {
            return this.childNodes;
        }
    }

    /// <summary>
    /// The setter stores null if the value is not an ActiveSlideWriter, because of the `as` cast.
    /// </summary>
    ITextFrameProperties ISmartArtNode.TextFrame
    {
        get
        {
            return this.NodeData.TextFrame;
        }
        set
        {
            this.NodeData.TextFrame = value as ActiveSlideWriter;
        }
    }

    /// <summary>
    /// Concatenates childList, then the left link's nodes, then the right link's nodes. RenderNodes
    /// draws in this order, so later nodes are drawn over earlier ones.
    /// </summary>
    internal NodeList GetLinkedNodes()
    {
        ArrayList innerList = new ArrayList();
        foreach (Node node in this.childList)
        {
            innerList.Add(node);
        }
        foreach (Node node in this.leftLink.Nodes)
        {
            innerList.Add(node);
        }
        foreach (Node node in this.rightLink.Nodes)
        {
            innerList.Add(node);
        }
        return new NodeList(innerList);
    }

    internal void RenderNodes(RenderContext2 context, RenderContext4 context4)
    {
        NodeList nodes = this.GetLinkedNodes();
        for (int i = 0; i < nodes.GetCount(); i++)
        {
            nodes.GetItem(i).Draw(context, context4);
        }
        // Runs after every linked node has been drawn.
        this.RenderOverlay(context, context4);
    }

    internal void RenderOverlay(RenderContext2 context, RenderContext4 context4)
    {
    }

    /// <summary>
    /// Returns float.MinValue when the text frame has no text ranges.
    /// </summary>
    internal float GetMaxFontHeight()
    {
        float fontHeight = float.MinValue;
        foreach (TextParagraph textParagraph in this.GetTextFrame().Paragraphs)
        {
            foreach (TextRange range in textParagraph.TextRanges)
            {
                fontHeight = Math.Max(fontHeight, range.Format.FontHeight);
            }
        }
        return fontHeight;
    }

    /// <summary>
    /// Overwrites the font height of every range in every paragraph.
    /// </summary>
    internal void SetFontHeight(float fontHeight)
    {
        foreach (TextParagraph textParagraph in this.GetTextFrame().Paragraphs)
        {
            foreach (TextRange range in textParagraph.TextRanges)
            {
                range.Format.FontHeight = fontHeight;
            }
        }
    }

    bool ISmartArtNode.IsAssistant
    {
        get
        {
            // True only for Assistant. Setting false writes Normal regardless of the previous
            // kind.
            return (this.NodeData.Kind == FrameKind.Assistant);
        }
        set
        {
            if (this.diagramContext.GetLayoutType() != SmartArtLayoutType.OrganizationChart)
            {
                new Exception("No parts for the media stream were found.");
            }
            if (value)
            {
                this.NodeData.Kind = FrameKind.Assistant;
                return;
            }
            this.NodeData.Kind = FrameKind.Normal;
        }
    }

    /// <summary>
    /// Returns false for a root node. Otherwise it returns true once the parent's collection has
    /// been asked to remove this node; the outcome of that removal is not checked.
    /// </summary>
    internal bool RemoveFromParent()
    {
        if (this.Parent != null)
        {
            this.Parent.GetChildNodes().RemoveNode(this);
            return true;
        }
        return false;
    }

    int ISmartArtNode.Level
    {
        get
        {
            return (this.Level - 1);
        }
    }

    /// <summary>
    /// Requires a parent. The setter clamps the value to the last index, so with 4 children a value
    /// of 9 becomes 3. Siblings whose GetPosition lies in [new, old) move up by one, and then this
    /// node takes the new position. Example: moving the node at 3 to 1 shifts the nodes at 1 and 2
    /// to 2 and 3.
    /// </summary>
    int ISmartArtNode.Position
    {
        get
        {
            return this.Position;
        }
        set
        {
            int oldPosition = this.Position;
            int newPosition = value;
            if ((this.Parent.GetChildNodes().Count - 1) < value)
            {
                newPosition = this.Parent.GetChildNodes().Count - 1;
            }
            foreach (SmartArtNode node in this.Parent.GetChildNodes())
            {
                if (node.GetPosition() >= newPosition && node.GetPosition() < oldPosition)
                {
                    node.Position = node.Position + 1;
                }
            }
            this.Position = newPosition;
        }
    }
}
