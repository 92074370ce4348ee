/*
 * Writes pieces of a worksheet's XML: the sheet view block with its pane and selection, the
 * comment author list and single comments, the dimension element, text copied from a stored XML
 * stream, and one relationship element. WriteSheetViews opens sheetViews and sheetView, writes
 * every sheetView attribute, and only then calls WritePane and WritePaneSelection, so their child
 * elements follow the attributes. WriteCommentAuthors returns a map from author name to a
 * zero-based index, and CheckComments looks up authorId in that map, so the authors must be
 * written first from the same comments. SerializeTextBox copies the inner nodes of a stored XML
 * stream into the writer, skipping its outer wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// All sheetView attributes must be written before WritePane and WritePaneSelection add child
    /// elements, because XmlWriter throws if an attribute is written after element content.
    /// </summary>
    private void WriteSheetViews(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x0739\x0739\x0730\x072c\x0733\x072c\x0731\x0736\x0733\x072c\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0733\x073e\x0731\x0739\x0737\x0738\x072f\x0734\x0739\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0736\x073f\x0738\x072a\x0739\x073d\x0731\x072b\x0730\x072b\x0733\x0732\x0735\x0738\x072d\x0735\x0730", 18));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        writer.WriteStartElement("sheetViews");
        writer.WriteStartElement("sheetView");

        IWorkbook book = sheet.Workbook;
        SerializeAttributeBool(writer, "rightToLeft", book.IsWindowProtection, false);

        IXLSRange topLeft = sheet.TopLeftCell;

        // A sheet that is not frozen writes its scrolled-to cell only when it is not column 1, row
        // 1. For example, a top-left cell at row 5, column 3 writes its local address. Otherwise
        // the stored TopLeftCellOfSheet string is used if it is not empty. A frozen sheet gets its
        // top-left cell from the pane element instead.
        if (!sheet.IsFreezePanes && topLeft != null && !(topLeft.Column == 1 && topLeft.Row == 1))
            writer.WriteAttributeString("topLeftCell", topLeft.RangeAddressLocal);
        else if (sheet.TopLeftCellOfSheet != string.Empty)
            writer.WriteAttributeString("topLeftCell", sheet.TopLeftCellOfSheet);

        SerializeAttributeBool(writer, "showGridLines", sheet.GridLinesVisible, true);
        SerializeAttributeBool(writer, "showRowColHeaders", sheet.RowColumnHeadersVisible, true);
        SerializeAttributeBool(writer, "showZeros", sheet.IsDisplayZeros, true);
        WriteIntAttribute(writer, "zoomScale", sheet.Excel2007ZoomScale, 100);
        WriteIntAttribute(writer, "zoomScaleNormal", sheet.RealZoomScaleNormal, 0);
        WriteIntAttribute(writer, "zoomScalePageLayoutView", sheet.RealZoomScalePageBreakView, 0);
        WriteIntAttribute(writer, "zoomScaleSheetLayoutView", sheet.RealZoomScalePageLayoutView, 0);

        SerializeAttributeBool(writer, "rightToLeft", sheet.IsRightToLeft, false);

        // When amzk returns false, two attributes are added: the grid line color goes into colorId
        // as the integer value of GridLineColor.
        if (!sheet.WindowTwo.amzk())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            writer.WriteAttributeString("colorId", ((int)sheet.GridLineColor).ToString());
        }

        // The first matching branch wins. A ViewMode other than Normal, Preview or Layout writes
        // no view attribute.
        if (sheet.WindowTwo.amzp())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        else if (sheet.ViewMode == ViewMode.Normal)
            writer.WriteAttributeString("view", "normal");
        else if (sheet.ViewMode == ViewMode.Preview)
            writer.WriteAttributeString("view", "pageBreakPreview");
        else if (sheet.ViewMode == ViewMode.Layout)
            writer.WriteAttributeString("view", "pageLayout");

        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        // The pane comes before the selection, matching the order of children inside sheetView.
        WritePane(writer, sheet);
        WritePaneSelection(writer, sheet);

        // These two calls close sheetView and then sheetViews, pairing with the two start calls at
        // the top.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WritePane(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x0739\x0739\x0730\x072c\x0733\x072c\x0731\x0736\x0733\x072c\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0733\x073e\x0731\x0739\x0737\x0738\x072f\x0734\x0739\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0736\x073f\x0738\x072a\x0739\x073d\x0731\x072b\x0730\x072b\x0733\x0732\x0735\x0738\x072d\x0735\x0730", 3));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        // No pane element is written when the sheet is neither frozen nor split in either
        // direction.
        if (!sheet.IsFreezePanes && sheet.VerticalSplit == 0 && sheet.HorizontalSplit == 0)
            return;

        BitFieldStream pane = sheet.Pane;

        // Skip also when the sheet has no pane record or neither split value is positive. This
        // keeps a pane with a zero size out of the output.
        if (pane == null || (pane.fde() <= 0 && pane.fdg() <= 0))
            return;

        writer.WriteStartElement("pane");

        WriteIntAttribute(writer, "ySplit", pane.fde(), 0);
        WriteIntAttribute(writer, "xSplit", pane.fdg(), 0);

        // The pane values are zero-based, and the formatter takes a one-based column, then a row,
        // as CheckComments also uses it. For example, fdj 0 and fdf 3 become column 1, row 4.
        string topLeftCell = CellAddressFormatter.iw(pane.fdj() + 1, pane.fdf() + 1);
        writer.WriteAttributeString("topLeftCell", topLeftCell);

        // The enum member name is written as the attribute value, so renaming a member of
        // PaneKind.ActivePane changes the XML.
        string state = ((PaneKind.ActivePane)pane.fdk()).ToString();
        writer.WriteAttributeString("activePane", state);

        SheetView view = sheet.WindowTwo;

        // The state attribute appears only when amzf is true: "frozen" when amza is also true,
        // otherwise "frozenSplit".
        if (view.amzf())
        {
            if (view.amza())
                writer.WriteAttributeString("state", "frozen");
            else
                writer.WriteAttributeString("state", "frozenSplit");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Unlike its neighbours, this method does not check its arguments, so sheet must not be null.
    /// </summary>
    private void WritePaneSelection(XmlWriter writer, XlsWorksheet sheet)
    {
        IXLSRange activeCell = sheet.aaa();

        // No selection element is written when there is no active cell.
        if (activeCell == null)
            return;

        string address = activeCell.RangeAddressLocal;

        writer.WriteStartElement("selection");

        // The pane attribute is added only when the sheet has a pane record, and its value comes
        // from GetActivePane.
        if (sheet.Pane != null)
            writer.WriteAttributeString("pane", ((PaneKind.ActivePane)GetActivePane(sheet.Pane)).ToString());

        // activeCell and sqref get the same address, so the written selection covers only the
        // single active cell.
        writer.WriteAttributeString("activeCell", address);
        writer.WriteAttributeString("sqref", address);
        writer.WriteEndElement();
    }

    private void CheckComments(XmlWriter writer, ICommentShape comment, IDictionary<string, int> authors)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x0739\x0739\x0730\x072c\x0733\x072c\x0731\x0736\x0733\x072c\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0733\x073e\x0731\x0739\x0737\x0738\x072f\x0734\x0739\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0736\x073f\x0738\x072a\x0739\x073d\x0731\x072b\x0730\x072b\x0733\x0732\x0735\x0738\x072d\x0735\x0730", 14));

        if (comment == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x072d\x0738\x0731\x072d\x0739\x0738\x072e\x0740\x0730\x072f\x0736\x073d\x0737\x072e\x072b\x0730\x072f\x0736\x0731\x073f\x073e\x0731\x072c\x0739\x0737\x0738\x072a\x0739\x0738\x073f\x072c\x0739\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x072c\x0738\x072a\x073d\x072b\x072e\x073f\x0730\x072c\x073e\x073a\x0732\x0730\x0737\x073a\x0731\x072d\x073b\x0730", 14));
        if (authors == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x0739\x0739\x0730\x072c\x0733\x072c\x0731\x0736\x0733\x072c\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0733\x073e\x0731\x0739\x0737\x0738\x072f\x0734\x0739\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0736\x073f\x0738\x072a\x0739\x073d\x0731\x072b\x0730\x072b\x0733\x0732\x0735\x0738\x072d\x0735\x0730", 14));

        string command = CellAddressFormatter.iw(comment.Column, comment.Row);
        // The indexer throws KeyNotFoundException for an author missing from the map, so the map
        // must be built from this sheet's comments.
        int authorId = authors[comment.Author];
        // The cast throws InvalidCastException for an ICommentShape that is not an XlsComment. It
        // is needed to reach InnerRichText.
        XlsComment c = (XlsComment)comment;

        writer.WriteStartElement(RecordTableEnumerator.b("\x072d\x0738\x0731\x072d\x0739\x0738\x072e\x0740\x0730", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("\x072d\x0738\x0731\x072d\x0739\x0738\x072e\x0740\x0730\x072b\x0739\x0731\x0730\x0736\x0731\x072d", 14), command);
        writer.WriteAttributeString(RecordTableEnumerator.b("\x072d\x0738\x0731\x072d\x0739\x0738\x072e\x0740\x0730\x0737\x073e\x072b\x072e\x063f\x0732\x0737\x0732\x0730", 14), authorId.ToString());
        writer.WriteStartElement(RecordTableEnumerator.b("\x072d\x0738\x0731\x072d\x0739\x0738\x072e\x0740\x0730\x0737\x0739\x072a\x0737\x0737\x072a\x073d\x0735", 14));
        // The rich text stream is copied inside the inner element, and the two end calls below
        // close it and then the comment element.
        this.SerializeTextBox(writer, c.InnerRichText.TextObject);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private IDictionary<string, int> WriteCommentAuthors(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x0739\x0739\x0730\x072c\x0733\x072c\x0731\x0736\x0733\x072c\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0733\x073e\x0731\x0739\x0737\x0738\x072f\x0734\x0739\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0736\x073f\x0738\x072a\x0739\x073d\x0731\x072b\x0730\x072b\x0733\x0732\x0735\x0738\x072d\x0735\x0730", 12));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        XlsCommentsCollection comments = sheet.InnerComments;
        int number = 0;
        // authors stays null when the sheet has no comments, and then nothing at all is written,
        // so callers must handle a null result.
        IDictionary<string, int> authors = null;
        int count = comments.Count;

        if (count > 0)
        {
            authors = new Dictionary<string, int>();
            writer.WriteStartElement(RecordTableEnumerator.b("\x072d\x0738\x0731\x072d\x0739\x0738\x072e\x0740\x0730\x0737", 12));
            for (int i = 0; i < count; i++)
            {
                ICommentShape shape = comments[i];
                string author = shape.Author;

                // Each author is written once, in order of first appearance. For example, authors
                // X, Y, X give X=0 and Y=1 and produce two elements.
                if (!authors.ContainsKey(author))
                {
                    writer.WriteElementString(RecordTableEnumerator.b("\x072d\x0738\x0731\x072d\x0739\x0738\x072e\x0740\x0730\x0737\x0739\x072d\x072d\x073a\x0734", 12), author);
                    authors.Add(author, number);
                    number++;
                }
            }

            writer.WriteEndElement();
        }

        return authors;
    }

    private void WriteDimension(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x0739\x0739\x0730\x072c\x0733\x072c\x0731\x0736\x0733\x072c\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0733\x073e\x0731\x0739\x0737\x0738\x072f\x0734\x0739\x0731\x0738\x073f\x073c\x0736\x073e\x0731\x073f\x0739\x073f\x072b\x0730\x0739\x0731\x072c\x0736\x073f\x0738\x072a\x0739\x073d\x0731\x072b\x0730\x072b\x0733\x0732\x0735\x0738\x072d\x0735\x0730", 2));
        // The sheet argument is not checked. The dimension element is written only when the first
        // row and first column are positive and the last column is within the workbook's
        // MaxColumnCount. Otherwise it is left out.
        if (sheet.FirstRow > 0 && sheet.FirstColumn > 0 && sheet.LastColumn <= sheet.Workbook.MaxColumnCount)
        {
            writer.WriteStartElement("dimension");
            writer.WriteAttributeString("ref", sheet.AllocatedRange.RangeAddressLocal);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Delegates to the static overload with a fixed wrapper element name.
    /// </summary>
    private void SerializeTextBox(XmlWriter writer, Stream file)
    {
        SerializeTextBox(writer, file, RecordTableEnumerator.b("", 18));
    }

    public static void SerializeTextBox(XmlWriter writer, Stream file, string elementName)
    {
        // A null or empty stream writes nothing.
        if (file == null || file.Length <= 0L)
            return;

        // Rewinding is needed because earlier reads may have left the stream position at the end,
        // which would copy nothing.
        file.Position = 0L;
        XmlReader reader = UtilityMethods.bxb(file);

        // Skips leading nodes named after the wrapper or the second fixed name, so the wrapper's
        // own start tag is not copied.
        while (reader.Name == elementName || reader.Name == RecordTableEnumerator.b("", 2))
        {
            reader.Read();
        }

        // Copies nodes until the wrapper's or the "xml" end element, or until the end of input.
        // WriteNode moves the reader past each node it copies, and the loop relies on that to
        // advance.
        while (!reader.EOF)
        {
            if ((reader.Name == elementName || reader.Name == "xml") && reader.NodeType == XmlNodeType.EndElement)
                break;

            writer.WriteNode(reader, false);
        }
    }

    /// <summary>
    /// Writes one element with the id and two values from the relation, plus one more attribute
    /// only when aeey returns true.
    /// </summary>
    private void WriteRelation(XmlWriter writer, string id, Relation relation)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (id == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (relation == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), id);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), relation.aeex());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), relation.aeew());

        if (relation.aeey())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));

        writer.WriteEndElement();
    }
}
