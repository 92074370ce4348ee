internal partial class RecordParser2 {
    /// <summary>
    /// Reads a 32-bit length with BitConverter at offset and rejects it if it is negative or larger
    /// than the bytes left after the four-byte length field itself. For example, with a 100-byte
    /// array and offset 10, the largest accepted size is 100 - 10 - 4 = 86. Any rejected value
    /// raises InvalidDataException.
    /// </summary>
    private static int ReadEncryptionBlockSize(byte[] data, int offset) {
        int size = System.BitConverter.ToInt32(data, offset);
        if (size < 0 || size > data.Length - offset - 4) {
            throw new System.IO.InvalidDataException();
        }
        return size;
    }

    /// <summary>
    /// Calls ahey once, then reads record ids with reader.bblo(ahem) in a loop and dispatches each
    /// id to a handler. The loop ends only when record 10 returns or when a handler or read throws.
    /// Ids with no case have their length read and that many bytes skipped, so parsing stays
    /// aligned on the next record.
    /// </summary>
    internal void ParseRecord(RecordStream reader) {
        // Every string this method builds through RecordTableEnumerator.b, whether a substitute
        // password or an exception message, is produced with this same key.
        int stringKey = 19;
        ahey(reader);
        while (true) {
            recordId = reader.bblo(ahem);
            switch (recordId) {
            // Record 10 ends parsing. It skips two bytes, then rounds tcl()*8 + tfe() down to a
            // multiple of 8 and adds one more step of 8. For example, tcl()=10 and tfe()=5 give
            // (85/8 + 1)*8 = 88, and a ratio of (88-5)/10 = 8.3. Because both operands are cast to
            // double, a zero tcl() yields an infinite or NaN ratio rather than an exception.
            case 10: {
                reader.bblm(2);
                int alignedWidth = ((ahed.tcl() * 8 + ahed.tfe()) / 8 + 1) * 8;
                double widthRatio = (double)(alignedWidth - ahed.tfe()) / (double)(ahed.tcl());
                // The same ratio is applied to the styles of every table in ahed before returning.
                for (int index = 0; index < ahed.Count; index++) {
                    RecordTable3 table = ahed.tdj(index).loi();
                    table.Styles().ardn(widthRatio);
                }
                return;
            }
            case 14:
                // After ahfa, the handlers in this switch read the record body from ahen.
                ahfa(reader);
                if (ahen[0] == 0) {
                    ahed.tdi().afok().zrd(true);
                }
                break;
            case 18:
                ahfa(reader);
                // The flag is true only when the body length ahel is nonzero and its first byte is
                // exactly 1.
                ahed.tcn(ahel != 0 && ahen[0] == 1);
                break;
            case 19:
                ahfa(reader);
                ahed.tcn(System.BitConverter.ToUInt16(ahen, 0));
                break;
            case 23:
                ReadCellRanges(reader);
                break;
            case 24:
                ReadFormulaBlocks(reader);
                break;
            case 25:
                ahfa(reader);
                ahed.tcu(ahen[0] == 1);
                break;
            case 34:
                ahfa(reader);
                if (ahen != null && ahen[0] != 0) {
                    ahed.tdi().afok().zra(true);
                }
                break;
            case 47: {
                // Unlike most cases, this one reads the length into ahel and the body into ahen
                // directly. It then picks one of three password schemes from the body bytes.
                ahel = reader.bblo(ahem);
                ahen = new byte[ahel];
                reader.bblm(ahen);
                // Scheme one applies when the first two bytes are both zero. The 16-bit key sits
                // at offset 2 and the verifier at offset 4, and the password hash must match
                // before the transform is passed to ahew.
                if (ahen[0] == 0 && ahen[1] == 0) {
                    string password = ahec.afok().zsj();
                    // A null or empty stored password is replaced by the string from
                    // RecordTableEnumerator.b, so verification always runs with some password.
                    if (password == null || password == "") {
                        password = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                    }
                    ushort key = System.BitConverter.ToUInt16(ahen, 2);
                    ushort verifier = System.BitConverter.ToUInt16(ahen, 4);
                    if (!KeyedByteTransform.VerifyPasswordHash(password, verifier, key)) {
                        throw new FormulaException(ErrorCode3.InvalidPassword, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                    ahew(reader.bblj, ahet, new KeyedByteTransform(password));
                }
                else if (ahen[4] == 1) {
                    byte[] salt = new byte[16];
                    byte[] verifier = new byte[16];
                    byte[] verifierHash = new byte[16];
                    System.Array.Copy(ahen, 6, salt, 0, 16);
                    System.Array.Copy(ahen, 22, verifier, 0, 16);
                    System.Array.Copy(ahen, 38, verifierHash, 0, 16);
                    try {
                        string password = ahec.afok().zsj();
                        if (password == null || password == "") {
                            password = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                        }
                        CryptoInfo cryptoInfo = new CryptoInfo(password, salt, verifier, verifierHash);
                        ahed.tcn(cryptoInfo);
                        ahew(reader.bblj, ahet, cryptoInfo);
                    } catch {
                        if (ahec.afok().zsj() == null || ahec.afok().zsj() == "") {
                            throw new FormulaException(ErrorCode3.InvalidPassword, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        throw new FormulaException(ErrorCode3.InvalidPassword, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                }
                else {
                    // Scheme three reads a header block whose length sits at offset 10. Its fields
                    // are at offsets 22, 26, 30 and 34, and a UTF-16 provider name starts at
                    // offset 46 and runs for size - 34 bytes.
                    int size = ReadEncryptionBlockSize(ahen, 10);
                    int offset = 10;
                    uint algorithmId = System.BitConverter.ToUInt32(ahen, offset + 12);
                    uint hashAlgorithmId = System.BitConverter.ToUInt32(ahen, offset + 16);
                    uint keySize = System.BitConverter.ToUInt32(ahen, offset + 20);
                    uint providerType = System.BitConverter.ToUInt32(ahen, offset + 24);
                    string providerName = System.Text.Encoding.Unicode.GetString(ahen, offset + 36, size - 34);
                    // The next length field sits at 14 + size, which is the 10 leading bytes, the
                    // 4-byte header length and the header itself. For example, a header size of 60
                    // puts the salt length at offset 74 and the salt at offset 78.
                    offset = 14 + size;
                    size = ReadEncryptionBlockSize(ahen, offset);
                    offset += 4;
                    // The salt and the encrypted verifier share one length value and are read back
                    // to back. A third length then sizes the verifier hash.
                    byte[] salt = new byte[size];
                    byte[] encryptedVerifier = new byte[size];
                    System.Array.Copy(ahen, offset, salt, 0, size);
                    offset += size;
                    System.Array.Copy(ahen, offset, encryptedVerifier, 0, size);
                    offset += size;
                    size = ReadEncryptionBlockSize(ahen, offset);
                    byte[] encryptedVerifierHash = new byte[size];
                    offset += 4;
                    System.Array.Copy(ahen, offset, encryptedVerifierHash, 0, size);
                    try {
                        PageEncryptor encryptor;
                        string password = ahec.afok().zsj();
                        if (password == null || password == "") {
                            encryptor = new PageEncryptor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), salt, providerName, providerType, 0u, hashAlgorithmId, algorithmId, keySize);
                        }
                        else {
                            encryptor = new PageEncryptor(password, salt, providerName, providerType, 0u, hashAlgorithmId, algorithmId, keySize);
                        }
                        // A failed hash check throws inside the try. The catch below then replaces
                        // it with a new InvalidPassword exception.
                        if (!encryptor.VerifyHash(encryptedVerifier, encryptedVerifierHash)) {
                            throw new FormulaException(ErrorCode3.InvalidPassword, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        ahew(reader.bblj, ahet, encryptor);
                        // The CryptoApi direction and the key size are recorded only after
                        // verification and the ahew call have both succeeded.
                        ahed.tdi().afol(CipherDirection.CryptoApi);
                        ahed.tdi().afol((int)keySize);
                    } catch {
                        if (ahec.afok().zsj() == null || ahec.afok().zsj() == "") {
                            throw new FormulaException(ErrorCode3.InvalidPassword, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        }
                        throw new FormulaException(ErrorCode3.InvalidPassword, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    }
                }
                break;
            }
            case 49:
                ReadRawBlocks(reader);
                break;
            case 61:
                ReadDisplayFlags(reader);
                break;
            case 66:
                ahfa(reader);
                ahed.tdi().afok().zoz = System.BitConverter.ToInt16(ahen, 0);
                break;
            case 91:
                ahfa(reader);
                ahed.tdi().afok().zrm(ahen[0] == 1);
                ahed.tdi().afok().zrm(System.BitConverter.ToUInt16(ahen, 2));
                break;
            case 92:
            case 193:
            case 194:
            case 195:
            case 225:
            case 226:
                // These six ids share one handler. Each body collected through ahew is appended to
                // tes().atad(), and the ArrayList is created when the first such record arrives.
                ahew(reader, (int)recordId);
                if (ahed.tes().atad() == null) {
                    ahed.tes().atac(new System.Collections.ArrayList());
                }
                ahed.tes().atad().Add(ahen);
                break;
            case 133:
                FlushPending(reader);
                break;
            case 134:
                ahfa(reader);
                ahed.tdi().afok().zrh(true);
                break;
            case 140:
                ReadEntityLinks(reader);
                break;
            case 141:
                ahfa(reader);
                // A first byte other than 0, 1 or 2 leaves this setting unchanged.
                switch (ahen[0]) {
                case 0:
                    ahed.tdi().afok().zrm(FlagType.ShowAll);
                    break;
                case 1:
                    ahed.tdi().afok().zrm(FlagType.ShowPlaceholders);
                    break;
                case 2:
                    ahed.tdi().afok().zrm(FlagType.HideAll);
                    break;
                }
                break;
            case 146:
                ReadColumnWidths(reader);
                break;
            case 156:
                ahfa(reader);
                ahed.tes().atac(System.BitConverter.ToUInt16(ahen, 0));
                break;
            case 211:
                // The body of this record is skipped without being read, and only its presence
                // sets the flag. A zero length skips nothing.
                ahel = reader.bblo(ahem);
                if (ahel != 0) {
                    reader.bblm((int)ahel);
                }
                ahed.tdc(true);
                break;
            case 213:
                ReadSheetBegin(reader);
                break;
            case 218:
                ahfa(reader);
                ahed.tcu(System.BitConverter.ToUInt16(ahen, 0));
                break;
            case 224:
                ahfb(reader);
                break;
            case 235:
                ReadRecords(reader, ahed.tfo());
                break;
            case 252:
                ahfd(reader);
                break;
            case 317:
                ahfa(reader);
                ahed.tes().atac(ahen);
                break;
            case 352:
                ahfa(reader);
                // The flag is set when either of the first two bytes is nonzero.
                if (ahen[0] != 0 || ahen[1] != 0) {
                    ahed.tcz(true);
                }
                break;
            case 425:
                ahfa(reader);
                ahed.tde().Add(ahen);
                break;
            case 430:
                ReadStringTable(reader);
                break;
            case 431:
                ahfa(reader);
                ahed.tes().atah(ahen);
                break;
            case 442:
                ahfa(reader);
                // Byte 2 selects the decoding. A nonzero value decodes the rest of the body from
                // offset 3 as UTF-16, and zero passes the same range to StringDecoder.algp.
                if (ahen[2] != 0) {
                    ahed.tch(System.Text.Encoding.Unicode.GetString(ahen, 3, ahen.Length - 3));
                }
                else {
                    ahed.tch(StringDecoder.algp(ahen, 3, ahen.Length - 3));
                }
                break;
            case 444:
                ahfa(reader);
                ahed.tes().ataf(ahen);
                break;
            case 445:
                // As with record 211, the body is skipped and only the flag tcl(true) records that
                // this record appeared.
                ahel = reader.bblo(ahem);
                if (ahel != 0) {
                    reader.bblm((int)ahel);
                }
                ahed.tcl(true);
                break;
            case 659:
                ReadStringBlocks(reader);
                break;
            case 1054:
                ahez(reader);
                break;
            case 2147:
                ahfa(reader);
                ahed.tes().atai(ahen);
                break;
            case 2148:
                ahfa(reader);
                ahed.tes().ataf().Add(ahen);
                break;
            case 2150:
                ReadRecordBody(reader, ahed.tfq());
                break;
            case 2173:
                LoadEntry(reader);
                break;
            case 2188:
                ahfa(reader);
                // Reads byte 12, so the body must be at least 13 bytes long. The setting is true
                // when that byte is zero.
                ahed.tdi().afok().zre(ahen[12] == 0);
                break;
            case 2189:
                ParseSheetRecords(reader);
                break;
            case 2190:
                ReadSheetName(reader);
                break;
            case 2196:
                ReadNameRecord(reader);
                break;
            case 2198:
                LoadEmbeddedWorkbook(reader);
                break;
            default:
                // Unrecognised ids are skipped by their declared length, and the loop continues
                // with the next record.
                ahel = reader.bblo(ahem);
                reader.bblm((int)ahel);
                break;
            }
        }
    }
}
