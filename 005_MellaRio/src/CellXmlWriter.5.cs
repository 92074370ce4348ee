/*
 * Serializes a chart shape into a nested XML element tree under the document root, made of a shape
 * element with stroke, optional fill and optional image-data children plus a client-data block.
 * WriteShape drives the output and calls BuildSizeString for the style text and
 * BuildPositionString for the anchor text. Both helpers turn the shape's coordinates into pixels
 * the same way when the shape is frozen. NextIndex supplies the z-index inside the size string and
 * keeps the shared nodeCounter ahead of any index a workbook has fixed, so calls made one after
 * another never reuse an automatic number.
 */
using System;
using System.Xml;

internal partial class CellXmlWriter
{
    private void WriteShape(ColumnItem item)
    {
        ChartShape shape = item.Shape;
        XmlElement shapeElement = AddQualifiedElement(asez.DocumentElement, "", "", classAttribute);
        string encodedName = GetEncodedName(shape);
        if (encodedName != null)
        {
            AddAttribute(shapeElement, "", encodedName);
        }
        string encodedRefName = GetEncodedRefName(shape);
        if (encodedRefName != null)
        {
            AddQualifiedAttribute(shapeElement, "", "", asfd, encodedRefName);
        }
        else if (encodedName == null)
        {
            // With neither an encoded name nor a reference name, the numeric ShapeId becomes the
            // identifier.
            AddAttribute(shapeElement, "", "" + item.ShapeId);
        }
        else if (ValueFormatter.ToIdNumber(encodedName) != ValueFormatter.ToIdNumber(item.ShapeId))
        {
            AddQualifiedAttribute(shapeElement, "", "", asfd, "" + item.ShapeId);
        }
        AddAttribute(shapeElement, "", "");
        string footerText = shape.get_FooterText();
        if (footerText != null && footerText != "")
        {
            AddAttribute(shapeElement, "", footerText);
        }
        CellBlock propertyHandle = shape.GetPropertyHandle();
        if (propertyHandle != null)
        {
            AddAttribute(shapeElement, "", propertyHandle.GetStyleText());
        }
        AddAttribute(shapeElement, "", BuildSizeString(shape));
        AddAttribute(shapeElement, "", "");
        AddAttribute(shapeElement, "", GetColorName(shape));
        if (shape.get_Margins().HasFill())
        {
            AddAttribute(shapeElement, "", "");
            AddAttribute(shapeElement, "", GetFormulaText(shape));
            // Each link in the chain is checked for null, so the fill value is written only when
            // an owning workbook exists and carries the Printable flag.
            if (shape.OwningWorkbook != null && shape.OwningWorkbook.Flags != null && shape.OwningWorkbook.Flags.HasFlag(CellFlags.Printable))
            {
                AddAttribute(shapeElement, "", shape.get_Margins().GetFillValue() + "");
            }
        }
        AddQualifiedAttribute(shapeElement, "", "", asfd, "");
        XmlElement strokeElement = AddQualifiedElement(shapeElement, "", "", classAttribute);
        AddAttribute(strokeElement, "", "");
        if (shape.get_Margins().HasFill())
        {
            XmlElement fillElement = AddQualifiedElement(shapeElement, "", "", classAttribute);
            AddAttribute(fillElement, "", ValueFormatter.FormatColor(shape.get_Margins().GetFillColor()));
            AddAttribute(fillElement, "", ValueFormatter.FormatOpacity(shape.get_Margins().GetFillOpacity()));
        }
        if (item.RelationId != null)
        {
            XmlElement imageElement = AddQualifiedElement(shapeElement, "", "", classAttribute);
            AddQualifiedAttribute(imageElement, "", "", asfd, item.RelationId);
            AddQualifiedAttribute(imageElement, "", "", asfd, "");
            // Each crop fraction is scaled by 65536 and truncated toward zero, so 0.25 becomes
            // 16384. A zero crop is left out entirely.
            double crop = shape.get_Styles().GetCropTop();
            if (crop != 0d)
            {
                AddQualifiedAttribute(imageElement, "", "", asfd, (int)(crop * 65536d) + "");
            }
            crop = shape.get_Styles().GetCropBottom();
            if (crop != 0d)
            {
                AddQualifiedAttribute(imageElement, "", "", asfd, (int)(crop * 65536d) + "");
            }
            crop = shape.get_Styles().GetCropLeft();
            if (crop != 0d)
            {
                AddQualifiedAttribute(imageElement, "", "", asfd, (int)(crop * 65536d) + "");
            }
            crop = shape.get_Styles().GetCropRight();
            if (crop != 0d)
            {
                AddQualifiedAttribute(imageElement, "", "", asfd, (int)(crop * 65536d) + "");
            }
        }
        AppendChildElement(shapeElement, shape);
        XmlElement clientData = AddQualifiedElement(shapeElement, "", "", asfe);
        AddAttribute(clientData, "", "");
        // MoveAndSize adds two child elements, Move adds one, and any other anchor mode adds none.
        if (shape.Mode() == AnchorKind2.MoveAndSize)
        {
            AddQualifiedElement(clientData, "", "", asfe);
        }
        if (shape.Mode() == AnchorKind2.MoveAndSize || shape.Mode() == AnchorKind2.Move)
        {
            AddQualifiedElement(clientData, "", "", asfe);
        }
        XmlElement anchorElement = AddQualifiedElement(clientData, "", "", asfe);
        XmlNodeHelper.SetInnerText(anchorElement, BuildPositionString(shape));
        if (shape.get_Name() != null)
        {
            XmlElement nameElement = AddQualifiedElement(clientData, "", "", asfe);
            XmlNodeHelper.SetInnerText(nameElement, shape.get_Name());
        }
        XmlElement pageElement = AddQualifiedElement(clientData, "", "", asfe);
        XmlNodeHelper.SetInnerText(pageElement, shape.GetPageName());
        // An image relation gets an element with text, while shapes without one still get an empty
        // element in the same slot.
        if (item.RelationId != null)
        {
            XmlElement relationElement = AddQualifiedElement(clientData, "", "", asfe);
            XmlNodeHelper.SetInnerText(relationElement, "");
        }
        else
        {
            AddQualifiedElement(clientData, "", "", asfe);
        }
        AddQualifiedElement(clientData, "", "", asfe);
    }

    /// <summary>
    /// Unfrozen shapes return their own description. Frozen shapes get an eight-part anchor string
    /// of the form column, offset, row, offset for the top-left corner and then for the
    /// bottom-right corner.
    /// </summary>
    private string BuildPositionString(ChartShape shape)
    {
        if (!shape.IsFrozen2())
        {
            return shape.BuildDescription();
        }
        // The casts assume the tag is a ShapeCollection owned by a WorkbookContext2. Any other
        // type throws InvalidCastException.
        WorkbookContext2 context = (WorkbookContext2)((ShapeCollection)shape.GetTag()).GetOwner();
        CellValue2 layout = context.GetLayout();
        CellGrid grid = shape.GetMetrics().GetGrid();
        // Shape units are scaled by layout size over 4000, and adding 0.5 before truncating rounds
        // non-negative values half up. For example, base 10, offset 2000 and size 128 give 10 + 64
        // = 74.
        int left = (int)(layout.ReadWidth() + shape.get_Offset() * layout.Size() / 4000d + 0.5);
        int top = (int)(layout.Margin() + shape.get_Margin() * layout.Offset() / 4000d + 0.5);
        int width = (int)(shape.get_Extent() * layout.Size() / 4000d + 0.5);
        int height = (int)(shape.get_Limit() * layout.Offset() / 4000d + 0.5);
        int firstColumn = -1;
        int firstColumnOffset = -1;
        int firstRow = -1;
        int firstRowOffset = -1;
        int lastColumn = -1;
        int lastColumnOffset = -1;
        int lastRow = -1;
        int lastRowOffset = -1;
        int position = 0;
        int column = 0;
        // The cumulative column sizes are walked until they first reach the left edge and then the
        // right edge. With 64-pixel columns and left = 100, column 0 ends at 64 and column 1 ends
        // at 128, so firstColumn = 1 with offset 36.
        while (column <= layout.ColumnWidth())
        {
            int columnSize = grid.RowCount(column);
            position += columnSize;
            if (position >= left && firstColumn == -1)
            {
                firstColumn = column;
                // The offset is measured from the start of the matched column, which is the
                // running total before that column was added.
                firstColumnOffset = left - (position - columnSize);
            }
            if (position >= left + width && lastColumn == -1)
            {
                lastColumn = column;
                lastColumnOffset = left + width - (position - columnSize);
            }
            column++;
        }
        position = 0;
        int row = 0;
        // Rows are matched the same way against top and top + height, using the per-row sizes from
        // the grid.
        while (row <= layout.ResolveWidth())
        {
            int rowSize = grid.GetColumnWidth(row);
            position += rowSize;
            if (position >= top && firstRow == -1)
            {
                firstRow = row;
                firstRowOffset = top - (position - rowSize);
            }
            if (position >= top + height && lastRow == -1)
            {
                lastRow = row;
                lastRowOffset = top + height - (position - rowSize);
            }
            row++;
        }
        // An edge that is never reached keeps -1 for its index. Its offset of -1 is clamped to 0
        // by Math.Max.
        return firstColumn + "," + Math.Max(0, firstColumnOffset) + "," + firstRow + "," + Math.Max(0, firstRowOffset) + "," + lastColumn + "," + Math.Max(0, lastColumnOffset) + "," + lastRow + "," + Math.Max(0, lastRowOffset);
    }

    /// <summary>
    /// The size text is built from raw shape coordinates when unfrozen and from rounded pixel
    /// values when frozen, followed by the z-index from NextIndex. Dock kind and gridline settings
    /// then decide what is appended.
    /// </summary>
    private string BuildSizeString(ChartShape shape)
    {
        string size = null;
        if (!shape.IsFrozen2())
        {
            size = "" + shape.ReadWidth() + "" + shape.Margin() + "" + ValueFormatter.FormatPoints(shape.Size()) + "" + ValueFormatter.FormatPoints(shape.Offset()) + "" + NextIndex(shape) + "";
        }
        else
        {
            WorkbookContext2 context = (WorkbookContext2)((ShapeCollection)shape.GetTag()).GetOwner();
            CellValue2 layout = context.GetLayout();
            shape.GetMetrics().GetGrid();
            // These are the same pixel conversions as in BuildPositionString, so the size text and
            // the anchor text agree for frozen shapes.
            int left = (int)(layout.ReadWidth() + shape.get_Offset() * layout.Size() / 4000d + 0.5);
            int top = (int)(layout.Margin() + shape.get_Margin() * layout.Offset() / 4000d + 0.5);
            int width = (int)(shape.get_Extent() * layout.Size() / 4000d + 0.5);
            int height = (int)(shape.get_Limit() * layout.Offset() / 4000d + 0.5);
            size = "" + left + "" + top + "" + ValueFormatter.FormatPoints(width) + "" + ValueFormatter.FormatPoints(height) + "" + NextIndex(shape) + "";
        }
        // Comment-docked shapes are checked first and skip the gridline branch. Any shape docked
        // as a button gets its own text appended afterwards.
        if (shape.Dock() == ElementKind4.Comment)
        {
            // The double cast goes through object and throws if the shape is not actually a
            // CellRecord6.
            CellRange9 range = ((CellRecord6)(object)shape).GetRange();
            if (!range.IsValid())
            {
                size += "";
            }
            else
            {
                size += "";
            }
        }
        else if (shape.get_PrintGridlines())
        {
            size += "";
        }
        if (shape.Dock() == ElementKind4.Button)
        {
            size += "";
        }
        return size;
    }

    /// <summary>
    /// Shapes without a workbook index take nodeCounter and advance it. A fixed ShapeIndex is
    /// returned as is, and the counter is pushed past it.
    /// </summary>
    private int NextIndex(ChartShape shape)
    {
        if (shape.OwningWorkbook == null)
        {
            return nodeCounter++;
        }
        if (shape.OwningWorkbook.ShapeIndex == -1)
        {
            return nodeCounter++;
        }
        // With nodeCounter = 3 and ShapeIndex = 5, the counter becomes 6 and 5 is returned, so the
        // next automatic index is 6 rather than a duplicate.
        if (nodeCounter <= shape.OwningWorkbook.ShapeIndex)
        {
            nodeCounter = shape.OwningWorkbook.ShapeIndex + 1;
        }
        return shape.OwningWorkbook.ShapeIndex;
    }
}
