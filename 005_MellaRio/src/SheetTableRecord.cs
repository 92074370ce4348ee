/*
 * Reads and writes a table that maps keys to values, stored either as key-range groups (block id
 * 12) or as segments with end, start, delta and offset arrays plus an Extras array (block id 4).
 * The constructor scans a directory, seeks to each acceptable entry and hands off to
 * ReadCellIndex, which fills IndexTable, or to ReadIndexBlock, which fills the arrays.
 * LoadCellRanges expands both forms into CellRangeEntry items, resolving values through the
 * RecordStore. SetIndexTable turns a key/value table into one-key segments, and WriteRecord writes
 * a one-entry directory followed by an id 4 block.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetTableRecord : BiffRecord {
    /// <summary>
    /// The first value must be zero. Each directory entry holds a type, flags and an offset from
    /// the record start, and only type 3 with flags 0, 1 or 10 is tried. An id 12 block ends the
    /// scan at once. An id 4 block is read and the scan resumes at the next entry, so a later id 4
    /// block overwrites an earlier one. If the loop ends without returning, the constructor throws.
    /// </summary>
    internal SheetTableRecord(RecordReader A_0) {
        this.IndexTable = new RecordIndexTable();
        int pos = (int)A_0.ajiz().Position;
        int recLen = A_0.ajjd();
        if (recLen != 0) throw new InvalidOperationException("cbCahvSst not specified");

        int cstUnique = A_0.ajjd();
        for (int i = 0; i < cstUnique; i++) {
            this.BlockType = A_0.ajjd();
            this.BlockFlags = A_0.ajjd();
            int continLen = A_0.ajja();
            if (this.BlockType != 3) continue;
            if (this.BlockFlags != 1 && this.BlockFlags != 10 && this.BlockFlags != 0) continue;

            int nextPos = (int)A_0.ajiz().Position;
            int cbCahvSst = pos + continLen;
            A_0.ajiz().Position = cbCahvSst;
            int id = A_0.ajjd();
            if (id == 12) {
                // Seeking back lets each reader check the id itself.
                A_0.ajiz().Position = cbCahvSst;
                this.ReadCellIndex(A_0);
                return;
            }
            if (id == 4) {
                A_0.ajiz().Position = cbCahvSst;
                this.ReadIndexBlock(A_0);
                if (i >= cstUnique - 1) return;
                A_0.ajiz().Position = nextPos;
            }
        }
        throw new InvalidOperationException("wrong 'cahv' record");
    }

    /// <summary>
    /// Reads the header fields, then Keys, one unused value, Offsets, Lengths and Indices, each
    /// with SlotCount / 2 entries, and then what remains up to start + len as Extras.
    /// </summary>
    private void ReadIndexBlock(RecordReader A_0) {
        int start = (int)A_0.ajiz().Position;
        if (A_0.ajjd() != 4) throw new InvalidOperationException("cah10 record not found");

        int len = A_0.ajjd();
        this.FirstKey = A_0.ajjd();
        this.SlotCount = A_0.ajjd();
        this.Capacity = A_0.ajjd();
        this.Depth = A_0.ajjd();
        this.Overflow = A_0.ajjd();

        int offsetNum = this.SlotCount / 2;
        long available = A_0.ajiz().Length - A_0.ajiz().Position;
        // Rejects a slot count whose arrays could not fit in the rest of the stream before
        // anything is allocated.
        if (offsetNum < 0 || (long)offsetNum * 4 > available)
            throw new InvalidOperationException("cah10 record has an invalid slot count");
        this.Keys = ReadArray(A_0, offsetNum);
        A_0.ajjd(); // unknown
        this.Offsets = ReadArray(A_0, offsetNum);
        // Lengths are read with ajjc, while the other arrays use ajjd.
        this.Lengths = ReadLengthArray(A_0, offsetNum);
        this.Indices = ReadArray(A_0, offsetNum);
        int end = start + len;
        int rest = end - (int)A_0.ajiz().Position;
        int restMinBlock = rest / 2;
        // When at least four more bytes lie past the block's end, two further values from beyond
        // it are read into Extras.
        if (end + 4 <= A_0.ajiz().Length) restMinBlock += 2;
        if (restMinBlock < 0 || restMinBlock > A_0.ajiz().Length - A_0.ajiz().Position)
            throw new InvalidOperationException("cah10 record has an invalid length");
        this.Extras = ReadArray(A_0, restMinBlock);
    }

    /// <summary>
    /// Skips the leading values, then reads maxQsi groups of first key, last key and start value,
    /// mapping consecutive keys to consecutive values; for example, (5, 7, 10) maps 5 to 10, 6 to
    /// 11 and 7 to 12.
    /// </summary>
    private void ReadCellIndex(RecordReader A_0) {
        A_0.ajjd();
        A_0.ajjd();
        A_0.ajja();
        A_0.ajja();
        int maxQsi = A_0.ajja();

        IndexTable = new RecordIndexTable();

        for (int cahvCount = 0; cahvCount < maxQsi; cahvCount++) {
            int rowIndex, colIndex, qsiIndex;
            rowIndex = A_0.ajja();
            colIndex = A_0.ajja();
            qsiIndex = A_0.ajja();
            if (rowIndex > colIndex || rowIndex < 0 || qsiIndex < 0)
                throw new InvalidOperationException(RecordTableEnumerator.b("", 15));
            for (int key = rowIndex; key <= colIndex; key++) {
                IndexTable.acqh(key, qsiIndex++);
            }
        }
        // Appends the 0xFFFF to 0 terminator that SetIndexTable checks for.
        IndexTable.acqh(0xFFFF, 0);
    }

    /// <summary>
    /// IndexTable entries come first, then every key of every segment. Each value is resolved with
    /// aslt, and each entry is added with avrn and also passed to avro when its jnb() is zero.
    /// </summary>
    internal CellRangeList LoadCellRanges(RecordStore A_0, string A_1){
        CellRangeList da = new CellRangeList();
        if (this.IndexTable != null && this.IndexTable.acqh() > 0){
            for (int i = 0; i < this.IndexTable.acqh(); i++){
                int rowIndex = this.IndexTable.acqk(i);
                int colIndex = (int)this.IndexTable.acqh(i);
                RecordPosition sst = A_0.aslt(colIndex);
                CellRangeEntry db = new CellRangeEntry(rowIndex, colIndex, sst.vmi, sst.vmj);
                da.avrn(db);
                if (db.jnb() == 0) da.avro(db);
            }
        }
        int Ii = this.Keys.Length;
        for (int Ad = 0; Ad < Ii; Ad++){
            // A segment covers the keys from Offsets[Ad] through Keys[Ad] inclusive.
            for (int Al = this.Offsets[Ad]; Al <= this.Keys[Ad]; Al++){
                int Ab;
                if (Al == 0xFFFF){
                    Ab = 0;
                }
                else {
                    int ur = this.Indices[Ad];
                    if (ur == 0){
                        // Addition binds tighter than &, so this is (key + Lengths[Ad]) & 0xFFFF;
                        // key 0xFFF0 with delta 0x20 wraps to 0x10.
                        Ab = Al + this.Lengths[Ad] & 0xFFFF;
                        if (Ab == 0xFFFF) Ab = 0;
                    }
                    else if (ur == 0xFFFF){
                        Ab = 0;
                    }
                    else {
                        int oc = Al - this.Offsets[Ad];
                        // For example, with Ii 4, Ad 1, Indices 8 and the segment's first key, Ah
                        // is 4 + 0 - 4 + 1 = 1.
                        int Ah = this.Indices[Ad] / 2 + oc - Ii + Ad;
                        if (Ah < 0 || Ah >= this.Extras.Length)
                            throw new InvalidOperationException("cah10 record has an invalid index");
                        Ab = this.Extras[Ah];
                        // A zero read from Extras stays zero; any other value gets the segment's
                        // delta with the same wrap.
                        if (Ab != 0) Ab = Ab + this.Lengths[Ad] & 0xFFFF;
                    }
                }
                RecordPosition sst2 = A_0.aslt(Ab);
                int key = Al;
                // When aslr's Length is under 255, keys above 61440 keep only their low 12 bits,
                // so 0xF041 becomes 0x041.
                if (A_0.aslr.Length < 255 && Al > 61440 && Al != 0xFFFF) key &= 0xFFF;
                CellRangeEntry db2 = new CellRangeEntry(key, Ab, sst2.vmi, sst2.vmj);
                da.avrn(db2);
                if (db2.jnb() == 0) da.avro(db2);
            }
        }
        return da;
    }

    /// <summary>
    /// A non-empty current table is simply replaced. Otherwise the new table must end with the
    /// 0xFFFF to 0 entry, and the header fields and arrays are derived from it.
    /// </summary>
    internal void SetIndexTable(RecordIndexTable A_0) {
        if (this.IndexTable != null && this.IndexTable.acqh() > 0) {
            this.IndexTable = A_0;
            return;
        }

        int last = A_0.acqh() - 1;
        if (A_0.acqk(last) != 0xFFFF)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
        if ((int)A_0.acqh(last) != 0)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 12));

        int count = A_0.acqh();
        SlotCount = count * 2;
        // For example, count 5 gives Capacity 2 << 2 = 8, Depth log2(4) = 2 and Overflow 10 - 8 =
        // 2.
        Capacity = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        Depth = (int)(Math.Log(Capacity / 2d) / Math.Log(2d));
        Overflow = 2 * count - Capacity;
        Keys = new int[count];
        Offsets = new int[count];
        Lengths = new int[count];
        Indices = new int[count];
        Extras = new int[0];

        for (int i = 0; i < A_0.acqh(); i++) {
            int colIndex = A_0.acqk(i);
            int rowIndex = (int)A_0.acqh(i);
            Keys[i] = colIndex;
            Offsets[i] = colIndex;
            // Each entry becomes a one-key segment with delta value - key and Indices left at
            // zero, so LoadCellRanges maps it back to value through the delta branch.
            Lengths[i] = rowIndex - colIndex;
        }
    }

    internal override void WriteRecord(RecordWriter2 A_0)
    {
        // Writes the zero the constructor requires, a count of one entry, the stored type and
        // flags, and offset 12, which the constructor adds to the record start; the block is
        // written directly after.
        A_0.ajiw(0);
        A_0.ajiw(1);
        A_0.ajiw(this.BlockType);
        A_0.ajiw(this.BlockFlags);
        A_0.ajiw(12u);
        this.WriteIndexBlock(A_0);
    }

    private void WriteIndexBlock(RecordWriter2 A_0)
    {
        A_0.ajiw(4);
        // The length is 0x10 plus four per slot plus two per extra, so SlotCount 6 with 2 extras
        // gives 16 + 24 + 4 = 44.
        int value = (0x10 + (this.SlotCount * 4)) + (2 * this.Extras.Length);
        A_0.ajiw(value);
        A_0.ajiw(this.FirstKey);
        A_0.ajiw(this.SlotCount);
        A_0.ajiw(this.Capacity);
        A_0.ajiw(this.Depth);
        A_0.ajiw(this.Overflow);
        WriteArray(this.Keys, A_0);
        // The zero fills the unused value that ReadIndexBlock skips after Keys.
        A_0.ajiw(0);
        WriteArray(this.Offsets, A_0);
        WriteArray(this.Lengths, A_0);
        WriteArray(this.Indices, A_0);
        WriteArray(this.Extras, A_0);
    }

    private static int[] ReadArray(RecordReader A_0, int A_1){
        int[] da = new int[A_1];
        for (int i = 0; i < A_1; da[i++] = A_0.ajjd()){;}
        return da;
    }

    private static int[] ReadLengthArray(RecordReader A_0, int A_1){
        int[] da = new int[A_1];
        for (int i = 0; i < A_1; da[i++] = A_0.ajjc()){;}
        return da;
    }

    private static void WriteArray(int[] A_0, RecordWriter2 A_1)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            A_1.ajiw(A_0[i]);
        }
    }
}
