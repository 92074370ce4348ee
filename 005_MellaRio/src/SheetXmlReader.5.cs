/*
 * Streams sheet XML through a forward-only XmlTextReader and copies its values into a CellEntry3
 * and the shared sheetBuilder. ReadSheetContent hands matching children to ReadRowElement.
 * ReadRowElement creates a CellFormat2, stores it on the entry and passes it through
 * ReadRowContent to ReadCellElement. ReadCellElement appends one Band per element to the format's
 * aoor list. Each method reads unprefixed attributes, returns to the element, skips it if it is
 * empty, and otherwise loops over its children until the end tag and consumes that tag. This
 * leaves the reader just past the element it was given.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
  private void ReadSheetRoot(XmlTextReader reader, CellEntry3 entry)
  {
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        // Only attributes without a namespace are examined; prefixed ones are passed over.
        if (reader.NamespaceURI != "")
          continue;
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 4))
          entry.qni = reader.Value;
      }
      // Attribute iteration leaves the reader on an attribute node, so it must return to the
      // element before IsEmptyElement and Read act on it.
      reader.MoveToElement();
    }
    if (reader.IsEmptyElement)
    {
      // An empty element has no end tag, so Skip consumes it and the method returns before
      // ReadEndElement, which would otherwise fail.
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      // MoveToContent steps over whitespace, comments and processing instructions, so the checks
      // below see an element or the end tag.
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == RecordTableEnumerator.b("", 4) && reader.NodeType == XmlNodeType.Element)
      {
        string attribute1 = reader.GetAttribute(RecordTableEnumerator.b("", 4));
        // The child is expected to carry this attribute: GetAttribute returns null when it is
        // absent, and calling Equals on null throws.
        if (attribute1.Equals(RecordTableEnumerator.b("", 4)))
          entry.qov(true);
        reader.Skip();
      }
      else if (reader.LocalName == RecordTableEnumerator.b("", 4) && reader.NodeType == XmlNodeType.Element)
      {
        string attribute2 = reader.GetAttribute(RecordTableEnumerator.b("", 4));
        entry.qmy.adlf = CodeTranslator.ParseFunction(attribute2);
        reader.Skip();
      }
      else if (reader.LocalName == RecordTableEnumerator.b("", 4) && reader.NodeType == XmlNodeType.Element)
      {
        string attribute3 = reader.GetAttribute(RecordTableEnumerator.b("", 4));
        if (attribute3.Equals(RecordTableEnumerator.b("", 4)))
          sheetBuilder.AllowFilter = true;
        // HasStyles is set to true or false on every match, whereas AllowFilter is only ever
        // switched on.
        attribute3 = reader.GetAttribute(RecordTableEnumerator.b("", 4));
        sheetBuilder.HasStyles = attribute3.Equals(RecordTableEnumerator.b("", 4));
        reader.Skip();
      }
      else
      {
        reader.Skip();
      }
    }
    // Consuming the closing tag lets the caller's loop resume at the next sibling.
    reader.ReadEndElement();
  }

  private void ReadSheetContent(XmlTextReader reader, CellEntry3 entry)
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      // This compares the namespace by reference, so it relies on the reader's name table
      // returning the same string instance as mainNamespaceUri; an equal but separate string is
      // skipped.
      if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object) reader.NamespaceURI, (object) mainNamespaceUri))
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == RecordTableEnumerator.b("", 12) && reader.NodeType == XmlNodeType.Element)
        ReadRowElement(reader, entry);
      else
        reader.Skip();
    }
    reader.ReadEndElement();
  }

  private void ReadRowElement(XmlTextReader reader, CellEntry3 entry)
  {
    CellFormat2 xlsRow = new CellFormat2();
    // Each row element replaces entry.qmv, so after several rows the entry holds the last one.
    entry.qmv = xlsRow;
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        if (reader.NamespaceURI != "")
          continue;
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 10))
        {
          if (reader.Value == RecordTableEnumerator.b("", 10))
            xlsRow.aopd(true);
          else
            xlsRow.aopd(false);
        }
        else if (localName == RecordTableEnumerator.b("", 10))
        {
          // The parsed number is cast to byte, so values above 255 wrap.
          xlsRow.aoon = (byte) CodeTranslator.anip(reader.Value);
        }
      }
      reader.MoveToElement();
    }
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object) reader.NamespaceURI, (object) mainNamespaceUri))
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element)
        ReadRowContent(reader, xlsRow, entry);
      else
        reader.Skip();
    }
    reader.ReadEndElement();
  }

  private void ReadRowContent(XmlTextReader reader, CellFormat2 format, CellEntry3 entry)
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      // Unlike the sibling loops, this one has no namespace check, so any element whose local name
      // matches is read.
      if (reader.LocalName == RecordTableEnumerator.b("", 5) && reader.NodeType == XmlNodeType.Element)
        ReadCellElement(reader, format, entry);
      else
        reader.Skip();
    }
    reader.ReadEndElement();
  }

  private void ReadCellElement(XmlTextReader reader, CellFormat2 format, CellEntry3 entry)
  {
    Band band = new Band();
    // The band is added before its attributes are read, so it stays in the list even when the
    // element is empty.
    format.aoor.Add(band);
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        if (reader.NamespaceURI != "")
          continue;
        string localName = reader.LocalName;
        if (localName == RecordTableEnumerator.b("", 17))
        {
          band.jvp((ushort) CodeTranslator.anio(reader.Value));
          // Index 65534 gets flag 8 and is not registered through aqtp. Other indexes are
          // registered and get 1, 2 or 4 for Header, Detail or Footer. Any other content kind
          // leaves the flag unset.
          if (band.jvo() == 65534)
          {
            band.jvm((byte) 8);
          }
          else
          {
            sheetBuilder.Entries().aqtp((int) band.jvo());
            if (entry.qnc == ContentKind2.Header)
              band.jvm((byte) 1);
            else if (entry.qnc == ContentKind2.Detail)
              band.jvm((byte) 2);
            else if (entry.qnc == ContentKind2.Footer)
              band.jvm((byte) 4);
          }
        }
        else if (localName == RecordTableEnumerator.b("", 17))
        {
          if (reader.Value == RecordTableEnumerator.b("", 17))
            band.jvm(false);
        }
      }
      reader.MoveToElement();
    }
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object) reader.NamespaceURI, (object) mainNamespaceUri))
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == RecordTableEnumerator.b("", 17) && reader.NodeType == XmlNodeType.Element)
      {
        string attribute = reader.GetAttribute(RecordTableEnumerator.b("", 17));
        int globalIndex = CodeTranslator.anin(attribute);
        // Each child's parsed index is recorded on the entry and appended to band.jux in document
        // order.
        entry.qon(globalIndex);
        // The list is created lazily, so a band with no matching children keeps jux null.
        if (band.jux == null)
          band.jux = new ArrayList();
        band.jux.Add((object) globalIndex);
        reader.Skip();
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
  }
}
