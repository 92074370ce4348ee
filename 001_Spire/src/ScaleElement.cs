internal partial class ScaleElement : ElementReaderBase
{
    /// <summary>
    /// Reads the attributes first, then consumes the element's content up to its matching end tag
    /// and discards every child element. The reader is left on that end tag, or on the element
    /// itself when it is self-closing.
    /// </summary>
    protected override void ReadElement(System.Xml.XmlReader reader)
    {
        string name = reader.LocalName;
        ReadAttributes(reader);

        // A self-closing element has no end tag, so reading further here would consume the next
        // sibling's nodes.
        if (reader.IsEmptyElement)
            return;

        // Skip already moves the reader to the node after the skipped subtree. The next pass must
        // not call Read again, or that node would be lost. At EOF, Read is forced so that it
        // returns false and ends the loop.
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
        const int num2 = 15;

        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                continue;

            string name = __nc2356069e9d1e79ca9243781(reader);

            if (name == null || name != Spire.Presentation.Collections.TextLineFormatCollection.b("", num2))
                continue;

            // A trailing '%' is stripped and the rest is parsed as a double, so "50%" gives 50.
            // Otherwise the integer is divided by 1000, so "50000" also gives 50. An empty value
            // throws on the index -1.
            if (reader.Value[reader.Value.Length - 1] == '%')
                auss = (float)System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1));
            else
                auss = System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f;
        }

        // Returns the reader to the element node so that ReadElement's IsEmptyElement check and
        // Read calls act on the element, not on the last attribute.
        reader.MoveToElement();
    }

    public ScaleElement(System.Xml.XmlReader reader) : base(reader)
    {
    }

    public ScaleElement()
    {
    }

    protected override void ResetValue()
    {
        // NaN marks the value as not set.
        auss = float.NaN;
    }

    protected override void Init()
    {
    }

    protected override void Prepare()
    {
    }

    public override void WriteElement(string prefix, System.Xml.XmlWriter writer, string localName)
    {
        const int num = 14;

        writer.WriteStartElement(prefix, localName, null);
        // The stored value is multiplied back by 1000 and rounded, so 50 is written as "50000".
        // The percent form is never written back.
        writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), System.Xml.XmlConvert.ToString((int)System.Math.Round(auss * 1000f)));
        writer.WriteEndElement();
    }

    public float GetScale()
    {
        return auss;
    }

    public void SetScale(float value)
    {
        auss = value;
    }
}
