/*
 * Reads an encrypted package from a DataSource and decrypts its payload. Initialize must run
 * first: it builds an ArchiveReader from one stream, reads an index, and uses that index's single
 * entry and a string table to find a storage whose header and trailer streams are read.
 * CheckPassword then uses the password and the ArchiveReader's key info to derive a key, and keeps
 * it only if a verification passes. CreatePackage needs that key to decrypt the payload into a
 * MemoryStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
class EncryptedPackageReader
{
    /// <summary>
    /// The ciphertext length is rounded up to a multiple of this value before it is read.
    /// </summary>
    int blockSize = 16;
    
    private IndexReader indexReader;

    protected ArchiveReader reader;

    private DataSource source;

    /// <summary>
    /// This stays null until CheckPassword succeeds, and a failed check sets it back to null.
    /// </summary>
    protected byte[] key;

    protected DataSource GetSource()
    {
        return source;
    }

    public virtual Stream CreatePackage()
    {
        if (key == null)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
        }
        MemoryStream memoryStream = new MemoryStream();
        using (Stream stream = source.n6b86b273ff34fce19d6b804e(RecordTableEnumerator.b("", 12)))
        {
            // Of the 8 prefix bytes, only the first four are used, as the plaintext length.
            byte[] array = new byte[8];
            stream.Read(array, 0, 8);
            int num = BitConverter.ToInt32(array, 0);
            // A negative length is rejected, and so is one larger than the bytes left, though that
            // check runs only when the stream can seek.
            if (num < 0 || (stream.CanSeek && num > stream.Length - stream.Position))
            {
                throw new InvalidDataException();
            }
            // The length is rounded up to the next whole block: 100 gives remainder 4 and reads
            // 112 bytes, while 96 is already whole and reads 96.
            int num2 = num % blockSize;
            int num3 = num2 > 0 ? num + blockSize - num2 : num;
            int num4 = num3;
            byte[] array2 = new byte[num4];
            stream.Read(array2, 0, num4);
            byte[] array3 = Decrypt(array2, key);
            // The decrypted block may run past the declared length, so only the first num bytes
            // are copied out.
            if (array3 == null || array3.Length < num)
            {
                throw new InvalidDataException();
            }
            memoryStream.Write(array3, 0, num);
            // The stream is rewound so the caller reads from the start.
            memoryStream.Position = 0L;
        }
        return memoryStream;
    }

    public void Initialize(DataSource package)
    {
        if (package == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        source = package;
        using (Stream stream = package.n6b86b273ff34fce19d6b804e(RecordTableEnumerator.b("", 8)))
        {
            stream.Position = 0L;
            reader = new ArchiveReader(stream);
        }
        using (DataSource storage = package.nef2d127de37b942baad06145(RecordTableEnumerator.b("", 8)))
        {
            // ReadIndex must run before ReadNames, because ReadNames reads indexReader.
            ReadIndex(storage);
            ReadNames(storage);
        }
    }

    public static bool IsValidSource(DataSource package)
    {
        if (package.n4e07408562bedb8b60ce05c1(RecordTableEnumerator.b("", 13)))
        {
            return package.n7902699be42c8a8e46fbbb45(RecordTableEnumerator.b("", 13));
        }
        return false;
    }

    public virtual bool CheckPassword(string password)
    {
        // This depends on reader, which Initialize sets.
        key = DeriveKey(password, reader.img());
        return key != null;
    }

    private byte[] DeriveKey(string password, KeyInfo encryption)
    {
        byte[] array = encryption.nju();
        byte[] array2 = null;
        // The candidate key decrypts two values from the key info. The SHA-1 hash of the first
        // must equal the second across the full hash length, or null is returned.
        array2 = BinaryIo.awmm(password, array, 16);
        byte[] array3 = Decrypt(encryption.njv(), array2);
        byte[] array4 = Decrypt(encryption.njx(), array2);
        SHA1 sHA = new SHA1CryptoServiceProvider();
        byte[] array5 = sHA.ComputeHash(array3);
        if (BiffRecordRaw.CompareArrays(array5, 0, array4, 0, array5.Length))
        {
            return array2;
        }
        return null;
    }

    private static byte[] Decrypt(byte[] value, byte[] key)
    {
        ChainedCipher ss = new ChainedCipher(ChainedCipher.ChainMode.abkr, key);
        BinaryIo.fb fbInstance = default(BinaryIo.fb);
        fbInstance = ss.asqb;
        return BinaryIo.awmm(value, fbInstance, key.Length);
    }

    private void ReadNames(DataSource storage)
    {
        List<NamedRecordList> list = indexReader.affy();
        // Exactly one entry is accepted, so zero or several throw.
        if (list.Count != 1)
        {
            throw new InvalidDataException();
        }
        NamedRecordList record = list[0];
        string text = record.Title();
        string s = null;
        // The record's title names a stream whose string table must hold exactly one string. That
        // string then names the child storage opened below.
        using (DataSource names = storage.nef2d127de37b942baad06145(RecordTableEnumerator.b("", 11)))
        using (Stream stream = names.n6b86b273ff34fce19d6b804e(text))
        {
            StringTableReader stringTable = new StringTableReader(stream);
            List<string> list2 = stringTable.ansf();
            if (list2.Count != 1)
            {
                throw new InvalidDataException();
            }
            s = list2[0];
        }
        using (DataSource names = storage.nef2d127de37b942baad06145(RecordTableEnumerator.b("", 11)))
        using (DataSource obj = names.nef2d127de37b942baad06145(s))
        {
            ReadHeader(obj);
        }
    }

    private void ReadIndex(DataSource storage)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        using (Stream stream = storage.n6b86b273ff34fce19d6b804e(RecordTableEnumerator.b("", 17)))
        {
            indexReader = new IndexReader(stream);
        }
    }

    private void ReadHeader(DataSource storage)
    {
        using (Stream stream = storage.n6b86b273ff34fce19d6b804e(RecordTableEnumerator.b("", 14)))
        {
            // Both readers are built on the same open stream, the header reader first.
            new HeaderReader(stream);
            new TrailerReader(stream);
        }
    }
}
