/*
 * Builds a locked group shape from a tree of layout nodes and paints each member shape's style,
 * fill and line colors. The constructor creates the document from the serializer and takes its
 * first root node. It then flattens the tree into nodes, gathers layout items, hands each item's
 * shape to the group's shape collection and styles it; RefreshGroupStyles repeats that styling
 * later over the group's shapes. InitializeLayout sizes the root to the slide and runs the layout
 * passes. CollectShapeItems positions shapes, replacing a rotated frame by its bounding box and
 * moving its text into a separate rectangle. Colors come from named style lists and are picked per
 * shape by index: repeated, spread across the shapes, or swept out and back.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

internal class GroupedShapeBuilder
{
    private GroupShape group;

    /// <summary>
    /// Every node of the tree in pre-order without the groups-last rule, filled once in the
    /// constructor and searched by FindShapeByName.
    /// </summary>
    private readonly List<LayoutNode> nodes;

    private PresentationDocument document;

    private DiagramContext context;

    /// <summary>
    /// Lazy cache for TextBodies; null until its first call.
    /// </summary>
    private TextBodyCollection textBodies;

    /// <summary>
    /// Assigned only by InitializeLayout, from the slide's width and height.
    /// </summary>
    private Extent dimensions;

    private LayoutNode rootNode;

    public PresentationDocument Document()
    {
        return this.document;
    }

    public DiagramContext Slide()
    {
        return this.context;
    }

    public Extent Dimensions()
    {
        return this.dimensions;
    }

    public GroupShape Group()
    {
        return this.group;
    }

    /// <summary>
    /// The steps run in a fixed order: the document must exist before its first root node is read
    /// through aljo()[0], and shapeNode is added to that root's ehd() before the tree is flattened
    /// and the items are collected.
    /// </summary>
    public GroupedShapeBuilder(DiagramContext context, ColorStyleSerializer serializer, IShapeNode shapeNode)
    {
        this.context = context;
        this.document = (PresentationDocument)ShapeFactory.eih(this, (ArchivableObject)serializer, (ShapeFactory)null);
        this.Document().eih((LayoutNode)null, shapeNode);
        this.rootNode = this.document.aljo()[0];
        this.rootNode.ehd().Add(shapeNode);
        this.nodes = new List<LayoutNode>();
        GroupedShapeBuilder.CollectNodes(this.rootNode, this.nodes, false);
        this.group = new GroupShape(this.Slide().Slide.Shapes);
        GroupShapeLocking shapeLocking = this.group.ShapeLocking;
        // Chained assignment turns on all five lock flags of the group at once.
        shapeLocking.UngroupingProtection = (shapeLocking.ResizeProtection = (shapeLocking.RotationProtection = (shapeLocking.PositionProtection = (shapeLocking.GroupingProtection = true))));
        ShapeCollection shapes = this.group.Shapes;
        List<LayoutItem2> list = this.CollectLayoutItems();
        // index counts items in the sorted order and drives the per-shape color choice. The count
        // argument is read from shapes on each pass, after cba for the current item, rather than
        // taken from list.Count.
        int index = 0;
        foreach (LayoutItem2 current in list)
        {
            current.gog().SetParent(shapes);
            shapes.cba((Shape)current.gog());
            // The first node in ehd() supplies the text source when there is one; otherwise the
            // item's own node does.
            ITextSource source;
            if (current.gpb().ehd().Count > 0)
            {
                source = current.gpb().ehd()[0].efq();
            }
            else
            {
                source = current.gpb().efq();
            }
            this.ApplyShapeStyle(current, this.Slide().glt.pvu.awjs);
            this.ApplyColors(source, current, this.Slide().glu.gcc.aqia, index, shapes.Count);
            index++;
            // Items with no XML in agyx keep the colors ApplyColors just gave them.
            if (source.agyx == null)
            {
                continue;
            }
            XmlElementNode element = source.agyx;
            XmlElementNode colorNode = element.dck(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
            // A color node found by dck is parsed into a ColorFormat and replaces the fill color.
            // It runs after ApplyColors so that it takes precedence over the style list.
            if (colorNode != null)
            {
                ColorFormat colorFormat = new ColorFormat(context.Slide);
                colorFormat.bfad(colorNode, false);
                current.goh().edc().SolidColor.bfad(colorFormat);
            }
        }
    }

    /// <summary>
    /// Re-applies style and colors over the group's current shapes through the overload without a
    /// text source, so the XML line check and the theme fallback in ApplyColors are skipped. index
    /// advances only for entries whose item has a shape, while count is the full shapes.Count.
    /// </summary>
    public void RefreshGroupStyles()
    {
        int index = 0;
        ShapeCollection shapes = this.group.Shapes;
        IEnumerator enumerator = shapes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutNode node = (LayoutNode)enumerator.Current;
                if (node.ehf().gog() != null)
                {
                    this.ApplyShapeStyle(node.ehf(), this.Slide().glt.pvu.awjs);
                    this.ApplyColors(node.ehf(), this.Slide().glu.gcc.aqia, index, shapes.Count);
                    index++;
                }
            }
        }
        finally
        {
            // Does what foreach would do: it disposes the enumerator if it implements IDisposable,
            // even when styling throws.
            IDisposable disposable;
            if ((disposable = (enumerator as IDisposable)) != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Linear search of the pre-order node list built in the constructor. It returns the first node
    /// whose eft() equals name by ordinal string comparison, or null when none does.
    /// </summary>
    public LayoutNode FindShapeByName(string name)
    {
        foreach (LayoutNode current in this.nodes)
        {
            if (current.eft() == name)
            {
                return current;
            }
        }
        return null;
    }

    /// <summary>
    /// Flattens the tree with groups last, then walks it forward, or backward when the document
    /// mode is tvap, keeping only items that have a shape. goi stamps each kept item with its
    /// position in that walk before the sort. Example: nodes [R, A, B] where only A and B hold
    /// shapes give A=0, B=1 forward and B=0, A=1 backward.
    /// </summary>
    private List<LayoutItem2> CollectLayoutItems()
    {
        List<LayoutItem2> list = new List<LayoutItem2>();
        bool flag = this.Document().aljp() == DocumentMode.tvap;
        List<LayoutNode> list2 = new List<LayoutNode>();
        GroupedShapeBuilder.CollectNodes(this.rootNode, list2, true);
        int count = list2.Count;
        int num = 0;
        // The i >= 0 bound ends the backward walk; i < count ends the forward one.
        for (int i = flag ? count - 1 : 0; i < count && i >= 0; i += (flag ? -1 : 1))
        {
            LayoutItem2 item = list2[i].ehf();
            if (item.gog() != null)
            {
                list.Add(item);
                item.goi(num);
                num++;
            }
        }
        // Final order comes from LayoutItemComparer; the goi numbers still record walk order.
        list.Sort(new LayoutItem2.LayoutItemComparer());
        return list;
    }

    /// <summary>
    /// Pre-order walk: the node first, then its children. When groupsLast is true, children whose
    /// item reports goz() and whose ehi() is a GroupShape3 are visited in a second pass after their
    /// siblings, and this applies at every level. Example: children A, G, B, with G such a group,
    /// yield node, A's subtree, B's subtree, then G's subtree.
    /// </summary>
    private static void CollectNodes(LayoutNode node, List<LayoutNode> result, bool groupsLast)
    {
        result.Add(node);
        if (!groupsLast)
        {
            foreach (IShapeNode child in node.ega())
            {
                GroupedShapeBuilder.CollectNodes((LayoutNode)child, result, groupsLast);
            }
            return;
        }
        foreach (IShapeNode child in node.ega())
        {
            LayoutNode childNode = (LayoutNode)child;
            if (!(childNode.ehf().goz() && (childNode.ehi() is GroupShape3)))
            {
                GroupedShapeBuilder.CollectNodes(childNode, result, groupsLast);
            }
        }
        foreach (IShapeNode child in node.ega())
        {
            LayoutNode childNode = (LayoutNode)child;
            if (childNode.ehf().goz() && (childNode.ehi() is GroupShape3))
            {
                GroupedShapeBuilder.CollectNodes(childNode, result, groupsLast);
            }
        }
    }

    /// <summary>
    /// Sizes the root to the slide and runs the layout passes in order. ehp, ehv and the second
    /// aljv run only when ein reports true for the root and the new dimensions.
    /// </summary>
    public void InitializeLayout()
    {
        // dimensions is set first because the Width and Height properties and ein all read it.
        this.dimensions = new Extent((float)this.Slide().Width, (float)this.Slide().Height);
        this.rootNode.ehl();
        this.rootNode.eht(ShapeProperty.Width, this.Dimensions().asty());
        this.rootNode.eht(ShapeProperty.Height, this.Dimensions().astw());
        this.Document().eij();
        this.Document().aljv();
        if (this.rootNode.ehi().ein(this.rootNode, this.Dimensions()))
        {
            this.rootNode.ehp();
            this.rootNode.ehv();
            this.Document().aljv();
        }
        this.rootNode.ehn();
        this.rootNode.eho();
    }

    /// <summary>
    /// Both attach methods forward to the root's efp overloads; the builder keeps no copy of the
    /// argument.
    /// </summary>
    public void AttachTextBodies(TextBodyCollection bodies)
    {
        this.rootNode.efp(bodies);
    }

    public void AttachChild(ChildElement3 child)
    {
        this.rootNode.efp(child);
    }

    /// <summary>
    /// Built on the first call from the collector's TextBodyCollection, keeping only sources of
    /// kind tco or tch. Later calls return the same cached collection without rebuilding it.
    /// </summary>
    public TextBodyCollection TextBodies()
    {
        if (this.textBodies == null)
        {
            ShapeCollector collector = this.context.gmu().sbw.bbot.edh;
            TextBodyCollection source = (TextBodyCollection)collector.asmv(typeof(TextBodyCollection), null);
            this.textBodies = new TextBodyCollection();
            foreach (ITextSource textSource in source)
            {
                if (textSource.agyv == NodeKind.tco || textSource.agyv == NodeKind.tch)
                {
                    this.textBodies.Add(textSource);
                }
            }
        }
        return this.textBodies;
    }

    /// <summary>
    /// Gathers items from the whole tree in post-order, numbers them 0..n-1 in that order through
    /// goi, then sorts them with the item comparer.
    /// </summary>
    private List<LayoutItem2> CollectShapeItems(LayoutNode node)
    {
        List<LayoutItem2> list = new List<LayoutItem2>();
        this.CollectShapeItems(list, this.rootNode);
        int i = 0;
        while (i < list.Count)
        {
            list[i].goi(i);
            i++;
        }
        list.Sort(new LayoutItem2.LayoutItemComparer());
        return list;
    }

    /// <summary>
    /// Children are handled before the node itself, so descendants enter items first. Each node
    /// that has a shape gets a fresh ShapeStyle and a location offset by the slide's X and Y.
    /// </summary>
    private void CollectShapeItems(List<LayoutItem2> items, LayoutNode parent)
    {
        foreach (IShapeNode current in parent.ega())
        {
            LayoutNode node = (LayoutNode)current;
            this.CollectShapeItems(items, node);
            ShapeNode shapeNode = node.ehf().gog();
            if (shapeNode == null)
            {
                continue;
            }
            items.Add(node.ehf());
            shapeNode.brh = new ShapeStyle((IActiveSlide)shapeNode.Parent);
            PointF location = new PointF(this.Slide().X + (float)node.ehf().goj(), this.Slide().Y + (float)node.ehf().gol());
            // A zero angle writes the position and size straight into the geometry, with no
            // rotation math.
            if (node.ehf().goy() == 0d)
            {
                shapeNode.bpg.aiby(location.X);
                shapeNode.bpg.__n6b86b273ff34fce19d6b804e(location.Y);
                shapeNode.bpg.aicd((float)node.ehf().gop());
                shapeNode.bpg.aicc((float)node.ehf().goq());
                continue;
            }
            shapeNode.bpg.aibp((float)node.ehf().goy());
            // The angle read back from the geometry turns the frame about its centre, and the
            // axis-aligned box around the four turned corners becomes the stored frame. Example: a
            // 100x50 frame at (0,0) turned 90 degrees about (50,25) has corners spanning x 25..75
            // and y -25..75, so it is stored as (25,-25) with size 50x100.
            Matrix matrix = new Matrix();
            matrix.RotateAt(shapeNode.bpg.__n6b86b273ff34fce19d6b804e(), new PointF(location.X + (float)node.ehf().gop() / 2f, location.Y + (float)node.ehf().goq() / 2f));
            RectangleF rect = new RectangleF(location, new SizeF((float)node.ehf().gop(), (float)node.ehf().goq()));
            PointF[] array = new PointF[4];
            array[0] = new PointF(rect.Left, rect.Top);
            array[1] = new PointF(rect.Right, rect.Top);
            array[2] = new PointF(rect.Right, rect.Bottom);
            array[3] = new PointF(rect.Left, rect.Bottom);
            matrix.TransformPoints(array);
            float minX = array[0].X;
            float maxX = array[0].X;
            float minY = array[0].Y;
            float maxY = array[0].Y;
            // Starts at corner 1 because corner 0 already seeded the min and max values.
            int num3 = 1;
            while (num3 < array.Length)
            {
                if (minX > array[num3].X)
                {
                    minX = array[num3].X;
                }
                if (maxX < array[num3].X)
                {
                    maxX = array[num3].X;
                }
                if (minY > array[num3].Y)
                {
                    minY = array[num3].Y;
                }
                if (maxY < array[num3].Y)
                {
                    maxY = array[num3].Y;
                }
                num3++;
            }
            RectangleF rectangleF = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            shapeNode.bpg.aiby(rectangleF.X);
            shapeNode.bpg.__n6b86b273ff34fce19d6b804e(rectangleF.Y);
            shapeNode.bpg.aicd(rectangleF.Width);
            shapeNode.bpg.aicc(rectangleF.Height);
            // Text in a rotated shape is copied into a separate rectangle at the unturned location
            // and size, with no angle set on it. The original's paragraphs are then cleared, which
            // leaves the text only in the holder.
            TextShape2 textShape = shapeNode as TextShape2;
            if (textShape == null || textShape.__ne7f6c011776e8db7cd330b54() == null)
            {
                continue;
            }
            TextShape2 textHolder = new TextShape2(shapeNode.Slide);
            textHolder.bpg = new ShapeGeometry();
            textHolder.brm = new ShapeAdjustState();
            textHolder.ShapeType = ShapeType.Rectangle;
            textHolder.bpg.aiby(location.X);
            textHolder.bpg.__n6b86b273ff34fce19d6b804e(location.Y);
            textHolder.bpg.aicd((float)node.ehf().gop());
            textHolder.bpg.aicc((float)node.ehf().goq());
            // An empty text frame is appended first so the holder has a body for atol and atok to
            // copy into.
            textHolder.AppendTextFrame(string.Empty);
            (textHolder.__ne7f6c011776e8db7cd330b54() as TextBodyParser).atol(textShape.__ne7f6c011776e8db7cd330b54() as TextBodyParser);
            (textHolder.__ne7f6c011776e8db7cd330b54() as TextBodyParser).atok(textShape.__ne7f6c011776e8db7cd330b54() as TextBodyParser);
            textShape.__ne7f6c011776e8db7cd330b54().Paragraphs.Clear();
            LayoutItem2 textItem = new LayoutItem2(node);
            // gow(true) marks the extra item, which shares its node with the shape it came from.
            textItem.gow(true);
            textItem.goo((ShapeNode)textHolder);
            items.Add(textItem);
        }
    }

    /// <summary>
    /// Picks the text source the same way the constructor does and gives the shape a fresh
    /// ShapeStyle. With no style name, the source writes its own style into the shape; otherwise
    /// every matching named element in styleSource applies itself.
    /// </summary>
    private void ApplyShapeStyle(LayoutItem2 item, ElementSource styleSource)
    {
        ITextSource source;
        if (item.gpb().ehd().Count > 0)
        {
            source = item.gpb().ehd()[0].efq();
        }
        else
        {
            source = item.gpb().efq();
        }
        // The style name comes from the item's own node, even when source is its first child.
        string text = item.gpb().efq().agzd().asoh();
        item.gog().brh = new ShapeStyle((IActiveSlide)item.gog().Parent);
        if (string.IsNullOrEmpty(text))
        {
            source.agzf(item.gog().ShapeStyle);
            return;
        }
        // Every matching element is applied in turn, so a later match can overwrite an earlier
        // one.
        foreach (ArchivableObject entry in styleSource.edh)
        {
            ShapeTextElement element = entry as ShapeTextElement;
            if (element != null && element.alhm == text)
            {
                element.alhp(item.gog().brh);
            }
        }
    }

    /// <summary>
    /// Overload without a text source, so the steps that read XML are skipped.
    /// </summary>
    private void ApplyColors(LayoutItem2 item, GradientSpec gradient, int index, int count)
    {
        this.ApplyColors(null, item, gradient, index, count);
    }

    /// <summary>
    /// Fills and lines come from the first style element whose name matches, colored by index and
    /// count through ResolveColor. A transparent-white fill may then be replaced by a theme color
    /// named in the source's XML, and the goz and gpa flags can clear the fills at the end.
    /// </summary>
    private void ApplyColors(ITextSource source, LayoutItem2 item, GradientSpec gradient, int index, int count)
    {
        string styleName = item.gpb().efq().agzd().asoh();
        // edd() runs before any lookup, even when the style name is empty.
        item.goh().edd();
        if (!string.IsNullOrEmpty(styleName))
        {
            foreach (ArchivableObject entry in gradient.edh)
            {
                ShapeTextElement element = entry as ShapeTextElement;
                // Only the first element with this name is used; the break after its sections ends
                // the search.
                if (element == null || element.alhm != styleName)
                {
                    continue;
                }
                foreach (ColorSectionBase section in element.edh)
                {
                    // Sections that are neither fill lists nor line lists are skipped.
                    if (section.__n5feceb66ffc86f38d952786c() != ColorListKind.Fill && section.__n5feceb66ffc86f38d952786c() != ColorListKind.Line)
                    {
                        continue;
                    }
                    // A null color leaves the current fill or line unchanged.
                    ColorFormat color = this.ResolveColor(item.goh().Parent, section, section.GetOutcome(), index, count);
                    if (color == null)
                    {
                        continue;
                    }
                    switch (section.__n5feceb66ffc86f38d952786c())
                    {
                        case ColorListKind.Fill:
                            item.goh().edc().FillType = FillFormatType.Solid;
                            item.goh().edc().SolidColor.bfad(color);
                            break;
                        case ColorListKind.Line:
                            item.goh().__n6b86b273ff34fce19d6b804e().Style = TextLineStyle.Single;
                            // The line fill becomes solid when the XML holds a child whose first
                            // child matches the checked name. The solid line color is set
                            // afterwards whether that check matched or not.
                            if (source != null && source.agyx != null && source.agyx.ChildNodes.Count != 0)
                            {
                                foreach (XmlNode child in source.agyx.ChildNodes)
                                {
                                    if (child.Name == TextLineFormatCollection.b("", 7) && child.ChildNodes != null && child.ChildNodes[0].Name == TextLineFormatCollection.b("", 7))
                                    {
                                        item.goh().__n6b86b273ff34fce19d6b804e().FillFormat.FillType = FillFormatType.Solid;
                                    }
                                }
                            }
                            item.goh().__n6b86b273ff34fce19d6b804e().FillFormat.SolidFillColor.bfad(color);
                            break;
                        case ColorListKind.TextFill:
                            {
                                TextShape2 textShape = item.gog() as TextShape2;
                                if (textShape != null)
                                {
                                    foreach (TextParagraph paragraph in textShape.__ne7f6c011776e8db7cd330b54().Paragraphs)
                                    {
                                        foreach (TextRange range in paragraph.TextRanges)
                                        {
                                            item.goh().edc().FillType = FillFormatType.Solid;
                                            range.Fill.SolidColor.bfad(color);
                                        }
                                    }
                                }
                                break;
                            }
                    }
                }
                break;
            }
        }
        // Fallback for a fill that is still fully transparent white: a theme color named in nested
        // XML is resolved through the color scheme of the theme of Slide().Parent, but only when
        // the attribute is not empty.
        if (source != null && source.agyx != null && item.goh().edc().SolidColor.Color == Color.FromArgb(0, 255, 255, 255))
        {
            XmlElementNode element = source.agyx;
            XmlElementNode colorNode = element.dck(TextLineFormatCollection.b("", 7), TextLineFormatCollection.b("", 7));
            if (colorNode != null)
            {
                XmlElementNode schemeNode = colorNode.dck(TextLineFormatCollection.b("", 7), TextLineFormatCollection.b("", 7));
                if (schemeNode != null)
                {
                    string schemeColor = schemeNode.GetAttribute(TextLineFormatCollection.b("", 7));
                    Theme theme = this.Slide().Parent.Theme;
                    if (schemeColor != "")
                    {
                        item.goh().edc().SolidColor.bfad(theme.ColorScheme.beul(schemeColor));
                    }
                }
            }
        }
        // These flags run last so they override every color above: goz clears both fill and line,
        // and gpa clears the fill only.
        if (item.goz())
        {
            item.goh().edc().FillType = FillFormatType.None;
            item.goh().__n6b86b273ff34fce19d6b804e().FillFormat.FillType = FillFormatType.None;
        }
        if (item.gpa())
        {
            item.goh().edc().FillType = FillFormatType.None;
        }
    }

    /// <summary>
    /// Span and Cycle blend the first two formats when at least two exist, and otherwise cycle
    /// through the list. Repeat always cycles. Example for Repeat: index 5 with three formats picks
    /// 5 % 3 = 2. An empty list or any other mode returns null.
    /// </summary>
    private ColorFormat ResolveColor(ActiveSlide slide, ColorSectionBase section, ColorStopMode mode, int index, int count)
    {
        ColorFormat color = null;
        switch (mode)
        {
            case ColorStopMode.Span:
                if (section.GetColorFormats().Count > 1)
                {
                    color = this.InterpolateColor(slide, section.GetColorFormats()[0], section.GetColorFormats()[1], index, count);
                }
                else if (section.GetColorFormats().Count > 0)
                {
                    color = section.GetColorFormats()[index % section.GetColorFormats().Count];
                }
                break;
            case ColorStopMode.Cycle:
                if (section.GetColorFormats().Count > 1)
                {
                    color = this.InterpolateCycleColor(slide, section.GetColorFormats()[0], section.GetColorFormats()[1], index, count);
                }
                else if (section.GetColorFormats().Count > 0)
                {
                    color = section.GetColorFormats()[index % section.GetColorFormats().Count];
                }
                break;
            case ColorStopMode.Repeat:
                if (section.GetColorFormats().Count > 0)
                {
                    color = section.GetColorFormats()[index % section.GetColorFormats().Count];
                }
                break;
        }
        return color;
    }

    /// <summary>
    /// Blends the three components from ColorFormat.bfad linearly at ratio index/(count-1), with
    /// alpha blended separately. Example: index 1 of count 5 gives ratio 0.25, so the result is 75%
    /// of first and 25% of second. A count of 1 gives ratio 0, and a count of 0 returns first
    /// unchanged.
    /// </summary>
    private ColorFormat InterpolateColor(ActiveSlide slide, ColorFormat first, ColorFormat second, int index, int count)
    {
        if (count == 0)
        {
            return first;
        }
        // Both formats are resolved against the slide, and their channels are fractions that are
        // scaled by 255 and truncated at the end; for instance, 0.5 becomes 127.
        ColorFormat.axo from = first.bfad(slide, (ColorFormat.axo)null);
        ColorFormat.axo to = second.bfad(slide, (ColorFormat.axo)null);
        float fromHue = 0f;
        float fromSaturation = 0f;
        float fromLuminance = 0f;
        float toHue = 0f;
        float toSaturation = 0f;
        float toLuminance = 0f;
        ColorFormat.bfad(from.bfap, from.bfaq, from.bfar, out fromHue, out fromSaturation, out fromLuminance);
        ColorFormat.bfad(to.bfap, to.bfaq, to.bfar, out toHue, out toSaturation, out toLuminance);
        float ratio;
        if (count - 1 == 0)
        {
            ratio = 0f;
        }
        else
        {
            ratio = (float)index / (float)(count - 1);
        }
        float inverse = 1f - ratio;
        float hue = inverse * fromHue + ratio * toHue;
        float saturation = inverse * fromSaturation + ratio * toSaturation;
        float luminance = inverse * fromLuminance + ratio * toLuminance;
        ColorFormat.axo mixed = ColorFormat.bfac(hue, saturation, luminance);
        mixed.bfao = inverse * from.bfao + ratio * to.bfao;
        return new ColorFormat((IActiveSlide)null, Color.FromArgb((int)(mixed.bfao * 255f), (int)(mixed.bfap * 255f), (int)(mixed.bfaq * 255f), (int)(mixed.bfar * 255f)));
    }

    /// <summary>
    /// Builds ceil(count/2) blended steps and walks them out and back across the shapes. Example:
    /// count 5 gives three steps at ratios 0, 0.5 and 1, and the midpoint ceil(4/2) is 2. Indexes
    /// 0, 1, 2, 3 and 4 then read steps 0, 1, 2, 1 and 0, so the shapes sweep from first to second
    /// and back.
    /// </summary>
    private ColorFormat InterpolateCycleColor(ActiveSlide slide, ColorFormat first, ColorFormat second, int index, int count)
    {
        ColorFormat.axo from = first.bfad(slide, (ColorFormat.axo)null);
        ColorFormat.axo to = second.bfad(slide, (ColorFormat.axo)null);
        float fromHue = 0f;
        float fromSaturation = 0f;
        float fromLuminance = 0f;
        float toHue = 0f;
        float toSaturation = 0f;
        float toLuminance = 0f;
        ColorFormat.bfad(from.bfap, from.bfaq, from.bfar, out fromHue, out fromSaturation, out fromLuminance);
        ColorFormat.bfad(to.bfap, to.bfaq, to.bfar, out toHue, out toSaturation, out toLuminance);
        List<ColorFormat.axo> list = new List<ColorFormat.axo>();
        // flag is true from the middle index onward; those indexes read the list from the far end,
        // mirroring the first half.
        bool flag = index >= (int)Math.Ceiling((double)((float)(count - 1) / 2f));
        for (int i = 0; i < (int)Math.Ceiling((double)((float)count / 2f)); i++)
        {
            float ratio;
            if (count > 2)
            {
                // With count 2 or less there is a single step at ratio 0, so both shapes of a pair
                // get the first color.
                ratio = (float)(i / (Math.Ceiling((double)((float)count / 2f)) - 1d));
            }
            else
            {
                ratio = 0f;
            }
            float inverse = 1f - ratio;
            float hue = inverse * fromHue + ratio * toHue;
            float saturation = inverse * fromSaturation + ratio * toSaturation;
            float luminance = inverse * fromLuminance + ratio * toLuminance;
            list.Add(ColorFormat.bfac(hue, saturation, luminance));
        }
        ColorFormat.axo picked = flag ? list[count - (index + 1)] : list[index];
        return new ColorFormat((IActiveSlide)null, Color.FromArgb((int)(picked.bfao * 255f), (int)(picked.bfap * 255f), (int)(picked.bfaq * 255f), (int)(picked.bfar * 255f)));
    }
}
