/*
 * Wraps another stream so bytes pass through an XorCipher in one direction, chosen at construction
 * by TransformMode. Read takes up to count bytes from the base stream, decrypts them and copies
 * them into the caller's buffer. Write encrypts the caller's bytes and writes the whole result to
 * the base stream. The wrapper cannot seek and does not report its length or position.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Collections;
using Spire.License;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Drawings;

class CodecStream: System.IO.Stream
		{
			private XorCipher cipher;
			private System.IO.Stream baseStream;
			private TransformMode mode;

			public CodecStream(System.IO.Stream stream, XorCipher cipher, TransformMode mode)
			{
				this.cipher = cipher;
				this.baseStream = stream;
				this.mode = mode;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int num;
				byte[] buffer2;
				int num2;
				if (TransformMode.Write == this.mode)
				{
					throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x23ed1\x3c33ꯘ豆", 11));
				}
				if (buffer == null)
				{
					throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x23ed1\x3c33ꯘ豆", 11));
				}
				// Reads into a fresh count-byte array so the cipher sees the data from index 0;
				// the base stream may return fewer bytes than asked.
				byte[] data = new byte[count];
				num = this.baseStream.Read(data, 0, count);
				buffer2 = this.cipher.Decrypt(data, num);
				// Only num bytes are copied. At the end of the base stream num is 0, so the
				// caller's buffer is left untouched and 0 is returned.
				for (num2 = 0; num2 < num; num2++)
				{
					buffer[offset + num2] = buffer2[num2];
				}
				return num;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				byte[] data;
				if (TransformMode.Read == this.mode)
				{
					throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䃲敤椶㑸䝺噼簾筀畂剄卆䉈告∌", 0x10));
				}
				if (buffer == null)
				{
					throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䃲敤椶㑸䝺噼簾筀畂剄卆䉈告∌", 0x10));
				}
				if (count == 0)
				{
					return;
				}
				// With offset 0 the caller's array goes to the cipher as is, together with count.
				// Otherwise the count bytes from offset are copied out first, so offset 4 and
				// count 3 put buffer[4..6] into a new 3-byte array.
				if (offset == 0)
				{
					data = buffer;
				}
				else
				{
					data = new byte[count];
					for (int i = 0; i < count; i++)
					{
						data[i] = buffer[offset + i];
					}
				}
				byte[] buffer3 = this.cipher.Encrypt(data, count);
				// The whole encrypted array is written, whatever its length compared with count.
				this.baseStream.Write(buffer3, 0, buffer3.Length);
			}

			public override bool CanRead
			{
				get
				{
					return (TransformMode.Read == this.mode);
				}
			}

			public override bool CanSeek
			{
				get
				{
					return false;
				}
			}

			public override bool CanWrite
			{
				get
				{
					return (TransformMode.Write == this.mode);
				}
			}

			/// <summary>
			/// Does nothing and does not call Flush on the base stream.
			/// </summary>
			public override void Flush()
			{
			}

			public override long Length
			{
				get
				{
					throw new NotSupportedException();
				}
			}

			public override long Position
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}

		}
