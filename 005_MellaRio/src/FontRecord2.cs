/*
 * Holds one basic font record whose fields are filled by the constructor, one reader call per
 * field in declaration order, and turns the Flags bit field into a System.Drawing FontStyle. The
 * last seven fields are assigned inside a try block with an empty catch, so the constructor still
 * finishes if those calls throw.
 */
using System;
using System.Drawing;

//基本字体结构
internal class FontRecord2
{
    /// <summary>
    /// Fields are listed in the same order the constructor assigns them. Keep both orders in step
    /// when adding or moving a field.
    /// </summary>
    internal ushort FontIndex;
    internal short LeftBearing;
    internal UInt16 ColorIndex;
    internal UInt16 ScaleFactor;
    internal UInt16 Weight;
    internal short Escapement;
    internal short UnderlineType;
    internal short FontFamily;
    internal short CharSet;
    internal short Kerning;
    internal short Rotation;
    internal short Indent;
    internal short TabStop;
    internal short Margin;
    internal short LineSpacing;
    internal short Padding;
    internal byte[] FaceNameBytes;
    internal uint ByteCount;
    internal uint Offset1;
    internal uint Offset2;
    internal uint Offset3;
    internal byte[] ExtraBytes;
    internal ushort Flags;
    internal ushort Flags2;
    internal ushort Flags3;
    internal short Shift1;
    internal short Shift2;
    internal short Shift3;
    internal ushort Mask1;
    internal ushort Mask2;
    internal UInt32 Reserved1;
    internal UInt32 Reserved2;
    internal short Tilt;
    internal short Skew;
    internal UInt16 Aux1;
    internal UInt16 Aux2;
    internal UInt16 Aux3;

    //根据标记设定字形
    internal FontStyle GetFontStyle()
    {
        // Each tested bit of Flags adds one style, and Regular is zero, so a clear bit adds
        // nothing. For example, Flags = 0x21 gives Italic | Bold. Bits 0x04 and 0x08 and bits
        // above 0x20 are ignored, and Weight plays no part.
        FontStyle result = FontStyle.Regular;
        result |= (((Flags & 1) != 0) ? FontStyle.Italic : FontStyle.Regular);
        result |= (((Flags & 2) != 0) ? FontStyle.Underline : FontStyle.Regular);
        result |= (((Flags & 0x10) != 0) ? FontStyle.Strikeout : FontStyle.Regular);
        return result | (((Flags & 0x20) != 0) ? FontStyle.Bold : FontStyle.Regular);
    }

    internal FontRecord2(sprḚ reader)
    {
        this.FontIndex = reader.ᜅ();
        this.LeftBearing = reader.ᜄ();
        this.ColorIndex = reader.ᜅ();
        this.ScaleFactor = reader.ᜅ();
        this.Weight = reader.ᜅ();
        this.Escapement = reader.ᜄ();
        this.UnderlineType = reader.ᜄ();
        this.FontFamily = reader.ᜄ();
        this.CharSet = reader.ᜄ();
        this.Kerning = reader.ᜄ();
        this.Rotation = reader.ᜄ();
        this.Indent = reader.ᜄ();
        this.TabStop = reader.ᜄ();
        this.Margin = reader.ᜄ();
        this.LineSpacing = reader.ᜄ();
        this.Padding = reader.ᜄ();
        this.FaceNameBytes = reader.ᜁ(10);
        this.ByteCount = reader.ᜃ();
        this.Offset1 = reader.ᜃ();
        this.Offset2 = reader.ᜃ();
        this.Offset3 = reader.ᜃ();
        this.ExtraBytes = reader.ᜁ(4);
        this.Flags = reader.ᜅ();
        this.Flags2 = reader.ᜅ();
        this.Flags3 = reader.ᜅ();
        this.Shift1 = reader.ᜄ();
        this.Shift2 = reader.ᜄ();
        this.Shift3 = reader.ᜄ();
        this.Mask1 = reader.ᜅ();
        this.Mask2 = reader.ᜅ();
        // If any call here throws, the catch swallows it. The fields from that point on stay zero
        // and the object is still created.
        try
        {
            this.Reserved1 = reader.ᜃ();
            this.Reserved2 = reader.ᜃ();
            this.Tilt = reader.ᜄ();
            this.Skew = reader.ᜄ();
            this.Aux1 = reader.ᜅ();
            this.Aux2 = reader.ᜅ();
            this.Aux3 = reader.ᜅ();
        }
        catch { }
    }
}
