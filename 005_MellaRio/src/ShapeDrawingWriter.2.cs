/*
 * Serializes spreadsheet shapes as drawing-anchor XML by wrapping each shape's stored XML fragment
 * in an anchor element built from the shape's cell position. WriteShapeXml picks one-cell or
 * two-cell output from the client anchor, while relative shapes go to WriteShapeData, which always
 * writes two cell anchors. Both paths call WriteCellAnchor, which uses the offset-aware
 * WriteAnchorPosition for worksheets and the offset-free overload for other sheet types. Then both
 * rewind and copy the shape's XmlDataStream verbatim. The other helpers write transforms,
 * non-visual properties, fill and line formatting; WriteNonVisualProperties consumes a new id from
 * the package's shared LastShapeId counter on every call.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ShapeDrawingWriter : ShapeSerializer
{
    public override void WriteShapeXml(XmlWriter writer,
        XlsShape container, WorksheetPartSerializer context, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("石策毓慘伭䡉嵈", 14));
        if (container == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("洀灳", 14));
        if (context == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("石策繀慘伭伭", 14));

        // Relative shapes skip the one-cell check entirely and are always written with both a from
        // and a to anchor.
        if (container.IsRelative)
        {
            WriteShapeData(writer, container, context, relations);
            return;
        }

        Stream stm = container.XmlDataStream;
        // A null or empty stored fragment produces no output at all, not even an empty anchor
        // element.
        if (stm == null || stm.Length <= 0)
            return;

        var clientAnchor = container.ClientAnchor;
        // The element opened here stays open until the final WriteEndElement, so the anchors, the
        // copied fragment and the trailing empty element all become its children.
        if (!clientAnchor.IsOneCellAnchor)
            writer.WriteStartElement(RecordTableEnumerator.b("凢瑥䍟捬楥瑮湁捨牯", 14),
                RecordTableEnumerator.b("嬠潬䝟瑲砀捯灳剟瑥潴", 14));
        else
            writer.WriteStartElement(RecordTableEnumerator.b("䝟瑲砀捯灳剟瑥潴", 14),
                RecordTableEnumerator.b("嬠潬䝟瑲砀捯灳剟瑥潴", 14));

        WriteCellAnchor(writer,
            RecordTableEnumerator.b("琢慤伭慤楲䍟捬楥瑮湁捨牯", 14), container.LeftColumn,
            container.LeftColumnOffset, container.TopRow,
            container.TopRowOffset, container.Worksheet,
            RecordTableEnumerator.b("琢慤伭慤楲䍟捬楥瑮湁捨牯", 14));

        // A two-cell anchor closes with the bottom-right cell; a one-cell anchor instead gives the
        // shape's pixel size, converted to EMU.
        if (!clientAnchor.IsOneCellAnchor)
        {
            WriteCellAnchor(writer,
                RecordTableEnumerator.b("琢慤伭慤楲䍟捬楥瑮湁捨牯", 14), container.RightColumn,
                container.RightColumnOffset, container.BottomRow,
                container.BottomRowOffset, container.Worksheet,
                RecordTableEnumerator.b("琢慤伭慤楲䍟捬楥瑮湁捨牯", 14));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("瑦人", 14),
                RecordTableEnumerator.b("嬠潬䝟瑲砀捯灳剟瑥潴", 14));
            // The cast to int drops any fractional EMU.
            int size = (int)MeasureUnitsHelper.ConvertFromPixel(container.Width, MeasureUnits.EMU);
            writer.WriteAttributeString(RecordTableEnumerator.b("筠", 14), size.ToString());
            size = (int)MeasureUnitsHelper.ConvertFromPixel(container.Height, MeasureUnits.EMU);
            writer.WriteAttributeString(RecordTableEnumerator.b("䍟㵤", 14), size.ToString());
            writer.WriteEndElement();
        }

        // WriteNode copies from the stream's current position, so the stream is rewound first; a
        // position left at the end would copy nothing.
        stm.Position = 0;
        XmlReader reader = UtilityMethods.CreateReader(stm);
        writer.WriteNode(reader, false);
        writer.WriteElementString(RecordTableEnumerator.b("凢瑥䍟捬楥瑮湁捨牯", 14),
            RecordTableEnumerator.b("嬠潬䝟瑲砀捯灳剟瑥潴", 14), string.Empty);
        // Closes the anchor element opened above.
        writer.WriteEndElement();
    }

    public void WriteShapeData(XmlWriter writer, XlsShape container,
        WorksheetPartSerializer context, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("石策毓慘伭䡉嵈", 4));
        if (container == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("洀灳", 4));
        if (context == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("石策繀慘伭伭", 4));

        Stream stm = container.XmlDataStream;
        // Same guard as WriteShapeXml: nothing is written when there is no stored fragment.
        if (stm == null || stm.Length <= 0)
            return;

        // One namespace string is reused for the anchor element and both cell anchors.
        var pDirection = RecordTableEnumerator.b("䝟瑲砀捯灳剟瑥潴", 4);
        writer.WriteStartElement(RecordTableEnumerator.b("凢瑥䍟捬楥瑮湁捨牯", 4), pDirection);

        WriteCellAnchor(writer,
            RecordTableEnumerator.b("琢慤伭慤楲䍟捬楥瑮湁捨牯", 4), container.LeftColumn,
            container.LeftColumnOffset, container.TopRow,
            container.TopRowOffset, container.Worksheet,
            pDirection);
        WriteCellAnchor(writer,
            RecordTableEnumerator.b("琢慤伭慤楲䍟捬楥瑮湁捨牯", 4), container.RightColumn,
            container.RightColumnOffset, container.BottomRow,
            container.BottomRowOffset, container.Worksheet,
            pDirection);

        stm.Position = 0;
        XmlReader reader = UtilityMethods.CreateReader(stm);
        writer.WriteNode(reader, false);
        writer.WriteElementString(RecordTableEnumerator.b("凢瑥䍟捬楥瑮湁捨牯", 4),
            RecordTableEnumerator.b("嬠潬䝟瑲砀捯灳剟瑥潴", 4), string.Empty);
        writer.WriteEndElement();
    }

    public override void WriteObject(XmlWriter writer, Type containerType)
    {
        // Every call throws, whatever the arguments.
        throw new Exception(RecordTableEnumerator.b("穀筨", 9));
    }

    public static string GetEditAs(XlsShape shape)
    {
        string result = string.Empty;
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("洀灳", 14));
        // Checks run in order: a shape that doesn't move with its cell gets the first value
        // whatever its size setting; one that moves but doesn't resize gets the second; one that
        // does both gets the third. Each branch assigns, so the empty start value is never
        // returned.
        if (!shape.IsMoveWithCell)
            result = RecordTableEnumerator.b("噀", 14);
        else if (!shape.IsSizeWithCell)
            result = RecordTableEnumerator.b("洀", 14);
        else
            result = RecordTableEnumerator.b("猀", 14);

        return result;
    }

    internal void WriteCellAnchor(XmlWriter writer,
        string tagName, int column, int columnOffset, int row,
        int rowOffset, XlsWorksheetBase workSheetBase, string anchorNamespace)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䵍", 4));
        if (tagName == null || tagName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("介", 4));
        // Only XlsWorksheet instances get sub-cell offsets and pixel sizes; any other sheet type
        // uses the overload that writes just column and row.
        if (workSheetBase is XlsWorksheet)
            WriteAnchorPosition(writer, tagName, column,
                columnOffset, row, rowOffset,
                workSheetBase, anchorNamespace);
        else
            WriteAnchorPosition(writer, tagName, column, row, anchorNamespace);
    }
    
    private void WriteAnchorPosition(XmlWriter writer, string tagName,
        int column, int columnOffset, int row, int rowOffset,
        XlsWorksheetBase parentSheetBase,
        string anchorNamespace)
    {
        double dWidth = 0, dHeight = 0;
        if (parentSheetBase == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("洀灳", 14));

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("隠紡", 14));

        if (tagName == null || tagName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("介", 14));

        XlsWorksheet workSheet = parentSheetBase as XlsWorksheet;
        // Both sizes start at 1 so the arithmetic still runs if the sheet isn't a worksheet;
        // through WriteCellAnchor it always is one here.
        int width = 1;
        int rHeight = 1;
        if (workSheet != null)
            width = workSheet.GetColumnWidthPixels(column);

        dWidth = width;
        // The column offset is read as 1/1024 of the column width. For example, a 64-pixel column
        // with offset 512 gives 64*512/1024 = 32 pixels, which is then converted to EMU and
        // rounded.
        dWidth = dWidth * columnOffset / 1024.0;
        dWidth = Math.Round(MeasureUnitsHelper.ConvertFromPixel(dWidth, MeasureUnits.EMU));
        // The written column index is one less than the input, so column 3 is written as 2.
        column--;

        if (workSheet != null)
            rHeight = workSheet.GetRowHeightPixels(row);

        dHeight = rHeight;
        // Row offsets use a 1/256 scale, so a 20-pixel row with offset 128 gives 10 pixels before
        // EMU conversion.
        dHeight = dHeight * rowOffset / 256.0;
        dHeight = Math.Round(MeasureUnitsHelper.ConvertFromPixel(dHeight, MeasureUnits.EMU));
        // The row index is lowered by one too, just like the column.
        row--;

        // The four children are written in a fixed order: column, column offset, row, row offset.
        writer.WriteStartElement(tagName, anchorNamespace);
        writer.WriteElementString(
            RecordTableEnumerator.b("刢景", 14), anchorNamespace,
            column.ToString());
        writer.WriteElementString(
            RecordTableEnumerator.b("䵈瑆", 14), anchorNamespace,
            ((int)dWidth).ToString());
        writer.WriteElementString(
            RecordTableEnumerator.b("嵒慆", 14), anchorNamespace,
            row.ToString());
        writer.WriteElementString(
            RecordTableEnumerator.b("刢偏", 14), anchorNamespace,
            ((int)dHeight).ToString());
        writer.WriteEndElement();
    }

    private void WriteAnchorPosition(XmlWriter writer, string tag,
        int column, int row, string localNamespace)
    {
        string str;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䵍", 3));

        if (tag == null || tag.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("䵍", 3));

        writer.WriteStartElement(tag, localNamespace);
        // Column and row go through ConvertToString, so they are divided by 1000 rather than
        // written as whole indices.
        str = ConvertToString(column);
        writer.WriteElementString(
            RecordTableEnumerator.b("䵈", 3), localNamespace, str);
        str = ConvertToString(row);
        writer.WriteElementString(
            RecordTableEnumerator.b("䵈", 3), localNamespace, str);
        writer.WriteEndElement();
    }
    
    private string ConvertToString(int emuSize)
    {
        // XmlConvert formats with invariant culture, so 2500 becomes 2.5 with a dot separator.
        return XmlConvert.ToString(emuSize / 1000.0);
    }

    public static void WriteTransformPair(XmlWriter writer, string tagName,
        string localName, int column, int columnOffset, int row, int rowOffset)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("嵈䵍", 16));

        // tagName is passed as the namespace of the outer element, not as its name; localName is
        // likewise the namespace of the two child elements.
        writer.WriteStartElement(RecordTableEnumerator.b("䵍", 16), tagName);

        // The first child carries column and column offset, the second carries row and row offset,
        // each as two attributes.
        writer.WriteStartElement(RecordTableEnumerator.b("唀", 16), localName);
        writer.WriteAttributeString(RecordTableEnumerator.b("叝", 16), column.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("䇝", 16), columnOffset.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("唀", 16), localName);
        writer.WriteAttributeString(RecordTableEnumerator.b("叝", 16), row.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("䇝", 16), rowOffset.ToString());
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    internal static void WriteShapeTransform(XmlWriter writer,
        string tagName, string localName, int offsetX,
        int offsetY, int extentX, int extentY, IShape shape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䵍", 13));

        writer.WriteStartElement(RecordTableEnumerator.b("䵍", 13), tagName);

        // Rotation is written only when non-zero, scaled by 60000, so 45 becomes 2700000. shape
        // isn't null-checked and must be non-null.
        if (shape.Rotation != 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("潲瑡潩", 13),
                (shape.Rotation * 60000).ToString());

        // The first child holds the offset pair, the second the extent pair.
        writer.WriteStartElement(RecordTableEnumerator.b("唀", 13), localName);
        writer.WriteAttributeString(
            RecordTableEnumerator.b("刢景", 13),
            offsetX.ToString());
        writer.WriteAttributeString(
            RecordTableEnumerator.b("唀慆", 13),
            offsetY.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("唀", 13), localName);
        writer.WriteAttributeString(
            RecordTableEnumerator.b("刢景", 13),
            extentX.ToString());
        writer.WriteAttributeString(
            RecordTableEnumerator.b("䵈慆", 13),
            extentY.ToString());
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    protected void WriteNonVisualProperties(XmlWriter writer,
        XlsShape container, WorksheetPartSerializer context, string pDirection)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("䵕杩", 18), pDirection);
        var num = context.Package;
        // Reads and stores back the package-wide LastShapeId, so each call uses the next id and
        // later shapes never reuse it. For example, a last id of 6 writes 7 and leaves 7 stored.
        int k = num.LastShapeId + 1;
        num.LastShapeId = k;
        writer.WriteAttributeString(RecordTableEnumerator.b("刢", 18),
            k.ToString());

        string mName = container.Name;
        // Without a name, a fixed prefix plus the new id is used, so an unnamed shape given id 7
        // gets that prefix followed by 7.
        if (mName != null && mName.Length > 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("栢", 18), mName);
        else
            writer.WriteAttributeString(RecordTableEnumerator.b("栢", 18),
                RecordTableEnumerator.b("剚洂", 18) + k.ToString());

        var mDescription = container.AlternativeText;
        // The alternative-text attribute is added only when the text is non-empty.
        if (mDescription != null && mDescription.Length > 0)
            writer.WriteAttributeString(RecordTableEnumerator.b("綒絔絆絜絈結絘絜組組経絀絔結絘経", 18), mDescription);

        // A hidden-state attribute is written only for shapes that aren't visible.
        if (!container.Visible)
            writer.WriteAttributeString(RecordTableEnumerator.b("剢晲", 18),
                RecordTableEnumerator.b("吀", 18));

        if (container.IsHyperlink)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("䵋杩", 18), RecordTableEnumerator.b("稢", 18));
            // The shape's ImageRelation is added to the context's CommentRelations, and the id
            // that Add returns is written as the attribute value.
            var mRelID = context.CommentRelations.Add(container.ImageRelation);
            writer.WriteAttributeString(RecordTableEnumerator.b("稢", 18), RecordTableEnumerator.b("稢", 18), mRelID);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    protected void WriteEmptyShapeTree(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("石策毓慘伭䡉嵈", 9));

        // Writes a fixed element with one attribute and one empty child; nothing here depends on
        // shape data.
        writer.WriteStartElement(RecordTableEnumerator.b("間為", 9),
            RecordTableEnumerator.b("嬠潬䝟瑲砀捯灳剟瑥潴", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("啟", 9),
            RecordTableEnumerator.b("吀", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("䍟紸畣", 9),
            RecordTableEnumerator.b("嬠潬䝟瑲砀捯灳剟瑥潴", 9));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    protected void WriteShapeProperties(XmlWriter writer,
        XlsShape container, ChartContext context, RelationsCollection relations)
    {
        if (container.HasFill)
        {
            // The cast throws InvalidCastException if Fill is any other implementation.
            var fill = (ShapeFillImpl)container.Fill;
            DrawingFormatSerializer.WriteFill(writer, fill, context, relations);
        }

        // Line formatting is skipped both when the shape has none and when its line is hidden.
        if (container.HasLineFormat && container.Line.Visible)
        {
            var format = container.Line;
            WriteLineProperties(writer, format,
                context.Workbook);
        }
    }

    protected void WriteLineProperties(XmlWriter writer,
        IShapeLineFormat format, IWorkbook book)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("噚噐", 18),
            RecordTableEnumerator.b("噚噐", 18));
        if (format.Weight != 0)
        {
            // Weight is multiplied by 12700 and truncated, so 1.5 becomes 19050.
            var weight = (int)(format.Weight * 12700);
            writer.WriteAttributeString(RecordTableEnumerator.b("嬢", 18),
                weight.ToString());
        }
        if (format.Weight == 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("嬢", 18),
                format.Weight.ToString());
            writer.WriteStartElement(RecordTableEnumerator.b("噚噐", 18),
                RecordTableEnumerator.b("噚噐", 18));
            writer.WriteEndElement();
        }

        // The style is written as its enum member name and left out for sng.
        var xlsxStyle = (XLSXShapeLineStyle)format.Style;

        if (xlsxStyle != (XLSXShapeLineStyle.sng))
            writer.WriteAttributeString(RecordTableEnumerator.b("䥢栢", 18),
                xlsxStyle.ToString());

        // Colour is written only for positive weights; opacity is passed as 1 minus transparency,
        // so 0.25 transparency gives 0.75.
        if (format.Weight > 0)
            DrawingFormatSerializer.WriteOColorWithTint(writer, (OColor)format.ForeColor, false, book, 1 - format.Transparency);

        writer.WriteEndElement();
    }
}
