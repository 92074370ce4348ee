/*
 * Reads and writes an XML element holding one black-and-white mode attribute and five child slots:
 * a group, a fill chosen from six element kinds, an effect chosen from two kinds, a span and a
 * shape format. ReadXml walks the children once and sends each recognized local name, through a
 * lazily built name-to-index table, into its field. WriteXml emits the same fields back in a fixed
 * order, skipping null slots and the None mode. The fill and effect slots are ChoiceContainer
 * values carrying both an element name and a typed payload, so writing dispatches on the stored
 * name. A second path builds the model in code: WireCallbacks binds factory and setter delegates
 * to private methods, where the Create methods refuse to replace an occupied slot and the Assign
 * methods overwrite it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class ShapeStyleSerializer : ElementBase
{
    /// <summary>
    /// BlackWhiteMode.None is the reset value and also means "no attribute" when writing, so it
    /// round-trips as an absent attribute.
    /// </summary>
    private BlackWhiteMode blackWhiteMode;
    private GroupProperties group;
    /// <summary>
    /// Holds at most one of the six fill alternatives; a later fill replaces an earlier one,
    /// whether it comes from reading or from SetFill.
    /// </summary>
    private ChoiceContainer fill;
    /// <summary>
    /// Holds at most one of the two effect alternatives, with the same replace-on-repeat behaviour
    /// as fill.
    /// </summary>
    private ChoiceContainer effect;
    private TextSpanProperties span;
    private EffectFormat shape;
    /// <summary>
    /// These eight delegate fields stay null until WireCallbacks runs, so the matching public
    /// properties return null before that.
    /// </summary>
    private GroupProperties.GroupFactory groupFactory;
    private GroupProperties.GroupSetter groupSetter;
    private ChoiceContainer.ChangeHandler holderFactory;
    private ChoiceContainer.ChangeHandler holderAction;
    private TextSpanProperties.SpanFactory spanFactory;
    private TextSpanProperties.SpanSetter spanSetter;
    private ColorTransformSet.ColorFactory shapeFactory;
    private ColorTransformSet.ColorSetter shapeSetter;

    public ShapeStyleSerializer(XmlReader reader) : base(reader)
    {
    }

    public ShapeStyleSerializer()
    {
    }

    /// <summary>
    /// Consumes the current element, its attributes and its children, leaving each recognized child
    /// in its field and discarding unrecognized ones.
    /// </summary>
    protected override void ReadXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        // Attributes must be read while the reader is still on the start tag, before any Read
        // moves it to a child.
        ReadAttributes(reader);
        // An empty element has neither children nor an end tag, so entering the loop would read
        // past it into the parent's content.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Set after reader.Skip(), which already leaves the reader on the following node; calling
        // Read() again would silently drop that node.
        bool skipped = false;
        // When the last iteration skipped, the current node is handled without advancing, provided
        // the stream has not ended; otherwise Read() advances and stops the loop at end of input.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            // Nested descendants never reach this check with the same name, because recognized
            // children are consumed by their constructors and the rest by Skip.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                break;
            }

            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text, whitespace, comments and end tags of other elements are ignored without
                // skipping.
                continue;
            }

            string name = reader.LocalName;
            int index;
            if (name != null)
            {
                // The table is built on first use and cached in the static LookupTables, then
                // reused by every instance; its eleven keys map to cases 0 to 10 below.
                if (LookupTables.StringIndexTable123 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(11);
                    table.Add(TextLineFormatCollection.b("", 14), 0);
                    table.Add(TextLineFormatCollection.b("", 14), 1);
                    table.Add(TextLineFormatCollection.b("", 14), 2);
                    table.Add(TextLineFormatCollection.b("", 14), 3);
                    table.Add(TextLineFormatCollection.b("", 14), 4);
                    table.Add(TextLineFormatCollection.b("", 14), 5);
                    table.Add(TextLineFormatCollection.b("", 14), 6);
                    table.Add(TextLineFormatCollection.b("", 14), 7);
                    table.Add(TextLineFormatCollection.b("", 14), 8);
                    table.Add(TextLineFormatCollection.b("", 14), 9);
                    table.Add(TextLineFormatCollection.b("", 14), 10);
                    LookupTables.StringIndexTable123 = table;
                }

                // A name absent from the table falls through to reader.Skip() below, just as a
                // null name does.
                if (LookupTables.StringIndexTable123.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Each case builds the child from the reader and continues with
                            // skipped still false, so the next iteration calls Read(). A repeated
                            // child element simply overwrites the field.
                            group = new GroupProperties(reader);
                            continue;
                        case 1:
                            // Cases 1 to 6 all write the single fill field, so for example a
                            // second fill child of any kind replaces the first and only the last
                            // is kept.
                            fill = ChoiceContainer.sof<BlipElement>(TextLineFormatCollection.b("", 14), new BlipElement(reader));
                            continue;
                        case 2:
                            fill = ChoiceContainer.sof<PatternFillElement>(TextLineFormatCollection.b("", 14), new PatternFillElement(reader));
                            continue;
                        case 3:
                            fill = ChoiceContainer.sof<ColorTransformElement>(TextLineFormatCollection.b("", 14), new ColorTransformElement(reader));
                            continue;
                        case 4:
                            fill = ChoiceContainer.sof<ParagraphProperties4>(TextLineFormatCollection.b("", 14), new ParagraphProperties4(reader));
                            continue;
                        case 5:
                            fill = ChoiceContainer.sof<AlphaElement>(TextLineFormatCollection.b("", 14), new AlphaElement(reader));
                            continue;
                        case 6:
                            fill = ChoiceContainer.sof<BlipProperties>(TextLineFormatCollection.b("", 14), new BlipProperties(reader));
                            continue;
                        case 7:
                            // Cases 7 and 8 share the effect field in the same way.
                            effect = ChoiceContainer.sof<OuterShadowProperties>(TextLineFormatCollection.b("", 14), new OuterShadowProperties(reader));
                            continue;
                        case 8:
                            effect = ChoiceContainer.sof<EffectListProperties>(TextLineFormatCollection.b("", 14), new EffectListProperties(reader));
                            continue;
                        case 9:
                            span = new TextSpanProperties(reader);
                            continue;
                        case 10:
                            shape = new EffectFormat(reader);
                            continue;
                    }
                }
            }

            // Skips the unrecognized element together with its whole subtree.
            reader.Skip();
            skipped = true;
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        // Walks every attribute of the current element; only the mode attribute is stored, and
        // other attributes are ignored.
        while (reader.MoveToNextAttribute())
        {
            // Attributes whose prefix matches this value are passed over before any name lookup.
            if (reader.Prefix == TextLineFormatCollection.b("", 8))
            {
                continue;
            }

            string name = __nc2356069e9d1e79ca9243781(reader);
            if (name == null)
            {
                // Attributes for which the helper yields no name are ignored.
                continue;
            }

            if (name == TextLineFormatCollection.b("", 8))
            {
                // A repeated mode attribute leaves the last parsed value in place.
                blackWhiteMode = ValueFormatter.apah(reader.Value);
            }
        }
        // Returns the reader to the element node; ReadXml's IsEmptyElement and local-name checks
        // depend on it, since on an attribute node IsEmptyElement reports false.
        reader.MoveToElement();
    }

    protected override void ResetState()
    {
        // Only the mode is reset here; the child slots are left as they are.
        blackWhiteMode = BlackWhiteMode.None;
    }

    /// <summary>
    /// Binds each factory and setter delegate to this instance; it must run before the delegate
    /// properties return anything but null.
    /// </summary>
    protected override void WireCallbacks()
    {
        groupFactory = new GroupProperties.GroupFactory(CreateGroup);
        groupSetter = new GroupProperties.GroupSetter(AssignGroup);
        holderFactory = new ChoiceContainer.ChangeHandler(CreateFill);
        holderAction = new ChoiceContainer.ChangeHandler(CreateEffect);
        spanFactory = new TextSpanProperties.SpanFactory(CreateSpan);
        spanSetter = new TextSpanProperties.SpanSetter(AssignSpan);
        shapeFactory = new ColorTransformSet.ColorFactory(CreateShape);
        shapeSetter = new ColorTransformSet.ColorSetter(AssignShape);
    }

    protected override void InitializeState()
    {
    }

    /// <summary>
    /// Writes the start tag, then the mode attribute, group, fill, effect, span and shape in that
    /// order, each only when set, then closes the element.
    /// </summary>
    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);

        if (blackWhiteMode != BlackWhiteMode.None)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 10), ValueFormatter.apah(blackWhiteMode));
        }

        if (group != null)
        {
            group.WriteXml(TextLineFormatCollection.b("", 10), writer, TextLineFormatCollection.b("", 10));
        }

        if (fill != null)
        {
            // The stored name both chooses the payload type below and becomes the local name of
            // the written element.
            string fillName = fill.sog();
            int index;
            if (fillName != null)
            {
                if (LookupTables.StringIndexTable124 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(6);
                    table.Add(TextLineFormatCollection.b("", 10), 0);
                    table.Add(TextLineFormatCollection.b("", 10), 1);
                    table.Add(TextLineFormatCollection.b("", 10), 2);
                    table.Add(TextLineFormatCollection.b("", 10), 3);
                    table.Add(TextLineFormatCollection.b("", 10), 4);
                    table.Add(TextLineFormatCollection.b("", 10), 5);
                    LookupTables.StringIndexTable124 = table;
                }

                // A fill whose name is not in the table writes nothing, and no error is raised.
                if (LookupTables.StringIndexTable124.TryGetValue(fillName, out index))
                {
                    switch (index)
                    {
                        case 0:
                            fill.soi<BlipElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.sog());
                            break;
                        case 1:
                            fill.soi<PatternFillElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.sog());
                            break;
                        case 2:
                            fill.soi<ColorTransformElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.sog());
                            break;
                        case 3:
                            // This payload type is written through WriteElement, not WriteXml.
                            fill.soi<ParagraphProperties4>().WriteElement(TextLineFormatCollection.b("", 10), writer, fill.sog());
                            break;
                        case 4:
                            fill.soi<AlphaElement>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.sog());
                            break;
                        case 5:
                            fill.soi<BlipProperties>().WriteXml(TextLineFormatCollection.b("", 10), writer, fill.sog());
                            break;
                    }
                }
            }
        }

        if (effect != null)
        {
            // An effect whose name matches neither branch is left out of the output without error.
            string effectName = effect.sog();
            if (effectName != null)
            {
                if (effectName == TextLineFormatCollection.b("", 10))
                {
                    effect.soi<OuterShadowProperties>().WriteXml(TextLineFormatCollection.b("", 10), writer, effect.sog());
                }
                else if (effectName == TextLineFormatCollection.b("", 10))
                {
                    effect.soi<EffectListProperties>().WriteXml(TextLineFormatCollection.b("", 10), writer, effect.sog());
                }
            }
        }

        if (span != null)
        {
            span.WriteXml(TextLineFormatCollection.b("", 10), writer, TextLineFormatCollection.b("", 10));
        }

        if (shape != null)
        {
            shape.WriteXml(TextLineFormatCollection.b("", 10), writer, TextLineFormatCollection.b("", 10));
        }

        writer.WriteEndElement();
    }

    public GroupProperties.GroupFactory GroupFactory
    {
        get { return groupFactory; }
    }

    public GroupProperties.GroupSetter GroupSetter
    {
        get { return groupSetter; }
    }

    /// <summary>
    /// Fails when a group already exists instead of replacing it; otherwise stores and returns a
    /// new empty group for the caller to fill in.
    /// </summary>
    private GroupProperties CreateGroup()
    {
        if (group != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 11));
        }
        group = new GroupProperties();
        return group;
    }

    /// <summary>
    /// Overwrites without checks; assigning null removes the group from later output.
    /// </summary>
    private void AssignGroup(GroupProperties value)
    {
        group = value;
    }

    public TextSpanProperties.SpanFactory SpanFactory
    {
        get { return spanFactory; }
    }

    public TextSpanProperties.SpanSetter SpanSetter
    {
        get { return spanSetter; }
    }

    /// <summary>
    /// Like CreateGroup: throws if a span is present, otherwise creates, stores and returns it.
    /// </summary>
    private TextSpanProperties CreateSpan()
    {
        if (span != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 12));
        }
        span = new TextSpanProperties();
        return span;
    }

    private void AssignSpan(TextSpanProperties value)
    {
        span = value;
    }

    public ColorTransformSet.ColorFactory ShapeFactory
    {
        get { return shapeFactory; }
    }

    public ColorTransformSet.ColorSetter ShapeSetter
    {
        get { return shapeSetter; }
    }

    /// <summary>
    /// Creates an EffectFormat but hands it back typed as its ColorTransformSet base; an existing
    /// shape causes an exception.
    /// </summary>
    private ColorTransformSet CreateShape()
    {
        if (shape != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 3));
        }
        shape = new EffectFormat();
        return shape;
    }

    private void AssignShape(ColorTransformSet value)
    {
        // A ColorTransformSet that is not an EffectFormat throws InvalidCastException here, while
        // null passes the cast and clears the slot.
        shape = (EffectFormat)value;
    }

    /// <summary>
    /// Returns holderAction, the delegate bound to CreateEffect.
    /// </summary>
    public ChoiceContainer.ChangeHandler HolderFactory
    {
        get { return holderAction; }
    }

    /// <summary>
    /// The occupied-slot check comes before the name check, so with an effect present any name
    /// throws. With the slot empty, a name that matches neither branch, say "x", throws with "x"
    /// appended to the message; a null name contributes nothing to the message.
    /// </summary>
    private ChoiceContainer CreateEffect(string name)
    {
        if (effect != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 11));
        }

        if (name != null)
        {
            if (name == TextLineFormatCollection.b("", 11))
            {
                effect = ChoiceContainer.sof<OuterShadowProperties>(TextLineFormatCollection.b("", 11), new OuterShadowProperties());
                return effect;
            }

            if (name == TextLineFormatCollection.b("", 11))
            {
                effect = ChoiceContainer.sof<EffectListProperties>(TextLineFormatCollection.b("", 11), new EffectListProperties());
                return effect;
            }
        }

        throw new Exception(string.Concat(TextLineFormatCollection.b("", 11), name));
    }

    /// <summary>
    /// Returns holderFactory, the delegate bound to CreateFill.
    /// </summary>
    public ChoiceContainer.ChangeHandler HolderAction
    {
        get { return holderFactory; }
    }

    /// <summary>
    /// Same pattern as CreateEffect over the six fill kinds: throws if a fill is present, then
    /// builds an empty payload for a recognized name or throws with the name appended.
    /// </summary>
    private ChoiceContainer CreateFill(string name)
    {
        if (fill != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 3));
        }

        int index;
        if (name != null)
        {
            // This table is separate from the ones used by ReadXml and WriteXml, though it is
            // cached the same way on first use.
            if (LookupTables.StringIndexTable125 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(TextLineFormatCollection.b("", 3), 0);
                table.Add(TextLineFormatCollection.b("", 3), 1);
                table.Add(TextLineFormatCollection.b("", 3), 2);
                table.Add(TextLineFormatCollection.b("", 3), 3);
                table.Add(TextLineFormatCollection.b("", 3), 4);
                table.Add(TextLineFormatCollection.b("", 3), 5);
                LookupTables.StringIndexTable125 = table;
            }

            if (LookupTables.StringIndexTable125.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        fill = ChoiceContainer.sof<BlipElement>(TextLineFormatCollection.b("", 3), new BlipElement());
                        return fill;
                    case 1:
                        fill = ChoiceContainer.sof<PatternFillElement>(TextLineFormatCollection.b("", 3), new PatternFillElement());
                        return fill;
                    case 2:
                        fill = ChoiceContainer.sof<ColorTransformElement>(TextLineFormatCollection.b("", 3), new ColorTransformElement());
                        return fill;
                    case 3:
                        fill = ChoiceContainer.sof<ParagraphProperties4>(TextLineFormatCollection.b("", 3), new ParagraphProperties4());
                        return fill;
                    case 4:
                        fill = ChoiceContainer.sof<AlphaElement>(TextLineFormatCollection.b("", 3), new AlphaElement());
                        return fill;
                    case 5:
                        fill = ChoiceContainer.sof<BlipProperties>(TextLineFormatCollection.b("", 3), new BlipProperties());
                        return fill;
                }
            }
        }

        throw new Exception(string.Concat(TextLineFormatCollection.b("", 3), name));
    }

    public BlackWhiteMode BlackWhiteMode
    {
        get { return blackWhiteMode; }
    }

    /// <summary>
    /// Setting None suppresses the attribute on the next WriteXml.
    /// </summary>
    public void SetBlackWhiteMode(BlackWhiteMode value)
    {
        blackWhiteMode = value;
    }

    public GroupProperties Group
    {
        get { return group; }
    }

    public ChoiceContainer Fill
    {
        get { return fill; }
    }

    /// <summary>
    /// Accepts any container, including null; a container whose name is not one of the six fill
    /// names is kept but writes nothing.
    /// </summary>
    public void SetFill(ChoiceContainer value)
    {
        fill = value;
    }

    public ChoiceContainer Effect
    {
        get { return effect; }
    }

    /// <summary>
    /// Accepts any container; names other than the two effect names are dropped silently on write.
    /// </summary>
    public void SetEffect(ChoiceContainer value)
    {
        effect = value;
    }

    public TextSpanProperties Span
    {
        get { return span; }
    }

    /// <summary>
    /// Exposes the stored EffectFormat through its ColorTransformSet base type.
    /// </summary>
    public ColorTransformSet Shape
    {
        get { return shape; }
    }
}
