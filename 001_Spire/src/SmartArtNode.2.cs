/*
 * Models one node of a SmartArt diagram tree, holding a parent link, a shared diagram context, a
 * text source and two extra text slots, and exposing them through the explicit ISmartArtNode
 * members. Sibling and tree walks go through the parent's afec() collection, which FillNodeList,
 * GetSiblingNodes, RemoveFromParent and the Position setter all read. ResolveNodeInfo picks the
 * text source whose kind the context's gmq accepts. Drawing gathers pending items and both slots'
 * items into one NodeSequence, draws them in that order, then calls DrawContent.
 */
using System;
using Spire.Presentation;
using System.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

partial class SmartArtNode : ShapeNode, Spire.Presentation.Diagrams.ISmartArtNode
{

    /// <summary>
    /// Set by the internal constructor to a NodeChildren bound to this node; the public constructor
    /// leaves it unset, so ChildNodes then returns null.
    /// </summary>
    private ISmartArtNodeCollection2 childNodes; 
    internal SmartArtNode parent;
    internal DiagramContext context;
    internal TextBodyParser TextProperties = new TextBodyParser((IActiveSlide)null); 
    internal ArrayList pendingNodes = new ArrayList();
    /// <summary>
    /// Level reports Depth minus one, so a Depth of 1 is Level 0.
    /// </summary>
    internal int Depth;
    internal int Index;
    internal ITextSource TextSource;
    internal NodeSlot primaryInfo;
    internal NodeSlot secondaryInfo;
    internal ShapeCollection Shapes = new ShapeCollection();
    public SmartArtNode()
    {
    }
    /// <summary>
    /// A_0 is the parent (null for a root). A_1 must be non-null, since its bpb builds the group
    /// shape.
    /// </summary>
    internal SmartArtNode(SmartArtNode A_0,DiagramContext A_1)
    {
        this.context = A_1;
        this.parent = A_0;
        this.primaryInfo = new NodeSlot(this);
        this.secondaryInfo = new NodeSlot(this);
        this.childNodes = new NodeChildren(this);
        this.Shapes.cax = new Spire.Presentation.GroupShape(this.context.bpb);

    }


    /// <summary>
    /// Checks in a fixed order: A_0 of None returns the own source outright, then the own source,
    /// the secondary slot and the primary slot are each tried with gmq, and the first accepted one
    /// wins.
    /// </summary>
    internal ITextSource ResolveNodeInfo(NodeKind3 A_0)
    {
        if (A_0 == NodeKind3.None)
        {
            return this.TextSource;
        }
        if (this.context.gmq(this.TextSource.agyv,A_0))
        {
            return this.TextSource;
        }
        // A null secondary source ends the search with null, so the primary slot is not consulted
        // in that case.
        if (this.secondaryInfo.aqhr == null)
        {
            return null;
        }
        if (this.context.gmq(this.secondaryInfo.aqhr.agyv, A_0))
        {
            return this.secondaryInfo.aqhr;
        }
        if (this.context.gmq(this.primaryInfo.aqhr.agyv,A_0))
        {
            return this.primaryInfo.aqhr;
        }
        return null;
    }



    /// <summary>
    /// Pool that FindEntry searches; ContainsEntry checks the separate entries list instead.
    /// </summary>
    internal NodeList nodeList = new NodeList();
    /// <summary>
    /// Adds all direct children before recursing into each, so a node with children A and B, where
    /// A has child A1, yields A, B, A1. A null list does nothing.
    /// </summary>
    internal void FillNodeList(ArrayList A_0)
    {
        if (A_0 != null)
        {
            foreach (SmartArtNode node_ in this.afec())
            {
                A_0.Add(node_);
            }
            foreach (SmartArtNode node_2 in this.afec())
            {
                node_2.FillNodeList(A_0);
            }
        }
    }
    /// <summary>
    /// A_0 of -1 gives earlier siblings nearest first, 0 gives every other sibling in order, 1
    /// gives later siblings in order, and any other value an empty list. With siblings A, B, C, D
    /// and this node C, -1 gives B, A.
    /// </summary>
    internal ArrayList GetSiblingNodes(int A_0)
    {
        if (this.parent == null)
        {
            return null;
        }
        ArrayList arraylist = new ArrayList();
        // If this node is not found among its parent's children, the position stays 0.
        int num = 0;
        for (int i = 0; i < this.parent.afec().Count; i++)
        {
            if ((object)this == (object)this.parent.afec()[i])
            {
                num = i;
                break;
            }
        }
        switch (A_0)
        {
            case -1:
                for (int j = num - 1; j >= 0; j--)
                {
                    arraylist.Add(this.parent.afec()[j]);
                }
                break;
            case 0:
                foreach (SmartArtNode node_ in this.parent.afec())
                {
                    if (this != node_)
                    {
                        arraylist.Add(node_);
                    }
                }
                break;
            case 1:
                for (int k = num + 1; k < this.parent.afec().Count; k++)
                {
                    arraylist.Add(this.parent.afec()[k]);
                }
                break;
        }
        return arraylist;
    }
    /// <summary>
    /// Returns the first pooled entry whose four fields all match; Caption uses string equality,
    /// not reference equality.
    /// </summary>
    private ShapeLayoutElement FindEntry(AnchorType A_0, string A_1, NodeKind3 A_2, ShapeProperty A_3)
    {
        ShapeLayoutElement result;
        foreach (ShapeLayoutElement entry in this.nodeList)
        {
            if (((A_0 == entry.Alignment) && (A_1 == entry.Caption)) && ((A_2 == entry.Kind) && (A_3 == entry.HeightMode)))
            {
                result = entry;
                return result;
            }
        }
        return null;
    }
    /// <summary>
    /// Matches by the same four fields rather than by reference, so an equal copy counts as
    /// present.
    /// </summary>
    internal bool ContainsEntry(ShapeLayoutElement A_0)
    {
        foreach (ShapeLayoutElement entry in this.entries)
        {
            if (((entry.Alignment == A_0.Alignment) && (entry.Caption == A_0.Caption)) && ((entry.HeightMode == A_0.HeightMode) && (entry.Kind == A_0.Kind)))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Acts only when nodeList holds a matching entry and no equal entry is already in entries.
    /// </summary>
    internal void AddEntry(AnchorType A_0, string A_1, NodeKind3 A_2, ShapeProperty A_3)
    {
        ShapeLayoutElement entry = this.FindEntry(A_0, A_1, A_2, A_3);
        if (entry != null)
        {
            if (!this.ContainsEntry(entry))
            {
                entry.__n5feceb66ffc86f38d952786c(this, this.context);
            }
        }
    }
    internal ArrayList items = new ArrayList();
    internal ArrayList entries = new ArrayList();


    Spire.Presentation.Diagrams.ISmartArtNodeCollection Spire.Presentation.Diagrams.ISmartArtNode.ChildNodes
    {
        get
        {
            return this.childNodes;
        }
    }

    Spire.Presentation.ITextFrameProperties Spire.Presentation.Diagrams.ISmartArtNode.TextFrame
    {
        get
        {
            return this.TextSource.agyy;
        }
        set
        {
            // The as cast stores null when value is not a TextBodyParser.
            this.TextSource.agyy = value as TextBodyParser;
        }
    }
    /// <summary>
    /// Order is pending items, then primary slot items, then secondary slot items, which is the
    /// order DrawNodes paints them.
    /// </summary>
    internal NodeSequence GetChildNodes()
    {
        ArrayList list = new ArrayList();
        foreach (NodeItem item in this.pendingNodes)
        {
            list.Add(item);
        }
        foreach (NodeItem item2 in this.primaryInfo.aqhs)
        {
            list.Add(item2);
        }
        foreach (NodeItem item3 in this.secondaryInfo.aqhs)
        {
            list.Add(item3);
        }
        return new NodeSequence(list);
    }
    internal void DrawNodes(Graphics2 A_0, PaintOptions2 A_1)
    {
        NodeSequence nodes = this.GetChildNodes();
        int i = 0;
        while (i < nodes.gbw())
        {
            nodes.gbw(i).Draw(A_0, A_1);
            i++;
        }
        this.DrawContent(A_0, A_1);
    }
    internal void DrawContent(Graphics2 A_0, PaintOptions2 A_1) {
        
    }

    /// <summary>
    /// Returns float.MinValue when the text body has no text ranges.
    /// </summary>
    internal float GetMaxFontHeight()
    {
        float num = float.MinValue;
        foreach (TextParagraph paragraph in this.__ne7f6c011776e8db7cd330b54().Paragraphs)
        {
            foreach (TextRange range in paragraph.TextRanges)
            {
                num = Math.Max(num, range.Format.FontHeight);
            }
        }
        return num;
    }

    internal void SetFontHeight(float A_0)
    {
        foreach (TextParagraph paragraph in this.__ne7f6c011776e8db7cd330b54().Paragraphs)
        {
            foreach (TextRange range in paragraph.TextRanges)
            {
                range.Format.FontHeight = A_0;
            }
        }
    }

    bool Spire.Presentation.Diagrams.ISmartArtNode.IsAssistant
    {
        get
        {
            return (this.TextSource.agyv == NodeKind.Assistant);
        }
        // Turning assistant status on is allowed only for the OrganizationChart layout and throws
        // otherwise; turning it off always sets the kind back to Node.
        set
        {
            if ((this.context.__n4e07408562bedb8b60ce05c1() != Spire.Presentation.Diagrams.SmartArtLayoutType.OrganizationChart) && value)
            {
                throw new Exception(TextLineFormatCollection.b("\x360f\x6067\x6490\x403b\x61a0\x4855\x610e\x5864\x630a\x497e\x6773\x4f06\x59a8\x5104\x6655\x4a70\x6638\x5569\x5633\x6523\x588b\x595e\x6101\x5b10\x5789", 4));
            }
            if (value)
            {
                this.TextSource.agyv = NodeKind.Assistant;
            }
            else
            {
                this.TextSource.agyv = NodeKind.Node;
            }
        }
    }



    /// <summary>
    /// Returns false for a root, which has no parent collection to remove from.
    /// </summary>
    internal bool RemoveFromParent()
    {
        if (this.parent != null)
        {
            this.parent.afec().RemoveNode(this);
            return true;
        }
        return false;
    }

    int Spire.Presentation.Diagrams.ISmartArtNode.Level
    {
        get
        {
            return (this.Depth - 1);
        }
    }

    int Spire.Presentation.Diagrams.ISmartArtNode.Position
    {
        get
        {
            return this.Index;
        }
        // Clamps the value to the last sibling index (negatives pass through), then adds one to
        // each sibling whose afed() lies from the new index up to, but not including, the old one.
        // Moving from 3 to 1 shifts siblings at 1 and 2 to 2 and 3; moving to a higher index
        // shifts none.
        set
        {
            int index = this.Index;
            int num2 = value;

            if ((this.parent.afec().Count - 1) < num2)
            {
                num2 = this.parent.afec().Count - 1;
            }
            foreach (SmartArtNode node_ in this.parent.afec())
            {
                if ((node_.afed() >= num2) && (node_.afed() < index))
                {
                    node_.Index++;
                }
            }
            this.Index = num2;
        }
    }



}
