/*
 * Reads a header and then a sequence of records from the given stream, choosing a handler by each
 * record id and storing what it finds on the workbook or its sub-objects. Most cases call
 * ReadPayload, which fills the shared pdf buffer, and then read flags or 16-bit values from fixed
 * byte offsets in it. The recordId, payloadLength, pdf and headerBuffer fields carry state between
 * the loop and its helpers. Id 47 reads its own payload, checks every offset with
 * CheckFilePassRange and builds a password verifier or cipher before reading goes on. The loop
 * ends only by returning on id 10 or by an exception.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2 {
    /// <summary>
    /// Reads the header once and then loops over records; ids that have no case have their payload
    /// skipped, so the next read always starts at a record header.
    /// </summary>
    internal void ReadRecord(RecordStream2 A_0) {
        ReadHeader(A_0);
        while (true) {
            // The id is kept in the recordId field so that the helper called for ids 92–226 gets
            // the same value.
            recordId = A_0.ᜀ(headerBuffer);
            ushort current = recordId;
            switch (current) {
            case 10: {
                A_0.ᜁ(2);
                // Rounds up to the next multiple of 8 strictly above the integer eighth; for
                // example ᝌ()=7 and ᝂ()=5 give (56+5)/8=7, then (7+1)*8=64, and a ratio of
                // (64-5)/7 ≈ 8.43.
                int alignedWidth = ((workbook.ᝌ() * 8 + workbook.ᝂ()) / 8 + 1) * 8;
                double widthRatio = (double)(alignedWidth - workbook.ᝂ()) / (double)workbook.ᝌ();
                // Every sheet gets the same ratio, and then the method returns, which ends
                // reading.
                for (int index = 0; index < workbook.Count; index++) {
                    Workbook3 sheet = workbook.ᜊ(index).gvx();
                    sheet.ᜰ().ᜀ(widthRatio);
                }
                return;
            }
            case 14:
                ReadPayload(A_0);
                if (pdf[0] == 0) {
                    workbook.ᝄ().ᜧ().mdf(true);
                }
                break;
            case 18: {
                ReadPayload(A_0);
                WorkbookContext4 wb = workbook;
                // The length check comes first, so an empty payload counts as not set and pdf[0]
                // is never read.
                bool isProtected = payloadLength != 0 && pdf[0] == 1;
                wb.ᜅ(isProtected);
                break;
            }
            case 19:
                ReadPayload(A_0);
                workbook.ᜁ(BitConverter.ToUInt16(pdf, 0));
                break;
            case 23:
                ReadCellRanges(A_0);
                break;
            case 24:
                ReadPrimaryRecord(A_0);
                break;
            case 25:
                ReadPayload(A_0);
                workbook.ᜀ(pdf[0] == 1);
                break;
            case 34:
                ReadPayload(A_0);
                if (pdf != null && pdf[0] != 0) {
                    workbook.ᝄ().ᜧ().ᜑ(true);
                }
                break;
            case 47: {
                // This record fills pdf itself rather than calling ReadPayload, so each later
                // index into pdf is checked with CheckFilePassRange before use.
                payloadLength = A_0.ᜀ(headerBuffer);
                pdf = new byte[(int)payloadLength];
                A_0.ᜁ(pdf);
                CheckFilePassRange(0, 6);
                // When the first two bytes are both zero, the else branch uses a 16-bit key at
                // offset 2 and a 16-bit verifier at offset 4; any other value goes on to choose by
                // byte 4.
                if (pdf[0] != 0 || pdf[1] != 0) {
                    if (pdf[4] != 1) {
                        CheckFilePassRange(10, 4);
                        // A header size is read at offset 10, and the header begins at offset 14;
                        // the fields at offsets 12 to 24 from 10 give the algorithm, hash, key
                        // size and provider type.
                        int size = BitConverter.ToInt32(pdf, 10);
                        int offset = 10;
                        // The provider name runs from offset 46 for size-34 bytes; a size below 34
                        // gives a negative count and throws, and for example size=40 gives 6
                        // bytes, or 3 UTF-16 characters.
                        CheckFilePassRange(offset + 36, size - 34);
                        uint algorithmId = BitConverter.ToUInt32(pdf, offset + 12);
                        uint hashAlgorithmId = BitConverter.ToUInt32(pdf, offset + 16);
                        uint keySize = BitConverter.ToUInt32(pdf, offset + 20);
                        uint providerType = BitConverter.ToUInt32(pdf, offset + 24);
                        string providerName = Encoding.Unicode.GetString(pdf, offset + 36, size - 34);
                        // The next field begins right after the header, so size=40 puts the salt
                        // length at offset 54 and the salt at 58.
                        offset = 14 + size;
                        CheckFilePassRange(offset, 4);
                        size = BitConverter.ToInt32(pdf, offset);
                        offset += 4;
                        CheckFilePassRange(offset, size);
                        // The encrypted verifier is taken to be as long as the salt, so both spans
                        // are checked before either copy.
                        CheckFilePassRange(offset + size, size);
                        byte[] salt = new byte[size];
                        byte[] encryptedVerifier = new byte[size];
                        Array.Copy(pdf, offset, salt, 0, size);
                        offset += size;
                        Array.Copy(pdf, offset, encryptedVerifier, 0, size);
                        offset += size;
                        CheckFilePassRange(offset, 4);
                        size = BitConverter.ToInt32(pdf, offset);
                        CheckFilePassRange(offset + 4, size);
                        byte[] encryptedVerifierHash = new byte[size];
                        offset += 4;
                        Array.Copy(pdf, offset, encryptedVerifierHash, 0, size);
                        offset += size;
                        try {
                            sprᵴ cipher;
                            string password = recordHolder.ᜧ().ᜐ();
                            // A null or empty password is replaced by the string from
                            // RecordTableEnumerator.b before the cipher is built.
                            if (password == null || password == "") {
                                cipher = new sprᵴ(RecordTableEnumerator.b("", 15), salt, providerName, providerType, 0u, hashAlgorithmId, algorithmId, keySize);
                            } else {
                                cipher = new sprᵴ(password, salt, providerName, providerType, 0u, hashAlgorithmId, algorithmId, keySize);
                            }
                            // A verifier that does not match the hash throws; the catch below
                            // throws the same exception again, so callers see one error kind for a
                            // wrong password and for bad data.
                            if (!cipher.VerifyHash(encryptedVerifier, encryptedVerifierHash)) {
                                throw new FormulaException(ErrorCode2.ᜈ, RecordTableEnumerator.b("", 15));
                            }
                            this.ᜀ((Stream)A_0.xla, defaultNotes, cipher);
                            // Access mode and key size are stored only after the verifier has
                            // matched and the stream has been handed to the cipher.
                            workbook.ᝄ().ᜀ(AccessMode.ᜂ);
                            workbook.ᝄ().ᜀ((int)keySize);
                        } catch {
                            throw new FormulaException(ErrorCode2.ᜈ, RecordTableEnumerator.b("", 15));
                        }
                    } else {
                        // This branch has a fixed layout of three 16-byte fields at offsets 6, 22
                        // and 38, so 48 bytes from offset 6 must exist.
                        CheckFilePassRange(6, 48);
                        byte[] salt = new byte[16];
                        byte[] encryptedVerifier = new byte[16];
                        byte[] encryptedVerifierHash = new byte[16];
                        Array.Copy(pdf, 6, salt, 0, 16);
                        Array.Copy(pdf, 22, encryptedVerifier, 0, 16);
                        Array.Copy(pdf, 38, encryptedVerifierHash, 0, 16);
                        try {
                            PasswordVerifier verifier;
                            string password = recordHolder.ᜧ().ᜐ();
                            if (password == null || password == "") {
                                verifier = new PasswordVerifier(RecordTableEnumerator.b("", 15), salt, encryptedVerifier, encryptedVerifierHash);
                            } else {
                                verifier = new PasswordVerifier(password, salt, encryptedVerifier, encryptedVerifierHash);
                            }
                            // Here the verifier object is stored on the workbook before the stream
                            // is handed to it.
                            workbook.ᜀ(verifier);
                            this.ᜀ((Stream)A_0.xla, defaultNotes, verifier);
                        } catch {
                            throw new FormulaException(ErrorCode2.ᜈ, RecordTableEnumerator.b("", 15));
                        }
                    }
                } else {
                    string password = recordHolder.ᜧ().ᜐ();
                    if (password == null || password == "") {
                        password = RecordTableEnumerator.b("", 15);
                    }
                    ushort key = BitConverter.ToUInt16(pdf, 2);
                    ushort verifierValue = BitConverter.ToUInt16(pdf, 4);
                    // A failed check throws before any stream is passed on.
                    if (!DefinedName2.ᜀ(password, verifierValue, key)) {
                        throw new FormulaException(ErrorCode2.ᜈ, RecordTableEnumerator.b("", 15));
                    }
                    this.ᜀ((Stream)A_0.xla, defaultNotes, new DefinedName2(password));
                }
                break;
            }
            case 49:
                ReadArrayRecords(A_0);
                break;
            case 61:
                ApplySheetFlags(A_0);
                break;
            case 66:
                ReadPayload(A_0);
                workbook.ᝄ().ᜧ().mbe = BitConverter.ToInt16(pdf, 0);
                break;
            case 91:
                ReadPayload(A_0);
                workbook.ᝄ().ᜧ().ᜉ(pdf[0] == 1);
                workbook.ᝄ().ᜧ().ᜀ(BitConverter.ToUInt16(pdf, 2));
                break;
            // These ids share one path: the helper gets the current id, and the current pdf array
            // is then appended to a list that is created the first time it is needed.
            case 92:
            case 193:
            case 194:
            case 195:
            case 225:
            case 226:
                this.ᜀ(A_0, (int)recordId);
                if (workbook.jvd().ᜂ() == null) {
                    workbook.jvd().ᜀ(new ArrayList());
                }
                workbook.jvd().ᜂ().Add((object)pdf);
                break;
            case 133:
                ProcessRecords(A_0);
                break;
            case 134:
                ReadPayload(A_0);
                workbook.ᝄ().ᜧ().ᜇ(true);
                break;
            case 140:
                ReadTwoValues(A_0);
                break;
            case 141: {
                ReadPayload(A_0);
                byte alignment = pdf[0];
                // Values other than 0, 1 and 2 leave the setting as it was.
                switch (alignment) {
                case 0:
                    workbook.ᝄ().ᜧ().ᜀ(AlignmentKind3.ᜀ);
                    break;
                case 1:
                    workbook.ᝄ().ᜧ().ᜀ(AlignmentKind3.ᜁ);
                    break;
                case 2:
                    workbook.ᝄ().ᜧ().ᜀ(AlignmentKind3.ᜂ);
                    break;
                }
                break;
            }
            case 146:
                ParseColumnIndex(A_0);
                break;
            case 156:
                ReadPayload(A_0);
                workbook.jvd().ᜀ(BitConverter.ToUInt16(pdf, 0));
                break;
            // The payload is skipped only when its length is nonzero, and the workbook flag is set
            // either way.
            case 211:
                payloadLength = A_0.ᜀ(headerBuffer);
                if (payloadLength != 0) {
                    A_0.ᜁ((int)payloadLength);
                }
                workbook.ᜈ(true);
                break;
            case 213:
                ReadRowRecords(A_0);
                break;
            case 218:
                ReadPayload(A_0);
                workbook.ᜂ(BitConverter.ToUInt16(pdf, 0));
                break;
            case 224:
                ReadStringList(A_0);
                break;
            case 235:
                this.ᜀ(A_0, workbook.jvo());
                break;
            case 252:
                ReadRowList(A_0);
                break;
            case 317:
                ReadPayload(A_0);
                workbook.jvd().ᜂ(pdf);
                break;
            case 352:
                ReadPayload(A_0);
                if (pdf[0] != 0 || pdf[1] != 0) {
                    workbook.ᜁ(true);
                }
                break;
            case 425:
                ReadPayload(A_0);
                workbook.ᜮ().Add((object)pdf);
                break;
            case 430:
                ReadSharedStrings(A_0);
                break;
            case 431:
                ReadPayload(A_0);
                workbook.jvd().ᜃ(pdf);
                break;
            case 442:
                ReadPayload(A_0);
                // Byte 2 chooses the decoding for the bytes from offset 3 to the end of the
                // payload.
                if (pdf[2] != 0) {
                    workbook.ᜆ(Encoding.Unicode.GetString(pdf, 3, pdf.Length - 3));
                } else {
                    workbook.ᜆ(StringCodec.ReadUtf16Chars(pdf, 3, pdf.Length - 3));
                }
                break;
            case 444:
                ReadPayload(A_0);
                workbook.jvd().ᜀ(pdf);
                break;
            case 445:
                payloadLength = A_0.ᜀ(headerBuffer);
                if (payloadLength != 0) {
                    A_0.ᜁ((int)payloadLength);
                }
                workbook.ᜆ(true);
                break;
            case 659:
                ReadStringTable(A_0);
                break;
            case 1054:
                ReadCellRecords(A_0);
                break;
            case 2147:
                ReadPayload(A_0);
                workbook.jvd().ᜁ(pdf);
                break;
            case 2148:
                ReadPayload(A_0);
                workbook.jvd().ᜄ().Add((object)pdf);
                break;
            case 2150:
                this.ᜀ(A_0, workbook.jvp());
                break;
            case 2173:
                LoadEntries(A_0);
                break;
            case 2188:
                ReadPayload(A_0);
                // The flag is true only when byte 12 is zero, so this payload must be at least 13
                // bytes long.
                workbook.ᝄ().ᜧ().ᜂ(pdf[12] == 0);
                break;
            case 2189:
                ReadSheetRecord(A_0);
                break;
            case 2190:
                ReadSheetName(A_0);
                break;
            case 2196:
                ReadRowText(A_0);
                break;
            case 2198:
                ReadEmbeddedPackage(A_0);
                break;
            default:
                // Unknown ids are skipped by their length so the stream stays aligned on the next
                // record.
                payloadLength = A_0.ᜀ(headerBuffer);
                A_0.ᜁ((int)payloadLength);
                break;
            }
        }
    }

    /// <summary>
    /// Throws when the span [offset, offset+count) does not fit inside pdf, or when pdf is null or
    /// either value is negative. The test compares offset with pdf.Length - count so that
    /// offset+count is never added and cannot overflow. For example, with a 20-byte pdf, offset 10
    /// and count 12 give 10 &gt; 8, which throws.
    /// </summary>
    private void CheckFilePassRange(int offset, int count) {
        if (pdf == null || offset < 0 || count < 0 || offset > pdf.Length - count) {
            throw new FormulaException(ErrorCode2.ᜈ, RecordTableEnumerator.b("", 15));
        }
    }
}
