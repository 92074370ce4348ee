/*
 * Reads and writes one XML element whose seven boolean attributes become flags and whose child
 * elements fill four slots: a payload (color, border, pattern, outline, margin or blur), a
 * fallback (effect or effectList), an identifier (identifier element or a braced GUID) and an
 * extension. ReadXml takes the attributes first, then walks the children until the element's own
 * end tag, and WriteXml emits them back in a fixed order. The Create* methods fill an empty slot
 * by name, and InitializeDelegates exposes them as delegates. Those delegates and the setters
 * share the same slot fields with the reader and writer.
 */
using System;
using System.Xml;

internal class FormatXmlSerializer : ElementReaderBase
{
    /// <summary>
    /// Local names of the recognised children; the same strings key the read switch, the Create*
    /// switches and the names stored in each ChildHolder, so WriteXml can pick the concrete type
    /// back out of a slot.
    /// </summary>
    private const string ColorElementName = "color";

    private const string BorderElementName = "border";

    private const string PatternElementName = "pattern";

    private const string OutlineElementName = "outline";

    private const string MarginElementName = "margin";

    private const string BlurElementName = "blur";

    private const string EffectElementName = "effect";

    private const string EffectListElementName = "effectList";

    private const string IdentifierElementName = "identifier";

    private const string GuidElementName = "guid";

    private const string ExtensionElementName = "extension";

    /// <summary>
    /// Prefix used for every child element written; the outer element uses whatever prefix the
    /// caller passes.
    /// </summary>
    private const string ChildPrefix = "a";

    /// <summary>
    /// The GUID is written wrapped in these braces, for example
    /// {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX} in upper-case hex.
    /// </summary>
    private const string GuidPrefix = "{";

    private const string GuidSuffix = "}";

    private const string AlreadySetMessage = "The child element is already set.";

    private const string UnknownElementMessage = "Unknown element ";

    /// <summary>
    /// The seven flags, each filled from one attribute in ReadAttributes and written back only when
    /// true.
    /// </summary>
    private bool Enabled2;

    private bool Visible2;

    private bool Locked2;

    private bool Hidden2;

    private bool Required2;

    private bool ReadOnly2;

    private bool Selected2;

    /// <summary>
    /// Each slot holds at most one child; the name stored in the ChildHolder tells which concrete
    /// type is inside.
    /// </summary>
    private ChildHolder Payload2;

    private ChildHolder Fallback2;

    private ChildHolder Identifier2;

    private ExtensionData Extension2;

    private ChildHolder.VoidAction ResetHandler2;

    private ChildHolder.VoidAction ReadHandler;

    private ChildHolder.VoidAction WriteHandler2;

    private BulletBlock.ExtensionFactory ReadCallback2;

    private BulletBlock.ExtensionSetter WriteCallback2;

    /// <summary>
    /// The reader is handed straight to the base; the parameterless constructor below leaves every
    /// field at its default.
    /// </summary>
    public FormatXmlSerializer(XmlReader reader) : base(reader)
    {
    }

    public FormatXmlSerializer()
    {
    }

    protected override void ReadXml(XmlReader reader)
    {
        // The name is captured before attributes are read so the loop can recognise this element's
        // own end tag and stop there, even if a nested element has the same name.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element such as <x a="1"/> has no children and no end tag, so reading further
        // would run into the parent's content.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Set after reader.Skip(), which already leaves the reader on the node following the
        // skipped element; the loop then examines that node instead of calling Read and losing it.
        // For <x><unknown/><color/></x>, Skip lands on <color>, which is handled without another
        // Read.
        bool skipped = false;
        while ((skipped && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                break;
            }
            skipped = false;
            // Text, comments and whitespace between children are ignored.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            switch (reader.LocalName)
            {
                // A later payload element replaces an earlier one here, unlike CreatePayload,
                // which throws when the slot is already filled.
                case ColorElementName:
                    Payload2 = ChildHolder.CreateChild<ColorChildReader>(ColorElementName, new ColorChildReader(reader));
                    break;
                case BorderElementName:
                    Payload2 = ChildHolder.CreateChild<BorderBlock>(BorderElementName, new BorderBlock(reader));
                    break;
                case PatternElementName:
                    Payload2 = ChildHolder.CreateChild<PatternChildReader>(PatternElementName, new PatternChildReader(reader));
                    break;
                case OutlineElementName:
                    Payload2 = ChildHolder.CreateChild<OutlineBlock>(OutlineElementName, new OutlineBlock(reader));
                    break;
                case MarginElementName:
                    Payload2 = ChildHolder.CreateChild<MarginBlock>(MarginElementName, new MarginBlock(reader));
                    break;
                case BlurElementName:
                    Payload2 = ChildHolder.CreateChild<BlurEffect>(BlurElementName, new BlurEffect(reader));
                    break;
                case EffectElementName:
                    Fallback2 = ChildHolder.CreateChild<EffectChildReader>(EffectElementName, new EffectChildReader(reader));
                    break;
                case EffectListElementName:
                    Fallback2 = ChildHolder.CreateChild<EffectListChildReader>(EffectListElementName, new EffectListChildReader(reader));
                    break;
                case IdentifierElementName:
                    Identifier2 = ChildHolder.CreateChild<IdentifierChildReader>(IdentifierElementName, new IdentifierChildReader(reader));
                    break;
                case GuidElementName:
                    // Advances onto the guid element's text node so Value holds the GUID string to
                    // parse; the end tag that follows is passed over by the loop because its name
                    // differs from this element's.
                    reader.Read();
                    Identifier2 = ChildHolder.CreateChild(GuidElementName, new Guid(reader.Value));
                    break;
                case ExtensionElementName:
                    Extension2 = new ExtensionData(reader);
                    break;
                // Unknown children are skipped whole, including their descendants, so their nested
                // elements are not matched against the cases above.
                default:
                    reader.Skip();
                    skipped = true;
                    break;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        // Walks every attribute of the current element; names not in the switch are ignored.
        while (reader.MoveToNextAttribute())
        {
            // Namespace declarations carry no flag and are passed over.
            if (reader.Prefix == "xmlns")
            {
                continue;
            }
            switch (GetAttributeName(reader))
            {
                case "fromWordArt":
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
                    // FormatException for anything else.
                    Enabled2 = XmlConvert.ToBoolean(reader.Value);
                    break;
                case "inverse":
                    Visible2 = XmlConvert.ToBoolean(reader.Value);
                    break;
                case "fitshapetotext":
                    Locked2 = XmlConvert.ToBoolean(reader.Value);
                    break;
                case "fitpath":
                    Hidden2 = XmlConvert.ToBoolean(reader.Value);
                    break;
                case "trim":
                    Required2 = XmlConvert.ToBoolean(reader.Value);
                    break;
                case "xscale":
                    ReadOnly2 = XmlConvert.ToBoolean(reader.Value);
                    break;
                case "allowoverlap":
                    Selected2 = XmlConvert.ToBoolean(reader.Value);
                    break;
            }
        }
        // Returns the reader from the last attribute to the element node; IsEmptyElement and Read
        // in ReadXml depend on the reader sitting on the element.
        reader.MoveToElement();
    }

    /// <summary>
    /// Puts the seven flags back to false; the four child slots are not touched here.
    /// </summary>
    protected override void Reset()
    {
        Enabled2 = false;
        Visible2 = false;
        Locked2 = false;
        Hidden2 = false;
        Required2 = false;
        ReadOnly2 = false;
        Selected2 = false;
    }

    /// <summary>
    /// Binds the slot-creation methods and the extension factory and setter to delegate fields; the
    /// public getters further down return these fields, which are null until this has run.
    /// </summary>
    protected override void InitializeDelegates()
    {
        ResetHandler2 = new ChildHolder.VoidAction(CreatePayload);
        ReadHandler = new ChildHolder.VoidAction(CreateFallback);
        WriteHandler2 = new ChildHolder.VoidAction(CreateIdentifier);
        ReadCallback2 = new BulletBlock.ExtensionFactory(CreateExtension);
        WriteCallback2 = new BulletBlock.ExtensionSetter(SetExtension);
    }

    protected override void Prepare()
    {
    }

    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        // A null namespace leaves the writer to resolve the prefix against the namespaces already
        // in scope.
        writer.WriteStartElement(prefix, localName, null);
        // Because each attribute is written only when its flag is true, the written value is
        // always "1"; a false flag is expressed by leaving the attribute out.
        if (Enabled2)
        {
            writer.WriteAttributeString("fromWordArt", Enabled2 ? "1" : "0");
        }
        if (Visible2)
        {
            writer.WriteAttributeString("inverse", Visible2 ? "1" : "0");
        }
        if (Locked2)
        {
            writer.WriteAttributeString("fitshapetotext", Locked2 ? "1" : "0");
        }
        if (Hidden2)
        {
            writer.WriteAttributeString("fitpath", Hidden2 ? "1" : "0");
        }
        if (Required2)
        {
            writer.WriteAttributeString("trim", Required2 ? "1" : "0");
        }
        if (ReadOnly2)
        {
            writer.WriteAttributeString("xscale", ReadOnly2 ? "1" : "0");
        }
        if (Selected2)
        {
            writer.WriteAttributeString("allowoverlap", Selected2 ? "1" : "0");
        }

        // Children are written in a fixed order: payload, fallback, identifier, extension,
        // whatever order they were read in.
        if (Payload2 != null)
        {
            // A slot whose name matches none of these cases writes nothing.
            switch (Payload2.GetName())
            {
                case ColorElementName:
                    Payload2.GetValue<ColorChildReader>().WriteXml(ChildPrefix, writer, Payload2.GetName());
                    break;
                case BorderElementName:
                    Payload2.GetValue<BorderBlock>().WriteXml(ChildPrefix, writer, Payload2.GetName());
                    break;
                case PatternElementName:
                    Payload2.GetValue<PatternChildReader>().WriteXml(ChildPrefix, writer, Payload2.GetName());
                    break;
                case OutlineElementName:
                    Payload2.GetValue<OutlineBlock>().WriteXml(ChildPrefix, writer, Payload2.GetName());
                    break;
                case MarginElementName:
                    Payload2.GetValue<MarginBlock>().WriteXml(ChildPrefix, writer, Payload2.GetName());
                    break;
                case BlurElementName:
                    Payload2.GetValue<BlurEffect>().WriteXml(ChildPrefix, writer, Payload2.GetName());
                    break;
            }
        }

        if (Fallback2 != null)
        {
            switch (Fallback2.GetName())
            {
                case EffectElementName:
                    Fallback2.GetValue<EffectChildReader>().WriteXml(ChildPrefix, writer, Fallback2.GetName());
                    break;
                case EffectListElementName:
                    Fallback2.GetValue<EffectListChildReader>().WriteXml(ChildPrefix, writer, Fallback2.GetName());
                    break;
            }
        }

        if (Identifier2 != null)
        {
            switch (Identifier2.GetName())
            {
                case IdentifierElementName:
                    Identifier2.GetValue<IdentifierChildReader>().WriteXml(ChildPrefix, writer, Identifier2.GetName());
                    break;
                case GuidElementName:
                    // The Guid is formatted with hyphens, upper-cased and wrapped in braces, then
                    // written as the text of a guid element through the base's overload.
                    WriteXml(ChildPrefix, writer, GuidElementName, GuidPrefix + XmlConvert.ToString(Identifier2.GetValue<Guid>()).ToUpper() + GuidSuffix, false);
                    break;
            }
        }

        if (Extension2 != null)
        {
            Extension2.WriteXml(ChildPrefix, writer, ExtensionElementName);
        }
        writer.WriteEndElement();
    }

    public BulletBlock.ExtensionFactory ReadCallback()
    {
        return ReadCallback2;
    }

    public BulletBlock.ExtensionSetter WriteCallback()
    {
        return WriteCallback2;
    }

    /// <summary>
    /// Creates an empty ExtensionData and stores it; a second call while the slot is filled throws
    /// instead of replacing it.
    /// </summary>
    private BulletBlock CreateExtension()
    {
        if (Extension2 != null)
        {
            throw new Exception(AlreadySetMessage);
        }
        Extension2 = new ExtensionData();
        return Extension2;
    }

    private void SetExtension(BulletBlock extension)
    {
        // The cast throws InvalidCastException when the argument is a BulletBlock of another type;
        // null passes the cast and clears the slot.
        Extension2 = (ExtensionData)extension;
    }

    /// <summary>
    /// Returns the delegate bound to CreateFallback.
    /// </summary>
    public ChildHolder.VoidAction GetReadHandler()
    {
        return ReadHandler;
    }

    /// <summary>
    /// Fills the fallback slot with an empty child of the named kind and returns the new holder;
    /// throws if the slot is already filled or the name is neither effect nor effectList.
    /// </summary>
    private ChildHolder CreateFallback(string name)
    {
        if (Fallback2 != null)
        {
            throw new Exception(AlreadySetMessage);
        }
        switch (name)
        {
            case EffectElementName:
                Fallback2 = ChildHolder.CreateChild<EffectChildReader>(EffectElementName, new EffectChildReader());
                break;
            case EffectListElementName:
                Fallback2 = ChildHolder.CreateChild<EffectListChildReader>(EffectListElementName, new EffectListChildReader());
                break;
            default:
                throw new Exception(UnknownElementMessage + name);
        }
        return Fallback2;
    }

    /// <summary>
    /// Returns the delegate bound to CreatePayload.
    /// </summary>
    public ChildHolder.VoidAction ResetHandler()
    {
        return ResetHandler2;
    }

    /// <summary>
    /// Same pattern as CreateFallback for the six payload kinds; for example CreatePayload("blur")
    /// on an empty slot stores a new BlurEffect under the name blur, and a second call throws.
    /// </summary>
    private ChildHolder CreatePayload(string name)
    {
        if (Payload2 != null)
        {
            throw new Exception(AlreadySetMessage);
        }
        switch (name)
        {
            case ColorElementName:
                Payload2 = ChildHolder.CreateChild<ColorChildReader>(ColorElementName, new ColorChildReader());
                break;
            case BorderElementName:
                Payload2 = ChildHolder.CreateChild<BorderBlock>(BorderElementName, new BorderBlock());
                break;
            case PatternElementName:
                Payload2 = ChildHolder.CreateChild<PatternChildReader>(PatternElementName, new PatternChildReader());
                break;
            case OutlineElementName:
                Payload2 = ChildHolder.CreateChild<OutlineBlock>(OutlineElementName, new OutlineBlock());
                break;
            case MarginElementName:
                Payload2 = ChildHolder.CreateChild<MarginBlock>(MarginElementName, new MarginBlock());
                break;
            case BlurElementName:
                Payload2 = ChildHolder.CreateChild<BlurEffect>(BlurElementName, new BlurEffect());
                break;
            default:
                throw new Exception(UnknownElementMessage + name);
        }
        return Payload2;
    }

    /// <summary>
    /// Returns the delegate bound to CreateIdentifier.
    /// </summary>
    public ChildHolder.VoidAction WriteHandler()
    {
        return WriteHandler2;
    }

    private ChildHolder CreateIdentifier(string name)
    {
        if (Identifier2 != null)
        {
            throw new Exception(AlreadySetMessage);
        }
        switch (name)
        {
            case IdentifierElementName:
                Identifier2 = ChildHolder.CreateChild<IdentifierChildReader>(IdentifierElementName, new IdentifierChildReader());
                break;
            case GuidElementName:
                // A guid slot starts as Guid.Empty, which WriteXml would emit as an all-zero
                // braced GUID until a value is set.
                Identifier2 = ChildHolder.CreateChild(GuidElementName, default(Guid));
                break;
            default:
                throw new Exception(UnknownElementMessage + name);
        }
        return Identifier2;
    }

    public bool Enabled()
    {
        return Enabled2;
    }

    public void SetEnabled(bool value)
    {
        Enabled2 = value;
    }

    public bool Visible()
    {
        return Visible2;
    }

    public void SetVisible(bool value)
    {
        Visible2 = value;
    }

    public bool Locked()
    {
        return Locked2;
    }

    public void SetLocked(bool value)
    {
        Locked2 = value;
    }

    public bool Hidden()
    {
        return Hidden2;
    }

    public void SetHidden(bool value)
    {
        Hidden2 = value;
    }

    public bool Required()
    {
        return Required2;
    }

    public void SetRequired(bool value)
    {
        Required2 = value;
    }

    public bool ReadOnly()
    {
        return ReadOnly2;
    }

    public void SetReadOnly(bool value)
    {
        ReadOnly2 = value;
    }

    public bool Selected()
    {
        return Selected2;
    }

    public void SetSelected(bool value)
    {
        Selected2 = value;
    }

    public ChildHolder Payload()
    {
        return Payload2;
    }

    /// <summary>
    /// The setters store any holder without checking its name; WriteXml later writes only holders
    /// whose name is one of the cases it knows.
    /// </summary>
    public void SetPayload(ChildHolder value)
    {
        Payload2 = value;
    }

    public ChildHolder Fallback()
    {
        return Fallback2;
    }

    public void SetFallback(ChildHolder value)
    {
        Fallback2 = value;
    }

    public ChildHolder Identifier()
    {
        return Identifier2;
    }

    public void SetIdentifier(ChildHolder value)
    {
        Identifier2 = value;
    }

    /// <summary>
    /// Returns the extension typed as its BulletBlock base, or null when none was read or created.
    /// </summary>
    public BulletBlock Extension()
    {
        return Extension2;
    }
}
