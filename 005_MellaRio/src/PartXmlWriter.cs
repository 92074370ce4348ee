/*
 * Produces an XML part holding a color scheme and writes it out as raw markup. WriteDocument
 * either parses the existing part from the writer's archive, when the context says one exists and
 * a writer is present, or parses XML text built by BuildDefaultXml. It then finds the scheme
 * element, empties it and refills it from the context's color entries through WriteColors and
 * WriteColor. The shared document field is set only by WriteDocument, so every element and
 * attribute helper works only after WriteDocument has loaded it.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PartXmlWriter
{
    /// <summary>
    /// Stays null when the context-only constructor is used, which makes WriteDocument always take
    /// the default-XML path.
    /// </summary>
    private WorkbookWriter2 writer;

    private WorkbookContext3 context;

    /// <summary>
    /// Set on each WriteDocument call; every AddAttribute and AppendElement overload creates its
    /// nodes from this document.
    /// </summary>
    private System.Xml.XmlDocument document;

    /// <summary>
    /// Namespace passed to every element WriteColor creates; each constructor sets its own value.
    /// </summary>
    private string namespaceUri;

    /// <summary>
    /// Takes the context from writer.abtr, so the writer must already hold it.
    /// </summary>
    internal PartXmlWriter(WorkbookWriter2 writer)
    {
        namespaceUri = RecordTableEnumerator.b("\x337b\x4eee\x4c19\x3002", 13);
        this.writer = writer;
        this.context = writer.abtr;
    }

    internal PartXmlWriter(WorkbookContext3 context)
    {
        namespaceUri = RecordTableEnumerator.b("\x3378\x4eea\x4c77\x3002", 19);
        this.context = context;
    }

    /// <summary>
    /// The archive is read only when both HasOriginalPart and a non-null writer allow it. Otherwise
    /// the document is rebuilt from BuildDefaultXml. In both cases the color scheme is replaced
    /// before output.
    /// </summary>
    internal void WriteDocument(System.Xml.XmlTextWriter xmlWriter)
    {
        if (HasOriginalPart() && this.writer != null)
        {
            RecordCollection4 archive = writer.abue;
            ArchiveEntry entry = archive.gok(this.context.afnv.hvv);
            System.IO.Stream stream = archive.goa(entry);
            document = XmlHelper2.bayy(stream);
            // The entry stream is closed right after parsing, so the document no longer depends on
            // it.
            stream.Close();
        }
        else
        {
            string xml = BuildDefaultXml();
            this.document = XmlHelper2.bayz(xml);
        }
        UpdateColorScheme();
        // WriteRaw emits the serialized markup unchanged, with no escaping by xmlWriter.
        xmlWriter.WriteRaw(XmlHelper2.baza(this.document));
        xmlWriter.Flush();
    }

    /// <summary>
    /// True only when afnv is set, hvt is true and hvu is false; a null afnv yields false without
    /// reading the flags.
    /// </summary>
    private bool HasOriginalPart()
    {
        return this.context.afnv != null &&
            context.afnv.hvt && !context.afnv.hvu;
    }

    /// <summary>
    /// Builds the markup by appending fixed pieces in order. s3 to s6 are each used twice, once in
    /// each Concat block, in the same order. The 8000 capacity only presizes the builder.
    /// </summary>
    private string BuildDefaultXml()
    {
        System.Text.StringBuilder dataStr = new System.Text.StringBuilder(8000);
        string s3 = RecordTableEnumerator.b("\x332f\x4eea\x4c77\x3002", 9);
        string s4 = RecordTableEnumerator.b("\x337b\x4eea\x4c19\x3002", 9);
        string s5 = RecordTableEnumerator.b("\x332f\x4eee\x4c19\x3002", 9);
        string s6 = RecordTableEnumerator.b("\x332f\x4eee\x4c77\x3002", 9);
        dataStr.Append(RecordTableEnumerator.b("\x02e8f\x0acc4\x50b6\x473f\x43a2\x0dc0b\x3fbf\x4079\x4247\x4231\x3c2e\x3c2a", 9));
        dataStr.Append(RecordTableEnumerator.b("\x3440\x488f\x0388f\x0a3ca\x4cb5\x45f3\x0d250\x0433f\x4079\x4231\x4231", 9));
        dataStr.Append(RecordTableEnumerator.b("\x2fb4\x49c9\x35e3\x0ed62\x3b4a\x4485\x0ea6c\x25f3\x46f6\x0a2ac\x4229\x40ae\x420a", 9));
        dataStr.Append(string.Concat(
            new string[]
            {
                RecordTableEnumerator.b("\x484f\x411a\x465f\x384f\x4332", 9), s3, RecordTableEnumerator.b("\x480a\x41e0\x479a\x3af3\x4331", 9), s4, RecordTableEnumerator.b(
                    "\x484f\x411a\x465f", 9), s5, RecordTableEnumerator.b("\x480a\x41e0\x479a\x3af3", 9), s6, RecordTableEnumerator.b("\x4127\x4815", 9)
            }));
        dataStr.Append(RecordTableEnumerator.b("\x01cf1\x0443d\x25f3\x28c0\x0a715\x4079\x478f\x419a\x41e0\x42a5", 9));
        dataStr.Append(RecordTableEnumerator.b("\x435f\x42a7\x0e695\x3440\x4865\x2c62\x4785\x4cb9\x2bfe\x41a1\x36fe", 9));
        dataStr.Append(RecordTableEnumerator.b("\x4170\x42c2\x1e0c7\x29c5\x47f9\x46af\x43f8\x4898\x4364\x45fb\x458f\x43c9", 9));
        dataStr.Append(string.Concat(
            new string[]
            {
                RecordTableEnumerator.b("\x3cca\x0ecae\x4839\x4231\x4231", 9), s3, RecordTableEnumerator.b("\x2640\x386f\x4417\x2b51\x3b5c", 9), s4, RecordTableEnumerator.b(
                    "\x3cca\x0ecae\x4831", 9), s5, RecordTableEnumerator.b("\x2640\x386f\x4417\x2b51", 9), s6, RecordTableEnumerator.b("\x3bc8\x36c4", 9)
            }));
        dataStr.Append(RecordTableEnumerator.b("\x02c90\x19ce8\x3178\x40fb\x21f0\x4133\x470e\x4680\x46ef\x44f4", 9));
        dataStr.Append(RecordTableEnumerator.b("\x4081\x41f3\x0cafd\x29c1\x4315\x3e7f\x4218\x4814\x4378\x2b4d\x4c06\x4415", 9));
        dataStr.Append(RecordTableEnumerator.b("\x4797\x454e\x3ee6\x4167\x49de\x3fe5\x4312\x437c\x49d0\x4167\x458f", 9));
        dataStr.Append(RecordTableEnumerator.b("", 9));
        dataStr.Append(RecordTableEnumerator.b("", 9));
        dataStr.Append(RecordTableEnumerator.b("", 9));
        dataStr.Append(RecordTableEnumerator.b("", 9));
        return dataStr.ToString();
    }

    /// <summary>
    /// When the document root has no matching child, the scheme is left as parsed.
    /// </summary>
    private void UpdateColorScheme()
    {
        System.Xml.XmlElement root = CodeTranslator.FindChildElement(this.document.DocumentElement, RecordTableEnumerator.b("\x3343\x472f\x3bd8\x4634\x488b\x3acb", 15));
        if (root != null)
        {
            System.Xml.XmlElement node = CodeTranslator.FindChildElement(root, RecordTableEnumerator.b("\x4320\x4546\x3bd8\x4634\x488d\x3ac5\x2ce9\x3bd8\x4634\x488b\x3ac6", 15));
            // RemoveAll drops both the children and the attributes of the scheme element, so
            // WriteColors rebuilds it from nothing.
            node.RemoveAll();
            WriteColors(node);
        }
    }

    /// <summary>
    /// Reads indices 0 to 3 unconditionally, so bbnc needs at least four entries. Pairs 0/1 and 2/3
    /// are written swapped: for six entries the output order is 1, 0, 3, 2, 4, 5.
    /// </summary>
    private void WriteColors(System.Xml.XmlElement scheme)
    {
        ColorEntry[] colors = this.context.afnz.bbnc;
        // The scheme's attribute value comes from bbnb, written before any color element.
        AddAttribute(scheme, RecordTableEnumerator.b("\x3ac1\x3bd8\x4634\x488d\x3ac5\x2ce9\x3bd8\x4634\x488b\x3ac6", 9), this.context.afnz.bbnb);
        WriteColor(scheme, colors[1]);
        WriteColor(scheme, colors[0]);
        WriteColor(scheme, colors[3]);
        WriteColor(scheme, colors[2]);
        for (int i = 4; i<colors.Length; i++)
        {
            WriteColor(scheme, colors[i]);
        }
    }

    /// <summary>
    /// Each entry gets an element named by yto with one child. If yts() is true and ytp is set, the
    /// child carries ytp and the hex of ytr(), and nothing else is added. Otherwise the child
    /// carries the hex plus every key/value pair that ayqc returns for ElementKind.Attributes.
    /// </summary>
    private void WriteColor(System.Xml.XmlElement scheme, ColorEntry color)
    {
        System.Xml.XmlElement colorNode = AppendElement(scheme, RecordTableEnumerator.b("\x3bcc\x4624\x3eeb\x4137\x485b\x3814", 2), color.yto, namespaceUri);
        if (color.yts() && color.ytp != null)
        {
            System.Xml.XmlElement systemNode = AppendElement(colorNode, RecordTableEnumerator.b("\x3bcc\x4624\x3eeb\x4137\x485b\x3814", 2), RecordTableEnumerator.b("\x3bcc\x4624\x3eeb\x4137\x485b\x3814", 2), namespaceUri);
            AddAttribute(systemNode, RecordTableEnumerator.b("\x3bcc\x3bd8\x4634\x488b\x3ac6", 2), color.ytp);
            AddAttribute(systemNode, RecordTableEnumerator.b("\x3bcc\x472d\x417d\x414a\x488d\x3ac6", 2), CodeTranslator.ColorToHexWithoutAlpha(color.ytr()));
            return;
        }
        System.Xml.XmlElement node = AppendElement(colorNode, RecordTableEnumerator.b("\x3bcc\x4624\x3eeb\x4137\x485b\x3814", 2), RecordTableEnumerator.b("\x3bcc\x4624\x3eeb\x4137\x485b\x3814", 2), namespaceUri);
        AddAttribute(node, RecordTableEnumerator.b("\x3bcc\x472d\x417d\x414a\x488d\x3ac6", 2), CodeTranslator.ColorToHexWithoutAlpha(color.ytr()));
        // A null result means no extra attributes; a non-null one is cast to ArrayList of
        // StringPair, so another type would fail the cast.
        object data = color.ytq.ayqc(ElementKind.Attributes);
        if (data == null)
        {
            return;
        }
        foreach (StringPair pair in (System.Collections.ArrayList)data)
        {
            AddAttribute(node, pair.key, pair.phg);
        }
    }

    /// <summary>
    /// The attribute is created by name only and appended to the element after its value is set.
    /// </summary>
    private void AddAttribute(System.Xml.XmlElement element, string name, string value)
    {
        System.Xml.XmlAttribute attr = this.document.CreateAttribute(name);
        attr.Value = value;
        element.Attributes.Append(attr);
    }

    private void AddAttribute(System.Xml.XmlElement element, string prefix, string localName, string namespaceUri, string value)
    {
        System.Xml.XmlAttribute attr = this.document.CreateAttribute(prefix, localName, namespaceUri);
        attr.Value = value;
        element.Attributes.Append(attr);
    }

    private System.Xml.XmlElement AppendElement(System.Xml.XmlElement parent, string prefix, string localName, string namespaceUri)
    {
        System.Xml.XmlElement node = this.document.CreateElement(prefix, localName, namespaceUri);
        parent.AppendChild(node);
        return node;
    }

    /// <summary>
    /// Unlike the four-argument overload, this one passes no prefix or namespace to CreateElement.
    /// </summary>
    private System.Xml.XmlElement AppendElement(System.Xml.XmlElement parent, string name)
    {
        System.Xml.XmlElement node = this.document.CreateElement(name);
        parent.AppendChild(node);
        return node;
    }
}
