/// <summary>
/// Models one XML element that is parsed from an XmlReader and written back through an XmlWriter:
/// up to four attributes, at most one content child chosen by element name from a fixed set of 41
/// names, an optional properties child and an optional extensions child. Parsing reads the
/// attributes first, then walks the children, looking each local name up in a lazily built static
/// table kept on sprⴙ and wrapping the parsed child with aab.ᜀ&lt;T&gt;. Writing emits only
/// attributes that differ from the defaults set in ᜂ(), then the content (dispatched by its stored
/// name through a second table), then properties, then extensions. CreateContent, CreateProperties
/// and CreateExtensions build empty children on demand through a third table and the delegates
/// bound in ᜀ(); each refuses to run when its slot is already filled.
/// </summary>
internal class sprⷺ : ef {
    /// <summary>
    /// Same value that ᜂ() gives enabled; the writer emits the enabled attribute only when the
    /// field differs from this.
    /// </summary>
    public const bool aack = true;

    /// <summary>
    /// Same value as the identifier sentinel: ᜂ() sets identifier to uint.MaxValue, and while it
    /// holds that value the writer omits the attribute.
    /// </summary>
    public const uint aacl = uint.MaxValue;

    /// <summary>
    /// Converted from attribute text by aoz.ᜀ on read and back to text by aoz.ᜀ on write; the
    /// writer omits the attribute while it equals aacy, the default that ᜂ() assigns.
    /// </summary>
    private apa kindValue;

    /// <summary>
    /// Defaults to true in ᜂ(). It is parsed with XmlConvert.ToBoolean, which accepts only the XML
    /// boolean forms such as "true", "false", "1" and "0" and throws FormatException for anything
    /// else.
    /// </summary>
    private bool enabled;

    /// <summary>
    /// Holds uint.MaxValue as the "not set" marker. Any value stored here other than that marker is
    /// written out in decimal.
    /// </summary>
    private uint identifier;

    /// <summary>
    /// Null means the attribute is absent. The reader copies the raw attribute text unchanged, and
    /// the writer emits it only when the field is not null.
    /// </summary>
    private string label;

    /// <summary>
    /// Holds at most one content child, wrapped in aab together with a name string. The reader
    /// assigns it on every recognised content child, so when several appear the last one wins;
    /// CreateContent instead throws if it is already set.
    /// </summary>
    private aab content;

    /// <summary>
    /// Filled by the reader, by CreateProperties through propertiesFactory, or replaced through
    /// propertiesSetter; written after the content child.
    /// </summary>
    private sprℓ properties;

    /// <summary>
    /// Stored as aum but handed out as sprᩍ; SetExtensions casts incoming values back to aum.
    /// </summary>
    private aum extensions;

    /// <summary>
    /// Bound to CreateContent by ᜀ(); until that method runs it stays null, and ᜋ() returns null.
    /// </summary>
    private aab.aac contentFactory;

    /// <summary>
    /// Bound to CreateProperties by ᜀ() and exposed through ᜆ(); null before ᜀ() runs.
    /// </summary>
    private sprℓ.ahs propertiesFactory;

    /// <summary>
    /// Bound to SetProperties by ᜀ() and exposed through ᜌ(); lets a caller replace or clear the
    /// properties child.
    /// </summary>
    private sprℓ.ahu propertiesSetter;

    /// <summary>
    /// Bound to CreateExtensions by ᜀ() and exposed through ᜉ().
    /// </summary>
    private sprᩍ.lo extensionsFactory;

    /// <summary>
    /// Bound to SetExtensions by ᜀ() and exposed through ᜇ().
    /// </summary>
    private sprᩍ.lp extensionsSetter;

    /// <summary>
    /// Default kind value, computed once in the static constructor by aoz.ᜀ; ᜂ() copies it into
    /// kindValue, and the writer compares against it to decide whether to emit that attribute.
    /// </summary>
    public static readonly apa aacy;

    /// <summary>
    /// Expects the reader to be positioned on this element's start tag. It consumes the attributes,
    /// then each child node, and returns on the matching end tag, on an empty element, or when the
    /// reader runs out of input.
    /// </summary>
    protected override void ᜀ(System.Xml.XmlReader reader) {
        // Captured before the reader moves on, because later on it sits on child nodes and this
        // name is the only way to recognise the closing tag.
        string elementName = reader.LocalName;
        // ReadAttributes finishes with MoveToElement, so the IsEmptyElement test below sees the
        // element node and not the last attribute.
        ReadAttributes(reader);
        // A self-closing element has no end tag; reading on from here would walk into the
        // following siblings, so the method stops.
        if (reader.IsEmptyElement) {
            return;
        }

        // reader.Skip() already leaves the reader on the node after the skipped subtree. When this
        // flag is set, the loop condition handles that node without calling Read, which would step
        // past it. For example, after an unknown child is skipped, its next sibling is handled on
        // the next pass instead of being jumped over.
        bool skipped = false;
        while ((skipped && !reader.EOF) || reader.Read()) {
            // The flag covers only one pass; a handled child or an ignored node leaves it false,
            // so the next pass calls Read again.
            skipped = false;
            // Only an end tag whose local name matches this element ends the loop; end tags of
            // children fall through to the element test below and are ignored.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName) {
                return;
            }

            // Text, whitespace, comments and other non-element nodes are ignored.
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                continue;
            }

            string childName = reader.LocalName;
            // The name-to-index table is built on first use and cached in a static field on sprⴙ,
            // so every instance shares it. Indices 0 to 40 select a content type, 41 the
            // properties child and 42 the extensions child.
            if (childName != null && sprⴙ.ᧄ == null) {
                global::System.Collections.Generic.Dictionary<string, int> @do = new global::System.Collections.Generic.Dictionary<string, int>(43);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 0);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 1);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 2);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 3);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 4);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 5);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 6);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 7);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 8);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 9);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 10);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 11);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 12);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 13);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 14);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 15);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 16);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 17);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 18);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 19);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 20);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 21);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 22);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 23);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 24);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 25);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 26);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 27);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 28);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 29);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 30);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 31);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 32);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 33);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 34);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 35);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 36);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 37);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 38);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 39);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 40);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 41);
                @do.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 42);
                sprⴙ.ᧄ = @do;
            }

            int index;
            // Unrecognised child names are skipped together with their whole subtree, and the flag
            // stops the loop from calling Read past the node that follows.
            if (childName == null || !sprⴙ.ᧄ.TryGetValue(childName, out index)) {
                reader.Skip();
                skipped = true;
                continue;
            }

            // Each content case builds the child from the reader and wraps it with aab.ᜀ<T> under
            // a fixed name. Several names share one type: indices 0, 1, 4, 14, 27 and 28 all build
            // dej, and 2, 3, 7, 9, 10, 13, 17, 25 and 36 all build sprⷕ. The wrapper keeps the
            // name, which the writer later uses to choose the type again.
            switch (index) {
            case 0:
                content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dej(reader));
                break;
            case 1:
                content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dej(reader));
                break;
            case 2:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 3:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 4:
                content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dej(reader));
                break;
            case 5:
                content = aab.ᜀ<dev>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dev(reader));
                break;
            case 6:
                content = aab.ᜀ<sprỐ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprỐ(reader));
                break;
            case 7:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 8:
                content = aab.ᜀ<sprỐ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprỐ(reader));
                break;
            case 9:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 10:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 11:
                content = aab.ᜀ<dev>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dev(reader));
                break;
            case 12:
                content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bhi(reader));
                break;
            case 13:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 14:
                content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dej(reader));
                break;
            case 15:
                content = aab.ᜀ<sprᥛ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprᥛ(reader));
                break;
            case 16:
                content = aab.ᜀ<sprⲋ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⲋ(reader));
                break;
            case 17:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 18:
                content = aab.ᜀ<cpc>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new cpc(reader));
                break;
            case 19:
                content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bhi(reader));
                break;
            case 20:
                content = aab.ᜀ<sprἥ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprἥ(reader));
                break;
            case 21:
                content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bhi(reader));
                break;
            case 22:
                content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bpw(reader));
                break;
            case 23:
                content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bpw(reader));
                break;
            case 24:
                content = aab.ᜀ<me>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new me(reader));
                break;
            case 25:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 26:
                content = aab.ᜀ<sprỞ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprỞ(reader));
                break;
            case 27:
                content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dej(reader));
                break;
            case 28:
                content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new dej(reader));
                break;
            case 29:
                content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bpw(reader));
                break;
            case 30:
                content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bpw(reader));
                break;
            case 31:
                content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bpw(reader));
                break;
            case 32:
                content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bhi(reader));
                break;
            case 33:
                content = aab.ᜀ<sprᝠ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprᝠ(reader));
                break;
            case 34:
                content = aab.ᜀ<sprἥ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprἥ(reader));
                break;
            case 35:
                content = aab.ᜀ<sprᲥ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprᲥ(reader));
                break;
            case 36:
                content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprⷕ(reader));
                break;
            case 37:
                content = aab.ᜀ<bps>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new bps(reader));
                break;
            case 38:
                content = aab.ᜀ<sprῬ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprῬ(reader));
                break;
            case 39:
                content = aab.ᜀ<cpc>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new cpc(reader));
                break;
            case 40:
                content = aab.ᜀ<sprᶹ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), new sprᶹ(reader));
                break;
            case 41:
                // Properties and extensions are stored directly without the aab wrapper; a
                // repeated child replaces the earlier one.
                properties = new sprℓ(reader);
                break;
            case 42:
                extensions = new aum(reader);
                break;
            // The table holds only 0 to 42, but skipping here still keeps the reader moving
            // forward if an index has no case.
            default:
                reader.Skip();
                skipped = true;
                break;
            }
        }
    }

    /// <summary>
    /// Walks every attribute on the current element and keeps only the recognised ones; attributes
    /// that match nothing are dropped and not kept for writing back.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlReader reader) {
        while (reader.MoveToNextAttribute()) {
            // Attributes with this prefix are passed over before any name lookup.
            if (reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)) {
                continue;
            }

            // The inherited ᜂ(reader) yields the name used for matching; a null result means the
            // attribute is ignored.
            string attributeName = ᜂ(reader);
            if (attributeName == null) {
                continue;
            }

            // Branches are tested in order and the first match wins, so each attribute sets at
            // most one field.
            if (attributeName == Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)) {
                kindValue = aoz.ᜀ(reader.Value);
            }
            else if (attributeName == Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)) {
                enabled = global::System.Xml.XmlConvert.ToBoolean(reader.Value);
            }
            else if (attributeName == Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)) {
                // The text is parsed as a 64-bit signed number and then narrowed to uint. Unless
                // the build enables overflow checking, the narrowing wraps: "-1" becomes
                // 4294967295, which equals the sentinel, so the writer then omits the attribute.
                identifier = (uint)global::System.Xml.XmlConvert.ToInt64(reader.Value);
            }
            else if (attributeName == Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)) {
                label = reader.Value;
            }
        }

        // Returns the reader from the last attribute to the element node, which the caller relies
        // on for IsEmptyElement and for Read to move into the children.
        reader.MoveToElement();
    }

    /// <summary>
    /// Builds the element from a reader; the parsing itself is done by the base constructor
    /// together with the overrides here.
    /// </summary>
    public sprⷺ(System.Xml.XmlReader A_0) : 
            base(A_0) {
    }
    /// <summary>
    /// Builds an empty element whose children are then created through the factory delegates or set
    /// through the accessors.
    /// </summary>
    public sprⷺ() {
    }

    /// <summary>
    /// Sets the "not set" values that the writer compares against: an element left at these values
    /// writes none of the kind, enabled or identifier attributes. label keeps its default null.
    /// </summary>
    protected override void ᜂ() {
        kindValue = aacy;
        enabled = true;
        identifier = uint.MaxValue;
    }

    /// <summary>
    /// Binds each factory and setter delegate to its private method on this instance, so a caller
    /// holding only a delegate can create or replace a child in this element's own fields.
    /// </summary>
    protected override void ᜀ() {
        contentFactory = new aab.aac(CreateContent);
        propertiesFactory = new sprℓ.ahs(CreateProperties);
        propertiesSetter = new sprℓ.ahu(SetProperties);
        extensionsFactory = new sprᩍ.lo(CreateExtensions);
        extensionsSetter = new sprᩍ.lp(SetExtensions);
    }

    protected override void ᜁ() {
    }

    /// <summary>
    /// Writes the start tag with the given prefix and local name and a null namespace, then the
    /// attributes in a fixed order (kind, enabled, identifier, label), then content, properties and
    /// extensions in that order, whatever order they had when read.
    /// </summary>
    public override void ᜀ(string prefix, System.Xml.XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        // Compared with the static default and not with a per-instance value, so an element whose
        // kind was read with the default value writes no kind attribute.
        if (kindValue != aacy) {
            writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), aoz.ᜀ(kindValue));
        }

        // enabled is written only when it is false; true is the default and is left implicit.
        if (!enabled) {
            writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), enabled ? Spire.Presentation.Collections.TextLineFormatCollection.b("", 15) : Spire.Presentation.Collections.TextLineFormatCollection.b("", 15));
        }

        if (identifier != uint.MaxValue) {
            // XmlConvert.ToString formats the uint as culture-invariant decimal digits, for
            // example 42 becomes "42".
            writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), global::System.Xml.XmlConvert.ToString(identifier));
        }

        if (label != null) {
            writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), label);
        }

        string contentName;
        // content.ᜂ() returns the name stored when the content was wrapped. A null name, like null
        // content, writes no content child at all.
        if (content != null && (contentName = content.ᜂ()) != null) {
            // A second static table, cached on sprⴙ and built on first use, maps the 41 content
            // names to indices. It has no entries for properties or extensions, which are written
            // separately below.
            if (sprⴙ.ᧅ == null) {
                global::System.Collections.Generic.Dictionary<string, int> @if = new global::System.Collections.Generic.Dictionary<string, int>(41);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 0);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 1);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 2);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 3);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 4);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 5);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 6);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 7);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 8);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 9);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 10);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 11);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 12);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 13);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 14);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 15);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 16);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 17);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 18);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 19);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 20);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 21);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 22);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 23);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 24);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 25);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 26);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 27);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 28);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 29);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 30);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 31);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 32);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 33);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 34);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 35);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 36);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 37);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 38);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 39);
                @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 40);
                sprⴙ.ᧅ = @if;
            }

            int index;
            // A name that is not in the table writes nothing for the content and raises no error.
            if (sprⴙ.ᧅ.TryGetValue(contentName, out index)) {
                // Each case unwraps the content as its concrete type with content.ᜁ<T>() and lets
                // that child write itself under its stored name, so the local name written matches
                // the one it was read or created with.
                switch (index) {
                case 0:
                    content.ᜁ<dej>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 1:
                    content.ᜁ<dej>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 2:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 3:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 4:
                    content.ᜁ<dej>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 5:
                    content.ᜁ<dev>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 6:
                    content.ᜁ<sprỐ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 7:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 8:
                    content.ᜁ<sprỐ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 9:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 10:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 11:
                    content.ᜁ<dev>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 12:
                    content.ᜁ<bhi>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 13:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 14:
                    content.ᜁ<dej>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 15:
                    content.ᜁ<sprᥛ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 16:
                    content.ᜁ<sprⲋ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 17:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 18:
                    content.ᜁ<cpc>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 19:
                    content.ᜁ<bhi>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 20:
                    content.ᜁ<sprἥ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 21:
                    content.ᜁ<bhi>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 22:
                    content.ᜁ<bpw>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 23:
                    content.ᜁ<bpw>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 24:
                    content.ᜁ<me>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 25:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 26:
                    content.ᜁ<sprỞ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 27:
                    content.ᜁ<dej>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 28:
                    content.ᜁ<dej>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 29:
                    content.ᜁ<bpw>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 30:
                    content.ᜁ<bpw>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 31:
                    content.ᜁ<bpw>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 32:
                    content.ᜁ<bhi>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 33:
                    content.ᜁ<sprᝠ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 34:
                    content.ᜁ<sprἥ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 35:
                    content.ᜁ<sprᲥ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 36:
                    content.ᜁ<sprⷕ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 37:
                    content.ᜁ<bps>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 38:
                    content.ᜁ<sprῬ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 39:
                    content.ᜁ<cpc>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                case 40:
                    content.ᜁ<sprᶹ>().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, content.ᜂ());
                    break;
                }
            }
        }

        // Written under a fixed prefix and local name, after the content child.
        if (properties != null) {
            properties.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", 15));
        }

        // Written last, just before the element is closed.
        if (extensions != null) {
            extensions.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", 15));
        }

        // Closes the element opened at the start, so all attributes and children above land inside
        // it.
        writer.WriteEndElement();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sprℓ.ahs ᜆ() {
        return propertiesFactory;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sprℓ.ahu ᜌ() {
        return propertiesSetter;
    }

    /// <summary>
    /// Creates an empty properties child, stores it and returns it so the caller can fill it in
    /// place. It throws when one already exists, so a second child has to come in through
    /// SetProperties.
    /// </summary>
    private sprℓ CreateProperties() {
        if (properties != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
        }

        properties = new sprℓ();
        return properties;
    }

    /// <summary>
    /// Stores the given value as is; passing null removes the properties child, so nothing is
    /// written for it.
    /// </summary>
    private void SetProperties(sprℓ value) {
        properties = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sprᩍ.lo ᜉ() {
        return extensionsFactory;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sprᩍ.lp ᜇ() {
        return extensionsSetter;
    }

    /// <summary>
    /// Creates the extensions child as an aum and returns it as sprᩍ; it throws when an extensions
    /// child is already present.
    /// </summary>
    private sprᩍ CreateExtensions() {
        if (extensions != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19));
        }

        extensions = new aum();
        return extensions;
    }

    /// <summary>
    /// The cast accepts null, which clears the child, but throws InvalidCastException for a sprᩍ
    /// that is not an aum.
    /// </summary>
    private void SetExtensions(sprᩍ value) {
        extensions = (aum)value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public aab.aac ᜋ() {
        return contentFactory;
    }

    /// <summary>
    /// Creates an empty content child for the given element name, wraps it with aab.ᜀ&lt;T&gt;,
    /// stores it and returns the wrapper. It runs only while no content is present, and the name
    /// must be one of the 41 in its table.
    /// </summary>
    private aab CreateContent(string name)
    {
        if (content != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9));
        }

        if (name == null) {
            // Concatenating a null name adds nothing, so this message carries only the fixed text.
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9) + name);
        }

        // A third cached table on sprⴙ, built on first use, maps the 41 content names to the same
        // indices and types used by the reader and the writer.
        if (sprⴙ.ᧆ == null) {
            global::System.Collections.Generic.Dictionary<string, int> @if = new global::System.Collections.Generic.Dictionary<string, int>(41);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 0);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 1);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 2);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 3);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 4);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 5);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 6);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 7);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 8);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 9);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 10);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 11);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 12);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 13);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 14);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 15);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 16);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 17);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 18);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 19);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 20);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 21);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 22);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 23);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 24);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 25);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 26);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 27);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 28);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 29);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 30);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 31);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 32);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 33);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 34);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 35);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 36);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 37);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 38);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 39);
            @if.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), 40);
            sprⴙ.ᧆ = @if;
        }

        int index;
        // Unlike the reader, which skips unknown names, this path throws and appends the rejected
        // name to the message.
        if (!sprⴙ.ᧆ.TryGetValue(name, out index)) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9) + name);
        }

        // Same index-to-type mapping as the reader, but each child comes from its parameterless
        // constructor and starts empty.
        switch (index) {
        case 0:
            content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dej());
            break;
        case 1:
            content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dej());
            break;
        case 2:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 3:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 4:
            content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dej());
            break;
        case 5:
            content = aab.ᜀ<dev>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dev());
            break;
        case 6:
            content = aab.ᜀ<sprỐ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprỐ());
            break;
        case 7:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 8:
            content = aab.ᜀ<sprỐ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprỐ());
            break;
        case 9:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 10:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 11:
            content = aab.ᜀ<dev>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dev());
            break;
        case 12:
            content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bhi());
            break;
        case 13:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 14:
            content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dej());
            break;
        case 15:
            content = aab.ᜀ<sprᥛ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprᥛ());
            break;
        case 16:
            content = aab.ᜀ<sprⲋ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⲋ());
            break;
        case 17:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 18:
            content = aab.ᜀ<cpc>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new cpc());
            break;
        case 19:
            content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bhi());
            break;
        case 20:
            content = aab.ᜀ<sprἥ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprἥ());
            break;
        case 21:
            content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bhi());
            break;
        case 22:
            content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bpw());
            break;
        case 23:
            content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bpw());
            break;
        case 24:
            content = aab.ᜀ<me>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new me());
            break;
        case 25:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 26:
            content = aab.ᜀ<sprỞ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprỞ());
            break;
        case 27:
            content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dej());
            break;
        case 28:
            content = aab.ᜀ<dej>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new dej());
            break;
        case 29:
            content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bpw());
            break;
        case 30:
            content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bpw());
            break;
        case 31:
            content = aab.ᜀ<bpw>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bpw());
            break;
        case 32:
            content = aab.ᜀ<bhi>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bhi());
            break;
        case 33:
            content = aab.ᜀ<sprᝠ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprᝠ());
            break;
        case 34:
            content = aab.ᜀ<sprἥ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprἥ());
            break;
        case 35:
            content = aab.ᜀ<sprᲥ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprᲥ());
            break;
        case 36:
            content = aab.ᜀ<sprⷕ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprⷕ());
            break;
        case 37:
            content = aab.ᜀ<bps>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new bps());
            break;
        case 38:
            content = aab.ᜀ<sprῬ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprῬ());
            break;
        case 39:
            content = aab.ᜀ<cpc>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new cpc());
            break;
        case 40:
            content = aab.ᜀ<sprᶹ>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9), new sprᶹ());
            break;
        // The table holds only 0 to 40, so this branch guards against an index without a case.
        default:
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9) + name);
        }

        // The returned wrapper is the same object now stored in content, so changes the caller
        // makes to it are what the writer later emits.
        return content;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public apa ᜍ() {
        return kindValue;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void ᜀ(apa A_0) {
        kindValue = A_0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public bool ᜎ() {
        return enabled;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void ᜀ(bool A_0) {
        enabled = A_0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public uint ᜈ() {
        return identifier;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void ᜀ(uint A_0) {
        identifier = A_0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public string ᜏ() {
        return label;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void ᜁ(string A_0) {
        label = A_0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public aab ᜊ() {
        return content;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void ᜀ(aab A_0) {
        content = A_0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sprℓ ᜅ() {
        return properties;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sprᩍ ᜐ() {
        return extensions;
    }

    /// <summary>
    /// Runs once before the class is first used, so aacy is set before ᜂ() copies it or the writer
    /// compares against it.
    /// </summary>
    static sprⷺ() {
        aacy = aoz.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
    }

    /// <summary>
    /// Delegate types over this class: this one and the next take an instance, and the last one
    /// produces an instance.
    /// </summary>
    public delegate void cpu(sprⷺ A_0);

    public delegate void cpt(sprⷺ A_0);

    public delegate sprⷺ cps();
}
