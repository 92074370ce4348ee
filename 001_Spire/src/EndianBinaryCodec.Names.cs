using System.IO;

// The little-endian steps of EndianBinaryCodec under the names the binary records call them by, where they name the
// codec BinaryHelper or ByteHelper (global usings): reads and writes at an offset of a byte array (apws and apww are the 16- and
// 32-bit reads), and the 16- and 32-bit reads and the block read from a stream (apwy, apwz, apxa).
internal partial class EndianBinaryCodec
{
	public static short ReadInt16(byte[] data, int offset) => ReadInt16At(data, offset);
	public static short apws(byte[] data, int offset) => ReadInt16At(data, offset);
	public static int ReadUInt16(byte[] data, int offset) => ReadUInt16At(data, offset);
	public static int ReadInt32(byte[] data, int offset) => ReadInt32At(data, offset);
	public static long ReadUInt32(byte[] data, int offset) => ReadUInt32At(data, offset);
	public static void WriteUInt32(byte[] data, int offset, long value) => WriteUInt32At(data, offset, value);
	public static int apww(byte[] data, int offset) => ReadInt32At(data, offset);
	public static void WriteInt16(byte[] data, int offset, short value) => WriteInt16At(data, offset, value);
	public static void WriteUInt16(byte[] data, int offset, int value) => WriteUInt16At(data, offset, value);
	public static void WriteInt32(byte[] data, int offset, int value) => WriteInt32At(data, offset, value);
	public static short apwy(Stream stream) => ReadInt16FromStream(stream);
	public static int apwz(Stream stream) => ReadInt32FromStream(stream);
	public static byte[] apxa(Stream stream, int count) => ReadBytesFromStream(stream, count);
	// Under sprᩣ's names: ᜈ/ᜅ/ᜄ read a 16-bit, 32-bit and unsigned 32-bit value at an offset; ᜁ writes a 16-bit or an
	// unsigned 32-bit value there and ᜂ a 32-bit one; on a stream ᜁ reads/writes a 32-bit value, ᜀ writes a 16-bit one or reads a block.
	public static short ᜈ(byte[] data, int offset) => ReadInt16At(data, offset);
	public static int ᜅ(byte[] data, int offset) => ReadInt32At(data, offset);
	public static long ᜄ(byte[] data, int offset) => ReadUInt32At(data, offset);
	public static void ᜁ(byte[] data, int offset, short value) => WriteInt16At(data, offset, value);
	public static void ᜁ(byte[] data, int offset, long value) => WriteUInt32At(data, offset, value);
	public static void ᜂ(byte[] data, int offset, int value) => WriteInt32At(data, offset, value);
	public static int ᜁ(Stream stream) => ReadInt32FromStream(stream);
	public static void ᜁ(Stream stream, int value) => WriteInt32ToStream(stream, value);
	public static void ᜀ(Stream stream, short value) => WriteInt16ToStream(stream, value);
	public static byte[] ᜀ(Stream stream, int count) => ReadBytesFromStream(stream, count);
}
