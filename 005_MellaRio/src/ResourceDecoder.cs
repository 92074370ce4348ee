using System;
using System.IO;

internal class ResourceDecoder
{
    private StreamCipher cipher;

	public ResourceDecoder()
	{
	}
    private void SetCipher(StreamCipher streamCipher)
    {
        if (streamCipher == null)
        {
            cipher = TextHelper2.bbin();
            return;
        }
        cipher = streamCipher;
    }//function end
    internal void DecodeStream(Stream stream, StreamCipher streamCipher)
    {
        byte[] buffer = null;
        short length = 0;
        ushort recordType = 0;
        this.SetCipher(streamCipher);
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            recordType = BitConverter.ToUInt16(buffer, 0);
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                CheckLength(stream, length, 0);
                stream.Seek((long)length, SeekOrigin.Current);
                continue;
            }
            else if (recordType == 133)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                CheckLength(stream, length, 4);
                stream.Seek(4L, SeekOrigin.Current);
                buffer = new byte[length - 4];
                stream.Read(buffer, 0, length - 4);
                buffer = this.DecryptChunk(stream, buffer);
                stream.Seek((long)(4 - length), SeekOrigin.Current);
                stream.Write(buffer, 0, length - 4);
                continue;
            }
            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            CheckLength(stream, length, 0);
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[(int)length];
            stream.Read(buffer, 0, (int)length);
            buffer = this.DecryptChunk(stream, buffer);
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(buffer, 0, (int)length);
        }
    }//function end
    private static void CheckLength(Stream stream, short length, int minimum)
    {
        if (length < minimum || length > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }
    }//function end
    internal void DecodeStreamChunks(Stream stream, PasswordEncryptor encryptor)
    {
        byte[] buffer = null;
        byte[] data = null;
        short length = 0;
        ushort recordType = 0;
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            recordType = BitConverter.ToUInt16(buffer, 0);
            if (recordType > 92)
            {
                if (recordType == 133)
                {
                    stream.Read(buffer, 0, 2);
                    length = BitConverter.ToInt16(buffer, 0);
                    CheckLength(stream, length, 4);
                    stream.Seek(4L, SeekOrigin.Current);
                    buffer = new byte[length - 4];
                    stream.Read(buffer, 0, length - 4);
                    buffer = this.DecryptChunk(stream, buffer, encryptor);
                    stream.Seek((long)(4 - length), SeekOrigin.Current);
                    stream.Write(buffer, 0, length - 4);
                    continue;
                }
                if (recordType == 225)
                {
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                CheckLength(stream, length, 0);
                stream.Seek((long)length, SeekOrigin.Current);
                continue;
            }
            else if (recordType == 92)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                CheckLength(stream, length, 0);
                data = new byte[(int)length];
                stream.Read(data, 0, (int)length);
                data = this.DecryptChunk(stream, data, encryptor);
                stream.Seek((long)(-length), SeekOrigin.Current);
                stream.Write(data, 0, (int)length);
                encryptor.InitBlockKey(0u);
                uint offset = (uint)(stream.Position - length);
                encryptor.EncryptRange(data, offset);
                continue;
            }
            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            CheckLength(stream, length, 0);
            if (length == 0)
            {
                continue;
            }
            data = new byte[(int)length];
            stream.Read(data, 0, (int)length);
            data = this.DecryptChunk(stream, data, encryptor);
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(data, 0, (int)length);
        }
    }//function end
	private byte[] DecryptChunk(Stream stream, byte[] data, PasswordEncryptor encryptor)
    {

        uint num = (uint)(stream.Position - (long)data.Length);
        return encryptor.DecryptRange(data, num);
    }//function end

	private byte[] DecryptChunk(Stream stream, byte[] data)
    {

        uint num = (uint)(stream.Position - (long)data.Length);
        return cipher.haj(data, 0, (ushort)data.Length, num);
    }//function end

	private byte[] TransformRecord(Stream stream, byte[] data, SectionTransform transform)
    {

        int position = (int)(stream.Position - (long)data.Length);
        return transform.bbay(data, position, (short)data.Length);
    }//function end

	private byte[] TransformSection(Stream stream, byte[] data, SectionTransform transform)
    {

        int position = (int)(stream.Position - (long)data.Length);
        return transform.bbaz(data, position, (short)data.Length);
    }//function end
	internal void DecodeSections(Stream stream, SectionTransform transform)
    {
        byte[] buffer = null;
        short length = 0;
        ushort recordType = 0;
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            recordType = BitConverter.ToUInt16(buffer, 0);
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                stream.Seek(8L, SeekOrigin.Current);
                continue;
            }
            else if (recordType == 133)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                CheckLength(stream, length, 4);
                buffer = new byte[(int)length];
                stream.Read(buffer, 0, (int)length);
                buffer = this.TransformSection(stream, buffer, transform);
                stream.Seek((long)(4 - length), SeekOrigin.Current);
                stream.Write(buffer, 4, length - 4);
                continue;
            }
            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            CheckLength(stream, length, 0);
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[(int)length];
            stream.Read(buffer, 0, (int)length);
            buffer = this.TransformSection(stream, buffer, transform);
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(buffer, 0, (int)length);
        }
    }//function end
	internal void DecodeRecords(Stream stream, SectionTransform transform)
    {
        byte[] buffer = null;
        short length = 0;
        ushort recordType = 0;
        stream.Seek(0L, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            recordType = BitConverter.ToUInt16(buffer, 0);
            if (recordType > 133)
            {
                if (recordType == 225)
                {
                    stream.Seek(4L, SeekOrigin.Current);
                    continue;
                }
                if (recordType == 2057)
                {
                    stream.Seek(18L, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordType == 47)
            {
                stream.Seek(8L, SeekOrigin.Current);
                continue;
            }
            else if (recordType == 133)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                CheckLength(stream, length, 4);
                buffer = new byte[(int)length];
                stream.Read(buffer, 0, (int)length);
                buffer = this.TransformRecord(stream, buffer, transform);
                stream.Seek((long)(4 - length), SeekOrigin.Current);
                stream.Write(buffer, 4, length - 4);
                continue;
            }
            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            CheckLength(stream, length, 0);
            if (length == 0)
            {
                continue;
            }
            buffer = new byte[(int)length];
            stream.Read(buffer, 0, (int)length);
            buffer = this.TransformRecord(stream, buffer, transform);
            stream.Seek((long)(-length), SeekOrigin.Current);
            stream.Write(buffer, 0, (int)length);
        }
    }//function end
}//class declaration ResourceDecoder
