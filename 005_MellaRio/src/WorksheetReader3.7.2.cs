/*
 * Reads worksheet settings from XML into spreadsheet objects: page setup options, the auto-filter
 * range, defined names and cell comments. Each reader method expects the reader on a start
 * element, steps into its children and loops until it meets the matching end element. After
 * handling a child it calls Skip, so the reader lands on the next sibling. ReadAutoFilter hands
 * child elements to ReadDefinedNames, and ReadComment hands text children to ReadCommentText,
 * which passes the work on to ReadRichTextRun.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetReader3 : XlsObject
{
    /// <summary>
    /// Copies child elements of a page setup element onto the sheet's XlsPageSetup, and returns at
    /// once for an empty element.
    /// </summary>
    private void ReadPageSetup(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("");
        }
        // Returns from any attribute to the element itself, so IsEmptyElement reports on the
        // element and not on an attribute.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        XlsPageSetup pageSetup = (XlsPageSetup) sheet.PageSetup;
        // Letter is set before the children are read, so a page setup without a paper size child
        // keeps letter.
        pageSetup.PaperSize = PaperSizeType.PaperLetter;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            int index;
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                // Read moves onto the child's text node, whose Value holds the number; XmlConvert
                // throws FormatException for text that is not an integer.
                reader.Read();
                pageSetup.Copies = XmlConvert.ToInt32(reader.Value);
                reader.Read();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                reader.Read();
                pageSetup.PrintQuality = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                reader.Read();
                // The cast takes any short value, including ones that are not named members of
                // PaperSizeType.
                pageSetup.PaperSize = (PaperSizeType) XmlConvert.ToInt16(reader.Value);
                reader.Skip();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                reader.Read();
                pageSetup.FitToPagesWide = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                reader.Read();
                pageSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                reader.Read();
                pageSetup.Zoom = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                // For flag elements like this one, the child's presence alone sets the option, and
                // its content is not read.
                pageSetup.IsPrintGridlines = true;
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                pageSetup.BlackAndWhite = true;
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                pageSetup.Draft = true;
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                pageSetup.IsPrintGridlines = true;
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                reader.Read();
                // The text's position in the lookup array becomes the enum value. Text that is not
                // found gives -1 and leaves PrintComments unchanged.
                index = Array.IndexOf<string>(BorderLineNames.azmf, reader.Value);
                if (index != -1)
                {
                    pageSetup.PrintComments = (PrintCommentType) index;
                }
                reader.Skip();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                reader.Read();
                index = Array.IndexOf<string>(BorderLineNames.azmg, reader.Value);
                if (index != -1)
                {
                    pageSetup.PrintErrors = (PrintErrorsType) index;
                }
                reader.Skip();
            }
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                sheet.PageSetup.Order = OrderType.OverThenDown;
            }
            // Moves past the current child, or past whatever the branches left the reader on, to
            // the next sibling. The loop ends when the parent's end element is reached.
            reader.Skip();
        }
    }

    /// <summary>
    /// Reads child elements as defined names. It then sets the worksheet's auto-filter range to the
    /// range of one looked-up name, but only when that name exists and the collection has a parent
    /// worksheet.
    /// </summary>
    private void ReadAutoFilter(XmlReader reader, INameRanges names, int sheetIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (names == null)
        {
            throw new ArgumentNullException("");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                this.ReadDefinedNames(reader, names, sheetIndex);
            }
            reader.Skip();
        }
        INamedRange item = names[""];
        IWorksheet parentWorksheet = names.ParentWorksheet;
        if ((item != null) && (parentWorksheet != null))
        {
            parentWorksheet.AutoFilters.Range = item.RefersToRange;
        }
    }

    /// <summary>
    /// Builds a name record from the current element's attributes, keeps the raw formula text in
    /// definedNameFormulas, and adds the parsed XlsName to the collection.
    /// </summary>
    private void ReadDefinedNames(XmlReader reader, INameRanges names, int sheetIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (names == null)
        {
            throw new ArgumentNullException("");
        }
        if (sheetIndex < 0)
        {
            throw new ArgumentNullException("");
        }
        NameRecord2 record = (NameRecord2) RecordFactory2.npt(TBIFFRecord.Name);
        // This boolean attribute is optional and is applied only when present.
        if (reader.MoveToAttribute("", ""))
        {
            record.alpv(XmlConvert.ToBoolean(reader.Value));
        }
        // The result is ignored. If the attribute is missing, the reader stays put and Value comes
        // from whatever node it is currently on.
        reader.MoveToAttribute("", "");
        record.alqc(reader.Value);
        reader.MoveToAttribute("", "");
        this.definedNameFormulas.Add(reader.Value);
        // The cast to ushort wraps sheet indexes above 65535.
        record.alqd((ushort) sheetIndex);
        XlsName name = new XlsName(this.ReservedHandle, names, record);
        string formula = reader.Value;
        // An empty formula value makes this index throw IndexOutOfRangeException. A leading equals
        // sign is stripped, so "=Sheet1!A1" becomes "Sheet1!A1".
        if (formula[0] == '=')
        {
            formula = reader.Value.Substring(1);
        }
        name.cie(this.acya.cmh(formula, null, null, 0, 0, true));
        names.Add(name);
        // Puts the reader back on the element, so the caller's Skip moves past the whole element.
        reader.MoveToElement();
    }

    /// <summary>
    /// Copies the optional attributes onto the comment, marks it as a comment shape, and reads
    /// matching children into its rich text.
    /// </summary>
    private void ReadComment(XmlReader reader, XlsComment comment, int index)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (comment == null)
        {
            throw new ArgumentNullException("");
        }
        if (reader.MoveToAttribute("", ""))
        {
            comment.Author = reader.Value;
        }
        if (reader.MoveToAttribute("", ""))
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
            if ((reader.LocalName == "") && (reader.NamespaceURI == ""))
            {
                // The comment's RichText must be a RichTextString, otherwise the cast throws
                // InvalidCastException. Its TextObject receives the runs, with index passed
                // through.
                CellAttributes textObject = ((RichTextString) comment.RichText).TextObject;
                this.ReadCommentText(reader, index, textObject);
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Reads rich text runs from a non-empty element. An empty element leaves textObject unchanged.
    /// </summary>
    private void ReadCommentText(XmlReader reader, int index, CellAttributes textObject)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            this.ReadRichTextRun(reader, index, textObject);
        }
    }
}
