internal partial class StyleElement : ElementReaderBase
{
    /// <summary>
    /// Uses the same traversal as ScaleElement: attributes first, then every child element is
    /// skipped until the matching end tag. After each Skip, the skipped flag stops a second Read so
    /// that the following node is not lost.
    /// </summary>
    protected override void ReadElement(System.Xml.XmlReader reader)
    {
        string name = reader.LocalName;
        ReadAttributes(reader);

        if (reader.IsEmptyElement)
            return;

        bool skipped = false;

        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                    return;
            }

            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == name)
                return;

            skipped = false;

            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(System.Xml.XmlReader reader)
    {
        const int num2 = 8;

        // Each attribute whose prefix matches is ignored. Every other attribute name is compared
        // in turn and feeds at most one field. Names that match nothing are dropped. When a name
        // repeats, the later value overwrites the earlier one.
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                continue;

            string name = __nc2356069e9d1e79ca9243781(reader);

            if (name == null)
                continue;

            if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                ausg = reader.Value;
            else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                aush = (uint)System.Xml.XmlConvert.ToInt64(reader.Value);
            else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                ausi = System.Xml.XmlConvert.ToBoolean(reader.Value);
            else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                ausj = ColorConverter.srp(reader.Value);
            else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                ausk = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        // Puts the reader back on the element so that ReadElement can test IsEmptyElement and read
        // the content.
        reader.MoveToElement();
    }

    public StyleElement(System.Xml.XmlReader reader) : base(reader)
    {
    }

    public StyleElement()
    {
    }

    /// <summary>
    /// These values are the baseline that WriteElement compares against when it decides which
    /// optional attributes to leave out.
    /// </summary>
    protected override void SetDefaults()
    {
        ausi = false;
        ausj = ausl;
        ausk = true;
    }

    protected override void Reset()
    {
    }

    protected override void Init()
    {
    }

    public override void WriteElement(string prefix, System.Xml.XmlWriter writer, string localName)
    {
        const int num2 = 10;

        // ausg and aush are always written. The other three are written only when they differ from
        // SetDefaults: ausi when true, ausj when it no longer equals ausl, and ausk when false.
        writer.WriteStartElement(prefix, localName, null);
        writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), ausg);
        writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), System.Xml.XmlConvert.ToString(aush));

        if (ausi)
            writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), Spire.Presentation.Collections.TextLineFormatCollection.b("", num2));

        if (ausj != ausl)
            writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), ColorConverter.srp(ausj));

        if (!ausk)
            writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), Spire.Presentation.Collections.TextLineFormatCollection.b("", num2));

        writer.WriteEndElement();
    }

    public string GetText()
    {
        return ausg;
    }

    public void SetText(string value)
    {
        ausg = value;
    }

    public uint GetOrder()
    {
        return aush;
    }

    public void SetOrder(uint value)
    {
        aush = value;
    }

    public bool GetIsVisible()
    {
        return ausi;
    }

    public void SetIsVisible(bool value)
    {
        ausi = value;
    }

    public ColorValue GetColor()
    {
        return ausj;
    }

    public void SetColor(ColorValue value)
    {
        ausj = value;
    }

    public bool GetIsAuto()
    {
        return ausk;
    }

    public void SetIsAuto(bool value)
    {
        ausk = value;
    }

    static StyleElement()
    {
        const int num = 15;

        // Built once per type from a fixed string. It serves as both the default for ausj and the
        // reference value that WriteElement compares ausj with.
        ausl = ColorConverter.srp(Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
    }
}
