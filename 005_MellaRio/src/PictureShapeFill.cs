/*
 * Reads and writes a chart picture or texture fill that is stored as a gel-frame record table. The
 * table either starts empty or is taken from the caller and parsed entry by entry, after which any
 * picture data is decoded according to the fill type. On save, SerializeGelFormatBegin refreshes
 * and serializes the table and appends a copy of its records, unless the parent format is
 * automatic or the fill is hidden. Fill state and colors are read from and written to the parent
 * FillFormat, and SetPicture packs the image into a texture shape option. Transparency and
 * rotation throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.IO;

using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;

internal partial class PictureShapeFill : XlsShapeFill, IShapeFill, IGradient
{
	internal PictureShapeFill(AppContext context, object parent)
		: base(context, parent)
    {
		// Starts from a newly created gel frame record and parses nothing, unlike the other
		// constructor.
		m_gelFrame = (RecordTable)RecordFactory.CreateRecord(TBIFFRecord.ChartGelFrame);
		m_bIsShapeFill = false;
	}

    internal PictureShapeFill(AppContext context, object parent, RecordTable gel)
        : base(context, parent)
    {
        // A null table throws before any field is set; a valid one is adopted and parsed at once.
        if (gel == null)
        {
            throw new ArgumentNullException("gel");
        }
        m_gelFrame = gel;
        m_bIsShapeFill = false;
        Parse();
    }

    #region Parse
    private void Parse()
    {
        // A GelEntries item that is not a BiffRecord reaches Parse as null.
        IList iList = m_gelFrame.GelEntries;
        for (int i = 0, nLength = iList.Count; i < nLength; ++i)
        {
            Parse(iList[i] as BiffRecord);
        }
        if (ParsePictureData == null)
            return;
        // Runs only when picture data was found among the entries; the flag passed is true only
        // for a Picture fill type.
        ParsePictureOrUserDefinedTexture(m_fillType == ShapeFillType.Picture);
    }
    #endregion

    #region SerializeGelFormatBegin
    [CLSCompliant(false)]
    public void SerializeGelFormatBegin(IList<IRecordStorage> records)
    {
        // Automatic formats and hidden fills add no records to the list.
        if ((Parent as FillFormat).IsAutomaticFormat)
            return;

	    if (Visible)
	    {
	        m_gelFrame.Refresh();
			RecordList cshr = new RecordList(m_gelFrame.GelEntries);
			Serialize(cshr);

            // The list receives the records of a clone of the refreshed frame, appended in order.
            RecordTable tempgelFrame = (RecordTable)m_gelFrame.Clone();
            IList<BiffRecordRaw> iList = tempgelFrame.ToArray();
            for (int i = 0, nLength = iList.Count; i < nLength; ++i)
            {
                records.Add(iList[i]);
            }
        }
    }
    #endregion

    #region Properties

    [CLSCompliant(false)]
    public override double Transparency
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    [CLSCompliant(false)]
    public override double Rotation
    {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }

    [CLSCompliant(false)]
    public override OColor ForegroundColorObject
    {
        get 
        { 
            return (Parent as FillFormat).ForeGroundColorObject; 
        }
    }

    [CLSCompliant(false)]
    public override OColor BackgroundColorObject
    {
        get
        {
            return (Parent as FillFormat).BackGroundColorObject;
        }
    }

    [CLSCompliant(false)]
    public override bool IsFilled
    {
        get 
        { 
            return !((Parent as FillFormat).Pattern == ExcelPatternType.None); 
        }
        set
        {

            // Parent is expected to be a FillFormat; any assignment clears its automatic flag.
            FillFormat border = Parent as FillFormat;
            border.IsAutomaticFormat = false;

            // False sets pattern None, while true keeps an existing pattern and only turns None
            // into Solid.
            if (!value)
            {
                border.Pattern = ExcelPatternType.None;
                return;
            }
            else if (border.Pattern != ExcelPatternType.None)
                return;
            border.Pattern = ExcelPatternType.Solid;
        }
    }

    #endregion

    #region Methods
    #region SetPicture
    /// <summary>
    /// 序列化图片的fill
    /// </summary>
    [CLSCompliant(false)]
    internal override ShapeData SetPicture(ShapeData opt)
    {
        if (opt == null)
            throw new ArgumentNullException("opt");

        MemoryStream ms = new MemoryStream();
        m_picture.Save(ms, m_picture.RawFormat);
        byte[] bits = ms.GetBuffer();

        // Layout: bytes 0-3 are a fixed header, bytes 4-7 a length, the hash starts at byte 8,
        // byte 24 is 0xFF, and the picture bytes start at byte 25.
        byte[] newBits = new byte[bits.Length + 25];

        byte[] btTotal = new byte[4];
        btTotal[0] = 0xA0;
        btTotal[1] = 0x46;
        btTotal[2] = 0x1D;
        btTotal[3] = 0xF0;

        try
        {
            MD5 sectionTotal = new MD5CryptoServiceProvider();
            byte[] md5total = sectionTotal.ComputeHash(ms);
            md5total.CopyTo(newBits, 8);
        }
        catch (InvalidOperationException)
        {
            MACTripleDES sectionTotal = new MACTripleDES();
            byte[] md5total = sectionTotal.ComputeHash(ms);
            md5total.CopyTo(newBits, 8);
        }

        newBits[24] = 0xFF;
        bits.CopyTo(newBits, 25);
        // The length counts every byte after byte 7: for example, a 100-byte image buffer gives
        // 117 in a 125-byte array.
        BitConverter.GetBytes(bits.Length + 17).CopyTo(newBits, 4);

        btTotal.CopyTo(newBits, 0);

        XlsShape.AddShapeOption(opt, MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoOptions.PatternTexture, 0, newBits, true);

        return opt;
    }

    protected override int SetPictureToBse(Image image, string pictureID)
    {
        // Registers nothing and always returns 0.
        return 0;
    }
    #endregion

    #region SerializeTransparency
    [CLSCompliant(false)]
    internal override ShapeData SerializeTransparency(ShapeData opt)
    {
        // Adds no transparency options; opt is returned unchanged.
        return opt;
    }
    #endregion

    #region ChangeVisible
    /// <summary>
    /// 改变颜色可见性时需要调用的方法
    /// </summary>
    protected override void ChangeVisible()
    {
        FillFormat border = Parent as FillFormat;
        // Automatic formats and chart frame parents force the fill visible; otherwise Visible is
        // left as it is.
        if( border.IsAutomaticFormat || Parent is XlsChartFrameFormat )
        {
            Visible = true;
        }
    }
    #endregion
    #endregion
}
