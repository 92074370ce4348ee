/*
 * Holds two byte arrays and round-trips them through XML as base64 attributes of a single element.
 * ReadXml checks the element name, then fills each array only when its attribute is present;
 * otherwise the earlier value is kept. WriteXml writes the element back with both attributes.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class EncodedBinaryData
{
    private byte[] _xlsCellName;
    private byte[] _xlsRevisionInfo;
#region Properties
    internal byte[] XlsCellName
    {
        get { return _xlsCellName; }
        set { _xlsCellName = value; }
    }
    internal byte[] XlsRevisionInfo
    {
        get { return _xlsRevisionInfo; }
        set { _xlsRevisionInfo = value; }
    }
#endregion
#region Methods
    /// <summary>
    /// The reader must already sit on the element. A different local name throws XmlException
    /// before either field changes. Each successful MoveToAttribute leaves the reader on that
    /// attribute node.
    /// </summary>
    internal void ReadXml(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
            throw new XmlException();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
            this._xlsCellName = Convert.FromBase64String(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
            this._xlsRevisionInfo = Convert.FromBase64String(reader.Value);
    }
    /// <summary>
    /// Writes one element whose attributes hold the arrays as base64 text. For example, bytes {1,
    /// 2, 3} are written as "AQID".
    /// </summary>
    internal void WriteXml(XmlWriter w)
    {
        if (w == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        w.WriteStartElement(RecordTableEnumerator.b("", 5));
        w.WriteAttributeString(RecordTableEnumerator.b("", 5), Convert.ToBase64String(this._xlsCellName));
        w.WriteAttributeString(RecordTableEnumerator.b("", 5), Convert.ToBase64String(this._xlsRevisionInfo));
        w.WriteEndElement();
    }
#endregion
}
