/*
 * Defines three binary record types for a spreadsheet file format: a drawing record with a maximum
 * shape id and a cluster count, a formula token that names a defined name in this workbook or in
 * an external workbook, and a fixed 16-byte record holding a header and a 32-bit offset. Each type
 * reads its fields at fixed positions from a Stream or DataProvider and writes them back in the
 * same layout. Each also reports a constant size so callers can place records. NameXPtg keeps its
 * name index one-based while the workbook name collections are zero-based, so each lookup
 * subtracts one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

    [MsoRecordType(MsoRecords.msofbtDg)]
    [CLSCompliant(false)]
    internal class MsoDrawingGroupRecord : MsoBase
    {
        /// <summary>
        /// Instance value given by the parameterless constructor to newly created records.
        /// </summary>
        private const int DefaultInstance = 1;
        /// <summary>
        /// Payload length in bytes: the 4-byte unsigned max shape id plus the 4-byte signed cluster
        /// count, matching the FieldLayout offsets 0 and 4.
        /// </summary>
        private const int RecordSize = 8;
        [FieldLayout(0, 4)]
        private uint m_uiMaxShapeId;
        [FieldLayout(4, 4)]
        private int m_iClusterCount;

        public MsoDrawingGroupRecord(MsoBase parent)
            : base(parent)
        {
            Instance = DefaultInstance;
        }

        public MsoDrawingGroupRecord(MsoBase parent, byte[] data, int offset)
            : base(parent, data, offset)
        {
        }

        public uint MaxShapeId
        {
            get { return m_uiMaxShapeId; }
            set { m_uiMaxShapeId = value; }
        }

        public int ClusterCount
        {
            get { return m_iClusterCount; }
            set { m_iClusterCount = value; }
        }

        public override void Write(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
        {
            // Length is set to the fixed 8 bytes, then both fields are written in the order Read
            // consumes them; changing either order breaks round-tripping. The offset, breaks and
            // records arguments are not used.
            m_iLength = RecordSize;
            MsoBase.WriteUInt32(stream, m_uiMaxShapeId);
            MsoBase.WriteInt32(stream, m_iClusterCount);
        }

        public override void Read(Stream stream)
        {
            m_uiMaxShapeId = MsoBase.ReadUInt32(stream);
            m_iClusterCount = MsoBase.ReadInt32(stream);
        }

        public override int GetSize(ExcelVersion version)
        {
            return RecordSize;
        }
    }
    [FormulaTokenAttribute(FormulaToken.tNameX2)]
    [CLSCompliant(false)]
    [FormulaTokenAttribute(FormulaToken.tNameX1)]
    [FormulaTokenAttribute(FormulaToken.tNameX3)]
    internal partial class NameXPtg : Ptg, IFormulaToken, IRecordSized
    {
        private ushort m_externSheetIndex;
        private ushort m_nameIndex;
        public NameXPtg()
        {
        }

        public NameXPtg(DataProvider provider, int offset, ExcelVersion version)
            : base(provider, offset, version)
        {
        }

        public NameXPtg(string name, IWorkbook book)
        {
            int key = 11;
            // If the workbook has no name with this text, an ArgumentNullException whose message
            // includes the name is thrown.
            INamedRange namedRange = book.Names[name];
            if (namedRange == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", key) + name + RecordTableEnumerator.DecodeString("", key));
            }

            // Stored one-based: a name at collection index 0 is written as 1.
            m_nameIndex = (ushort)(namedRange.Index + 1);
            // The extern sheet index is copied from the name's first formula token when it is a 3D
            // or plain reference; any other token type leaves it at zero.
            Ptg token = ((XlsName)namedRange).Record.FormulaTokens[0];
            if (token is Ref3DPtg)
            {
                m_externSheetIndex = ((Ref3DPtg)token).ExternSheetIndex;
            }
            else if (token is ReferencePtg)
            {
                m_externSheetIndex = ((ReferencePtg)token).ExternSheetIndex;
            }
        }

        public NameXPtg(int externSheetIndex, int nameIndex)
        {
            m_externSheetIndex = (ushort)externSheetIndex;
            // Input is zero-based and stored one-based, so nameIndex 4 becomes 5; both ushort
            // casts truncate values outside 0 to 65535.
            m_nameIndex = (ushort)(nameIndex + 1);
        }

        public ushort NameIndex
        {
            get { return m_nameIndex; }
            set { m_nameIndex = value; }
        }

        public ushort ExternSheetIndex
        {
            get { return m_externSheetIndex; }
            set { m_externSheetIndex = value; }
        }

        /// <summary>
        /// Seven bytes: the token id at byte 0, the extern sheet index at bytes 1 to 2, the name
        /// index at bytes 3 to 4, and two trailing bytes that this class neither fills nor reads.
        /// </summary>
        public override int GetSize(ExcelVersion version) { return 7; }
        public override string ToString(FormulaUtil formulaUtil, int iRow, int iColumn, bool bR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
        {
            return ToString(formulaUtil, iRow, iColumn, bR1C1, numberInfo, isForSerialization, null);
        }

        public override string ToString(FormulaUtil formulaUtil, int iRow, int iColumn, bool bR1C1, NumberFormatInfo numberInfo, bool isForSerialization, IWorksheet sheet)
        {
            int key = 0;
            // Without a FormulaUtil there is no workbook to resolve against, so only the two raw
            // indices are formatted.
            if (formulaUtil == null)
            {
                return string.Format(RecordTableEnumerator.DecodeString("", key), m_nameIndex, m_externSheetIndex);
            }

            XlsWorkbook book = (XlsWorkbook)formulaUtil.ParentWorkbook;
            if (book.IsLocalReference(m_externSheetIndex))
            {
                // These two checks reject a zero index or one past the name count; with 3 names,
                // index 4 gives 4 - 1 = 3, which is not below 3, so it throws.
                if (book.InnerNamesColection.NameCount <= m_nameIndex - 1)
                {
                    throw new InvalidReferenceException();
                }

                if (m_nameIndex < 1)
                {
                    throw new InvalidReferenceException();
                }

                INamedRange namedRange = book.InnerNamesColection.GetNameByIndex(m_nameIndex - 1);
                IWorksheet nameSheet = namedRange.Worksheet;
                // A name with no worksheet, or on the sheet being rendered, is returned bare;
                // otherwise it is formatted together with its sheet's name.
                if (nameSheet == sheet || nameSheet == null)
                {
                    return namedRange.Name;
                }

                return string.Format(RecordTableEnumerator.DecodeString("", key), nameSheet.Name, namedRange.Name);
            }

            // A non-local index maps to an external workbook, whose extern names are searched with
            // the zero-based index; each branch below formats the book's URL with that name.
            int bookIndex = book.GetBookIndex(m_externSheetIndex);
            XlsExternWorkbook externBook = book.ExternWorkbooks[bookIndex];
            ExternName externName = externBook.ExternNames.GetByIndex(m_nameIndex - 1);
            if (externBook.Workbook.Version == ExcelVersion.Version97to2003 | externBook.Workbook.Version == ExcelVersion.Version2007)
            {
                return string.Format(RecordTableEnumerator.DecodeString("", key), externBook.URL, externName.Name);
            }

            if (!externBook.IsAddInFunctions)
            {
                return string.Format(RecordTableEnumerator.DecodeString("", key), externBook.URL, externName.Name);
            }

            if (externBook.Worksheets.Count != 0)
            {
                return string.Format(RecordTableEnumerator.DecodeString("", key), externBook.URL, externName.Name);
            }

            return string.Format(RecordTableEnumerator.DecodeString("", key), externBook.URL, externName.Name);
        }

        public string FormatName(FormulaUtil formulaUtil, int iRow, int iColumn, bool bR1C1)
        {
            return ToString(formulaUtil, iRow, iColumn, bR1C1);
        }

        public override byte[] ToByteArray(ExcelVersion version)
        {
            byte[] result;
            result = base.ToByteArray(version);
            // The base array gets the extern sheet index at byte 1 and the name index at byte 3,
            // two bytes each in BitConverter's platform byte order.
            BitConverter.GetBytes(m_externSheetIndex).CopyTo(result, 1);
            BitConverter.GetBytes(m_nameIndex).CopyTo(result, 3);
            return result;
        }

        /// <summary>
        /// Maps 1, 2 and 3 to the three token variants the class is registered for; any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static FormulaToken GetNameXToken(int index)
        {
            int key = 17;
            switch (index)
            {
                case 1:
                    return FormulaToken.tNameX1;
                case 2:
                    return FormulaToken.tNameX2;
                case 3:
                    return FormulaToken.tNameX3;
            }

            throw new ArgumentOutOfRangeException(RecordTableEnumerator.DecodeString("", key));
        }

        public IXLSRange ResolveRange(IWorkbook book, IWorksheet sheet)
        {
            XlsWorkbook workbook;
            XlsName name;
            int key = 7;
            if (book == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", key));
            }

            workbook = (XlsWorkbook)book;
            // The extern sheet index is checked by the workbook before the name is looked up
            // zero-based; the XlsName itself is returned as the range.
            workbook.CheckForInternalReference(ExternSheetIndex);
            name = (XlsName)workbook.Names[NameIndex - 1];
            return name;
        }

        public System.Drawing.Rectangle GetArea() { throw new NotSupportedException(); }
        public Ptg WithArea(System.Drawing.Rectangle area) { throw new NotSupportedException(); }
        public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
        {
            m_externSheetIndex = provider.ReadUInt16(offset);
            offset = offset + 2;
            m_nameIndex = provider.ReadUInt16(offset);
            // GetSize - 3 is 4, so with the earlier 2 the offset ends 6 bytes past its start; the
            // seventh byte is the token id before the starting offset.
            offset = offset + (GetSize(version) - 3);
        }
    }
    [RecordTypeAttribute2(TBIFFRecord.Compatibility)]
    internal partial class CompatibilityRecord : BiffRecordRaw, IRecordStorage
    {
        private FutureRecordHeader m_header;
        private uint m_offset;
        public CompatibilityRecord()
        {
            m_header = new FutureRecordHeader();
            // Record type fixed at construction; InfillInternalData writes it at byte 0 together
            // with the header flags at byte 2.
            m_header.RecordType = 2188;
        }

        public uint Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
        {
            // Only the offset at byte 12 is read back; the header and bytes 4 to 11 are not
            // parsed.
            m_offset = provider.ReadUInt32(offset + 12);
        }

        public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
        {
            provider.WriteUInt16(offset, m_header.RecordType);
            provider.WriteUInt16(offset + 2, m_header.Flags);
            // Bytes 4 to 11 are written as an eight-byte zero, so type, flags, zeros and offset
            // fill exactly the 16 bytes GetStoreSize reports.
            provider.WriteInt64(offset + 4, 0);
            provider.WriteUInt32(offset + 12, m_offset);
        }

        public override int GetStoreSize(ExcelVersion version) { return 16; }
        /// <summary>
        /// Explicit interface member forwards to the override so both paths report the same 16
        /// bytes.
        /// </summary>
        int IRecordStorage.GetStoreSize(ExcelVersion version)
        {
            return GetStoreSize(version);
        }
    }
