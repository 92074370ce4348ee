/*
 * Turns XML shape markup into worksheet comment objects by overriding hooks of the shared shape
 * parser. The element that introduces the shape is skipped and a new comment is created through
 * the collection's application implementation. The base parser then feeds client-data and style
 * details into the other hooks, and registration adds the finished comment to its worksheet's
 * comment list.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using _Excel = MellaRio.Core.Spreadsheet;
using _Painting = MellaRio.Core.Painting;
using _Implementation = MellaRio.Core.Implementation;
using _Collections = MellaRio.Core.Spreadsheet.Collections;
using _HeaderFooter = MellaRio.Core.Spreadsheet.HeaderFooter;
using _Charts = MellaRio.Core.Spreadsheet.Charts;
using _Shapes = MellaRio.Core.Spreadsheet.Shapes;
using _Models = MellaRio.Core.Spreadsheet.Collections.Models;

internal class CommentShapeParser : ShapeParserBase
{
public override MellaRio.Core.Spreadsheet.Shapes.XlsShape ParseShapeType(  XmlReader reader, MellaRio.Core.Spreadsheet.Collections.ShapeCollectionBase shapes)
{
        MellaRio.Core.Spreadsheet.Shapes.XlsComment comment;
    if(  reader == null)
    {
        throw new System.ArgumentNullException(_Collections.RecordTableEnumerator.b( "", 2));
    }
    if(  shapes == null)
    {
        throw new System.ArgumentNullException(_Collections.RecordTableEnumerator.b( "", 2));
    }
    // The shape element is passed over unread, so none of its markup reaches the new comment here.
    reader.Skip();
    comment = shapes.AppImplementation.CreateComment(shapes);
    return comment;
}
protected override void ParseClientData(  XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase shape)
{
        MellaRio.Core.Spreadsheet.Shapes.XlsComment comment;
    string name;
    // With no shape to fill, the whole client-data element is skipped so the reader stays in step
    // with the document.
    if(  shape == null)
    {
        reader.Skip();
        return;
    }
    comment = shape as MellaRio.Core.Spreadsheet.Shapes.XlsComment;
    // Only element nodes are checked by name; text, whitespace and end tags fall through to the
    // next read.
    while(  reader.Read())
    {
        if(  reader.NodeType != XmlNodeType.Element)
        {
            continue;
        }
        name = reader.LocalName;
        if(  name != _Collections.RecordTableEnumerator.b( "", 9))
        {
            if(  name != _Collections.RecordTableEnumerator.b( "", 9))
            {
                reader.Skip();
            }
            else
            {
                comment.Row = reader.ReadElementContentAsInt() + 1;
            }
        }
        else
        {
            // Markup positions are zero-based and comment positions one-based, so a stored 0
            // becomes column 1.
            comment.Column = reader.ReadElementContentAsInt() + 1;
        }
    }
}
protected override void ParseStyle(  MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase shape, Dictionary<string, string> styleProperties)
{
    var comment = shape as MellaRio.Core.Spreadsheet.Shapes.XlsComment;
    ParseStyle(comment, styleProperties);
}
private void ParseStyle(  MellaRio.Core.Spreadsheet.Shapes.XlsComment comment, Dictionary<string, string> styleProperties)
{
    string value;
    bool isVisible;
    if(  comment == null)
    {
        throw new System.ArgumentNullException(_Collections.RecordTableEnumerator.b( "", 6));
    }
    if(  styleProperties == null)
    {
        throw new System.ArgumentNullException(_Collections.RecordTableEnumerator.b( "", 6));
    }
    // Comments default to visible when the style sets no value for the looked-up key; only one
    // exact value hides them.
    isVisible = true;
    if(  styleProperties.TryGetValue(_Collections.RecordTableEnumerator.b( "", 6), out value))
    {
        isVisible = value != _Collections.RecordTableEnumerator.b( "", 6);
    }
    comment.IsVisible = isVisible;
}
protected override void RegisterShape(  MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase shape)
{
    MellaRio.Core.Spreadsheet.XlsWorksheet worksheet;
    // Base registration runs first, then the comment joins the worksheet's comment list, which
    // assumes the shape's worksheet is an XlsWorksheet.
    base.RegisterShape(shape);
    worksheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)shape.Worksheet;
    worksheet.InnerComments.AddComment(shape as MellaRio.Core.ICommentShape);
}
}
