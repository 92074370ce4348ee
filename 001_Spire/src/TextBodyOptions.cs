/*
 * Holds the attributes and up to four child elements of one XML element, reading them from an
 * XmlReader and writing them back through an XmlWriter. Reading puts three attributes into
 * rotation, wrapText and upright, and hands each recognised child element to a new EffectList or
 * sprᾐ built on the same reader. The factory and assigner delegates made in Prepare let other code
 * create or replace those children. WriteElement emits only attributes that differ from their
 * defaults and only children that are not null.
 */
using Spire.Presentation.Collections;

internal class TextBodyOptions : XmlElementBase2 {
    public const float DefaultRotation = 0f;
    public const bool DefaultAutoFit = false;
    public const bool DefaultRightToLeft = false;
    /// <summary>
    /// Holds the attribute value divided by 60000: 5400000 read from XML gives 90, and 90 is
    /// written back as 5400000.
    /// </summary>
    private float rotation;
    private bool wrapText;
    private bool upright;
    private EffectList effects;
    private sprᾐ paragraph;
    private EffectList outline;
    private sprᾐ shadow;
    /// <summary>
    /// The eight delegates below stay null until Prepare runs, so their matching properties return
    /// null before then.
    /// </summary>
    private EffectList.ChildFactory effectsFactory;
    private EffectList.ChildAssigner effectsAssigner;
    private sprᾐ.StyleFactory paragraphFactory;
    private sprᾐ.StyleAssigner paragraphAssigner;
    private EffectList.ChildFactory outlineFactory;
    private EffectList.ChildAssigner outlineAssigner;
    private sprᾐ.StyleFactory shadowFactory;
    private sprᾐ.StyleAssigner shadowAssigner;

    /// <summary>
    /// Keeps the element's local name so the loop can stop at its matching end tag. Attributes are
    /// read first, and a self-closing element returns at once because it has no children and no end
    /// tag.
    /// </summary>
    protected override void ReadElement(global::System.Xml.XmlReader reader) {
        string name = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
            return;

        bool skipped = false;
        string child;
        // After Skip the reader already sits on the next node, so skipped lets one pass bypass
        // Read and that node is not lost. The EOF check ends the loop if Skip reached the end of
        // input.
        while ((skipped && !reader.EOF) || reader.Read()) {
            if (reader.NodeType == global::System.Xml.XmlNodeType.EndElement && reader.LocalName == name)
                break;

            skipped = false;
            // Text, whitespace and comments between children are ignored.
            if (reader.NodeType != global::System.Xml.XmlNodeType.Element)
                continue;

            child = reader.LocalName;
            // Each recognised child is given the reader while it sits on the child's start tag. A
            // later element with the same name replaces the earlier object.
            if (child == TextLineFormatCollection.b("", 10)) {
                effects = new EffectList(reader);
            } else if (child == TextLineFormatCollection.b("", 10)) {
                paragraph = new sprᾐ(reader);
            } else if (child == TextLineFormatCollection.b("", 10)) {
                outline = new EffectList(reader);
            } else if (child == TextLineFormatCollection.b("", 10)) {
                shadow = new sprᾐ(reader);
            } else {
                reader.Skip();
                skipped = true;
            }
        }
    }

    /// <summary>
    /// Walks every attribute. The prefix test drops attributes with one prefix, and a null result
    /// from ᜂ drops the attribute before any name is compared.
    /// </summary>
    private void ReadAttributes(global::System.Xml.XmlReader reader) {
        string name;
        while (reader.MoveToNextAttribute()) {
            if (reader.Prefix == TextLineFormatCollection.b("", 7))
                continue;

            if ((name = ᜂ(reader)) == null)
                continue;

            // XmlConvert.ToInt32 throws on a value that is not a whole number, such as 1.5. The
            // integer is then divided by 60000 as a float.
            if (name == TextLineFormatCollection.b("", 7))
                rotation = global::System.Xml.XmlConvert.ToInt32(reader.Value) / 60000f;
            else if (name == TextLineFormatCollection.b("", 7))
                wrapText = global::System.Xml.XmlConvert.ToBoolean(reader.Value);
            else if (name == TextLineFormatCollection.b("", 7))
                upright = global::System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        // Moves the reader from the last attribute back to the element node, so ReadElement's
        // IsEmptyElement check and Read loop start from the element.
        reader.MoveToElement();
    }

    public TextBodyOptions(global::System.Xml.XmlReader _) : base(_) {

    }

    public TextBodyOptions() {
    }

    /// <summary>
    /// These are the values WriteElement leaves out, so an element holding only defaults is written
    /// with none of these attributes.
    /// </summary>
    protected override void ResetValues() {
        rotation = 0f;
        wrapText = false;
        upright = false;
    }

    protected override void Prepare() {
        effectsFactory = new EffectList.ChildFactory(CreateEffects);
        effectsAssigner = new EffectList.ChildAssigner(SetEffects);
        paragraphFactory = new sprᾐ.StyleFactory(CreateParagraph);
        paragraphAssigner = new sprᾐ.StyleAssigner(SetParagraph);
        outlineFactory = new EffectList.ChildFactory(CreateOutline);
        outlineAssigner = new EffectList.ChildAssigner(SetOutline);
        shadowFactory = new sprᾐ.StyleFactory(CreateShadow);
        shadowAssigner = new sprᾐ.StyleAssigner(SetShadow);
    }

    protected override void Complete() {
    }

    /// <summary>
    /// Attributes are written before any child element because XmlWriter does not accept an
    /// attribute once element content has begun. The children then follow in a fixed order:
    /// effects, paragraph, outline, shadow.
    /// </summary>
    public override void WriteElement(
            string prefix,
            global::System.Xml.XmlWriter writer,
            string localName) {

        writer.WriteStartElement(prefix, localName, null);
        // Multiplies by 60000 and rounds to an integer: 12.5 becomes 750000. Math.Round sends
        // halves to the even neighbour.
        if (rotation != 0f)
            writer.WriteAttributeString(TextLineFormatCollection.b("", 3), global::System.Xml.XmlConvert.ToString((int)global::System.Math.Round((double)(rotation * 60000f))));

        // False is the default, so it is left out.
        if (wrapText)
            writer.WriteAttributeString(TextLineFormatCollection.b("", 3), wrapText ? TextLineFormatCollection.b("", 3) : TextLineFormatCollection.b("", 3));

        if (upright)
            writer.WriteAttributeString(TextLineFormatCollection.b("", 3), upright ? TextLineFormatCollection.b("", 3) : TextLineFormatCollection.b("", 3));

        if (effects != null)
            effects.WriteElement(TextLineFormatCollection.b("", 3), writer, TextLineFormatCollection.b("", 3));

        if (paragraph != null)
            paragraph.WriteElement(TextLineFormatCollection.b("", 3), writer, TextLineFormatCollection.b("", 3));

        if (outline != null)
            outline.WriteElement(TextLineFormatCollection.b("", 3), writer, TextLineFormatCollection.b("", 3));

        if (shadow != null)
            shadow.WriteElement(TextLineFormatCollection.b("", 3), writer, TextLineFormatCollection.b("", 3));

        writer.WriteEndElement();
    }

    public delegate TextBodyOptions TextBodyFactory();

    public delegate void TextBodyHandler(TextBodyOptions _);

    public delegate void TextBodyCallback(TextBodyOptions _);

    public EffectList.ChildFactory EffectsFactory {
        get { return effectsFactory; }
    }

    public EffectList.ChildAssigner EffectsAssigner {
        get { return effectsAssigner; }
    }

    /// <summary>
    /// Each Create method throws when its child already exists and otherwise builds, stores and
    /// returns a new empty one. The Set methods replace the child with no check.
    /// </summary>
    private EffectList CreateEffects() {
        if (effects != null)
            throw new global::System.Exception(TextLineFormatCollection.b("", 17));

        effects = new EffectList();
        return effects;
    }

    /// <summary>
    /// Passing null removes the child, and WriteElement then leaves it out.
    /// </summary>
    private void SetEffects(EffectList _) {
        effects = _;
    }

    public sprᾐ.StyleFactory ParagraphFactory {
        get { return paragraphFactory; }
    }

    public sprᾐ.StyleAssigner ParagraphAssigner {
        get { return paragraphAssigner; }
    }

    private sprᾐ CreateParagraph() {
        if (paragraph != null)
            throw new global::System.Exception(TextLineFormatCollection.b("", 6));

        paragraph = new sprᾐ();
        return paragraph;
    }

    private void SetParagraph(sprᾐ _) {
        paragraph = _;
    }

    public EffectList.ChildFactory OutlineFactory {
        get { return outlineFactory; }
    }

    public EffectList.ChildAssigner OutlineAssigner {
        get { return outlineAssigner; }
    }

    private EffectList CreateOutline() {
        if (outline != null)
            throw new global::System.Exception(TextLineFormatCollection.b("", 11));

        outline = new EffectList();
        return outline;
    }

    private void SetOutline(EffectList _) {
        outline = _;
    }

    public sprᾐ.StyleFactory ShadowFactory {
        get { return shadowFactory; }
    }

    public sprᾐ.StyleAssigner ShadowAssigner {
        get { return shadowAssigner; }
    }

    private sprᾐ CreateShadow() {
        if (shadow != null)
            throw new global::System.Exception(TextLineFormatCollection.b("", 0));

        shadow = new sprᾐ();
        return shadow;
    }

    private void SetShadow(sprᾐ _) {
        shadow = _;
    }

    /// <summary>
    /// Any value is accepted. On output only the value times 60000, rounded to an integer, is kept.
    /// </summary>
    public float Rotation {
        get { return rotation; }
        set { rotation = value; }
    }

    public bool WrapText {
        get { return wrapText; }
        set { wrapText = value; }
    }

    public bool Upright {
        get { return upright; }
        set { upright = value; }
    }

    /// <summary>
    /// Read-only. These children change only through reading or through the factory and assigner
    /// delegates.
    /// </summary>
    public EffectList Effects {
        get { return effects; }
    }

    public sprᾐ Paragraph {
        get { return paragraph; }
    }

    public EffectList Outline {
        get { return outline; }
    }

    public sprᾐ Shadow {
        get { return shadow; }
    }
}
