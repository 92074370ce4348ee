/*
 * Parses and writes a record made of a fixed 28-byte header followed by length-prefixed string
 * fields. The stream constructor loads the whole input into a byte array and hands it to ReadData.
 * ReadData loads the header, then reads ASCII fields and a signature, and reads the UTF-16 fields
 * only when that signature equals the constant set in both constructors. CheckLength stops any
 * read that would run past the buffer end. Write emits the header, three ASCII strings with 4-byte
 * length prefixes, then sixteen zero bytes.
 */
#region Namespaces

using System;
using System.IO;
using System.Text;

#endregion

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class SpreadsheetStringRecord : RecordReaderBase
    {

        internal SpreadsheetStringRecord(InputStream A_0)
        {
            primaryName = string.Empty;
            tertiaryName = string.Empty;
            secondaryName = string.Empty;
            signature = 1907505652;
            unicodeValue = string.Empty;
            unicodeLabel = string.Empty;
            unicodeComment = string.Empty;
            // Reads the entire stream into memory so that ReadData can parse it from offset 0.
            byte[] array = new byte[A_0.Length];
            A_0.Read(array, 0, array.Length);
            this.ReadData(array, 0);
        }

        internal SpreadsheetStringRecord()
        {
            header = new StreamHeader();

            primaryName = RecordTableEnumerator.Decode(string.Empty, 19);
            tertiaryName = string.Empty;
            secondaryName = string.Empty;
            signature = 1907505652;
            unicodeValue = string.Empty;
            unicodeLabel = string.Empty;
            unicodeComment = string.Empty;
        }

        #region Properties

        internal override int Size
        {
            get
            {
                // A record that was never parsed reports 93; after ReadData, Size is the length of
                // the parsed buffer.
                if (totalLength == 0)
                {
                    totalLength = 93;
                }
                return totalLength;
            }
        }

        internal string PrimaryName
        {
            get
            {
                return primaryName;
            }
        }

        internal string SecondaryName
        {
            get
            {
                return secondaryName;
            }
        }

        #endregion

        #region Public Methods

        internal override void ReadData(byte[] A_0, int A_1)
        {
            // Takes the length of the whole buffer, whatever the starting offset A_1 is.
            totalLength = A_0.Length;
            int num = 0;
            uint lengthMarker;

            ASCIIEncoding ascii = new ASCIIEncoding();
            UnicodeEncoding encoding = new UnicodeEncoding();

            header = new StreamHeader();
            header.LoadHeader(A_0, A_1);
            // A_1 is passed by value, so advancing it here leaves the caller's offset unchanged.
            A_1 += header.Size;

            // The helper reads a 32-bit length and advances A_1. A length of zero or less keeps
            // primaryName at its earlier value, which is empty after the stream constructor.
            num = RecordReaderBase.ReadInt32(A_0, ref A_1);
            if (num > 0)
            {
                CheckLength(A_0, A_1, num);
                primaryName = ascii.GetString(RecordReaderBase.ReadBytes(A_0, num, ref A_1));
            }

            lengthMarker = RecordReaderBase.ReadUInt32(A_0, ref A_1);
            if (num > 0)
            {
                // The marker is checked only when primaryName had a positive length. 0xFFFFFFFF
                // and 0xFFFFFFFE make the next four bytes replace primaryName, markers above 400
                // are rejected, and any other marker reads nothing further.
                if (lengthMarker == uint.MaxValue || lengthMarker == 0xFFFFFFFE)
                {
                    primaryName = ascii.GetString(RecordReaderBase.ReadBytes(A_0, 4, ref A_1));
                }
                else if (lengthMarker > 400)
                {
                    throw new InvalidDataException(RecordTableEnumerator.Decode(string.Empty, 15));
                }
            }

            num = RecordReaderBase.ReadInt32(A_0, ref A_1);
            // Only lengths from 1 to 40 are read. For any other length the offset stays where it
            // is, and the next field is read from that point.
            if (num > 0 && num <= 40)
            {
                CheckLength(A_0, A_1, num);
                secondaryName = ascii.GetString(RecordReaderBase.ReadBytes(A_0, num, ref A_1));
            }

            signature = RecordReaderBase.ReadUInt32(A_0, ref A_1);
            // On a mismatch the read value stays in signature and the Unicode fields keep their
            // defaults.
            if (signature != 1907505652)
            {
                return;
            }

            num = RecordReaderBase.ReadInt32(A_0, ref A_1);
            if (num > 0)
            {
                CheckLength(A_0, A_1, num);
                // UnicodeEncoding is UTF-16 little-endian, so num counts bytes at two per
                // character: a length of 8 gives four characters.
                unicodeValue = encoding.GetString(RecordReaderBase.ReadBytes(A_0, num, ref A_1));
            }

            lengthMarker = RecordReaderBase.ReadUInt32(A_0, ref A_1);
            // Unlike the first marker, this one is checked whenever it is non-zero.
            if (lengthMarker != 0)
            {
                if (lengthMarker == uint.MaxValue || lengthMarker == 0xFFFFFFFE)
                {
                    unicodeLabel = encoding.GetString(RecordReaderBase.ReadBytes(A_0, 4, ref A_1));
                }
                else if (lengthMarker > 400)
                {
                    throw new InvalidDataException(RecordTableEnumerator.Decode(string.Empty, 15));
                }
            }

            num = RecordReaderBase.ReadInt32(A_0, ref A_1);
            if (num > 0 && num <= 40)
            {
                CheckLength(A_0, A_1, num);
                unicodeComment = encoding.GetString(RecordReaderBase.ReadBytes(A_0, num, ref A_1));
            }
        }

        /// <summary>
        /// The header is never null here, because both constructors and ReadData assign it. Fields
        /// are written in the order header, primary, tertiary, secondary, then four 4-byte zero
        /// blocks.
        /// </summary>
        internal void Write(OutputStream A_0)
        {
            header.Write(A_0);
            Write(A_0, primaryName);
            Write(A_0, tertiaryName);
            Write(A_0, secondaryName);
            Write(A_0, 4);
            Write(A_0, 4);
            Write(A_0, 4);
            Write(A_0, 4);
        }

        #endregion

        #region Private Methods

        private static void CheckLength(byte[] A_0, int A_1, int A_2)
        {
            // Comparing A_2 with the remaining bytes avoids overflow in A_1 + A_2. Example: a
            // 50-byte buffer at offset 40 allows 10 bytes, so a count of 11 throws.
            if (A_1 < 0 || A_1 > A_0.Length || A_2 > A_0.Length - A_1)
            {
                throw new InvalidDataException(RecordTableEnumerator.Decode(string.Empty, 15));
            }
        }

        private void Write(OutputStream A_0, int A_1)
        {
            // Writes A_1 zero bytes.
            byte[] bytes = new byte[A_1];
            A_0.Write(bytes, 0, A_1);
        }


        private void Write(OutputStream A_0, string A_1)
        {
            byte[] prefix = new byte[4];
            ASCIIEncoding encoding = new ASCIIEncoding();
            int num = 0;

            // ASCIIEncoding replaces non-ASCII characters with '?'. The prefix holds the byte
            // count, so an empty string writes only a 4-byte zero-length prefix.
            byte[] bytes = encoding.GetBytes(A_1);
            RecordReaderBase.WriteInt32(prefix, ref num, bytes.Length);
            A_0.Write(prefix, 0, prefix.Length);

            if (bytes.Length > 0)
            {
                A_0.Write(bytes, 0, bytes.Length);
            }
        }

        #endregion

        private partial class StreamHeader : RecordReaderBase
        {
            #region Constractors

            /// <summary>
            /// Defaults match the marker and version that CalculateSize writes, with an all-zero
            /// class id.
            /// </summary>
            internal StreamHeader()
            {
                marker = -131071;
                version = 0x0A03;
                classId = new byte[20];
            }
            #endregion

            #region Properties
            internal override int Size
            {
                get
                {
                    // 28 bytes are 4 for the marker, 4 for the version and 20 for the class id.
                    return 28;
                }
            }
            #endregion

            #region Public Methods

            internal override void LoadHeader(byte[] A_0, int A_1)
            {
                // Reads 28 bytes at A_1 without checking the marker or version values.
                marker = RecordReaderBase.ReadInt32(A_0, ref A_1);
                version = RecordReaderBase.ReadInt32(A_0, ref A_1);
                classId = RecordReaderBase.ReadBytes(A_0, 20, ref A_1);
            }

            internal override int CalculateSize(byte[] A_0, int A_1)
            {
                // Writes the default header into A_0 at A_1. It also stores the fixed class id on
                // this instance and returns the offset just past the written bytes.
                RecordReaderBase.WriteInt32(A_0, ref A_1, -131071);
                RecordReaderBase.WriteInt32(A_0, ref A_1, 0x0A03);
                classId = new byte[] { (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF,
                    (byte)0x65, (byte)0xca, (byte)0x01, (byte)0xb8,
                    (byte)0xfc, (byte)0xa1, (byte)0xd0, (byte)0x11,
                    (byte)0x85, (byte)0xad, (byte)0x44, (byte)0x45,
                    (byte)0x53, (byte)0x54, (byte)0x00, (byte)0x00};

                RecordReaderBase.WriteBytes(A_0, ref A_1, classId);
                return A_1;
            }

            internal void Write(OutputStream A_0)
            {
                // BitConverter uses the machine's byte order.
                byte[] bytes = BitConverter.GetBytes(marker);
                A_0.Write(bytes, 0, 4);

                bytes = BitConverter.GetBytes(version);
                A_0.Write(bytes, 0, 4);

                if (classId == null)
                {
                    // A null class id is written as 20 zero bytes, so the header is always 28
                    // bytes long.
                    A_0.Write(new byte[20], 0, 20);
                }
                else
                {
                    A_0.Write(classId, 0, 20);
                }
            }
            #endregion
        }


    }
}
