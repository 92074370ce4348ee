/*
 * Collects conditional-format properties as entries and copies them onto a cell format in
 * insertion order. A pattern fill for chart frames keeps its options in a gel-frame record that is
 * loaded on construction and split into records on write. Its colours, pattern and filled state
 * are read from and written to the parent fill format. Two BIFF record types carry no payload, and
 * a radio-button object subrecord writes a fixed body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// Holds PropertyEntry objects typed as object, so every read in ApplyFormat casts back to
/// PropertyEntry.
/// </summary>
internal class FormatPropertyCollection : CollectionExtended<object>
{
    #region Constructors
    public FormatPropertyCollection()
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns the index the entry took, assuming Count tracks InnerList; the first entry gets 0.
    /// </summary>
    public int AddEntry(PropertyEntry entry)
    {
        InnerList.Add(entry);
        return Count - 1;
    }

    /// <summary>
    /// Duplicates are kept: two entries for the same property are both stored, and ApplyFormat
    /// applies the later one last, so it wins.
    /// </summary>
    public int AddProperty(ConditionOperator2 property, object value)
    {
        PropertyEntry entry = new PropertyEntry();
        entry.Property = property;
        entry.Value = value;
        InnerList.Add(entry);
        return Count - 1;
    }

    /// <summary>
    /// Walks entries in insertion order; properties with no case below are ignored.
    /// </summary>
    public void ApplyFormat(CellFormat3 format)
    {
        for (int i = 0; i < Count; i++)
        {
            PropertyEntry entry = (PropertyEntry)this[i];
            switch (entry.Property)
            {
                // For each colour property, a null value leaves the format's existing colour
                // untouched instead of clearing it.
                case ConditionOperator2.ForeColor:
                    if (entry.Value != null)
                        format.ForeColor().CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.BackColor:
                    if (entry.Value != null)
                        format.BackColor().CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.TopBorderColor:
                    if (entry.Value != null)
                        format.TopBorderColor().CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.BottomBorderColor:
                    if (entry.Value != null)
                        format.BottomBorderColor().CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.LeftBorderColor:
                    if (entry.Value != null)
                        format.LeftBorderColor().CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.RightBorderColor:
                    if (entry.Value != null)
                        format.RightBorderColor().CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.DiagonalBorderColor:
                    if (entry.Value != null)
                        format.DiagonalBorderColor().CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.TextColor:
                    if (entry.Value != null)
                        ((XlsFont)format.Font()).OColor.CopyFrom((OColor)entry.Value, false);
                    break;
                case ConditionOperator2.FontScheme:
                    // The value must be a boxed int or the unboxing cast throws; values other than
                    // 1 and 2 change nothing.
                    switch ((int)entry.Value)
                    {
                        case 1:
                            ((XlsFont)format.Font()).Scheme = "";
                            break;
                        case 2:
                            ((XlsFont)format.Font()).Scheme = "";
                            break;
                    }
                    break;
                case ConditionOperator2.Indent:
                    // Unboxes to short first, so the stored value must be a boxed short; a boxed
                    // int would throw InvalidCastException.
                    format.SetIndent((int)(short)entry.Value);
                    break;
            }
        }
    }
    #endregion
}

/// <summary>
/// Every colour and pattern query goes through Parent cast to IFillFormat, so Parent must implement
/// it or these members throw NullReferenceException.
/// </summary>
internal class PatternShapeFill : XlsShapeFill, IShapeFill, IGradient
{
    /// <summary>
    /// Gel-frame record holding this fill's option entries; it is read by Varify and serialized by
    /// WriteRecords.
    /// </summary>
    private ChartGelFrameRecord m_Fill;

    #region Constructors

    /// <summary>
    /// Starts from an empty gel-frame record made by the factory, so no options are loaded.
    /// </summary>
    internal PatternShapeFill(IWorkbookApplication iParent, object iParentRange)
        : base(iParent, iParentRange)
    {
        m_Fill = (ChartGelFrameRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.ChartGelFrame);
        m_bIsShapeFill = false;
    }

    /// <summary>
    /// Wraps an existing record and immediately loads its options through Varify.
    /// </summary>
    internal PatternShapeFill(IWorkbookApplication iParent, object iParentRange, ChartGelFrameRecord iFill)
        : base(iParent, iParentRange)
    {
        if (iFill == null)
            throw new ArgumentNullException("iFill");
        m_Fill = iFill;
        m_bIsShapeFill = false;
        Varify();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Feeds each gel-frame item to InsertProperty; the as-cast passes null for any item that is
    /// not an OptionEntry.
    /// </summary>
    private void Varify()
    {
        IList array = m_Fill.GelFrames();
        foreach (object elem in array)
            InsertProperty(elem as MsoOptionTable.OptionEntry);

        // Picture parsing runs only when picture data is present; the flag tells it whether the
        // fill type is Picture or a user texture.
        if (ParsePictureData != null)
        {
            if (m_fillType == ShapeFillType.Picture)
                this.ParsePictureOrUserDefinedTexture(true);
            else
                this.ParsePictureOrUserDefinedTexture(false);
        }
    }

    /// <summary>
    /// Adds nothing when the parent format is automatic or the fill is hidden.
    /// </summary>
    [CLSCompliant(false)]
    public void WriteRecords(IList<IRecordStorage> arrResults)
    {
        if ((Parent as IFillFormat).IsAutomaticFormat)
            return;
        if (Visible)
        {
            // Options are refreshed and serialized into the record before it is cloned and split,
            // so the output reflects the current state.
            m_Fill.AddFrameOptions();
            RecordCollection6 options = new RecordCollection6(m_Fill.GelFrames());
            SerializeOptions(options);
            ChartGelFrameRecord fill = (ChartGelFrameRecord)m_Fill.Clone();
            IList<BiffRecordRaw> list = fill.SplitIntoRecords();
            for (int i = 0; i < list.Count; i++)
                arrResults.Add(list[i]);
        }
    }

    #endregion

    #region IShapeFill Members

    /// <summary>
    /// Transparency and rotation are not supported by this fill; each of these four members throws.
    /// </summary>
    public override double Transparency()
    {
        throw new NotSupportedException();
    }

    public override void SetTransparency(double value)
    {
        throw new NotSupportedException();
    }

    public override double Rotation()
    {
        throw new NotSupportedException();
    }

    public override void SetAngle(double value)
    {
        throw new NotSupportedException();
    }

    public override OColor ForegroundColor()
    {
        return (Parent as IFillFormat).ForeGroundColorObject;
    }

    public override OColor BackgroundColor()
    {
        return (Parent as IFillFormat).BackGroundColorObject;
    }

    /// <summary>
    /// Reports a pattern whenever the parent's pattern is anything but None, including Solid.
    /// </summary>
    public override bool HasPattern()
    {
        return ((Parent as IFillFormat).Pattern != ExcelPatternType.None);
    }

    /// <summary>
    /// Always clears the automatic flag first; true keeps an existing pattern and only turns None
    /// into Solid, false sets None.
    /// </summary>
    public override void SetFilled(bool value)
    {
        IFillFormat format = Parent as IFillFormat;
        format.IsAutomaticFormat = false;
        if (value)
        {
            if (format.Pattern == ExcelPatternType.None)
                format.Pattern = ExcelPatternType.Solid;
        }
        else
            format.Pattern = ExcelPatternType.None;
    }

    #endregion

    # region SetPicture

    /// <summary>
    /// Encodes m_picture as a texture blob and stores it on the container under PatternTexture.
    /// </summary>
    [CLSCompliant(false)]
    internal override ShapeDataRecord SetPicture(ShapeDataRecord container)
    {
        if (container == null)
            throw new ArgumentNullException("container");

        using (MemoryStream stream = new MemoryStream())
        {
            Image image = m_picture;
            image.Save(stream, image.RawFormat);
            byte[] streamByte = stream.GetBuffer();

            // build data for property container
            byte[] ByteData = new byte[streamByte.Length + 25];
            // The blob is 25 bytes of header plus the image: N image bytes give a 25 + N array.
            byte[] initialBytes = { 0xA0, 0x46, 0x1D, 0xF0 };

            // The stream is rewound because Save left the position at the end and the hash reads
            // from the current position.
            stream.Position = 0;
            // The 16-byte MD5 of the image fills bytes 8 through 23; if MD5 throws
            // InvalidOperationException, a MACTripleDES hash is written there instead.
            try
            {
                new MD5CryptoServiceProvider().ComputeHash(stream).CopyTo(ByteData, 8);
            }
            catch (InvalidOperationException)
            {
                new MACTripleDES().ComputeHash(stream).CopyTo(ByteData, 8);
            }

            ByteData[24] = 0xFF;
            streamByte.CopyTo(ByteData, 25);

            // The length field counts every byte after the first 8: with N = 1000 image bytes the
            // array is 1025 long and this stores 1017.
            BitConverter.GetBytes(streamByte.Length + 17).CopyTo(ByteData, 4);
            initialBytes.CopyTo(ByteData, 0);

            // use shape functions to add image data to property container
            XlsShape.AddOPTItem(container, MsoOptions.PatternTexture, 0, ByteData, true);

        }

        return container;
    }

    /// <summary>
    /// Stores no picture and returns 0.
    /// </summary>
    protected override int SetPictureToBse(System.Drawing.Image picture, string filename)
    {
        return 0;
    }

    /// <summary>
    /// Returns the container unchanged, adding no transparency options.
    /// </summary>
    [CLSCompliant(false)]
    internal override ShapeDataRecord SerializeTransparency(ShapeDataRecord arr)
    {
        return arr;
    }
    #endregion

    /// <summary>
    /// Forces Visible on when the parent format is automatic or is a chart frame format, and
    /// otherwise leaves it as it was.
    /// </summary>
    protected override void ChangeVisible()
    {
        if ((Parent as IFillFormat).IsAutomaticFormat || (Parent is XlsChartFrameFormat))
            Visible = true;
    }
}

/// <summary>
/// A record with no payload: parsing reads nothing and the length is reset to zero.
/// </summary>
[RecordType(TBIFFRecord.Template), CLSCompliant(false)]
internal class TemplateRecord : BiffRecordRaw
{
    #region Overriden members
    #region Properties
    public override int MinimumRecordSize()
    {
        return 0;
    }
    #endregion

    #region Constructors
    public TemplateRecord()
    {
    }

    public TemplateRecord(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }

    public TemplateRecord(int iRecordCode)
        : base(iRecordCode)
    {
    }
    #endregion

    #region Methods
    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, MellaRio.ExcelVersion version)
    {
        return;
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        m_iLength = 0;
        return;
    }
    #endregion
    #endregion

}

internal partial class RadioButtonSubRecord : ObjSubRecord
{
    #region Constructors

    public RadioButtonSubRecord()
        : base(TObjSubRecordType.ftRbo)
    {
    }

    public RadioButtonSubRecord(UInt16 iId, byte[] iData)
        : base(TObjSubRecordType.ftRbo, iId, iData)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Rejects only a null array; any length is accepted.
    /// </summary>
    protected override void CheckData(byte[] iData)
    {
        if (iData == null)
            throw new ArgumentNullException("iData");
    }

    #endregion

    #region Overriden members

    #region Methods

    /// <summary>
    /// Each write advances iOffset by the width just written, so the fields follow one after
    /// another.
    /// </summary>
    public override void Serialize(DataProvider provider, int iOffset)
    {
        //
        // Record header
        //
        // TObjSubRecordType
        provider.WriteInt16(iOffset, (Int16)SubType());
        iOffset += 2;

        // size
        Int16 size = (Int16)(this.OffsetDataInternal(ExcelVersion.Version97to2003) - 4);
        // Size is OffsetDataInternal minus the 4 header bytes, which is 10 - 4 = 6.
        provider.WriteInt16(iOffset, size);
        iOffset += 2;

        // Record data
        provider.WriteByte(iOffset, 0);
        ++iOffset;
        provider.WriteInt32(iOffset, 0);
        iOffset += 4;
        provider.WriteInt32(iOffset, 0);
        iOffset += 4;
        provider.WriteByte(iOffset, 0);
        ++iOffset;
        // Of the data bytes written here, only this one is nonzero.
        provider.WriteByte(iOffset, 0x03);
        ++iOffset;
        provider.WriteByte(iOffset, 0);
        ++iOffset;
    }

    /// <summary>
    /// Fixed at 10 whatever the version, which makes the size field above constant.
    /// </summary>
    public override int OffsetDataInternal(MellaRio.ExcelVersion version)
    {
        return 10;
    }

    #endregion
    #endregion
}

/// <summary>
/// An end marker with no body: both sizes are 0 and filling internal data resets the length to
/// zero.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.InterfaceEnd)]
internal class InterfaceEndRecord : RawDataRecord
{
    #region Overriden members

    #region Properties
    public override int RecordSize()
    {
        return 0;
    }

    public override int MinimumRecordSize()
    {
        return 0;
    }
    #endregion

    #region Constructors
    public InterfaceEndRecord()
    { }

    public InterfaceEndRecord(Stream iStream, out int iSize) : base(iStream, out iSize)
    { }

    public InterfaceEndRecord(int iRecordCode) : base(iRecordCode)
    { }
    #endregion

    #region Methods
    /// <summary>
    /// Length is brought up to date by ApplyFields rather than by computing it here.
    /// </summary>
    public override void SyncLength()
    {
        ApplyFields();
    }

    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        m_iLength = 0;
    }
    #endregion
    #endregion
}
