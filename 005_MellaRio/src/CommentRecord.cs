/*
 * Writes a cell comment as a VML shape by overriding the hooks of ShapeXmlWriter. It supplies an
 * object id and the note content type, and adds a visibility attribute to the base shape
 * attributes. After the base shape elements, it writes the comment's zero-based row and column,
 * plus an empty text box when the comment is visible. The header content is replaced, and the
 * shape properties are written as an empty element.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Collections;
using MellaRio.Core.Parser;
using System.Xml;
using MellaRio.Utilities;

internal class CommentRecord : ShapeXmlWriter
{
    protected override int GetObjectId()
    {
        return 202;
    }

    protected override string GetContentType()
    {
        return _OpenXmlContentTypes.Note;
    }

    protected override void WriteShapeAttributes(List<string> attributes, XlsShape shape)
    {
        base.WriteShapeAttributes(attributes, shape);
        // Callers must pass an XlsComment, because comm is used without a null check after the
        // as-cast.
        XlsComment comm = shape as XlsComment ;
        if (!comm.IsVisible)
            attributes.Add(_VML_ShapeAttributes.Visible);
        else
            attributes.Add(_VML_ShapeAttributes.Shown);
    }

    protected override void WriteShapeElements(XmlWriter writer, XlsShape shape)
    {
        // Both arguments are checked before the base call, so nothing is written when either one
        // is null.
        if (writer == null)
            throw new ArgumentNullException(_ASPRecordsAndAtributes.Worksheet);
        if (shape == null)
            throw new ArgumentNullException(_ASPRecordsAndAtributes.Worksheet);

        base.WriteShapeElements(writer, shape);

        XlsComment comment = shape as XlsComment;

        // The model's Row and Column are one-based and the VML values are zero-based, so a comment
        // at Row 3, Column 1 is written as row "2" and column "0".
        writer.WriteElementString(_VML_Elements.Row,
                                  _VML_Namespaces.Excell,
                                  (comment.Row - 1).ToString());
        writer.WriteElementString(_VML_Elements.Column,
                                  _VML_Namespaces.Excell,
                                  (comment.Column - 1).ToString());
        // Only visible comments get the text box element, and it is written with empty content.
        if (comment.IsVisible)
            writer.WriteElementString(_VML_Elements.TextBox,
                                      _VML_Namespaces.Vml,
                                      "");
    }

    protected override void WriteHeaderContent(XmlWriter writer)
    {
      string _ASPRecords = RecordTableEnumerator.AD("\x805d\x8053\x806Ad\x8068\x805e\x8049\x8054\x8073\x8068\x804c\x8063\x805eGF\x8048\x8053X\x806Ad\x8065A\x8049\x8068\x806D\x8068\x8068\x804cGF\x8048\x8053r\x805f\x8045th\x806er\x8048\x806Bpe\x805b\x804eg4\x8063\x804eED\x8072\x8074\x806Cr\x8042\x806E\x806E\x8048\x8054", 0x54b52bc7);

        writer.WriteStartElement(_ASPRecords, _ASPRecords);
        writer.WriteAttributeString(_ASPRecords, _ASPRecords);
        writer.WriteEndElement();

        writer.WriteStartElement(_ASPRecords, _ASPRecords);
        writer.WriteAttributeString(_ASPRecords, _ASPRecords);
        writer.WriteAttributeString(_ASPRecords, _ASPRecords, _ASPRecords);
        writer.WriteEndElement();
    }

    protected override void WriteShapeProperties(XmlWriter writer, XlsShape shape)
    {
        // The base shape properties are not written; WriteEmptyElement takes their place for every
        // comment shape.
        WriteEmptyElement(writer, shape);
    }
}
