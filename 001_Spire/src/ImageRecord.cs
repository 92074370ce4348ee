/*
 * Builds and serializes an image record made of encoded bytes in Payload, a uid set from those
 * bytes, and header Index, Level and Size chosen by format. JPEG input stays JPEG, three detected
 * stream types are kept byte for byte, and anything else is re-encoded to PNG, with an optional
 * fallback to the raw bytes. readRecordData, writeRecordData and getPartSize agree on a layout of
 * a uid, one byte and the payload.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class ImageRecord : ImageRecord2
{
    internal ImageRecord()
    {
    }

    /// <summary>
    /// Only JPEG keeps its encoding; every other raw format, such as GIF or BMP, is saved as PNG.
    /// </summary>
    internal ImageRecord(Bitmap _image)
    {
        ImageFormat imageFormat;
        if (_image.RawFormat.Equals(ImageFormat.Jpeg))
        {
            bxg().Index = 61469;
            bxg().Level = 1130;
            imageFormat = ImageFormat.Jpeg;
        }
        else
        {
            bxg().Index = 61470;
            bxg().Level = 1760;
            imageFormat = ImageFormat.Png;
        }

        MemoryStream memoryStream = new MemoryStream();
        _image.Save(memoryStream, imageFormat);
        memoryStream.Close();
        Payload = memoryStream.ToArray();
        SetUid(Payload);
        // Size is the uid length plus one, for the single byte writeRecordData writes after the
        // uid.
        bxg().Size = Uid.ToByteArray().Length + 1;
    }

    internal ImageRecord(MemoryStream _image) : this(_image, false, ImageDataMode.Unknown)
    {
    }

    internal ImageRecord(MemoryStream _image, ImageDataMode _fileFormat) : this(_image, true, _fileFormat)
    {
    }

    /// <summary>
    /// _keepOriginal decides whether undecodable data is stored raw or the ArgumentException is
    /// rethrown; only the overload taking an ImageDataMode sets it.
    /// </summary>
    private ImageRecord(MemoryStream _image, bool _keepOriginal, ImageDataMode _fileFormat)
    {
        StreamHeaderReader headerReader = new StreamHeaderReader(_image);
        bool needsConversion = true;
        if (headerReader.iwc())
        {
            int type = headerReader.ivr();
            // Only these three detected types are stored unchanged; iun gets the JPEG header
            // values, the other two the PNG values.
            if (type == StreamHeaderReader.iun || type == StreamHeaderReader.iuo || type == StreamHeaderReader.iup)
            {
                if (type == StreamHeaderReader.iun)
                {
                    bxg().Index = 61469;
                    bxg().Level = 1130;
                }
                else
                {
                    bxg().Index = 61470;
                    bxg().Level = 1760;
                }

                Payload = _image.ToArray();
                SetUid(Payload);
                bxg().Size = Uid.ToByteArray().Length + 1;
                needsConversion = false;
            }
        }

        if (needsConversion)
        {
            bxg().Index = 61470;
            bxg().Level = 1760;
            try
            {
                // Rewinds so decoding starts at the first byte even if the header check advanced
                // the stream.
                _image.Position = 0L;
                Bitmap bitmap = new Bitmap(_image);
                MemoryStream memoryStream = new MemoryStream();
                bitmap.Save(memoryStream, ImageFormat.Png);
                memoryStream.Close();
                bitmap.Dispose();
                Payload = memoryStream.ToArray();
                SetUid(Payload);
                bxg().Size = Uid.ToByteArray().Length + 1;
            }
            catch (ArgumentException e)
            {
                // Bitmap throws ArgumentException for data it cannot decode; with a known format,
                // the raw bytes are kept and Index is offset by the format's enum value.
                if (_keepOriginal)
                {
                    GraphicsUtils.LogException(e);
                    bxg().Index = 61464 + (int)_fileFormat;
                    bxg().Level = (int)_fileFormat;
                    Payload = _image.ToArray();
                    SetUid(Payload);
                    bxg().Size = Uid.ToByteArray().Length + 1;
                }
                else
                {
                    throw;
                }
            }
        }
    }
    internal override void writeData(Stream _stream)
    {
        byte[] data = ToBytes();
        _stream.Write(data, 0, data.Length);
    }

    internal override byte[] getEntityModel()
    {
        byte[] array;
        if (Format == ImageDataMode.Dib)
        {
            array = DataEncoder.tki(Payload);
        }
        else
        {
            array = Payload;
        }

        return array;
    }

    internal override System.Drawing.Image getPicture(SizeF _size)
    {
        Image result;
        try
        {
            byte[] array;
            if (Format == ImageDataMode.Dib)
            {
                array = DataEncoder.tki(Payload);
            }
            else
            {
                array = Payload;
            }

            // Copying into a new Bitmap lets the source stream be closed, which GDI+ otherwise
            // needs kept open while the bitmap lives.
            MemoryStream memoryStream = new MemoryStream(array, false);
            Bitmap bitmap = new Bitmap(memoryStream);
            Bitmap picture;
            if (_size.IsEmpty)
            {
                picture = new Bitmap(bitmap);
            }
            else
            {
                // ToSize truncates, so a 10.7 by 4.2 size gives a 10 by 4 bitmap.
                picture = new Bitmap(bitmap, _size.ToSize());
            }

            bitmap.Dispose();
            memoryStream.Close();
            result = picture;
        }
        catch (Exception _e)
        {
            // Any failure, including undecodable data, gives null instead of an exception.
            GraphicsUtils.LogException(_e);
            result = null;
        }

        return result;
    }

    protected override void readRecordData(BinaryReader _reader)
    {
        Uid = ImageRecord2.ReadUid(_reader);
        _reader.ReadByte();
        int headerLength = 1;
        // Bit 0 of Level marks 16 extra header bytes; they are skipped and the bit is cleared,
        // since writeRecordData never writes them.
        if ((bxg().Level & 1) > 0)
        {
            _reader.ReadBytes(16);
            headerLength += 16;
            PackedHeader header = bxg();
            header.Level = header.Level & -2;
        }

        // Example: Size 1000 with bit 0 set gives 1000 - 16 - 17 = 967 payload bytes; a negative
        // result, or one larger than a seekable stream has left, is rejected.
        int dataLength = bxg().Size - 16 - headerLength;
        if (dataLength < 0 || (_reader.BaseStream.CanSeek && dataLength > _reader.BaseStream.Length - _reader.BaseStream.Position))
        {
            throw new InvalidDataException();
        }
        Payload = _reader.ReadBytes(dataLength);
    }
    protected override void writeRecordData(BinaryWriter _writer)
    {
        _writer.Write(this.Uid.ToByteArray());
        _writer.Write((byte)255);
        _writer.Write(this.Payload);
    }
    internal override int getPartSize()
    {
        // Eight bytes plus what writeRecordData writes; with a 16-byte uid and a 100-byte payload,
        // that is 125.
        int result = 8 + this.Uid.ToByteArray().Length + 1 + this.Payload.Length;
        return result;
    }
}
