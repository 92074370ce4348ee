/*
 * Holds one sizing rule for a diagram layout. It reads its settings from an element node's
 * attributes, writes them back, and applies the rule by copying a measured size from one set of
 * shapes onto another. Reading fills the enum fields by looking attribute text up in four static
 * name tables, where a name's array position gives the enum value. At apply time, CollectShapes
 * gathers targets and references from a node and its children, and FindShape maps each entry to a
 * drawn shape. ResolveSize then reads a size from each reference and writes it to the matching
 * target.
 */
using System;
using System.Collections;
using System.Xml;
internal partial class ParagraphProperties2 : ElementBase2
{
    /// <summary>
    /// Together with Label and EndLevel, this selects the reference shapes whose size is measured;
    /// HorizontalAlignment, FontName and StartLevel select the target shapes instead.
    /// </summary>
    internal Level2 SecondaryAlignment;
    /// <summary>
    /// Property read from the reference shapes; SecondaryUnit is the property written on the
    /// targets. A value of -1 means no table entry matched when the node was read.
    /// </summary>
    internal ShapeProperty PrimaryUnit;
    internal ShapeProperty SecondaryUnit;
    /// <summary>
    /// NaN and PositiveInfinity act as markers for two special attribute strings; any other value
    /// is a parsed number. When nonzero and VerticalAnchorValue is None, ResolveSize uses it in
    /// place of the measured size.
    /// </summary>
    internal float LineHeight;
    /// <summary>
    /// Each table's array order fixes the integer value of its enum, so reordering entries changes
    /// how stored attributes map to enum members.
    /// </summary>
    private static readonly NamedIndexList LevelTable;
    private static readonly NamedIndexList RouteKindTable;
    private static readonly NamedIndexList AlignmentKindTable;
    private static readonly NamedIndexList ShapePropertyTable;
    /// <summary>
    /// Multiplier applied to every measured size; the default of 1 leaves sizes unchanged.
    /// </summary>
    internal float ScaleFactor = 1f;
    internal Level2 HorizontalAlignment = Level2.None;
    internal string FontName = "";
    internal RouteKind VerticalAnchorValue = RouteKind.LessOrEqual;
    internal AlignmentKind StartLevel = AlignmentKind.None;
    internal string Label = "";
    internal AlignmentKind EndLevel = AlignmentKind.None;

    /// <summary>
    /// Fills every field from the node at construction, so a new instance always reflects the
    /// node's attributes.
    /// </summary>
    internal ParagraphProperties2(ElementNode node)
    {
        __n6b86b273ff34fce19d6b804e(node);
    }

    /// <summary>
    /// Reads each setting with its own default. Table-backed reads return a table index that is
    /// cast straight to the enum, so the defaults are indexes: 2 is the last of the three level
    /// names and 3 the last of the four route names.
    /// </summary>
    internal override void __n6b86b273ff34fce19d6b804e(ElementNode node)
    {
        int key = 9;
        // When the attribute is absent, ScaleFactor stays 1, so a rule without it copies sizes
        // unscaled.
        ScaleFactor = node.__n4b227777d4dd1fc61c6f884f(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 1f);
        HorizontalAlignment = (Level2)node.dcg(LevelTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 2);
        FontName = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", "");
        VerticalAnchorValue = (RouteKind)node.dcg(RouteKindTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 3);
        StartLevel = (AlignmentKind)node.dcg(AlignmentKindTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 0);
        SecondaryAlignment = (Level2)node.dcg(LevelTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 2);
        Label = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", "");
        EndLevel = (AlignmentKind)node.dcg(AlignmentKindTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", 0);
        // A default of -1 matches no ShapeProperty case in ResolveSize, so a missing unit makes
        // reads return 0 and writes do nothing.
        PrimaryUnit = (ShapeProperty)node.dcg(ShapePropertyTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", -1);
        SecondaryUnit = (ShapeProperty)node.dcg(ShapePropertyTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", -1);
        // The default passed here is itself one of the strings compared below, so a missing
        // attribute lands in one of the two marker branches rather than reaching XmlConvert.
        string value = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        // Lowercasing first makes the two marker comparisons case-insensitive.
        value = value.ToLower();
        if (value == Spire.Presentation.Collections.TextLineFormatCollection.b("", key))
        {
            LineHeight = float.NaN;
        }
        else if (value == Spire.Presentation.Collections.TextLineFormatCollection.b("", key))
        {
            LineHeight = float.PositiveInfinity;
        }
        else
        {
            // XmlConvert parses with invariant culture, so a value such as "1.5" reads the same on
            // every locale; text that is not a number throws a FormatException.
            LineHeight = (float)System.Xml.XmlConvert.ToDouble(value);
        }
    }

    /// <summary>
    /// Writes every setting back, each with a default argument alongside its value. The order
    /// differs from the read order, which is harmless because each value goes to its own named
    /// attribute.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
    {
        int key = 17;
        node.dcg(ShapePropertyTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)SecondaryUnit, -1);
        node.dcg(LevelTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)HorizontalAlignment, -1);
        node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", FontName, "");
        node.dcg(ShapePropertyTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)PrimaryUnit, -1);
        node.dcg(LevelTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)SecondaryAlignment, -1);
        node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", Label, "");
        node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", ScaleFactor, 1f);
        node.dcg(RouteKindTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)VerticalAnchorValue, 3);
        node.dcg(AlignmentKindTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)StartLevel, -1);
        node.dcg(AlignmentKindTable, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", (int)EndLevel, -1);
        // Mirrors the read branches: the NaN and infinity markers are written back as their
        // special strings instead of as numbers, so a read followed by a write round-trips them.
        if (float.IsNaN(LineHeight))
        {
            node.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }
        else if (float.IsPositiveInfinity(LineHeight))
        {
            node.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }
        else
        {
            node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), "", LineHeight, 0f);
        }
    }

    /// <summary>
    /// Applies the rule to one diagram node: it measures each reference shape and writes that size
    /// onto a target shape.
    /// </summary>
    internal void __n5feceb66ffc86f38d952786c(SmartArtNode node, DiagramContext context)
    {
        System.Collections.ArrayList targets = CollectShapes(HorizontalAlignment, FontName, StartLevel, SecondaryUnit, node, context);
        // Called between the two collections, so anything it prepares on the node exists before
        // the reference shapes are gathered.
        node.EnsureEntry(SecondaryAlignment, Label, EndLevel, PrimaryUnit);
        System.Collections.ArrayList references = CollectShapes(SecondaryAlignment, Label, EndLevel, PrimaryUnit, node, context);
        // The instance is added to node.records only after this check, so a rule already reported
        // for the node is not applied a second time.
        if (node.ContainsEntry(this))
        {
            return;
        }
        node.records.Add(this);
        // The rule is recorded even when either list is empty, so a rule that found no shapes is
        // not retried on this node.
        if (references.Count == 0 || targets.Count == 0)
        {
            return;
        }
        // Equal counts pair shapes by position. For example, with three references of widths 10,
        // 20 and 30 and the Width unit, target i gets the width of reference i.
        if (references.Count == targets.Count)
        {
            for (int index = 0; index < references.Count; index++)
            {
                float size = ResolveSize(PrimaryUnit, node, (Spire.Presentation.Shape)references[index], 0f, false);
                ResolveSize(SecondaryUnit, node, (Spire.Presentation.Shape)targets[index], size, true);
            }
        }
        else
        {
            // With unequal counts, only the first reference is measured, and its size goes to
            // every target. With one reference of height 50 and four targets, all four get 50; any
            // extra references are ignored.
            float size = ResolveSize(PrimaryUnit, node, (Spire.Presentation.Shape)references[0], 0f, false);
            for (int index = 0; index < targets.Count; index++)
            {
                ResolveSize(SecondaryUnit, node, (Spire.Presentation.Shape)targets[index], size, true);
            }
        }
    }

    /// <summary>
    /// Works in two modes. When apply is false it reads the property and returns the adjusted size;
    /// when apply is true it writes size and returns 0.
    /// </summary>
    internal float ResolveSize(ShapeProperty property, SmartArtNode node, Spire.Presentation.Shape shape, float size, bool apply)
    {
        float value = 0f;
        switch (property)
        {
            case ShapeProperty.Height:
                if (apply)
                {
                    shape.Height = size;
                }
                else
                {
                    value = shape.Height;
                }
                break;
            // The font case works through the node rather than the passed shape: it reads the
            // node's largest font height or sets its font height.
            case ShapeProperty.PrimaryFontSize:
                if (apply)
                {
                    node.SetFontHeight(size);
                }
                else
                {
                    value = node.GetMaxFontHeight();
                }
                break;
            case ShapeProperty.Width:
                if (apply)
                {
                    shape.Width = size;
                }
                else
                {
                    value = shape.Width;
                }
                break;
        }
        // Write mode returns before the override and scaling below, so those adjustments touch
        // only measured values.
        if (apply)
        {
            return 0f;
        }
        // The override replaces the measurement entirely. With LineHeight 40, ScaleFactor 0.5 and
        // a reference width of 200, the result is 20, not 100.
        if (VerticalAnchorValue == RouteKind.None && LineHeight != 0f)
        {
            value = LineHeight;
        }
        // Applies in every read case, including a property with no matching case, which yields 0
        // times ScaleFactor, so 0 unless the override set a value.
        value *= ScaleFactor;
        return value;
    }

    /// <summary>
    /// Returns shapes in the same order as the entries gathered, which lets the apply step pair
    /// references and targets by index.
    /// </summary>
    internal System.Collections.ArrayList CollectShapes(Level2 level, string name, AlignmentKind kind, ShapeProperty property, SmartArtNode node, DiagramContext context)
    {
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        // Any level other than Children uses just the node's first pending entry, so the name and
        // kind filters below are not applied.
        if (level != Level2.Children)
        {
            elements.Add(node.pendingNodes[0]);
        }
        else
        {
            foreach (SmartArtNode child in node.afdw())
            {
                foreach (NodeData element in child.pendingNodes)
                {
                    // An empty name matches every entry; otherwise only entries whose agyq.asms
                    // equals the name are kept.
                    if (element.agyq.asms != name && name != "")
                    {
                        continue;
                    }
                    // The context.gmn call runs for each kept entry and happens before the entry
                    // is added to the list.
                    if (kind != AlignmentKind.None)
                    {
                        context.gmn(element.agyq.asmr, kind, context.glz);
                    }
                    elements.Add(element);
                }
            }
        }
        // Each gathered entry adds exactly one result, so the count of shapes always equals the
        // count of entries.
        System.Collections.ArrayList shapes = new System.Collections.ArrayList();
        foreach (NodeData element in elements)
        {
            Spire.Presentation.Shape shape = FindShape(context, element);
            shapes.Add(shape);
        }
        return shapes;
    }

    /// <summary>
    /// Searches context.glz for the entry a node belongs to, then scans that owner's linked nodes.
    /// The first match wins, so later duplicates with the same key are never returned.
    /// </summary>
    internal Spire.Presentation.Shape FindShape(DiagramContext context, NodeData element)
    {
        foreach (NodeData candidate in context.glz)
        {
            // Entries of kind ParentTransition are skipped, so only the remaining entries can
            // supply the owner.
            if (candidate.agyp == FrameKind.ParentTransition)
            {
                continue;
            }
            // A candidate qualifies only when its agyo equals the element's agyq.asmr.
            if (!(candidate.agyo == element.agyq.asmr))
            {
                continue;
            }
            SmartArtNode owner = context.gmq(candidate);
            NodeList linked = owner.GetLinkedNodes();
            // Within the owner, a shape matches when its ecj.asms equals the element's agyq.asms.
            foreach (Node shape in linked)
            {
                if (shape.ecj.asms == element.agyq.asms)
                {
                    return shape;
                }
            }
        }
        return context;
    }

    /// <summary>
    /// Builds the lookup tables once for the type. Their sizes bound the stored values: LevelTable
    /// has 3 names, RouteKindTable 4 and AlignmentKindTable 10.
    /// </summary>
    static ParagraphProperties2()
    {
        int key = 19;
        LevelTable = new NamedIndexList(new string[]
        {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key)
        });
        RouteKindTable = new NamedIndexList(new string[]
        {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key)
        });
        AlignmentKindTable = new NamedIndexList(new string[]
        {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key)
        });
        ShapePropertyTable = new NamedIndexList(new string[]
        {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", key)
        });
    }
}
