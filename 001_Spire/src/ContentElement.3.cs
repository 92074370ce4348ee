/*
 * Reads, holds and writes a single content child of an XML element. The reader override walks
 * child nodes up to the element's own end tag. It wraps each child matched by name in an aab
 * holder and skips every other child. The writer emits the element and, when content is set,
 * writes the held child under the name the holder reports. CreateContent, exposed through
 * ContentFactory, builds an empty child on demand and refuses to replace existing content.
 */
using System;
using System.Xml;

internal class ContentElement : ef {
    private aab content;
    private aab.aac contentFactory;
    protected override void ᜀ(XmlReader reader) {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement) {
            return;
        }
        bool skipped = false;
        // After reader.Skip() the reader already sits on the following node, so the loop tests EOF
        // instead of calling Read() again, which would step past a sibling.
        while ((skipped && !reader.EOF) || reader.Read()) {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName) {
                break;
            }
            skipped = false;
            if (reader.NodeType != XmlNodeType.Element) {
                continue;
            }
            string childName = reader.LocalName;
            if (childName == "") {
                // Each matching child overwrites content, so a later match replaces an earlier
                // one.
                content = aab.ᜀ<den>("", new den(reader));
            } else if (childName == "") {
                content = aab.ᜀ<den>("", new den(reader));
            } else {
                reader.Skip();
                skipped = true;
            }
        }
    }
    private void ReadAttributes(XmlReader reader) {
    }
    public ContentElement(XmlReader reader) : base(reader) {
    }
    public ContentElement() {
    }
    protected override void ᜂ() {
    }
    protected override void ᜀ() {
        // ContentFactory returns null until this override has run and set the delegate.
        contentFactory = new aab.aac(CreateContent);
    }
    protected override void ᜁ() {
    }
    public override void ᜀ(string localName, XmlWriter writer, string ns) {
        writer.WriteStartElement(localName, ns, null);
        if (content != null) {
            string kind = content.ᜂ();
            if (kind == "") {
                content.ᜁ<den>().ᜀ("", writer, content.ᜂ());
            } else if (kind == "") {
                content.ᜁ<den>().ᜀ("", writer, content.ᜂ());
            }
        }
        writer.WriteEndElement();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public aab.aac ContentFactory() {
        return contentFactory;
    }
    private aab CreateContent(string name) {
        if (content != null) {
            // Only one content child is allowed, so a second request throws instead of
            // overwriting.
            throw new Exception("");
        }
        if (name == "") {
            content = aab.ᜀ<den>("", new den());
        } else if (name == "") {
            content = aab.ᜀ<den>("", new den());
        } else {
            // Names not matched above throw, with the requested name appended to the message.
            throw new Exception("" + name);
        }
        return content;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public aab Content() {
        return content;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetContent(aab value) {
        content = value;
    }
    public delegate void ElementHandler(ContentElement element);
    public delegate ContentElement ElementFactory();
    public delegate void ElementHandler2(ContentElement element);
}
