/*
 * Reads fixed-size integers, doubles, single bytes and whole buffers from an in-memory stream, and
 * sets a sticky end flag when certain reads come up short, so every later read throws. The seek
 * methods move the same stream. A second record type fills a byte buffer whose size comes from a
 * string's length.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;

internal partial class BinaryRecordReader
{
	internal MemoryStream baseStream;

	/// <summary>
	/// Once set, this flag is never cleared here, not even by a seek, so the reader stays unusable.
	/// </summary>
	private bool endReached;

	internal bool IsStarted()
	{
		return this.endReached;
	}

	internal BinaryRecordReader(MemoryStream A_0)
	{
		this.baseStream = A_0;
	}

	/// <summary>
	/// Returns the byte count actually read. A short read still leaves the partial data in the
	/// buffer but sets the end flag.
	/// </summary>
	internal int ReadInto(byte[] A_0)
	{
		if (this.endReached)
		{
			throw new Exception(RecordTableEnumerator.b("뽢뵤뺦롨밪", 0));
		}
		int result = this.baseStream.Read(A_0, 0, A_0.Length);
		if (result < A_0.Length)
		{
			this.endReached = true;
		}
		return result;
	}

	internal int ReadInt32()
	{
		if (this.endReached)
		{
			throw new Exception(RecordTableEnumerator.b("먢밤돦", 15));
		}
		byte[] a = new byte[4];
		int num2 = this.baseStream.Read(a, 0, 4);
		// On a short read the unread tail of the four-byte buffer stays zero, and the value is
		// still returned.
		if (num2 < 4)
		{
			this.endReached = true;
		}
		return BitConverter.ToInt32(a, 0);
	}

	internal uint ReadUInt32()
	{
		if (this.endReached)
		{
			throw new Exception(RecordTableEnumerator.b("잢읤읦", 13));
		}
		byte[] a = new byte[4];
		int num2 = this.baseStream.Read(a, 0, 4);
		if (num2 < 4)
		{
			this.endReached = true;
		}
		return BitConverter.ToUInt32(a, 0);
	}

	internal double ReadDouble()
	{
		if (this.endReached)
		{
			throw new Exception(RecordTableEnumerator.b("텢텤", 4));
		}
		byte[] a = new byte[8];
		int num2 = this.baseStream.Read(a, 0, 8);
		// Unlike the integer readers, a short read here throws instead of setting the end flag.
		if (num2 < 8)
		{
			throw new Exception(RecordTableEnumerator.b("텢텤", 4));
		}
		return BitConverter.ToDouble(a, 0);
	}

	internal byte ReadByteValue()
	{
		if (this.endReached)
		{
			throw new Exception(RecordTableEnumerator.b("젘졜", 9));
		}
		int result = this.baseStream.ReadByte();
		if (result < 0)
		{
			throw new Exception(RecordTableEnumerator.b("젘졜", 9));
		}
		return (byte)result;
	}

	/// <summary>
	/// The caller's buffer must hold at least two bytes, and its first two are overwritten.
	/// </summary>
	internal ushort ReadUInt16(byte[] A_0)
	{
		if (this.endReached)
		{
			throw new Exception(RecordTableEnumerator.b("푤풦", 14));
		}
		int num2 = this.baseStream.Read(A_0, 0, 2);
		if (num2 < 2)
		{
			this.endReached = true;
		}
		return BitConverter.ToUInt16(A_0, 0);
	}

	internal void SeekAbsolute(int A_0)
	{
		this.baseStream.Seek((long)A_0, SeekOrigin.Begin);
	}

	internal void SeekRelative(int A_0)
	{
		this.baseStream.Seek((long)A_0, SeekOrigin.Current);
	}

	internal long Position()
	{
		return this.baseStream.Position;
	}
}

internal class StringRecord4 : BiffRecordBase
{
	internal StringRecord4(string A_0)
	{
		this.hsc = 550;
		// The buffer is four bytes plus two per character, so "ab" gives an eight-byte buffer.
		this.hsb = new byte[4 + A_0.Length * 2];
		int num = 0;
		BinaryHelper2.avfw(this.hsb, ref num, A_0);
	}
}
