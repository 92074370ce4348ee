/*
 * Reads a worksheet's XML sections with an XmlTextReader, switching on each child element's local
 * name and writing what it finds into the shared workbook context held in records.
 * ReadWorksheetBody sets the context kind and reads namespaces first. It then hands nested
 * sections to ReadSheetProperties, ReadSheetElements and ReadReferenceName. Finally it calls
 * AssignRowIndices, so numbering happens only once the whole body has been read. Each reading loop
 * steps into the first child, then expects every branch to move the reader past its element, and
 * stops at the parent's end tag.
 */
#nullable disable
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
    /// <summary>
    /// Index of the book, supplied by the caller; m_workbook is instead reached through the sheet's
    /// Parent.
    /// </summary>
    private FileIndex m_fileIndex;
    private RecordTable6 m_sheet;
    private Workbook2 m_workbook;
    private WorkbookContext2 records;
    /// <summary>
    /// Namespace prefixes supplied by the caller and kept for the namespace handling done while
    /// reading.
    /// </summary>
    private Hashtable m_prefixes;
    private string mstrMicrosoftNameSpace;
    private string strPlate;
    private bool blnReplaceCalcTextDone;
    private bool blnMergePlate;
    private Hashtable m_lookup = new Hashtable();
    private ArrayList m_arrGroups = new ArrayList();
    /// <summary>
    /// Indexed by each field's tuq() value in AssignRowIndices, so its order must match those
    /// values.
    /// </summary>
    private ArrayList m_cellRecords = new ArrayList();

    /// <summary>
    /// creates new WorksheetReader3
    /// </summary>
    internal WorksheetReader3(
      RecordTable6 sheet,
      FileIndex book,
      WorkbookContext2 records,
      Hashtable prefixes)
    {
      this.m_fileIndex = book;
      this.m_sheet = sheet;
      this.records = records;
      // Requires sheet.Parent to be set before construction, since the workbook is reached through
      // it.
      this.m_workbook = this.m_sheet.Parent.afos();
      this.m_prefixes = prefixes;
    }

    /// <summary>
    /// Runs after the body is read: first remaps field indices, then numbers rows sequentially
    /// across records.
    /// </summary>
    private void AssignRowIndices()
    {
      int rowIndex = 0;
      int count = this.records.rpz().Count;
      CellCollection2 cells = this.records.rpe().abcu();
      if (cells != null)
      {
        foreach (FieldRecord field in cells)
        {
          // Out-of-range values, including negatives, are left unchanged instead of being remapped
          // through m_cellRecords.
          if (field.tuq() >= 0 && field.tuq() < count)
          {
            CellRecord3 cellRecord = (CellRecord3) this.m_cellRecords[field.tuq()];
            field.tuq(cellRecord.aumr());
          }
        }
      }
      // The counter is not reset between records, so records with 3 and 2 entries get 0,1,2 and
      // then 3,4, and rop ends at 5.
      for (int index = 0; index < count; ++index)
      {
        CellRecord3 record = this.records.rpz().aksv(index);
        if (record.auko() != null)
        {
          for (int rowNumber = 0; rowNumber < record.aukn().Count; ++rowNumber)
            record.aukn().hcv(rowNumber).auhe(rowIndex++);
        }
      }
      this.records.rop = rowIndex;
    }

    internal void ReadColumnsSection(XmlTextReader reader)
    {
      this.ReadNamespaces(reader);
      // An empty element has no children or end tag, so this returns leaving the reader on it for
      // the caller to advance.
      if (reader.IsEmptyElement)
        return;
      reader.Read();
      // Stops on the parent's end tag without consuming it; every branch must advance the reader
      // or the loop never ends.
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        reader.MoveToContent();
        if (reader.LocalName == RecordTableEnumerator.b("", 14))
        {
          RichTextSerializer styleSet = this.ReadStyleSet(reader);
          // A style set without apqu adds nothing to the context.
          if (styleSet.apqu != null)
          {
            this.records.rqd().rle(CodeTranslator.AppendItems(styleSet.apqu, this.m_workbook));
            this.records.rmr.pgj = styleSet.apqu;
          }
        }
        else
          reader.Skip();
      }
    }

    internal void ReadWorksheetBody(XmlTextReader reader)
    {
      // Set before any child is read so the branches below act on a worksheet context.
      this.records.rpf(ContextKind.Worksheet);
      this.ReadNamespaces(reader);
      if (reader.IsEmptyElement)
        return;
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        reader.MoveToContent();
        if (reader.LocalName == RecordTableEnumerator.b("", 8))
        {
          // This element must have content; an empty one is rejected with FormulaException rather
          // than skipped.
          if (reader.IsEmptyElement)
            throw new FormulaException(ErrorCode3.UnexpectedElement, RecordTableEnumerator.b("", 8));
          this.ReadSheetProperties(reader);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 8))
        {
          string value = this.ReadValueOrElement(reader);
          if (value != null && value == RecordTableEnumerator.b("", 8))
            this.records.rph(false);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
        {
          this.ReadSheetElements(reader, this.records.rqd().rmd());
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 8))
        {
          this.records.rmr.pgc = reader.GetAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
          reader.Skip();
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 8))
        {
          string value = this.ReadValueOrElement(reader);
          if (value != null)
          {
            int styleIndex = CodeTranslator.anin(value);
            // Only indices 1 to 48 are applied; other parsed values are ignored.
            if (styleIndex >= 1 && styleIndex <= 48)
              this.ApplyHighlightStyle(styleIndex);
          }
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
        {
          this.ReadReferenceName(reader);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 8))
        {
          // The raw XML is stored first and re-parsed from a copy, because ReadOuterXml has
          // already moved the main reader past it.
          this.records.rmr.pgf = reader.ReadOuterXml();
          XmlTextReader innerReader = XmlHelper.CreateReaderFromStringReader(new StringReader(this.records.rmr.pgf));
          innerReader.Read();
          innerReader.MoveToContent();
          if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
          {
            innerReader.Read();
            innerReader.MoveToContent();
            if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
            {
              innerReader.Read();
              innerReader.MoveToContent();
              if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
              {
                // Passes over one sibling at this level before looking for the next expected
                // element.
                innerReader.Skip();
                innerReader.Read();
                innerReader.MoveToContent();
                if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
                {
                  innerReader.Read();
                  innerReader.MoveToContent();
                  if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
                  {
                    string value = this.ReadValueOrElement(innerReader);
                    if (value != null)
                    {
                      int styleIndex = CodeTranslator.anin(value);
                      if (styleIndex >= 1 && styleIndex <= 48)
                      {
                        this.ApplyHighlightStyle(styleIndex);
                        // Once the nested value yields a usable index, the stored raw XML is
                        // cleared so the element is not kept twice.
                        this.records.rmr.pgf = null;
                      }
                    }
                  }
                }
              }
            }
          }
          // Closed whether or not the expected nesting was found.
          innerReader.Close();
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 8))
        {
          this.records.rmr.pgg = reader.ReadOuterXml();
        }
        else
          reader.Skip();
      }
      // Needs every section read first, because it numbers all records' entries in one pass.
      this.AssignRowIndices();
    }

    private void ApplyHighlightStyle(int styleIndex)
    {
      // Always recorded; indices 41 to 48 also get the fixed colours and centre alignment below.
      this.records.rot(styleIndex);
      switch (styleIndex)
      {
        case 41:
        case 42:
        case 43:
        case 44:
        case 45:
        case 46:
        case 47:
        case 48:
          this.records.rqd().__n2c624232cdd221771294dfbb().xqp(Color.White);
          this.records.rqd().rla().orp(CellAlignment2.Center);
          this.records.rqd().rla().orr(Color.Black);
          break;
      }
    }

    private void ReadReferenceName(XmlTextReader reader)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        reader.MoveToContent();
        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 17))
        {
          string name = reader.ReadElementString();
          if (name != null && name.Length > 0)
          {
            name = name.Trim();
            // A leading bracketed part is dropped: "[Book1]Sheet1" becomes "Sheet1", while
            // "[Book1]" becomes null and is ignored. Without a closing ']' the name is kept as is.
            if (name.Length > 0 && name[0] == '[')
            {
              int closingIndex = name.IndexOf(']');
              if (closingIndex != -1)
                name = name.Length > closingIndex + 1 ? name.Substring(closingIndex + 1) : null;
            }
            if (name != null && name.Length > 0)
              this.records.rot(name);
          }
        }
        else
          reader.Skip();
      }
      // Consumes the closing tag, unlike ReadColumnsSection, which leaves it for its caller.
      reader.ReadEndElement();
    }

    internal void ReadSheetProperties(XmlTextReader reader)
    {
      // Reset to false here; only the element handled further down sets it again.
      this.records.rpm(false);
      bool noStyleEntry = true;
      reader.Read();
      bool hasShapeProperties = false;
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        reader.MoveToContent();
        // Uses a reference comparison, which depends on the reader's name table atomizing
        // namespace strings. mstrMicrosoftNameSpace must therefore be that same instance, or every
        // element is skipped.
        if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object) reader.NamespaceURI, (object) this.mstrMicrosoftNameSpace))
        {
          reader.Skip();
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19))
        {
          // Counted as seen even when empty, which stops the adyj(true) default after the loop.
          hasShapeProperties = true;
          if (reader.IsEmptyElement)
            reader.Skip();
          else
            this.ReadShapeProperties(reader, this.records.rqa(), true);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19))
        {
          string value = this.ReadValueOrElement(reader);
          CellInfo3 cellInfo = this.records.rqa();
          // A missing value gives null, which differs from the string and so sets true.
          cellInfo.adyj(value != RecordTableEnumerator.b("", 19));
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
        {
          this.ReadSheetData(reader);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
        {
          this.ReadSection(reader);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
        {
          this.ReadRecordFields(reader, this.records.rqy().ose());
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
        {
          this.ReadRecordFields(reader, this.records.rrf().ose());
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
        {
          this.ReadRecordFields(reader, this.records.rrh().ose());
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
        {
          noStyleEntry = false;
          this.ReadStyleEntry(reader);
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19))
        {
          string value = this.ReadValueOrElement(reader);
          // An element with no value counts as true; otherwise the text is parsed by ankq.
          if (value == null)
            this.records.rpm(true);
          else
            this.records.rpm(CodeTranslator.ankq(value));
        }
        else if (reader.LocalName == RecordTableEnumerator.b("", 19))
        {
          string value = this.ReadValueOrElement(reader);
          if (value != null)
            this.records.rpf(CodeTranslator.anks(value));
        }
        else
          reader.Skip();
      }
      reader.ReadEndElement();
      // Without a style entry element, rpf(false) is applied after the loop.
      if (noStyleEntry)
        this.records.rpf(false);
      // For Kind45 or Kind48 tokens, roz is zeroed unless blnReplaceCalcTextDone is already set.
      if (!this.blnReplaceCalcTextDone && (this.records.rpx() == TokenKind.Kind45 || this.records.rpx() == TokenKind.Kind48))
        this.records.roz(0);
      // With no shape properties element present, adyj defaults to true.
      if (!hasShapeProperties)
        this.records.rqa().adyj(true);
    }
}
