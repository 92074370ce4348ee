/*
 * Reads and writes a binary header record made of a fixed 28-byte HeaderBlock followed by
 * length-prefixed strings. Parsing walks one buffer with a shared position and reads ASCII strings
 * first. A further run of Unicode strings is read only when a reserved 4-byte value matches the
 * constant set in both constructors. Write emits the block, three ASCII strings and 16 zero bytes,
 * so the Unicode fields are not written back.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;



	internal class DocumentHeader : BinaryRecord
	{
		/// <summary>
		/// Sizes a buffer to the stream's Length and passes it to the base ReadHeader at offset 0.
		/// Fields start empty, so any part the parse skips stays an empty string.
		/// </summary>
		internal DocumentHeader(SourceStream stream)
		{
			m_sWriterComputerName = string.Empty;
			m_ObjectID = string.Empty;
			m_bstrClassName = string.Empty;
			m_BaseReserved = 1907505652u;
			m_VendorName = string.Empty;
			m_sReaderComputerName = string.Empty;
			m_Product = string.Empty;
			byte[] buffer = new byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			base.ReadHeader(buffer, 0);
		}

		/// <summary>
		/// The HeaderBlock must exist here because Write calls it without a null check.
		/// </summary>
		internal DocumentHeader()
		{
			m_sWriterComputerName = string.Empty;
			m_ObjectID = string.Empty;
			m_bstrClassName = string.Empty;
			m_BaseReserved = 1907505652u;
			m_VendorName = string.Empty;
			m_sReaderComputerName = string.Empty;
			m_Product = string.Empty;
			m_streamIdentifier1 = new DocumentHeader.HeaderBlock();
			m_sWriterComputerName = RecordTableEnumerator.b("", 8);
		}

		/// <summary>
		/// Every read advances iCurrentPosition, so the fields must be read in exactly this order.
		/// </summary>
		internal override void ParseFields(byte[] buffer, int iCurrentPosition)
		{
			m_size = buffer.Length;
			int length = 0;
			Encoding aSCIIEncoding = new ASCIIEncoding();
			Encoding unicodeEncoding = new UnicodeEncoding();
			m_streamIdentifier1 = new DocumentHeader.HeaderBlock();
			m_streamIdentifier1.ReadHeader(buffer, iCurrentPosition);
			// Advances by the block's fixed reported size of 28, not by any length stored in the
			// block.
			iCurrentPosition += m_streamIdentifier1.__n5feceb66ffc86f38d952786c();
			length = BinaryRecord.jmg(buffer, ref iCurrentPosition);
			if (length > 0)
			{
				byte[] bytes = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, length, ref iCurrentPosition);
				m_sWriterComputerName = aSCIIEncoding.GetString(bytes);
			}
			// The marker is always consumed but is checked only when the first string was
			// non-empty. uint.MaxValue or 4294967294 replaces the string with the next 4 bytes,
			// and other values above 400 reject the data.
			uint marker = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, ref iCurrentPosition);
			if (length > 0)
			{
				if (marker == uint.MaxValue || marker == 4294967294u)
				{
					byte[] bytes2 = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, 4, ref iCurrentPosition);
					m_sWriterComputerName = aSCIIEncoding.GetString(bytes2);
				}
				else if (marker > 400u)
				{
					throw new InvalidDataException(RecordTableEnumerator.b("", 17));
				}
			}
			length = BinaryRecord.jmg(buffer, ref iCurrentPosition);
			// When the length is outside 1..40, no bytes are consumed, so the next read starts
			// right after the length field.
			if (length > 0 && length <= 40)
			{
				byte[] bytes3 = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, length, ref iCurrentPosition);
				m_bstrClassName = aSCIIEncoding.GetString(bytes3);
			}
			m_BaseReserved = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, ref iCurrentPosition);
			// Any other value stops parsing here, which leaves the vendor, reader and product
			// fields empty.
			if (m_BaseReserved != 1907505652u)
			{
				return;
			}
			length = BinaryRecord.jmg(buffer, ref iCurrentPosition);
			if (length > 0)
			{
				byte[] bytes4 = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, length, ref iCurrentPosition);
				m_VendorName = unicodeEncoding.GetString(bytes4);
			}
			marker = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, ref iCurrentPosition);
			// The same marker rule as above, but it applies whenever the marker is non-zero. The 4
			// bytes decode as UTF-16, which gives two characters.
			if (marker != 0u)
			{
				if (marker == uint.MaxValue || marker == 4294967294u)
				{
					byte[] bytes5 = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, 4, ref iCurrentPosition);
					m_sReaderComputerName = unicodeEncoding.GetString(bytes5);
				}
				else if (marker > 400u)
				{
					throw new InvalidDataException(RecordTableEnumerator.b("", 17));
				}
			}
			length = BinaryRecord.jmg(buffer, ref iCurrentPosition);
			if (length > 0 && length <= 40)
			{
				byte[] bytes6 = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, length, ref iCurrentPosition);
				m_Product = unicodeEncoding.GetString(bytes6);
			}
		}

		internal void Write(TargetStream stream)
		{
			// Example: a one-character title and class name with an empty object ID give 28 + 5 +
			// 4 + 5 + 16 = 58 bytes.
			int fieldSize = 4;

			m_streamIdentifier1.Write(stream);
			this.WriteString(stream, m_sWriterComputerName);
			this.WriteString(stream, m_ObjectID);
			this.WriteString(stream, m_bstrClassName);
			this.WriteZeros(stream, fieldSize);
			this.WriteZeros(stream, fieldSize);
			this.WriteZeros(stream, fieldSize);
			this.WriteZeros(stream, fieldSize);
		}

		private void WriteZeros(TargetStream stream, int count)
		{
			byte[] buffer = new byte[count];
			stream.Write(buffer, 0, count);
		}

		/// <summary>
		/// Writes the ASCII byte count as a 4-byte prefix, then the bytes. An empty string yields
		/// only the prefix, and non-ASCII characters become '?'.
		/// </summary>
		private void WriteString(TargetStream stream, string value)
		{
			byte[] buffer = new byte[4];
			ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
			int num = 0;
			byte[] bytes = aSCIIEncoding.GetBytes(value);
			BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, ref num, bytes.Length);
			stream.Write(buffer, 0, buffer.Length);
			if (bytes.Length > 0)
			{
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		/// <summary>
		/// Returns the last parsed buffer length, or 93 if none has been parsed. The fallback is
		/// stored, so later calls also return 93.
		/// </summary>
		internal override int __n5feceb66ffc86f38d952786c()
		{
			if (m_size == 0)
			{
				m_size = 93;
			}
			return m_size;
		}

		internal string GetTitle()
		{
			return m_sWriterComputerName;
		}

		internal string GetManager()
		{
			return m_bstrClassName;
		}

		private int m_size;

		private string m_sWriterComputerName;

		private string m_ObjectID;

		private string m_bstrClassName;

		/// <summary>
		/// Decides whether ParseFields goes on to read the Unicode fields.
		/// </summary>
		private uint m_BaseReserved;

		private string m_sReaderComputerName;

		private string m_VendorName;

		private string m_Product;

		private DocumentHeader.HeaderBlock m_streamIdentifier1;

		/// <summary>
		/// Two 4-byte integers and a 20-byte array, which make the 28 bytes it reports.
		/// </summary>
		private class HeaderBlock : BinaryRecord
		{
			internal override int __n5feceb66ffc86f38d952786c()
			{
					return 28;
			}

			internal HeaderBlock()
			{
				m_sizeOfThisRecord = -131071;
				m_numCryptoAPIProvider = 2563;
				m_ProviderTypeGUID = new byte[20];
			}

			/// <summary>
			/// The offset is a local copy, so the caller must skip the block itself.
			/// </summary>
			internal override void ReadHeader(byte[] buffer, int offset)
			{
				m_sizeOfThisRecord = BinaryRecord.jmg(buffer, ref offset);
				m_numCryptoAPIProvider = BinaryRecord.jmg(buffer, ref offset);
				m_ProviderTypeGUID = BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, 20, ref offset);
			}

			/// <summary>
			/// Writes fixed constants instead of the stored integers, replaces the stored array
			/// with a fixed table, and returns the advanced offset.
			/// </summary>
			internal override int __n5feceb66ffc86f38d952786c(byte[] buffer, int offset)
			{
				BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, ref offset, -131071);
				BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, ref offset, 2563);

                m_ProviderTypeGUID = new byte[] { 255, 255, 255, 255, 0x65, 0xca, 0x01, 0xb8, 0xfc, 0xa1, 0xd0, 0x11, 0x85, 0xad, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 };
                BinaryRecord.__n5feceb66ffc86f38d952786c(buffer, ref offset, m_ProviderTypeGUID);
				return offset;
			}

			/// <summary>
			/// BitConverter uses the machine's byte order. A null array becomes 20 zero bytes, so
			/// the block stays 28 bytes long.
			/// </summary>
			internal void Write(TargetStream stream)
			{
				byte[] bytes = BitConverter.GetBytes(m_sizeOfThisRecord);
				stream.Write(bytes, 0, 4);
				bytes = BitConverter.GetBytes(m_numCryptoAPIProvider);
				stream.Write(bytes, 0, 4);
				if (m_ProviderTypeGUID != null)
				{
					stream.Write(m_ProviderTypeGUID, 0, 20);
					return;
				}
				stream.Write(new byte[20], 0, 20);
			}

			private int m_sizeOfThisRecord;

			private int m_numCryptoAPIProvider;

			private byte[] m_ProviderTypeGUID;
		}
	}
