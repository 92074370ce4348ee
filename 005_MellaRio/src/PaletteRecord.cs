/*
 * Reads and writes record id 226, which holds a 16-bit color count followed by four bytes per
 * color: red, green, blue and one unused byte. ParseStructure fills the colors array from a
 * DataProvider. InfillInternalData writes the array back and records the written length in
 * m_iLength, and GetRecordSize computes the same length, so the two agree.
 */
using System;
using System.IO;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecordAttribute(TBIFFRecord.Palette)]
[CLSCompliant(false)]
class PaletteRecord : BiffRecordRaw, IRecordStorage
{
    #region Fields
    /// <summary>
    /// Maps this field to offset 0 with size 2. The initial 0x38 applies until parsing or SetColors
    /// replaces it.
    /// </summary>
    [FieldPositionAttribute(0, 2)]
    private ushort colorCount = 0x38;
    private PaletteRecord.PaletteColor[] colors;
    #endregion

    #region Accessors
    public ushort GetColorCount()
    {
        return colorCount;
    }

    public PaletteRecord.PaletteColor[] GetColors()
    {
        return colors;
    }

    public void SetColors(PaletteRecord.PaletteColor[] value)
    {
        colors = value;
        // A null array gives a count of 0, and lengths above 65535 wrap through the ushort cast.
        colorCount = (ushort)(value == null ? 0 : value.Length);
    }

    public override int MinimumRecordSize()
    {
        return 2;
    }

    public override int RecordId()
    {
        return 226;
    }
    #endregion

    #region Constructors
    public PaletteRecord()
    {
    }

    public PaletteRecord(Stream iStream, out int iLength)
        : base(iStream, out iLength)
    {
    }

    public PaletteRecord(int iLength)
        : base(iLength)
    {
    }
    #endregion

    #region Methods

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion version)
    {
        colorCount = iDataProvider.ReadUInt16(iOffset);
        // The array size comes straight from the stored count. Each entry takes 4 bytes, so
        // colors[i] starts at iOffset + 2 + 4*i.
        colors = new PaletteColor[colorCount];
        iOffset += 2;
        for (int i = 0; i < colorCount; i++)
        {
            colors[i].red = iDataProvider.ReadByte(iOffset);
            colors[i].green = iDataProvider.ReadByte((iOffset + 1));
            colors[i].blue = iDataProvider.ReadByte((iOffset + 2));
            // Alpha is not stored in the record, so every parsed color comes back opaque.
            colors[i].alpha = 0xFF;
            iOffset += 4;
        }
    }

    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion version)
    {
        iDataProvider.WriteUInt16(iOffset, colorCount);
        m_iLength = 2;
        for (int i = 0; i < colorCount; i++)
        {
            iDataProvider.WriteByte((iOffset + m_iLength), colors[i].red);
            m_iLength++;
            iDataProvider.WriteByte((iOffset + m_iLength), colors[i].green);
            m_iLength++;
            iDataProvider.WriteByte((iOffset + m_iLength), colors[i].blue);
            m_iLength++;
            // The fourth byte is written as 0 instead of alpha, and parsing later restores alpha
            // to 0xFF.
            iDataProvider.WriteByte((iOffset + m_iLength), 0);
            m_iLength++;
        }
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // For example, 56 colors give 2 + 224 = 226 bytes, which equals m_iLength after
        // InfillInternalData.
        return 2 + colorCount * 4;
    }
    #endregion

    #region Structs

    internal struct PaletteColor
    {
        public byte red;
        public byte green;
        public byte blue;
        public byte alpha;

        public override string ToString()
        {
            // Builds a System.Drawing.Color from the four channels and returns its text form.
            return System.Drawing.Color.FromArgb(alpha, red, green, blue).ToString();
        }
    }
    #endregion
}
