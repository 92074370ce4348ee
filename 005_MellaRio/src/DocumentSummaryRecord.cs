/*
 * Reads and writes a summary record made of a fixed 28-byte stream header, then length-prefixed
 * ASCII title and author strings and, if a fixed signature value follows, a second set of UTF-16
 * strings. Deserialize parses the header, moves the offset past it, then reads each field in turn
 * through base-class helpers that advance the offset by ref. Serialize writes the header, three
 * ASCII strings with 4-byte length prefixes, and sixteen zero bytes. Both constructors first set
 * every string to empty and the signature to its expected value.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Windows.Forms;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.OLE;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.IO;
using Spire.License;

internal partial class DocumentSummaryRecord : spr4285
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override int __n5feceb66ffc86f38d952786c()
	{
		// Deserialize sets this to the input array's length, so 93 is used only when nothing has
		// been parsed.
		if (this.dataLength == 0)
		{
			this.dataLength = 93;
		}
		return this.dataLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Title()
	{
		return this.title;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Author()
	{
		return this.author;
	}

	internal DocumentSummaryRecord(spr1409 A_0)
	{
		this.title = string.Empty;
		this.subject = string.Empty;
		this.author = string.Empty;
		this.signature = 1907505652u;
		this.titleUnicode = string.Empty;
		this.subjectUnicode = string.Empty;
		this.authorUnicode = string.Empty;
		// The whole stream is read in one Read call into an array of exactly A_0.Length bytes,
		// which is then parsed from offset 0.
		byte[] array = new byte[A_0.Length];
		A_0.Read(array, 0, array.Length);
		this.Deserialize(array, 0);
	}

	internal DocumentSummaryRecord()
	{
		this.title = string.Empty;
		this.subject = string.Empty;
		this.author = string.Empty;
		this.signature = 1907505652u;
		this.titleUnicode = string.Empty;
		this.subjectUnicode = string.Empty;
		this.authorUnicode = string.Empty;
		int num = 6;
		this.header = new DocumentSummaryRecord.StreamHeader();
		this.title = RecordTableEnumerator.b("rYa\u0015Ḩ1J2", num);
	}

	internal override void Deserialize(byte[] A_0, int A_1)
	{
		uint num = 0u;
		int num2 = 2;
		this.dataLength = A_0.Length;
		int num3 = 0;
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		this.header = new DocumentSummaryRecord.StreamHeader();
		this.header.Deserialize(A_0, A_1);
		// The header is always 28 bytes, so the string fields start at A_1 + 28.
		A_1 += this.header.__n5feceb66ffc86f38d952786c();
		// Each string is stored as a length followed by that many bytes; a length of zero or less
		// leaves the field empty and reads no bytes.
		num3 = spr4285.kvw(A_0, ref A_1);
		if (num3 > 0)
		{
			byte[] bytes = spr4285.__n5feceb66ffc86f38d952786c(A_0, num3, ref A_1);
			this.title = aSCIIEncoding.GetString(bytes);
		}
		num = spr4285.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
		if (num3 > 0)
		{
			// The values uint.MaxValue and 0xFFFFFFFE cause a 4-byte read; any other value above
			// 400 aborts parsing with InvalidDataException.
			if (num == uint.MaxValue || num == 4294967294u)
			{
				byte[] bytes2 = spr4285.__n5feceb66ffc86f38d952786c(A_0, 4, ref A_1);
				this.title = aSCIIEncoding.GetString(bytes2);
			}
			else if (num > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("5GAr\u000f뼬\uacee㨮\ue057ŤȜ", num2));
			}
		}
		num3 = spr4285.kvw(A_0, ref A_1);
		// Only lengths from 1 to 40 are read; any other length leaves author empty and the offset
		// unchanged, so the next read starts right after the length prefix.
		if (num3 > 0 && num3 <= 40)
		{
			byte[] bytes3 = spr4285.__n5feceb66ffc86f38d952786c(A_0, num3, ref A_1);
			this.author = aSCIIEncoding.GetString(bytes3);
		}
		this.signature = spr4285.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
		// Without the expected signature, parsing stops here and all three Unicode fields stay
		// empty.
		if (this.signature != 1907505652u)
		{
			return;
		}
		num3 = spr4285.kvw(A_0, ref A_1);
		if (num3 > 0)
		{
			byte[] bytes4 = spr4285.__n5feceb66ffc86f38d952786c(A_0, num3, ref A_1);
			// UnicodeEncoding is UTF-16 little-endian, so a length of 6 gives three characters.
			this.titleUnicode = unicodeEncoding.GetString(bytes4);
		}
		num = spr4285.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
		if (num > 0u)
		{
			if (num == uint.MaxValue || num == 4294967294u)
			{
				byte[] bytes5 = spr4285.__n5feceb66ffc86f38d952786c(A_0, 4, ref A_1);
				this.subjectUnicode = unicodeEncoding.GetString(bytes5);
			}
			else if (num > 400u)
			{
				throw new InvalidDataException(RecordTableEnumerator.b("5GAr\u000f뼬\uacee㨮\ue057ŤȜ", num2));
			}
		}
		num3 = spr4285.kvw(A_0, ref A_1);
		if (num3 > 0 && num3 <= 40)
		{
			byte[] bytes6 = spr4285.__n5feceb66ffc86f38d952786c(A_0, num3, ref A_1);
			this.authorUnicode = unicodeEncoding.GetString(bytes6);
		}
	}

	internal override int __n5feceb66ffc86f38d952786c(byte[] A_0, int A_1)
	{
		int num = 16;
		throw new NotImplementedException(RecordTableEnumerator.b("-OMl\u0016뼮\ua8c3㨛\ue057Ẹ", num));
	}

	internal void Serialize(spr5825 A_0)
	{
		// Example: title "ab" with empty subject and author gives 28 + (4 + 2) + 4 + 4 + 16 = 58
		// bytes.
		this.header.Serialize(A_0);
		this.WriteString(A_0, this.title);
		this.WriteString(A_0, this.subject);
		this.WriteString(A_0, this.author);
		int num = 4;
		this.WriteZeros(A_0, num);
		this.WriteZeros(A_0, num);
		this.WriteZeros(A_0, num);
		this.WriteZeros(A_0, num);
	}

	private void WriteZeros(spr5825 A_0, int A_1)
	{
		byte[] array = new byte[A_1];
		A_0.Write(array, 0, A_1);
	}

	private void WriteString(spr5825 A_0, string A_1)
	{
		byte[] array = new byte[4];
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		int num = 0;
		byte[] array2 = aSCIIEncoding.GetBytes(A_1);
		// Only the 4-byte prefix is written for an empty string.
		spr4285.__n5feceb66ffc86f38d952786c(array, ref num, array2.Length);
		A_0.Write(array, 0, array.Length);
		if (array2.Length > 0)
		{
			A_0.Write(array2, 0, array2.Length);
		}
	}

	private partial class StreamHeader : spr4285
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal override int __n5feceb66ffc86f38d952786c()
		{
			// Two 4-byte integers plus a 20-byte class id.
			return 28;
		}

		internal StreamHeader()
		{
			this.formatVersion = -131071;
			this.revision = 2563;
			this.classId = new byte[20];
		}

		internal override void Deserialize(byte[] A_0, int A_1)
		{
			this.formatVersion = spr4285.kvw(A_0, ref A_1);
			this.revision = spr4285.kvw(A_0, ref A_1);
			this.classId = spr4285.__n5feceb66ffc86f38d952786c(A_0, 20, ref A_1);
		}

		internal override int __n5feceb66ffc86f38d952786c(byte[] A_0, int A_1)
		{
			// Writes into a byte array starting at A_1 and returns the offset just past the class
			// id; it also replaces classId with the fixed bytes below.
			spr4285.__n5feceb66ffc86f38d952786c(A_0, ref A_1, -131071);
			spr4285.__n5feceb66ffc86f38d952786c(A_0, ref A_1, 2563);
			this.classId = new byte[]
			{
				byte.MaxValue,
				byte.MaxValue,
				byte.MaxValue,
				byte.MaxValue,
				101,
				202,
				1,
				184,
				252,
				161,
				208,
				17,
				133,
				173,
				68,
				69,
				83,
				84,
				0,
				0
			};
			spr4285.__n5feceb66ffc86f38d952786c(A_0, ref A_1, this.classId);
			return A_1;
		}

		internal void Serialize(spr5825 A_0)
		{
			// BitConverter uses the machine's byte order, which is little-endian on common
			// platforms.
			byte[] bytes = BitConverter.GetBytes(this.formatVersion);
			A_0.Write(bytes, 0, 4);
			bytes = BitConverter.GetBytes(this.revision);
			A_0.Write(bytes, 0, 4);
			// A null classId is written as 20 zero bytes, so the header stays 28 bytes long.
			if (this.classId == null)
			{
				A_0.Write(new byte[20], 0, 20);
				return;
			}
			A_0.Write(this.classId, 0, 20);
		}
	}
}
