using System;
using System.IO;

internal class RecordPatcher2
{
    private CredentialInfo credentials;

    public RecordPatcher2()
    {
    }

    private void SetCredentials(CredentialInfo credentialInfo)
    {
        if (credentialInfo == null)
        {
            this.credentials = NameValidator2.bbjf();
        }
        else
        {
            this.credentials = credentialInfo;
        }
    }

    internal void PatchTableRecords(Stream stream, CredentialInfo credentialInfo)
    {
        this.SetCredentials(credentialInfo);
        stream.Seek(0, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordId = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordId > 133)
            {
                if (recordId == 225)
                {
                    stream.Seek(4, SeekOrigin.Current);
                    continue;
                }
                if (recordId == 2057)
                {
                    stream.Seek(18, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordId == 47)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                stream.Seek(length, SeekOrigin.Current);
                continue;
            }
            else if (recordId == 133)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                stream.Seek(4, SeekOrigin.Current);
                byte[] sheetData = new byte[length - 4];
                stream.Read(sheetData, 0, length - 4);
                sheetData = this.EncryptTableRecord(stream, sheetData);
                stream.Seek(4 - length, SeekOrigin.Current);
                stream.Write(sheetData, 0, length - 4);
                continue;
            }

            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            if (length != 0)
            {
                byte[] data = new byte[length];
                stream.Read(data, 0, length);
                data = this.EncryptTableRecord(stream, data);
                stream.Seek(-length, SeekOrigin.Current);
                stream.Write(data, 0, length);
            }
        }
    }

    internal void PatchIndexedRecords(Stream stream, RecordEncryptor encryptor)
    {
        stream.Seek(0, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordId = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordId > 92)
            {
                if (recordId == 133)
                {
                    stream.Read(buffer, 0, 2);
                    length = BitConverter.ToInt16(buffer, 0);
                    stream.Seek(4, SeekOrigin.Current);
                    byte[] sheetData = new byte[length - 4];
                    stream.Read(sheetData, 0, length - 4);
                    sheetData = this.EncryptIndexedRecord(stream, sheetData, encryptor);
                    stream.Seek(4 - length, SeekOrigin.Current);
                    stream.Write(sheetData, 0, length - 4);
                    continue;
                }
                if (recordId == 225)
                {
                    stream.Seek(4, SeekOrigin.Current);
                    continue;
                }
                if (recordId == 2057)
                {
                    stream.Seek(18, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordId == 47)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                stream.Seek(length, SeekOrigin.Current);
                continue;
            }
            else if (recordId == 92)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                byte[] userData = new byte[length];
                stream.Read(userData, 0, length);
                userData = this.EncryptIndexedRecord(stream, userData, encryptor);
                stream.Seek(-length, SeekOrigin.Current);
                stream.Write(userData, 0, length);
                encryptor.PrepareBlockKey(0);
                uint position = (uint)(stream.Position - length);
                encryptor.DecryptBlock(userData, position);
                continue;
            }

            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            if (length != 0)
            {
                byte[] data = new byte[length];
                stream.Read(data, 0, length);
                data = this.EncryptIndexedRecord(stream, data, encryptor);
                stream.Seek(-length, SeekOrigin.Current);
                stream.Write(data, 0, length);
            }
        }
    }

    private byte[] EncryptIndexedRecord(Stream stream, byte[] data, RecordEncryptor encryptor)
    {
        uint position = (uint)(stream.Position - data.Length);
        return encryptor.EncryptBlock(data, position);
    }

    private byte[] EncryptTableRecord(Stream stream, byte[] data)
    {
        uint position = (uint)(stream.Position - data.Length);
        return this.credentials.hay(data, 0, (ushort)data.Length, position);
    }

    private byte[] TransformSegmentAlt(Stream stream, byte[] data, NameHash hash)
    {
        int position = (int)(stream.Position - data.Length);
        return hash.bbbq(data, position, (short)data.Length);
    }

    private byte[] TransformSegment(Stream stream, byte[] data, NameHash hash)
    {
        int position = (int)(stream.Position - data.Length);
        return hash.bbbr(data, position, (short)data.Length);
    }

    internal void PatchSegmentRecords(Stream stream, NameHash hash)
    {
        stream.Seek(0, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordId = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordId > 133)
            {
                if (recordId == 225)
                {
                    stream.Seek(4, SeekOrigin.Current);
                    continue;
                }
                if (recordId == 2057)
                {
                    stream.Seek(18, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordId == 47)
            {
                stream.Seek(8, SeekOrigin.Current);
                continue;
            }
            else if (recordId == 133)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                byte[] sheetData = new byte[length];
                stream.Read(sheetData, 0, length);
                sheetData = this.TransformSegment(stream, sheetData, hash);
                stream.Seek(4 - length, SeekOrigin.Current);
                stream.Write(sheetData, 4, length - 4);
                continue;
            }

            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            if (length != 0)
            {
                byte[] data = new byte[length];
                stream.Read(data, 0, length);
                data = this.TransformSegment(stream, data, hash);
                stream.Seek(-length, SeekOrigin.Current);
                stream.Write(data, 0, length);
            }
        }
    }

    internal void PatchSegmentRecordsAlt(Stream stream, NameHash hash)
    {
        stream.Seek(0, SeekOrigin.Begin);
        while (stream.Position < stream.Length)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            ushort recordId = BitConverter.ToUInt16(buffer, 0);
            short length;
            if (recordId > 133)
            {
                if (recordId == 225)
                {
                    stream.Seek(4, SeekOrigin.Current);
                    continue;
                }
                if (recordId == 2057)
                {
                    stream.Seek(18, SeekOrigin.Current);
                    continue;
                }
            }
            else if (recordId == 47)
            {
                stream.Seek(8, SeekOrigin.Current);
                continue;
            }
            else if (recordId == 133)
            {
                stream.Read(buffer, 0, 2);
                length = BitConverter.ToInt16(buffer, 0);
                byte[] sheetData = new byte[length];
                stream.Read(sheetData, 0, length);
                sheetData = this.TransformSegmentAlt(stream, sheetData, hash);
                stream.Seek(4 - length, SeekOrigin.Current);
                stream.Write(sheetData, 4, length - 4);
                continue;
            }

            stream.Read(buffer, 0, 2);
            length = BitConverter.ToInt16(buffer, 0);
            if (length != 0)
            {
                byte[] data = new byte[length];
                stream.Read(data, 0, length);
                data = this.TransformSegmentAlt(stream, data, hash);
                stream.Seek(-length, SeekOrigin.Current);
                stream.Write(data, 0, length);
            }
        }
    }
}
