using System;
using System.Text;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// A property stream that holds a format header, a title and an author as ANSI
/// strings, optionally followed by Unicode versions of them.
/// </summary>
internal class PropertyStreamRecord : RecordCodec
{
    #region  Fields

    /// <summary>
    /// The value that announces the Unicode part of the stream.
    /// </summary>
    private const uint UnicodeMarker = 1907505652u;

    /// <summary>
    /// The length of the parsed byte array.
    /// </summary>
    private int m_length;

    /// <summary>
    /// The header at the start of the stream.
    /// </summary>
    private FormatHeader m_header;

    /// <summary>
    /// The ANSI title.
    /// </summary>
    private string m_title;

    /// <summary>
    /// The string written between title and author.
    /// </summary>
    private string m_subject;

    /// <summary>
    /// The ANSI author.
    /// </summary>
    private string m_author;

    /// <summary>
    /// The marker read after the ANSI part.
    /// </summary>
    private uint m_marker;

    /// <summary>
    /// The Unicode title.
    /// </summary>
    private string m_unicodeTitle;

    /// <summary>
    /// The 4-byte Unicode value that follows the Unicode title.
    /// </summary>
    private string m_unicodeValue;

    /// <summary>
    /// The Unicode author.
    /// </summary>
    private string m_unicodeAuthor;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the length of the byte array.
    /// </summary>
    internal override int Length
    {
        get
        {
            if (m_length == 0)
            {
                m_length = 93;
            }
            return m_length;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyStreamRecord"/> class.
    /// </summary>
    /// <param name="stream">The stream that contains the property data.</param>
    internal PropertyStreamRecord(SourceStream stream)
    {
        m_title = string.Empty;
        m_subject = string.Empty;
        m_author = string.Empty;
        m_marker = UnicodeMarker;
        m_unicodeTitle = string.Empty;
        m_unicodeValue = string.Empty;
        m_unicodeAuthor = string.Empty;

        byte[] array = new byte[stream.Length];
        stream.Read(array, 0, array.Length);

        Parse(array, 0);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyStreamRecord"/> class.
    /// </summary>
    internal PropertyStreamRecord()
    {
        m_title = string.Empty;
        m_subject = string.Empty;
        m_author = string.Empty;
        m_marker = UnicodeMarker;
        m_unicodeTitle = string.Empty;
        m_unicodeValue = string.Empty;
        m_unicodeAuthor = string.Empty;

        int count = 17;

        m_header = new FormatHeader();
        m_title = RecordTableEnumerator.b("", count);
    }

    #endregion

    #region Methods.Internal

    /// <summary>
    /// Gets the ANSI title.
    /// </summary>
    internal string GetTitle()
    {
        return m_title;
    }

    /// <summary>
    /// Gets the ANSI author.
    /// </summary>
    internal string GetAuthor()
    {
        return m_author;
    }

    /// <summary>
    /// Refreshes the member variables according to the data passed in.
    /// </summary>
    /// <param name="array">The buffer.</param>
    /// <param name="offset">The offset that indicates where to begin.</param>
    internal override void Parse(byte[] array, int offset)
    {
        m_length = array.Length;
        int length = 0;

        //Initialize encoding.
        Encoding asciiEncoding = new ASCIIEncoding();
        Encoding uniEncoding = new UnicodeEncoding();

        //Get the header.
        m_header = new FormatHeader();
        m_header.ReadFrom(array, offset);
        offset += m_header.Length;

        //Get the ANSI title.
        length = ReadInt32(array, ref offset);
        if (length > 0)
        {
            if (length > array.Length - offset)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", 2));
            }
            m_title = asciiEncoding.GetString(ReadBytes(array, length, ref offset));
        }

        uint marker = ReadUInt32(array, ref offset);
        if (length > 0)
        {
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                m_title = asciiEncoding.GetString(ReadBytes(array, 4, ref offset));
            }
            else if (marker > 400)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", 2));
            }
        }

        //Get the ANSI author.
        length = ReadInt32(array, ref offset);
        if (length > 0 && length <= 40)
        {
            m_author = asciiEncoding.GetString(ReadBytes(array, length, ref offset));
        }

        //The Unicode part follows only behind the marker.
        m_marker = ReadUInt32(array, ref offset);
        if (m_marker != UnicodeMarker)
        {
            return;
        }

        //Get the Unicode title.
        length = ReadInt32(array, ref offset);
        if (length > 0)
        {
            if (length > array.Length - offset)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", 2));
            }
            m_unicodeTitle = uniEncoding.GetString(ReadBytes(array, length, ref offset));
        }

        marker = ReadUInt32(array, ref offset);
        if (marker > 0)
        {
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                m_unicodeValue = uniEncoding.GetString(ReadBytes(array, 4, ref offset));
            }
            else if (marker > 400)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("", 2));
            }
        }

        //Get the Unicode author.
        length = ReadInt32(array, ref offset);
        if (length > 0 && length <= 40)
        {
            m_unicodeAuthor = uniEncoding.GetString(ReadBytes(array, length, ref offset));
        }
    }

    /// <summary>
    /// Serializing into a buffer is not supported by this record.
    /// </summary>
    internal override int Serialize(byte[] array, int offset)
    {
        throw new NotImplementedException(RecordTableEnumerator.b("", 14));
    }

    /// <summary>
    /// Writes the information to a stream.
    /// </summary>
    /// <param name="stream">The stream in which the instance will write to.</param>
    internal void Write(TargetStream stream)
    {
        int length = 4;

        //Step 1.Writes the header.
        m_header.Write(stream);

        //Step 2.Writes the stream value.
        WriteToStream(stream, m_title);
        WriteToStream(stream, m_subject);
        WriteToStream(stream, m_author);
        WriteToStream(stream, length);
        WriteToStream(stream, length);
        WriteToStream(stream, length);
        WriteToStream(stream, length);
    }

    #endregion

    #region Methods.Private

    /// <summary>
    /// Writes a number of 0x00 characters to stream.
    /// </summary>
    /// <param name="stream">The stream to be written to.</param>
    /// <param name="length">The length to be written.</param>
    private void WriteToStream(TargetStream stream, int length)
    {
        byte[] array = new byte[length];
        stream.Write(array,0, length);
    }

    /// <summary>
    /// Writes the string length and the string itself to the stream.
    /// </summary>
    /// <param name="stream">The stream to be written to.</param>
    /// <param name="strValue">The string to be written.</param>
    private void WriteToStream(TargetStream stream, string strValue)
    {
        //Step.1 Writes the length of the string.
        byte[] array = new byte[4];
        Encoding encoder = new ASCIIEncoding();
        int offset = 0;

        byte[] strTemp = encoder.GetBytes(strValue);
        WriteInt32(array, ref offset, strTemp.Length);
        stream.Write(array, 0, array.Length);

        //Step.2 Writes the string itself.
        if (strTemp.Length > 0)
        {
            stream.Write(strTemp, 0, strTemp.Length);
        }
    }

    #endregion

    #region Methods.Nested class

    /// <summary>
    /// The header at the start of the property stream.
    /// </summary>
    private class FormatHeader : RecordCodec
    {
        #region Fields

        /// <summary>
        /// The first field of the header.
        /// </summary>
        private int m_headerSection = -131071;

        /// <summary>
        /// The format of the header.
        /// </summary>
        private int m_format = 2563;

        /// <summary>
        /// A 20-byte identifier of the format.
        /// </summary>
        private byte[] m_sectionGuid = new byte[20];

        #endregion

        #region Properties

        /// <summary>
        /// Gets the length of the header.
        /// </summary>
        internal override int Length
        {
            get
            {
                return 28;
            }
        }

        #endregion

        #region Methods.Internal

        /// <summary>
        /// Refreshes the member variables according to the data passed in.
        /// </summary>
        /// <param name="array">The buffer.</param>
        /// <param name="offset">The offset that indicates where to begin.</param>
        internal override void ReadFrom(byte[] array, int offset)
        {
            m_headerSection = ReadInt32(array, ref offset);
            m_format = ReadInt32(array, ref offset);
            m_sectionGuid = ReadBytes(array, 20, ref offset);
        }

        /// <summary>
        /// Writes the default header into the buffer.
        /// </summary>
        /// <param name="array">The buffer.</param>
        /// <param name="headerSection">The offset that indicates where to begin.</param>
        /// <returns>The offset behind the written data.</returns>
        internal override int Serialize(byte[] array, int headerSection)
        {
            WriteInt32(array, ref headerSection, -131071);
            WriteInt32(array, ref headerSection, 2563);
            m_sectionGuid = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0x65, 0xCA, 0x01, 0xB8, 0xFC, 0xA1, 0xD0, 0x11, 0x85, 0xAD, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 };
            
            WriteBytes(array, ref headerSection, m_sectionGuid);
            return headerSection;
        }
        
        /// <summary>
        /// Writes to stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        internal void Write(TargetStream stream)
        {
            byte[] dwSectionGuid = BitConverter.GetBytes(m_headerSection);
            stream.Write(dwSectionGuid, 0, 4);
            dwSectionGuid = BitConverter.GetBytes(m_format);
            stream.Write(dwSectionGuid, 0, 4);

            if (m_sectionGuid == null)
            {
                stream.Write(new byte[20], 0, 20);
            }
            else
            {
                stream.Write(m_sectionGuid, 0, 20);
            }
        }

        #endregion
    }

    #endregion

}
