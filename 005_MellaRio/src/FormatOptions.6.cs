/*
 * Builds date grouping for a pivot field and serializes the pivot cache and its related records.
 * BuildDateCache puts a new SxRng on the field's cache and fills it with items from aqon over the
 * given date range. When more than one date kind is requested, it adds one PivotField2 with its
 * own PivotCache for each extra kind and registers that cache in Body.amdq. ClearSheetRange
 * removes the SxRng again. WriteCacheParts writes either the stored Blobs or a fixed sequence of
 * writer outputs, and then replays the Bookmarks records.
 */
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using System;
using System.Collections;
using System.Globalization;

internal partial class FormatOptions
{
    /// <summary>
    /// A_3 is changed in place: one None entry is removed and the list is sorted. A_4 is read only
    /// when Days is the sole remaining kind.
    /// </summary>
    public void BuildDateCache(PivotField2 A_0, DateTime A_1, DateTime A_2, ArrayList A_3, int A_4)
    {
        if (A_0 == null)
        {
            throw new ArgumentException("");
        }
        if (A_0.qmh != LayoutMode.Row && A_0.qmh != LayoutMode.Column)
        {
            throw new ArgumentException("");
        }
        // A null kind list returns before the cache is touched, so no SxRng is created.
        if (A_3 == null)
        {
            return;
        }
        PivotCache cache = A_0.qmc;
        cache.aqop(true);
        cache.aqnq = new SxRng(cache);
        // rng and A_0.qmc.aqnq refer to the same object, so writes through either one reach the
        // same range.
        SxRng rng = cache.aqnq;
        rng.dra = false;
        rng.dqz = false;
        rng.drl = A_0.qmo;
        string str = A_1.ToString("yyMMdd", CultureInfo.InvariantCulture);
        string str2 = A_2.ToString("yyMMdd", CultureInfo.InvariantCulture);
        // The end date must not sort before the start date when both are compared as yyMMdd
        // strings. Equal dates are accepted.
        if (str2.CompareTo(str) < 0)
        {
            throw new ArgumentException("");
        }
        try
        {
            // A parse failure is ignored, so drg and drh keep the values the new SxRng started
            // with.
            A_0.qmc.aqnq.drg = DateTime.Parse(str);
            A_0.qmc.aqnq.drh = DateTime.Parse(str2);
        }
        catch (Exception)
        {
        }
        if (A_3.Contains(DateFormatKind.None))
        {
            A_3.Remove(DateFormatKind.None);
        }
        // Sorting uses the enum values, so the lowest kind becomes the base field's level. If A_3
        // held only None, it is empty now and indexing A_3[0] below throws
        // ArgumentOutOfRangeException.
        A_3.Sort();
        object[] values;
        if (A_3.Count == 1 && (DateFormatKind) A_3[0] == DateFormatKind.Days)
        {
            // The day interval must be 1 to 32767. For example, A_4 = 7 is stored as drk 7 and
            // passed to aqon as 7.0.
            if (A_4 <= 0 || A_4 >= 32768)
            {
                throw new ArgumentException("");
            }
            A_0.qmc.aqnq.drk = A_4;
            rng.drb = DateFormatKind.Days;
            rng.dre = new ArrayList();
            A_0.qlz = new LineRange(A_0);
            values = cache.aqon(str, str2, A_3, (double) A_4, DateFormatKind.Days);
            for (int i = 0; i < values.Length; i++)
            {
                CacheItem item = new CacheItem();
                item.lvg = values[i];
                rng.dre.Add(item);
            }
            A_0.qnc();
            A_0.qnb();
            return;
        }
        // In the multi-kind path the base field takes the first sorted kind and passes an interval
        // of 0.0 to aqon.
        DateFormatKind tabType = (DateFormatKind) A_3[0];
        rng.drb = tabType;
        rng.dre = new ArrayList();
        A_0.qlz = new LineRange(A_0);
        values = cache.aqon(str, str2, A_3, 0.0, tabType);
        for (int i = 0; i < values.Length; i++)
        {
            CacheItem item = new CacheItem();
            item.lvg = values[i];
            rng.dre.Add(item);
        }
        A_0.qnc();
        A_0.qnb();
        // Each remaining kind, from the second sorted entry on, becomes a new PivotField2 that is
        // appended to PrimaryRecords. Its qmo is read from aqsv() after the append.
        for (int index = 1; index < A_3.Count; index++)
        {
            PivotField2 cell = new PivotField2(this.PrimaryRecords());
            this.PrimaryRecords().aqst(cell);
            cell.qmo = this.PrimaryRecords().aqsv() - 1;
            cell.qmt(true);
            cell.qnh(true);
            cell.qoc(true);
            // Column fields are added to Headers and Row fields to Footers, in both cases with
            // position argument 0.
            if (A_0.qmh != LayoutMode.Row)
            {
                this.Headers().aqsv(cell, 0);
            }
            else
            {
                this.Footers().aqsv(cell, 0);
            }
            cell.qnm(false);
            cell.qmh = A_0.qmh;
            // Each extra level owns a new PivotCache on Body. drl links its range back to the base
            // field's qmo.
            PivotCache groupCache = new PivotCache(this.Body);
            groupCache.aqop(true);
            cell.qmc = groupCache;
            tabType = (DateFormatKind) A_3[index];
            SxRng groupRng = new SxRng(groupCache);
            groupCache.aqnq = groupRng;
            groupRng.drb = tabType;
            groupRng.drl = A_0.qmo;
            try
            {
                groupRng.drg = DateTime.Parse(str);
                groupRng.drh = DateTime.Parse(str2);
            }
            catch (Exception)
            {
            }
            groupRng.drk = 1.0;
            string caption = ValueCodec.fyq(tabType);
            // Subtracting 32 turns an ASCII lowercase letter into uppercase. Replace changes every
            // occurrence of that first character, and an empty caption would throw here.
            groupCache.aqnh = caption.Replace(caption[0], (char) (caption[0] - 32));
            groupCache.aqns = true;
            groupRng.dre = new ArrayList();
            values = groupCache.aqon(str, str2, A_3, 0.0, tabType);
            for (int i = 0; i < values.Length; i++)
            {
                CacheItem item = new CacheItem();
                item.lvg = values[i];
                groupRng.dre.Add(item);
            }
            groupCache.aqnj = null;
            cell.qnb();
            // Adding the cache to Body.amdq keeps it with the pivot's other caches.
            this.Body.amdq.Add(groupCache);
        }
    }

    /// <summary>
    /// Looks up the field at index A_0 in PrimaryRecords and passes it to ClearSheetRange once the
    /// same checks as BuildDateCache pass.
    /// </summary>
    public void ResolveSheet(int A_0)
    {
        PivotField2 cell = this.PrimaryRecords().aqsu(A_0);
        if (cell == null)
        {
            throw new ArgumentException("");
        }
        if (cell.qmh != LayoutMode.Row && cell.qmh != LayoutMode.Column)
        {
            throw new ArgumentException("");
        }
        this.ClearSheetRange(cell);
    }

    /// <summary>
    /// Drops the field's SxRng and calls aqop(false), the counterpart of aqop(true) in
    /// BuildDateCache. Fields that BuildDateCache added for extra kinds are not removed here.
    /// </summary>
    public void ClearSheetRange(PivotField2 A_0)
    {
        if (A_0 == null || (A_0.qmh != LayoutMode.Row && A_0.qmh != LayoutMode.Column))
        {
            throw new ArgumentException("");
        }
        A_0.qmc.aqnq = null;
        A_0.qmc.aqop(false);
        A_0.qnc();
        A_0.qna();
    }

    private void WriteByteChunks(ArrayList A_0, RecordWriter6 A_1)
    {
        // Each buffer is written in list order. An element that is not a byte[] throws
        // InvalidCastException.
        foreach (byte[] buffer in A_0)
        {
            A_1.abqh(buffer);
        }
    }

    internal void WriteCacheParts(RecordWriter6 A_0)
    {
        // When Blobs is set, it is written as is and no other record below is emitted.
        if (this.Blobs != null)
        {
            this.WriteByteChunks(this.Blobs, A_0);
            return;
        }
        PageRecordWriter pageWriter = new PageRecordWriter(this.CacheFields);
        pageWriter.Write(A_0);
        this.WriteCacheRecords(A_0);
        this.WriteFieldItems(A_0);
        SharedItemsWriter sharedWriter = new SharedItemsWriter();
        sharedWriter.afqh(this.Groups);
        sharedWriter.Write(A_0);
        // The same SharedItemsWriter is reused: afqh swaps its source before the second Write.
        sharedWriter.afqh(this.ColumnFieldList);
        sharedWriter.Write(A_0);
        // The field count is stored in Data before TableWriter writes it, so the table reflects
        // FieldList. The count is cast to short.
        this.Data.ambc = (short) this.FieldList.Count;
        TableWriter tableWriter = new TableWriter(this.Data);
        tableWriter.Write(A_0);
        for (int num = 0; num < this.FieldList.Count; num++)
        {
            Annotation field = this.FieldList.afqd(num);
            // A field with afpy 1 and afpz -1 is skipped entirely, including its groups and
            // lookup.
            if (field.afpy == 1 && field.afpz == -1)
            {
                continue;
            }
            FieldWriter fieldWriter = new FieldWriter(field);
            CellStyle5 style = field.afqb();
            ItemLookup lookup = new ItemLookup(style);
            // The lookup's fxz result is given to the field writer first. The lookup itself is
            // written only after all group records of that field.
            fieldWriter.qlc(lookup.fxz());
            fieldWriter.Write(A_0);
            CellFormat2 format = field.afqa;
            GroupItemWriter groupItemWriter = new GroupItemWriter(format);
            groupItemWriter.Write(A_0);
            for (int num2 = 0; num2 < format.aonw.Count; num2++)
            {
                CellFormat cellFormat = (CellFormat) format.aonw[num2];
                GroupWriter groupWriter = new GroupWriter(cellFormat);
                groupWriter.Write(A_0);
                // An item record is written only for groups that have extras.
                if (cellFormat.Extras.Count > 0)
                {
                    ItemWriter itemWriter = new ItemWriter(cellFormat.Extras);
                    itemWriter.Write(A_0);
                }
            }
            lookup.Write(A_0);
        }
        if (this.Data.ambn != null)
        {
            this.WriteByteChunks(this.Data.ambn, A_0);
        }
        // Any exception from building or writing the packet is ignored, and writing continues with
        // the cache strings.
        try
        {
            StringPacket packet = new StringPacket();
            packet.WriteRequest(this.Lock);
            packet.Write(A_0);
        }
        catch (Exception)
        {
        }
        StringWriter stringWriter = new StringWriter(this.Cache);
        stringWriter.Write(A_0);
        // Without bookmarks, akdw writes the tail instead of the replay loop.
        if (this.Bookmarks.Count <= 0)
        {
            PivotWriterHelper.akdw(A_0, this);
            return;
        }
        // cell carries the field found by a 23/0 record forward to later 23/25 records. Until such
        // a record is seen it stays null.
        PivotField2 cell = null;
        for (int num3 = 0; num3 < this.Bookmarks.Count; num3++)
        {
            byte[] buffer = this.Bookmarks.geq(num3);
            // Records are dispatched on their first two bytes. Pairs not handled specially are
            // passed to akdv as raw bytes.
            if (buffer[0] == 0)
            {
                if (buffer[1] == 30)
                {
                    PivotWriterHelper.akdv(A_0, 0, 30, this, (CellBlock2) null, (PivotField2) null);
                }
                else if (buffer[1] == 2)
                {
                    PivotWriterHelper.akdv(A_0, 0, 2, this, (CellBlock2) null, (PivotField2) null);
                }
                else
                {
                    PivotWriterHelper.akdv(A_0, this.Bookmarks.geq(num3));
                }
            }
            else if (buffer[0] == 23)
            {
                if (buffer[1] == 0)
                {
                    // The text length is an Int16 at offset 8 and the text starts at offset 10.
                    // fyo advances startIndex by ref. A length of zero or less leaves cell
                    // unchanged. A buffer shorter than 10 bytes makes BitConverter throw.
                    int startIndex = 8;
                    int length = BitConverter.ToInt16(buffer, startIndex);
                    if (length > 0)
                    {
                        startIndex += 2;
                        string text = ValueCodec.fyo(ref startIndex, length, buffer);
                        cell = this.PrimaryRecords().aqst(text);
                    }
                    PivotWriterHelper.akdv(A_0, this.Bookmarks.geq(num3));
                }
                else if (buffer[1] == 25)
                {
                    // The field found by the latest 23/0 record is passed along here.
                    PivotWriterHelper.akdv(A_0, 23, 25, this, (CellBlock2) null, cell);
                }
                else
                {
                    PivotWriterHelper.akdv(A_0, this.Bookmarks.geq(num3));
                }
            }
            else
            {
                PivotWriterHelper.akdv(A_0, this.Bookmarks.geq(num3));
            }
        }
    }

    internal void WriteCacheRecords(RecordWriter6 A_0)
    {
        // For each record, the range is written first, then the LineRange output if it exists and
        // qlt() is non-zero, then the sheet record.
        foreach (PivotField2 cell in this.PrimaryRecords().aqsp)
        {
            RangeWriter rangeWriter = new RangeWriter();
            rangeWriter.aqoy(cell.qlx);
            rangeWriter.Write(A_0);
            if (cell.qlz != null && cell.qlz.qlt() != 0)
            {
                cell.qlz.qlt(A_0);
            }
            SheetWriter sheetWriter = new SheetWriter();
            sheetWriter.atcb(cell.qly);
            sheetWriter.Write(A_0);
        }
    }

    /// <summary>
    /// Writes four lists from CacheFields in a fixed order: lux, luy, luz, then luw. An empty list
    /// writes nothing.
    /// </summary>
    internal void WriteFieldItems(RecordWriter6 A_0)
    {
        ArrayPartList spr2 = this.CacheFields.lux;
        ArrayPartList spr3 = this.CacheFields.luy;
        ArrayPartList spr4 = this.CacheFields.luz;
        ArrayPartList spr5 = this.CacheFields.luw;
        int num = spr2.aqsv();
        int num2 = spr3.aqsv();
        RecordWriter2 recordWriter = new RecordWriter2();
        if (num != 0)
        {
            // One RecordWriter2 serves both lux and luy. adku resets its source before each Write.
            recordWriter.adku(spr2);
            recordWriter.Write(A_0);
        }
        if (num2 != 0)
        {
            recordWriter.adku(spr3);
            recordWriter.Write(A_0);
        }
        if (spr4.aqsv() != 0)
        {
            SheetItemWriter sheetItemWriter = new SheetItemWriter();
            sheetItemWriter.oer(spr4);
            sheetItemWriter.Write(A_0);
        }
        if (spr5.aqsv() != 0)
        {
            RowWriter rowWriter = new RowWriter();
            // luw produces one row record for each element, taken from that element's qmd.
            for (int index = 0; index < spr5.aqsv(); index++)
            {
                rowWriter.lvi(spr5.aqsu(index).qmd);
                rowWriter.Write(A_0);
            }
        }
    }
}
