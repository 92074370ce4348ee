/*
 * Reads one extended cell-format record and turns its list of typed properties into an
 * ExtensionList with decoded values. ParseStructure reads a header from fixed positions in the
 * storage; a zero in the first header field is the only case that goes on to parse. It then hands
 * the item count and the record length to CreateExtendedXF. That method walks the items one by one
 * and calls ReadColor for items whose colour may be indexed, RGB or themed. Until ParseStructure
 * has parsed a record, Extensions is null and ExtensionCount is zero.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using System;
using System.Drawing;
using System.IO;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExtendedXFRecord)]
internal class ExtendedFormatRecord2 : BiffRecordRaw
{
    private ExtensionList m_basicStruct;
    private int m_xfIndex;

    /// <summary>
    /// Null until ParseStructure reaches CreateExtendedXF; holds only the property types that are
    /// recognised.
    /// </summary>
    internal ExtensionList Extensions
    {
        get
        {
            return this.m_basicStruct;
        }
    }

    /// <summary>
    /// Returns the value read from position 14 of the record, not the number of entries in
    /// Extensions.
    /// </summary>
    internal int ExtensionCount
    {
        get
        {
            return this.m_xfIndex;
        }
    }

    public ExtendedFormatRecord2()
    {
    }

    public ExtendedFormatRecord2(int biffCode) : base(biffCode)
    {
    }

    public ExtendedFormatRecord2(Stream stream, out int biffCode) : base(stream, out biffCode)
    {
    }

    /// <summary>
    /// Positions 12, 14 and 18 are read from fixed places in storage, and the items begin at 20;
    /// when position 12 is non-zero, both fields keep their earlier values.
    /// </summary>
    public override void ParseStructure(DataProvider storage, int offset, int length, ExcelVersion version)
    {
        int num = storage.ReadUInt16(12);
        if (num == 0)
        {
            int idx = storage.ReadUInt16(14);
            int num3 = storage.ReadUInt16(0x12);
            int firstItemOffset = 20;
            this.CreateExtendedXF(storage, ref firstItemOffset, num3, length);
            this.m_xfIndex = idx;
        }
    }

    /// <summary>
    /// Stops at whichever comes first, dataLen items or the end of the record, so a count that is
    /// too large cannot read past recordLen. Each item is a 2-byte type and a 2-byte size, with its
    /// payload starting 4 bytes in.
    /// </summary>
    private void CreateExtendedXF(DataProvider provider, ref int firstItemOffset, int dataLen, int recordLen)
    {
        this.m_basicStruct = new ExtensionList();
        for (int num = 0; num < dataLen && firstItemOffset < recordLen; num++)
        {
            XFExtensionType prop = (XFExtensionType) provider.ReadUInt16(firstItemOffset);
            ExtensionEntry2 xfStruct = new ExtensionEntry2();
            xfStruct.PropID = prop;
            // The size covers the whole item, header included: an item at 20 with size 8 puts the
            // next item at 28. A size of zero would leave the offset where it is.
            int num4 = provider.ReadUInt16(firstItemOffset + 2);
            switch (prop)
            {
                case XFExtensionType.RGBForeColor:
                case XFExtensionType.RGBBackColor:
                    xfStruct.Value = Color.FromArgb(0xff, provider.ReadByte(firstItemOffset + 4), provider.ReadByte(firstItemOffset + 5), provider.ReadByte(firstItemOffset + 6));
                    break;

                case XFExtensionType.ForeColor:
                case XFExtensionType.BackColor:
                case XFExtensionType.BorderColorTop:
                case XFExtensionType.BorderColorBottom:
                case XFExtensionType.BorderColorLeft:
                case XFExtensionType.BorderColorRight:
                case XFExtensionType.BorderColorDiag:
                case XFExtensionType.TextColor:
                    xfStruct.Value = this.ReadColor(provider, firstItemOffset + 4);
                    break;

                // Added to the list with no Value set.
                case XFExtensionType.GradientTint:
                    break;

                case XFExtensionType.FontScheme:
                    xfStruct.Value = (int) provider.ReadByte(firstItemOffset + 4);
                    break;

                case XFExtensionType.Indent:
                    xfStruct.Value = provider.ReadInt16(firstItemOffset + 4);
                    break;

                // Unknown types are skipped over by their size and never added.
                default:
                    firstItemOffset += num4;
                    continue;
            }
            firstItemOffset += num4;
            this.m_basicStruct.Add(xfStruct);
        }
    }

    /// <summary>
    /// Byte 0 picks the colour kind, and the signed 16-bit value at +2 scaled by 32767 becomes the
    /// tint: 16383 gives about 0.5, and -32767 gives -1. Kind 1 reads a 32-bit colour index, kind 2
    /// packs three bytes, for example 0x12, 0x34, 0x56 into 0x123456, and kind 3 reads a theme
    /// index. Any other kind returns null with no tint.
    /// </summary>
    private OColor ReadColor(DataProvider provider, int firstItemOffset)
    {
        OColor color = null;
        double num3 = ((double) provider.ReadInt16(firstItemOffset + 2)) / 32767.0;
        byte num2 = provider.ReadByte(firstItemOffset);
        switch (num2)
        {
            case 0:
                color = new OColor(ColorType.RGB, 0);
                break;

            case 1:
                int colorId = provider.ReadInt32(firstItemOffset + 4);
                color = new OColor((ExcelColors) colorId);
                break;

            case 2:
                int rgb = ((provider.ReadByte(firstItemOffset + 4) << 0x10) + (provider.ReadByte(firstItemOffset + 5) << 8)) + provider.ReadByte(firstItemOffset + 6);
                color = new OColor(ColorType.RGB, rgb);
                break;

            case 3:
                color = new OColor(ColorType.Theme, provider.ReadInt32(firstItemOffset + 4));
                break;
        }
        if (color != null)
        {
            color.Tint = num3;
        }
        return color;
    }
}
