/*
 * Reads and writes a workbook as a binary stream of tables held in a PacketBuffer. SaveToFile
 * fills the buffer through ExportContext, finishes it with a footer and the header mask, then
 * writes it to disk. LoadFromBytes loads and checks the bytes, builds a ReaderRegistry over the
 * same buffer and workbook, and ReadTables then reads a directory of table offsets and seeks to
 * each table in turn for its reader. The buffer and workbook fields persist across calls and are
 * reused when already set. tableOffsets holds one offset per known table type, with -1 meaning
 * absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet;

    class BinaryWorkbookSerializer
    {
        /// <summary>
        /// Created on the first save or load and reused by later calls on the same instance;
        /// LoadFromBytes constructs it with the workbook, SaveToFile without one.
        /// </summary>
        private PacketBuffer packetBuffer;
        /// <summary>
        /// Workbook exported by SaveToFile and filled by LoadFromBytes; a load creates a new one
        /// only when none has been set.
        /// </summary>
        private Workbook2 workbook;
        private ReaderRegistry readerRegistry;
        /// <summary>
        /// Filled in parallel by ReadTableDirectory: entry i of this list and of extraTableOffsets
        /// describe the same directory entry, one whose type has no slot in tableOffsets.
        /// </summary>
        private List<byte> extraTableTypes;
        private List<long> extraTableOffsets;
        /// <summary>
        /// One offset per known table type, keyed by name; -1 means the directory named no such
        /// table, and ReadTables then skips it.
        /// </summary>
        private Dictionary<string, long> tableOffsets = new Dictionary<string, long> 
        { 
            {"nOtherTableOffset", -1},
            {"nSharedStringTableOffset", -1},
            {"nStyleTableOffset", -1},
            {"nWorkbookTableOffset", -1},
            {"nPersonListTableOffset",-1}
        };
        private string sourceName;
        private string filePath;

        /// <summary>
        /// Builds the whole file image in memory first: header, exported workbook, footer, then the
        /// header mask. Disk is touched only afterwards, so an exception during export leaves any
        /// existing file as it was, while FileMode.Create replaces it once writing starts.
        /// </summary>
        internal void SaveToFile(string path)
        {
            this.SetFilePath(path);
            if (this.packetBuffer == null)
            {
                this.packetBuffer = new PacketBuffer();
            }
            this.packetBuffer.label = path;
            this.packetBuffer.SetHeader("", 10);
            ExportContext exporter = new ExportContext(ref this.packetBuffer);
            exporter.method_2(ref this.workbook);
            this.packetBuffer.WriteFooter();
            this.packetBuffer.ApplyHeaderMask();
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                // Writes GetCapacity() bytes from the start of the underlying array, with the
                // count cast to int.
                stream.Write(this.packetBuffer.GetBuffer(), 0, (int)this.packetBuffer.GetCapacity());
                stream.Flush();
                this.packetBuffer.__n8bf1c866f9de954caa303d86();
            }
        }

        /// <summary>
        /// Checks only the header, in a temporary buffer that is disposed on exit, so this
        /// instance's own buffer and workbook are left unchanged.
        /// </summary>
        internal bool IsValidData(byte[] data)
        {
            bool flag = false;
            using (PacketBuffer buffer = new PacketBuffer())
            {
                buffer.LoadArray(data);
                flag = buffer.ValidateHeader();
            }
            return flag;
        }

        /// <summary>
        /// Parses data into the held workbook, or into a new one with calc mode const_1 when none
        /// is set, and returns it. Any non-success status from ReadTables becomes a
        /// System.Exception with the message Read Stream Error.
        /// </summary>
        internal Workbook2 LoadFromBytes(byte[] data)
        {
            // Static field shared by all instances, reset at the start of every load.
            BinaryHelpers.int_0 = 0;
            if (this.workbook == null)
            {
                this.workbook = new Workbook2();
                this.workbook.SetCalcMode(CalcMode.const_1);
            }
            if (this.packetBuffer == null)
            {
                this.packetBuffer = new PacketBuffer(this.workbook);
            }
            this.packetBuffer.LoadChecked(data);
            // The buffer is labelled with the name given to SetSourceName and handed the workbook
            // before any reader is built over it.
            this.packetBuffer.label = this.GetSourceName();
            this.packetBuffer.Context(this.workbook);
            // Rebuilt on every load so that its readers work on the current buffer and workbook.
            this.readerRegistry = new ReaderRegistry(this.packetBuffer, this.workbook, true);
            if (StatusCodes.Success != this.ReadTables())
            {
                throw new System.Exception("Read Stream Error");
            }
            this.packetBuffer.__n8bf1c866f9de954caa303d86();
            return this.workbook;
        }

        /// <summary>
        /// Reads a count byte, then that many entries, each a type byte and a 32-bit offset. Known
        /// types overwrite their slot in tableOffsets, so with duplicate types the last entry wins;
        /// other types are appended to the extra lists in directory order. A count of zero returns
        /// Success with no slot changed, and the first failing AllocateSegment stops the loop and
        /// returns its status.
        /// </summary>
        private int ReadTableDirectory()
        {
            int num;
            this.extraTableTypes = new List<byte>();
            this.extraTableOffsets = new List<long>();
            num = StatusCodes.Success;
            byte tableCount = this.packetBuffer.ReadNextByte();
            for (int i = 0; i < tableCount; i++)
            {
                // The size 5 matches the one-byte type plus the four-byte offset read next.
                num = this.packetBuffer.AllocateSegment(5);
                if (num != StatusCodes.Success)
                {
                    return num;
                }
                byte b = this.packetBuffer.ReadByte();
                long item = this.packetBuffer.ReadInt32();
                switch ((Enum83)b)
                {
                    case Enum83.const_0:
                        this.tableOffsets["nOtherTableOffset"] = item;
                        break;

                    case Enum83.const_1:
                        this.tableOffsets["nSharedStringTableOffset"] = item;
                        break;

                    case Enum83.const_2:
                        this.tableOffsets["nStyleTableOffset"] = item;
                        break;

                    case Enum83.const_3:
                        this.tableOffsets["nWorkbookTableOffset"] = item;
                        break;
                    case Enum83.const_8:
                        this.tableOffsets["nPersonListTableOffset"] = item;
                        break;
                    default:
                        this.extraTableTypes.Add(b);
                        this.extraTableOffsets.Add(item);
                        break;
                }
            }
            return num;
        }

        /// <summary>
        /// Reads the directory, then visits the known tables in a fixed order whatever their order
        /// in the directory: nOtherTableOffset, nSharedStringTableOffset, nStyleTableOffset,
        /// nWorkbookTableOffset, nPersonListTableOffset, and then the extra entries in directory
        /// order. Each present table is reached with SeekWrite to its offset and parsed by the
        /// reader the registry returns for it; the first non-success status seen is returned.
        /// </summary>
        private int ReadTables()
        {
            int num;
            // Covers the table-count byte that ReadTableDirectory reads first.
            num = this.packetBuffer.AllocateSegment(1);
            if (num != StatusCodes.Success)
            {
                return num;
            }
            num = this.ReadTableDirectory();
            if (num != StatusCodes.Success)
            {
                return num;
            }
            if (-1L != this.tableOffsets["nOtherTableOffset"])
            {
                // The workbook's theme is handed to the reader before its block is read.
                ThemePartReader themeReader = this.readerRegistry.GetReader<ThemePartReader>();
                themeReader.SetTheme(this.workbook.theme);
                num = this.packetBuffer.SeekWrite(this.tableOffsets["nOtherTableOffset"]);
                if (num != StatusCodes.Success)
                {
                    return num;
                }
                themeReader.ReadRecordBlock();
                if (num != StatusCodes.Success)
                {
                    return num;
                }
            }
            if (-1L != this.tableOffsets["nSharedStringTableOffset"])
            {
                num = this.packetBuffer.SeekWrite(this.tableOffsets["nSharedStringTableOffset"]);
                if (num != StatusCodes.Success)
                {
                    return num;
                }
                TextRecordParser textParser = this.readerRegistry.GetReader<TextRecordParser>();
                num = textParser.ParseTextBlock();
                if (num != StatusCodes.Success)
                {
                    return num;
                }
            }
            if (-1L != this.tableOffsets["nStyleTableOffset"])
            {
                num = this.packetBuffer.SeekWrite(this.tableOffsets["nStyleTableOffset"]);
                LayoutReader layoutReader = this.readerRegistry.GetReader<LayoutReader>();
                num = layoutReader.ReadSection();
                if (num != StatusCodes.Success)
                {
                    return num;
                }
            }
            if (-1L != this.tableOffsets["nWorkbookTableOffset"])
            {
                num = this.packetBuffer.SeekWrite(this.tableOffsets["nWorkbookTableOffset"]);
                SheetRecordParser sheetParser = this.readerRegistry.GetReader<SheetRecordParser>();
                num = sheetParser.ParseRootRecord();
                if (num != StatusCodes.Success)
                {
                    return num;
                }
            }
            if (-1L != this.tableOffsets["nPersonListTableOffset"])
            {
                num=this.packetBuffer.SeekWrite(this.tableOffsets["nPersonListTableOffset"]);
                if (num != StatusCodes.Success)
                {
                    return num;
                }
                ImageRecordParser imageParser = this.readerRegistry.GetReader<ImageRecordParser>();
                num = imageParser.ParseBlock();
                if (num != StatusCodes.Success)
                {
                    return num;
                }
            }
            // Extra entries are parsed only for types const_4, const_6 and const_7; any other type
            // is seeked to and then passed over, keeping the SeekWrite status.
            for (int i = 0; i < this.extraTableTypes.Count; i++)
            {
                byte b = this.extraTableTypes[i];
                long offset = this.extraTableOffsets[i];
                num = this.packetBuffer.SeekWrite(offset);
                if (num != StatusCodes.Success)
                {
                    return num;
                }
                switch ((Enum83)b)
                {
                    case Enum83.const_4:
                        {
                            FlatTextReader flatTextReader = this.readerRegistry.GetReader<FlatTextReader>();
                            // Both SeekWrite above and SeekRead here are given the same offset
                            // before the parser runs.
                            this.packetBuffer.SeekRead(offset);
                            num = flatTextReader.method_7();
                            break;
                        }
                    case Enum83.const_6:
                        {
                            PropertyRecordParser propertyParser = this.readerRegistry.GetReader<PropertyRecordParser>();
                            this.packetBuffer.SeekRead(offset);
                            num = propertyParser.ParsePropertyRecord();
                            break;
                        }
                    case Enum83.const_7:
                        {
                            AttributeRecordParser attributeParser = this.readerRegistry.GetReader<AttributeRecordParser>();
                            this.packetBuffer.SeekRead(offset);
                            num = attributeParser.ParseAttributeRecord();
                            break;
                        }
                }
                if (num != StatusCodes.Success)
                {
                    return num;
                }
            }
            return num;
        }

        internal string GetSourceName()
        {
            return this.sourceName;
        }

        internal void SetSourceName(string value)
        {
            this.sourceName = value;
        }

        internal string GetFilePath()
        {
            return this.filePath;
        }

        internal void SetFilePath(string value)
        {
            this.filePath = value;
        }

        /// <summary>
        /// Sets the workbook that SaveToFile exports and that LoadFromBytes fills instead of
        /// creating a new one.
        /// </summary>
        internal void SetWorkbook(Workbook2 value)
        {
            this.workbook = value;
        }

        internal Workbook2 GetWorkbook()
        {
            return this.workbook;
        }
    }
