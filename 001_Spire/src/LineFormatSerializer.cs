/*
 * Reads and writes one XML element that carries four scalar attributes and up to six optional
 * child parts, each kept in a field. ReadXml first copies the attributes through ReadAttributes.
 * It then walks the element's children, maps each local name through a shared static name-to-index
 * table, and hands the reader to the matching child constructor. Three choice groups (fill, line,
 * shadow) each hold one of several alternative child types inside a ChoiceContainer, while
 * lineFormat, glow and effectFormat each hold a single child. WriteXml emits the non-default
 * attributes and then whichever children are set, and callers building a model get delegates that
 * create a part once or replace it.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The width, cap, compound and alignment fields use sentinel values (NaN, None, default) set by
/// ResetDefaults to mean absent, and WriteXml omits any attribute still holding its sentinel.
/// </summary>
internal class LineFormatSerializer : ElementBase
{
    /// <summary>
    /// Stored as the attribute's integer value divided by 12700; NaN marks it absent, so WriteXml
    /// leaves the attribute out.
    /// </summary>
    private double width;
    private LineCapStyle capStyle;
    /// <summary>
    /// Compared against default(ZOrder) in WriteXml, so the default enum member is never written
    /// out explicitly.
    /// </summary>
    private ZOrder compoundStyle;
    private PenAlignmentType alignment;
    /// <summary>
    /// fill, line and shadow each hold one alternative of a choice group (four, two and three child
    /// types in ReadXml); when the XML contains several members of one group, the last one read
    /// replaces the others.
    /// </summary>
    private ChoiceContainer fill;
    private ChoiceContainer line;
    private ChoiceContainer shadow;
    /// <summary>
    /// lineFormat and glow share the LineFormat type but are filled from different child names
    /// (indices 9 and 10) and written in separate steps.
    /// </summary>
    private LineFormat lineFormat;
    private LineFormat glow;
    private EffectFormat effectFormat;
    /// <summary>
    /// These delegates are bound to this instance's Create and Set methods by InitializeCallbacks;
    /// the public accessors return null until that has run.
    /// </summary>
    private ChoiceContainer.ChangeHandler fillFactory;
    private ChoiceContainer.ChangeHandler lineFactory;
    private ChoiceContainer.ChangeHandler shadowFactory;
    private LineFormat.ItemGetter lineFormatFactory;
    private LineFormat.ItemSetter lineFormatAssigner;
    private LineFormat.ItemGetter glowFactory;
    private LineFormat.ItemSetter glowAssigner;
    private ColorTransformSet.ColorFactory effectFormatFactory;
    private ColorTransformSet.ColorSetter effectFormatAssigner;

    /// <summary>
    /// Captures the element's local name before moving through attributes, then loops until the
    /// first EndElement with that name or until Read reports the end of input.
    /// </summary>
    protected override void ReadXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        this.ReadAttributes(reader);
        // An empty element has no children and no end tag, so after the attributes there is
        // nothing left to read and the child fields are left untouched.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // reader.Skip() already moves past the skipped subtree to the next node, so skipped
        // suppresses the next Read to avoid jumping over a sibling; at EOF Read is still called so
        // it returns false and ends the loop.
        bool skipped = false;
        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }

            // Returning here leaves the reader positioned on this element's end tag.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }

            skipped = false;
            // Text, whitespace and comments between the children are ignored.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            string str = reader.LocalName;
            int index;
            if (str == null)
            {
                reader.Skip();
                skipped = true;
                continue;
            }

            // The name-to-index table is built on the first child element seen and kept in a
            // static field shared by every instance; indices 0–3 select fill, 4–5 line, 6–8
            // shadow, 9 lineFormat, 10 glow and 11 effectFormat, matching the switch below.
            if (LookupTables.StringIndexTable105 == null)
            {
                int capacity = 12;
                Dictionary<string, int> dictionary = new Dictionary<string, int>(capacity);
                dictionary.Add(TextLineFormatCollection.b("", 10), 0);
                dictionary.Add(TextLineFormatCollection.b("", 10), 1);
                dictionary.Add(TextLineFormatCollection.b("", 10), 2);
                dictionary.Add(TextLineFormatCollection.b("", 10), 3);
                dictionary.Add(TextLineFormatCollection.b("", 10), 4);
                dictionary.Add(TextLineFormatCollection.b("", 10), 5);
                dictionary.Add(TextLineFormatCollection.b("", 10), 6);
                dictionary.Add(TextLineFormatCollection.b("", 10), 7);
                dictionary.Add(TextLineFormatCollection.b("", 10), 8);
                dictionary.Add(TextLineFormatCollection.b("", 10), 9);
                dictionary.Add(TextLineFormatCollection.b("", 10), 10);
                dictionary.Add(TextLineFormatCollection.b("", 10), 11);
                LookupTables.StringIndexTable105 = dictionary;
            }

            // An unknown child name is skipped whole, descendants included, rather than failing
            // the read.
            if (!LookupTables.StringIndexTable105.TryGetValue(str, out index))
            {
                reader.Skip();
                skipped = true;
                continue;
            }

            switch (index)
            {
                // Each case hands the positioned reader to the child's constructor; skipped stays
                // false, so the loop advances with Read after the constructor returns.
                case 0:
                    this.fill = ChoiceContainer.sof<BlipElement>(TextLineFormatCollection.b("", 10), new BlipElement(reader));
                    break;

                case 1:
                    this.fill = ChoiceContainer.sof<PatternFillElement>(TextLineFormatCollection.b("", 10), new PatternFillElement(reader));
                    break;

                case 2:
                    this.fill = ChoiceContainer.sof<ColorTransformElement>(TextLineFormatCollection.b("", 10), new ColorTransformElement(reader));
                    break;

                case 3:
                    this.fill = ChoiceContainer.sof<AlphaElement>(TextLineFormatCollection.b("", 10), new AlphaElement(reader));
                    break;

                case 4:
                    this.line = ChoiceContainer.sof<OutlineElement>(TextLineFormatCollection.b("", 10), new OutlineElement(reader));
                    break;

                case 5:
                    this.line = ChoiceContainer.sof<TextElement>(TextLineFormatCollection.b("", 10), new TextElement(reader));
                    break;

                case 6:
                    this.shadow = ChoiceContainer.sof<TintElement>(TextLineFormatCollection.b("", 10), new TintElement(reader));
                    break;

                case 7:
                    this.shadow = ChoiceContainer.sof<ShadowElement>(TextLineFormatCollection.b("", 10), new ShadowElement(reader));
                    break;

                case 8:
                    this.shadow = ChoiceContainer.sof<ShadowEffectElement>(TextLineFormatCollection.b("", 10), new ShadowEffectElement(reader));
                    break;

                case 9:
                    this.lineFormat = new LineFormat(reader);
                    break;

                case 10:
                    this.glow = new LineFormat(reader);
                    break;

                case 11:
                    this.effectFormat = new EffectFormat(reader);
                    break;

                // Only reached if the table held an index with no case; the element is then
                // skipped like an unknown name.
                default:
                    reader.Skip();
                    skipped = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Walks every attribute of the current element, ignores those whose prefix equals the excluded
    /// prefix string, and converts recognised names into fields; unrecognised names change nothing.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == TextLineFormatCollection.b("", 12))
            {
                continue;
            }

            // The helper's result is the name matched below; a null result skips the attribute.
            string str = __nc2356069e9d1e79ca9243781(reader);
            if (str == null)
            {
                continue;
            }

            if (str == TextLineFormatCollection.b("", 12))
            {
                // XmlConvert.ToInt64 throws on non-integer or out-of-range text, so a value such
                // as "1.5" aborts the read; 25400 becomes width 2.0.
                this.width = XmlConvert.ToInt64(reader.Value) / 12700.0;
            }
            else if (str == TextLineFormatCollection.b("", 12))
            {
                this.capStyle = LineCapConverter.etp(reader.Value);
            }
            else if (str == TextLineFormatCollection.b("", 12))
            {
                this.compoundStyle = CompoundStyleConverter.awyr(reader.Value);
            }
            else if (str == TextLineFormatCollection.b("", 12))
            {
                this.alignment = PenAlignmentConverter.ahjr(reader.Value);
            }
        }
        // Returns the reader from the last attribute to the element node; without this,
        // IsEmptyElement in ReadXml would be evaluated on an attribute and report false.
        reader.MoveToElement();
    }

    public LineFormatSerializer(XmlReader reader)
        : base(reader)
    {
    }

    public LineFormatSerializer()
    {
    }

    /// <summary>
    /// Restores the sentinels that WriteXml treats as absent; the child parts are not touched here.
    /// </summary>
    protected override void ResetDefaults()
    {
        this.width = double.NaN;
        this.capStyle = LineCapStyle.None;
        this.compoundStyle = default(ZOrder);
        this.alignment = PenAlignmentType.None;
    }

    /// <summary>
    /// Each delegate is bound to this instance, so a delegate handed out keeps creating or
    /// replacing parts on this object.
    /// </summary>
    protected override void InitializeCallbacks()
    {
        this.fillFactory = new ChoiceContainer.ChangeHandler(this.CreateFill);
        this.lineFactory = new ChoiceContainer.ChangeHandler(this.CreateLine);
        this.shadowFactory = new ChoiceContainer.ChangeHandler(this.CreateShadow);
        this.lineFormatFactory = new LineFormat.ItemGetter(this.CreateLineFormat);
        this.lineFormatAssigner = new LineFormat.ItemSetter(this.SetLineFormat);
        this.glowFactory = new LineFormat.ItemGetter(this.CreateGlow);
        this.glowAssigner = new LineFormat.ItemSetter(this.SetGlow);
        this.effectFormatFactory = new ColorTransformSet.ColorFactory(this.CreateEffectFormat);
        this.effectFormatAssigner = new ColorTransformSet.ColorSetter(this.SetEffectFormat);
    }

    protected override void PrepareState()
    {
    }

    /// <summary>
    /// All attributes are written before any child element, because XmlWriter rejects attributes
    /// once element content has started; children then follow in the fixed order fill, line,
    /// shadow, lineFormat, glow, effectFormat, whatever order they were read in.
    /// </summary>
    public override void WriteXml(string localName, XmlWriter writer, string ns)
    {
        writer.WriteStartElement(localName, ns, null);

        if (!double.IsNaN(this.width))
        {
            // Reverses the read scaling and rounds to the nearest integer: width 2.0 gives 25400,
            // and 1.00001 gives 12700.127, written as 12700.
            writer.WriteAttributeString(TextLineFormatCollection.b("", 17), XmlConvert.ToString((long)Math.Round(this.width * 12700.0)));
        }

        // Setting the cap style to None removes the attribute from the output, the same way NaN
        // does for width.
        if (this.capStyle != LineCapStyle.None)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 17), LineCapConverter.etp(this.capStyle));
        }

        if (this.compoundStyle != default(ZOrder))
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 17), CompoundStyleConverter.awyr(this.compoundStyle));
        }

        if (this.alignment != PenAlignmentType.None)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 17), PenAlignmentConverter.ahjr(this.alignment));
        }

        string str;
        // sog() supplies the tag that selects which alternative to unwrap with soi<T>(), and the
        // same value is passed as the namespace argument of the child's WriteXml; a container
        // whose sog() is null, or whose tag matches no branch, writes nothing.
        if (this.fill != null && (str = this.fill.sog()) != null)
        {
            if (str == TextLineFormatCollection.b("", 17))
            {
                this.fill.soi<BlipElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.fill.sog());
            }
            else if (str == TextLineFormatCollection.b("", 17))
            {
                this.fill.soi<PatternFillElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.fill.sog());
            }
            else if (str == TextLineFormatCollection.b("", 17))
            {
                this.fill.soi<ColorTransformElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.fill.sog());
            }
            else if (str == TextLineFormatCollection.b("", 17))
            {
                this.fill.soi<AlphaElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.fill.sog());
            }
        }

        string str2;
        // Same dispatch as for fill, over the two line alternatives.
        if (this.line != null && (str2 = this.line.sog()) != null)
        {
            if (str2 == TextLineFormatCollection.b("", 17))
            {
                this.line.soi<OutlineElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.line.sog());
            }
            else if (str2 == TextLineFormatCollection.b("", 17))
            {
                this.line.soi<TextElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.line.sog());
            }
        }

        string str3;
        // Same dispatch over the three shadow alternatives.
        if (this.shadow != null && (str3 = this.shadow.sog()) != null)
        {
            if (str3 == TextLineFormatCollection.b("", 17))
            {
                this.shadow.soi<TintElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.shadow.sog());
            }
            else if (str3 == TextLineFormatCollection.b("", 17))
            {
                this.shadow.soi<ShadowElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.shadow.sog());
            }
            else if (str3 == TextLineFormatCollection.b("", 17))
            {
                this.shadow.soi<ShadowEffectElement>().WriteXml(TextLineFormatCollection.b("", 17), writer, this.shadow.sog());
            }
        }

        // lineFormat, glow and effectFormat are written only when non-null, each under a fixed
        // name and namespace rather than one taken from a container.
        if (this.lineFormat != null)
        {
            this.lineFormat.WriteXml(TextLineFormatCollection.b("", 17), writer, TextLineFormatCollection.b("", 17));
        }

        if (this.glow != null)
        {
            this.glow.WriteXml(TextLineFormatCollection.b("", 17), writer, TextLineFormatCollection.b("", 17));
        }

        if (this.effectFormat != null)
        {
            this.effectFormat.WriteXml(TextLineFormatCollection.b("", 17), writer, TextLineFormatCollection.b("", 17));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Hands out the delegate rather than the part, so a caller can create the LineFormat later on
    /// this instance.
    /// </summary>
    public LineFormat.ItemGetter LineFormatFactory()
    {
        return this.lineFormatFactory;
    }

    public LineFormat.ItemSetter LineFormatAssigner()
    {
        return this.lineFormatAssigner;
    }

    /// <summary>
    /// Creates the part only once: a second call while lineFormat is set throws, so a caller must
    /// first clear it through the assigner by passing null.
    /// </summary>
    private LineFormat CreateLineFormat()
    {
        if (this.lineFormat != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 9));
        }
        this.lineFormat = new LineFormat();
        return this.lineFormat;
    }

    /// <summary>
    /// Replaces the part without any check; null removes it, so WriteXml omits it.
    /// </summary>
    private void SetLineFormat(LineFormat value)
    {
        this.lineFormat = value;
    }

    public LineFormat.ItemGetter GlowFactory()
    {
        return this.glowFactory;
    }

    public LineFormat.ItemSetter GlowAssigner()
    {
        return this.glowAssigner;
    }

    /// <summary>
    /// Same create-once rule as CreateLineFormat, applied to glow.
    /// </summary>
    private LineFormat CreateGlow()
    {
        if (this.glow != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 19));
        }
        this.glow = new LineFormat();
        return this.glow;
    }

    private void SetGlow(LineFormat value)
    {
        this.glow = value;
    }

    public ColorTransformSet.ColorFactory EffectFormatFactory()
    {
        return this.effectFormatFactory;
    }

    public ColorTransformSet.ColorSetter EffectFormatAssigner()
    {
        return this.effectFormatAssigner;
    }

    /// <summary>
    /// Same create-once rule; the new EffectFormat is returned typed as ColorTransformSet to fit
    /// the ColorFactory delegate.
    /// </summary>
    private ColorTransformSet CreateEffectFormat()
    {
        if (this.effectFormat != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 15));
        }
        this.effectFormat = new EffectFormat();
        return this.effectFormat;
    }

    private void SetEffectFormat(ColorTransformSet value)
    {
        // For a value that is not an EffectFormat the cast throws; null passes through and clears
        // the part.
        this.effectFormat = (EffectFormat) value;
    }

    public ChoiceContainer.ChangeHandler LineFactory()
    {
        return this.lineFactory;
    }

    /// <summary>
    /// Stores and returns the line alternative named by name; throws if line is already set, and
    /// throws with the name appended when name is null or matches neither alternative.
    /// </summary>
    private ChoiceContainer CreateLine(string name)
    {
        if (this.line != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 17));
        }

        // The name picks the alternative and the container is tagged with a fixed string, which
        // WriteXml later reads back through sog() to choose the branch.
        string str = name;
        if (str != null)
        {
            if (str == TextLineFormatCollection.b("", 17))
            {
                this.line = ChoiceContainer.sof<OutlineElement>(TextLineFormatCollection.b("", 17), new OutlineElement());
                return this.line;
            }
            if (str == TextLineFormatCollection.b("", 17))
            {
                this.line = ChoiceContainer.sof<TextElement>(TextLineFormatCollection.b("", 17), new TextElement());
                return this.line;
            }
        }
        throw new Exception(TextLineFormatCollection.b("", 17) + name);
    }

    public ChoiceContainer.ChangeHandler FillFactory()
    {
        return this.fillFactory;
    }

    /// <summary>
    /// Same scheme as CreateLine over the four fill alternatives; a null or unmatched name throws
    /// with the name appended to the message.
    /// </summary>
    private ChoiceContainer CreateFill(string name)
    {
        if (this.fill != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 15));
        }

        string str = name;
        if (str != null)
        {
            if (str == TextLineFormatCollection.b("", 15))
            {
                this.fill = ChoiceContainer.sof<BlipElement>(TextLineFormatCollection.b("", 15), new BlipElement());
                return this.fill;
            }
            if (str == TextLineFormatCollection.b("", 15))
            {
                this.fill = ChoiceContainer.sof<PatternFillElement>(TextLineFormatCollection.b("", 15), new PatternFillElement());
                return this.fill;
            }
            if (str == TextLineFormatCollection.b("", 15))
            {
                this.fill = ChoiceContainer.sof<ColorTransformElement>(TextLineFormatCollection.b("", 15), new ColorTransformElement());
                return this.fill;
            }
            if (str == TextLineFormatCollection.b("", 15))
            {
                this.fill = ChoiceContainer.sof<AlphaElement>(TextLineFormatCollection.b("", 15), new AlphaElement());
                return this.fill;
            }
        }
        throw new Exception(TextLineFormatCollection.b("", 15) + name);
    }

    public ChoiceContainer.ChangeHandler ShadowFactory()
    {
        return this.shadowFactory;
    }

    /// <summary>
    /// Same scheme over the three shadow alternatives, with the same create-once check.
    /// </summary>
    private ChoiceContainer CreateShadow(string name)
    {
        if (this.shadow != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 9));
        }

        string str = name;
        if (str != null)
        {
            if (str == TextLineFormatCollection.b("", 9))
            {
                this.shadow = ChoiceContainer.sof<TintElement>(TextLineFormatCollection.b("", 9), new TintElement());
                return this.shadow;
            }
            if (str == TextLineFormatCollection.b("", 9))
            {
                this.shadow = ChoiceContainer.sof<ShadowElement>(TextLineFormatCollection.b("", 9), new ShadowElement());
                return this.shadow;
            }
            if (str == TextLineFormatCollection.b("", 9))
            {
                this.shadow = ChoiceContainer.sof<ShadowEffectElement>(TextLineFormatCollection.b("", 9), new ShadowEffectElement());
                return this.shadow;
            }
        }
        throw new Exception(TextLineFormatCollection.b("", 9) + name);
    }

    /// <summary>
    /// NaN means the width attribute is absent.
    /// </summary>
    public double Width()
    {
        return this.width;
    }

    /// <summary>
    /// Passing double.NaN removes the attribute from the next WriteXml; any other value is scaled
    /// by 12700 and rounded on write.
    /// </summary>
    public void SetWidth(double value)
    {
        this.width = value;
    }

    public LineCapStyle CapStyle()
    {
        return this.capStyle;
    }

    public void SetCapStyle(LineCapStyle value)
    {
        this.capStyle = value;
    }

    internal ZOrder CompoundStyle()
    {
        return this.compoundStyle;
    }

    internal void SetCompoundStyle(ZOrder value)
    {
        this.compoundStyle = value;
    }

    public PenAlignmentType Alignment()
    {
        return this.alignment;
    }

    public void SetAlignment(PenAlignmentType value)
    {
        this.alignment = value;
    }

    public ChoiceContainer Fill()
    {
        return this.fill;
    }

    /// <summary>
    /// Replaces the fill container directly, bypassing the create-once check in CreateFill; null
    /// removes it from the output.
    /// </summary>
    public void SetFill(ChoiceContainer value)
    {
        this.fill = value;
    }

    public ChoiceContainer Line()
    {
        return this.line;
    }

    public void SetLine(ChoiceContainer value)
    {
        this.line = value;
    }

    public ChoiceContainer Shadow()
    {
        return this.shadow;
    }

    public void SetShadow(ChoiceContainer value)
    {
        this.shadow = value;
    }

    public LineFormat LineFormat()
    {
        return this.lineFormat;
    }

    public LineFormat Glow()
    {
        return this.glow;
    }

    /// <summary>
    /// Returns the stored EffectFormat typed as ColorTransformSet, or null when none was read or
    /// created.
    /// </summary>
    public ColorTransformSet EffectFormat()
    {
        return this.effectFormat;
    }
}
