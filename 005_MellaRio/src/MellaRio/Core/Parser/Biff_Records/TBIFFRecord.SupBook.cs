/*
 * Reads and writes an external-workbook reference record in one of three forms. The first is a
 * 4-byte compact form flagged by InternalReferenceMarker. The second is a 4-byte form flagged by
 * AddInReferenceMarker and tracked through IsDirty. The third is a full form with a URL string
 * followed by SheetCount sheet-name strings. ReadFields decodes the bytes from m_provider into
 * these fields and rejects records whose length does not match the strings read. WriteFields sizes
 * the provider through EnsureDataCapacity, then writes through a BiffWriter, moving sheet names
 * into continue records when a block fills; Serialize runs InfillInternalData when NeedInfill is
 * set and reports the length.
 */
using System;
using System.Collections.Generic;
namespace MellaRio.Core.Parser.Biff_Records
{
    /// <summary>
    /// Represents a SupBook record;
    /// </summary>
    [RecordType(TBIFFRecord.SupBook)]
    [CLSCompliant(false)]
    internal partial class SupBookRecord : EncryptedBlockRecord
    {
        /// <summary>
        /// These values sit in the URL-length slot of a 4-byte record to mark the compact and
        /// add-in forms instead of a real length.
        /// </summary>
        private const ushort InternalReferenceMarker = 1025;
        private const ushort AddInReferenceMarker = 14849;

        public bool IsCompact
        {
            get { return m_bIsCompact; }
            set { m_bIsCompact = value; }
        }

        public override int MinimumRecordSize
        {
            get { return 4; }
        }

        public override int MaximumRecordSize
        {
            get
            {
                // A compact record holds only the sheet count and the marker, so its maximum
                // equals the 4-byte minimum.
                if (m_bIsCompact)
                {
                    return 4;
                }
                return base.MaximumRecordSize;
            }
        }

        public string WorkbookUrl
        {
            get { return m_strWorkbookUrl; }
            set
            {
                m_strWorkbookUrl = value;
                // Keeps the length that WriteFields writes in step with the URL; null gives 0.
                m_usUrlLength = m_strWorkbookUrl != null ? (ushort)value.Length : (ushort)0;
            }
        }

        public string SheetName
        {
            get { return m_strSheetName; }
            set { m_strSheetName = value; }
        }

        public List<string> SheetNames
        {
            get { return m_arrSheetNames; }
            set { m_arrSheetNames = value; }
        }

        public ushort SheetCount
        {
            get
            {
                // In full form the count always follows the sheet-name list, so a value given to
                // the setter is discarded unless IsCompact is true; a null list gives 0.
                if (!IsCompact)
                {
                    m_usSheetCount = m_arrSheetNames != null ? (ushort)m_arrSheetNames.Count : (ushort)0;
                }
                return m_usSheetCount;
            }
            set
            {
                m_usSheetCount = value;
                if (!IsCompact)
                {
                    m_usSheetCount = m_arrSheetNames != null ? (ushort)m_arrSheetNames.Count : (ushort)0;
                }
            }
        }

        public bool IsDirty
        {
            get { return m_bIsDirty; }
            set { m_bIsDirty = value; }
        }

        public SupBookRecord()
        {
        }

        public override void ReadFields()
        {
            m_usSheetCount = m_provider.ReadUInt16(0);
            m_usUrlLength = m_provider.ReadUInt16(2);
            // Both marker forms are recognised only when the record is exactly 4 bytes; a longer
            // record whose second word equals a marker is parsed as a full record.
            m_bIsCompact = m_iLength == 4 && m_usUrlLength == InternalReferenceMarker;
            if (m_bIsCompact)
            {
                return;
            }

            bool isAddIn = m_iLength == 4 && m_usUrlLength == AddInReferenceMarker;
            m_bIsDirty = isAddIn;
            if (isAddIn)
            {
                return;
            }

            // The URL is read from offset 2, so the word read above as m_usUrlLength also serves
            // as that string's length prefix; the same text fills both WorkbookUrl and SheetName.
            int offset = 2;
            int stringLength;
            string url = m_provider.ReadString16Bit(offset, out stringLength);
            m_strWorkbookUrl = url;
            m_strSheetName = url;
            offset += stringLength;
            m_arrSheetNames = new List<string>((int)m_usSheetCount);
            for (int i = 0; i < m_usSheetCount; i++)
            {
                string sheetName = m_provider.ReadString16BitUpdateOffset(ref offset);
                m_arrSheetNames.Add(sheetName);
                // Each name must end inside the record, and after the loop the offset must land
                // exactly on its end, so extra or missing bytes raise InvalidRecordException.
                if (offset > m_iLength)
                {
                    throw new InvalidRecordException();
                }
            }

            if (offset != m_iLength)
            {
                throw new InvalidRecordException();
            }
        }

        public override void WriteFields(ExcelVersion version)
        {
            EnsureDataCapacity();
            blockOffsets.Clear();

            // The second word takes the marker for the compact and add-in forms, otherwise the
            // SheetName length; with SheetName null the value set by the WorkbookUrl setter or
            // ReadFields is kept.
            if (m_bIsCompact)
            {
                m_usUrlLength = InternalReferenceMarker;
            }
            else if (m_bIsDirty)
            {
                m_usUrlLength = AddInReferenceMarker;
            }
            else if (m_strSheetName != null)
            {
                m_usUrlLength = (ushort)m_strSheetName.Length;
            }

            m_iLength = 0;
            BiffWriter writer = new BiffWriter(this, 4);
            writer.WriteUInt16(SheetCount);
            writer.WriteUInt16(m_usUrlLength);

            if (!m_bIsCompact && !m_bIsDirty)
            {
                byte[] buffer = null;
                // Each string buffer holds a 2-byte length, a 1-byte flag and 2 bytes per
                // character, so "Book" needs 4*2+3 = 11 bytes; the URL's first two bytes are
                // skipped because its length was just written, leaving 9.
                int size = m_usUrlLength * 2 + 3;
                SstRecord.ResizeBuffer(ref buffer, size);
                int offset = 0;
                string url = m_strSheetName != null ? m_strSheetName : m_strWorkbookUrl;
                BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, url);
                writer.WriteBytes(buffer, 2, size - 2);

                if (m_arrSheetNames != null)
                {
                    int count = m_arrSheetNames.Count;
                    for (int i = 0; i < count; i++)
                    {
                        string sheetName = m_arrSheetNames[i];
                        size = sheetName.Length * 2 + 3;
                        SstRecord.ResizeBuffer(ref buffer, size);
                        offset = 0;
                        BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, sheetName);
                        // A sheet name is never split: if it does not fit in the current block, a
                        // continue record is started before it.
                        if (writer.GetFreeSpace() < size)
                        {
                            writer.StartContinueRecord();
                        }
                        writer.WriteBytes(buffer, 0, size);
                    }
                }
            }

            m_iLength = writer.GetLength();
            formatIndex = writer.GetContinueOffsets();
            writer.Dispose();
            writer = null;
        }

        /// <summary>
        /// Reserves room in the provider by replaying WriteFields' layout: 4 header bytes, the URL,
        /// then each name, adding 4 bytes for a continue-record header whenever a name would push
        /// the current block past DEF_RECORD_MAX_SIZE. The URL is counted from m_usUrlLength as it
        /// stands before WriteFields updates it.
        /// </summary>
        private void EnsureDataCapacity()
        {
            int size = 4;
            if (!m_bIsCompact && !m_bIsDirty)
            {
                size += 3 + m_usUrlLength * 2;
                int blockSize = size;
                if (m_arrSheetNames != null)
                {
                    int count = m_arrSheetNames.Count;
                    for (int i = 0; i < count; i++)
                    {
                        string sheetName = m_arrSheetNames[i];
                        int length = sheetName.Length * 2 + 3;
                        if (blockSize + length > DEF_RECORD_MAX_SIZE)
                        {
                            size += 4;
                            blockSize = 0;
                        }
                        size += length;
                        blockSize += length;
                    }
                }
            }
            m_provider.EnsureCapacity(size);
        }

        public override int Serialize(ExcelVersion version)
        {
            // InfillInternalData runs once per pending change; otherwise the stored m_iLength is
            // returned unchanged.
            if (NeedInfill)
            {
                InfillInternalData(version);
                NeedInfill = false;
            }
            return m_iLength;
        }
    }
}
