using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Abstract class representing a record whose data can be encrypted
/// and split over Continue records.
/// </summary>
[CLSCompliant(false)]
internal abstract class EncryptedRecordBase : BiffBaseRecord
{
    #region Fields

    private const int DEF_BLOCK_HEADER_SIZE = 4;

    private const int DEF_CONTINUE_CODE = 60;

    protected int encryptedFromIndex = -1;

    internal List<int> blockOffsets = new List<int>();

    private int m_iMaskForHighBits = 0xFFFF;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the code of the record that continues this record.
    /// </summary>
    public virtual TBIFFRecord ContinueRecordID
    {
        get { return TBIFFRecord.Continue; }
    }

    /// <summary>
    /// Gets a value indicating whether the Continue headers are kept
    /// inside the record data.
    /// </summary>
    protected virtual bool HasEncryptedData
    {
        get { return false; }
    }

    #endregion

    #region Methods

    #region Read/Write

    /// <summary>
    /// Fills internal immutable record data from the specified BIFF stream.
    /// </summary>
    /// <param name="reader">Stream to read record from.</param>
    /// <param name="pData">Class that provides random access to the BIFF format data packed in arbitrary pieces.</param>
    /// <param name="decryptor">Decryptor.</param>
    /// <param name="key">Decryption key.</param>
    /// <returns>Number of bytes read from the stream.</returns>
    public override int FillRecord(BinaryReader reader, DataProvider pData,
        IDecryptor decryptor, byte[] key)
    {
        blockOffsets = new List<int>();

        Stream stmInput = reader.BaseStream;

        long iStartPos = stmInput.Position;

        //read short header
        pData.Read(reader, 0, DEF_BLOCK_HEADER_SIZE, key);
        int iSizeAndNumber = pData.ReadInt32(0);

        m_iCode = iSizeAndNumber & m_iMaskForHighBits;
        iSizeAndNumber >>= 16;
        m_iLength = iSizeAndNumber & m_iMaskForHighBits;
        //memorize the size of the first part of record (out of Continue blocks)
        int iSize1 = m_iLength;

        int iCode = 0;
        int iOwnLength = 0;
        int iCount = 0;

        int iContinueId = (int)ContinueRecordID;

        do
        {
            if (iCount > 0 && HasEncryptedData)
            {
                iOwnLength += DEF_BLOCK_HEADER_SIZE;
            }

            stmInput.Position += iSize1;
            iOwnLength += iSize1;
            iCount++;
            blockOffsets.Add(iOwnLength);

            pData.Read(reader, 0, DEF_BLOCK_HEADER_SIZE, key);
            iSizeAndNumber = pData.ReadInt32(0);
            iCode = iSizeAndNumber & m_iMaskForHighBits;
            iSizeAndNumber >>= 16;
            iSize1 = iSizeAndNumber & m_iMaskForHighBits;
        }
        while (iCode == DEF_CONTINUE_CODE || iCode == iContinueId);

        m_arrData.EnsureCapacity(iOwnLength);

        //Restore original stream position
        stmInput.Position = iStartPos;

        int iDataOffset = 0;

        if (HasEncryptedData)
        {
            stmInput.Position += DEF_BLOCK_HEADER_SIZE;
            m_arrData.Read(reader, 0, iOwnLength, key);

            if (decryptor != null)
            {
                int iBegContinue = 0;
                long lStreamPosition = iStartPos + DEF_BLOCK_HEADER_SIZE;

                for (int i = 0; i < iCount; i++)
                {
                    int iEndContinue = blockOffsets[i];
                    int iTotalBytes = iEndContinue - iBegContinue;

                    decryptor.Decrypt(m_arrData, iBegContinue, iTotalBytes, lStreamPosition);

                    lStreamPosition += iTotalBytes + DEF_BLOCK_HEADER_SIZE;
                    iBegContinue = iEndContinue + DEF_BLOCK_HEADER_SIZE;
                }
            }
        }
        else
        {
            for (int i = 0; i < iCount; i++)
            {
                pData.Read(reader, 0, DEF_BLOCK_HEADER_SIZE, key);
                int iBlockSize = pData.ReadInt16(2);
                m_arrData.Read(reader, iDataOffset, iBlockSize, key, decryptor);
                iDataOffset += iBlockSize;
            }
        }

        m_iLength = iOwnLength;
        ParseStructure();

        int iBytesRead = (int)(stmInput.Position - iStartPos);

        return iBytesRead;
    }
    
    #endregion

    #region WriteContinue

    /// <summary>
    /// Writes a record to the specified BIFF stream.
    /// </summary>
    /// <param name="writer">Stream to write data to.</param>
    /// <param name="pData">Class that contains arbitrary pieces of the BIFF format.</param>
    /// <param name="encryptor">Encryptor.</param>
    /// <param name="iStreamPosition">Position of the record in the stream.</param>
    public override int WriteRecord(BinaryWriter writer, DataProvider pData,
        IEncryptor encryptor, int iStreamPosition)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (NeedInfill)
        {
            InfillInternalData(ExcelVersion.Version97to2003);
        }

        if (m_iLength < 0)
            throw new ApplicationException("Record length is negative.");

        writer.Write((ushort)m_iCode);
        iStreamPosition += 2;

        if (encryptedFromIndex >= 0)
        {
            writer.Write((ushort)encryptedFromIndex);
        }
        else
        {
            writer.Write((ushort)m_iLength);
        }

        iStreamPosition += 2;

        if (encryptor != null)
        {
            int iOffset = this.StartDecodingOffset;

            if (blockOffsets.Count > 0)
            {
                if (!HasEncryptedData && blockOffsets[blockOffsets.Count - 1] != m_iLength)
                {
                    blockOffsets.Add(m_iLength);
                }

                int iBegContinue = this.StartDecodingOffset;
                int iLength = blockOffsets.Count;
                for (int i = 0; i < iLength; i++)
                {
                    int iEndContinue = blockOffsets[i];
                    int iTotalBytes = iEndContinue - iBegContinue;

                    encryptor.Encrypt(m_arrData, iBegContinue, iTotalBytes, iStreamPosition);

                    iStreamPosition += iTotalBytes + 4;
                    iBegContinue = iEndContinue + 4;
                }
            }
            else
            {
                encryptor.Encrypt(m_arrData, iOffset, m_iLength - iOffset,
                    iStreamPosition + iOffset);
            }
        }

        byte[] buffer = ((BiffDataBuffer)pData).GetBuffer();
        m_arrData.WriteInto(writer, 0, m_iLength, buffer);

        if (!NeedDataArray)
        {
            m_arrData.Clear();
        }

        NeedInfill = true;

        return m_iLength + DEF_BLOCK_HEADER_SIZE;
    }

    /// <summary>
    /// Returns cloned version of the class.
    /// </summary>
    public override object Clone()
    {
        EncryptedRecordBase obj = (EncryptedRecordBase)base.Clone();
        obj.blockOffsets = CloneHelper.CloneBiffRecords<int>(blockOffsets);
        if (m_arrData != null)
        {
            obj.m_arrData = UnitConverter.CreateBuffer();
            obj.m_arrData.EnsureCapacity(m_arrData.Capacity);
            m_arrData.CopyTo(0, obj.m_arrData, 0, m_arrData.Capacity);
        }
        return obj;
    }
    #endregion

    #endregion
}
