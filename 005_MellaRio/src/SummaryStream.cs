/// <summary>
/// Reads and writes a binary record made of a fixed 28-byte FormatHeader followed by
/// length-prefixed strings. Parse walks the buffer with a moving offset in this order: header,
/// ASCII identifier, a marker word, ASCII name. Only when the next word equals UnicodeMarkerValue
/// does it go on to a UTF-16 identifier, marker and name. Both constructors first set every string
/// to empty, so any part that Parse skips keeps that default. Write emits the header, three ASCII
/// strings and sixteen zero bytes, and never the Unicode fields.
/// </summary>
internal class SummaryStream : BinaryRecord {
    private const uint UnicodeMarkerValue = 1907505652u;
    private int size;
    private FormatHeader header;
    private string identifier;
    private string clipboardFormat;
    private string name;
    private uint unicodeMarker;
    private string unicodeIdentifier;
    private string unicodeClipboardFormat;
    private string unicodeName;

    internal override int Size {
        get {
            // Zero means the size is not yet set, which includes after Parse of an empty buffer;
            // the getter then fixes it at 93.
            if (size == 0) {
                size = 93;
            }
            return size;
        }
    }
    internal string GetIdentifier() {
        return identifier;
    }
    internal string GetName() {
        return name;
    }
    internal SummaryStream(SourceStream A_0) {
        identifier = string.Empty;
        clipboardFormat = string.Empty;
        name = string.Empty;
        unicodeMarker = UnicodeMarkerValue;
        unicodeIdentifier = string.Empty;
        unicodeClipboardFormat = string.Empty;
        unicodeName = string.Empty;
        // The whole stream is buffered and handed to Read starting at offset 0.
        byte[] data = new byte[A_0.Length];
        A_0.Read(data, 0, data.Length);
        this.Read(data, 0);
    }
    internal SummaryStream() {
        identifier = string.Empty;
        clipboardFormat = string.Empty;
        name = string.Empty;
        unicodeMarker = UnicodeMarkerValue;
        unicodeIdentifier = string.Empty;
        unicodeClipboardFormat = string.Empty;
        unicodeName = string.Empty;
        header = new SummaryStream.FormatHeader();
        identifier = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
    }
    internal override void Parse(byte[] A_0, int A_1) {
        // Size becomes the full buffer length, not the number of bytes consumed.
        size = A_0.Length;
        int length = 0;
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding();
        header = new SummaryStream.FormatHeader();
        header.Read(A_0, A_1);
        A_1 += header.Size;
        length = BinaryRecord.ReadInt32(A_0, ref A_1);
        if (length > 0) {
            // Rejects a length that runs past the buffer end: with 100 bytes and the offset at 32,
            // a length of 80 exceeds the 68 bytes left and throws.
            if (length > A_0.Length - A_1) {
                throw new System.IO.InvalidDataException();
            }
            identifier = ascii.GetString(BinaryRecord.ReadBytes(A_0, length, ref A_1));
        }
        uint marker = BinaryRecord.ReadUInt32(A_0, ref A_1);
        // The marker is only checked when an identifier was present; values up to 400 pass without
        // reading more bytes.
        if (length > 0) {
            if (marker == uint.MaxValue || marker == 4294967294u) {
                identifier = ascii.GetString(BinaryRecord.ReadBytes(A_0, 4, ref A_1));
            } else if (marker > 400u) {
                throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
            }
        }
        length = BinaryRecord.ReadInt32(A_0, ref A_1);
        // Only lengths from 1 to 40 are read; any other length leaves name empty.
        if (length > 0 && length <= 40) {
            name = ascii.GetString(BinaryRecord.ReadBytes(A_0, length, ref A_1));
        }
        unicodeMarker = BinaryRecord.ReadUInt32(A_0, ref A_1);
        // Any other value ends parsing here and leaves the Unicode fields empty.
        if (unicodeMarker != UnicodeMarkerValue) {
            return;
        }
        length = BinaryRecord.ReadInt32(A_0, ref A_1);
        if (length > 0) {
            if (length > A_0.Length - A_1) {
                throw new System.IO.InvalidDataException();
            }
            // UnicodeEncoding decodes UTF-16 little-endian, so the length counts bytes: 10 bytes
            // give 5 characters.
            unicodeIdentifier = unicode.GetString(BinaryRecord.ReadBytes(A_0, length, ref A_1));
        }
        marker = BinaryRecord.ReadUInt32(A_0, ref A_1);
        // Here a zero marker skips the check, whether or not a Unicode identifier was read.
        if (marker != 0u) {
            if (marker == uint.MaxValue || marker == 4294967294u) {
                unicodeClipboardFormat = unicode.GetString(BinaryRecord.ReadBytes(A_0, 4, ref A_1));
            } else if (marker > 400u) {
                throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
            }
        }
        length = BinaryRecord.ReadInt32(A_0, ref A_1);
        if (length > 0 && length <= 40) {
            unicodeName = unicode.GetString(BinaryRecord.ReadBytes(A_0, length, ref A_1));
        }
    }
    internal void Write(OutputStream A_0) {
        int zeroLength = 4;
        header.Write(A_0);
        WriteString(A_0, identifier);
        WriteString(A_0, clipboardFormat);
        WriteString(A_0, name);
        // When name is 40 bytes or shorter, reparsing this output reads these first four zero
        // bytes as the Unicode marker. Zero does not match UnicodeMarkerValue, so parsing stops
        // there.
        WriteZeros(A_0, zeroLength);
        WriteZeros(A_0, zeroLength);
        WriteZeros(A_0, zeroLength);
        WriteZeros(A_0, zeroLength);
    }
    private void WriteZeros(OutputStream A_0, int A_1) {
        byte[] zeros = new byte[A_1];
        A_0.Write(zeros, 0, A_1);
    }
    private void WriteString(OutputStream A_0, string A_1) {
        byte[] lengthBytes = new byte[4];
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        int offset = 0;
        // Each character becomes one byte, and characters outside ASCII become '?'. An empty
        // string writes only the zero length prefix.
        byte[] bytes = ascii.GetBytes(A_1);
        BinaryRecord.WriteInt32(lengthBytes, ref offset, bytes.Length);
        A_0.Write(lengthBytes, 0, lengthBytes.Length);
        if (bytes.Length > 0) {
            A_0.Write(bytes, 0, bytes.Length);
        }
    }
    /// <summary>
    /// A fixed 28-byte block made of two Int32 values and 20 reserved bytes.
    /// </summary>
    private class FormatHeader : BinaryRecord {
        private int version;
        private int format;
        private byte[] reserved;

        internal override int Size {
            get {
                return 28;
            }
        }
        internal FormatHeader() {
            version = -131071;
            format = 2563;
            reserved = new byte[20];
        }
        internal override void Read(byte[] A_0, int A_1) {
            version = BinaryRecord.ReadInt32(A_0, ref A_1);
            format = BinaryRecord.ReadInt32(A_0, ref A_1);
            reserved = BinaryRecord.ReadBytes(A_0, 20, ref A_1);
        }
        /// <summary>
        /// Writes the constant values rather than the fields, replaces reserved with a fixed table,
        /// and returns the offset 28 bytes further on.
        /// </summary>
        internal override int Serialize(byte[] A_0, int A_1) {
            BinaryRecord.WriteInt32(A_0, ref A_1, -131071);
            BinaryRecord.WriteInt32(A_0, ref A_1, 2563);
            reserved = new byte[]{255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0};
            BinaryRecord.WriteBytes(A_0, ref A_1, reserved);
            return A_1;
        }
        internal void Write(OutputStream A_0) {
            // BitConverter uses the machine's byte order, which is little-endian on common
            // platforms.
            byte[] bytes = System.BitConverter.GetBytes(version);
            A_0.Write(bytes, 0, 4);
            bytes = System.BitConverter.GetBytes(format);
            A_0.Write(bytes, 0, 4);
            // A null reserved is written as 20 zero bytes, so the block stays 28 bytes long.
            if (reserved == null) {
                A_0.Write(new byte[20], 0, 20);
                return;
            }
            A_0.Write(reserved, 0, 20);
        }
    }
}
