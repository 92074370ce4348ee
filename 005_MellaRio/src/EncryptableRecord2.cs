/*
 * Base for BIFF records whose payload can run on into following records and may be encrypted on
 * save. FillRecord resets RecordOffsets and creates the EncryptedRecordEnumerator before the base
 * fill. TryDecryptPayload then walks that enumerator through CollectSegments and AddSegment,
 * appends each following record's bytes to m_data and records where each piece ends. SerializeTo
 * calls PrepareRecord, whose new EncryptionSettings can supply the header length through
 * OnSettingsChanged. It then writes the code, the length and the data, encrypting the data piece
 * by piece at the recorded boundaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;


    [CLSCompliant(false)]
	internal abstract class EncryptableRecord2 : BiffRecord3, ICloneable
    {
        #region Fields
            /// <summary>
            /// This is set only in FillRecord; until then TryDecryptPayload throws and
            /// AddContinueRecordType dereferences null.
            /// </summary>
            protected EncryptedRecordEnumerator Reader;
            private EncryptionSettings m_settings;
        #endregion

        #region Properties
            /// <summary>
            /// This throws until PrepareRecord has assigned m_settings.
            /// </summary>
            protected EncryptionSettings Settings
            {
                get
                {
                    if (m_settings == null)
                        throw new ArgumentNullException(FilePassRecord.b("", 7), FilePassRecord.b("", 7));

                    return m_settings;
                }
            }

            /// <summary>
            /// These are byte offsets in m_data where one source record's data ends. SerializeTo
            /// treats each offset as followed by a 4-byte header when it encrypts.
            /// </summary>
            protected internal List<int> RecordOffsets = new List<int>();
            /// <summary>
            /// A negative value means there is no override; once OnSettingsChanged stores a length,
            /// SerializeTo writes it in the header in place of m_iLength.
            /// </summary>
            private int m_iStoredLength = -1;
        #endregion
        #region .ctor

            protected EncryptableRecord2() : base()
            {
            }
            protected EncryptableRecord2(Stream stream, out int itemSize) : base(stream, out itemSize)
            {}
            protected EncryptableRecord2(int iReserve) : base(iReserve)
            {
            }
        #endregion

        #region Methods
        #region Patterns
            public override void ProcessEncryptedData()
            {
                TryDecryptPayload();
            }
            public override void PrepareRecord(ExcelVersion version)
            {
                AutoGrowData = true;
                // Each call replaces the settings with a new instance that carries its own change
                // handler.
                m_settings = CreateSettings();
            }
            protected virtual EncryptionSettings CreateSettings()
            {
                EncryptionSettings settings = new EncryptionSettings(this);
                settings.AddChangedHandler(new EventHandler(this.OnSettingsChanged));
                
                return settings;
            }
        #endregion

            public override int FillRecord(BinaryReader reader, DataProvider provider,
                IDecryptor decryptor, byte[] buffer)
            {
                // A new list drops offsets from an earlier fill, and the enumerator must exist
                // before base.FillRecord runs.
                RecordOffsets = new List<int>();

                Reader = new EncryptedRecordEnumerator(reader, decryptor, provider);

                return base.FillRecord(reader, provider, decryptor, buffer);
            }
            public override int SerializeTo(BinaryWriter writer, IEncryptor encryptor,
                int streamPosition)
            {
                if (writer == null)
                    throw new ArgumentNullException(FilePassRecord.b("", 11));

                PrepareRecord(ExcelVersion.Version97to2003);

                if (m_iLength < 0)
                    throw new ApplicationException(FilePassRecord.b("", 11));

                writer.Write((ushort) m_iCode);

                // Either length is narrowed to the 16-bit BIFF length field.
                if (m_iStoredLength >= 0)
                    writer.Write((ushort) m_iStoredLength);
                else
                    writer.Write((ushort) m_iLength);

                // This steps past the 2-byte code and 2-byte length, so streamPosition now points
                // at the first data byte.
                streamPosition += 4;

                if (m_data.Length < m_iLength)
                    throw new ApplicationException(FilePassRecord.b("", 11) + GetType().Name);

                if (encryptor != null)
                {
                    int limit = StartDecodingOffset;
                    int lastLimit = RecordOffsets.Count;
                    DataProvider provider = new ByteArrayDataProvider(m_data);


                    #region Predictive None / Single, fill data and exit
                    // With no boundaries, one span from StartDecodingOffset to m_iLength is
                    // encrypted at that span's own stream position.
                    if (lastLimit <= 0)
                    {
                        encryptor.Encrypt(provider, limit, m_iLength - limit, (long) (streamPosition + limit));
                    }
                    #endregion
                    else
                    {
                        // m_iLength becomes the last boundary so the loop also covers the tail.
                        // With StartDecodingOffset 0, offsets [100] and m_iLength 150, the span
                        // 0–100 is encrypted at P. streamPosition then becomes P+104, and the span
                        // 104–150, 46 bytes, is encrypted there.
                        RecordOffsets.Add(m_iLength);
                        lastLimit++;

                        int iOldLimit = StartDecodingOffset;
                        int iExtraDone = 0;

                        while (iExtraDone < lastLimit)
                        {
                            int iLimit = RecordOffsets[iExtraDone];
                            int iDataToDecrypt = iLimit - iOldLimit;

                            encryptor.Encrypt(provider, iOldLimit, iDataToDecrypt, (long) streamPosition);

                            streamPosition += iDataToDecrypt + 4;
                            // The 4 bytes after each boundary are skipped, both in the stream
                            // position and in the m_data offset.
                            iOldLimit = iLimit + 4;
                            ++iExtraDone;
                        }
                    }
                }

                writer.Write(m_data, 0, m_iLength);

                return m_iLength + 4;
            }

            /// <summary>
            /// RecordOffsets receives m_data.Length first, then each running end of the appended
            /// data. The method returns false, with m_data unchanged, when nothing follows.
            /// </summary>
            protected virtual bool TryDecryptPayload()
            {
                if (Reader != null)
                {
                    Reader.Initialize();

                    int nRecordLength = m_data.Length;
                    RecordOffsets.Clear();
                    RecordOffsets.Add(nRecordLength);

                    ((IEnumerator) Reader).Reset();

                    int iAddedBytes;
                    List<byte[]> segments = CollectSegments(out iAddedBytes,
                        ref nRecordLength);

                    int nSegCount = segments.Count;

                    if (nSegCount <= 0)
                        return false;

                    // Only the first m_iLength bytes of the old buffer are kept, and segment bytes
                    // follow directly with no header bytes between them.
                    byte[] provider = new byte[iAddedBytes + m_iLength];
                    Buffer.BlockCopy(m_data, 0, provider, 0, m_iLength);

                    int nPosition = m_iLength;
                    int iSegment = 0;

                    while (iSegment < nSegCount)
                    {
                        byte[] segment = segments[iSegment];
                        int segmentLength = segment.Length;

                        Buffer.BlockCopy(segment, 0, provider, nPosition, segmentLength);

                        nPosition += segmentLength;

                        ++iSegment;
                    }
                    m_data = provider;

                    return nSegCount > 0;
                }
                
                throw new ArgumentNullException(FilePassRecord.b("", 1));
            }

            /// <summary>
            /// This rewinds the enumerator and takes every record it yields. For example, iOffset
            /// 50 with segments of 20 and 30 bytes adds 70 and 100 to RecordOffsets and sets
            /// iAddedBytes to 50.
            /// </summary>
            protected List<byte[]> CollectSegments(out int iAddedBytes, ref int iOffset)
            {
                ((IEnumerator) Reader).Reset();

                List<byte[]> result = new List<byte[]>();
                iAddedBytes = 0;

                while (((IEnumerator) Reader).MoveNext())
                {
                    int length = AddSegment(result,
                        Reader.GetCurrentRecord());

                    iOffset += length;
                    iAddedBytes += length;
                    RecordOffsets.Add(iOffset);
                }

                return result;
            }
            /// <summary>
            /// An override can change which bytes are kept, and CollectSegments advances the
            /// offsets by whatever count it returns.
            /// </summary>
            protected virtual int AddSegment(List<byte[]> segments, BiffRecordRaw record)
            {
                if (record == null)
                    throw new ArgumentNullException(FilePassRecord.b("", 15));

                if (segments == null)
                    throw new ArgumentNullException(FilePassRecord.b("", 15));

                byte[] data = record.Data;
                segments.Add(data);

                return data.Length;
            }
            protected virtual void OnSettingsChanged(object sender, EventArgs e)
            {
                // The sender must be an EncryptionSettings, or the cast throws.
                EncryptionSettings settings = (EncryptionSettings) sender;
                settings.RemoveChangedHandler(new EventHandler(this.OnSettingsChanged));
                m_iStoredLength = settings.GetRecordLength();
            }

            protected void AddContinueRecordType(TBIFFRecord recordType)
            {
                Reader.AddRecordType(recordType);
            }
            public override object Clone()
            {
                EncryptableRecord2 record = (EncryptableRecord2) base.Clone();
                record.RecordOffsets = ArrayCopier.CopyList<int>(RecordOffsets);

                return record;
            }
        #endregion
    }
