/*
 * Writes the workbook-level record stream into a ByteSink in one fixed order. It starts with an
 * opening record and protection or sharing records, then the code page, optional blocks,
 * calculation settings, fonts, formats, styles, names and protection. After those come one entry
 * per sheet, external-reference blocks and a closing record. WriteWorksheet drives the whole pass,
 * and the private helpers each emit one group of records. All of them read the context, workbook
 * and sheet count captured by the constructor. The caller must pass a sheetOffsets array with room
 * for every sheet, since it is filled with each sheet entry's stream position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

partial class WorkbookGlobalsWriter
{
    private WorkbookContext3 context;
    private Workbook2 workbook;
    private FolderPathResolver pathResolver;

    /// <summary>
    /// Cached once in the constructor, so sheets added to the workbook afterwards are not counted
    /// by the sheet-index block or the per-sheet loop.
    /// </summary>
    private readonly int sheetCount;

    public WorkbookGlobalsWriter(WorkbookContext3 A_0, FolderPathResolver A_1)
    {
        this.context = A_0;
        this.workbook = A_0.afos();
        this.sheetCount = this.workbook.Count;
        this.pathResolver = A_1;
    }

    /// <summary>
    /// sheetOffsets must have at least sheetCount elements; element l receives the stream position
    /// of sheet l's entry.
    /// </summary>
    internal void WriteWorksheet(ByteSink sink, int[] sheetOffsets)
    {
        var ft = new BofRecord(workbook.tdg());
        ft.__n5feceb66ffc86f38d952786c(sink);

        // Tied to the same zrk() flag as the PropertyBlock written further down.
        if (this.context.afok().zrk())
        {
            sink.abrc(134);
        }

        // A ready-made protection object takes precedence; the sharing-name path below is only
        // tried when tdn() is null.
        if (this.workbook.tdn() != null)
        {
            var workbookProtect = new ConfigPacket();
            workbookProtect.BuildFullRecord(this.workbook.tdn());
            workbookProtect.__n5feceb66ffc86f38d952786c(sink);
        }
        else if (context.afok().zsj() != null && context.afok().zsj() != "")
        {
            // A nonzero afpe() selects the encrypted variant, and the encryptor built from it is
            // handed to the workbook via tcn after its record is written.
            if (context.afpe() != 0)
            {
                PageEncryptor encryptor = PageEncryptor.Create(context.afok().zsj(), context.afpe(), context.afpf());
                var fileSharingRecord = new ConfigPacket();
                fileSharingRecord.BuildFullRecord(encryptor);
                fileSharingRecord.__n5feceb66ffc86f38d952786c(sink);
                this.workbook.tcn(encryptor);
            }
            else
            {
                // With afpe() equal to zero, only the name from zsj() is stored, with no
                // encryptor.
                var fileSharingRecord = new ConfigPacket();
                fileSharingRecord.BuildNameRecord(context.afok().zsj());
                fileSharingRecord.__n5feceb66ffc86f38d952786c(sink);
            }
        }

        if (this.context.afok().zrk())
        {
            var fontRecord = new PropertyBlock(this.context);
            fontRecord.__n5feceb66ffc86f38d952786c(sink);
        }

        // Raw byte arrays held by tes() are copied to the sink unchanged, in list order.
        if (this.workbook.tes() != null && this.workbook.tes().atad() != null && this.workbook.tes().atad().Count != 0)
        {
            for (int i = 0; i < this.workbook.tes().atad().Count; i++)
            {
                sink.abrc((byte[])this.workbook.tes().atad()[i]);
            }
        }

        // Code page record, the value is taken from the settings
        byte[] codePageRecord = new byte[] { 66, 0, 2, 0, 176, 4 };
        // Only the first two bytes of the setting's bytes overwrite the last two bytes of the
        // record; the first four bytes stay as they are.
        Array.Copy(BitConverter.GetBytes(this.context.afok().zoz), 0, codePageRecord, 4, 2);
        sink.abrc(codePageRecord);

        if (this.workbook.tdb())
        {
            sink.abrc(211);
            if (this.workbook.tdd())
            {
                sink.abrc(445);
            }
        }

        if (workbook.tda() != null)
        {
            var formulaStorageRecord = new FilterRecord();
            formulaStorageRecord.apqd(workbook.tda());
            formulaStorageRecord.__n5feceb66ffc86f38d952786c(sink);
        }

        // Skipped entirely at 4113 sheets or more; otherwise the length counts two per sheet, e.g.
        // 3 sheets give 317, 6, 1, 2, 3.
        if (this.sheetCount < 4113)
        {
            sink.abrb(317);
            sink.abrb(2 * this.sheetCount);
            for (int r = 1; r <= this.sheetCount; r++)
            {
                sink.abrb(r);
            }
        }

        if (this.workbook.tfi() != null)
        {
            var listObjectTempStorageRecord = new ChartBlock((CellBounds)this.workbook.tfi());
            listObjectTempStorageRecord.__n5feceb66ffc86f38d952786c(sink);
        }

        // Three small records, ids 25, 18 and 19, each with a length of 2 and a single value.
        if (this.workbook.tfn())
        {
            sink.abrb(25);
            sink.abrb(2);
            if (this.workbook.tcz())
            {
                sink.abrb(1);
            }
            else
            {
                sink.abrb(0);
            }

            sink.abrb(18);
            sink.abrb(2);
            if (this.workbook.tfj())
            {
                sink.abrb(1);
            }
            else
            {
                sink.abrb(0);
            }

            sink.abrb(19);
            // Both branches write the same length of 2; only the value differs between tfk() and
            // zero.
            if (this.workbook.tfk() != 0)
            {
                sink.abrb(2);
                sink.abrc(this.workbook.tfk());
            }
            else
            {
                sink.abrb(2);
                sink.abrb(0);
            }
        }

        if (this.workbook.tes() != null)
        {
            this.workbook.tes().atai(sink);
        }

        // Must run before the font loop so these settings precede fonts in the stream.
        this.WriteCalculationSettings(sink);

        // One serializer is reused for every font; BuildRecord reconfigures it before each write.
        var annotationSerializer = new StringRecordWriter();
        Hashtable fontRecords = new Hashtable();
        for (int m = 0; m < this.workbook.tch().Count; m++)
        {
            // The returned entries are kept for BuildStyleEntries, which merges them into each
            // style that uses this font.
            EntryCollection fontEntries = annotationSerializer.BuildRecord((FontInfo4)this.workbook.tch()[m], BlockKind3.Biff8);
            if (fontEntries != null && fontEntries.Count != 0)
            {
                // Font index 4 is never used, so later fonts are shifted by one
                int fontKey = m >= 4 ? m + 1 : m;
                // For example m = 3 keeps key 3, while m = 4 is stored under 5 and m = 6 under 7.
                fontRecords[fontKey] = fontEntries;
            }
            annotationSerializer.__n5feceb66ffc86f38d952786c(sink);
        }

        for (int o = 0; o < this.workbook.tet().Count; o++)
        {
            var sheetRecord = (StringRecord2)this.workbook.tet()[o];
            sheetRecord.__n5feceb66ffc86f38d952786c(sink);
        }

        // The table and checksum are shared across all styles, so the checksum accumulates over
        // the whole loop.
        var digitalSignatureRecord = new SharedStringTable();
        Hashtable styleEntries = new Hashtable();
        var digitalSignatureSizeRecord = new ChecksumCalculator();
        for (int j = 0; j < this.workbook.tev().Count; j++)
        {
            var im = this.workbook.tev().aazj(j);
            this.BuildStyleEntries(im, j, digitalSignatureRecord, digitalSignatureSizeRecord, fontRecords, styleEntries);
            digitalSignatureRecord.__n5feceb66ffc86f38d952786c(sink);
        }

        // The dimension record and its per-style lists are written only when at least one style
        // collected entries.
        if (styleEntries.Count != 0)
        {
            var dimension = new DimensionRecord3();
            dimension.abpr(this.workbook.tev().Count, digitalSignatureSizeRecord.oqi());
            dimension.__n5feceb66ffc86f38d952786c(sink);
            for (int k = 0; k < this.workbook.tev().Count; k++)
            {
                // Style indexes with nothing stored are skipped, so list packets carry their own
                // index k rather than relying on position.
                var entries = (EntryCollection)styleEntries[k];
                if (entries == null)
                {
                    continue;
                }
                var listPacket = new ListPacket();
                listPacket.WriteListHeader(k, entries);
                listPacket.__n5feceb66ffc86f38d952786c(sink);
            }
        }

        // Writes nothing unless both tfu() and teu() are non-empty.
        this._taskOutNames(sink);

        for (int styleIndex = 0; styleIndex < this.workbook.tev().Count; styleIndex++)
        {
            CellStyle2 style = this.workbook.tev().aazj(styleIndex);
            string styleName = style.apcg();
            // Styles without a name get no style-name record.
            if (styleName == null || styleName == "")
            {
                continue;
            }

            var styleRecord = new RecordBuffer();
            // The lookup table is built lazily on first use and then kept in a static field for
            // all later calls.
            if (LookupTables.bcxz == null)
            {
                var builtInStyles = new Dictionary<string, int>(6);
                builtInStyles.Add(RecordTableEnumerator.b("", 6), 0);
                builtInStyles.Add(RecordTableEnumerator.b("", 6), 1);
                builtInStyles.Add(RecordTableEnumerator.b("", 6), 2);
                builtInStyles.Add(RecordTableEnumerator.b("", 6), 3);
                builtInStyles.Add(RecordTableEnumerator.b("", 6), 4);
                builtInStyles.Add(RecordTableEnumerator.b("", 6), 5);
                LookupTables.bcxz = builtInStyles;
            }

            int builtInIndex;
            if (!LookupTables.bcxz.TryGetValue(styleName, out builtInIndex))
            {
                builtInIndex = -1;
            }

            // Indexes 0 to 5 map to the codes 0, 3, 4, 5, 6 and 7; any name not in the table is
            // written out by its text instead.
            switch (builtInIndex)
            {
                case 0:
                    styleRecord.anbv((ushort)styleIndex, (byte)0);
                    break;
                case 1:
                    styleRecord.anbv((ushort)styleIndex, (byte)3);
                    break;
                case 2:
                    styleRecord.anbv((ushort)styleIndex, (byte)4);
                    break;
                case 3:
                    styleRecord.anbv((ushort)styleIndex, (byte)5);
                    break;
                case 4:
                    styleRecord.anbv((ushort)styleIndex, (byte)6);
                    break;
                case 5:
                    styleRecord.anbv((ushort)styleIndex, (byte)7);
                    break;
                default:
                    styleRecord.anbv((ushort)styleIndex, styleName);
                    break;
            }
            styleRecord.__n5feceb66ffc86f38d952786c(sink);
        }

        // Writes the external collection block only when tfu() exists and is non-empty.
        this._taskOut(sink);

        // Written on every call, whatever tdh() returns.
        var protectionRecord = new ProtectionRecord();
        protectionRecord.rzp(this.workbook.tdh());
        protectionRecord.__n5feceb66ffc86f38d952786c(sink);

        if (this.workbook.tdf() != null)
        {
            ArrayList formulaData = this.workbook.tdf();
            // Each entry becomes a record 425 whose length is the byte array's size cast to short,
            // followed by one record 352 carrying the tcy() flag.
            if (formulaData.Count > 0)
            {
                for (int k = 0; k < formulaData.Count; k++)
                {
                    byte[] byFormData = (byte[])formulaData[k];
                    sink.abrb(425);
                    sink.abrc((short)byFormData.Length);
                    sink.abrc(byFormData);
                }

                sink.abrb(352);
                sink.abrb(2);
                if (this.workbook.tcy())
                {
                    sink.abrb(1);
                }
                else
                {
                    sink.abrb(0);
                }
            }
        }

        if (this.workbook.tft() != null && this.workbook.tft().Count != 0)
        {
            // Enumerated by hand with a finally block that disposes the enumerator when it is
            // disposable, matching what foreach would do.
            IEnumerator _drawingRecordEnumerator = this.workbook.tft().GetEnumerator();
            try
            {
                while (_drawingRecordEnumerator.MoveNext())
                {
                    var binding = (BindingContext)_drawingRecordEnumerator.Current;
                    binding.amfg(sink);
                }
            }
            finally
            {
                var bindingDisposable = _drawingRecordEnumerator as IDisposable;
                if (bindingDisposable != null)
                {
                    bindingDisposable.Dispose();
                }
            }
        }

        if (this.workbook.tcy())
        {
            sink.abrb(352);
            sink.abrb(2);
            sink.abrb(1);
        }

        for (int l = 0; l < this.sheetCount; l++)
        {
            // The position is read before this sheet's record is written and moved four bytes past
            // it, then narrowed to int.
            sheetOffsets[l] = (int)(sink.abrc() + 4L);
            Worksheet2 dbl = this.workbook.tdj(l);
            string sheetName = dbl.loo();
            // Sheet kind adds a fixed amount to the base option: Module +1536, Chart +512,
            // MacroSheet +256, any other kind nothing; e.g. a chart with lqi() = 0 gives 512.
            short _option = dbl.lqi();
            if (dbl.lon() == SheetKind2.Module)
            {
                _option += 1536;
            }
            else if (dbl.lon() == SheetKind2.Chart)
            {
                _option += 512;
            }
            else if (dbl.lon() == SheetKind2.MacroSheet)
            {
                _option += 256;
            }

            var boundSheet = new NameRecord(_option, sheetName, BlockKind3.Biff8);
            boundSheet.__n5feceb66ffc86f38d952786c(sink);
        }

        var workSheetInformationRecord = new LocaleRecord(this.context.afok().zse(), this.context.afok().zsg());
        workSheetInformationRecord.__n5feceb66ffc86f38d952786c(sink);

        if (this.workbook.tel() != null && this.workbook.tel().Count != 0)
        {
            for (int n = 0; n < this.workbook.tel().Count; n++)
            {
                FilePath linesDetectorRecords = this.workbook.tel().GetEntry(n);
                var ah = new RecordWriter6();
                // The writer is given the full sheet count in addition to the reference itself.
                ah.WriteCell(linesDetectorRecords, this.sheetCount);
                ah.WriteRecords(sink);

                for (int d = 0; d < linesDetectorRecords.Entries().Count; d++)
                {
                    var ourohandRecord = new HyperlinkRecord();
                    ourohandRecord.kmx((ExternalName)linesDetectorRecords.Entries()[d]);
                    ourohandRecord.__n5feceb66ffc86f38d952786c(sink);
                }

                // Null or empty node lists are skipped, and each remaining list is written with
                // its position b in the node list as its index.
                if (linesDetectorRecords.Nodes() != null)
                {
                    ArrayList wsProtectPasswords = linesDetectorRecords.Nodes();
                    for (int b = 0; b < wsProtectPasswords.Count; b++)
                    {
                        var workbookProtectionRecord = (OrderedEntryList)wsProtectPasswords[b];
                        if (workbookProtectionRecord != null && workbookProtectionRecord.HasItems())
                        {
                            this.WriteEntryList(sink, workbookProtectionRecord, b);
                        }
                    }
                }
            }
        }

        // Both helpers are called with -1 as the index argument.
        this.WriteHyperlinkBlock(sink, -1);
        this.WriteRanges(sink, -1);

        // Always written, even when nothing else in the workbook calls for it.
        var pageBreaks = new PageBreakRecord(BlockKind3.Biff8);
        pageBreaks.__n5feceb66ffc86f38d952786c(sink);

        // A comment block is written only when tfr() exists and its aqmn() collection is
        // non-empty.
        if (this.workbook.tfr() != null && this.workbook.tfr().aqmn().Count != 0)
        {
            var comment = new CommentRecord();
            comment.yiv(this.workbook, this.workbook.tfr());
            comment.yiw(sink);
        }

        if (this.workbook.tfp() != null)
        {
            var spProtect = new ImageRecord(workbook, 0);
            spProtect.appy(workbook.tfp());
            spProtect.__n5feceb66ffc86f38d952786c(sink);
        }

        var taskModel = new StringTableWriter();
        taskModel.Configure(workbook.tas);
        taskModel.Finish(sink, workbook);

        // atah is called before atac; both run only when tes() is present.
        if (this.workbook.tes() != null)
        {
            this.workbook.tes().atah(sink);
            this.workbook.tes().atac(sink);
        }

        if (this.context.afnz.bbng())
        {
            var flag = new ChartSeriesRecord();
            flag.appn(this.context);
            flag.appn(sink);
        }

        var na = new HeaderPacket(0, this.workbook.tdi().afok().ztj());
        na.__n5feceb66ffc86f38d952786c(sink);

        // The end record closes the global stream and must remain the last write.
        EndOfSheetRecord v = new EndOfSheetRecord();
        v.__n5feceb66ffc86f38d952786c(sink);
    }


    private void _taskOut(ByteSink _ofI)
    {
        // Returns without writing anything when the collection is null or empty.
        var _task = context.afos().tfu();
        if (_task == null)
        {
            return;
        }
        var tv = _task.Count;
        if (tv == 0)
        {
            return;
        }
        // The collection-wide record comes first, then each item's block in index order.
        var arrayRecord = new ArrayRecord(_task);
        arrayRecord.__n5feceb66ffc86f38d952786c(_ofI);
        for (var i = 0; i < tv; i++)
        {
            var tv2 = _task.atuf(i);
            _taskOut(tv2, _ofI);
        }
    }


    private void _taskOutNames(ByteSink _ofI)
    {
        // Names are written only when tfu() has entries, even though they are read from teu().
        var cells = context.afos().tfu();
        if (cells == null || cells.Count == 0)
        {
            return;
        }
        var _task = context.afos().teu();
        var task = _task.Count;
        if (task == 0)
        {
            return;
        }
        for (var i_ = 0; i_ < _task.Count; i_++)
        {
            var tv = _task.agfm(i_);
            var tvNameRecord = new ItemSerializer();
            // The false argument and the context are passed to every serialized name alike.
            tvNameRecord.SerializeEntries(tv, false, this.context);
            tvNameRecord.__n5feceb66ffc86f38d952786c(_ofI);
        }
    }


    private void _taskOut(ChartFormat _ts, ByteSink _ofI)
    {
        // Each item writes its own header record followed by one packet per entry in akje().
        var supBook = new RowHeader(_ts);
        supBook.__n5feceb66ffc86f38d952786c(_ofI);
        int num = _ts.akje().Count;
        for (int i = 0; i < num; i++)
        {
            var index = _ts.akje().axbj(i);
            var index_externSheet = new LinkStatusPacket(index);
            index_externSheet.__n5feceb66ffc86f38d952786c(_ofI);
        }
    }


    private void WriteCalculationSettings(ByteSink sink)
    {
        EvaluationContext specialSetting = context.afok();
        // Keeps tct() no more than 10 below tdu() relative to tew(): e.g. tdu() = 25 and tew() =
        // 12 differ by 13, so tct(15) is set.
        if (workbook.tdu() - workbook.tew() > 10)
        {
            workbook.tct(workbook.tdu() - 10);
        }

        var recalAndIte = new WindowSettingsRecord(workbook);
        recalAndIte.__n5feceb66ffc86f38d952786c(sink);
        // Records 64 and 439 are always written with a value of 0.
        sink.abrb(64);
        sink.abrb(2);
        sink.abrb(0);
        sink.abrb(141);
        sink.abrb(2);

        // ShowPlaceholders writes 1, HideAll writes 2, and every other mode writes 0.
        FlagType objectsMode = specialSetting.zrl();
        switch (objectsMode)
        {
            case FlagType.ShowPlaceholders:
                sink.abrb(1);
                break;
            case FlagType.HideAll:
                sink.abrb(2);
                break;
            default:
                sink.abrb(0);
                break;
        }

        sink.abrb(34);
        sink.abrb(2);
        if (specialSetting.zqz())
        {
            sink.abrb(1);
        }
        else
        {
            sink.abrb(0);
        }

        sink.abrb(14);
        sink.abrb(2);
        // This flag is inverted: zrc() true writes 0 and false writes 1.
        if (specialSetting.zrc())
        {
            sink.abrb(0);
        }
        else
        {
            sink.abrb(1);
        }

        sink.abrb(439);
        sink.abrb(2);
        sink.abrb(0);
        sink.abrb(218);
        sink.abrb(2);
        // Reads back the value that may have been clamped at the top of this method.
        sink.abrc(workbook.tct());
    }


    private void WriteEntryList(ByteSink sink, OrderedEntryList entries, int index)
    {
        // The header holds id 0x59 and a length of 4 in its first four bytes, then the item count
        // and the index as two-byte values.
        var header = new byte[8];
        header[0] = 0x59;
        header[2] = 0x04;
        // Counts and indexes above 65535 are truncated by the ushort cast.
        Array.Copy(BitConverter.GetBytes((ushort)entries.items.Count), 0, header, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)index), 0, header, 6, 2);
        sink.abrc(header);

        for (var i = 0; i < entries.items.Count; i++)
        {
            CellRange4 range = (CellRange4)entries.items[i];
            // Ranges whose tsz() is false get no record, although the header's count was taken
            // from all items.
            if (!range.tsz())
            {
                continue;
            }

            var arrayLiteral = new MergeRecord2();
            arrayLiteral.yjl(range);
            arrayLiteral.__n5feceb66ffc86f38d952786c(sink);
        }
    }


    private void WriteRanges(ByteSink sink, int index)
    {
        NameTable2 nameTable = workbook.tcs();
        for (int i_ = 0; i_ < nameTable.Count; i_++)
        {
            // Every name gets a RangeRecord2; a CredentialsPacket follows it only when aaff() is
            // non-empty.
            var reference = nameTable.qqj(i_);
            RangeRecord2 externSheetRecord = new RangeRecord2(reference);
            externSheetRecord.__n5feceb66ffc86f38d952786c(sink);

            if (reference.aaff() == null || reference.aaff() == "")
            {
                continue;
            }

            var name = new CredentialsPacket();
            name.WriteCredentials(reference);
            name.__n5feceb66ffc86f38d952786c(sink);
        }
    }


    private void WriteHyperlinkBlock(ByteSink sink, int index)
    {
        var hyperlinkBlock = new HyperlinkBlock(workbook.tdg());
        // mfa is called with the block's mzo before the block is serialized, so the block is
        // written after that call.
        workbook.tds().mfa(hyperlinkBlock.mzo);
        hyperlinkBlock.__n5feceb66ffc86f38d952786c(sink);
    }


    private void BuildStyleEntries(CellStyle2 style, int styleIndex, SharedStringTable table, ChecksumCalculator checksum, Hashtable fontRecords, Hashtable styleEntries)
    {
        // The shared table is reset with the no-argument yip(), then given the style's font index,
        // before this style's entries are built.
        table.yip();
        table.yip((ushort)style.apdg().xqm());
        var entries = table.yip(style, styleIndex);

        // Folds this style's table output into the checksum shared across all styles, which later
        // feeds the dimension record.
        checksum.oqi(table.fyx());

        // The lookup uses the font index as returned by xqm(), so it must match the shifted keys
        // stored in the font loop.
        var fontEntries = (EntryCollection)fontRecords[style.apdg().xqm()];
        if (fontEntries != null)
        {
            entries.AppendAll(fontEntries);
        }

        // Styles left with no entries after merging are not stored, which lets the caller skip
        // them.
        if (entries.Count != 0)
        {
            styleEntries[styleIndex] = entries;
        }
    }
}
