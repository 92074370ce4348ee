/*
 * Holds two byte arrays, exposed as Salt and EncryptedHash, and moves them to and from one XML
 * element as base64 attributes. ReadXml fills them from an element the reader already sits on;
 * WriteXml emits that element with both attributes.
 */
using System;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
internal class EncryptionVerifier {
    private byte[] verifyHash;
    private byte[] verifyHashValue;
    internal byte[] Salt {
        get {
            return verifyHash;
        }
        set {
            verifyHash = value;
        }
    }
    internal byte[] EncryptedHash {
        get {
            return verifyHashValue;
        }
        set {
            verifyHashValue = value;
        }
    }
    internal void ReadXml(XmlReader reader) {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        // A different local name raises XmlException before any field changes.
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
            throw new XmlException();
        // A missing attribute leaves its field unchanged; a found one leaves the reader positioned
        // on that attribute.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            verifyHash = Convert.FromBase64String(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
            verifyHashValue = Convert.FromBase64String(reader.Value);
    }
    internal void WriteXml(XmlWriter writer) {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        // Both arrays must be set first, since Convert.ToBase64String throws on null.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), System.Convert.ToBase64String(verifyHash));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), System.Convert.ToBase64String(verifyHashValue));
        writer.WriteEndElement();
    }
}
