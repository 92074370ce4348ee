/*
 * Encrypts or decrypts a presentation's binary parts with ciphers from a password-derived
 * StorageDirectory. UpdateNamedStream encrypts in three steps: the two summary streams are packed
 * into one protected part, each listed record is encrypted in place, and then the pictures.
 * TryUpdateStream reverses this: it locates the SummaryPackage through the record table, derives
 * the directory from the password, checks it, and then decrypts the summary streams, the records
 * and the pictures in that order. In both directions the key of each record-table entry selects
 * the cipher, so the same key must be used to encrypt and to decrypt.
 */
using System;
using System.IO;
using Spire.Presentation.Collections;

internal sealed partial class SummaryStreamWriter
{
    private const string SummaryInformationName = "\u0005SummaryInformation";
    private const string DocumentSummaryInformationName = "\u0005DocumentSummaryInformation";

    public static PresentationDocument3 UpdateNamedStream(PresentationDocument3 document, SummaryPackage package, ObjectRecord records, string password)
    {
        DocumentStreams streams = package.aira;
        // The same directory is passed to all three steps, so every cipher comes from one password
        // derivation.
        StorageDirectory directory = streams.eex(password);
        EncryptSummaryStreams(document, directory, streams);
        EncryptRecords(document, directory, package, records);
        EncryptPictures(document, directory);
        return document;
    }

    private static void EncryptSummaryStreams(PresentationDocument3 document, StorageDirectory directory, DocumentStreams streams)
    {
        // When this flag is set, the summary streams are left alone. TryUpdateStream reports the
        // same flag as isEncrypted being false.
        if (streams.eeu.aitt.aord())
        {
            return;
        }
        int index = 0;
        BinaryPart summaryPart = (BinaryPart)document.pvj().aslw(TextLineFormatCollection.b("", index));
        BinaryPart documentSummaryPart = (BinaryPart)document.pvj().aslw(TextLineFormatCollection.b("", index));
        // Builds a two-entry header. Each entry's aqkx (0 or 1) matches the efh index of the
        // cipher used for its data. Example: with a 200-byte summary and a 100-byte document
        // summary, the entries have offsets 8 and 208, awpe holds 300 bytes, and awpc is 308.
        ProtectedHeader header = new ProtectedHeader();
        header.awpg = new HeaderEntry[2];
        header.awpf = (uint)2;
        HeaderEntry entry = new HeaderEntry();
        entry.aqkv = (uint)8;
        entry.aqkw = (uint)summaryPart.ryx().Length;
        entry.aqkx = 0;
        entry.aqky = (byte)TextLineFormatCollection.b("", index).Length;
        entry.aqkz = 1;
        entry.aqlb = TextLineFormatCollection.b("", index);
        header.awpg[0] = entry;
        StreamCipher cipher = directory.efh(0);
        byte[] summaryData = cipher.bbto(summaryPart.ryx());
        HeaderEntry secondEntry = new HeaderEntry();
        secondEntry.aqkv = (uint)(8 + summaryPart.ryx().Length);
        secondEntry.aqkw = (uint)documentSummaryPart.ryx().Length;
        secondEntry.aqkx = 1;
        secondEntry.aqky = (byte)TextLineFormatCollection.b("", index).Length;
        secondEntry.aqkz = 1;
        secondEntry.aqlb = TextLineFormatCollection.b("", index);
        header.awpg[1] = secondEntry;
        cipher = directory.efh(1);
        byte[] documentSummaryData = cipher.bbto(documentSummaryPart.ryx());
        header.awpe = new byte[summaryData.Length + documentSummaryData.Length];
        Array.Copy(summaryData, header.awpe, summaryData.Length);
        Array.Copy(documentSummaryData, 0, header.awpe, summaryData.Length, documentSummaryData.Length);
        header.awpc = (uint)(header.awpe.Length + 8);
        // The 4 added here comes before the combined aqld sizes of the two entries.
        header.awpd = (uint)(4 + header.awpg[0].aqld() + header.awpg[1].aqld());
        BinaryPart protectedPart = new BinaryPart(TextLineFormatCollection.b("", index));
        protectedPart.ryx(header.awph(directory));
        // The protected part is added before the two plain parts are handed to aslw. After that,
        // one more part holding Brush2.drn(Brush2.drl) is added.
        document.pvj().aslv(protectedPart);
        document.pvj().aslw(summaryPart);
        document.pvj().aslw(documentSummaryPart);
        documentSummaryPart = new BinaryPart(TextLineFormatCollection.b("", index));
        documentSummaryPart.ryx(Brush2.drn(Brush2.drl));
        document.pvj().aslv(documentSummaryPart);
    }

    private static void EncryptRecords(PresentationDocument3 document, StorageDirectory directory, SummaryPackage package, ObjectRecord records)
    {
        Stream memoryStream = new MemoryStream(((BinaryPart)document.pvj().aslw(TextLineFormatCollection.b("", 9))).ryx());
        for (int index = 0; index < records.agqs.Count; index++)
        {
            int offset = (int)records.agqs.GetByIndex(index);
            // Skips the record whose key equals package.die(). The matching decryption step
            // likewise skips the record at the header's offset.
            if (package.die() == (int)records.agqs.GetKey(index))
            {
                continue;
            }
            memoryStream.Seek((long)offset, SeekOrigin.Begin);
            byte[] recordHeader = BinaryHelper.apxa(memoryStream, 8);
            // The body length is read at byte 4 of the 8-byte header. The whole record spans
            // length + 8 bytes, and it is overwritten in place with ciphertext of the same size.
            int length = BinaryHelper.apww(recordHeader, 4);
            CheckRecordLength(memoryStream, offset, length);
            byte[] record = new byte[length + 8];
            memoryStream.Seek((long)offset, SeekOrigin.Begin);
            memoryStream.Read(record, 0, length + 8);
            StreamCipher cipher = directory.efh((int)records.agqs.GetKey(index));
            byte[] encrypted = cipher.bbto(record);
            memoryStream.Seek((long)offset, SeekOrigin.Begin);
            memoryStream.Write(encrypted, 0, length + 8);
        }
    }

    public static PresentationDocument3 TryUpdateStream(PresentationDocument3 document, RecordHeader header, ObjectRecord records, string password, bool skipDecryption, out bool isEncrypted)
    {
        // Only a BadStructureException leaves this method unchanged. Every other failure is
        // wrapped in a LoadException, including the ApplicationExceptions for a null password or a
        // failed password check.
        int item = 18;
        try
        {
            if (password == null)
            {
                throw new ApplicationException(TextLineFormatCollection.b("", item));
            }
            Stream memoryStream = new MemoryStream(((BinaryPart)document.pvj().aslw(TextLineFormatCollection.b("", item))).ryx());
            int offset = FindOffset(header.tkc(), records);
            memoryStream.Seek((long)offset, SeekOrigin.Begin);
            SummaryPackage package = SummaryPackage.airb(memoryStream, null);
            DocumentStreams streams = package.aira;
            StorageDirectory directory = streams.eex(password);
            // isEncrypted is set before any decryption, so it is also reported when skipDecryption
            // is true. In that case nothing is checked or decrypted.
            isEncrypted = !package.aira.eeu.aitt.aord();
            if (!skipDecryption)
            {
                // Checks the derived directory. A false result stops the method before any part is
                // changed.
                if (!streams.eex(directory))
                {
                    throw new ApplicationException(TextLineFormatCollection.b("", item));
                }
                DecryptSummaryStreams(document, streams, directory);
                DecryptRecords(header, records, memoryStream, directory);
                DecryptPictures(document, directory);
            }
        }
        catch (BadStructureException)
        {
            throw;
        }
        catch (Exception exception)
        {
            throw new LoadException(TextLineFormatCollection.b("", item), exception);
        }
        return document;
    }

    private static void DecryptSummaryStreams(PresentationDocument3 document, DocumentStreams streams, StorageDirectory directory)
    {
        if (streams.eeu.aitt.aord())
        {
            return;
        }
        int item = 12;
        PresentationPart protectedPart = document.pvj().aslw(TextLineFormatCollection.b("", item));
        Stream memoryStream = new MemoryStream(((BinaryPart)protectedPart).ryx());
        ProtectedHeader header = ProtectedHeader.awph(memoryStream, directory);
        // Takes the last two header entries. With the two entries written at encryption, these are
        // entries 0 and 1.
        byte[] summaryData = header.awph(directory, (int)header.awpf - 2);
        byte[] documentSummaryData = header.awph(directory, (int)header.awpf - 1);
        // The protected part is handed to aslw before the decrypted summary and document summary
        // parts are added.
        document.pvj().aslw(protectedPart);
        BinaryPart summaryPart = new BinaryPart(TextLineFormatCollection.b("", item));
        summaryPart.ryx(summaryData);
        document.pvj().aslv(summaryPart);
        document.pvj().aslv(TextLineFormatCollection.b("", item));
        BinaryPart documentSummaryPart = new BinaryPart(TextLineFormatCollection.b("", item));
        documentSummaryPart.ryx(documentSummaryData);
        document.pvj().aslv(documentSummaryPart);
    }

    private static void DecryptRecords(RecordHeader header, ObjectRecord records, Stream stream, StorageDirectory directory)
    {
        int headerOffset = FindOffset(header.tkc(), records);
        for (int index = 0; index < records.agqs.Count; index++)
        {
            int offset = (int)records.agqs.GetByIndex(index);
            if (offset == headerOffset)
            {
                continue;
            }
            stream.Seek((long)offset, SeekOrigin.Begin);
            // Record headers are stored encrypted, so this header is decrypted only to learn the
            // body length. A new cipher for the same key then decrypts the full record from its
            // first byte.
            byte[] recordHeader = BinaryHelper.apxa(stream, 8);
            StreamCipher cipher = directory.efh((int)records.agqs.GetKey(index));
            byte[] decryptedHeader = cipher.bbtn(recordHeader);
            int length = BinaryHelper.apww(decryptedHeader, 4);
            CheckRecordLength(stream, offset, length);
            byte[] record = new byte[length + 8];
            stream.Seek((long)offset, SeekOrigin.Begin);
            stream.Read(record, 0, length + 8);
            StreamCipher recordCipher = directory.efh((int)records.agqs.GetKey(index));
            byte[] decrypted = recordCipher.bbtn(record);
            stream.Seek((long)offset, SeekOrigin.Begin);
            stream.Write(decrypted, 0, length + 8);
        }
        // Once the other records are decrypted, the package header's entry is dropped from the
        // table.
        records.agqs.Remove(header.tkc());
    }

    private static void CheckRecordLength(Stream stream, int offset, int length)
    {
        // Rejects a negative length or a record that would run past the stream's end. Example:
        // with a 100-byte stream and offset 40, the largest allowed length is 52, since 40 + 8 +
        // 52 = 100.
        if (length < 0 || (long)length > stream.Length - (long)offset - 8L)
        {
            throw new InvalidDataException();
        }
    }

    private static int FindOffset(int id, ObjectRecord records)
    {
        // Returns -1 when the table yields null for the id. Otherwise it returns the record's
        // stream offset.
        if (records.agqs[id] != null)
        {
            return (int)records.agqs[id];
        }
        return -1;
    }
}
