/*
 * Serializes parts of a worksheet and its workbook through an XmlWriter: the comment author list,
 * the sheet's allocated-range address, the sheet view with its pane and selection, relationship
 * entries and tab sheets that hold a preserved stream. It also copies the nodes of a stored XML
 * stream into the output. Each writer method closes every element it opens. The caller must
 * therefore call it at the point where the surrounding document expects that element. Element and
 * attribute names come from RecordTableEnumerator.b lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter4
{
   /// <summary>
   /// Writes one child element for each distinct author, in comment order, and maps each name to
   /// the index of its first appearance. For example, authors A, B, A give A→0, B→1 and two child
   /// elements. When the sheet has no comments, nothing is written and null is returned, so callers
   /// must handle null.
   /// </summary>
   private IDictionary<string, int> WriteCommentAuthors(XmlWriter writer, XlsWorksheet sheet)
   {
      if (writer == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
      }
      if (sheet == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
      }
      XlsCommentsCollection comments = sheet.InnerComments;
      // The index advances only when a new author is added, so a skipped duplicate leaves no gap
      // in the numbering.
      int authorIndex = 0;
      IDictionary<string, int> authors = null;
      int count = comments.Count;
      if (count <= 0)
      {
         return authors;
      }
      authors = new Dictionary<string, int>();
      writer.WriteStartElement(RecordTableEnumerator.b("", 9));
      for (int i = 0; i < count; i++)
      {
         ICommentShape comment = comments[i];
         string author = comment.Author;
         if (authors.ContainsKey(author))
         {
            continue;
         }
         writer.WriteElementString(RecordTableEnumerator.b("", 9), author);
         authors.Add(author, authorIndex);
         authorIndex++;
      }
      // Closes the wrapper opened before the loop. It is reached only when there is at least one
      // comment, so a start tag is never left without its end tag.
      writer.WriteEndElement();
      return authors;
   }

   /// <summary>
   /// Writes a single element whose one attribute is the local address of the allocated range. The
   /// element is written only when the first row and first column are positive and the last column
   /// is within the workbook's column limit. In every other case nothing is written.
   /// </summary>
   private void WriteSheetDimension(XmlWriter writer, XlsWorksheet sheet)
   {
      if (writer == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
      }
      if (sheet.FirstRow <= 0)
      {
         return;
      }
      if (sheet.FirstColumn <= 0)
      {
         return;
      }
      if (sheet.LastColumn > sheet.Workbook.MaxColumnCount)
      {
         return;
      }
      writer.WriteStartElement(RecordTableEnumerator.b("", 6));
      writer.WriteAttributeString(RecordTableEnumerator.b("", 6), sheet.AllocatedRange.RangeAddressLocal);
      writer.WriteEndElement();
   }

   private void WriteSheetViews(XmlWriter writer, XlsWorksheet sheet)
   {
      if (writer == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
      }
      if (sheet == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
      }
      writer.WriteStartElement(RecordTableEnumerator.b("", 9));
      writer.WriteStartElement(RecordTableEnumerator.b("", 9));
      IWorkbook book = sheet.Workbook;
      WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), book.IsWindowProtection, false);
      IXLSRange topLeftCell = sheet.TopLeftCell;
      // The live TopLeftCell is used only when panes are not frozen and the cell is not row 1,
      // column 1. For example, a cell at row 5, column 3 writes its local address. Otherwise the
      // stored TopLeftCellOfSheet string is written when it is non-empty. If neither condition
      // holds, no attribute is written.
      if (!sheet.IsFreezePanes && topLeftCell != null && (topLeftCell.Row != 1 || topLeftCell.Column != 1))
      {
         writer.WriteAttributeString(RecordTableEnumerator.b("", 9), topLeftCell.RangeAddressLocal);
      }
      else if (sheet.TopLeftCellOfSheet != string.Empty)
      {
         writer.WriteAttributeString(RecordTableEnumerator.b("", 9), sheet.TopLeftCellOfSheet);
      }
      WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), sheet.GridLinesVisible, true);
      WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), sheet.RowColumnHeadersVisible, true);
      WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), sheet.IsDisplayZeros, true);
      WriteIntAttribute(writer, RecordTableEnumerator.b("", 9), sheet.Excel2007ZoomScale, 100);
      WriteIntAttribute(writer, RecordTableEnumerator.b("", 9), sheet.RealZoomScaleNormal, 0);
      WriteIntAttribute(writer, RecordTableEnumerator.b("", 9), sheet.RealZoomScalePageBreakView, 0);
      WriteIntAttribute(writer, RecordTableEnumerator.b("", 9), sheet.RealZoomScalePageLayoutView, 0);
      WriteBoolAttribute(writer, RecordTableEnumerator.b("", 9), sheet.IsRightToLeft, false);
      // The grid colour attributes appear only when the window flags report a non-default grid
      // colour. The second attribute carries GridLineColor as its integer value.
      if (!sheet.WindowTwo.IsDefaultGridColor())
      {
         writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
         int colorIndex = (int)sheet.GridLineColor;
         writer.WriteAttributeString(RecordTableEnumerator.b("", 9), colorIndex.ToString());
      }
      // The layout-view flag in the window settings overrides ViewMode. A ViewMode outside the
      // three listed cases adds no attribute here.
      if (sheet.WindowTwo.IsSheetLayoutView())
      {
         writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
      }
      else
      {
         switch (sheet.ViewMode)
         {
            case ViewMode.Normal:
               writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
               break;
            case ViewMode.Preview:
               writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
               break;
            case ViewMode.Layout:
               writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
               break;
         }
      }
      writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
      // XmlWriter cannot add attributes after child content, so all attributes above must come
      // first. The pane element is then written ahead of the selection element.
      WritePane(writer, sheet);
      WriteSelection(writer, sheet);
      writer.WriteEndElement();
      writer.WriteEndElement();
   }

   /// <summary>
   /// Writes nothing when the sheet has no active range. The same local address goes into two
   /// attributes. A pane attribute is added only when the sheet has a pane.
   /// </summary>
   private void WriteSelection(XmlWriter writer, XlsWorksheet sheet)
   {
      IXLSRange activeRange = sheet.GetActiveRange();
      if (activeRange == null)
      {
         return;
      }
      string address = activeRange.RangeAddressLocal;
      writer.WriteStartElement(RecordTableEnumerator.b("", 4));
      if (sheet.Pane != null)
      {
         // Casting the pane value to PaneLookup.ActivePane and calling ToString writes the enum
         // member's name. A value with no matching member writes its digits instead.
         writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ((PaneLookup.ActivePane)GetSelectionPane(sheet.Pane)).ToString());
      }
      writer.WriteAttributeString(RecordTableEnumerator.b("", 4), address);
      writer.WriteAttributeString(RecordTableEnumerator.b("", 4), address);
      writer.WriteEndElement();
   }

   private void WritePane(XmlWriter writer, XlsWorksheet sheet)
   {
      if (writer == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
      }
      if (sheet == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
      }
      // The element is written only when panes are frozen or a split is nonzero, a pane object
      // exists, and at least one split value is positive.
      if (!sheet.IsFreezePanes && sheet.VerticalSplit == 0 && sheet.HorizontalSplit == 0)
      {
         return;
      }
      PaneInfo pane = sheet.Pane;
      if (pane == null)
      {
         return;
      }
      if (pane.GetSplitX() <= 0 && pane.GetSplitY() <= 0)
      {
         return;
      }
      writer.WriteStartElement(RecordTableEnumerator.b("", 4));
      WriteIntAttribute(writer, RecordTableEnumerator.b("", 4), pane.GetSplitX(), 0);
      WriteIntAttribute(writer, RecordTableEnumerator.b("", 4), pane.GetSplitY(), 0);
      // The pane's top row and left column are zero-based, so one is added to each. For example,
      // top row 2 and left column 0 are passed as row 3, column 1.
      string topLeftCell = CellReference.GetCellName(pane.GetTopRow() + 1, pane.GetLeftColumn() + 1);
      writer.WriteAttributeString(RecordTableEnumerator.b("", 4), topLeftCell);
      string activePane = ((PaneLookup.ActivePane)pane.GetActivePane()).ToString();
      writer.WriteAttributeString(RecordTableEnumerator.b("", 4), activePane);
      SettingsFlags flags = sheet.WindowTwo;
      string state;
      // Frozen with a split and frozen without a split write different values into the same
      // attribute. When the sheet is not frozen, no state attribute is written.
      if (flags.IsFrozen() && !flags.IsFrozenNoSplit())
      {
         state = RecordTableEnumerator.b("", 4);
         writer.WriteAttributeString(RecordTableEnumerator.b("", 4), state);
      }
      else if (flags.IsFrozen() && flags.IsFrozenNoSplit())
      {
         state = RecordTableEnumerator.b("", 4);
         writer.WriteAttributeString(RecordTableEnumerator.b("", 4), state);
      }
      writer.WriteEndElement();
   }

   private void CopyStreamNodes(XmlWriter writer, Stream stream)
   {
      CopyStreamNodes(writer, stream, RecordTableEnumerator.b("", 16));
   }

   /// <summary>
   /// Returns without writing when the stream is null or empty. The stream must support Length and
   /// Position. Position is reset to zero, so reading starts at the beginning no matter where
   /// earlier use left it.
   /// </summary>
   public static void CopyStreamNodes(XmlWriter writer, Stream stream, string rootName)
   {
      if (stream == null)
      {
         return;
      }
      if (stream.Length <= 0L)
      {
         return;
      }
      stream.Position = 0L;
      XmlReader reader = UtilityMethods.CreateXmlReader(stream);
      // Skips leading nodes named rootName or the second lookup name, so the wrapper's start tags
      // are not copied.
      while (reader.Name == rootName || reader.Name == RecordTableEnumerator.b("", 5))
      {
         reader.Read();
      }
      // WriteNode copies the current node, with its subtree, and moves the reader past it. Passing
      // false leaves out default attributes supplied by a DTD or schema. Copying stops at a
      // wrapper end tag or at the end of the input.
      while (!reader.EOF)
      {
         bool isWrapper = reader.Name == rootName || reader.Name == RecordTableEnumerator.b("", 5);
         if (isWrapper && reader.NodeType == XmlNodeType.EndElement)
         {
            break;
         }
         writer.WriteNode(reader, false);
      }
   }

   /// <summary>
   /// Writes one element carrying the id, relation type and target as attributes. A further
   /// constant attribute is added only when the relation is external.
   /// </summary>
   private void WriteRelation(XmlWriter writer, string id, RelationEntry relation)
   {
      if (writer == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
      }
      if (id == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
      }
      if (relation == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
      }
      writer.WriteStartElement(RecordTableEnumerator.b("", 1));
      writer.WriteAttributeString(RecordTableEnumerator.b("", 1), id);
      writer.WriteAttributeString(RecordTableEnumerator.b("", 1), relation.GetRelationType());
      writer.WriteAttributeString(RecordTableEnumerator.b("", 1), relation.GetTarget());
      if (relation.IsExternal())
      {
         writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
      }
      writer.WriteEndElement();
   }

   /// <summary>
   /// Always writes the wrapper, even when it ends up empty. Inside it, WriteTabSheet is called in
   /// tab order for each tab sheet whose PreservedStream is not null, and the other sheets are left
   /// out.
   /// </summary>
   private void WriteTabSheets(XmlWriter writer)
   {
      if (writer == null)
      {
         throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
      }
      writer.WriteStartElement(RecordTableEnumerator.b("", 12));
      ITabSheets tabSheets = workbook.TabSheets;
      int count = tabSheets.Count;
      for (int i = 0; i < count; i++)
      {
         // Each entry must be an XlsWorksheetBase, or the cast throws InvalidCastException.
         if (((XlsWorksheetBase)tabSheets[i]).PreservedStream != null)
         {
            WriteTabSheet(writer, tabSheets[i]);
         }
      }
      writer.WriteEndElement();
   }
}
