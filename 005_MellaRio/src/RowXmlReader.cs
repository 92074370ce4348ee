/*
 * Reads a workbook XML document into the preallocated object arrays held in block.amdo.qox.
 * ReadRows first has ReadHeader check the root's namespace and name. It then walks the root's
 * child elements and passes each one whose local name matches a fixed string to ReadRow, using a
 * row index that grows by one per match. ReadRow turns each cell element's attribute into a value
 * and stores it only when CanStore finds room, so rows and cells beyond the preallocated sizes are
 * dropped without error.
 */
using System;
using System.Xml;
using Strings = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

class RowXmlReader
    {
    private string name;
    private StyleSheet styles;
    private CellBlock2 block;
    private EvaluationContext context;
    private string namespaceUri;
    private PackageArchive archive;
    private RecordTable2 table;

    internal RowXmlReader(RecordTable2 table, CellBlock2 block, string name, PackageArchive archive)
    {
      this.table = table;
      this.name = name;
      this.styles = table.aypi.afnx().tex();
      this.block = block;
      this.context = table.aypi;
      this.archive = archive;
    }

    internal void ReadRows(XmlTextReader reader)
    {
      int rowIndex = 0;
      if (block.amdo != null)
        block.amdo.qpb();
      ReadHeader(reader);
      // An empty root element has no children, so nothing is read after the header.
      if (reader.IsEmptyElement)
        return;
      reader.Read();
      // The loop ends at the root's end tag. Each non-row child is passed over whole by Skip.
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        reader.MoveToContent();
        if (reader.LocalName == Strings.b("", 4) && reader.NodeType == XmlNodeType.Element)
        {
          ReadRow(reader, rowIndex);
          // Only matching elements advance the index, so rows fill qox in document order: the
          // third row element goes to qox[2].
          rowIndex++;
        }
        else
          reader.Skip();
      }
    }

    private bool CanStore(int rowIndex, int column)
    {
      // The checks run in order: amdo must exist, the row must be in range, and the column must
      // fit that row's own array, since rows may differ in length.
      return block.amdo != null
        && rowIndex < block.amdo.qox.Count
        && column < ((object[]) block.amdo.qox[rowIndex]).Length;
    }

    private object[] RowValues(int rowIndex)
    {
      return (object[]) block.amdo.qox[rowIndex];
    }

    private void ReadRow(XmlTextReader reader, int rowIndex)
    {
      int column = 0;
      if (reader.IsEmptyElement)
      {
        // An empty row is consumed whole and stores nothing, so its array keeps whatever it held
        // before.
        reader.Skip();
        return;
      }
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        reader.MoveToContent();
        if (reader.LocalName == Strings.b("", 17) && reader.NodeType == XmlNodeType.Element)
        {
          if (CanStore(rowIndex, column))
          {
            RowValues(rowIndex)[column] = ValueFormatter.anhs(reader.GetAttribute(Strings.b("", 17)));
            // The column advances only when a value is stored, so a cell that does not fit does
            // not move later cells.
            column++;
          }
        }
        else if (reader.LocalName == Strings.b("", 17) && reader.NodeType == XmlNodeType.Element)
        {
          if (CanStore(rowIndex, column))
          {
            RowValues(rowIndex)[column] = reader.GetAttribute(Strings.b("", 17));
            column++;
          }
        }
        else if (reader.LocalName == Strings.b("", 17) && reader.NodeType == XmlNodeType.Element)
        {
          if (CanStore(rowIndex, column))
          {
            string text = reader.GetAttribute(Strings.b("", 17));
            if (NameValidator2.bbjj(text))
              RowValues(rowIndex)[column] = ValueFormatter.anhr(text);
            else
              RowValues(rowIndex)[column] = 0;
            column++;
          }
        }
        else if (reader.LocalName == Strings.b("", 17) && reader.NodeType == XmlNodeType.Element)
        {
          if (CanStore(rowIndex, column))
          {
            RowValues(rowIndex)[column] = Convert.ToDateTime(reader.GetAttribute(Strings.b("", 17)));
            column++;
          }
        }
        else if (reader.LocalName == Strings.b("", 17) && reader.NodeType == XmlNodeType.Element)
        {
          if (CanStore(rowIndex, column))
          {
            RowValues(rowIndex)[column] = reader.GetAttribute(Strings.b("", 17)) == Strings.b("", 17);
            column++;
          }
        }
        else if (reader.LocalName == Strings.b("", 17) && reader.NodeType == XmlNodeType.Element)
        {
          if (CanStore(rowIndex, column))
          {
            RowValues(rowIndex)[column] = null;
            column++;
          }
        }
        // This runs after every child, matched or not, and moves the reader past the element and
        // its content to the next sibling.
        reader.Skip();
      }
      // Consuming the row's end tag leaves ReadRows positioned at the next sibling.
      reader.ReadEndElement();
    }

    private void ReadHeader(XmlTextReader reader)
    {
      // From here on the reader reports only significant whitespace.
      reader.WhitespaceHandling = WhitespaceHandling.Significant;
      reader.MoveToContent();
      string uri = reader.NamespaceURI;
      // The namespace is checked before the element name, so a wrong namespace raises
      // RecordException with code 6 even when the root is named Workbook.
      if (!ValueFormatter.anga(uri))
        throw new RecordException((ErrorCode) 6, "Workbook" + uri);
      if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "Workbook")
        throw new ApplicationException("Workbook");
      XmlNameTable nameTable = reader.NameTable;
      // The stored URI is the atomized instance from the reader's name table, which allows
      // comparison by reference.
      this.namespaceUri = nameTable.Add(uri);
    }
    }
