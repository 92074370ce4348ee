/*
 * Base for image records that holds a GUID and a raw payload byte array. Serialization, byte
 * export, rendering at a given size and data length are left to subclasses. Format turns the
 * header's record type into an ImageDataMode, and GetImageFormat maps that mode onto a
 * System.Drawing ImageFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

internal abstract class ImageRecord2 : RecordBase2
{
    protected const int GuidSize = 16;
    private Guid uid = Guid.Empty;
    private byte[] payload = null;
    internal int SlotIndex;
    internal abstract void WriteTo(Stream stream);
    internal abstract byte[] ToBytes();
    internal abstract System.Drawing.Image RenderImage(SizeF size);
    internal abstract override int GetDataLength();
    [System.Runtime.CompilerServices.SpecialName]
    internal Guid Uid()
    {
        return this.uid;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Uid(Guid value)
    {
        this.uid = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] Payload()
    {
        return this.payload;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Payload(byte[] value)
    {
        this.payload = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ImageDataMode Format()
    {
        // Subtracts a fixed base from the header's record type, so consecutive record types map to
        // consecutive ImageDataMode values. The result is not range-checked here, so an unknown
        // value only fails later, in GetImageFormat.
        return (ImageDataMode)(this.GetHeader().GetRecordType() - 61464);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Imaging.ImageFormat GetImageFormat()
    {
        ImageDataMode mode = this.Format();
        switch (mode)
        {
            case ImageDataMode.Wmf:
                return System.Drawing.Imaging.ImageFormat.Wmf;
            case ImageDataMode.Emf:
                return System.Drawing.Imaging.ImageFormat.Emf;
            // Pict data is reported with the Emf format.
            case ImageDataMode.Pict:
                return System.Drawing.Imaging.ImageFormat.Emf;
            case ImageDataMode.Jpeg:
                return System.Drawing.Imaging.ImageFormat.Jpeg;
            case ImageDataMode.Png:
                return System.Drawing.Imaging.ImageFormat.Png;
            case ImageDataMode.Dib:
                return System.Drawing.Imaging.ImageFormat.Bmp;
            // Any mode outside the six listed cases throws, including an out-of-range value cast
            // by Format.
            default:
                throw new Exception("mooedy");
        }
    }
    protected static Guid ReadUid(BinaryReader reader)
    {
        // Reads exactly 16 bytes, matching GuidSize. If the stream has fewer bytes left, ReadBytes
        // returns a shorter array and the Guid constructor throws ArgumentException.
        return new System.Guid(reader.ReadBytes(16));
    }
    protected void SetUid(byte[] data)
    {
        this.uid = GuidConverter.FromBytes(data);
    }
    protected ImageRecord2()
    {
    }
}
