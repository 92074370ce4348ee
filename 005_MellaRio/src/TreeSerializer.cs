/*
 * Turns the shapes in a ShapeCollection into records on a RecordWriter6, then appends the drawing
 * link's string table data. WriteNodes first resets the offsets of all the shapes and then sends
 * each top-level shape down one of three paths: WriteContainer for a shape with a default state,
 * WriteNodeEntry for one with adjustments, and WriteNodeRecord otherwise. WriteContainer recurses
 * through its children. WriteNodeRecord may go on to WriteNodeBody and WriteValue. Only the first
 * shape written gets the offset from ChunkWriter2.Prepare(mResults, shape); every later shape gets
 * zero. mLink is shared state: WriteNodeRecord hands it to ChunkWriter2, and each WriteContainer
 * removes its last entry once its children are written.
 */
using System.Data;
using System.Collections;
using System.Web;
using System.Windows.Forms;

internal class TreeSerializer {

    SheetContext3 mWorkbook;
    WorkbookContext mWOut;
    ShapeCollection mResults;
    RecordWriter6 mOut;
    /// <summary>
    /// Only created when the output has at least one sheet; only the CELL_XF case in WriteNodeBody
    /// uses it.
    /// </summary>
    BiffSheetWriter mFeature;
    /// <summary>
    /// Passed to every ChunkWriter2.Prepare in WriteNodeRecord; WriteContainer removes its last
    /// item after writing the children.
    /// </summary>
    System.Collections.ArrayList mLink = new System.Collections.ArrayList();

    internal TreeSerializer(SheetContext3 workbook, WorkbookContext wOut, ShapeCollection results, RecordWriter6 output) {
        mWorkbook = workbook;
        mWOut = wOut;
        mResults = results;
        mOut = output;
        if (wOut.GetSheetList().Count != 0) {
            mFeature = new BiffSheetWriter(workbook, wOut.GetNameTable(), wOut.GetSheetList(), output);
        }
    }

    internal void WriteNodes() {
        byte[] continueChain;
        int curSize = 0;
        int recordLeft = 0;
        ChunkWriter2 tempRec = default;
        bool addoffset = true;

        // Offsets are reset on every shape, including skipped ones, before any record is written.
        foreach (ChartShape xlsRecord in mResults) {
            xlsRecord.GetProperties().ResetOffset();
        }
        foreach (ChartShape xlsRecord in mResults) {
            if (xlsRecord.IsNestedDefault()) {
                continue;
            }
            if (xlsRecord.HasDefaultState()) {
                WriteContainer((CellRange13)xlsRecord, addoffset);
            }
            else if (xlsRecord.HasAdjustments()) {
                WriteNodeEntry(xlsRecord, addoffset);
            }
            else {
                WriteNodeRecord(xlsRecord, addoffset);
            }
            // After the first shape that is not skipped, addoffset stays false, so only that shape
            // carries the computed offset.
            addoffset = false;
        }

        if (mResults.DrawingLink().GetStringTable() == null || mResults.DrawingLink().GetStringTable().Data == null) {
            return;
        }
        continueChain = mResults.DrawingLink().GetStringTable().Data;
        // Data longer than 8224 bytes goes out through ChunkWriter2 in 8224-byte pieces. For 20000
        // bytes that gives pieces at 0 and 8224, and then 3552 bytes left over at 16448. Data of
        // exactly 8224 bytes or less takes the else branch.
        if (continueChain.Length > 8224) {
            curSize = 0;
            tempRec = new ChunkWriter2();
            recordLeft = continueChain.Length - curSize;
            while (recordLeft > 8224) {
                tempRec.Prepare(continueChain, curSize, 8224);
                tempRec.WriteTo(mOut);
                curSize += 8224;
                recordLeft = continueChain.Length - curSize;
            }
            tempRec.Prepare(continueChain, curSize, recordLeft);
            tempRec.WriteTo(mOut);
        }
        else {
            // The length fits in a ushort here because this branch only runs for 8224 bytes or
            // fewer.
            mOut.Write((ushort)236);
            mOut.Write((ushort)continueChain.Length);
            mOut.Write(continueChain);
        }
    }

    internal void WriteContainer(CellRange13 container, bool addOffset) {
        ChartShape pertinentRecord;
        ChartShape[] continuations;
        int counter;
        // Only the container itself gets the caller's addOffset; all its children, including
        // nested containers, get false.
        WriteNodeRecord(container, addOffset);
        addOffset = false;
        continuations = container.GetChildren();
        for (counter = 0; counter < continuations.Length; counter++) {
            pertinentRecord = continuations[counter];
            if (pertinentRecord.HasDefaultState()) {
                WriteContainer((CellRange13)pertinentRecord, addOffset);
            }
            else {
                WriteNodeRecord(pertinentRecord, addOffset);
            }
        }
        // RemoveAt(Count - 1) throws if mLink is empty.
        mLink.RemoveAt(mLink.Count - 1);
    }

    internal void WriteNodeEntry(ChartShape shape, bool addOffset) {
        ChildNode2 node;
        RangeEditor number;
        ushort startRow;
        int column, nextColumn;
        ReferenceEntry nr;
        int shapeId;
        CellRangeList mergedRanges;
        int i1;
        CellRange4 er;
        FormatOptions mr;
        byte endColumn;
        ReferenceEntry wr;
        ArrayPartList margins;
        int index;
        ushort marginRow;
        ChunkWriter2 tempRec;
        int offset;
        string str;
        int row, col;
        ReferenceEntry rr;
        SessionInfo session;

        tempRec = new ChunkWriter2();
        offset = 0;
        if (addOffset) {
            offset = tempRec.Prepare(mResults, shape);
        }
        node = (ChildNode2)shape;

        if (node.GetContent() is RangeEditor) {
            number = (RangeEditor)node.GetContent();
            startRow = number.FirstRow();
            column = number.Area().FirstColumn;
            nr = new ReferenceEntry();
            shapeId = shape.GetShapeId();
            // Writes one record pair per column span in the area. If a merged range covers
            // (startRow, column), the span jumps past that range's last column, capped at the
            // area's last column + 1. For example, with area columns 2..6 and a merge over columns
            // 3..4 at that row, the spans start at 2, 3, 5 and 6.
            while (column <= number.Area().LastColumn) {
                nextColumn = column + 1;
                mergedRanges = mWOut.GetSheetData().GetMergedRanges();
                for (i1 = 0; i1 < mergedRanges.Count; i1++) {
                    er = mergedRanges.RangeAt(i1);
                    if (startRow < er.FirstRow || startRow > er.LastRow || column < er.FirstColumn || column > er.LastColumn) {
                        continue;
                    }
                    if (er.LastColumn <= number.Area().LastColumn) {
                        nextColumn = er.LastColumn + 1;
                    }
                    else {
                        nextColumn = number.Area().LastColumn + 1;
                    }
                    break;
                }
                session = node.GetProperties().GetSession();
                // The session count goes up once for each record pair written, before the pair is
                // written.
                session.SetRecordCount(session.GetRecordCount() + 1);
                tempRec.Prepare(shape, offset, startRow, column, nextColumn);
                tempRec.WriteTo(mOut);
                // Each pair after the first uses the next shape id, counting up from
                // shape.GetShapeId().
                nr.Prepare(shape, shapeId++);
                nr.WriteTo(mOut);
                // Only the first record pair of the shape gets the offset.
                offset = 0;
                // Column 255 ends the walk immediately, even if the area goes further.
                if (column == 255) {
                    return;
                }
                column = nextColumn;
            }
            return;
        }

        if (node.GetContent() is CollectionRecord) {
            str = node.GetMetrics().GetText();
            row = 0;
            col = 0;
            // The cell reference text is parsed into row and column, and the column is cut down to
            // a byte when the single record pair is written.
            DateConverter.ParseReference(str, out row, out col);
            tempRec.Prepare(shape, offset, row, (byte)col);
            tempRec.WriteTo(mOut);
            rr = new ReferenceEntry();
            rr.Prepare(shape, shape.GetShapeId());
            rr.WriteTo(mOut);
            return;
        }

        if (node.GetContent() is FormatOptions) {
            mr = (FormatOptions)node.GetContent();
            // The byte cast wraps, so an EndRow of 255 gives 0.
            endColumn = (byte)(mr.EndRow + 1);
            wr = new ReferenceEntry();
            shapeId = shape.GetShapeId();
            margins = mr.Margins();
            for (index = 0; index < margins.GetCount(); index++) {
                // The rows count up to StartRow - 2. For example, with StartRow 10 and three
                // margins, index 0..2 gives rows 6, 7 and 8.
                marginRow = (ushort)(mr.StartRow - 1 - (margins.GetCount() - index));
                session = node.GetProperties().GetSession();
                session.SetRecordCount(session.GetRecordCount() + 1);
                tempRec.Prepare(shape, offset, marginRow, (int)endColumn, (int)(byte)(endColumn + 1));
                tempRec.WriteTo(mOut);
                wr.Prepare(shape, shapeId++);
                wr.WriteTo(mOut);
                offset = 0;
                // endColumn does not change inside the loop, so when it is 255 only the first
                // margin is written.
                if (endColumn == 255) {
                    return;
                }
            }
        }
    }

    internal void WriteNodeRecord(ChartShape shape, bool addOffset) {
        ChunkWriter2 tempRec;
        int lastRow;
        ReferenceEntry lr;
        tempRec = new ChunkWriter2();
        lastRow = 0;
        if (addOffset) {
            lastRow = tempRec.Prepare(mResults, shape);
        }
        tempRec.Prepare(shape, lastRow, mLink);
        tempRec.WriteTo(mOut);

        lr = new ReferenceEntry();
        lr.PrepareDefault(shape);
        lr.WriteTo(mOut);

        // CELL_XF shapes get a body even without content.
        if (shape.HasContent || shape.Dock() == ElementKind4.CELL_XF) {
            WriteNodeBody(shape);
        }
    }

    internal void WriteNodeBody(ChartShape shape) {
        ElementKind4 a;

        a = shape.Dock();
        // Each kind casts the shape to its matching type to get its value source. A kind not
        // listed writes no body. CELL_RK uses break, which has the same effect as return because
        // nothing follows the switch.
        switch (a) {
        case ElementKind4.CELL_RANGE_NAME:
            WriteValue(shape, ((PageCacheSession)shape).Options());
            return;
        case ElementKind4.CELL_BOOLERROR:
            WriteValue(shape, ((LinkedSheetObject)shape).Options());
            return;
        case ElementKind4.CELL_BOOLERRORARRAY:
            WriteValue(shape, ((FormulaSource)shape).Options());
            return;
        case ElementKind4.CELL_XF:
            mFeature.WriteSheetRecords(((CellValue2)shape).GetSheet());
            return;
        case ElementKind4.CELL_RK:
            WriteValue(shape, ((TypedRecord)shape).Options());
            break;
        case ElementKind4.CELL_LABEL:
            WriteValue(shape, ((ShapeRectangle)shape).Options());
            return;
        case ElementKind4.CELL_NUMBER:
            WriteValue(shape, ((BorderSettings)shape).Options());
            return;
        case ElementKind4.CELL_LABELSST:
            WriteValue(shape, ((DrawingProperties)shape).Options());
            return;
        case ElementKind4.CELL_FORMULA:
            WriteValue(shape, ((ChartHolder)shape).Options());
            return;
        case ElementKind4.CELL_MULBLANK:
            WriteValue(shape, ((ExtensionSettings)shape).Options());
            return;
        case ElementKind4.CELL_BLANK:
            WriteValue(shape, ((RecordNode)shape).Options());
            return;
        case ElementKind4.CELL_STRING_FORMULA:
            WriteValue(shape, ((CellRecord6)shape).GetSource().GetValue());
            return;
        }
    }

    internal void WriteValue(ChartShape shape, CellValueSource value) {
        System.Collections.ArrayList chunks;
        ChunkWriter2 tempRec;
        IndexRecord2 s;
        int size;
        DataPacket cr;

        tempRec = new ChunkWriter2();
        // An empty-prepared ChunkWriter2 record always comes before the IndexRecord2, even when
        // there is no text.
        tempRec.Prepare();
        tempRec.WriteTo(mOut);

        s = new IndexRecord2();
        size = 0;
        // A null or empty text gives size 0. With size 0 the IndexRecord2 is still written, but
        // the DataPacket is skipped.
        if (value.GetText() != null && value.GetText() != "") {
            size = (ushort)value.GetText().Length;
        }
        chunks = s.CollectEntries(shape, value, value.GetFlags(), (ushort)size);
        s.WriteTo(mOut);

        if (size != 0) {
            cr = new DataPacket();
            // The same DataPacket is written twice: first carrying the Unicode text, then carrying
            // the entries returned by CollectEntries.
            cr.SetUnicodeText(value.GetText(), mOut);
            cr.WriteTo(mOut);
            cr.SetEntries(chunks);
            cr.WriteTo(mOut);
        }
    }

}
