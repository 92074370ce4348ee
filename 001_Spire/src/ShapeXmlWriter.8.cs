/*
 * Builds an XML shape document in two passes. Drawing output first goes into an indented UTF-8
 * writer over a memory stream created in the constructor. WriteDocumentTo then writes the
 * declaration, the open root element sized by the unit value and the header content. Last, it
 * copies the buffered body in raw, so the body is read back only when WriteDocumentTo runs.
 * EncodeData turns image bytes into either a registered resource reference or inline Base64 text.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    /// <summary>
    /// Delegates to the full constructor with a unit value of 576.
    /// </summary>
    public ShapeXmlWriter(int count, int glyphIndex, float h2v, float v2h, AnimationSequence fgColor, UniqueNameGenerator imageExp)
        : this(count, glyphIndex, h2v, v2h, 576f, fgColor, imageExp)
    {
    }

    public ShapeXmlWriter(int count, int glyphIndex, float h2v, float v2h, float unit, AnimationSequence fgColor, UniqueNameGenerator imageExp)
        : base(count, glyphIndex, h2v, v2h)
    {
        this.units = 576f;
        this.savedStates = new ArrayList();

        // Null services are replaced with defaults so later members can use ResourceRegistry and
        // FeatureFlags without null checks.
        if (imageExp == null)
        {
            imageExp = new UniqueNameGenerator(new DefaultSerializer());
        }

        if (fgColor == null)
        {
            fgColor = new AnimationSequence();
        }

        this.ResourceRegistry = imageExp;
        this.FeatureFlags = fgColor;

        this.isClipped = false;
        this.isTransformed = false;

        // The body is buffered in memory so it can be inserted after the root element and header,
        // which are written later.
        MemoryStream stream = new System.IO.MemoryStream();
        this.bodyWriter = new XmlTextWriter(stream, Encoding.UTF8)
        {
            Formatting = Formatting.Indented
        };

        this.units = unit;
        // Divides the unit by the geometric mean of the two ratios; for example unit 576, h2v 2
        // and v2h 8 give sqrt(16) = 4, so unitScale is 144.
        this.unitScale = (float)(units / Math.Sqrt((double)h2v * (double)v2h));
    }

    public void WriteDocumentTo(Stream stream)
    {
        // Finish runs before the flush so any output it produces reaches the buffer.
        this.Finish();
        bodyWriter.Flush();

        XmlTextWriter w = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
        w.Formatting = System.Xml.Formatting.Indented;

        this.WriteDeclaration(w);
        this.WriteShapeElement(w);

        WriteHeaderContent(w);

        this.WriteEmbeddedContent(w);

        // Closes the root element opened by WriteShapeElement, which is left open while header and
        // body content go inside it.
        w.WriteEndElement();
        w.WriteEndDocument();
        w.Flush();
    }

    /// <summary>
    /// Opens the root element without closing it; the caller must write its end.
    /// </summary>
    internal void WriteShapeElement(System.Xml.XmlWriter metafile)
    {
        metafile.WriteStartElement("happyBarChart");
        metafile.WriteAttributeString("", "");
        metafile.WriteAttributeString("", "");
        metafile.WriteAttributeString("height", XmlConvert.ToString(this.GetExtentX() / this.units) + "");
        metafile.WriteAttributeString("width", XmlConvert.ToString(this.GetExtentY() / this.units) + "");
        // Each view value is extent times scale divided by units, passed through FormatRounded.
        metafile.WriteAttributeString("v", "" + this.FormatRounded(this.GetExtentX() * this.GetScaleX() / this.units) + ' ' +
            this.FormatRounded(this.GetExtentY() * this.GetScaleY() / this.units));
        metafile.WriteAttributeString("xmlns", "");
    }

    internal void WriteDeclaration(System.Xml.XmlWriter metafile)
    {
        metafile.WriteStartDocument(true);
        metafile.WriteDocType("p", "happyBarChart", "", null);
    }

    /// <summary>
    /// Writes the element XML into the stream.
    /// </summary>
    /// <param name="metafile">The writer to write to.</param> 
    internal void WriteEmbeddedContent(System.Xml.XmlWriter metafile)
    {
        try
        {
            // Closes every element still open in the body writer; the loop ends only when
            // XmlTextWriter throws because none remain, and that exception is logged rather than
            // propagated.
            while (true)
            {
                this.bodyWriter.WriteEndElement();
            }
        }
        catch (System.Exception ex)
        {
            GraphicsUtils.LogException(ex);
        }
        this.bodyWriter.Flush();
        MemoryStream memoryStream = this.bodyWriter.BaseStream as MemoryStream;

        metafile.WriteStartElement("sysdash");
        metafile.WriteAttributeString("", "");
        metafile.WriteAttributeString("", "");
        metafile.WriteAttributeString("v", "" + XmlConvert.ToString(this.GetScaleX() / this.units) + ',' +
            XmlConvert.ToString(this.GetScaleY() / this.units) + ')');
        metafile.WriteString("");
        if (memoryStream != null)
        {
            // GetBuffer can return an array longer than the data written, so the reader is bounded
            // by Length. Encoding detection lets the reader skip a UTF-8 byte order mark.
            var buffer = memoryStream.GetBuffer();
            var reader = new StreamReader(
                new MemoryStream(buffer, 0, (int)memoryStream.Length, false),
                Encoding.UTF8,
                true,
                256);

            char[] chunk = new char[1024];
            int read;
            while ((read = reader.Read(chunk, 0, 1024)) > 0)
            {
                // WriteRaw inserts the buffered markup unescaped, so it becomes child elements
                // rather than text.
                metafile.WriteRaw(chunk, 0, read);
            }
            reader.Close();
        }
        metafile.WriteString("");
        metafile.Flush();
    }

    private string EncodeData(byte[] data, string bgPen, string brush, int penSize)
    {
        BorderStyle2 resize;
        IRecordStore store = FeatureFlags.FallbackFormat();
        int handle = ResourceRegistry.document.Register(store, (object)data, data, "", bgPen, brush, out resize);
        // Register reports through its out value how the data is kept. Stored gives a resolved
        // reference string, Inline gives Base64 of all the bytes, and any other value gives an
        // empty string.
        switch (resize)
        {
            case BorderStyle2.Stored:
                {
                    string result = store.Resolve(handle, penSize);
                    if (result != null)
                    {
                        // The data is passed to the store only after a non-null reference is
                        // obtained; a null reference returns an empty string instead.
                        store.Resolve(handle, data);
                        return result;
                    }
                    return "";
                }
            case BorderStyle2.Inline:
                {
                    return
                        "" + System.Convert.ToBase64String(data, 0, data.Length);
                }
            default:
                {
                    return "";
                }
        }
    }
}
