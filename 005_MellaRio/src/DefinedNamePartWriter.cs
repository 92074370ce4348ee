/*
 * Rewrites the XML of a defined name's package part. WriteTo finds the entry at the defined name's
 * PartPath in the serializer's part source and loads it into a document. It then adjusts
 * attributes on the root element and writes the whole document raw to the given writer. The
 * document is kept in a field, so UpdateRoot and the attribute and element helpers work only on a
 * document that WriteTo has already loaded.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class DefinedNamePartWriter
{
    private PackageSerializer serializer;

    private Workbook2 workbook;

    private XmlDocument document;

    private DefinedName definedName;

    private String tag;

    /// <summary>
    /// The workbook is taken from the serializer rather than passed in separately.
    /// </summary>
    internal DefinedNamePartWriter(PackageSerializer serializer, DefinedName definedName)
    {
        this.tag = RecordTableEnumerator.DecodeString("\u0081\u0081\u0081\u0081\u0081\u0081\u0086", 10);
        this.serializer = serializer;
        this.workbook = serializer.Workbook;
        this.definedName = definedName;
    }

    internal DefinedNamePartWriter(Workbook2 workbook)
    {
        this.tag = RecordTableEnumerator.DecodeString("\u0081\u0081\u0081\u0081\u0081\u0081҅", 5);
        this.workbook = workbook;
    }

    internal void WriteTo(XmlTextWriter writer)
    {
        // WriteTo reads the serializer and the defined name, and only this constructor sets both
        // of them.
        PackageReader reader = this.serializer.PartSource;
        ZipEntry entry = reader.FindEntry(this.definedName.PartPath);
        Stream stream = reader.OpenEntry(entry);
        this.document = XmlHelper.LoadDocument(stream);
        // The entry stream is closed as soon as the document is loaded, before the root is changed
        // and written out.
        stream.Close();
        this.UpdateRoot();
        // WriteRaw emits the serialized markup without escaping it, and Flush then pushes it to
        // the underlying output.
        writer.WriteRaw(XmlHelper.GetXml(this.document));
        writer.Flush();
    }

    private void UpdateRoot()
    {
        XmlElement root = this.document.DocumentElement;
        String text = RecordTableEnumerator.DecodeString("\u0081\u0081҃", 12);
        // Any existing attributes with this name are removed first, so the appends below do not
        // add duplicates to the root.
        XmlHelper.RemoveByName(root, text);
        XmlHelper.RemoveByName(root, text);
        // An attribute is appended only when the defined name is not primary; the next check does
        // the same for a name that is not default.
        bool flag = this.definedName.IsPrimary();
        if (!flag)
        {
            this.SetAttribute(root, text, text);
        }
        bool flag2 = this.definedName.IsDefault();
        if (!flag2)
        {
            this.SetAttribute(root, text, text);
        }
    }

    private void SetAttribute(XmlElement element, String name, String value)
    {
        // This single-name overload creates the attribute with no namespace, while the overload
        // below places it in the given namespace with a prefix.
        XmlAttribute xmlAttribute = this.document.CreateAttribute(name);
        xmlAttribute.Value = value;
        element.Attributes.Append(xmlAttribute);
    }

    private void SetAttribute(XmlElement element, String prefix, String localName, String namespaceUri, String value)
    {
        XmlAttribute xmlAttribute = this.document.CreateAttribute(prefix, localName, namespaceUri);
        xmlAttribute.Value = value;
        element.Attributes.Append(xmlAttribute);
    }

    private XmlElement AppendElement(XmlElement parent, String prefix, String localName, String namespaceUri)
    {
        // The new element becomes the parent's last child and is returned so callers can add
        // content to it.
        XmlElement xmlElement = this.document.CreateElement(prefix, localName, namespaceUri);
        parent.AppendChild(xmlElement);
        return xmlElement;
    }

    private XmlElement AppendElement(XmlElement parent, String name)
    {
        XmlElement xmlElement = this.document.CreateElement(name);
        parent.AppendChild(xmlElement);
        return xmlElement;
    }
}
