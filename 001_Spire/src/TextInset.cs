/*
 * Reads and writes an element whose only data are two offset attributes. Each offset is parsed
 * either from a percent form or from an integer divided by 1000. Child elements are skipped on
 * read and never written, and a zero offset is left out on write.
 */
using Spire.Presentation.Collections;

internal class TextInset : XmlElementBase2 {
    public const float DefaultOffsetX = 0f;
    public const float DefaultOffsetY = 0f;
    /// <summary>
    /// Each offset holds the parsed number: "50000" gives 50, and "25%" gives 25.
    /// </summary>
    private float offsetX;
    private float offsetY;
    public delegate void TextInsetHandler(TextInset _);
    public delegate TextInset TextInsetFactory();
    public delegate void TextInsetCallback(TextInset _);

    protected override void ReadElement(global::System.Xml.XmlReader reader) {
        string name = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement)
            return;

        bool skipped = false;
        // After Skip the reader is already on the next node, so Read is bypassed for one pass. The
        // EOF check stops the loop at the end of input.
        while ((skipped && !reader.EOF) || reader.Read()) {
            if (reader.NodeType == global::System.Xml.XmlNodeType.EndElement && reader.LocalName == name)
                break;

            skipped = false;
            // Every child element is discarded with its descendants, since no child data is kept.
            if (reader.NodeType == global::System.Xml.XmlNodeType.Element) {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(global::System.Xml.XmlReader reader) {
        string name;
        while (reader.MoveToNextAttribute()) {
            if (reader.Prefix == TextLineFormatCollection.b("", 6))
                continue;

            if ((name = ᜂ(reader)) == null)
                continue;

            if (name == TextLineFormatCollection.b("", 6)) {
                if (reader.Value[reader.Value.Length - 1] == '%')
                    offsetX = (float)global::System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1));
                else
                    offsetX = global::System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f;
            } else if (name == TextLineFormatCollection.b("", 6)) {
                if (reader.Value[reader.Value.Length - 1] == '%')
                    offsetY = (float)global::System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1));
                else
                    offsetY = global::System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f;
            }
        }

        // Returns the reader to the element node before ReadElement checks IsEmptyElement.
        reader.MoveToElement();
    }

    public TextInset(global::System.Xml.XmlReader _) : base(_) {

    }

    public TextInset() {
    }

    /// <summary>
    /// Zero is also the value WriteElement omits.
    /// </summary>
    protected override void ResetValues() {
        offsetX = 0f;
        offsetY = 0f;
    }

    protected override void Prepare() {
    }

    protected override void Complete() {
    }

    public override void WriteElement(
            string prefix,
            global::System.Xml.XmlWriter writer,
            string localName) {

        writer.WriteStartElement(prefix, localName, null);
        // Output always uses the integer form, multiplying by 1000 and rounding, so a value read
        // as "25%" is written as 25000 without a percent sign.
        if (offsetX != 0f)
            writer.WriteAttributeString(TextLineFormatCollection.b("", 9), global::System.Xml.XmlConvert.ToString((int)global::System.Math.Round((double)(offsetX * 1000f))));

        if (offsetY != 0f)
            writer.WriteAttributeString(TextLineFormatCollection.b("", 9), global::System.Xml.XmlConvert.ToString((int)global::System.Math.Round((double)(offsetY * 1000f))));

        writer.WriteEndElement();
    }

    /// <summary>
    /// Any float is accepted. Only the value times 1000, rounded to an integer, survives writing.
    /// </summary>
    public float OffsetX {
        get { return offsetX; }
        set { offsetX = value; }
    }

    public float OffsetY {
        get { return offsetY; }
        set { offsetY = value; }
    }
}
