/// <summary>
/// PropertySetStream turns a byte buffer into a small set of text properties and writes a shorter
/// form of them back out, while PropertyStreamWrapper only passes its context and owner to its
/// base. ParseFields reads a nested PropertySetHeader first, then length-prefixed ASCII strings, a
/// signature check, and length-prefixed UTF-16 strings, storing them in fields that the getters
/// return. WriteTo emits the header, three ASCII strings and zero padding. Both constructors give
/// every string field an empty value, so fields that parsing skips stay empty rather than null.
/// </summary>
internal class PropertyStreamWrapper : spr3794 {
    internal PropertyStreamWrapper(ContainerContext context, object owner) : base((ParentContainer)context, owner) {
    }
}
internal partial class PropertySetStream : spr4272 {
    /// <summary>
    /// ParseFields sets dataLength to the buffer length, so this reports the parsed size, falling
    /// back to 93 only while it is still zero, including after parsing an empty buffer.
    /// </summary>
    internal override int __n5feceb66ffc86f38d952786c() {
        if (dataLength == 0) {
            dataLength = 93;
        }
        return dataLength;
    }
    internal string GetTitle() {
        return title;
    }
    internal string GetCompany() {
        return company;
    }
    internal PropertySetStream(CompoundStream stream) {
        title = string.Empty;
        keywords = string.Empty;
        company = string.Empty;
        // The default equals the value ParseFields tests before reading the UTF-16 fields, so an
        // instance that was never parsed carries a matching signature.
        signature = 1907505652u;
        wideTitle = string.Empty;
        wideSubject = string.Empty;
        wideComments = string.Empty;
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        this.__n6b86b273ff34fce19d6b804e(data, 0);
    }
    internal PropertySetStream() {
        title = string.Empty;
        keywords = string.Empty;
        company = string.Empty;
        signature = 1907505652u;
        wideTitle = string.Empty;
        wideSubject = string.Empty;
        wideComments = string.Empty;
        int titleKey = 10;
        header = new PropertySetHeader();
        title = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", titleKey);
    }
    internal override void ParseFields(byte[] data, int offset) {
        int errorKey = 11;
        dataLength = data.Length;
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding();
        header = new PropertySetHeader();
        header.ParseHeader(data, offset);
        // The offset moves by the fixed size the header reports (28), not by whatever ParseHeader
        // consumed.
        offset += header.__n5feceb66ffc86f38d952786c();
        int length = spr4272.kwy(data, ref offset);
        if (length > 0) {
            byte[] titleBytes = spr4272.__n5feceb66ffc86f38d952786c(data, length, ref offset);
            title = ascii.GetString(titleBytes);
        }
        // This marker is read even when the title length was zero; it only has an effect when a
        // title was present.
        uint marker = spr4272.__n5feceb66ffc86f38d952786c(data, ref offset);
        if (length > 0) {
            // Either of the two top values replaces the title with the next 4 bytes. Any other
            // value above 400 throws, and 0 to 400 is accepted as is, so 300 passes and 500
            // throws.
            if (marker == uint.MaxValue || marker == 4294967294u) {
                byte[] shortTitle = spr4272.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
                title = ascii.GetString(shortTitle);
            }
            else if (marker > 400u) {
                throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey));
            }
        }
        length = spr4272.kwy(data, ref offset);
        // Only lengths 1 to 40 are read. For 0 or, say, 41, no bytes are consumed, and the
        // signature is read from the current offset.
        if (length > 0 && length <= 40) {
            byte[] companyBytes = spr4272.__n5feceb66ffc86f38d952786c(data, length, ref offset);
            company = ascii.GetString(companyBytes);
        }
        signature = spr4272.__n5feceb66ffc86f38d952786c(data, ref offset);
        // For any other signature, parsing stops here and the three UTF-16 fields keep their empty
        // values.
        if (signature != 1907505652u) {
            return;
        }
        length = spr4272.kwy(data, ref offset);
        if (length > 0) {
            byte[] wideTitleBytes = spr4272.__n5feceb66ffc86f38d952786c(data, length, ref offset);
            wideTitle = unicode.GetString(wideTitleBytes);
        }
        marker = spr4272.__n5feceb66ffc86f38d952786c(data, ref offset);
        // Unlike the ASCII marker, this check depends on the marker being nonzero, not on a
        // preceding length.
        if (marker != 0u) {
            if (marker == uint.MaxValue || marker == 4294967294u) {
                byte[] subjectBytes = spr4272.__n5feceb66ffc86f38d952786c(data, 4, ref offset);
                wideSubject = unicode.GetString(subjectBytes);
            }
            else if (marker > 400u) {
                throw new System.IO.InvalidDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey));
            }
        }
        length = spr4272.kwy(data, ref offset);
        // UTF-16 uses two bytes per character, so the 40-byte cap allows at most 20 characters.
        if (length > 0 && length <= 40) {
            byte[] commentBytes = spr4272.__n5feceb66ffc86f38d952786c(data, length, ref offset);
            wideComments = unicode.GetString(commentBytes);
        }
    }
    internal override int __n5feceb66ffc86f38d952786c(byte[] data, int offset) {
        int messageKey = 12;
        throw new System.NotImplementedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
    }
    /// <summary>
    /// The output holds the header, the title, keywords and company strings, and then 16 zero
    /// bytes. The signature and UTF-16 fields are not written.
    /// </summary>
    internal void WriteTo(spr5821 stream) {
        int paddingSize = 4;
        header.WriteTo(stream);
        WriteString(stream, title);
        WriteString(stream, keywords);
        WriteString(stream, company);
        WriteZeros(stream, paddingSize);
        WriteZeros(stream, paddingSize);
        WriteZeros(stream, paddingSize);
        WriteZeros(stream, paddingSize);
    }
    private void WriteZeros(spr5821 stream, int count) {
        byte[] zeros = new byte[count];
        stream.Write(zeros, 0, count);
    }
    /// <summary>
    /// Each string is written as a 4-byte length holding the ASCII byte count, then its bytes. For
    /// example, "Q3" takes 6 bytes, and an empty string writes only the length. ASCIIEncoding turns
    /// characters outside ASCII into '?'.
    /// </summary>
    private void WriteString(spr5821 stream, string value) {
        byte[] lengthBytes = new byte[4];
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        int position = 0;
        byte[] valueBytes = ascii.GetBytes(value);
        spr4272.__n5feceb66ffc86f38d952786c(lengthBytes, ref position, valueBytes.Length);
        stream.Write(lengthBytes, 0, lengthBytes.Length);
        if (valueBytes.Length > 0) {
            stream.Write(valueBytes, 0, valueBytes.Length);
        }
    }
    private partial class PropertySetHeader : spr4272 {
        internal override int __n5feceb66ffc86f38d952786c() {
            return 28;
        }
        internal PropertySetHeader() {
            majorVersion = -131071;
            minorVersion = 2563;
            classId = new byte[20];
        }
        /// <summary>
        /// The fields are read in order: two integers, then a 20-byte class identifier.
        /// </summary>
        internal override void ParseHeader(byte[] data, int offset) {
            majorVersion = spr4272.kwy(data, ref offset);
            minorVersion = spr4272.kwy(data, ref offset);
            classId = spr4272.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
        }
        /// <summary>
        /// This writes the same two constants the constructor uses, replaces classId with a fixed
        /// 20-byte table, and returns the offset just past it.
        /// </summary>
        internal override int __n5feceb66ffc86f38d952786c(byte[] data, int offset) {
            spr4272.__n5feceb66ffc86f38d952786c(data, ref offset, -131071);
            spr4272.__n5feceb66ffc86f38d952786c(data, ref offset, 2563);
            classId = new byte[]{255, 255, 255, 255, 101, 202, 1, 184, 252, 161, 208, 17, 133, 173, 68, 69, 83, 84, 0, 0};
            spr4272.__n5feceb66ffc86f38d952786c(data, ref offset, classId);
            return offset;
        }
        /// <summary>
        /// BitConverter uses the machine's byte order, and the 4 + 4 + 20 bytes add up to the
        /// reported size of 28. A null classId is written as 20 zero bytes.
        /// </summary>
        internal void WriteTo(spr5821 stream) {
            byte[] buffer = System.BitConverter.GetBytes(majorVersion);
            stream.Write(buffer, 0, 4);
            buffer = System.BitConverter.GetBytes(minorVersion);
            stream.Write(buffer, 0, 4);
            if (classId == null) {
                stream.Write(new byte[20], 0, 20);
                return;
            }
            stream.Write(classId, 0, 20);
        }
    }
}
