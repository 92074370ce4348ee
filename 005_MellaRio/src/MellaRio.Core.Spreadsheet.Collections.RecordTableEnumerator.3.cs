/*
 * Turns one drawing-shape entry into an XML element under the document root, with attributes and
 * child elements chosen by the shape's names, text, hyperlink, formatting and anchor data.
 * WriteSheetEntry drives the output and calls BuildSizeString and BuildAnchorString to turn shape
 * geometry into text. For locked shapes, both helpers scale raw coordinates from the workbook
 * record and round them. BuildAnchorString then maps the resulting pixel box onto column and row
 * indices with in-cell offsets. NextRowIndex keeps a running counter in the lastIndex field across
 * entries, so the order in which entries are written decides the indices they receive.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter3
{
    /// <summary>
    /// Builds the whole element for one entry in a fixed order. BuildSizeString advances the shared
    /// row counter through NextRowIndex, so writing the same entry twice would shift the indices of
    /// every later entry.
    /// </summary>
    private void WriteSheetEntry(ShapeInfo entry)
    {
        DrawingShape shape = entry.phb;
        XmlElement sheetElement = this.AddQualifiedElement(document.DocumentElement, "", "", CreatorName);
        string sheetName = GetEncodedSheetName(shape);
        if (sheetName != null)
        {
            this.AddAttribute(sheetElement, "", sheetName);
        }

        // The encoded cell name wins when present. Otherwise entry.phc is written: always when
        // there is no sheet name, and only when its trailing number differs from the sheet name's
        // when there is one. A matching pair therefore adds nothing.
        string cellName = GetEncodedCellName(shape);
        if (cellName != null)
        {
            this.AddQualifiedAttribute(sheetElement, "", "", asfy, cellName);
        }
        else if (sheetName == null)
        {
            this.AddAttribute(sheetElement, "", "" + entry.phc);
        }
        else if (CodeTranslator.ParseTrailingNumber(sheetName) != CodeTranslator.ParseTrailingNumber(entry.phc))
        {
            this.AddQualifiedAttribute(sheetElement, "", "", asfy, "" + entry.phc);
        }

        this.AddAttribute(sheetElement, "", "");
        string text = shape.fti();
        if (text != null && text != "")
        {
            this.AddAttribute(sheetElement, "", text);
        }

        CellAddress2 hyperlink = shape.Hyperlink();
        if (hyperlink != null)
        {
            this.AddAttribute(sheetElement, "", hyperlink.axbw());
        }

        this.AddAttribute(sheetElement, "", this.BuildSizeString(shape));
        this.AddAttribute(sheetElement, "", "");
        this.AddAttribute(sheetElement, "", GetFontColorText(shape));
        // The same adhr() test also gates the format child element below, so both parts are
        // present or absent together.
        if (shape.ftm().adhr())
        {
            this.AddAttribute(sheetElement, "", "");
            this.AddAttribute(sheetElement, "", GetNumberFormatText(shape));
            if (shape.Anchor != null && shape.Anchor.anlo != null && shape.Anchor.anlo.kqr((AttributeFlags)0x40000000L))
            {
                this.AddAttribute(sheetElement, "", shape.ftm().adia() + "");
            }
        }

        this.AddQualifiedAttribute(sheetElement, "", "", asfy, "");
        XmlElement optionsElement = this.AddQualifiedElement(sheetElement, "", "", CreatorName);
        this.AddAttribute(optionsElement, "", "");
        if (shape.ftm().adhr())
        {
            XmlElement formatElement = this.AddQualifiedElement(sheetElement, "", "", CreatorName);
            this.AddAttribute(formatElement, "", CodeTranslator.angw(shape.ftm().adhw()));
            this.AddAttribute(formatElement, "", CodeTranslator.angx(shape.ftm().adhs()));
        }

        if (entry.phd != null)
        {
            XmlElement referenceElement = this.AddQualifiedElement(sheetElement, "", "", CreatorName);
            this.AddQualifiedAttribute(referenceElement, "", "", asfy, entry.phd);
            this.AddQualifiedAttribute(referenceElement, "", "", asfy, "");
            // Each non-zero offset is written as a 16.16 fixed-point integer: multiplying by 65536
            // and truncating turns 0.25 into 16384 and 1.5 into 98304. Zero offsets are left out.
            double offset = shape.ftt().fqp();
            if (offset != 0d)
            {
                this.AddQualifiedAttribute(referenceElement, "", "", asfy, (int)(offset * 65536d) + "");
            }
            offset = shape.ftt().fqr();
            if (offset != 0d)
            {
                this.AddQualifiedAttribute(referenceElement, "", "", asfy, (int)(offset * 65536d) + "");
            }
            offset = shape.ftt().fqt();
            if (offset != 0d)
            {
                this.AddQualifiedAttribute(referenceElement, "", "", asfy, (int)(offset * 65536d) + "");
            }
            offset = shape.ftt().fqu();
            if (offset != 0d)
            {
                this.AddQualifiedAttribute(referenceElement, "", "", asfy, (int)(offset * 65536d) + "");
            }
        }

        this.WriteCellStyle(sheetElement, shape);
        XmlElement cellElement = this.AddQualifiedElement(sheetElement, "", "", CellNamespace);
        this.AddAttribute(cellElement, "", "");
        // Mode 0 gets two extra child elements here, mode 1 gets one, and any other mode gets
        // none.
        if (shape.GetMode() == 0)
        {
            this.AddQualifiedElement(cellElement, "", "", CellNamespace);
        }
        if (shape.GetMode() == 0 || shape.GetMode() == (CellKind7)1)
        {
            this.AddQualifiedElement(cellElement, "", "", CellNamespace);
        }

        XmlNode anchorNode = this.AddQualifiedElement(cellElement, "", "", CellNamespace);
        XmlHelper2.bayz(anchorNode, BuildAnchorString(shape));
        if (shape.fsw() != null)
        {
            XmlNode extraNode = this.AddQualifiedElement(cellElement, "", "", CellNamespace);
            XmlHelper2.bayz(extraNode, shape.fsw());
        }

        XmlNode valueNode = this.AddQualifiedElement(cellElement, "", "", CellNamespace);
        XmlHelper2.bayz(valueNode, shape.fyh());
        // Both branches add exactly one child, so the element layout does not depend on whether a
        // reference exists.
        if (entry.phd != null)
        {
            XmlNode referenceNode = this.AddQualifiedElement(cellElement, "", "", CellNamespace);
            XmlHelper2.bayz(referenceNode, "");
        }
        else
        {
            this.AddQualifiedElement(cellElement, "", "", CellNamespace);
        }
        this.AddQualifiedElement(cellElement, "", "", CellNamespace);
    }

    private string BuildAnchorString(DrawingShape shape)
    {
        // Unlocked shapes supply their own anchor text; only locked shapes have it derived from
        // geometry.
        if (!shape.IsLocked())
        {
            return shape.FormatValues();
        }

        WorkbookContext2 workbook = (WorkbookContext2)((ItemList2)shape.Tag()).vzi();
        BaseRecord record = workbook.roy();
        RecordTable3 table = shape.Metrics().loi();
        // Raw units are scaled by fwc/fwh over 4000 and offset by fwv/fwu; adding 0.5 before the
        // int cast rounds non-negative results. For example, fwv 10, GetSizeX 2000 and fwc 96 give
        // 10 + 48 + 0.5, so left is 58.
        int left = (int)(record.fwv() + shape.GetSizeX() * record.fwc() / 4000d + 0.5);
        int top = (int)(record.fwu() + shape.GetMinimum() * record.fwh() / 4000d + 0.5);
        int width = (int)(shape.GetMaxWidth() * record.fwc() / 4000d + 0.5);
        int height = (int)(shape.GetMaxHeight() * record.fwh() / 4000d + 0.5);
        // -1 marks a bound not yet found. A bound the loop never reaches stays -1 as an index,
        // while its offset is clamped to 0 on output.
        int firstColumn = -1;
        int firstColumnOffset = -1;
        int firstRow = -1;
        int firstRowOffset = -1;
        int lastColumn = -1;
        int lastColumnOffset = -1;
        int lastRow = -1;
        int lastRowOffset = -1;

        // Sums column widths for columns 0 through fvx() inclusive. The first column whose right
        // edge reaches left starts the span, with offset left minus that column's start. With
        // 64-pixel columns and left 100, column 1 (edge 128) is chosen with offset 36. With width
        // 50, the end at 150 falls in column 2 at offset 22.
        int position = 0;
        for (int column = 0; column <= record.fvx(); column++)
        {
            int size = table.GetColumnScaledWidth(column);
            position += size;
            if (position >= left && firstColumn == -1)
            {
                firstColumn = column;
                firstColumnOffset = left - (position - size);
            }
            if (position >= left + width && lastColumn == -1)
            {
                lastColumn = column;
                lastColumnOffset = left + width - (position - size);
            }
        }

        // Rows repeat the same search against top and top + height, taking each row's size from
        // GetColumnPixelWidth(row) and stopping after row fvt().
        position = 0;
        for (int row = 0; row <= record.fvt(); row++)
        {
            int size = table.GetColumnPixelWidth(row);
            position += size;
            if (position >= top && firstRow == -1)
            {
                firstRow = row;
                firstRowOffset = top - (position - size);
            }
            if (position >= top + height && lastRow == -1)
            {
                lastRow = row;
                lastRowOffset = top + height - (position - size);
            }
        }

        // The output order is first column, its offset, first row, its offset, then the last
        // column and last row likewise.
        return string.Concat(new object[]
        {
            firstColumn, "", Math.Max(0, firstColumnOffset), "",
            firstRow, "", Math.Max(0, firstRowOffset), "",
            lastColumn, "", Math.Max(0, lastColumnOffset), "",
            lastRow, "", Math.Max(0, lastRowOffset)
        });
    }

    private string BuildSizeString(DrawingShape shape)
    {
        string result;
        // The unlocked branch takes layout, fill and pixel sizes from the shape itself; the locked
        // branch recomputes the box with the same formulas as BuildAnchorString.
        if (!shape.IsLocked())
        {
            result = string.Concat(new object[]
            {
                "", shape.ResolveLayout(),
                "", shape.ComputeFillColor(),
                "", CodeTranslator.anil(shape.ComputeWidthPixels()),
                "", CodeTranslator.anil(shape.ComputeHeightPixels()),
                "", this.NextRowIndex(shape),
                ""
            });
        }
        else
        {
            WorkbookContext2 workbook = (WorkbookContext2)((ItemList2)shape.Tag()).vzi();
            BaseRecord record = workbook.roy();
            shape.Metrics().loi();
            int left = (int)(record.fwv() + shape.GetSizeX() * record.fwc() / 4000d + 0.5);
            int top = (int)(record.fwu() + shape.GetMinimum() * record.fwh() / 4000d + 0.5);
            int width = (int)(shape.GetMaxWidth() * record.fwc() / 4000d + 0.5);
            int height = (int)(shape.GetMaxHeight() * record.fwh() / 4000d + 0.5);
            result = string.Concat(new object[]
            {
                "", left,
                "", top,
                "", CodeTranslator.anil(width),
                "", CodeTranslator.anil(height),
                "", this.NextRowIndex(shape),
                ""
            });
        }

        // Kind 25 casts the shape to File2 and picks one of two suffixes by its content's tkc().
        // Other kinds add a suffix only when ftx() holds. Kind 7 is checked separately afterwards
        // and adds a further suffix.
        if (shape.GetAlignment() == (NodeKind)25)
        {
            CellValue4 content = ((File2)(object)shape).GetContent();
            if (content.tkc())
            {
                result += "";
            }
            else
            {
                result += "";
            }
        }
        else if (shape.ftx())
        {
            result += "";
        }

        if (shape.GetAlignment() == (NodeKind)7)
        {
            result += "";
        }
        return result;
    }

    /// <summary>
    /// Returns the anchor's fixed index when one is set (not -1) and moves lastIndex past it;
    /// otherwise it hands out lastIndex and increments it. With lastIndex 3, an anchor index of 5
    /// returns 5 and sets lastIndex to 6, so the next unanchored shape gets 6. An anchor index
    /// below lastIndex leaves the counter unchanged.
    /// </summary>
    private int NextRowIndex(DrawingShape shape)
    {
        if (shape.Anchor != null && shape.Anchor.anlg != -1)
        {
            if (lastIndex <= shape.Anchor.anlg)
            {
                lastIndex = shape.Anchor.anlg + 1;
            }
            return shape.Anchor.anlg;
        }
        int index = lastIndex;
        lastIndex = lastIndex + 1;
        return index;
    }
}
