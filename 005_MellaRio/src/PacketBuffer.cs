/*
 * Keeps a growable byte array with separate read and write cursors, turns values into
 * little-endian fields, UTF-16 strings, tagged records and 7-bit variable-length integers, and
 * reads them back. Writes go through WriteLittleEndian or WriteBytesAt, which grow the array
 * through EnsureCapacity. Most reads return zero or an empty value when data runs short, but
 * ReadBytes, ReadBytesAt and the eight-byte reads built on ReadBytes throw. Lengths not yet known
 * are left as four-byte holes and filled later by PatchOffset, EndLengthPrefix or EndTaggedBlock,
 * each paired with its own reserving call. SetHeader puts the body after a reserved header area
 * that WriteHeaderEntry and WriteFooter fill, and LoadChecked checks that header on input and
 * unmasks the bytes after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Capacity is the allocated array size, not the amount of data held; the read and write cursors
/// move independently except where SetPosition, AllocateSegment, LoadData or ValidateHeader set
/// both.
/// </summary>
internal class PacketBuffer : IDisposable
{
	public Workbook2 Owner()
	{
		return this.owner;
	}

	internal object Context()
	{
		return this.context;
	}

	internal void Context(object value)
	{
		this.context = value;
	}

	/// <summary>
	/// Starts a fresh 1000-byte array with the write cursor at zero; the read cursor is left where
	/// it was.
	/// </summary>
	internal void Initialize()
	{
		this.writePosition = 0L;
		this.capacity = 1000L;
		this.buffer = new byte[this.capacity];
	}

	/// <summary>
	/// Neither constructor allocates the array, so Initialize, SetHeader, LoadData or LoadArray
	/// must run before any read or write.
	/// </summary>
	internal PacketBuffer()
	{
	}

	internal PacketBuffer(Workbook2 owner)
	{
		this.owner = owner;
	}

	internal string NextToken()
	{
		// Increments first, so the first call returns "1", then "2", and so on.
		this.tokenCounter++;
		return this.tokenCounter.ToString() ?? "";
	}

	/// <summary>
	/// Copies the first length bytes of data into a new array of exactly that size and resets both
	/// cursors to zero; length may not exceed data.Length, or Array.Copy throws.
	/// </summary>
	internal void LoadData(byte[] data, long length)
	{
		this.buffer = new byte[length];
		Array.Copy(data, this.buffer, length);
		this.capacity = length;
		long num = 0L;
		this.readPosition = 0L;
		this.writePosition = num;
	}

	internal void LoadArray(byte[] data)
	{
		this.LoadData(data, (long)data.Length);
	}

	/// <summary>
	/// Writes the tag, then reserves a four-byte slot right after it and returns the slot's offset
	/// for a later PatchOffset.
	/// </summary>
	internal int WriteByteMarker(byte tag)
	{
		this.WriteByte(tag);
		return this.ReserveOffset();
	}

	/// <summary>
	/// Growing first lets SkipWrite's capacity check pass. Example: at offset 40 it returns 40 and
	/// leaves the cursor at 44.
	/// </summary>
	internal int ReserveOffset()
	{
		long num = this.writePosition;
		if (num + 4L >= this.capacity)
		{
			this.EnsureCapacity(4L);
		}
		this.SkipWrite(4L);
		return (int)num;
	}

	/// <summary>
	/// start must be an offset from ReserveOffset. Example: slot at 10 with the cursor at 30 stores
	/// 16, the bytes from 14 to 29, then puts both cursors back at 30.
	/// </summary>
	internal void PatchOffset(long start)
	{
		long num = this.writePosition;
		this.SetPosition(start);
		// The reserved slot holds the byte count written after it as a four-byte value, filling
		// exactly the four bytes reserved by ReserveOffset.
		this.WriteInt32((int)(num - start - 4L));
		this.SetPosition(num);
	}

	internal void SetPosition(long position)
	{
		this.readPosition = (this.writePosition = position);
	}

	/// <summary>
	/// While capacity plus extra is under 2 MiB the new size is twice that sum, otherwise the sum
	/// plus 1 MiB; old bytes are copied over. Example: 1000 + 4 becomes 2008; 3,000,000 + 8 becomes
	/// 4,048,584.
	/// </summary>
	protected void EnsureCapacity(long extra)
	{
		long num = this.capacity + extra;
		if (num < 2097152L)
		{
			num *= 2L;
		}
		else
		{
			num += 1048576L;
		}
		byte[] destinationArray = new byte[num];
		Array.Copy(this.buffer, destinationArray, this.capacity);
		this.buffer = destinationArray;
		this.capacity = num;
	}

	/// <summary>
	/// Writes the low size bytes of value, least significant first, and advances the caller's
	/// variable, so writing through a local leaves writePosition alone. Example: 0x01020304 with
	/// size 4 gives 04 03 02 01.
	/// </summary>
	protected void WriteLittleEndian(ref long position, ulong value, byte size = 8)
	{
		if (position + (long)((ulong)size) >= this.capacity)
		{
			this.EnsureCapacity((long)((ulong)size));
		}
		while (0 < size)
		{
			this.buffer[position++] = (byte)(value & 255UL);
			value >>= 8;
			size -= 1;
		}
	}

	internal void WriteUInt64(ulong value)
	{
		this.WriteLittleEndian(ref this.writePosition, value, 8);
	}

	internal void WriteInt64(long value)
	{
		this.WriteLittleEndian(ref this.writePosition, (ulong)value, 8);
	}

	internal void WriteUInt32(uint value)
	{
		this.WriteLittleEndian(ref this.writePosition, (ulong)value, 4);
	}

	internal void WriteInt32(int value)
	{
		// Casting through uint keeps the two's-complement bits, so -1 becomes FF FF FF FF.
		this.WriteLittleEndian(ref this.writePosition, (ulong)((uint)value), 4);
	}

	internal void WriteTaggedInt32Sized(byte tag, int value)
	{
		this.WriteByte(tag);
		this.WriteInt32(value);
	}

	internal void WriteOptionalInt(byte tag, int? value)
	{
		if (value == null)
		{
			return;
		}
		this.WriteTaggedInt32Sized(tag, value.Value);
	}

	/// <summary>
	/// The tag is followed by a character-count prefix, not a byte count.
	/// </summary>
	internal void WriteTaggedChars(byte tag, char[] chars)
	{
		this.WriteByte(tag);
		string @string = new string(chars);
		this.WriteStringWithCharCount(@string);
	}

	internal void WriteUInt16(ushort value)
	{
		this.WriteLittleEndian(ref this.writePosition, (ulong)value, 2);
	}

	internal void WriteInt16(short value)
	{
		this.WriteLittleEndian(ref this.writePosition, (ulong)((ushort)value), 2);
	}

	internal void WriteByte(byte value)
	{
		this.WriteLittleEndian(ref this.writePosition, (ulong)value, 1);
	}

	internal void WriteTaggedPair(byte tag, byte value)
	{
		this.WriteByte(tag);
		this.WriteByte(value);
	}

	/// <summary>
	/// bool.TryParse accepts "true" or "false" in any case with surrounding whitespace; any other
	/// text writes nothing, not even the tag.
	/// </summary>
	internal void WriteTaggedBoolText(byte tag, string text)
	{
		bool flag;
		if (bool.TryParse(text, out flag))
		{
			this.WriteTaggedBool(tag, flag);
		}
	}

	internal void WriteTaggedBool(byte tag, bool value)
	{
		this.WriteByte(tag);
		this.WriteBool(value);
	}

	internal void WriteOptionalBool(byte tag, bool? value)
	{
		if (value != null)
		{
			this.WriteTaggedBool(tag, value.Value);
		}
	}

	internal void WriteBool(bool value)
	{
		byte b;
		if (value)
		{
			b = 1;
		}
		else
		{
			b = 0;
		}
		this.WriteLittleEndian(ref this.writePosition, (ulong)b, 1);
	}

	/// <summary>
	/// Stores value times 100000 as a 32-bit integer, truncated toward zero and clamped to
	/// ±2147483647. Example: 1.5 becomes 150000 and 0.1234567 becomes 12345; ReadScaledDouble
	/// reverses it.
	/// </summary>
	internal void WriteScaledDouble(double value)
	{
		long num = (long)(value * 100000.0);
		if (num > 2147483647L)
		{
			this.WriteInt32(2147483647);
			return;
		}
		if (num < -2147483647L)
		{
			this.WriteInt32(-2147483647);
			return;
		}
		this.WriteInt32((int)num);
	}

	/// <summary>
	/// BitConverter uses the platform's byte order, unlike the explicit little-endian integer
	/// writers; ReadDouble reads it back the same way.
	/// </summary>
	internal void WriteDouble(double value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		if (this.writePosition + (long)bytes.Length >= this.capacity)
		{
			this.EnsureCapacity((long)bytes.Length);
		}
		for (int i = 0; i < bytes.Length; i++)
		{
			this.buffer[this.writePosition++] = bytes[i];
		}
	}

	internal void WriteTaggedString(byte tag, string text)
	{
		this.WriteByte(tag);
		this.WriteString(text);
	}

	/// <summary>
	/// The prefix is the UTF-16 byte count: "ab" writes 4, then four bytes.
	/// </summary>
	internal void WriteString(string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		this.WriteLittleEndian(ref this.writePosition, (ulong)((uint)bytes.Length), 4);
		this.WriteBytesAt(ref this.writePosition, ref bytes);
	}

	/// <summary>
	/// Null and empty text both write nothing, whereas WriteOptionalTaggedUnicode still writes
	/// empty text.
	/// </summary>
	internal void WriteOptionalTaggedString(byte tag, string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			this.WriteTaggedString(tag, text);
		}
	}

	/// <summary>
	/// The prefix is the UTF-16 code-unit count, half the byte count: "ab" writes 2, then four
	/// bytes. ReadSizedString reads this form.
	/// </summary>
	internal void WriteStringWithCharCount(string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		this.WriteLittleEndian(ref this.writePosition, (ulong)((uint)bytes.Length / 2U), 4);
		this.WriteBytesAt(ref this.writePosition, ref bytes);
	}

	/// <summary>
	/// The prefix is twice the UTF-16 byte count: "ab" writes 8, then four bytes.
	/// </summary>
	internal void WriteStringWithByteCount(string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		this.WriteLittleEndian(ref this.writePosition, (ulong)((uint)bytes.Length * 2U), 4);
		this.WriteBytesAt(ref this.writePosition, ref bytes);
	}

	/// <summary>
	/// No length prefix, so the reader must already know the length.
	/// </summary>
	internal void WriteUnicodeBytes(string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		this.WriteBytesAt(ref this.writePosition, ref bytes);
	}

	/// <summary>
	/// After copying, writePosition is set to the end of the copy even when position was a
	/// different variable.
	/// </summary>
	internal void WriteBytesAt(ref long position, ref byte[] data)
	{
		if (position + (long)data.Length >= this.capacity)
		{
			this.EnsureCapacity((long)data.Length);
		}
		for (int i = 0; i < data.Length; i++)
		{
			this.buffer[position++] = data[i];
		}
		this.writePosition = position;
	}

	/// <summary>
	/// Same copy as WriteBytesAt with the array passed by value; it too moves writePosition to the
	/// end of the copy.
	/// </summary>
	internal void WriteBytesAtCursor(ref long position, byte[] data)
	{
		if (position + (long)data.Length >= this.capacity)
		{
			this.EnsureCapacity((long)data.Length);
		}
		for (int i = 0; i < data.Length; i++)
		{
			this.buffer[position++] = data[i];
		}
		this.writePosition = position;
	}

	/// <summary>
	/// Fills slot n, n being the entries written so far, at header length + 1 + 5n: the kind byte,
	/// then the current write offset as four bytes. Example: with a 20-byte header the third entry
	/// goes at 31. The write cursor does not move.
	/// </summary>
	internal void WriteHeaderEntry(byte kind)
	{
		long num = 1L + (long)this.headerEntryCount * 5L + (long)Encoding.ASCII.GetByteCount(this.header);
		this.WriteLittleEndian(ref num, (ulong)kind, 1);
		this.WriteLittleEndian(ref num, (ulong)((uint)this.writePosition), 4);
		this.headerEntryCount += 1;
	}

	/// <summary>
	/// Writes the header text at offset 0 and the entry count right after it, so call it after the
	/// last WriteHeaderEntry. WriteBytesAt leaves writePosition at the end of the header text.
	/// </summary>
	internal void WriteFooter()
	{
		long num = 0L;
		byte[] bytes = Encoding.ASCII.GetBytes(this.header);
		this.WriteBytesAt(ref num, ref bytes);
		this.WriteLittleEndian(ref num, (ulong)this.headerEntryCount, 1);
	}

	/// <summary>
	/// The body starts 640 bytes past the header text; at one count byte plus five bytes per entry,
	/// 127 entries fit. Example: a 20-byte header gives write offset 660 and a 6600-byte array. Any
	/// existing array is replaced.
	/// </summary>
	internal void SetHeader(string name, ushort version)
	{
		this.header = string.Format("{0}`v{1}`{2}`", name, version, 0);
		this.writePosition = checked(640 + Encoding.ASCII.GetByteCount(this.header));
		this.capacity = checked(10L * this.writePosition);
		this.buffer = new byte[this.capacity];
	}

	/// <summary>
	/// Records the write offset and skips four bytes without growing the array; EndLengthPrefix
	/// fills them, and nested pairs close in reverse order.
	/// </summary>
	internal void BeginLengthPrefix()
	{
		if (this.lengthPrefixStack == null)
		{
			this.lengthPrefixStack = new Stack<uint>();
		}
		this.lengthPrefixStack.Push((uint)this.writePosition);
		this.writePosition += 4L;
	}

	/// <summary>
	/// Pops the latest slot and stores the count of bytes written after it; with no slot open it
	/// does nothing.
	/// </summary>
	internal void EndLengthPrefix()
	{
		if (this.lengthPrefixStack.Count == 0)
		{
			return;
		}
		long num = (long)((ulong)this.lengthPrefixStack.Pop());
		this.WriteLittleEndian(ref num, (ulong)((uint)(this.writePosition - num - 4L)), 4);
	}

	/// <summary>
	/// These "Sized" writers put a four-byte length (1 or 4) before the value; the "WithSize" ones
	/// below put it in one byte.
	/// </summary>
	internal void WriteTaggedByteSized(byte tag, byte value)
	{
		this.WriteByte(tag);
		this.WriteInt32(1);
		this.WriteByte(value);
	}

	internal void WriteTaggedBoolSized(byte tag, bool value)
	{
		this.WriteByte(tag);
		this.WriteInt32(1);
		this.WriteBool(value);
	}

	internal void WriteTaggedIntSized(byte tag, int value)
	{
		this.WriteByte(tag);
		this.WriteInt32(4);
		this.WriteInt32(value);
	}

	internal void WriteTaggedUnicodeString(byte tag, string text)
	{
		this.WriteByte(tag);
		this.WriteString(text);
	}

	internal void WriteOptionalTaggedUnicode(byte tag, string text)
	{
		if (text != null)
		{
			this.WriteByte(tag);
			this.WriteStringWithCharCount(text);
		}
	}

	internal void WriteTaggedByteWithSize(byte tag, byte value)
	{
		this.WriteByte(tag);
		this.WriteByte(1);
		this.WriteByte(value);
	}

	internal void WriteTaggedBoolWithSize(byte tag, bool value)
	{
		this.WriteByte(tag);
		this.WriteByte(1);
		this.WriteBool(value);
	}

	internal void WriteTaggedBoolOnly(byte tag, bool value)
	{
		this.WriteByte(tag);
		this.WriteBool(value);
	}

	internal void WriteTaggedIntWithSize(byte tag, int value)
	{
		this.WriteByte(tag);
		this.WriteByte(4);
		this.WriteInt32(value);
	}

	/// <summary>
	/// Marker 5, then the four-byte scaled form; WriteTaggedDoubleRaw uses the same marker with
	/// eight raw bytes.
	/// </summary>
	internal void WriteTaggedScaledDouble(byte tag, double value)
	{
		this.WriteByte(tag);
		this.WriteByte(5);
		this.WriteScaledDouble(value);
	}

	internal void WriteTaggedDoubleRaw(byte tag, double value)
	{
		this.WriteByte(tag);
		this.WriteByte(5);
		this.WriteDouble(value);
	}

	internal void WriteTaggedInt32(byte tag, int value)
	{
		this.WriteByte(tag);
		this.WriteInt32(value);
	}

	internal void WriteTaggedByte(byte tag, byte value)
	{
		this.WriteByte(tag);
		this.WriteByte(value);
	}

	/// <summary>
	/// Marker 6, then a byte-count string; WriteTaggedCharString uses marker 6 with a
	/// character-count prefix.
	/// </summary>
	internal void WriteTaggedStringSized(byte tag, string text)
	{
		this.WriteByte(tag);
		this.WriteByte(6);
		this.WriteString(text);
	}

	internal void WriteTaggedCharString(byte tag, string text)
	{
		this.WriteByte(tag);
		this.WriteByte(6);
		this.WriteStringWithCharCount(text);
	}

	/// <summary>
	/// Past capacity it returns 1 and leaves the cursor; a position equal to capacity is accepted.
	/// </summary>
	internal int SeekWrite(long position)
	{
		if (position > this.capacity)
		{
			return 1;
		}
		this.writePosition = position;
		return StatusCodes.Success;
	}

	internal int SeekRead(long position)
	{
		if (position > this.capacity)
		{
			return 1;
		}
		this.readPosition = position;
		return StatusCodes.Success;
	}

	/// <summary>
	/// Negative counts give StatusCodes.Failure; otherwise SeekWrite's result passes through.
	/// </summary>
	internal int SkipWrite(long count)
	{
		if (count < 0L)
		{
			return StatusCodes.Failure;
		}
		return this.SeekWrite(this.writePosition + count);
	}

	internal int SkipRead(long count)
	{
		if (count < 0L)
		{
			return StatusCodes.Failure;
		}
		return this.SeekRead(this.readPosition + count);
	}

	/// <summary>
	/// Past the end it returns 0 without moving, so a zero result may mean missing data.
	/// </summary>
	internal byte ReadByte()
	{
		if (this.readPosition >= this.capacity)
		{
			return 0;
		}
		return this.buffer[this.readPosition++];
	}

	internal byte ReadNextByte()
	{
		return this.ReadByte();
	}

	/// <summary>
	/// Only the byte value 1 reads as true; past the end gives false without moving.
	/// </summary>
	internal bool ReadBool()
	{
		if (this.readPosition >= this.capacity)
		{
			return false;
		}
		return this.buffer[this.readPosition++] == 1;
	}

	/// <summary>
	/// Needs two bytes left, else returns 0 without moving; low byte first.
	/// </summary>
	internal ushort ReadUInt16()
	{
		if (this.readPosition + 1L >= this.capacity)
		{
			return 0;
		}
		byte b = this.buffer[this.readPosition++];
		return (ushort)((int)b | (int)this.buffer[this.readPosition++] << 8);
	}

	/// <summary>
	/// Values above 32767 wrap to negatives: 0xFFFF gives -1.
	/// </summary>
	internal short ReadInt16()
	{
		ushort num = this.ReadUInt16();
		checked
		{
			return (short)((num > 32767) ? unchecked((int)num - 65536) : ((int)num));
		}
	}

	/// <summary>
	/// Needs four bytes left, else returns 0 without moving. Example: 04 03 02 01 gives 0x01020304.
	/// </summary>
	internal uint ReadUInt32()
	{
		if (this.readPosition + 3L >= this.capacity)
		{
			return 0U;
		}
		byte b = this.buffer[this.readPosition++];
		int num = (int)b | (int)this.buffer[this.readPosition++] << 8;
		num |= (int)this.buffer[this.readPosition++] << 16;
		return (uint)num | (uint)this.buffer[this.readPosition++] << 24;
	}

	internal int ReadInt32()
	{
		return (int)this.ReadUInt32();
	}

	/// <summary>
	/// Reverses WriteScaledDouble: 150000 gives 1.5.
	/// </summary>
	internal double ReadScaledDouble()
	{
		return 1.0 * (double)this.ReadInt32() / 100000.0;
	}

	/// <summary>
	/// Goes through ReadBytes, so short data throws instead of giving 0; byte order follows
	/// BitConverter.
	/// </summary>
	internal long ReadInt64()
	{
		return BitConverter.ToInt64(this.ReadBytes(8L), 0);
	}

	internal double ReadScaledInt64()
	{
		return 1.0 * (double)this.ReadInt64() / 100000.0;
	}

	internal double ReadDouble()
	{
		return BitConverter.ToDouble(this.ReadBytes(8L), 0);
	}

	/// <summary>
	/// Throws EndOfStreamException for a negative length or one running past capacity; otherwise
	/// copies byte by byte, advancing the read cursor.
	/// </summary>
	internal byte[] ReadBytes(long length)
	{
		if (length < 0L || this.readPosition + length > this.capacity)
		{
			throw new EndOfStreamException("Can't read bytes length of " + length.ToString());
		}
		byte[] array = new byte[length];
		for (int i = 0; i < length; i++)
		{
			array[i] = this.ReadByte();
		}
		return array;
	}

	/// <summary>
	/// Reads from start without moving the cursor there, yet still advances the read cursor by
	/// length.
	/// </summary>
	internal byte[] ReadBytesAt(long start, long length)
	{
		if (start < 0L || length < 0L || start + length > this.capacity)
		{
			throw new EndOfStreamException("Can't read bytes length of " + length.ToString() + " What start at " + start.ToString());
		}
		byte[] array = new byte[length];
		for (int i = 0; i < length; i++)
		{
			array[i] = this.buffer[start];
			start += 1L;
		}
		this.readPosition += length;
		return array;
	}

	/// <summary>
	/// Takes a UTF-16 code-unit count and reads twice as many bytes: 3 reads 6 bytes. The checked
	/// doubling throws OverflowException on overflow.
	/// </summary>
	internal string ReadStringByByteCount(long length)
	{
		length = checked(length * 2L);
		return this.ReadUnicodeString((int)length);
	}

	/// <summary>
	/// BitConverter.ToString gives hyphen-separated hex pairs: bytes 1A 2B give "1A-2B". A length
	/// under 1 or past capacity gives an empty string without moving.
	/// </summary>
	internal string ReadHexString(int length)
	{
		if (length >= 1 && this.readPosition + (long)length <= this.capacity)
		{
			return BitConverter.ToString(this.ReadBytes((long)length), 0);
		}
		return "";
	}

	/// <summary>
	/// Pairs with WriteStringWithCharCount: prefix 2 reads four bytes.
	/// </summary>
	internal string ReadSizedString()
	{
		long num = (long)this.ReadInt32();
		return this.ReadStringByByteCount(num);
	}

	internal string ReadUnicodeString(int length)
	{
		if (length >= 1 && this.readPosition + (long)length <= this.capacity)
		{
			return this.ReadUnicodeUntilNull((uint)length);
		}
		return "";
	}

	/// <summary>
	/// Unlike ReadUnicodeString, decodes every byte, embedded nulls included.
	/// </summary>
	internal string ReadPlainString(int length)
	{
		if (length >= 1 && this.readPosition + (long)length <= this.capacity)
		{
			return this.ReadUnicodeRaw((uint)length);
		}
		return "";
	}

	internal string ReadUnicodeChars(int length)
	{
		if (length >= 1 && this.readPosition + (long)length <= this.capacity)
		{
			return this.ReadUnicodeUntilNull((uint)length);
		}
		return "";
	}

	/// <summary>
	/// Fails with StatusCodes.Failure when fewer than length bytes are free; otherwise points the
	/// read cursor at the segment start and moves the write cursor past it.
	/// </summary>
	internal int AllocateSegment(int length)
	{
		if (this.capacity - this.writePosition < (long)length)
		{
			return StatusCodes.Failure;
		}
		this.readPosition = this.writePosition;
		this.writePosition += (long)length;
		return StatusCodes.Success;
	}

	/// <summary>
	/// Decodes one two-byte unit at a time and stops at the first zero unit, but always advances by
	/// the full length. Example: length 6 over 61 00 00 00 62 00 gives "a" and moves 6.
	/// </summary>
	private string ReadUnicodeUntilNull(uint length)
	{
		string text = "";
		for (int i = 0; (long)i < (long)((ulong)length); i += 2)
		{
			byte low = this.buffer[this.readPosition + i];
			byte high = this.buffer[this.readPosition + i + 1L];
			if ((high << 8 | low) == 0)
			{
				break;
			}
			text += Encoding.Unicode.GetString(new byte[]
			{
				low,
				high
			});
		}
		this.readPosition += (long)((ulong)length);
		return text;
	}

	private string ReadUnicodeRaw(uint length)
	{
		byte[] array = new byte[(int)length];
		for (int i = 0; (long)i < (long)((ulong)length); i++)
		{
			array[i] = this.buffer[this.readPosition + i];
		}
		string @string = Encoding.Unicode.GetString(array);
		this.readPosition += (long)((ulong)length);
		return @string;
	}

	/// <summary>
	/// Returns false for a negative length or zero (empty array) or too little data (zeroed array
	/// of that length); only success advances the cursor.
	/// </summary>
	internal bool TryReadBytes(out byte[] data, int length)
	{
		if (length < 0)
		{
			data = new byte[0];
			return false;
		}
		data = new byte[length];
		if (length == 0)
		{
			return false;
		}
		if (this.readPosition + (long)length > this.capacity)
		{
			return false;
		}
		data = this.ReadBytes((long)length);
		return true;
	}

	internal string ReadPrefixedString()
	{
		int length = (int)this.ReadUInt32();
		return this.ReadHexString(length);
	}

	/// <summary>
	/// A skip past capacity leaves the cursor just after the four-byte prefix.
	/// </summary>
	internal void SkipPrefixedBlock()
	{
		int length = (int)this.ReadUInt32();
		this.SkipRead((long)length);
	}

	internal long GetReadPosition()
	{
		return this.readPosition;
	}

	internal long GetWritePosition()
	{
		return this.writePosition;
	}

	internal long GetCurrentPosition()
	{
		return this.GetWritePosition();
	}

	internal long GetCapacity()
	{
		return this.capacity;
	}

	/// <summary>
	/// Returns the live array, unused capacity included, not a copy.
	/// </summary>
	internal byte[] GetBuffer()
	{
		return this.buffer;
	}

	/// <summary>
	/// Copies only the bytes below the write cursor.
	/// </summary>
	internal byte[] GetTrimmedBuffer()
	{
		byte[] array = new byte[this.writePosition];
		Array.Copy(this.buffer, 0L, array, 0L, this.writePosition);
		return array;
	}

	internal byte[] ReadByteArray(int length)
	{
		return this.ReadBytes((long)length);
	}

	/// <summary>
	/// Text ending in its only "%" is parsed without it, so "50%" gives 50; other text is divided
	/// by 1000, so "250" gives 0.25; unparsable text gives 0. Parsing uses the current culture.
	/// </summary>
	internal double ReadPercentage()
	{
		string text = this.ReadSizedString();
		if (string.IsNullOrEmpty(text))
		{
			return 0.0;
		}
		int length = text.Length;
		float num;
		if (length - 1 == text.IndexOf("%"))
		{
			text = text.Substring(0, length - 1);
			if (!float.TryParse(text, out num))
			{
				num = 0f;
			}
		}
		else if (!float.TryParse(text, out num))
		{
			num = 0f;
		}
		else
		{
			num /= 1000f;
		}
		return (double)num;
	}

	/// <summary>
	/// Throws when ValidateHeader rejects the data.
	/// </summary>
	internal void LoadChecked(byte[] data)
	{
		this.LoadArray(data);
		if (!this.ValidateHeader())
		{
			throw new Exception("Data Has Some Error");
		}
	}

	/// <summary>
	/// Compares each header character, cut to a byte, with the leading bytes; on a match it XORs up
	/// to 32 following bytes with the 16-byte mask, repeated, and puts both cursors just past the
	/// header. Example: a 20-byte header over 30 bytes unmasks 10.
	/// </summary>
	internal bool ValidateHeader()
	{
		if (this.buffer == null)
		{
			return false;
		}
		char[] array = this.header.ToCharArray();
		if (this.buffer.Length < array.Length)
		{
			return false;
		}
		for (int i = 0; i < array.Length; i++)
		{
			char value = array[i];
			if (this.buffer[i] != (byte)value)
			{
				return false;
			}
		}
		int length = array.Length;
		int num = Math.Min(32, this.buffer.Length - length);
		for (int i = 0; i < num; i++)
		{
			this.buffer[i + length] ^= this.headerMask[i % 16];
		}
		this.LoadData(this.buffer, (long)this.buffer.Length);
		this.readPosition = (long)length;
		this.SeekWrite((long)length);
		return true;
	}

	/// <summary>
	/// The same XOR as ValidateHeader without the check, so applying it twice restores the bytes; a
	/// buffer shorter than the header is left alone.
	/// </summary>
	internal void ApplyHeaderMask()
	{
		int length = this.header.ToCharArray().Length;
		int num = Math.Min(32, this.buffer.Length - length);
		for (int i = 0; i < num; i++)
		{
			this.buffer[i + length] ^= this.headerMask[i % 16];
		}
	}

	/// <summary>
	/// Only drops the array reference.
	/// </summary>
	void IDisposable.Dispose()
	{
		bool flag = this.buffer != null;
		if (flag)
		{
			this.buffer = null;
		}
	}

	internal string Name()
	{
		return this.name;
	}

	internal void Name(string value)
	{
		this.name = value;
	}

	/// <summary>
	/// The start recorded for this depth lies past the tag and the four-byte placeholder. Example:
	/// tag at 100 gives start 105.
	/// </summary>
	internal void BeginTaggedBlock(int tag)
	{
		this.blockStarts[this.blockDepth] = this.writePosition + 5L;
		this.blockDepth++;
		this.WriteByte((byte)tag);
		this.WriteInt32(0);
	}

	/// <summary>
	/// Writes the body length into the placeholder at start - 4 and restores the cursor. Example:
	/// start 105 with the cursor at 125 stores 20 at 101. Blocks close in reverse order.
	/// </summary>
	internal void EndTaggedBlock()
	{
		this.blockDepth--;
		long position = this.writePosition;
		this.writePosition = this.blockStarts[this.blockDepth] - 4L;
		this.WriteInt32((int)(position - this.blockStarts[this.blockDepth]));
		this.writePosition = position;
	}

	internal void WriteOptionalBytes(byte[] data)
	{
		bool flag = data != null;
		if (flag)
		{
			this.WriteBytesAt(ref this.writePosition, ref data);
		}
	}

	/// <summary>
	/// Tags of 128 or more take two bytes: low seven bits with the high bit set, then the rest. The
	/// value goes seven bits per byte, low first, high bit meaning more follows: 300 gives AC 02.
	/// Values needing over 28 bits, negatives included, end after four bytes with the high bit
	/// still set.
	/// </summary>
	internal void WriteTaggedVarInt(byte tag, int value)
	{
		if (tag < 128)
		{
			this.WriteByte(tag);
		}
		else
		{
			this.WriteByte((byte)((tag & 127) | 128));
			this.WriteByte((byte)(tag >> 7));
		}
		for (int i = 0; i < 4; i++)
		{
			int num = value & 127;
			value >>= 7;
			if (value == 0)
			{
				this.WriteByte((byte)num);
				break;
			}
			this.WriteByte((byte)(num | 128));
		}
	}

	internal void Flush()
	{
	}

	/// <summary>
	/// Reads a second byte only when the first has its high bit set: AC 02 gives 44 + 2×128 = 300.
	/// The second byte's high bit is ignored.
	/// </summary>
	internal ushort ReadVarUInt16()
	{
		ushort num = (ushort)this.ReadByte();
		bool flag = (num & 128) != 0;
		if (flag)
		{
			byte b = this.ReadByte();
			num = (ushort)((num & 127) | (b & 127) << 7);
		}
		return num;
	}

	/// <summary>
	/// Reads up to four seven-bit groups but keeps only 16 bits of the result.
	/// </summary>
	internal ushort ReadVarUInt16Loop()
	{
		ushort num = 0;
		for (int i = 0; i < 4; i++)
		{
			byte b = this.ReadByte();
			num = (ushort)(num | (b & 127) << 7 * i);
			bool flag = (b & 128) == 0;
			if (flag)
			{
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Skips a block whose length is stored as a variable-length integer.
	/// </summary>
	internal void SkipVarUInt16()
	{
		int length = (int)this.ReadVarUInt16Loop();
		this.SkipRead((long)length);
	}

	/// <summary>
	/// Its length equals capacity after each allocation in this class.
	/// </summary>
	private byte[] buffer;

	private long capacity;

	private long writePosition;

	private long readPosition;

	/// <summary>
	/// Entries written by WriteHeaderEntry, which is also the slot index for the next one.
	/// </summary>
	private byte headerEntryCount = 0;

	/// <summary>
	/// Offsets of open BeginLengthPrefix slots, created on first use.
	/// </summary>
	private Stack<uint> lengthPrefixStack;

	internal string label;

	private readonly Workbook2 owner;

	private object context;

	private int tokenCounter;

	/// <summary>
	/// SetHeader replaces this default, and ValidateHeader compares input with whichever is
	/// current.
	/// </summary>
	private string header = "SPRXLS`v10`0`";

	/// <summary>
	/// Used by ValidateHeader and ApplyHeaderMask, cycled every 16 bytes.
	/// </summary>
	private byte[] headerMask = new byte[16];

	private string name;

	private int blockDepth;

	/// <summary>
	/// Body start per nesting depth; entries are overwritten as depths are reused.
	/// </summary>
	private Dictionary<int, long> blockStarts = new Dictionary<int, long>();
}
