/*
 * Holds a chart gel-frame record as a list of option entries: Reset parses them out of the raw
 * record data, SerializeEntries rebuilds the byte layout from the list, and SplitIntoRecords
 * serializes and then cuts the bytes into pieces no longer than DEF_RECORD_MAX_SIZE. The layout is
 * the four header bytes, a 4-byte size at offset 4, every entry's header bytes in list order, then
 * the data of entries that carry it in the same order, then the trailer bytes. AddDefaultOptions
 * and the Entries setter change the list, and Clone copies it entry by entry.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

    [CLSCompliant(false)]
    [BiffRecordAttribute(TBIFFRecord.ChartGelFrame)]
    internal class ChartGelFrameRecord : GelFrameBase
    {
        /// <summary>
        /// Copied to offset 0 of Data on serialization; bytes 4 to 7 of Data are then overwritten
        /// with the size field, not taken from here.
        /// </summary>
        internal byte[] headerBytes;
        /// <summary>
        /// Written at the very end of Data and left out of the size field; both constructors start
        /// it empty.
        /// </summary>
        internal byte[] trailerBytes;
        /// <summary>
        /// List order is the order in which entry headers and entry data are written.
        /// </summary>
        internal List<OptionRecord.OptionEntry> entries;

        public override bool HasEntries
        {
            get
            {
                return true;
            }
        }

        public List<OptionRecord.OptionEntry> Entries
        {
            get
            {
                return this.entries;
            }
            // Null is rejected because parsing, serialization, cloning and option lookup all
            // dereference the list.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.entries = value;
            }
        }

        public ChartGelFrameRecord()
        {
            this.headerBytes = new byte[] { 0xe3, 1, 11, 240 };
            this.trailerBytes = new byte[0];
            this.entries = new List<OptionRecord.OptionEntry>();
        }

        public ChartGelFrameRecord(int iDefaultRowHeight) : base(iDefaultRowHeight)
        {
            this.headerBytes = new byte[] { 0xe3, 1, 11, 240 };
            this.trailerBytes = new byte[0];
            this.entries = new List<OptionRecord.OptionEntry>();
        }

        /// <summary>
        /// Does nothing without raw data; ParseEntries reads Data, so it runs after the record data
        /// is parsed and the base reset.
        /// </summary>
        public override void Reset()
        {
            if (this.m_rawData != null)
            {
                this.ParseRecordData(this.TypeCode);
                base.Reset();
                this.ParseEntries();
                this.m_continueRecords.Clear();
            }
        }

        /// <summary>
        /// Two passes: the first reads entry headers from offset 8 until the header block ends, the
        /// second reads each entry's trailing data in the same order from where the headers
        /// stopped.
        /// </summary>
        private void ParseEntries()
        {
            int offset = 8;
            uint size = BitConverter.ToUInt32(this.Data, 4);
            // The end is clamped to Data.Length so a size field larger than the buffer cannot push
            // the header loop past it.
            long end = Math.Min((long)size + offset, this.Data.Length);
            while (offset < end)
            {
                OptionRecord.OptionEntry item = new OptionRecord.OptionEntry(this.Data, ref offset);
                this.entries.Add(item);
                // A complex entry's Value is taken as the byte count of its data after the header
                // block, so the header block shrinks by that much; with size 30 and one complex
                // entry of Value 12, headers stop at 8 + 30 - 12 = 26.
                if (item.IsComplex)
                {
                    end -= item.Value;
                }
            }
            for (int index = 0, count = this.entries.Count; index < count; index++)
            {
                OptionRecord.OptionEntry entry = this.entries[index];
                entry.ReadFromBuffer(this.Data, ref offset);
            }
        }

        public override void Prepare(ExcelVersion version)
        {
        }

        /// <summary>
        /// First pass sizes the buffer and finds where data starts, second pass fills it; with two
        /// 6-byte entry headers, one entry carrying 10 data bytes and no trailer, the length is 6 +
        /// 6 + 10 + 8 = 30, the size field is 22, headers sit at 8 and 14, and data at 20 to 29.
        /// </summary>
        private void SerializeEntries()
        {
            this.m_iLength = 0;
            int dataOffset = 8;
            for (int index = 0, count = this.entries.Count; index < count; index++)
            {
                OptionRecord.OptionEntry entry = this.entries[index];
                this.m_iLength += entry.GetBytes().Length;
                // After this loop dataOffset points just past the last entry header, where the
                // first entry data goes.
                dataOffset += entry.GetBytes().Length;
                if (entry.Data != null && entry.Data.Length > 0)
                {
                    this.m_iLength += entry.Data.Length;
                }
            }
            this.m_iLength += this.trailerBytes.Length + 8;
            this.Data = new byte[this.m_iLength];
            this.headerBytes.CopyTo(this.Data, 0);
            this.trailerBytes.CopyTo(this.Data, this.m_iLength - this.trailerBytes.Length);
            // The size field counts everything after the 8-byte header except the trailer.
            Array.Copy(BitConverter.GetBytes(this.m_iLength - 8 - this.trailerBytes.Length), 0, this.Data, 4, 4);
            int headerOffset = 8;
            for (int index = 0, count = this.entries.Count; index < count; index++)
            {
                OptionRecord.OptionEntry entry = this.entries[index];
                entry.GetBytes().CopyTo(this.Data, headerOffset);
                headerOffset += entry.GetBytes().Length;
                if (entry.Data != null && entry.Data.Length > 0)
                {
                    entry.Data.CopyTo(this.Data, dataOffset);
                    dataOffset += entry.Data.Length;
                }
            }
        }

        /// <summary>
        /// With a maximum M and 2.5M bytes of data, two full pieces are typed ChartGelFrame and the
        /// 0.5M tail is typed Continue, since only the first two pieces get the ChartGelFrame type;
        /// data of exactly M bytes still stays in one piece.
        /// </summary>
        public List<BiffRecordRaw> SplitIntoRecords()
        {
            this.SerializeEntries();
            List<BiffRecordRaw> list = new List<BiffRecordRaw>();
            int remaining = this.Data.Length;
            BiffRecord record = this;
            int offset = 0;
            int chunkCount = 0;
            TBIFFRecord recordType;
            while (remaining > DEF_RECORD_MAX_SIZE)
            {
                recordType = chunkCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
                record = (BiffRecord)RecordFactory.Create(recordType);
                byte[] chunk = new byte[DEF_RECORD_MAX_SIZE];
                Array.Copy(this.Data, offset, chunk, 0, DEF_RECORD_MAX_SIZE);
                record.Data = chunk;
                record.Length = DEF_RECORD_MAX_SIZE;
                list.Add((BiffRecordRaw)record);
                offset += DEF_RECORD_MAX_SIZE;
                chunkCount++;
                remaining -= DEF_RECORD_MAX_SIZE;
            }
            // When nothing was split, the list holds this record itself rather than a copy.
            if (offset == 0)
            {
                list.Add((BiffRecordRaw)record);
                return list;
            }
            recordType = chunkCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
            record = (BiffRecord)RecordFactory.Create(recordType);
            int length = this.Data.Length - offset;
            byte[] tail = new byte[length];
            Array.Copy(this.Data, offset, tail, 0, length);
            record.Data = tail;
            record.Length = length;
            list.Add((BiffRecordRaw)record);
            return list;
        }

        public override object Clone()
        {
            // The clone gets its own list filled with each entry's Clone result, so adding or
            // removing entries on one record leaves the other's list unchanged.
            ChartGelFrameRecord frame = (ChartGelFrameRecord) base.Clone();
            frame.entries = new List<OptionRecord.OptionEntry>();
            int num = 0;
            int count = this.entries.Count;
            while (num < count)
            {
                OptionRecord.OptionEntry item = this.entries[num];
                frame.entries.Add((OptionRecord.OptionEntry) item.Clone());
                num++;
            }
            return frame;
        }

        /// <summary>
        /// Walks option ids 384 to 412 inclusive and appends each one missing from the list, then
        /// NoFillHitTest if missing; entries already present keep their values.
        /// </summary>
        public void AddDefaultOptions()
        {
            int pos;
            this.m_iLength = -1;
            for (int id = 384; id <= 412; id++)
            {
                MsoOptions option = (MsoOptions) id;
                if (this.CheckExistensionOption(option, out pos))
                {
                    continue;
                }
                OptionRecord.OptionEntry item = new OptionRecord.OptionEntry();
                item.Option = option;
                // Transparency and GradientTransparency default to 65535 and GradientColorType to
                // 1; every other added option keeps the value a new entry starts with.
                if (item.Option == MsoOptions.Transparency || item.Option == MsoOptions.GradientTransparency)
                {
                    item.Value = 65535u;
                }
                if (item.Option == MsoOptions.GradientColorType)
                {
                    item.Value = 1u;
                }
                // pos equals entries.Count for a missing option, so this appends.
                this.entries.Insert(pos, item);
            }
            if (!this.CheckExistensionOption(MsoOptions.NoFillHitTest, out pos))
            {
                OptionRecord.OptionEntry entry = new OptionRecord.OptionEntry();
                entry.Option = MsoOptions.NoFillHitTest;
                this.entries.Insert(pos, entry);
            }
        }

        /// <summary>
        /// Linear search: pos ends at the first matching index, or at Count when the option is
        /// absent, which callers use as the append position.
        /// </summary>
        private bool CheckExistensionOption(MsoOptions opt, out int pos)
        {
            pos = 0;
            int num = this.entries.Count;
            while (pos < num)
            {
                if (this.entries[pos].Option == opt)
                {
                    break;
                }
                pos++;
            }
            return pos < this.entries.Count;
        }
    }
