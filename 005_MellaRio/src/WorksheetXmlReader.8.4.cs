/*
 * Copies page-setup, defined-name and cell-comment data from an XML worksheet stream into a
 * sheet's objects. Each reader method starts on an element, walks its children until it meets the
 * closing tag, and uses a skip call to move past each child it has handled. ReadNamedRanges hands
 * each matching child to ReadDefinedName, and once all are read it may set the sheet's auto-filter
 * range from one of the new names. ReadComment copies the comment's attributes and passes its text
 * child through ReadCommentText to ReadRichText.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlReader : XlsObject
{
    /// <summary>
    /// Fills the sheet's page setup from the child elements of the current element. Value elements
    /// are read from their text node; flag elements set a property just by being present.
    /// </summary>
    private void ReadPageSetup(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }

        // The caller may have left the reader on an attribute, and IsEmptyElement is only
        // meaningful on the element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        XlsPageSetup pageSetup = (XlsPageSetup)sheet.PageSetup;
        // Letter is set before the children are read, so it remains the paper size unless a child
        // supplies another value.
        pageSetup.PaperSize = PaperSizeType.PaperLetter;

        // The loop ends on the parent's end tag. After a value element is handled, the reader sits
        // on that child's end tag, which matches none of the later checks, so the Skip at the
        // bottom moves it on to the next sibling.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();
                pageSetup.Copies = XmlConvert.ToInt32(reader.Value);
                reader.Read();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();
                pageSetup.PrintQuality = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();
                // The text is parsed as a 16-bit integer and cast directly to the enum, so it is
                // not checked against the defined members.
                pageSetup.PaperSize = (PaperSizeType)(XmlConvert.ToInt16(reader.Value));
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();
                pageSetup.FitToPagesWide = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();
                pageSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();
                pageSetup.Zoom = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                // These branches never read a value: an empty flag element such as an empty tag is
                // enough, and the Skip below moves past it.
                pageSetup.IsPrintGridlines = true;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                pageSetup.BlackAndWhite = true;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                pageSetup.Draft = true;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                pageSetup.IsPrintGridlines = true;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();
                // The enum value is the position of the text in SheetCellKey.azln; if the text is
                // not in the array, IndexOf returns -1 and PrintComments keeps its current value.
                int iprintComments = Array.IndexOf<string>(SheetCellKey.azln, reader.Value);

                if (iprintComments != -1)
                {
                    pageSetup.PrintComments = (PrintCommentType)iprintComments;
                }
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                reader.Read();

                // Follows the same lookup as PrintComments, using the array SheetCellKey.azlo.
                int iprintErrors = Array.IndexOf<string>(SheetCellKey.azlo, reader.Value);

                if (iprintErrors != -1)
                {
                    pageSetup.PrintErrors = (PrintErrorsType)iprintErrors;
                }
                reader.Skip();
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NamespaceURI == RecordTableEnumerator.b("", 6))
            {
                sheet.PageSetup.Order = OrderType.OverThenDown;
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Adds a name to the collection for each matching child. It then looks up one particular name,
    /// and if that name exists and the collection belongs to a worksheet, its range becomes the
    /// worksheet's auto-filter range.
    /// </summary>
    private void ReadNamedRanges(XmlReader reader, INameRanges names, int sheetIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (names == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 0) && reader.NamespaceURI == RecordTableEnumerator.b("", 0))
            {
                ReadDefinedName(reader, names, sheetIndex);
            }
            reader.Skip();
        }

        // This lookup runs after the loop, so it sees every name the loop added.
        MellaRio.Core.INamedRange filterRange = names[RecordTableEnumerator.b("", 0)];
        IWorksheet parentSheet = names.ParentWorksheet;
        if (filterRange != null && parentSheet != null)
        {
            parentSheet.AutoFilters.Range = filterRange.RefersToRange;
        }
    }

    /// <summary>
    /// Creates a Name record, fills it from the element's attributes, and adds the parsed name to
    /// the collection.
    /// </summary>
    private void ReadDefinedName(XmlReader reader, INameRanges names, int sheetIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (names == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        // A negative index is rejected before it is cast to ushort. Values above 65535 would wrap
        // when cast.
        if (sheetIndex < 0)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        NameFormula nameRecord = (NameFormula)RecordFactory.npe(TBIFFRecord.Name);
        // This attribute is optional; if it is absent, alpf is not called.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13)))
        {
            nameRecord.alpf(XmlConvert.ToBoolean(reader.Value));
        }

        reader.MoveToAttribute(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        nameRecord.alpm(reader.Value);
        // The value of this attribute is kept in collectedNames and is also the formula parsed
        // below.
        reader.MoveToAttribute(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        collectedNames.Add(reader.Value);
        nameRecord.alpn((ushort)sheetIndex);
        XlsName name = new XlsName(this.ReservedHandle, names, nameRecord);
        string formula = reader.Value;
        // The value must not be empty, because index 0 is read. A leading '=' is removed, so
        // "=Sheet1!A1" is parsed as "Sheet1!A1".
        if (formula[0] == '=')
        {
            formula = reader.Value.Substring(1);
        }

        // The formula is parsed with no worksheet and no substitution dictionary.
        name.cir(formulaUtil.cmt(formula, (IWorksheet)null, (Dictionary<string, string>)null, 0, 0, true));
        names.Add(name);
        // Moves the reader back from the attribute to the element, so the caller's Skip moves past
        // the whole element.
        reader.MoveToElement();
    }

    /// <summary>
    /// Copies the optional attributes to the comment and always sets its shape type to Comment,
    /// even when the element has no children.
    /// </summary>
    private void ReadComment(XmlReader reader, XlsComment comment, int index)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (comment == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8)))
        {
            comment.Author = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8)))
        {
            comment.IsVisible = XmlConvert.ToBoolean(reader.Value);
        }

        comment.ShapeType = ExcelShapeType.Comment;
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 8) && reader.NamespaceURI == RecordTableEnumerator.b("", 8))
            {
                // The cast requires the comment's RichText to be a RichTextString, whose
                // TextObject receives the parsed text.
                CellOptions textObject = ((RichTextString)comment.RichText).TextObject;
                ReadCommentText(reader, index, textObject);
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Returns without changing textObject when the text element is empty; otherwise it passes the
    /// reader, index and text object to ReadRichText.
    /// </summary>
    private void ReadCommentText(XmlReader reader, int index, CellOptions textObject)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        ReadRichText(reader, index, textObject);
    }
}
