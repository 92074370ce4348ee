/*
 * Brings an XML part in line with workbook data and writes it into a package. ParseChildren scans
 * a parent's child elements and turns two text values from each qualifying element into a row and
 * a column. It looks up the matching workbook value, lets WriteStyleElement refresh the size,
 * anchor, mode and relationship settings, and collects each value in Entries. ApplyNodeStyles does
 * a similar refresh for one node by matching two converted names against workbook shapes through
 * FindStyleByName, adding shapes that have text to Styles. WriteHeader builds the root element,
 * the Add helpers create nodes owned by this.document, and SaveToArchive serializes that document
 * into a named archive entry.
 */
using System;
using System.Xml;
using System.IO;
internal partial class SheetXmlWriter3
{
    /// <summary>
    /// Returns true when at least one qualifying element has an absent or empty text value, or has
    /// no workbook value for its key. Such elements are skipped and left as they are. The result is
    /// false when every qualifying element is rewritten or none qualify.
    /// </summary>
    private bool ParseChildren(XmlNode parent)
    {
        XmlNode anchorNode = null;
        bool hasMissing = false;
        XmlNodeList children = parent.ChildNodes;
        for (int index = 0; index < children.Count; index++)
        {
            XmlElement child = children[index] as XmlElement;
            if (child == null)
                continue;
            if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
                anchorNode = child;
            if (child.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
                continue;
            if (child.Attributes.Count <= 0)
                continue;
            XmlAttribute typeAttribute = XmlHelper2.bayy(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
            if (typeAttribute == null)
                continue;
            if (typeAttribute.Value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
                continue;
            string firstText = null;
            string secondText = null;
            XmlNode anchorElement = null;
            XmlNode referenceElement = null;
            XmlNodeList items = child.ChildNodes;
            // If an item name repeats, the later element overwrites the text and node taken from
            // the earlier one.
            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
            {
                XmlElement item = items[itemIndex] as XmlElement;
                if (item == null)
                    continue;
                if (item.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
                {
                    firstText = XmlHelper2.bayy(item);
                    // referenceElement is set together with firstText, so any element that passes
                    // the check below has a non-null referenceElement. WriteStyleElement relies on
                    // it for the namespace of a newly created element.
                    referenceElement = item;
                }
                else if (item.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
                {
                    secondText = XmlHelper2.bayy(item);
                }
                else if (item.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
                {
                    anchorElement = item;
                }
            }
            if (firstText == null || secondText == null || firstText.Length == 0 || secondText.Length == 0)
            {
                hasMissing = true;
                continue;
            }
            // Both texts go through the same conversion, and the resulting row and column pair
            // forms the lookup key through DateConverter.avgo.
            int row = CodeTranslator.anin(firstText);
            int column = CodeTranslator.anin(secondText);
            string cellKey = DateConverter.avgo(row, column);
            CellValue4 value = this.asft.Workbook.loh().oep(cellKey);
            if (value == null)
            {
                hasMissing = true;
                continue;
            }
            this.WriteStyleElement(parent, child, anchorElement, referenceElement, anchorNode, value);
            // Entries only receives values whose XML was actually rewritten.
            this.Entries.Add(value);
        }
        return hasMissing;
    }
    private string FindChildText(XmlNode node)
    {
        XmlNodeList children = node.ChildNodes;
        for (int index = 0; index < children.Count; index++)
        {
            XmlElement child = children[index] as XmlElement;
            if (child == null)
                continue;
            if (child.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8))
                return CodeTranslator.GetAttributeValue(child, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8));
        }
        return null;
    }
    /// <summary>
    /// Returns true only when the key is listed in aypo but no shape matches. Every other exit
    /// returns false, including a successful update.
    /// </summary>
    private bool ApplyNodeStyles(XmlNode node)
    {
        string kind = this.FindChildText(node);
        if (kind != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13))
            return false;
        string firstName = CodeTranslator.anhb(CodeTranslator.GetAttributeValue(node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)));
        string secondName = CodeTranslator.anhb(CodeTranslator.GetAttributeValue(node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13)));
        // The key joins the two converted names with a separator, so it must match the form of the
        // entries kept in aypo.
        string key = firstName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13) + secondName;
        if (!this.asft.Workbook.lnd.aypo.Contains(key))
            return false;
        DrawingShape shape = this.FindStyleByName(firstName, secondName);
        if (shape == null)
            return true;
        XmlElement container = CodeTranslator.FindChildElement(node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
        if (container == null)
            return false;
        // For picture shapes, the link attribute takes the relationship entry indexed by
        // ItemCount(). The cast assumes kqx holds a string at that index.
        if (shape.GetAlignment() == NodeKind.Picture)
        {
            XmlElement linkElement = CodeTranslator.FindChildElement(node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
            XmlAttribute linkAttribute = XmlHelper2.bayy(linkElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
            linkAttribute.Value = (string)this.asft.ExternalRelationships.kqx[((PictureShape)shape).ItemCount()];
        }
        XmlElement anchorElement = CodeTranslator.FindChildElement(container, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
        XmlElement textElement = CodeTranslator.FindChildElement(container, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
        string size = this.BuildSizeString(shape);
        // Updating an existing attribute instead of appending keeps a single size attribute on the
        // node.
        XmlAttribute sizeAttribute = XmlHelper2.bayy((XmlElement)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13));
        if (sizeAttribute == null)
            this.AddAttribute((XmlElement)node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",13), size);
        else
            sizeAttribute.Value = size;
        string anchor = this.BuildAnchorString(shape);
        if (anchorElement != null)
            XmlHelper2.bayz(anchorElement, anchor);
        // Size and anchor are already written at this point. The checks below only decide whether
        // the text element is filled and the shape is recorded in Styles.
        if (textElement == null)
            return false;
        if (shape.fyh() == null)
            return false;
        if (shape.fyh().Length <= 0)
            return false;
        this.Styles.Add(shape);
        XmlHelper2.bayz(textElement, shape.fyh());
        return false;
    }
    /// <summary>
    /// Returns the first shape from lqp() whose Anchor matches both names under ordinal string
    /// comparison. Shapes without an Anchor are skipped, and null means no match.
    /// </summary>
    private DrawingShape FindStyleByName(string firstName, string secondName)
    {
        foreach (DrawingShape shape in this.asft.Workbook.lqp())
        {
            if (shape.Anchor == null)
                continue;
            if (shape.Anchor.anle != firstName)
                continue;
            if (shape.Anchor.anlf != secondName)
                continue;
            return shape;
        }
        return null;
    }
    private void WriteStyleElement(XmlNode parent, XmlNode container, XmlNode anchorElement, XmlNode referenceElement, XmlNode target, CellValue4 value)
    {
        // value.tjt() is cast to DrawingShape, so a value of any other type throws
        // InvalidCastException.
        string size = this.BuildSizeString((DrawingShape)value.tjt());
        XmlAttribute sizeAttribute = XmlHelper2.bayy((XmlElement)parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8));
        if (sizeAttribute == null)
            this.AddAttribute((XmlElement)parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8), size);
        else
            sizeAttribute.Value = size;
        string anchor = this.BuildAnchorString((DrawingShape)value.tjt());
        // A missing anchor element is created in referenceElement's namespace, which is why
        // ParseChildren only calls this when referenceElement has been found.
        if (anchorElement == null)
        {
            anchorElement = this.document.CreateElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8), ((XmlElement)referenceElement).NamespaceURI);
            XmlHelper2.bayz(anchorElement, anchor);
            XmlHelper2.bayz(container, anchorElement, referenceElement);
        }
        else
        {
            XmlHelper2.bayz(anchorElement, anchor);
        }
        if (target != null)
        {
            // mode starts from a fixed value and gets a suffix appended when value.tjv() is true.
            string mode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8);
            if (value.tjv())
                mode += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8);
            XmlAttribute modeAttribute = XmlHelper2.bayy((XmlElement)target, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8));
            if (modeAttribute == null)
                this.AddAttribute((XmlElement)target, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8), mode);
            else
                modeAttribute.Value = mode;
        }
        // When the shape has no relationship, or parent has no link child, the method stops and
        // leaves any link attribute untouched.
        string relation = this.asft.ExternalRelationships.krd((DrawingShape)value.tjt());
        if (relation == null)
            return;
        XmlNode linkElement = CodeTranslator.FindChildElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8));
        if (linkElement == null)
            return;
        XmlAttribute linkAttribute = XmlHelper2.bayy((XmlElement)target, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8));
        if (linkAttribute == null)
            this.AddAttribute((XmlElement)linkElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",8), relation);
        else
            linkAttribute.Value = relation;
    }
    /// <summary>
    /// Example: a 2500-byte document is copied in chunks of 1024, 1024 and 452 bytes. A final Read
    /// then returns 0, which is written as an empty chunk and ends the loop.
    /// </summary>
    private void SaveToArchive(PackageWriter writer, string entryName)
    {
        byte[] buffer;
        int count;
        MemoryStream stream = new MemoryStream();
        this.document.Save(stream);
        // The size is checked before the entry is created, so an oversize document leaves no entry
        // in the archive.
        if (stream.Length >= int.MaxValue)
            throw new FormulaException(ErrorCode3.FileTooLarge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17));
        ArchiveEntry entry = writer.axov(entryName);
        // The entry timestamp uses local time, not UTC.
        entry.gtc(DateTime.Now);
        // Save leaves the stream positioned at its end. Without rewinding, the first Read would
        // return 0 and nothing would be copied.
        stream.Position = 0L;
        buffer = new byte[1024];
        do
        {
            count = stream.Read(buffer, 0, buffer.Length);
            writer.Write(buffer, 0, count);
        } while (count > 0);
        writer.Flush();
    }
    /// <summary>
    /// Appends the document element, so it must run while this.document has no root, because
    /// XmlDocument rejects a second document element.
    /// </summary>
    private void WriteHeader()
    {
        XmlElement root;
        string namespaceUri;
        XmlAttribute attribute;
        root = this.document.CreateElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18));
        this.document.AppendChild(root);
        // All three attributes share one namespace URI; their values come from CreatorName, asfy
        // and CellNamespace in that order.
        namespaceUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18);
        attribute = this.document.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), namespaceUri);
        attribute.Value = this.CreatorName;
        root.Attributes.Append(attribute);
        attribute = this.document.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), namespaceUri);
        attribute.Value = this.asfy;
        root.Attributes.Append(attribute);
        attribute = this.document.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18), namespaceUri);
        attribute.Value = this.CellNamespace;
        root.Attributes.Append(attribute);
    }
    /// <summary>
    /// The helpers create nodes through this.document, because XmlDocument refuses to append nodes
    /// created by another document. This one uses a plain name with no namespace.
    /// </summary>
    private void AddAttribute(XmlElement element, string name, string value)
    {
        XmlAttribute attribute = this.document.CreateAttribute(name);
        attribute.Value = value;
        element.Attributes.Append(attribute);
    }
    private void AddQualifiedAttribute(XmlElement element, string prefix, string localName, string namespaceUri, string value)
    {
        XmlAttribute attribute = this.document.CreateAttribute(prefix, localName, namespaceUri);
        attribute.Value = value;
        element.Attributes.Append(attribute);
    }
    /// <summary>
    /// Returns the new element so callers can add attributes or children to it directly.
    /// </summary>
    private XmlElement AddQualifiedElement(XmlElement parent, string prefix, string localName, string namespaceUri)
    {
        XmlElement element = this.document.CreateElement(prefix, localName, namespaceUri);
        parent.AppendChild(element);
        return element;
    }
    private XmlElement AddChildElement(XmlElement parent, string name)
    {
        XmlElement element = this.document.CreateElement(name);
        parent.AppendChild(element);
        return element;
    }
}
