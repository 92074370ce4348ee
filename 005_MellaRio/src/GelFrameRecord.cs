/*
 * Holds a continuable chart record whose payload is a fixed four-byte header in apra, a 32-bit
 * length at offset 4, a run of shape option entries and, on build, the trailing bytes in aprb.
 * ClearAll parses the raw bytes in dpe into the entry list aprc. Callers then edit that list
 * through GetEntries, SetEntries or InsertOptions. SplitRecords rebuilds dpe from the list through
 * BuildData and cuts it into records no longer than DEF_RECORD_MAX_SIZE. Entry bytes are laid out
 * in two areas: first each entry's fixed part, then the further parts of all entries in list
 * order, and both parsing and building keep that layout.
 */
using System;

[BiffRecordAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartGelFrame)]
[System.CLSCompliant(false)]
partial class GelFrameRecord : FrameRecordBase {
     public override bool IsContinuable() {
            return true;
     }
        public System.Collections.Generic.List<ChartEntryTypes.ShapeOptionEntry> GetEntries() {
              return aprc;
        }
        public void SetEntries(System.Collections.Generic.List<ChartEntryTypes.ShapeOptionEntry> value) {
            // The list is stored by reference, so later changes the caller makes to it show up in
            // this record; null is rejected so that BuildData and FindOption never meet a null
            // list.
            if (value == null) {
                throw new System.ArgumentNullException("value");
            }
                aprc = value;
        }
        
        public GelFrameRecord() {
            // Both constructors start with the same fixed four-byte header, no trailing bytes and
            // an empty entry list, so BuildData can run before anything has been parsed.
            apra = new byte[] {0xE3, 0x01, 0x0B, 0xF0};
            aprb = new byte[] {};
            aprc = new System.Collections.Generic.List<ChartEntryTypes.ShapeOptionEntry>();
        }
        
        public GelFrameRecord(int value) : base(value) {
            apra = new byte[] {0xE3, 0x01, 0x0B, 0xF0};
            aprb = new byte[] {};
            aprc = new System.Collections.Generic.List<ChartEntryTypes.ShapeOptionEntry>();
        }
        public override void ClearAll() {
            if (jlk == null) {
                return;
            }
              __n5feceb66ffc86f38d952786c(TypeCode);
              base.ClearAll();
              // ParseEntries appends to aprc without clearing it, so any entries already in the
              // list stay in front of the parsed ones.
              ParseEntries();
              jlm.Clear();
        }
        private void ParseEntries() {
            ChartEntryTypes.ShapeOptionEntry entry;
            // Entries start after the eight-byte header, and the uint at offset 4 gives the entry
            // byte count, so num3 is the end offset; for example, a count of 24 makes the first
            // pass stop at offset 32.
            int num = 8;
            uint num2 = System.BitConverter.ToUInt32(dpe, 4);
            uint num3 = num2 + (uint)num;
            while(num < num3)
            {
                entry = new ChartEntryTypes.ShapeOptionEntry(dpe, ref num);
                aprc.Add(entry);
                // When tdu() is true, the first pass ends tdv() bytes sooner, which leaves those
                // bytes for the second pass below.
                if (entry.tdu())
                {
                    num3 -= entry.tdv();
                }
            }
            // Second pass: num now points just past the first-pass area, and each entry reads its
            // further bytes with tds(dpe, ref num), in list order and continuing from num.
            int i = 0;
            int num4 = aprc.Count;
            while (i < num4)
            {
                ChartEntryTypes.ShapeOptionEntry temp = aprc[i];
                temp.tds(dpe, ref num);
                i++;
            }
        }
        public override void SetVersion(MellaRio.ExcelVersion version) {
        }
        private void BuildData() {
            // The first loop sizes the buffer: m_iLength sums each entry's tdy() and tdx() bytes,
            // while num ends at 8 plus all tdy() lengths, which is the offset where the tdx()
            // bytes begin.
            m_iLength = 0;
            int num = 8;
            int num2 = 0;
            int count = aprc.Count;
            while (num2 < count)
            {
                ChartEntryTypes.ShapeOptionEntry temp = aprc[num2];
                m_iLength += temp.tdy().Length;
                num += temp.tdy().Length;
                if (temp.tdx() != null && temp.tdx().Length > 0)
                {
                    m_iLength += temp.tdx().Length;
                }
                num2++;
            }
            // This adds the eight header bytes and aprb; for example, tdy() lengths of 6 and 6,
            // one tdx() of 10 and an empty aprb give 22 + 8 = 30 bytes, with the tdx() area
            // starting at offset 20.
            m_iLength += aprb.Length + 8;
            dpe = new byte[m_iLength];
            apra.CopyTo(dpe, 0);
            aprb.CopyTo(dpe, m_iLength - aprb.Length);
            // The length field leaves out the header and aprb, so it is what ParseEntries adds to
            // 8 to find its end offset; with the example above it stores 22.
            Array.Copy(BitConverter.GetBytes(m_iLength - 8 - aprb.Length), 0, dpe, 4, 4);
            // The second loop writes tdy() bytes forward from offset 8 and tdx() bytes forward
            // from num, so both areas fill in the same entry order in which ParseEntries reads
            // them.
            int num3 = 8;
            int num4 = 0;
            int count2 = aprc.Count;
            while (num4 < count2)
            {
                ChartEntryTypes.ShapeOptionEntry temp2 = aprc[num4];
                temp2.tdy().CopyTo(dpe, num3);
                num3 += temp2.tdy().Length;
                if (temp2.tdx() != null && temp2.tdx().Length > 0)
                {
                    temp2.tdx().CopyTo(dpe, num);
                    num += temp2.tdx().Length;
                }
                num4++;
            }
        }
        public System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> SplitRecords() {
            // BuildData runs first so that dpe reflects the current entry list.
            BuildData();
            System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> list = new System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>();
            int num = dpe.Length;
            BiffRecordBase record = this;
            int offset = 0;
            int i = 0;
            // Full chunks are cut while more than DEF_RECORD_MAX_SIZE remains, so the remainder
            // below is never empty; the first two pieces get the ChartGelFrame type and later ones
            // get Continue, so 2.5 times the limit gives two ChartGelFrame records and then one
            // Continue record of half the limit.
            while (num > DEF_RECORD_MAX_SIZE)
            {
                record = (BiffRecordBase)RecordFactory.lqi((i < 2) ? MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartGelFrame : MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Continue);
                byte[] array = new byte[DEF_RECORD_MAX_SIZE];
                Array.Copy(dpe, offset, array, 0, DEF_RECORD_MAX_SIZE);
                record.dpg(array);
                record.Length = DEF_RECORD_MAX_SIZE;
                list.Add((MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)record);
                offset += DEF_RECORD_MAX_SIZE;
                i++;
                num -= DEF_RECORD_MAX_SIZE;
            }
            // When dpe fits in one record, nothing was cut and this record itself is returned
            // alone; otherwise the list holds only new records made by RecordFactory.
            if (offset == 0)
            {
                list.Add((MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)record);
                return list;
            }
            record = (BiffRecordBase)RecordFactory.lqi((i < 2) ? MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartGelFrame : MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Continue);
            int rest = dpe.Length - offset;
            byte[] array2 = new byte[rest];
            Array.Copy(dpe, offset, array2, 0, rest);
            record.dpg(array2);
            record.Length = rest;
            list.Add((MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)record);
            return list;
        }
        public override object CloneDeep() {
              GelFrameRecord obj = (GelFrameRecord)base.CloneDeep();
              // A fresh list of cloned entries keeps edits to the copy's list from reaching this
              // record's list.
              obj.aprc = new System.Collections.Generic.List<ChartEntryTypes.ShapeOptionEntry>();
              int i = 0;
              int num = aprc.Count;
              while (i < num)
              {
                  ChartEntryTypes.ShapeOptionEntry temp = aprc[i];
                  obj.aprc.Add((ChartEntryTypes.ShapeOptionEntry)temp.Clone());
                  i++;
              }
              return obj;
        }
        public void InsertOptions() {
            // m_iLength is set to -1 here; BuildData recomputes it when the record is next split.
            m_iLength = -1;
            // Each option value from 384 to 412 inclusive that is missing gets added; FindOption
            // leaves index at Count on a miss, so new entries go to the end in ascending order.
            int num = 384;
            MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions option;
            ChartEntryTypes.ShapeOptionEntry entry;
            int index;
            while (num <= 412)
            {
                option = (MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions)num;
                if (FindOption(option, out index))
                {
                    num++;
                    continue;
                }
                entry = new ChartEntryTypes.ShapeOptionEntry();
                entry.tds(option);
                // New Transparency and GradientTransparency entries start at 65535 and
                // GradientColorType at 1; other new entries keep whatever the ShapeOptionEntry
                // constructor gives them.
                if (entry.tdr() == MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions.Transparency || entry.tdr() == MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions.GradientTransparency)
                {
                    entry.tds(65535u);
                }
                if (entry.tdr() == MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions.GradientColorType)
                {
                    entry.tds(1u);
                }
                aprc.Insert(index, entry);
                num++;
            }
            // NoFillHitTest is added after the range, and only if it is absent.
            if (FindOption(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions.NoFillHitTest, out index))
            {
                return;
            }
            entry = new ChartEntryTypes.ShapeOptionEntry();
            entry.tds(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions.NoFillHitTest);
            aprc.Insert(index, entry);
        }

        /// <summary>
        /// Linear search for the first entry with that option: index ends at its position, or at
        /// aprc.Count when none matches, and callers use that value as the insert point.
        /// </summary>
        private bool FindOption(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions option, out int index) {
            index = 0;
            int count = aprc.Count;
            while (index < count)
            {
                if (aprc[index].tdr() == option)
                {
                    break;
                }
                index++;
            }
            return index < aprc.Count;
        }

}
