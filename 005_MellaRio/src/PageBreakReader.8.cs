internal partial class PageBreakReader : MellaRio.Core.Spreadsheet.XlsObject
{
    /// <summary>
    /// Reads the children of a page-setup element into the sheet's page setup, which is cast to
    /// XlsPageSetup and so must be of that type or the cast throws.
    /// </summary>
    private void ReadPageSetup(
        System.Xml.XmlReader reader, 
        MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        int key = 17;

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        // Moves the reader from any attribute back to the element, since IsEmptyElement reports
        // false while an attribute is current; a self-closing element returns here before the
        // paper size default below is applied.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        MellaRio.Core.Spreadsheet.XlsPageSetup pageSetup = (MellaRio.Core.Spreadsheet.XlsPageSetup)sheet.PageSetup;
        // Letter is set before any child is read, so it remains the paper size only when no
        // matching paper-size child follows.
        pageSetup.PaperSize = MellaRio.PaperSizeType.PaperLetter;

        // Each pass compares the current child against every known name in turn; the trailing Skip
        // then advances to the next sibling, and the loop stops at the container's end tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Value-bearing children are read by stepping onto their text node;
                // XmlConvert.ToInt32 throws FormatException on non-numeric text and
                // OverflowException outside the Int32 range, and either propagates out of this
                // method.
                reader.Read();
                pageSetup.Copies = System.Xml.XmlConvert.ToInt32(reader.Value);
                // Leaves the reader on this child's end tag, so the Skip at the bottom of the loop
                // steps past it to the next sibling.
                reader.Read();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.Read();
                pageSetup.PrintQuality = System.Xml.XmlConvert.ToInt32(reader.Value);
                // Skip on the text node moves to the child's end tag, the same position the second
                // Read in the first block reaches.
                reader.Skip();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.Read();
                // The text is parsed as a 16-bit number and cast straight to the enum, so a value
                // such as 9 becomes (PaperSizeType)9 with no check that it is a defined member.
                pageSetup.PaperSize = (MellaRio.PaperSizeType)System.Xml.XmlConvert.ToInt16(reader.Value);
                reader.Skip();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.Read();
                pageSetup.FitToPagesWide = System.Xml.XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.Read();
                pageSetup.FitToPagesTall = System.Xml.XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.Read();
                pageSetup.Zoom = System.Xml.XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Flag children carry no value: the element's presence alone sets the flag, and
                // the reader stays on its start tag so the trailing Skip passes over the whole
                // element.
                pageSetup.IsPrintGridlines = true;
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                pageSetup.BlackAndWhite = true;
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                pageSetup.Draft = true;
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                pageSetup.IsPrintGridlines = true;
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.Read();
                // The text is looked up by position in the writer's name table and that position
                // becomes the enum value; a match at index 2 gives (PrintCommentType)2, while an
                // unknown name gives -1 and leaves the current setting unchanged.
                int commentIndex = System.Array.IndexOf<string>(WorksheetXmlWriter3.PrintCommentNames, reader.Value);
                if (commentIndex != -1)
                {
                    pageSetup.PrintComments = (MellaRio.PrintCommentType)commentIndex;
                }
                reader.Skip();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                reader.Read();
                // Same positional mapping as for comments, against the error-name table; unmatched
                // text leaves PrintErrors as it was.
                int errorIndex = System.Array.IndexOf<string>(WorksheetXmlWriter3.PrintErrorNames, reader.Value);
                if (errorIndex != -1)
                {
                    pageSetup.PrintErrors = (MellaRio.PrintErrorsType)errorIndex;
                }
                reader.Skip();
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Presence of this child alone selects over-then-down page order; when it is
                // absent the existing order is kept.
                sheet.PageSetup.Order = MellaRio.OrderType.OverThenDown;
            }

            reader.Skip();
        }
    }

    private void ReadDefinedNames(
        System.Xml.XmlReader reader, 
        MellaRio.Core.INameRanges names, 
        int sheetIndex)
    {
        int key = 11;

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (names == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();

        // Matching children are handed to ReadDefinedName, which leaves the reader on the child's
        // start tag so the Skip below moves past the whole child; other children are skipped
        // unread.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                ReadDefinedName(reader, names, sheetIndex);
            }

            reader.Skip();
        }

        // Only after all names are added is one particular name looked up; when it exists and the
        // collection has a parent worksheet, its referenced range becomes that worksheet's
        // auto-filter range, so this step must follow the loop.
        MellaRio.Core.INamedRange filterRange = names[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)];
        MellaRio.Core.IWorksheet worksheet = names.ParentWorksheet;

        if (filterRange != null && worksheet != null)
        {
            worksheet.AutoFilters.Range = filterRange.RefersToRange;
        }
    }

    /// <summary>
    /// Builds one defined name from the attributes of the current element, without reading its
    /// children, and adds it to names.
    /// </summary>
    private void ReadDefinedName(
        System.Xml.XmlReader reader, 
        MellaRio.Core.INameRanges names, 
        int sheetIndex)
    {
        int key = 18;

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (names == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (sheetIndex < 0)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        NameRecord3 record = (NameRecord3)BiffRecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Name);

        // The hidden flag is optional; when the attribute is missing the record keeps the value
        // the factory gave it.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            record.SetIsHidden(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }

        reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        record.SetName(reader.Value);
        // The value of this attribute is added to acyt and, because the reader stays on it, is
        // read again below as the formula text.
        reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        acyt.Add(reader.Value);
        // sheetIndex was checked non-negative above, so the cast to ushort sees no negative input;
        // values above 65535 wrap.
        record.SetSheetIndex((ushort)sheetIndex);

        MellaRio.Core.Spreadsheet.XlsName name = new MellaRio.Core.Spreadsheet.XlsName(ReservedHandle, names, record);
        string formula = reader.Value;

        // A leading '=' is dropped before parsing, so "=Sheet1!$A$1" is passed on as
        // "Sheet1!$A$1"; text without it is passed unchanged.
        if (formula[0] == '=')
        {
            formula = reader.Value.Substring(1);
        }

        // The result of cmz on the formula text is handed to the name via ciu before the name is
        // added to the collection.
        name.ciu(formulaUtil.cmz(formula, null, null, 0, 0, true));
        names.Add(name);
        // Returns the reader from the formula attribute to the element so the caller's Skip steps
        // over the whole element.
        reader.MoveToElement();
    }

    /// <summary>
    /// Fills a comment shape from the attributes and children of the current element, passing index
    /// through to the rich-text reader.
    /// </summary>
    private void ReadCommentShape(
        System.Xml.XmlReader reader, 
        MellaRio.Core.Spreadsheet.Shapes.XlsComment comment, 
        int index)
    {
        int key = 3;

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (comment == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        // Author and visibility are optional attributes; when absent the comment keeps its
        // existing values.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            comment.Author = reader.Value;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
        {
            comment.IsVisible = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }

        // The shape type is set to Comment whether or not the attributes were present.
        comment.ShapeType = MellaRio.ExcelShapeType.Comment;
        // Moving back from the attribute is needed before the IsEmptyElement check, which is false
        // on an attribute node; a self-closing element ends the method with only the attributes
        // applied.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Text runs are written into the text object behind the comment's rich text, which
                // requires RichText to be a RichTextString or the cast throws
                // InvalidCastException.
                CellFormat7 textObject = ((MellaRio.Core.Spreadsheet.RichTextString)comment.RichText).TextObject;
                ReadCommentText(reader, index, textObject);
            }

            reader.Skip();
        }
    }

    private void ReadCommentText(
        System.Xml.XmlReader reader, 
        int index, 
        CellFormat7 textObject)
    {
        int key = 16;

        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        // The reader may sit on an attribute when this is called; returning to the element makes
        // the empty-element test reflect the element itself.
        reader.MoveToElement();

        // A self-closing text element adds no runs; otherwise ReadRichTextRun parses the content
        // into textObject, receiving the same index the caller passed in.
        if (!reader.IsEmptyElement)
        {
            ReadRichTextRun(reader, index, textObject);
        }
    }
}
