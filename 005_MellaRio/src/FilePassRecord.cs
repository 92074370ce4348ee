using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// The FILEPASS record (MS-XLS 2.4.117), which the record factories register under number 47: it
/// says how the rest of the workbook stream is encrypted. Its first two bytes give the kind (0 XOR
/// obfuscation, 1 RC4); the key data of that kind that follows is kept as it was read and written back.
/// </summary>
[RecordType(TBIFFRecord.FilePass)]
internal partial class FilePassRecord : BiffRecordRaw
{
    private ushort m_encryptionType;

    private byte[] m_encryptionInfo = new byte[0];

    internal ushort EncryptionType
    {
        get { return m_encryptionType; }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {
        m_encryptionType = provider.ReadUInt16(offset);
        m_encryptionInfo = new byte[System.Math.Max(length - 2, 0)];
        provider.ReadArray(offset + 2, m_encryptionInfo);
    }

    public override void InfillInternalData(DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_encryptionType);
        provider.WriteBytes(offset + 2, m_encryptionInfo);
        m_iLength = 2 + m_encryptionInfo.Length;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 2 + m_encryptionInfo.Length;
    }
}
