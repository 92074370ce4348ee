/*
 * Reads a workbook-level record stream. ParseRecord first calls ReadBeginOfFile, then loops: it
 * reads a 16-bit record type into agew and either handles the body inline or passes it to a
 * dedicated reader, until type 10 ends the loop. Most inline cases call ReadRecordData, then
 * interpret bytes of agez and store the results on agep, its workbook settings or its extra-record
 * collections. Type 47 checks the password from ageo's settings against one of three header
 * layouts, then calls DecryptStream on the base stream before later records are read.
 * LoadEmbeddedPackage gathers a record and its 2175 continuations into memory and parses an
 * archived XML workbook part from it.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Text;

internal partial class RecordStreamReader
{
    /// <summary>
    /// Each record is consumed as a 16-bit type, then a 16-bit length and body. Every case must
    /// consume exactly its own body, because the next pass reads the following type from the
    /// current position. Only type 10 returns. Unknown types fall to default and are skipped. A bad
    /// encryption header or a wrong password ends parsing with an exception.
    /// </summary>
    internal void ParseRecord(RecordReader4 bw)
    {
        ReadBeginOfFile(bw);
        while (true)
        {
            agew = bw.ReadUInt16(agey);
            switch (agew)
            {
                case 10:
                {
                    bw.Skip(2);
                    // The width is rounded up to the next multiple of 8 above the padded character
                    // width. For example, with char width 7 and padding 5: (56 + 5) / 8 = 7, plus
                    // 1 is 8, times 8 is 64. The column width is then (64 - 5) / 7, about 8.43,
                    // and it is applied to every sheet.
                    int width = ((agep.GetCharWidth() * 8 + agep.GetCellPadding()) / 8 + 1) * 8;
                    double columnWidth = (double)(width - agep.GetCellPadding()) / (double)agep.GetCharWidth();
                    for (int i = 0; i < agep.Count; i++)
                    {
                        BlockTable table = agep.GetSheet(i).GetBlockTable();
                        table.Cells().SetDefaultColumnWidth(columnWidth);
                    }
                    // This is the only normal exit from the loop.
                    return;
                }
                case 14:
                    ReadRecordData(bw);
                    // A zero first byte turns precision-as-displayed on. A nonzero byte leaves the
                    // setting as it was.
                    if (agez[0] == 0)
                    {
                        agep.GetWorkbook().Settings().SetPrecisionAsDisplayed(true);
                    }
                    break;
                case 18:
                    ReadRecordData(bw);
                    // agex is checked first, so an empty body never indexes agez. The sheet counts
                    // as protected only when the first byte is exactly 1.
                    agep.SetProtected(agex != 0 && agez[0] == 1);
                    break;
                case 19:
                    ReadRecordData(bw);
                    agep.SetPasswordHash(BitConverter.ToUInt16(agez, 0));
                    break;
                case 23: ReadRangeTable(bw); break;
                case 24: ReadStyleRecord(bw); break;
                case 25:
                    ReadRecordData(bw);
                    agep.SetWindowProtected(agez[0] == 1);
                    break;
                case 34:
                    ReadRecordData(bw);
                    // agez is checked for null before its first byte decides whether the 1904 date
                    // system is enabled.
                    if (agez != null && agez[0] != 0)
                    {
                        agep.GetWorkbook().Settings().SetDate1904(true);
                    }
                    break;
                case 47:
                {
                    // Type 47 reads its length and body directly instead of through
                    // ReadRecordData, so the header bytes are in agez before any decryption
                    // starts.
                    agex = bw.ReadUInt16(agey);
                    agez = new byte[agex];
                    bw.Read(agez);
                    string password = ageo.Settings().GetPassword();
                    // Two leading zero bytes select the short layout. It has a 16-bit key at bytes
                    // 2–3 and a 16-bit verifier at bytes 4–5.
                    if (agez[0] == 0 && agez[1] == 0)
                    {
                        if (string.IsNullOrEmpty(password))
                        {
                            password = "";
                        }
                        ushort key = BitConverter.ToUInt16(agez, 2);
                        ushort verifier = BitConverter.ToUInt16(agez, 4);
                        // A password that fails verification throws before DecryptStream, so the
                        // stream is never switched over.
                        if (!PasswordVerifier.Verify(password, verifier, key))
                        {
                            throw new SpreadsheetException2(ErrorCode2.InvalidPassword, "");
                        }
                        DecryptStream(bw.BaseStream, agff, new PasswordVerifier(password));
                    }
                    else if (agez[4] == 1)
                    {
                        // The layout holds three 16-byte fields at offsets 6, 22 and 38, and 38 +
                        // 16 = 54 bytes must be present.
                        if (agez.Length < 54)
                        {
                            throw new InvalidDataException();
                        }
                        byte[] salt = new byte[16];
                        byte[] verifier = new byte[16];
                        byte[] verifierHash = new byte[16];
                        Array.Copy(agez, 6, salt, 0, 16);
                        Array.Copy(agez, 22, verifier, 0, 16);
                        Array.Copy(agez, 38, verifierHash, 0, 16);
                        try
                        {
                            // Any exception while building the protection or decrypting is
                            // reported as InvalidPassword. The protection object is stored on agep
                            // before decryption starts.
                            ProtectionInfo protection = new ProtectionInfo(string.IsNullOrEmpty(password) ? "" : password, salt, verifier, verifierHash);
                            agep.SetProtection(protection);
                            DecryptStream(bw.BaseStream, agff, protection);
                        }
                        catch
                        {
                            if (string.IsNullOrEmpty(ageo.Settings().GetPassword()))
                            {
                                throw new SpreadsheetException2(ErrorCode2.InvalidPassword, "");
                            }
                            throw new SpreadsheetException2(ErrorCode2.InvalidPassword, "");
                        }
                    }
                    else
                    {
                        // This layout needs at least the 4-byte header size at offset 10.
                        if (agez.Length < 14)
                        {
                            throw new InvalidDataException();
                        }
                        int size = BitConverter.ToInt32(agez, 10);
                        // The header block holds 34 bytes of fixed fields followed by a provider
                        // name of size − 34 bytes. The upper bound keeps room for the 4-byte
                        // header size field before the block and the 4-byte salt size after it: 14
                        // + size + 4 ≤ length.
                        if (size < 34 || size > agez.Length - 18)
                        {
                            throw new InvalidDataException();
                        }
                        int offset = 10;
                        // These fields are read relative to the start of the size field at offset
                        // 10.
                        uint algorithmId = BitConverter.ToUInt32(agez, offset + 12);
                        uint hashAlgorithmId = BitConverter.ToUInt32(agez, offset + 16);
                        uint keySize = BitConverter.ToUInt32(agez, offset + 20);
                        uint providerType = BitConverter.ToUInt32(agez, offset + 24);
                        // The provider name is UTF-16 text that fills the rest of the header
                        // block.
                        string providerName = Encoding.Unicode.GetString(agez, offset + 36, size - 34);
                        // For example, when size is 34 the provider name is empty, and the salt
                        // size is read from offset 48.
                        offset = 14 + size;
                        size = BitConverter.ToInt32(agez, offset);
                        offset += 4;
                        // The arithmetic is done in long, so a large size cannot overflow the
                        // bound check. Salt and verifier share the same length, hence 2 × size.
                        if (size < 0 || offset + 2L * size + 4 > agez.Length)
                        {
                            throw new InvalidDataException();
                        }
                        byte[] salt = new byte[size];
                        byte[] verifier = new byte[size];
                        Array.Copy(agez, offset, salt, 0, size);
                        offset += size;
                        Array.Copy(agez, offset, verifier, 0, size);
                        offset += size;
                        size = BitConverter.ToInt32(agez, offset);
                        // The verifier hash has its own length prefix, which is checked against
                        // the remaining bytes in the same way.
                        if (size < 0 || offset + 4L + size > agez.Length)
                        {
                            throw new InvalidDataException();
                        }
                        byte[] verifierHash = new byte[size];
                        offset += 4;
                        Array.Copy(agez, offset, verifierHash, 0, size);
                        try
                        {
                            EncryptionInfo info = new EncryptionInfo(string.IsNullOrEmpty(password) ? "" : password, salt, providerName, providerType, 0u, hashAlgorithmId, algorithmId, keySize);
                            // The password is checked against verifier and verifierHash before
                            // decrypting. Only on success are the CryptoApi encryption type and
                            // the key size recorded on the workbook.
                            if (!info.VerifyPassword(verifier, verifierHash))
                            {
                                throw new SpreadsheetException2(ErrorCode2.InvalidPassword, "");
                            }
                            DecryptStream(bw.BaseStream, agff, info);
                            agep.GetWorkbook().SetEncryptionType(FlagKind3.CryptoApi);
                            agep.GetWorkbook().SetKeySize((int)keySize);
                        }
                        catch
                        {
                            if (string.IsNullOrEmpty(ageo.Settings().GetPassword()))
                            {
                                throw new SpreadsheetException2(ErrorCode2.InvalidPassword, "");
                            }
                            throw new SpreadsheetException2(ErrorCode2.InvalidPassword, "");
                        }
                    }
                    break;
                }
                case 49: ReadRecordBlob(bw); break;
                case 61: ReadSheetOptions(bw); break;
                case 66:
                    ReadRecordData(bw);
                    agep.GetWorkbook().Settings().CodePage = BitConverter.ToInt16(agez, 0);
                    break;
                case 91:
                    ReadRecordData(bw);
                    agep.GetWorkbook().Settings().SetReadOnlyRecommended(agez[0] == 1);
                    agep.GetWorkbook().Settings().SetSharingPasswordHash(BitConverter.ToUInt16(agez, 2));
                    break;
                case 92:
                case 193:
                case 194:
                case 195:
                case 225:
                case 226:
                    // AppendRecord fills agez for this group of types. The raw-record list is
                    // created the first time one of them appears, and each body is added to it in
                    // stream order.
                    AppendRecord(bw, (int)agew);
                    if (agep.GetExtraRecords().GetRawRecords() == null)
                    {
                        agep.GetExtraRecords().SetRawRecords(new ArrayList());
                    }
                    agep.GetExtraRecords().GetRawRecords().Add(agez);
                    break;
                case 133: FlushPendingRecords(bw); break;
                case 134:
                    ReadRecordData(bw);
                    agep.GetWorkbook().Settings().SetWriteProtected(true);
                    break;
                case 140: ReadSheetLinks(bw); break;
                case 141:
                    ReadRecordData(bw);
                    // First-byte values other than 0, 1 or 2 leave the object display setting
                    // unchanged.
                    switch (agez[0])
                    {
                        case 0: agep.GetWorkbook().Settings().SetDisplayObjects(SheetVisibility.Visible); break;
                        case 1: agep.GetWorkbook().Settings().SetDisplayObjects(SheetVisibility.Hidden); break;
                        case 2: agep.GetWorkbook().Settings().SetDisplayObjects(SheetVisibility.StrongHidden); break;
                    }
                    break;
                case 146: ReadIntegerPairs(bw); break;
                case 156:
                    ReadRecordData(bw);
                    agep.GetExtraRecords().SetFunctionGroupCount(BitConverter.ToUInt16(agez, 0));
                    break;
                case 211:
                    // Only the presence of this record matters. Its body is skipped unread, and
                    // the skip is avoided for an empty body.
                    agex = bw.ReadUInt16(agey);
                    if (agex != 0)
                    {
                        bw.Skip((int)agex);
                    }
                    agep.SetHasVbaProject(true);
                    break;
                case 213: ReadRowBlock(bw); break;
                case 218:
                    ReadRecordData(bw);
                    agep.SetBookOptions(BitConverter.ToUInt16(agez, 0));
                    break;
                case 224: ReadExtendedFormat(bw); break;
                case 235: ParseRecords(bw, agep.GetDrawingGroup()); break;
                case 252: ReadSharedStrings(bw); break;
                case 317:
                    ReadRecordData(bw);
                    agep.GetExtraRecords().SetTabIds(agez);
                    break;
                case 352:
                    ReadRecordData(bw);
                    if (agez[0] != 0 || agez[1] != 0)
                    {
                        agep.SetUsesElfs(true);
                    }
                    break;
                case 425:
                    ReadRecordData(bw);
                    agep.GetUserViews().Add(agez);
                    break;
                case 430: ReadStringRecord(bw); break;
                case 431:
                    ReadRecordData(bw);
                    agep.GetExtraRecords().SetRevisionProtection(agez);
                    break;
                case 442:
                    ReadRecordData(bw);
                    // A nonzero byte at index 2 means the name from byte 3 onward is UTF-16.
                    // Otherwise BlobCodec decodes those bytes.
                    if (agez[2] != 0)
                    {
                        agep.SetCodeName(Encoding.Unicode.GetString(agez, 3, agez.Length - 3));
                    }
                    else
                    {
                        agep.SetCodeName(BlobCodec.DecodeBytes(agez, 3, agez.Length - 3));
                    }
                    break;
                case 444:
                    ReadRecordData(bw);
                    agep.GetExtraRecords().SetRevisionPassword(agez);
                    break;
                case 445:
                    agex = bw.ReadUInt16(agey);
                    if (agex != 0)
                    {
                        bw.Skip((int)agex);
                    }
                    // As with type 211, the body is skipped and only a flag is set.
                    agep.SetNoMacros(true);
                    break;
                case 659: ReadContinuationRecord(bw); break;
                case 1054: ReadNumberFormat(bw); break;
                case 2147:
                    ReadRecordData(bw);
                    agep.GetExtraRecords().SetBookExtension(agez);
                    break;
                case 2148:
                    ReadRecordData(bw);
                    agep.GetExtraRecords().GetExtendedRecords().Add(agez);
                    break;
                case 2150: ParseSubRecords(bw, agep.GetFeatureRecords()); break;
                case 2173: LoadEntry(bw); break;
                case 2188:
                    ReadRecordData(bw);
                    // A zero byte at index 12 turns compatibility checking on.
                    agep.GetWorkbook().Settings().SetCheckCompatibility(agez[12] == 0);
                    break;
                case 2189: ReadDifferentialFormat(bw); break;
                case 2190: ReadSheetNameRecord(bw); break;
                case 2196: ReadCellString(bw); break;
                case 2198: LoadEmbeddedPackage(bw); break;
                default:
                    // Unknown types are skipped by their length so the loop stays aligned on
                    // record boundaries.
                    agex = bw.ReadUInt16(agey);
                    bw.Skip((int)agex);
                    break;
            }
        }
    }

    private void LoadEmbeddedPackage(RecordReader4 bw)
    {
        // The first 16 bytes of the leading record are not part of the package data.
        ReadRecordData(bw);
        MemoryStream memory_stream = new MemoryStream();
        memory_stream.Write(agez, 16, agex - 16);
        agew = bw.ReadUInt16(agey);
        // Each directly following 2175 record adds its body from byte 12 onward to the same
        // buffer.
        while (agew == 2175)
        {
            ReadRecordData(bw);
            memory_stream.Write(agez, 12, agex - 12);
            agew = bw.ReadUInt16(agey);
        }
        // The loop has already read the type of a record that is not a continuation. Stepping back
        // two bytes lets ParseRecord read that type again.
        bw.Skip(-2);

        // With no gathered bytes there is nothing to open, and the workbook is left as it was.
        if (memory_stream.Length == 0)
        {
            return;
        }
        try
        {
            // The stream is rewound because the writes left the position at its end.
            memory_stream.Position = 0;
            ArchiveHeader xl_store = ArchiveHeader.Open(memory_stream);
            string file = "Workbook";

            // When ExistsEntry returns −1, no Workbook entry is present and only the archive is
            // closed.
            if (xl_store.ExistsEntry(file, true) != -1)
            {
                ArchiveEntry entry = xl_store.GetEntry(file);
                Stream entryStream = xl_store.GetStream(entry);
                XmlDocument document = XmlLoader.LoadXMLSafe(entryStream);
                entryStream.Close();
                XmlPartWriter workbook_part = new XmlPartWriter(agep.GetWorkbook(), file);
                // The parsed XML is applied to the same workbook that agep holds.
                workbook_part.ParseXmlData(document);
            }
            xl_store.Close();
        }
        catch
        {
            // Any failure while opening or parsing discards the embedded package silently, and
            // record parsing continues with the next record.
            return;
        }
    }
}
