/*
 * Writes parts of a sheet's XML through an XmlTextWriter: the occupied cell range, the view
 * settings with their pane and selections, the merged ranges, and the attributes of a single row.
 * Every element and attribute name comes from RecordTableEnumerator.GetString with a fixed key per
 * method, and most values go through ValueFormatter or DateConverter.GetColumnName. Each method
 * works on the shared Sheet, and WriteColumnElements also reads Host's workbook.
 * WriteCellAttributes opens no element of its own, so the caller must have started the row element
 * and not yet written any of its content.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
    /// <summary>
    /// Writes one element holding either the sheet's occupied range or, for an empty sheet, a fixed
    /// fallback attribute value.
    /// </summary>
    private void WriteRowAttributes(XmlTextWriter writer)
    {
        const int key = 9;
        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        // A negative last column or last row means the cell collection has no used cells, so no
        // range can be built.
        if (Sheet.GetCells().GetLastColumn((short)0) < 0 || Sheet.GetCells().GetLastRow(0) < 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        else
        {
            // Rows are zero-based in the model and one-based in the text, so first row 2 and last
            // row 9 are written as 3 and 10, with the separator from parts[2] between the two cell
            // references.
            object[] parts = new object[5];
            parts[0] = DateConverter.GetColumnName(Sheet.GetCells().GetFirstColumn());
            parts[1] = Sheet.GetCells().GetFirstRow() + 1;
            parts[2] = RecordTableEnumerator.GetString("", key);
            parts[3] = DateConverter.GetColumnName(Sheet.GetCells().GetLastColumn((short)0));
            parts[4] = Sheet.GetCells().GetLastRow(0) + 1;
            string reference = string.Concat(parts);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), reference);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes two nested elements of view settings, then an optional pane child and one child per
    /// selection, closing both at the end.
    /// </summary>
    private void WriteColumnElements(XmlTextWriter writer)
    {
        const int key = 8;
        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        // Each flag is written only when it differs from the usual default, such as protected
        // windows, formulas shown, gridlines or headings hidden, so a default view adds no
        // attribute for it.
        if (Host.GetWorkbook().IsWindowProtected())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (Sheet.ShowFormulas())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (!Sheet.ShowGridLines())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (!Sheet.ShowHeadings())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (!Sheet.ShowZeros())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (Sheet.IsRightToLeft())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (Sheet.IsSelected())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (!Sheet.ShowOutlineSymbols())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }

        // The grid color index drives two separate attributes, both written only below 64; an
        // index of 64 or more writes neither, and attribute order follows statement order.
        int colorIndex = Sheet.GetGridColorIndex();
        if (colorIndex < 64)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }

        // A null result from Format means the view type has no text form, and the attribute is
        // left out.
        string viewType = ValueFormatter.Format(Sheet.GetViewType());
        if (viewType != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), viewType);
        }
        // The whitespace flag matters only in layout view, so it is skipped for any other view
        // type.
        if (Sheet.GetViewType() == CellType2.Layout && !Sheet.ShowWhiteSpace())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        // Zoom values equal to their defaults are omitted: 100 for the current zoom and for scales
        // 0 and 2, and 60 for scale 1, which expects GetZoomScales to return at least three
        // entries.
        if (Sheet.GetZoom() != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatInteger(Sheet.GetZoom()));
        }
        if (Sheet.GetZoomScales()[0] != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatInteger(Sheet.GetZoomScales()[0]));
        }
        if (Sheet.GetZoomScales()[1] != 60)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatInteger(Sheet.GetZoomScales()[1]));
        }
        if (Sheet.GetZoomScales()[2] != 100)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatInteger(Sheet.GetZoomScales()[2]));
        }
        if (colorIndex < 64)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatInteger(colorIndex));
        }

        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        // The top-left cell joins the column name with a one-based row, so top-left row 4 gives
        // the row part 5.
        string topLeftCell = DateConverter.GetColumnName(Sheet.GetTopLeftColumn()) + ValueFormatter.FormatInteger(Sheet.GetTopLeftRow() + 1);
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), topLeftCell);

        // The pane child is written only when the built view has a pane, and zero splits are left
        // out.
        ItemCollection3 view = ItemCollection3.Create(Sheet);
        if (view.Pane != null)
        {
            DocumentProperties2 pane = view.Pane;
            writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
            if (pane.XSplit != 0d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.Format(pane.XSplit));
            }
            if (pane.YSplit != 0d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.Format(pane.YSplit));
            }
            if (pane.TopLeftCell != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), pane.TopLeftCell);
            }
            if (pane.ActivePane != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), pane.ActivePane);
            }
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), pane.State);
            writer.WriteEndElement();
        }

        // Each entry is cast to AttributeSet, so an entry of another type throws
        // InvalidCastException while the element is half written.
        ArrayList selections = view.Selections;
        for (int i = 0; i < selections.Count; i++)
        {
            AttributeSet selection = (AttributeSet)selections[i];
            writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
            if (selection.Pane != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), selection.Pane);
            }
            if (selection.ActiveCell != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), selection.ActiveCell);
            }
            // An active cell id of 0 and a null or empty Sqref are treated as absent and not
            // written.
            if (selection.ActiveCellId != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatInteger(selection.ActiveCellId));
            }
            if (selection.Sqref != null && selection.Sqref.Length > 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), selection.Sqref);
            }
            writer.WriteEndElement();
        }

        // These close the two elements opened at the start, inner first, so the start and end
        // calls must stay paired.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing at all when there are no merged ranges, so no empty container element
    /// appears.
    /// </summary>
    private void WriteItemList(XmlTextWriter writer)
    {
        const int key = 5;
        if (Sheet.GetCells().GetMergedRanges().Count == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        CellRangeList ranges = Sheet.GetCells().GetMergedRanges();
        // The count attribute equals the number of child elements, so three merged ranges write 3
        // and then three children, each holding one formatted range.
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatInteger(ranges.Count));
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange4 range = ranges.GetItem(i);
            writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.FormatRange(range));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds attributes to an element the caller has already opened; XmlTextWriter accepts them only
    /// before that element gets any content.
    /// </summary>
    private void WriteCellAttributes(CellInfo4 row, int styleIndex, int firstColumn, int lastColumn, XmlTextWriter writer)
    {
        const int key = 12;
        // Column bounds are zero-based and written one-based, and only when the span covers more
        // than one column: 0 and 4 give 1, a separator, then 5.
        if (lastColumn > firstColumn)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), string.Concat((object)(firstColumn + 1), (object)RecordTableEnumerator.GetString("", key), (object)(lastColumn + 1)));
        }
        // The style is written only for a non-negative index present in SharedStrings.StyleIds,
        // together with a second fixed attribute; otherwise both are skipped.
        if (styleIndex > -1 && SharedStrings.StyleIds.Contains((object)styleIndex))
        {
            string styleId = (string)SharedStrings.StyleIds[(object)styleIndex];
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), styleId);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }

        // Height is always written, while the custom-height, hidden and collapsed flags and a
        // nonzero outline level appear only when they apply.
        double height = row.GetHeight();
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.Format(height));
        if (!row.HasDefaultHeight())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (row.IsHidden())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
        if (row.GetOutlineLevel() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), ValueFormatter.Format(row.GetOutlineLevel()));
        }
        if (row.IsCollapsed())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
        }
    }
}
