/// <summary>
/// Serializes a list of drawing nodes to a writer, walking the top-level items in order and
/// descending into groups. Groups recurse through WriteChildren, cell-anchored items go through
/// WriteItem (one record per covered row or cell), and every other node goes through WriteNode,
/// which can also emit a typed value via WriteNodeByKind and WriteValue. Only the first written
/// node carries the extra header offset taken from the item list. groupStack is shared across the
/// recursive calls and is trimmed as each group finishes. Trailing byte data from the item list is
/// appended at the end, in chunks when it is large.
/// </summary>
internal class DrawingWriter
{
    private CellTable cellTable;

    private Document document;

    private ItemList items;

    private Writer writer;

    private ValueTable valueTable;

    private System.Collections.ArrayList groupStack;

    internal DrawingWriter(CellTable cellTable, Document document, ItemList items, Writer writer)
    {
        this.cellTable = cellTable;
        this.document = document;
        this.items = items;
        this.writer = writer;
        this.groupStack = new System.Collections.ArrayList();
        // The value table exists only when lgd() is non-empty, and the Blob case in
        // WriteNodeByKind uses it.
        if (document.lgd().Count != 0)
        {
            this.valueTable = new ValueTable(cellTable, document.lgc(), document.lgd(), writer);
        }
    }

    internal void WriteAll()
    {
        // Every node gets avnm() called on its frh() object before any output is written.
        foreach (Node node in this.items)
        {
            node.frh().avnm();
        }
        bool first = true;
        foreach (Node current in this.items)
        {
            // Skipped nodes do not clear first, so the header offset goes to the first node that
            // is actually written.
            if (current.frn())
            {
                continue;
            }
            if (current.frj())
            {
                this.WriteChildren((NodeGroup)current, first);
            }
            else if (current.frp())
            {
                this.WriteItem(current, first);
            }
            else
            {
                this.WriteNode(current, first);
            }
            first = false;
        }
        if (this.items.vbv().nsc() != null)
        {
            byte[] data = this.items.vbv().nsc().acfx;
            if (data != null)
            {
                // Data of up to 8224 bytes goes out as one record: the ushort 236, a ushort
                // length, then the bytes.
                if (data.Length <= 8224)
                {
                    this.writer.aath((ushort)236);
                    this.writer.aath((ushort)data.Length);
                    this.writer.aath(data);
                }
                else
                {
                    int offset = 0;
                    BitBuffer buffer = new BitBuffer();
                    // Larger data is split into 8224-byte pieces plus a remainder. For example,
                    // 20000 bytes goes out as 8224, 8224 and 3552.
                    while (true)
                    {
                        int remaining = data.Length - offset;
                        if (remaining <= 8224)
                        {
                            buffer.ors(data, offset, remaining);
                            buffer.ors(this.writer);
                            break;
                        }
                        buffer.ors(data, offset, 8224);
                        buffer.ors(this.writer);
                        offset += 8224;
                    }
                }
            }
        }
    }

    internal void WriteChildren(NodeGroup group, bool first)
    {
        // The group node itself is written before its children, and only that write can use first,
        // so children never carry the header offset.
        this.WriteNode(group, first);
        first = false;
        foreach (Node current in group.akvw())
        {
            if (!current.frj())
            {
                this.WriteNode(current, first);
            }
            else
            {
                this.WriteChildren((NodeGroup)current, first);
            }
        }
        // Removes the last groupStack entry once all children are written. This expects an entry
        // for this group to be on the list, because RemoveAt(-1) on an empty list throws.
        this.groupStack.RemoveAt(this.groupStack.Count - 1);
    }

    internal void WriteItem(Node node, bool first)
    {
        BitBuffer buffer = new BitBuffer();
        int offset = 0;
        if (first)
        {
            // Only the first written node gets this non-zero offset, which is reset to 0 after the
            // first record in each loop below.
            offset = buffer.ors(this.items, node);
        }
        Cell cell = (Cell)node;
        if (cell.acid() is Column)
        {
            Column column = (Column)cell.acid();
            ushort columnIndex = column.afqh();
            int row = column.afqi().adcg;
            Segment segment = new Segment();
            int segmentIndex = node.fre();
            // Walks the column's rows from adcg to adch. A row inside a range containing this
            // column jumps past that range, clipped to the column end. For example, with column
            // rows 2–10 and a range covering rows 4–6, row 4 leads to nextRow 7. If the range ran
            // to row 12, nextRow would be 11 and the loop ends.
            while (row <= column.afqi().adch)
            {
                int nextRow = row + 1;
                RowSet ranges = this.document.lex().afpa();
                for (int i = 0; i < ranges.Count; i++)
                {
                    ShapeFactory range = ranges.lnn(i);
                    if (columnIndex >= range.adce && columnIndex <= range.adcf && row >= range.adcg && row <= range.adch)
                    {
                        if (range.adch <= column.afqi().adch)
                        {
                            nextRow = range.adch + 1;
                        }
                        else
                        {
                            nextRow = column.afqi().adch + 1;
                        }
                        break;
                    }
                }
                // Each record written increments the node's counter by one. Segment indexes
                // advance from fre() at the same pace.
                Counter counter = node.frh().avnj();
                counter.anfh(counter.anfg() + 1);
                buffer.ors(node, offset, columnIndex, row, nextRow);
                buffer.ors(this.writer);
                segment.aqrn(node, segmentIndex++);
                segment.aqrn(this.writer);
                offset = 0;
                // Row 255 ends the method at once, even if later rows remain.
                if (row == 255)
                {
                    return;
                }
                row = nextRow;
            }
        }
        else if (cell.acid() is Marker)
        {
            string text = cell.frg().lia();
            int columnIndex = 0;
            int row = 0;
            // Parses the marker text into a column index and row. The row is then cut to a byte.
            ColumnLetters.atwt(text, out columnIndex, out row);
            buffer.ors(node, offset, columnIndex, (byte)row);
            buffer.ors(this.writer);
            Segment segment = new Segment();
            segment.aqrn(node, node.fre());
            segment.aqrn(this.writer);
        }
        else if (cell.acid() is SheetModel)
        {
            SheetModel sheet = (SheetModel)cell.acid();
            byte row = (byte)(sheet.fwq + 1);
            Segment segment = new Segment();
            int segmentIndex = node.fre();
            CellRecordList records = sheet.fzh();
            for (int i = 0; i < records.Count(); i++)
            {
                // Assigns consecutive columns that end two before fwo. For example, with fwo 10
                // and three records, the columns are 6, 7 and 8. Every record uses the same row,
                // fwq + 1.
                ushort columnIndex = (ushort)(sheet.fwo - 1 - (records.Count() - i));
                Counter counter = node.frh().avnj();
                counter.anfh(counter.anfg() + 1);
                // The end row is cast to byte, so a row of 255 would give 0. The check below
                // returns after the first record in that case.
                buffer.ors(node, offset, columnIndex, (int)row, (int)(byte)(row + 1));
                buffer.ors(this.writer);
                segment.aqrn(node, segmentIndex++);
                segment.aqrn(this.writer);
                offset = 0;
                if (row == 255)
                {
                    return;
                }
            }
        }
    }

    internal void WriteNode(Node node, bool first)
    {
        BitBuffer buffer = new BitBuffer();
        int offset = 0;
        if (first)
        {
            offset = buffer.ors(this.items, node);
        }
        buffer.ors(node, offset, this.groupStack);
        buffer.ors(this.writer);
        Segment segment = new Segment();
        segment.aqrn(node);
        segment.aqrn(this.writer);
        // A typed value follows only when fqp() is true or the node is a Blob.
        if (node.fqp() || node.frz() == NodeKind.Blob)
        {
            this.WriteNodeByKind(node);
        }
    }

    internal void WriteNodeByKind(Node node)
    {
        // Most kinds write the attributes from fum(). A Template takes them from akvz().sxl(),
        // Blob data goes to the value table, and any other kind writes nothing.
        switch (node.frz())
        {
            case NodeKind.Text:
                this.WriteValue(node, ((TextNode)node).fum());
                return;
            case NodeKind.Pair:
                this.WriteValue(node, ((PairNode)node).fum());
                return;
            case NodeKind.Array:
                this.WriteValue(node, ((ArrayNode2)node).fum());
                return;
            case NodeKind.Blob:
                this.valueTable.afkg(((BlobNode)node).alia());
                return;
            case NodeKind.Set:
                this.WriteValue(node, ((SetNode)node).fum());
                return;
            case NodeKind.Map:
                this.WriteValue(node, ((MapNode)node).fum());
                return;
            case NodeKind.Date:
                this.WriteValue(node, ((DateNode)node).fum());
                return;
            case NodeKind.Scalar:
                this.WriteValue(node, ((ScalarNode)node).fum());
                return;
            case NodeKind.List:
                this.WriteValue(node, ((ListNode)node).fum());
                return;
            case NodeKind.Object:
                this.WriteValue(node, ((ObjectNode)node).fum());
                return;
            case NodeKind.Template:
                this.WriteValue(node, ((Template)node).akvz().sxl());
                return;
            case NodeKind.Tuple:
                this.WriteValue(node, ((TupleNode)node).fum());
                return;
            default:
                return;
        }
    }

    internal void WriteValue(Node node, Attributes attributes)
    {
        BitBuffer buffer = new BitBuffer();
        buffer.ors();
        buffer.ors(this.writer);
        Encoder encoder = new Encoder();
        ushort length = 0;
        // The length is that of the vbb() string, or 0 when it is null or empty. A zero length
        // skips the StringWriter section below.
        if (attributes.vbb() != null && attributes.vbb() != "")
        {
            length = (ushort)attributes.vbb().Length;
        }
        int index = attributes.vbg();
        System.Collections.ArrayList list = encoder.ager(node, attributes, index, length);
        encoder.__n5feceb66ffc86f38d952786c(this.writer);
        if (length != 0)
        {
            StringWriter stringWriter = new StringWriter();
            stringWriter.aoil(attributes.vbb(), this.writer);
            stringWriter.__n5feceb66ffc86f38d952786c(this.writer);
            stringWriter.aoil(list);
            stringWriter.__n5feceb66ffc86f38d952786c(this.writer);
        }
    }
}
