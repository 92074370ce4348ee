/*
 * Holds one binary font metrics record, read field by field from a BinaryDataReader in a fixed
 * order, and maps its style bits to a System.Drawing FontStyle. The constructor reads the leading
 * fields unconditionally and the trailing ones inside a catch-all. If one of those trailing reads
 * throws, the fields not yet read keep their default of zero.
 */
using System;
using System.Drawing;

internal class FontHeader
{
    internal uint Length;
    internal uint Size;
    internal uint Count;
    internal uint Range;
    internal ushort Style;
    internal ushort Weight;
    internal ushort Stretch;
    internal short MinX;
    internal short MaxX;
    internal short Leading;
    internal ushort ClipAscent;
    internal ushort ClipDescent;
    internal uint CodePageLow;
    internal uint CodePageHigh;
    internal short XHeight;
    internal short Spacing;
    internal ushort LastIndex;
    internal ushort Context;
    internal ushort Version;
    internal short Revision;
    internal ushort Flags;
    internal ushort Alignment;
    internal ushort Depth;
    internal short Left;
    internal short Top;
    internal short Right;
    internal short Bottom;
    internal short Offset;
    internal short Step;
    internal short Ascent;
    internal short Descent;
    internal short LineGap;
    internal short Shift;
    internal short Baseline;
    internal byte[] Data;
    internal byte[] Payload;
    internal ushort DefaultChar;

    internal FontStyle ComputeFontStyle()
    {
        // Bit 1 sets Italic, 2 sets Underline, 16 sets Strikeout and 32 sets Bold, and other bits
        // are ignored. For example, a Style of 33 yields Italic | Bold.
        FontStyle fontStyle = FontStyle.Regular;
        fontStyle |= ( ( Style & 1 ) != 0 ) ? FontStyle.Italic : FontStyle.Regular;
        fontStyle |= ( ( Style & 2 ) != 0 ) ? FontStyle.Underline : FontStyle.Regular;
        fontStyle |= ( ( Style & 16 ) != 0 ) ? FontStyle.Strikeout : FontStyle.Regular;
        fontStyle |= ( ( Style & 32 ) != 0 ) ? FontStyle.Bold : FontStyle.Regular;
        return fontStyle;
    }

    internal FontHeader( BinaryDataReader reader )
    {
        Version = reader.ReadUInt16();
        Revision = reader.ReadInt16();
        Flags = reader.ReadUInt16();
        Alignment = reader.ReadUInt16();
        Depth = reader.ReadUInt16();
        Left = reader.ReadInt16();
        Top = reader.ReadInt16();
        Right = reader.ReadInt16();
        Bottom = reader.ReadInt16();
        Offset = reader.ReadInt16();
        Step = reader.ReadInt16();
        Ascent = reader.ReadInt16();
        Descent = reader.ReadInt16();
        LineGap = reader.ReadInt16();
        Shift = reader.ReadInt16();
        Baseline = reader.ReadInt16();
        // Ten raw bytes are kept undecoded in Data, and four more go into Payload further down.
        Data = reader.ReadBytes( 10 );
        Length = reader.ReadUInt32();
        Size = reader.ReadUInt32();
        Count = reader.ReadUInt32();
        Range = reader.ReadUInt32();
        Payload = reader.ReadBytes( 4 );
        Style = reader.ReadUInt16();
        Weight = reader.ReadUInt16();
        Stretch = reader.ReadUInt16();
        MinX = reader.ReadInt16();
        MaxX = reader.ReadInt16();
        Leading = reader.ReadInt16();
        ClipAscent = reader.ReadUInt16();
        ClipDescent = reader.ReadUInt16();
        // A throw in this block is swallowed, so fields read before it keep their values and the
        // rest stay zero.
        try
        {
            CodePageLow = reader.ReadUInt32();
            CodePageHigh = reader.ReadUInt32();
            XHeight = reader.ReadInt16();
            Spacing = reader.ReadInt16();
            DefaultChar = reader.ReadUInt16();
            LastIndex = reader.ReadUInt16();
            Context = reader.ReadUInt16();
        }
        catch
        {
        }
    }
}
