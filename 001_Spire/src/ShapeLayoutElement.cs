internal class ShapeLayoutElement : ArchivableObject
{
    /// <summary>
    /// Anchor used with Tag and Category to pick the source shapes in ApplyLayout.
    /// </summary>
    internal AnchorType Direction;
    /// <summary>
    /// WidthMode selects what is measured on a source, and HeightMode selects what is assigned on a
    /// target; only Width, Height and FontSize have an effect in ApplySize.
    /// </summary>
    internal ShapeProperty WidthMode, HeightMode;
    /// <summary>
    /// NaN, positive infinity or a finite number parsed from the limit attribute; a nonzero value
    /// replaces the measured value when Mode is Fixed.
    /// </summary>
    internal float LimitValue;
    /// <summary>
    /// Built once and shared by all instances; each maps the attribute strings of one enum to and
    /// from its integer values.
    /// </summary>
    private static readonly AttributeNameSet AnchorTypeNames, AlignmentModeNames, NodeKindNames, ShapePropertyNames;
    /// <summary>
    /// Multiplier applied to every measured value, so the default of 1 leaves measurements
    /// unchanged.
    /// </summary>
    internal float Scale = 1f;
    /// <summary>
    /// Anchor used with Caption, Kind and HeightMode to pick the target shapes.
    /// </summary>
    internal AnchorType Alignment = AnchorType.None;
    /// <summary>
    /// Empty by default, and an empty name matches every item in CollectShapes.
    /// </summary>
    internal string Caption = "";
    internal AlignmentMode Mode = AlignmentMode.None;
    internal NodeKind3 Kind = NodeKind3.None;
    internal string Tag = "";
    internal NodeKind3 Category = NodeKind3.None;

    /// <summary>
    /// Fills the four name sets from fixed string arrays of 3, 4, 10 and 64 entries, in the order
    /// their enum values are looked up.
    /// </summary>
    static ShapeLayoutElement()
    {
        AnchorTypeNames = new AttributeNameSet(new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6) });
        AlignmentModeNames = new AttributeNameSet(new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6) });
        NodeKindNames = new AttributeNameSet(new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6) });
        ShapePropertyNames = new AttributeNameSet(new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), Spire.Presentation.Collections.TextLineFormatCollection.b("", 6) });
    }

    /// <summary>
    /// Field initializers run first, then ReadAttributes overwrites each field, so the initial
    /// values hold only until this call.
    /// </summary>
    internal ShapeLayoutElement(XmlElementNode element)
    {
        ReadAttributes(element);
    }

    /// <summary>
    /// Each field is read with its own name set and a fallback; the enum fallbacks are 2 for
    /// Alignment and Direction, 3 for Mode, 0 for Kind and Category, and -1 for both size modes.
    /// </summary>
    internal override void ReadAttributes(XmlElementNode element)
    {
        Scale = element.__n4b227777d4dd1fc61c6f884f(Spire.Presentation.Collections.TextLineFormatCollection.b("9\x007 $+\0328 57>0{80\0x07013*\0269!2!8Z_4k:-8#c0\x00&(9</\"?2001+{5\x003964!63?f\0032cczsy<,)>250972u\"74{+", 13), "9\x007 $+\0328 57>0", 1f);
        Alignment = (AnchorType)element.dck(AnchorTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zw8&95! \x0067$575 0!84\0017900\0x007 0!3+5Z_p0<?\0268\0324&0\x0734.@\x006 0,(sqrx,96Z|$,1,4|j*>07 0!2{+", 13), "9\x0079y6\x62969\0229pccc{,\x0016xx|\x0019)62.:\0379..}n%71 p?9$\x007 00 0pq!.}x>0!y&:", 2);
        Caption = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("Zw8&95! \x0067$575 0!84\0017900\0x007 0!3+5Z_p0<?\0268\0324&0\x0734.@\x006 0,(sqrx,96Z|$,1,4|j*>07 0!2{+", 13), "9\x0079y6\x62969\0229pccc{,\x0016xx|\x00y5<;<^p3\0069-=9$99a~C \x001+", "");
        Mode = (AlignmentMode)element.dck(AlignmentModeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("ZwP3577/{9=0020p 4#8\x0066!78?[Z^0{6\x006:!8>8Z\r\x006&4!573p4$8=5+", 13), "9\x007 $+\0328 57>0", 3);
        Kind = (NodeKind3)element.dck(NodeKindNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Z\x007ppp $ :\x006&066Z^_p0!\x0019\0234=\0073+5Z_p0!\x00p{2$7577;41/{+", 13), "9\x007 $+\0328 57>0", 0);
        Direction = (AnchorType)element.dck(AnchorTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zw577 %!$57<<[_4k:-8#c0\x00&(9</\"?2001+{5\x003964!63?f\0032cczsy<,)>250972u\"74{~}#=)35)~|>-0=#jsrx\\621/|88-~/001=0#~,\x0012<591172u\"74{+", 13), "9\x007 $+\0328 57>0", 2);
        Tag = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("Z83 9'6-p \"78 0 0}[t\x006!!0850z]9\x006'%8\x005:p9:>tq5889p3p9pq1=|\0325=;p9/t_p_\"~+", 13), "9\x0079y6\x62969\0229pccc{,\x0016xx|\x00y5<;<^p3\0069-=9$99a~C \x001+", "");
        Category = (NodeKind3)element.dck(NodeKindNames, Spire.Presentation.Collections.TextLineFormatCollection.b("ZwP3577/{9=0020p:\0079,3\0007p4>[_]t\x006+:j+\"4!p35\0064,88{+", 13), "9\x007 $+\0328 57>0", 0);
        WidthMode = (ShapeProperty)element.dck(ShapePropertyNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zwp37%$!sPo6\0110=0wz\x006:!8>8z_3073s!5195+543s1\x006)40ps000p{~NN+", 13), "9\x007 $+\0328 57>0", -1);
        HeightMode = (ShapeProperty)element.dck(ShapePropertyNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zwp37%$!sPo6\0110=0wz\x006:!8>8z_3073s!5195+543s1\x006)40ps000p{~NN+", 13), "9\x007 $+\0328 57>0", -1);
        // The limit is read as text, because two special words are allowed alongside a number.
        string limit = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("Zw&*&sqq.:9\"/?<56;=>7{\"/!0w Z_1ii-=98.cch35{,\x001$.!9p][p\x007.<v<[8y9yg", 13), "9\x0079y6\x62969\0229pccc{,\x0016xx|\x00y5<;<^p3\0069-=9$99a~C \x001+", Spire.Presentation.Collections.TextLineFormatCollection.b("9\x007 $+\0328 57>0{80\0x07013*\0269!2!8Z_4k:-8#c0\x00&(9</\"?2001+{5\x003964!63?f\0032cczsy<,)>250972u\"74{~}#=\x0045%72\x00|$\x0019!?:", 13));
        // Lowercasing lets the comparisons below match regardless of case.
        limit = limit.ToLower();
        if (limit == Spire.Presentation.Collections.TextLineFormatCollection.b(" uv+\u0019r2}+J:pc}\x001219\x00\b\x18ZX^FYs7yZq0\x7f0}Zpc}[3sqrx6%x\x006\x0371", 13))
        {
            LimitValue = float.NaN;
        }
        else if (limit == Spire.Presentation.Collections.TextLineFormatCollection.b("Zwp01\0264 7\x000?1!s029\x000s 16449]q\0267&0'3\0369\0309sz972u\"74{~}#=\x0045%72\x00|$\x0019!?:", 13))
        {
            LimitValue = float.PositiveInfinity;
        }
        else
        {
            LimitValue = (float)System.Xml.XmlConvert.ToDouble(limit);
        }
    }

    /// <summary>
    /// Writes each field back with the same name sets, passing the current value together with a
    /// default.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(XmlElementNode element)
    {
        element.dck(ShapePropertyNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zwp37%$!sPo6\0110=0wz\x006:!8>8z_3073s!5195+543s1\x006)40ps000p{~NN+", 10), "9\x007 $+\0328 57>0", (int)HeightMode, -1);
        element.dck(AnchorTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zw8&95! \x0067$575 0!84\0017900\0x007 0!3+5Z_p0<?\0268\0324&0\x0734.@\x006 0,(sqrx,96Z|$,1,4|j*>07 0!2{+", 10), "9\x0079y6\x62969\0229pccc{,\x0016xx|\x0019)62.:\0379..}n%71 p?9$\x007 00 0pq!.}x>0!y&:", (int)Alignment, -1);
        element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("Zw8&95! \x0067$575 0!84\0017900\0x007 0!3+5Z_p0<?\0268\0324&0\x0734.@\x006 0,(sqrx,96Z|$,1,4|j*>07 0!2{+", 10), "9\x0079y6\x62969\0229pccc{,\x0016xx|\x00y5<;<^p3\0069-=9$99a~C \x001+", Caption, "");
        element.dck(ShapePropertyNames, Spire.Presentation.Collections.TextLineFormatCollection.b(" e*-c\"3#421<97*7-8~ 8#9:_3\x006;2-9?!9(2j!'=2:-58={Zk3\0062-:5=5~Z__k9\0029 /`:>", 10), "9\x007 $+\0328 57>0", (int)WidthMode, -1);
        element.dck(AnchorTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zw577 %!$57<<[_4k:-8#c0\x00&(9</\"?2001+{5\x003964!63?f\0032cczsy<,)>250972u\"74{~}#=)35)~|>-0=#jsrx\\621/|88-~/001=0#~,\x0012<591172u\"74{+", 10), "9\x007 $+\0328 57>0", (int)Direction, -1);
        element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("Z83 9'6-p \"78 0 0}[t\x006!!0850z]9\x006'%8\x005:p9:>tq5889p3p9pq1=|\0325=;p9/t_p_\"~+", 10), "9\x0079y6\x62969\0229pccc{,\x0016xx|\x00y5<;<^p3\0069-=9$99a~C \x001+", Tag, "");
        element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("ZwP3577/{9=0020p:\0079,3\0007p4>[_]t\x006+:j+\"4!p35\0064,88{+", 10), "9\x007 $+\0328 57>0", Scale, 1f);
        element.dck(AlignmentModeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Z\x007ppp $ :\x006&066Z^_p0!\x0019\0234=\0073+5Z_p0!\x00p{2$7577;41/{+", 10), "9\x007 $+\0328 57>0", (int)Mode, 3);
        element.dck(NodeKindNames, Spire.Presentation.Collections.TextLineFormatCollection.b("ZwP3577/{9=0020zz [\x006$0/j*;c7#+5>\x00c0|\x00p{}8\0062!=/7p\x007 //|Q{+", 10), "9\x007 $+\0328 57>0", (int)Kind, -1);
        element.dck(NodeKindNames, Spire.Presentation.Collections.TextLineFormatCollection.b("Zwp37%$!sPo6\0110=0wz\x006:!8>8z_3073s!5195+543s1\x006)40ps000p{~NN+", 10), "9\x007 $+\0328 57>0", (int)Category, -1);
        // NaN and positive infinity cannot be written as numbers, so each one gets a fixed word
        // through SetAttribute; only finite limits go through the numeric path.
        if (float.IsNaN(LimitValue))
        {
            element.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b(" uv+\u0019r2}+J:pc}\x001219\x00\b\x18ZX^FYs7yZq0\x7f0}Zpc}[3sqrx6%x\x006\x0371", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("9\0079.2+\0276\x007\x006)\x001).0|p\0063<", 10));
        }
        else if (float.IsPositiveInfinity(LimitValue))
        {
            element.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b(" uv+\u0019r2}+J:pc}\x001219\x00\b\x18ZX^FYs7yZq0\x7f0}Zpc}[3sqrx6%x\x006\x0371", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
        }
        else
        {
            element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b(" uv+\u0019r2}+J:pc}\x001219\x00\b\x18ZX^FYs7yZq0\x7f0}Zpc}[3sqrx6%x\x006\x0371", 10), "", LimitValue, 0f);
        }
    }

    /// <summary>
    /// Target shapes are collected first. The node then registers an entry for the source side, and
    /// the source shapes are collected after that.
    /// </summary>
    internal void ApplyLayout(SmartArtNode node, DiagramContext context)
    {
        System.Collections.ArrayList targets = CollectShapes(Alignment, Caption, Kind, HeightMode, node, context);
        node.AddEntry(Direction, Tag, Category, WidthMode);
        System.Collections.ArrayList sources = CollectShapes(Direction, Tag, Category, WidthMode, node, context);
        // Collection has already run by this point, including any context.gmq calls inside
        // CollectShapes, so these side effects happen even when the rule was already applied to
        // this node.
        if (node.ContainsEntry(this))
        {
            return;
        }
        // Recording the rule here makes later calls on the same node return at the check above, so
        // the rule is applied once per node.
        node.entries.Add(this);
        // If either list is empty there is nothing to measure or nothing to size, so nothing
        // changes.
        if (sources.Count == 0 || targets.Count == 0)
        {
            return;
        }
        // With equal counts, each source feeds the target at the same index; for example, three
        // sources and three targets give three independent copies.
        if (sources.Count == targets.Count)
        {
            for (int index = 0; index < sources.Count; index++)
            {
                float size = ApplySize(WidthMode, node, (Spire.Presentation.Shape)sources[index], 0f, false);
                ApplySize(HeightMode, node, (Spire.Presentation.Shape)targets[index], size, true);
            }
        }
        else
        {
            // With unequal counts, only the first source is measured. For example, with two
            // sources and five targets, sources[0]'s value goes to all five targets and sources[1]
            // is ignored.
            float size = ApplySize(WidthMode, node, (Spire.Presentation.Shape)sources[0], 0f, false);
            for (int index = 0; index < targets.Count; index++)
            {
                ApplySize(HeightMode, node, (Spire.Presentation.Shape)targets[index], size, true);
            }
        }
    }

    /// <summary>
    /// Has two modes. With assign set it writes size into the chosen property and returns 0.
    /// Otherwise it reads the property and returns the value after the Fixed-limit and Scale
    /// adjustments.
    /// </summary>
    internal float ApplySize(ShapeProperty property, SmartArtNode node, Spire.Presentation.Shape shape, float size, bool assign)
    {
        float value = 0f;
        // A property other than the three cases leaves the shape untouched, and in read mode it
        // starts from 0.
        switch (property)
        {
            case ShapeProperty.Width:
                if (assign)
                {
                    shape.Width = size;
                }
                else
                {
                    value = shape.Width;
                }
                break;
            case ShapeProperty.Height:
                if (assign)
                {
                    shape.Height = size;
                }
                else
                {
                    value = shape.Height;
                }
                break;
            case ShapeProperty.FontSize:
                if (assign)
                {
                    // FontSize is set on the node as a whole rather than on the individual shape
                    // passed in.
                    node.SetFontHeight(size);
                }
                else
                {
                    // Reading uses the largest font height on the node, so the source shape
                    // argument is not consulted for FontSize.
                    value = node.GetMaxFontHeight();
                }
                break;
        }
        if (assign)
        {
            return 0f;
        }
        // A Fixed mode with a nonzero limit discards the measurement. For example, a measured
        // width of 100 with limit 40 and Scale 0.5 returns 20; without Fixed it returns 50.
        if (Mode == AlignmentMode.Fixed && LimitValue != 0f)
        {
            value = LimitValue;
        }
        value *= Scale;
        return value;
    }

    /// <summary>
    /// Returns one entry per matched item, in match order; each entry is resolved through
    /// FindShape.
    /// </summary>
    internal System.Collections.ArrayList CollectShapes(AnchorType anchor, string name, NodeKind3 kind, ShapeProperty property, SmartArtNode node, DiagramContext context)
    {
        System.Collections.ArrayList found = new System.Collections.ArrayList();
        // Any anchor other than Self uses only the first entry of node.afea, so the name and kind
        // arguments are ignored in that case.
        if (anchor != AnchorType.Self)
        {
            found.Add(node.afea[0]);
        }
        else
        {
            // For Self, every item in every child returned by node.afec() is checked against the
            // name.
            foreach (SmartArtNode child in node.afec())
            {
                foreach (ITextSource item in child.afea)
                {
                    if (item.agyw.asmx == name || name == "")
                    {
                        // The context.gmq call happens before the item is added, so each matched
                        // item is handed to the context only when kind is not None.
                        if (kind != NodeKind3.None)
                        {
                            context.gmq(item.agyw.asmw, kind, context.gmc);
                        }
                        found.Add(item);
                    }
                }
            }
        }
        // The second pass keeps the order and count of the found list, so index i here matches
        // item i there.
        System.Collections.ArrayList shapes = new System.Collections.ArrayList();
        foreach (ITextSource item in found)
        {
            Spire.Presentation.Shape shape = FindShape(context, item);
            shapes.Add(shape);
        }
        return shapes;
    }

    /// <summary>
    /// Walks context.gmc in order and returns the first child node whose ecn.asmx equals the
    /// source's agyw.asmx, under a candidate whose agyu equals the source's agyw.asmw.
    /// </summary>
    internal Spire.Presentation.Shape FindShape(DiagramContext context, ITextSource source)
    {
        foreach (ITextSource candidate in context.gmc)
        {
            // Hidden candidates are never matched, even when their identifiers agree.
            if (candidate.agyv == NodeKind.Hidden)
            {
                continue;
            }
            if (!(candidate.agyu == source.agyw.asmw))
            {
                continue;
            }
            // The owner is looked up only for a matching candidate; if none of its children match,
            // the scan moves on to later candidates.
            SmartArtNode owner = context.gmt(candidate);
            NodeSequence items = owner.GetChildNodes();
            foreach (NodeItem item in items)
            {
                if (item.ecn.asmx == source.agyw.asmx)
                {
                    return item;
                }
            }
        }
        return context;
    }
}
