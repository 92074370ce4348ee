/*
 * Reads and writes a summary block made of a fixed header (byte order, version, a 20-byte class
 * id) followed by strings, each prefixed with its length. Parse moves a single offset through a
 * byte array: the header, then ASCII title and author, and then UTF-16 keywords, comments and
 * company, but only when a 4-byte signature matches. CheckLength guards every string read, and bad
 * data throws InvalidDataException. The stream constructor loads all input into memory and
 * deserializes it, while the parameterless constructor builds a default header. Write emits the
 * header, three length-prefixed ASCII strings, then sixteen zero bytes.
 */
using System;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SummaryInformationStream : PropertyValueBase
{
    #region Nested types

    private partial class PropertySetHeader : PropertyValueBase
    {
        /// <summary>
        /// The header size is fixed: 4 + 4 + 20 = 28 bytes, matching what Deserialize reads.
        /// </summary>
        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 28;
        }
        #region Ctor

        internal PropertySetHeader()
        {
            // These defaults equal the constants that the serializer below writes.
            byteOrder = -131071;
            version = 2563;
            classId = new byte[20];
        }

        #endregion

        #region Methods

        /// <summary>
        /// The offset is passed by value, so the caller cannot see how far this read got; Parse
        /// skips the header by adding the fixed size instead.
        /// </summary>
        internal override void Deserialize(byte[] data, int offset)
        {
            byteOrder = PropertyValueBase.kvu(data, ref offset);
            version = PropertyValueBase.kvu(data, ref offset);
            classId = PropertyValueBase.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
        }

        /// <summary>
        /// This writes fixed constants rather than the current byteOrder and version, replaces
        /// classId with a fixed table before writing it, and returns the offset just past the
        /// header.
        /// </summary>
        internal override int __n5feceb66ffc86f38d952786c(byte[] data, int offset)
        {
            PropertyValueBase.__n5feceb66ffc86f38d952786c(data, ref offset, -131071);
            PropertyValueBase.__n5feceb66ffc86f38d952786c(data, ref offset, 2563);
            classId = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0x65, 0xCA, 0x01, 0xB8, 0xFC, 0xA1, 0xD0, 0x11, 0x85, 0xAD, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 };
            PropertyValueBase.__n5feceb66ffc86f38d952786c(data, ref offset, classId);

            return offset;
        }

        internal void Write(OutputStream stream)
        {
            // BitConverter uses the machine's byte order, so these bytes match the local platform.
            byte[] temp = BitConverter.GetBytes(byteOrder);
            stream.Write(temp, 0, 4);
            temp = BitConverter.GetBytes(version);
            stream.Write(temp, 0, 4);
            // A missing classId still takes 20 zero bytes, so the header always occupies 28 bytes.
            if (classId == null)
            {
                stream.Write(new byte[20], 0, 20);
                return;
            }
            else
                stream.Write(classId, 0, 20);
        }
        #endregion
    }
    #endregion

    #region Methods
    internal override int __n5feceb66ffc86f38d952786c()
    {
        // Zero means no size has been recorded yet, and 93 is the fallback; Parse overwrites
        // length with the real buffer size.
        if (length == 0)
        {
            length = 93;
        }
        return length;
    }

    internal string Title
    {
        get { return title; }
    }

    internal string Author
    {
        get { return author; }
    }
    #endregion

    #region Ctors

    /// <summary>
    /// Initializes instance of <see cref="SummaryInformationStream"/> class with the data
    /// read from the specified stream.
    /// </summary>
    /// <param name="arguments">The stream which holds the summary information.</param>
    internal SummaryInformationStream(InputStream arguments)
    {
        title = string.Empty;
        subject = string.Empty;
        author = string.Empty;
        signature = 1907505652u;
        keywords = string.Empty;
        comments = string.Empty;
        company = string.Empty;
        // The whole input is read into one buffer before deserializing.
        byte[] data = new byte[arguments.Length];
        arguments.Read(data, 0, data.Length);
        Deserialize(data, 0);
    }

    /// <summary>
    /// Initializes instance of <see cref="SummaryInformationStream"/> class.
    /// </summary>
    internal SummaryInformationStream()
    {
        title = string.Empty;
        subject = string.Empty;
        author = string.Empty;
        signature = 1907505652u;
        keywords = string.Empty;
        comments = string.Empty;
        company = string.Empty;
        int count = 10;
        header = new PropertySetHeader();
        title = RecordTableEnumerator.b(string.Empty, count);
    }
    #endregion

    #region Methods

    internal override void Parse(byte[] data, int offset)
    {
        // Record the size of the full buffer so the size method reports it instead of the default.
        length = data.Length;
        int count = 0;
        ASCIIEncoding getASCII = new ASCIIEncoding();
        UnicodeEncoding getUTF16 = new UnicodeEncoding();
        header = new PropertySetHeader();
        header.Deserialize(data, offset);
        offset += header.__n5feceb66ffc86f38d952786c();
        // A count of zero or less leaves the title at its earlier value.
        count = PropertyValueBase.kvu(data, ref offset);
        if (count > 0)
        {
            CheckLength(data, offset, count);
            title = getASCII.GetString(PropertyValueBase.__n5feceb66ffc86f38d952786c(data, count, ref offset));
        }
        // The marker is read even when there is no title, which keeps the offset aligned. When a
        // title exists, an all-ones or 0xFFFFFFFE marker means the next four bytes replace the
        // title, and a marker above 400 is rejected.
        uint marker = PropertyValueBase.__n5feceb66ffc86f38d952786c(data, ref offset);
        if (count > 0)
        {
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                title = getASCII.GetString(PropertyValueBase.__n5feceb66ffc86f38d952786c(data, 4, ref offset));
            }
            else if (marker > 400)
            {
                throw new InvalidDataException(RecordTableEnumerator.b(string.Empty, 11));
            }
        }
        count = PropertyValueBase.kvu(data, ref offset);
        // Author is read only for lengths 1 through 40; any other count leaves its bytes unread,
        // so the next read starts right after the count.
        if (count > 0 && count <= 40)
        {
            CheckLength(data, offset, count);
            author = getASCII.GetString(PropertyValueBase.__n5feceb66ffc86f38d952786c(data, count, ref offset));
        }
        signature = PropertyValueBase.__n5feceb66ffc86f38d952786c(data, ref offset);
        // On a mismatch, parsing stops and keywords, comments and company keep the empty values
        // the constructor set.
        if (signature != 1907505652u)
        {
            return;
        }
        count = PropertyValueBase.kvu(data, ref offset);
        if (count > 0)
        {
            CheckLength(data, offset, count);
            keywords = getUTF16.GetString(PropertyValueBase.__n5feceb66ffc86f38d952786c(data, count, ref offset));
        }
        marker = PropertyValueBase.__n5feceb66ffc86f38d952786c(data, ref offset);
        // This marker check depends on the marker alone, not on whether keywords were present.
        if (marker > 0)
        {
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                comments = getUTF16.GetString(PropertyValueBase.__n5feceb66ffc86f38d952786c(data, 4, ref offset));
            }
            else if (marker > 400)
            {
                throw new InvalidDataException(RecordTableEnumerator.b(string.Empty, 11));
            }
        }
        count = PropertyValueBase.kvu(data, ref offset);
        if (count > 0 && count <= 40)
        {
            CheckLength(data, offset, count);
            company = getUTF16.GetString(PropertyValueBase.__n5feceb66ffc86f38d952786c(data, count, ref offset));
        }
    }

    private static void CheckLength(byte[] data, int offset, int count)
    {
        // Comparing count with data.Length - offset avoids overflowing offset + count; for
        // example, length 100, offset 90 and count 20 gives 20 > 10, so it throws.
        if (offset < 0 || offset > data.Length || count > data.Length - offset)
        {
            throw new InvalidDataException(RecordTableEnumerator.b(string.Empty, 11));
        }
    }

    internal override int __n5feceb66ffc86f38d952786c(byte[] data, int offset)
    {
        throw new NotImplementedException(RecordTableEnumerator.b(string.Empty, 8));
    }
    /// <summary>
    /// Writes the summary information to the stream.
    /// </summary>
    /// <param name="stream">Stream to write.</param>
    internal void Write(OutputStream stream)
    {
        // The output is 28 bytes of header, then 4 + length bytes per string, then 16 zero bytes;
        // with title "abc" and the other two strings empty that is 28 + 7 + 4 + 4 + 16 = 59 bytes.
        int intSize = 4;
        header.Write(stream);
        WriteString(stream, title);
        WriteString(stream, subject);
        WriteString(stream, author);
        WritePadding(stream, intSize);
        WritePadding(stream, intSize);
        WritePadding(stream, intSize);
        WritePadding(stream, intSize);
    }
    private void WritePadding(OutputStream stream, int size)
    {
        byte[] temp = new byte[size];
        stream.Write(temp, 0, size);
    }
    private void WriteString(OutputStream stream, string value)
    {
        // The length prefix is built in a 4-byte buffer. An empty string writes only its zero
        // prefix, and ASCIIEncoding turns any non-ASCII character into '?'.
        byte[] temp = new byte[4];
        ASCIIEncoding stringASCII = new ASCIIEncoding();
        int offset = 0;
        byte[] df = stringASCII.GetBytes(value);
        PropertyValueBase.__n5feceb66ffc86f38d952786c(temp, ref offset, df.Length);
        stream.Write(temp, 0, temp.Length);
        if (df.Length > 0)
        {
            stream.Write(df, 0, df.Length);
        }
    }
    #endregion
}
