/*
 * Serializes worksheet and workbook view and page settings from the spreadsheet model into XML
 * through an XmlWriter. Each method takes the writer and one model object and throws
 * ArgumentNullException if either is null. Child elements are written only for values that differ
 * from a default, so default settings leave nothing in the output. WriteMargins, WriteRecords,
 * WritePrintOptions and WriteBookView open and close their own wrapping element, while
 * WriteWorksheet and WriteSheetView write straight into whatever element the caller has open.
 * WriteWorksheet calls WriteRecords for its selection list, and all element and attribute names
 * come from RecordTableEnumerator.GetString.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using System.Collections.Generic;
using MellaRio;

internal partial class WorksheetXmlWriter : BaseXmlWriter
{
    /// <summary>
    /// Writes one element whose attributes carry the page margins, writing each margin only when it
    /// differs from its default: 0.75 for left and right, 1.0 for top and bottom. Example: right
    /// 0.75, left 0.5, bottom 1.0 and top 1.0 give an element with a single attribute holding
    /// "0.5", formatted by XmlConvert.ToString.
    /// </summary>
    void WriteMargins(XmlWriter writer, XlsPageSetup page)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 5));

        if (page != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), null);

            double right = page.RightMargin;
            double left = page.LeftMargin;
            double top = page.TopMargin;
            double bottom = page.BottomMargin;

            // Attributes go out in the order right, left, bottom, top, and the exact != test means
            // any value not exactly equal to the default, such as 0.7500001, is emitted.
            if (right != 0.75)
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), null, XmlConvert.ToString(right));

            if (left != 0.75)
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), null, XmlConvert.ToString(left));

            if (bottom != 1.0)
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), null, XmlConvert.ToString(bottom));

            if (top != 1.0)
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5), null, XmlConvert.ToString(top));

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 5));
        }
    }

    /// <summary>
    /// Writes selection and pane layout for a worksheet into the element the caller already has
    /// open. Selections are written before the pane check, so a sheet with selections but no pane
    /// still gets its selection records, while the split and freeze entries are skipped.
    /// </summary>
    void WriteWorksheet(XmlWriter writer, XlsWorksheet worksheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));

        if (worksheet != null)
        {
            WorksheetPane pane = worksheet.Pane;

            List<Selection> selections = worksheet.Selections;

            if (selections != null)
            {
                // The active-pane entry is written only when there is more than one selection;
                // WriteRecords still runs for zero or one selection, and an empty list gives an
                // empty wrapper.
                if (selections.Count > 1)
                    WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16), pane.ActivePane.ToString());

                // WriteRecords throws ArgumentOutOfRangeException for more than four selections,
                // and that exception leaves this method after the active-pane entry has already
                // been written.
                WriteRecords(writer, selections);
            }

            if (pane == null)
                return;

            int horizontalSplit = pane.HorizontalSplit;
            int verticalSplit = pane.VerticalSplit;

            if (worksheet.WindowTwo.TopRow != 0)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16), worksheet.WindowTwo.TopRow.ToString());

            // Each split writes two entries, the split amount and then the first row for a
            // horizontal split or the first column for a vertical one; a zero split writes
            // neither. Example: HorizontalSplit 3 with FirstRow 5 writes "3" then "5".
            if (horizontalSplit != 0)
            {
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16), horizontalSplit.ToString());
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16), pane.FirstRow.ToString());
            }

            if (verticalSplit != 0)
            {
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16), verticalSplit.ToString());
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16), pane.FirstColumn.ToString());
            }

            FlagSettings windowTwo = worksheet.WindowTwo;

            // The two freeze flags are checked independently and written as empty elements, so
            // both can appear together.
            if (windowTwo.IsFreezePanes)
                WriteElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16));

            if (windowTwo.IsFrozenNoSplit)
                WriteElement(writer, RecordTableEnumerator.GetString("", 16), RecordTableEnumerator.GetString("", 16));
        }
        else
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));
        }
    }

    /// <summary>
    /// Writes a wrapper element with one child element per selection, in list order. A list with
    /// more than four entries is rejected before anything is written.
    /// </summary>
    void WriteRecords(XmlWriter writer, List<Selection> selections)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 6));

        if (selections == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 6));

        int count = selections.Count;
        if (count > 4)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 6));

        writer.WriteStartElement(RecordTableEnumerator.GetString("", 6), RecordTableEnumerator.GetString("", 6), null);

        for (int i = 0; i < count; i++)
        {
            Selection selection = selections[i];

            writer.WriteStartElement(RecordTableEnumerator.GetString("", 6), RecordTableEnumerator.GetString("", 6), null);
            // The pane is always written for each selection, but active row and column only when
            // nonzero, so a selection at row 0, column 0 carries only its pane.
            WriteNamedElement(writer, RecordTableEnumerator.GetString("", 6), RecordTableEnumerator.GetString("", 6), selection.Pane.ToString());

            if (selection.ActiveRow != 0)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 6), RecordTableEnumerator.GetString("", 6), selection.ActiveRow.ToString());

            if (selection.ActiveColumn != 0)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 6), RecordTableEnumerator.GetString("", 6), selection.ActiveColumn.ToString());

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element of print settings, emitting each child only when it departs from its
    /// default: one copy, letter paper, zoom 100, one page wide and tall when fitting, no comments
    /// and errors as displayed. Boolean settings such as gridlines, black and white, draft,
    /// headings and over-then-down order become empty elements when set.
    /// </summary>
    void WritePrintOptions(XmlWriter writer, IPageSetup setup)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 14));

        if (setup != null)
        {
            // The paper size is cast to int so that the numeric enum value, not its name, is
            // written.
            int value = (int)setup.PaperSize;
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), null);

            int copies = setup.Copies;
            if (copies != 1)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), copies.ToString());

            int printQuality = setup.PrintQuality;
            // Print quality is written only when it is at most 0x7FFF; larger values are left out,
            // while zero and negative values are written.
            if (printQuality <= 0x7FFF)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), printQuality.ToString());

            if (setup.PaperSize != PaperSizeType.PaperLetter)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), value.ToString());

            // Fit-to-page and zoom exclude each other: when fitting is on, zoom is not written
            // even if it differs from 100, and when it is off the page counts are not written.
            // Example: fit on, 2 wide and 1 tall writes only the width "2".
            if (setup.IsFitToPage)
            {
                int fitToPagesWide = setup.FitToPagesWide;
                if (fitToPagesWide != 1)
                    WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), fitToPagesWide.ToString());

                int fitToPagesTall = setup.FitToPagesTall;
                if (fitToPagesTall != 1)
                    WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), fitToPagesTall.ToString());
            }
            else
            {
                int zoom = setup.Zoom;
                if (zoom != 100)
                    WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), zoom.ToString());
            }

            if (setup.IsPrintGridlines)
                WriteElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14));

            if (setup.BlackAndWhite)
                WriteElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14));

            if (setup.Draft)
                WriteElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14));

            if (setup.IsPrintHeadings)
            {
                WriteElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14));
            }

            // Comment and error modes are written as strings looked up in CommentModes and
            // ErrorModes by the enum's integer value, so those arrays need an entry at every index
            // the enums can take.
            if (setup.PrintComments != MellaRio.PrintCommentType.NoComments)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), CommentModes[(int)setup.PrintComments]);

            if (setup.PrintErrors != PrintErrorsType.Displayed)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14), ErrorModes[(int)setup.PrintErrors]);

            // Only OverThenDown is marked; any other order writes nothing.
            if (setup.Order == OrderType.OverThenDown)
                WriteElement(writer, RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14));

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 14));
        }
    }

    /// <summary>
    /// Writes empty flag elements for sheet-window state into the caller's open element: one when
    /// gridlines are hidden, one when headings are hidden and one when the sheet is selected. A
    /// null WindowTwo writes nothing and returns without error.
    /// </summary>
    void WriteSheetView(XmlWriter writer, XlsWorksheet worksheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 8));

        if (worksheet != null)
        {
            FlagSettings windowInfo = worksheet.WindowTwo;
            if (windowInfo == null)
                return;

            if (!windowInfo.IsGridLinesVisible)
                WriteElement(writer, RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));
            if (!windowInfo.IsHeadingsVisible)
                WriteElement(writer, RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));
            if (windowInfo.IsSelected)
                WriteElement(writer, RecordTableEnumerator.GetString("", 8), RecordTableEnumerator.GetString("", 8));
        }
        else { throw new ArgumentNullException(RecordTableEnumerator.GetString("", 8)); }
    }

    /// <summary>
    /// Writes one workbook-window element. The active sheet index and DisplayedTab are written
    /// together only when the index is above 0, so at index 0 neither appears even if DisplayedTab
    /// is nonzero. The sheet count is written only when the group holds more than one sheet;
    /// example: index 2 with three sheets writes "2", the DisplayedTab value, then "3".
    /// </summary>
    void WriteBookView(XmlWriter writer, XlsWorkbook book)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));
        if (book != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17), null);

            int activeSheet = book.ActiveSheet.Index;
            int count = book.WorksheetGroup.Count;

            if (activeSheet > 0)
            {
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17), activeSheet.ToString());

                int firstSheet = book.DisplayedTab;
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17), firstSheet.ToString());
            }

            if (count > 1)
                WriteNamedElement(writer, RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17), count.ToString());

            writer.WriteEndElement();
        }
        else
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));
        }
    }
}
