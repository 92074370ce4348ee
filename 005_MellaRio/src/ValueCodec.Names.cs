// The reference-shifting code reads and writes the rows and columns of formula tokens through
// ValueCodec under the names other versions of it gave its steps: a column read (anue, Int16At,
// ReadColumn with two arguments), a shared-formula row or column resolved (anue, anud with four),
// a column written (anue, anud, WriteColumn, WriteValue with six) and a row written (anuf, WriteRow, WriteInt32
// with six). ValueCodec2 is ValueCodec under another name: anrw, ReadUInt16 and AccessUInt16 read a
// column, anrv, WriteUInt16 and anrw with six arguments write one, anrx and AccessInt32 write a row.
global using ValueCodec2 = ValueCodec;

internal partial class ValueCodec
{
    internal static int anue(byte[] data, int offset) => ReadShortRef(data, offset);

    internal static int anue(byte[] data, int offset, int delta, byte flags) => ResolveSharedRow(data, offset, delta, flags);

    internal static void anue(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteShortColumn(data, offset, value, baseValue, absolute, relative);

    internal static int anud(byte[] data, int offset, int delta, byte flags) => ResolveSharedColumn(data, offset, delta, flags);

    internal static void anud(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteShortColumn(data, offset, value, baseValue, absolute, relative);

    internal static void anuf(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteIntOffset(data, offset, value, baseValue, absolute, relative);

    internal static int Int16At(byte[] data, int offset) => ReadShortRef(data, offset);

    internal static int ReadColumn(byte[] data, int offset) => ReadShortRef(data, offset);

    internal static void WriteColumn(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteShortColumn(data, offset, value, baseValue, absolute, relative);

    internal static void WriteRow(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteIntOffset(data, offset, value, baseValue, absolute, relative);

    internal static void WriteValue(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteShortColumn(data, offset, value, baseValue, absolute, relative);

    internal static void WriteInt32(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteIntOffset(data, offset, value, baseValue, absolute, relative);

    internal static int anrw(byte[] data, int offset) => ReadShortRef(data, offset);

    internal static void anrw(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteShortColumn(data, offset, value, baseValue, absolute, relative);

    internal static int ReadUInt16(byte[] data, int offset) => ReadShortRef(data, offset);

    internal static int AccessUInt16(byte[] data, int offset) => ReadShortRef(data, offset);

    internal static void anrv(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteShortColumn(data, offset, value, baseValue, absolute, relative);

    internal static void WriteUInt16(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteShortColumn(data, offset, value, baseValue, absolute, relative);

    internal static void anrx(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteIntOffset(data, offset, value, baseValue, absolute, relative);

    internal static void AccessInt32(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative) => WriteIntOffset(data, offset, value, baseValue, absolute, relative);
}
