/*
 * Writes a collection of drawing shapes to a record writer in tree order, then a trailing byte
 * block. WriteTree is the entry point: it sends containers to WriteNodeChildren, shapes whose
 * ftp() is true to WriteNode as ButtonShape, and all others to WriteNodeHeader, which goes on to
 * WriteNodeValue and WriteAttribute for shapes with attached data. Only the first shape written
 * gets the top-level anchor. The openContainers list is shared across the recursion, and one path
 * resolver serves all Binding shapes.
 */
using System;

internal class DrawingRecordWriter
{
    private SheetContext3 sheetContext;

    private Workbook2 workbook;

    private ShapeCollection shapes;

    private RecordWriter5 writer;

    private PathResolver pathResolver;

    /// <summary>
    /// Passed to every header write; WriteNodeChildren removes its last entry after a container's
    /// children are written.
    /// </summary>
    private System.Collections.ArrayList openContainers;

    internal DrawingRecordWriter(SheetContext3 context, Workbook2 book, ShapeCollection shapeCollection, RecordWriter5 recordWriter)
    {
        sheetContext = context;
        workbook = book;
        shapes = shapeCollection;
        writer = recordWriter;
        openContainers = new System.Collections.ArrayList();
        // The resolver is created here only when the workbook has entries in that list; otherwise
        // a Binding shape creates it when it is written.
        if (book.lnt().Count != 0)
        {
            pathResolver = new PathResolver(context, book.lof(), book.lnt(), recordWriter);
        }
    }

    internal void WriteTree()
    {
        // Only the first shape actually written gets true; shapes skipped by ftn() leave it
        // unchanged.
        bool topLevel = true;
        // awwv() runs on every shape, skipped ones included, before any record is written.
        foreach (Cell4 shape in shapes)
        {
            shape.fth().awwv();
        }

        foreach (Cell4 shape in shapes)
        {
            if (shape.ftn())
            {
                continue;
            }

            if (shape.ftj())
            {
                WriteNodeChildren((RecordContainer2)shape, topLevel);
            }
            else if (shape.ftp())
            {
                WriteNode(shape, topLevel);
            }
            else
            {
                WriteNodeHeader(shape, topLevel);
            }

            topLevel = false;
        }

        // The trailing block is optional: a null obm() or a null adgw ends the write here.
        if (shapes.vxq().obm() == null)
        {
            return;
        }

        if (shapes.vxq().obm().adgw == null)
        {
            return;
        }

        byte[] data = shapes.vxq().obm().adgw;
        // Blocks over 8224 bytes go out in 8224-byte chunks through ByteBuffer; e.g. 20000 bytes
        // become chunks of 8224, 8224 and 3552.
        if (data.Length > 8224)
        {
            int offset = 0;
            int remaining;
            ByteBuffer chunkBuffer = new ByteBuffer();
            while (true)
            {
                remaining = data.Length - offset;
                if (remaining > 8224)
                {
                    chunkBuffer.pbh(data, offset, 8224);
                    chunkBuffer.pbh(writer);
                    offset += 8224;
                    continue;
                }

                chunkBuffer.pbh(data, offset, remaining);
                chunkBuffer.pbh(writer);
                break;
            }
        }
        else
        {
            // A block that fits is written as one 0x00EC record: type, then length, then data; the
            // length fits a ushort because it is at most 8224.
            writer.abps((ushort)0x00EC);
            writer.abps((ushort)data.Length);
            writer.abps(data);
        }
    }

    internal void WriteNodeChildren(RecordContainer2 container, bool topLevel)
    {
        // Only the container header can be top-level; all of its children are written with false.
        WriteNodeHeader(container, topLevel);
        topLevel = false;
        // ToArray iterates a snapshot of the children. Nested containers recurse; every other
        // child, including ones whose ftp() is true, gets a plain header.
        foreach (Cell4 child in container.ToArray())
        {
            if (child.ftj())
            {
                WriteNodeChildren((RecordContainer2)child, topLevel);
            }
            else
            {
                WriteNodeHeader(child, topLevel);
            }
        }

        // Removes the last entry of openContainers, the list that this container's header write
        // received.
        openContainers.RemoveAt(openContainers.Count - 1);
    }

    internal void WriteNode(Cell4 shape, bool topLevel)
    {
        ByteBuffer buffer = new ByteBuffer();
        // Nonzero only for a top-level shape, and reset to 0 after the first record, so later
        // records of the same shape carry no anchor.
        int anchorId = 0;
        if (topLevel)
        {
            anchorId = buffer.pbh(shapes, shape);
        }

        ButtonShape button = (ButtonShape)shape;
        if (button.adjc() is CellContext)
        {
            CellContext context = (CellContext)button.adjc();
            ushort column = context.agrg();
            int row = context.agrn().FirstRow;
            spr4976 textWriter = new spr4976();
            int index = shape.fte();
            // Writes one record per run of rows from FirstRow to aedi: the first range in
            // workbook.lmx().agpi() holding this column and row stretches the run to that range's
            // last row, capped at the context's end. E.g. context rows 3..10 and a range over rows
            // 2..5 give a record from row 3 with next row 6, then the scan resumes at 6.
            while (row <= context.agrn().aedi)
            {
                int nextRow = row + 1;
                CellRangeCollection ranges = workbook.lmx().agpi();
                for (int i = 0; i < ranges.Count; i++)
                {
                    CellRange4 range = ranges.lvo(i);
                    if (column < range.FirstColumn || column > range.aedg || row < range.FirstRow || row > range.aedi)
                    {
                        continue;
                    }

                    if (range.aedi <= context.agrn().aedi)
                    {
                        nextRow = range.aedi + 1;
                    }
                    else
                    {
                        nextRow = context.agrn().aedi + 1;
                    }

                    break;
                }

                // Each record written bumps the shared counter by one, and the text record index
                // advances with it.
                spr13483 counter = button.fth().awws();
                counter.aolk(counter.aoln() + 1);
                buffer.pbh((Cell4)button, anchorId, column, row, nextRow);
                buffer.pbh(writer);
                textWriter.arzd(shape, index++);
                textWriter.arzd(writer);
                anchorId = 0;
                // Stops once the record starting at row 255 is written, even if the context goes
                // further.
                if (row == 255)
                {
                    return;
                }

                row = nextRow;
            }
        }
        else if (button.adjc() is CellFormat7)
        {
            // Parses a single cell address; the row is cast to byte, so only its low eight bits
            // are written, and no counter is bumped in this case.
            string address = button.ftg().lqc();
            int column;
            int row;
            AddressParser.avfc(address, out column, out row);
            buffer.pbh((Cell4)button, anchorId, column, (byte)row);
            buffer.pbh(writer);
            spr4976 textWriter = new spr4976();
            textWriter.arzd(shape, shape.fte());
            textWriter.arzd(writer);
        }
        else if (button.adjc() is WorkbookContext)
        {
            WorkbookContext context = (WorkbookContext)button.adjc();
            // The column is fyn + 1 truncated to a byte; each record spans that column and the
            // next.
            byte column = (byte)(context.fyn + 1);
            spr4976 textWriter = new spr4976();
            int index = shape.fte();
            RecordList2 records = context.gbf();
            for (int i = 0; i < records.Count(); i++)
            {
                // Rows count back from fyl: with fyl 20 and 3 records, i = 0, 1, 2 give rows 16,
                // 17, 18.
                ushort row = (ushort)(context.fyl - 1 - (records.Count() - i));
                spr13483 counter = button.fth().awws();
                counter.aolk(counter.aoln() + 1);
                buffer.pbh((Cell4)button, anchorId, row, (int)column, (int)(byte)(column + 1));
                buffer.pbh(writer);
                textWriter.arzd(shape, index++);
                textWriter.arzd(writer);
                anchorId = 0;
                // column does not change in the loop, so when it is 255 only the first record is
                // written.
                if (column == 255)
                {
                    return;
                }
            }
        }
    }

    internal void WriteNodeHeader(Cell4 shape, bool topLevel)
    {
        ByteBuffer buffer = new ByteBuffer();
        int anchorId = 0;
        if (topLevel)
        {
            anchorId = buffer.pbh(shapes, shape);
        }

        // Writes the shape record with its anchor and the open-container list, then its text
        // record built by arze.
        buffer.pbh(shape, anchorId, openContainers);
        buffer.pbh(writer);
        spr4976 textWriter = new spr4976();
        textWriter.arze(shape);
        textWriter.arzd(writer);
        // Attached data follows the header only when fsm() is true or the shape is a Binding;
        // Binding shapes go to the path resolver instead of WriteAttribute.
        if (shape.fsm() || shape.ftx() == ObjectKind.Binding)
        {
            WriteNodeValue(shape);
        }
    }

    internal void WriteNodeValue(Cell4 shape)
    {
        // Each kind casts to its own type and passes the section from fwk(), except TextBody,
        // which takes it from alzy().tih(); kinds not listed write nothing.
        switch (shape.ftx())
        {
            case ObjectKind.Axis:
                WriteAttribute(shape, ((AxisRecord)shape).fwk());
                break;
            case ObjectKind.Hyperlink:
                WriteAttribute(shape, ((HyperlinkRecord)shape).fwk());
                break;
            case ObjectKind.AutoShape:
                WriteAttribute(shape, ((AutoShape)shape).fwk());
                break;
            case ObjectKind.Border:
                WriteAttribute(shape, ((BorderRecord)shape).fwk());
                break;
            case ObjectKind.Control:
                WriteAttribute(shape, ((ControlShape)shape).fwk());
                break;
            case ObjectKind.Formula:
                WriteAttribute(shape, ((FormulaRecord2)shape).fwk());
                break;
            case ObjectKind.Style:
                WriteAttribute(shape, ((StyleRecord)shape).fwk());
                break;
            case ObjectKind.Binding:
                // Uses the resolver built in the constructor, or builds it here if none was built.
                if (pathResolver == null)
                {
                    pathResolver = new PathResolver(sheetContext, workbook.lof(), workbook.lnt(), writer);
                }

                pathResolver.agll(((ContextBinding)shape).Binding());
                break;
            case ObjectKind.ControlRecord:
                WriteAttribute(shape, ((ControlRecord)shape).fwk());
                break;
            case ObjectKind.Average:
                WriteAttribute(shape, ((AverageRecord)shape).fwk());
                break;
            case ObjectKind.TextBody:
                WriteAttribute(shape, ((TextBody)shape).alzy().tih());
                break;
            case ObjectKind.OleObject:
                WriteAttribute(shape, ((OleShape)shape).fwk());
                break;
        }
    }

    internal void WriteAttribute(Cell4 shape, SheetSection section)
    {
        ByteBuffer buffer = new ByteBuffer();
        // A parameterless buffer record is emitted first, before the column info and the name.
        buffer.pbh();
        buffer.pbh(writer);
        ColumnInfoRecord2 columnInfo = new ColumnInfoRecord2();
        int nameLength = 0;
        // A null or empty name gives length 0; otherwise the length is cast to ushort.
        if ((section.Name() != null) && (section.Name() != ""))
        {
            nameLength = (ushort)section.Name().Length;
        }

        int size = section.Size();
        // BuildColumnInfos receives the section size and name length; the list it returns is
        // written only in the name branch below.
        System.Collections.ArrayList columnInfos = columnInfo.BuildColumnInfos(shape, section, size, (ushort)nameLength);
        columnInfo.__n5feceb66ffc86f38d952786c(writer);
        // Without a name, only the column info record is written.
        if (nameLength != 0)
        {
            SstString text = new SstString();
            text.apor(section.Name(), writer);
            text.__n5feceb66ffc86f38d952786c(writer);
            text.apor(columnInfos);
            text.__n5feceb66ffc86f38d952786c(writer);
        }
    }
}
