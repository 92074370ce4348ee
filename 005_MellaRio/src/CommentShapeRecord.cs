/*
 * Writes a cell comment shape as XML by overriding hooks of ShapeXmlWriter: a fixed drawing order,
 * its own element name, extra simple values, cell position elements, replacement shape-property
 * elements, and shape locks where the anchor would go. In each serialize hook the base output is
 * written first and the comment's own data is appended after it. The row and column come from the
 * XlsComment that the shape is cast to.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Collections.Generic;
using System.Xml;
using System;

internal class CommentShapeRecord : ShapeXmlWriter {
    public CommentShapeRecord() { }

    /// <summary>
    /// The same order value is returned for every comment, whatever the shape.
    /// </summary>
    protected override int GetDrawingOrder() {
        return 202;
    }

    protected override string XmlName {
        get { return RecordTableEnumerator.b("", 13); }
    }

    protected override void XmlSerializeSimpleValues(List<string> values, XlsShape shape) {
        // Base values go first, then one value for the comment is appended.
        base.XmlSerializeSimpleValues(values, shape);
        XlsComment comment = shape as XlsComment;
        if (!comment.IsVisible) {
            values.Add(RecordTableEnumerator.b("", 15));
        } else {
            values.Add(RecordTableEnumerator.b("", 15));
        }
    }

    protected override void SerializeByXmlWriter(XmlWriter writer, XlsShape shape) {
        // Both arguments are checked before anything is written, so a null argument leaves the
        // writer untouched.
        if (writer == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (shape == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        base.SerializeByXmlWriter(writer, shape);
        XlsComment comment = shape as XlsComment;
        // The position is written one less than the comment's Row and Column, e.g. Row 5 and
        // Column 3 are written as 4 and 2.
        int row = comment.Row - 1;
        writer.WriteElementString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), row.ToString());
        int column = comment.Column - 1;
        writer.WriteElementString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), column.ToString());
        // Only visible comments get this extra empty element after row and column; hidden ones
        // write none.
        if (comment.IsVisible) {
            writer.WriteElementString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), "");
        }
    }

    protected override void XmlSerializeSkipShapeProperties(XmlWriter writer) {
        // Two elements are written in place of the shape properties, each closed at once; the
        // first carries one attribute and the second carries two.
        writer.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        writer.WriteEndElement();
    }

    protected override void WriteAnchor(XmlWriter writer, XlsShape shape) {
        // This override writes only what WriteShapeLocks emits where the base would write the
        // anchor.
        WriteShapeLocks(writer, shape);
    }
}
