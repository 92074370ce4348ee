/*
 * Reads and writes one XML element whose children fill a small set of slots: a color mapping, two
 * single-slot child holders, a font scheme and an extension block, plus a black-and-white mode
 * attribute. ReadXml fills the slots from an XmlReader by dispatching each child element's local
 * name through a lazily built name-to-index dictionary. WriteXml emits the filled slots back in a
 * fixed order. The private Create and Set methods, wrapped in delegates by InitializeChildren, let
 * other code create or replace the same children without a reader. The lookup dictionaries live in
 * static fields of NameLookup, so every instance shares them once built.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

partial class LineFormatReader : ElementReaderBase
{
    /// <summary>
    /// Saves the element's local name so the loop can stop at its matching end tag. Attributes are
    /// read first. An empty element returns straight away because no end tag or children follow.
    /// Each recognised child is handed to a reader built on the same XmlReader, and unrecognised
    /// children are skipped whole.
    /// </summary>
    protected override void ReadXml(System.Xml.XmlReader reader)
    {
        // Set when reader.Skip() has already advanced to the next node. The loop must then inspect
        // that node instead of calling Read() again, which would step past it unseen.
        bool flag = false;
        int num;
        string a;
        a = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        // With flag true and the reader not at EOF, the condition short-circuits and Read() is not
        // called. For example, after skipping an unknown child, the sibling the reader landed on
        // is processed next.
        while ((flag && !reader.EOF) || reader.Read())
        {
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == a)
            {
                break;
            }
            // Cleared before dispatch so that only the default branch below can make the next
            // iteration reuse the current node.
            flag = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                continue;
            }
            string localName = reader.LocalName;
            // The table is built the first time any instance reads and then reused. The dictionary
            // values 0 to 10 are the case labels of the switch below.
            if (NameLookup.bdva == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                dictionary.Add(TextLineFormatCollection.b("", 14), 0);
                dictionary.Add(TextLineFormatCollection.b("", 14), 1);
                dictionary.Add(TextLineFormatCollection.b("", 14), 2);
                dictionary.Add(TextLineFormatCollection.b("", 14), 3);
                dictionary.Add(TextLineFormatCollection.b("", 14), 4);
                dictionary.Add(TextLineFormatCollection.b("", 14), 5);
                dictionary.Add(TextLineFormatCollection.b("", 14), 6);
                dictionary.Add(TextLineFormatCollection.b("", 14), 7);
                dictionary.Add(TextLineFormatCollection.b("", 14), 8);
                dictionary.Add(TextLineFormatCollection.b("", 14), 9);
                dictionary.Add(TextLineFormatCollection.b("", 14), 10);
                NameLookup.bdva = dictionary;
            }
            // A null local name, or one missing from the table, becomes -1, so it goes to the
            // default branch and is skipped.
            if (localName == null || !NameLookup.bdva.TryGetValue(localName, out num))
            {
                num = -1;
            }
            switch (num)
            {
                case 0:
                    // Assigned directly with no existing-value check, so a repeated child of this
                    // kind replaces the earlier one.
                    this.colorMapping = new ColorMapping(reader);
                    break;
                case 1:
                    // Cases 1 to 6 all store into activeCollection, so these children are
                    // alternatives for one slot and the last one read wins. Each holder keeps the
                    // element name it was read under, which WriteXml later uses as the output
                    // name.
                    this.activeCollection = ChildHolder.CreateChild<ColorChildReader>(TextLineFormatCollection.b("", 14), new ColorChildReader(reader));
                    break;
                case 2:
                    this.activeCollection = ChildHolder.CreateChild<BorderBlock>(TextLineFormatCollection.b("", 14), new BorderBlock(reader));
                    break;
                case 3:
                    this.activeCollection = ChildHolder.CreateChild<PatternChildReader>(TextLineFormatCollection.b("", 14), new PatternChildReader(reader));
                    break;
                case 4:
                    this.activeCollection = ChildHolder.CreateChild<OutlineBlock>(TextLineFormatCollection.b("", 14), new OutlineBlock(reader));
                    break;
                case 5:
                    this.activeCollection = ChildHolder.CreateChild<MarginBlock>(TextLineFormatCollection.b("", 14), new MarginBlock(reader));
                    break;
                case 6:
                    this.activeCollection = ChildHolder.CreateChild<BlurEffect>(TextLineFormatCollection.b("", 14), new BlurEffect(reader));
                    break;
                case 7:
                    // Cases 7 and 8 share the shapeCollection slot the same way cases 1 to 6 share
                    // activeCollection.
                    this.shapeCollection = ChildHolder.CreateChild<EffectChildReader>(TextLineFormatCollection.b("", 14), new EffectChildReader(reader));
                    break;
                case 8:
                    this.shapeCollection = ChildHolder.CreateChild<EffectListChildReader>(TextLineFormatCollection.b("", 14), new EffectListChildReader(reader));
                    break;
                case 9:
                    this.fontScheme = new FontScheme2(reader);
                    break;
                case 10:
                    this.themeStyle = new ExtensionData(reader);
                    break;
                default:
                    // Skip consumes the whole unknown subtree and leaves the reader on the
                    // following node, hence the flag.
                    reader.Skip();
                    flag = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Walks every attribute. Attributes whose prefix matches the excluded one, or for which the
    /// name helper returns null, are ignored. A matching attribute is converted into
    /// blackWhiteMode.
    /// </summary>
    private void ReadAttributes(System.Xml.XmlReader reader)
    {
        string localName;
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == TextLineFormatCollection.b("", 10))
            {
                continue;
            }
            if ((localName = this.__nc2356069e9d1e79ca9243781(reader)) == null)
            {
                continue;
            }
            if (localName == TextLineFormatCollection.b("", 10))
            {
                this.blackWhiteMode = BlackWhiteModeConverter.apam(reader.Value);
            }
        }
        // Returns the reader from the last attribute to the element itself. Without this,
        // ReadXml's IsEmptyElement check would be asked of an attribute node, and XmlReader
        // reports false there.
        reader.MoveToElement();
    }

    public LineFormatReader(System.Xml.XmlReader reader) : base(reader)
    {
    }
    public LineFormatReader()
    {
    }
    
    /// <summary>
    /// None is the default, and WriteXml omits the attribute when the value is None. An element
    /// read without the attribute therefore writes back without it.
    /// </summary>
    protected override void ResetDefaults()
    {
        this.blackWhiteMode = Spire.Presentation.Drawing.BlackWhiteMode.None;
    }
    
    /// <summary>
    /// Wraps the private create and set methods in delegates that the public properties hand out.
    /// The created handler is bound to CreateActiveCollection and the removed handler to
    /// CreateShapeCollection.
    /// </summary>
    protected override void InitializeChildren()
    {
        this.colorMappingFactory = new ColorMapping.ColorMappingFactory(this.CreateColorMapping);
        this.colorMappingChangedHandler = new ColorMapping.ColorMappingChangedHandler(this.SetColorMapping);
        this.elementCollectionCreatedHandler = new ChildHolder.VoidAction(this.CreateActiveCollection);
        this.elementCollectionRemovedHandler = new ChildHolder.VoidAction(this.CreateShapeCollection);
        this.fontSchemeFactory = new FontScheme2.FontSchemeFactory(this.CreateFontScheme);
        this.fontSchemeChangedHandler = new FontScheme2.FontSchemeChangedHandler(this.SetFontScheme);
        this.themeStyleFactory = new BulletBlock.ExtensionFactory(this.CreateThemeStyle);
        this.themeStyleChangedHandler = new BulletBlock.ExtensionSetter(this.SetThemeStyle);
    }
    
    protected override void ValidateState()
    {
    }
    /// <summary>
    /// Writes the start tag, then the mode attribute, then colorMapping, the activeCollection
    /// child, the shapeCollection child, fontScheme and themeStyle, in that order. Any null slot is
    /// left out. The attribute is written before any child element, as XmlWriter requires
    /// attributes to come before element content.
    /// </summary>
    public override void WriteXml(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        if (this.blackWhiteMode != Spire.Presentation.Drawing.BlackWhiteMode.None)
        {
            writer.WriteAttributeString(TextLineFormatCollection.b("", 5), BlackWhiteModeConverter.apam(this.blackWhiteMode));
        }
        if (this.colorMapping != null)
        {
            this.colorMapping.WriteXml(TextLineFormatCollection.b("", 5), writer, TextLineFormatCollection.b("", 5));
        }
        string a;
        // som() supplies the holder's stored name. A null name writes nothing for this slot.
        if (this.activeCollection != null && (a = this.activeCollection.som()) != null)
        {
            if (NameLookup.bdvb == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(TextLineFormatCollection.b("", 5), 0);
                dictionary.Add(TextLineFormatCollection.b("", 5), 1);
                dictionary.Add(TextLineFormatCollection.b("", 5), 2);
                dictionary.Add(TextLineFormatCollection.b("", 5), 3);
                dictionary.Add(TextLineFormatCollection.b("", 5), 4);
                dictionary.Add(TextLineFormatCollection.b("", 5), 5);
                NameLookup.bdvb = dictionary;
            }
            int num2;
            // A name not found in the table is skipped silently, with no exception. soo<T>() pulls
            // the content typed to match the case, and it is written under the holder's own name.
            if (NameLookup.bdvb.TryGetValue(a, out num2))
            {
                switch (num2)
                {
                    case 0:
                        this.activeCollection.soo<ColorChildReader>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.activeCollection.som());
                        break;
                    case 1:
                        this.activeCollection.soo<BorderBlock>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.activeCollection.som());
                        break;
                    case 2:
                        this.activeCollection.soo<PatternChildReader>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.activeCollection.som());
                        break;
                    case 3:
                        this.activeCollection.soo<OutlineBlock>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.activeCollection.som());
                        break;
                    case 4:
                        this.activeCollection.soo<MarginBlock>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.activeCollection.som());
                        break;
                    case 5:
                        this.activeCollection.soo<BlurEffect>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.activeCollection.som());
                        break;
                }
            }
        }
        string a2;
        if (this.shapeCollection != null && (a2 = this.shapeCollection.som()) != null)
        {
            // The two branches pick the content type for the shape slot. A name matching neither
            // branch writes nothing.
            if (a2 == TextLineFormatCollection.b("", 5))
            {
                this.shapeCollection.soo<EffectChildReader>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.shapeCollection.som());
            }
            else if (a2 == TextLineFormatCollection.b("", 5))
            {
                this.shapeCollection.soo<EffectListChildReader>().WriteXml(TextLineFormatCollection.b("", 5), writer, this.shapeCollection.som());
            }
        }
        if (this.fontScheme != null)
        {
            this.fontScheme.WriteXml(TextLineFormatCollection.b("", 5), writer, TextLineFormatCollection.b("", 5));
        }
        if (this.themeStyle != null)
        {
            this.themeStyle.WriteXml(TextLineFormatCollection.b("", 5), writer, TextLineFormatCollection.b("", 5));
        }
        writer.WriteEndElement();
    }
    public ColorMapping.ColorMappingFactory ColorMappingFactory
    {
        get { return this.colorMappingFactory; }
    }
    public ColorMapping.ColorMappingChangedHandler ColorMappingChangedHandler
    {
        get { return this.colorMappingChangedHandler; }
    }
    /// <summary>
    /// Refuses to run when a mapping already exists, so this path can fill the slot once. Otherwise
    /// it stores a new empty mapping and returns that same object for the caller to populate.
    /// </summary>
    private ColorMapping CreateColorMapping()
    {
        if (this.colorMapping != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 1));
        }
        this.colorMapping = new ColorMapping();
        return this.colorMapping;
    }
    /// <summary>
    /// Overwrites without the existence check that CreateColorMapping makes. Passing null clears
    /// the slot, and WriteXml then omits it.
    /// </summary>
    private void SetColorMapping(ColorMapping value)
    {
        this.colorMapping = value;
    }
    public FontScheme2.FontSchemeFactory FontSchemeFactory
    {
        get { return this.fontSchemeFactory; }
    }
    public FontScheme2.FontSchemeChangedHandler FontSchemeChangedHandler
    {
        get { return this.fontSchemeChangedHandler; }
    }
    /// <summary>
    /// Same create-once rule as CreateColorMapping, applied to the font scheme slot.
    /// </summary>
    private FontScheme2 CreateFontScheme()
    {
        if (this.fontScheme != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 9));
        }
        this.fontScheme = new FontScheme2();
        return this.fontScheme;
    }
    private void SetFontScheme(FontScheme2 value)
    {
        this.fontScheme = value;
    }
    public BulletBlock.ExtensionFactory ThemeStyleFactory
    {
        get { return this.themeStyleFactory; }
    }
    public BulletBlock.ExtensionSetter ThemeStyleChangedHandler
    {
        get { return this.themeStyleChangedHandler; }
    }
    /// <summary>
    /// Declared to return BulletBlock but stores and returns an ExtensionData, which is what
    /// ReadXml also puts in this slot.
    /// </summary>
    private BulletBlock CreateThemeStyle()
    {
        if (this.themeStyle != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 11));
        }
        this.themeStyle = new ExtensionData();
        return this.themeStyle;
    }
    /// <summary>
    /// The cast throws InvalidCastException for a BulletBlock that is not an ExtensionData. Null
    /// passes the cast and clears the slot.
    /// </summary>
    private void SetThemeStyle(BulletBlock value)
    {
        this.themeStyle = (ExtensionData)value;
    }
    public ChildHolder.VoidAction ElementCollectionRemovedHandler
    {
        get { return this.elementCollectionRemovedHandler; }
    }
    /// <summary>
    /// Checks whether the slot is already filled before looking at the name, so a filled slot
    /// throws even for an unknown name. The name picks one of the two holder types. A null or
    /// unmatched name throws, with the name appended to the message.
    /// </summary>
    private ChildHolder CreateShapeCollection(string name)
    {
        if (this.shapeCollection != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 4));
        }
        if (name != null && name == TextLineFormatCollection.b("", 4))
        {
            this.shapeCollection = ChildHolder.CreateChild<EffectChildReader>(TextLineFormatCollection.b("", 4), new EffectChildReader());
        }
        else if (name != null && name == TextLineFormatCollection.b("", 4))
        {
            this.shapeCollection = ChildHolder.CreateChild<EffectListChildReader>(TextLineFormatCollection.b("", 4), new EffectListChildReader());
        }
        else
        {
            throw new Exception(TextLineFormatCollection.b("", 4) + name);
        }
        return this.shapeCollection;
    }
    public ChildHolder.VoidAction ElementCollectionCreatedHandler
    {
        get { return this.elementCollectionCreatedHandler; }
    }
    /// <summary>
    /// Mirrors the cases 1 to 6 dispatch of ReadXml but builds empty children instead of reading
    /// them. It throws when the slot is already filled, when the name is null, or when the name is
    /// not in its lookup table.
    /// </summary>
    private ChildHolder CreateActiveCollection(string name)
    {
        if (this.activeCollection != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 12));
        }
        if (name == null)
        {
            throw new Exception(TextLineFormatCollection.b("", 12) + name);
        }
        // A third lazily built table, separate from the read and write tables, that maps creation
        // names to the six holder types.
        if (NameLookup.bdvc == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(TextLineFormatCollection.b("", 12), 0);
            dictionary.Add(TextLineFormatCollection.b("", 12), 1);
            dictionary.Add(TextLineFormatCollection.b("", 12), 2);
            dictionary.Add(TextLineFormatCollection.b("", 12), 3);
            dictionary.Add(TextLineFormatCollection.b("", 12), 4);
            dictionary.Add(TextLineFormatCollection.b("", 12), 5);
            NameLookup.bdvc = dictionary;
        }
        int num2;
        if (!NameLookup.bdvc.TryGetValue(name, out num2))
        {
            throw new Exception(TextLineFormatCollection.b("", 12) + name);
        }
        switch (num2)
        {
            case 0:
                this.activeCollection = ChildHolder.CreateChild<ColorChildReader>(TextLineFormatCollection.b("", 12), new ColorChildReader());
                break;
            case 1:
                this.activeCollection = ChildHolder.CreateChild<BorderBlock>(TextLineFormatCollection.b("", 12), new BorderBlock());
                break;
            case 2:
                this.activeCollection = ChildHolder.CreateChild<PatternChildReader>(TextLineFormatCollection.b("", 12), new PatternChildReader());
                break;
            case 3:
                this.activeCollection = ChildHolder.CreateChild<OutlineBlock>(TextLineFormatCollection.b("", 12), new OutlineBlock());
                break;
            case 4:
                this.activeCollection = ChildHolder.CreateChild<MarginBlock>(TextLineFormatCollection.b("", 12), new MarginBlock());
                break;
            case 5:
                this.activeCollection = ChildHolder.CreateChild<BlurEffect>(TextLineFormatCollection.b("", 12), new BlurEffect());
                break;
            default:
                throw new Exception(TextLineFormatCollection.b("", 12) + name);
        }
        return this.activeCollection;
    }
    public BlackWhiteMode BlackWhiteMode
    {
        get { return this.blackWhiteMode; }
        set { this.blackWhiteMode = value; }
    }
    public ColorMapping ColorMapping
    {
        get { return this.colorMapping; }
    }
    /// <summary>
    /// The setter replaces the slot directly, bypassing the already-filled check in
    /// CreateActiveCollection. A holder set this way can be written out only if its som() name is
    /// in WriteXml's table.
    /// </summary>
    public ChildHolder ActiveCollection
    {
        get { return this.activeCollection; }
        set { this.activeCollection = value; }
    }
    /// <summary>
    /// Same as ActiveCollection. A holder whose name matches neither branch in WriteXml is kept
    /// here but never written.
    /// </summary>
    public ChildHolder ShapeCollection
    {
        get { return this.shapeCollection; }
        set { this.shapeCollection = value; }
    }
    public FontScheme2 FontScheme
    {
        get { return this.fontScheme; }
    }
    public BulletBlock ThemeStyle
    {
        get { return this.themeStyle; }
    }
}
