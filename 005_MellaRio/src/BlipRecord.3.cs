using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

#nullable disable

/// <summary>
/// Blip record that holds a compressed picture.
/// </summary>
[CLSCompliant(false)]
internal partial class BlipRecord : MsoRecord, IDisposable, IBinaryRecord
{
    /// <summary>
    /// Initializes a new instance of the BlipRecord class.
    /// </summary>
    public BlipRecord(MsoRecord parent)
        : base(parent)
    {
        Uid2 = new byte[16];
        Filter = MsoBlipFilter.msofilterNone;
    }

    /// <summary>
    /// Initializes a new instance of the BlipRecord class from an array of bytes.
    /// </summary>
    /// <param name="parent">Parent record.</param>
    /// <param name="data">Array of bytes, that contains record data.</param>
    /// <param name="pos">Position where reading should be started.</param>
    public BlipRecord(MsoRecord parent, byte[] data, int pos)
        : base(parent, data, pos)
    {
        Uid2 = new byte[16];
        Filter = MsoBlipFilter.msofilterNone;
    }

    /// <summary>
    /// Initializes a new instance of the BlipRecord class from the stream.
    /// </summary>
    /// <param name="parent">Parent record.</param>
    /// <param name="stream">Stream, that contains record data.</param>
    public BlipRecord(MsoRecord parent, Stream stream)
        : base(parent, stream, (RecordFactory)null)
    {
        Uid2 = new byte[16];
        Filter = MsoBlipFilter.msofilterNone;
    }

    /// <summary>
    /// Gets or sets the image's picture data.
    /// </summary>
    public Image Picture
    {
        get
        {
            return Image2;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            Image2 = value;

            // store picture data in raw format
            MemoryStream bmpData = BlipRecord.ConvertToRawData(Image2);

            // store compressed data
            CompressedData = this.CompressImageData(bmpData, 0);
            bmpData.Close();
        }
    }

    /// <summary>
    /// Gets or sets the unique id of the blip.
    /// </summary>
    public byte[] Uid
    {
        get
        {
            return Uid2;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (value.Length != Uid2.Length)
                throw new ArgumentOutOfRangeException("value");

            Uid2 = value;
        }
    }

    /// <summary>
    /// Writes record data into the specified stream.
    /// </summary>
    /// <param name="stream">Stream to write data into.</param>
    /// <param name="offset">Offset of the current record.</param>
    /// <param name="breaks">List of record offsets.</param>
    /// <param name="records">List of record lists.</param>
    public override void WriteData(Stream stream, int offset, List<int> breaks, List<List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> records)
    {
        Bounds.Y = 0;
        Bounds.X = 0;
        Bounds.Width = Image2.Width;
        Bounds.Height = Image2.Height;
        Size2.X = (int)ImageConverter.ConvertFromPixel((double)Image2.Width, MellaRio.MeasureUnits.EMU);
        Size2.Y = (int)ImageConverter.ConvertFromPixel((double)Image2.Height, MellaRio.MeasureUnits.EMU);

        if ((int)GetRecordType() == 0)
        {
            SetRecordType(MsoRecords.msofbtBlipEMF);
            SetInstance(980);
        }

        int value = 0;
        Compression2 = MsoBlipCompression.msoCompressionDeflate;

        // unique id
        stream.Write(Uid2, 0, Uid2.Length);
        value += Uid2.Length;

        // uncompressed image data size
        MsoRecord.WriteInt32(stream, Flags);
        value += 4;

        // bounds
        MsoRecord.WriteInt32(stream, Bounds.Left);
        value += 4;
        MsoRecord.WriteInt32(stream, Bounds.Top);
        value += 4;
        MsoRecord.WriteInt32(stream, Bounds.Right);
        value += 4;
        MsoRecord.WriteInt32(stream, Bounds.Bottom);
        value += 4;

        // size in EMUs
        MsoRecord.WriteInt32(stream, Size2.X);
        value += 4;
        MsoRecord.WriteInt32(stream, Size2.Y);
        value += 4;

        // compressed image data size
        MsoRecord.WriteInt32(stream, Checksum);
        value += 4;

        // compression flag
        stream.WriteByte((byte)Compression2);
        value++;

        // filter flag
        stream.WriteByte((byte)Filter);
        value++;

        // compressed image data
        stream.Write(CompressedData, 0, CompressedData.Length);
        value += CompressedData.Length;

        m_iLength = value;
    }

    /// <summary>
    /// Reads data from the specified stream.
    /// </summary>
    /// <param name="reader">Data reader.</param>
    public override void ParseData(Stream reader)
    {
        long position = reader.Position;

        // Read unique id
        reader.Read(Uid2, 0, 16);

        this.ReadReserved(reader);

        // Read uncompressed size
        Flags = MsoRecord.ReadInt32(reader);

        // Read image bounds
        int left = MsoRecord.ReadInt32(reader);
        int top = MsoRecord.ReadInt32(reader);
        int right = MsoRecord.ReadInt32(reader);
        int bottom = MsoRecord.ReadInt32(reader);
        Bounds = Rectangle.FromLTRB(left, top, right, bottom);

        // Read zoomed size
        int x = MsoRecord.ReadInt32(reader);
        int y = MsoRecord.ReadInt32(reader);
        Size2 = new Point(x, y);

        // Read compressed size
        Checksum = MsoRecord.ReadInt32(reader);

        // Read compression type
        Compression2 = (MsoBlipCompression)reader.ReadByte();

        // Read filter type
        Filter = (MsoBlipFilter)reader.ReadByte();

        if (Stream2 != null)
            Stream2.Close();

        Stream2 = new MemoryStream();

        long headerLength = reader.Position - position;
        long dataSize = m_iLength - headerLength;

        if (dataSize < 0 || dataSize > reader.Length - reader.Position)
            throw new ArgumentOutOfRangeException("reader", "Blip data length exceeds the available record data.");

        int dataLength = (int)dataSize;
        MemoryStream compressed = new MemoryStream(dataLength);
        compressed.SetLength((long)dataLength);
        reader.Read(compressed.GetBuffer(), 0, dataLength);
        CompressedData = new byte[compressed.Length];
        compressed.Read(CompressedData, 0, (int)compressed.Length);
        compressed.Position = 0;

        if (Compression2 != MsoBlipCompression.msoCompressionDeflate)
        {
            Stream2.Write(CompressedData, 0, CompressedData.Length);
        }
        else
        {
            // try to decompress
            InflateStreamReader inflater = new InflateStreamReader(compressed);
            byte[] buffer = new byte[1024 * 32]; // read buffer
            int read;

            while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
            {
                Stream2.Write(buffer, 0, read);
            }
        }

        Stream2.Position = 0;
        Image2 = ImageConverter.CreateImage(Stream2);
        compressed.Close();
    }

    /// <summary>
    /// Reserved for reading additional data; reads nothing.
    /// </summary>
    /// <param name="reader">Data reader.</param>
    private void ReadReserved(Stream reader)
    {
    }

    /// <summary>
    /// Converts image into raw data format.
    /// </summary>
    /// <param name="image">Image to convert.</param>
    /// <returns>Converted image in raw data format.</returns>
    public static MemoryStream ConvertToRawData(Image image)
    {
        if (image == null)
            return null;

        MemoryStream result = new MemoryStream();
        int height = image.Height;
        int width = image.Width;
        Bitmap bitmap = new Bitmap(width + 1, height + 1);

        try
        {
            Graphics gr = Graphics.FromImage(bitmap);
            try
            {
                IntPtr hdc = gr.GetHdc();
                GraphicsUnit unit = GraphicsUnit.Pixel;
                RectangleF bounds = image.GetBounds(ref unit);
                MetafileFrameUnit frameUnit = BlipRecord.GetFrameUnit(unit);
                Metafile file = new Metafile(result, hdc, bounds, frameUnit);
                try
                {
                    gr.ReleaseHdc(hdc);
                    Graphics gr2 = Graphics.FromImage(file);
                    try
                    {
                        RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                        gr2.DrawImage(image, rect);
                    }
                    finally
                    {
                        if (gr2 != null)
                        {
                            gr2.Dispose();
                        }
                    }
                }
                finally
                {
                    if (file != null)
                    {
                        file.Dispose();
                    }
                }
            }
            finally
            {
                if (gr != null)
                {
                    gr.Dispose();
                }
            }
        }
        finally
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }

        result.Position = 0;

        return result;
    }

    /// <summary>
    /// Returns frame unit for the given graphics unit.
    /// </summary>
    /// <param name="unit">Graphics unit to convert.</param>
    /// <returns>Framing unit.</returns>
    private static MetafileFrameUnit GetFrameUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            case GraphicsUnit.World:
                return MetafileFrameUnit.Pixel;
            case GraphicsUnit.Display:
                return MetafileFrameUnit.GdiCompatible;
            case GraphicsUnit.Pixel:
                return MetafileFrameUnit.Pixel;
            case GraphicsUnit.Point:
                return MetafileFrameUnit.Point;
            case GraphicsUnit.Inch:
                return MetafileFrameUnit.Inch;
            case GraphicsUnit.Document:
                return MetafileFrameUnit.Document;
            case GraphicsUnit.Millimeter:
                return MetafileFrameUnit.Millimeter;
            default:
                throw new Exception("This exception cannot happen");
        }
    }

    /// <summary>
    /// Hashes and compresses the image data.
    /// </summary>
    /// <param name="data">Raw data stream.</param>
    /// <param name="length">Size of the saved data.</param>
    /// <returns>Returns array of the compressed image bytes.</returns>
    private byte[] CompressImageData(Stream data, int length)
    {
        MemoryStream stream = new MemoryStream();

        try
        {
            new MD5CryptoServiceProvider().ComputeHash(data).CopyTo(Uid2, 0);
        }
        catch (InvalidOperationException)
        {
            new MACTripleDES().ComputeHash(data).CopyTo(Uid2, 0);
        }

        // save uncompressed size
        Flags = (int)data.Length;

        DeflateWriter deflater = new DeflateWriter(stream, Spire.Compression.CompressionLevel.Best, false);
        int read = 0; // number of read bytes

        byte[] buffer = new byte[1024 * 32]; // read buffer

        data.Position = 0; // move to the beginning.
        long dataLength = data.Length;

        while ((read = data.Read(buffer, 0, 1024 * 32)) > 0)
        {
            deflater.Write(buffer, 0, read, data.Position + 1 >= dataLength);
        }

        stream.Position = 0;
        m_iLength = length;

        Checksum = (int)stream.Length;
        byte[] result = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(result, 0, (int)stream.Length);
        return result;
    }

    /// <summary>
    /// Clones this record.
    /// </summary>
    /// <returns>Cloned record.</returns>
    protected override object CloneRecord()
    {
        BlipRecord ret = (BlipRecord)base.CloneRecord();
        ret.CompressedData = ArrayCopier.CopyArray(CompressedData);

        if (Stream2 != null)
        {
            ret.Stream2 = MellaRio.Core.Spreadsheet.UtilityMethods.CloneStream(Stream2);
            ret.Stream2.Position = 0;
        }

        if (Image2 != null)
            ret.Image2 = ImageConverter.CreateImage((Stream)ret.Stream2);

        return ret;
    }

    /// <summary>
    /// Closes the decompressed image stream.
    /// </summary>
    protected override void ReleaseStream()
    {
        if (Stream2 != null)
        {
            Stream2.Close();
            Stream2 = null;
        }
    }

    /// <summary>
    /// Disposes metafiles
    /// </summary>
    protected override void ReleaseResources()
    {
        try
        {
            if (Stream2 != null)
            {
                Dispose();
            }
        }
        finally
        {
            base.ReleaseResources();
        }
    }
}
