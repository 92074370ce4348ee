/*
 * Decrypts a password-protected package held in a compound file storage. OpenStorage must run
 * first: it keeps the storage, parses the encryption info stream and then reads the package and
 * manifest from a sub-storage. DecryptByPassword then derives a key from the password and the
 * stored salt and keeps it only if it matches the stored verifier. DecryptStream uses that key to
 * decrypt the content stream block by block into a new memory stream. The storage, the parsed info
 * and the key are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads a password-protected package stored in a compound file
/// and decrypts its content stream.
/// </summary>
internal class EncryptedPackage {
	/// <summary>
	/// Set by LoadPackage and read by LoadManifest, so the package must be loaded before the
	/// manifest.
	/// </summary>
	private PackageReader m_packageReader;
	/// <summary>
	/// Parsed encryption info; DecryptByPassword reads its crypto parameters, so it needs
	/// OpenStorage to have run.
	/// </summary>
	protected AgileEncryptionInfo Content;
	/// <summary>
	/// Storage given to OpenStorage; DecryptStream later opens the encrypted content stream from
	/// it.
	/// </summary>
	private CfbStorage m_storage;
	/// <summary>
	/// Null until a password passes verification, and reset to null by a failed attempt.
	/// </summary>
	protected byte[] EncryptionKey;

	#region Нестандартные атрибуты

        /// <summary>
        /// Returns null until OpenStorage has stored a storage.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected CfbStorage GetStorage() {
            return m_storage;
        }

        #endregion

        #region Нестандартные методы

        /// <summary>
        /// Creates a decrypted copy of the content stream.
        /// Note: dispose the stream when done with it.
        /// </summary>
        /// <returns>The decrypted stream.</returns>
        public virtual Stream DecryptStream() {
            // Covers both cases: no password tried yet, or the last password failed verification.
            if (EncryptionKey == null)
                throw new InvalidOperationException(RecordTableEnumerator.b("", 0));

            MemoryStream decryptedStream = new MemoryStream();

            using (var encryptedStream = m_storage.OpenStream(RecordTableEnumerator.b("", 0))) {
                // The stream starts with an 8-byte header, and only its first 4 bytes are read as
                // the plain-text size.
                byte[] sizeBuffer = new byte[8];
                encryptedStream.Read(sizeBuffer, 0, 8);
                int size = BitConverter.ToInt32(sizeBuffer, 0);
                // Rejects a negative size or one larger than the bytes left after the header. For
                // example, a 120-byte stream allows at most 112.
                if (size < 0 || size > encryptedStream.Length - sizeBuffer.Length)
                    throw new InvalidDataException();

                int paddedSize = size;
                // For example, a size of 100 leaves a remainder of 4, so 112 bytes, seven whole
                // 16-byte blocks, are read.
                int remainder = size % BLOCK_SIZE;
                if (remainder > 0) {
                    // The encrypted data is padded up to a whole number of blocks.
                    paddedSize = size + BLOCK_SIZE - remainder;
                }

                byte[] encryptedBytes = new byte[paddedSize];
                encryptedStream.Read(encryptedBytes, 0, paddedSize);
                // The whole padded buffer is decrypted, but only the first size bytes are written,
                // which drops the padding.
                byte[] decryptedBytes = DecryptBytes(encryptedBytes, EncryptionKey);
                decryptedStream.Write(decryptedBytes, 0, size);

                // Rewinds so the caller reads from the start; the caller owns the returned stream.
                decryptedStream.Position = 0;
            }

            return decryptedStream;
        }

        /// <summary>
        /// Opens the encrypted package from the given compound file storage.
        /// </summary>
        /// <param name="storage">Compound file storage.</param>
        public void OpenStorage(CfbStorage storage) {
            if (storage == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

            m_storage = storage;
            using (Stream infoStream = storage.OpenStream(RecordTableEnumerator.b("", 11))) {
                infoStream.Position = 0;
                Content = new AgileEncryptionInfo(infoStream);
            }

            // The finally block disposes the sub-storage even if loading the package or the
            // manifest throws.
            CfbStorage dataSpaces = storage.OpenSubStorage(RecordTableEnumerator.b("", 11));
            try {
                LoadPackage(dataSpaces);
                LoadManifest(dataSpaces);
            } finally {
                if (dataSpaces != null)
                    dataSpaces.Dispose();
            }
        }

        /// <summary>
        /// Derives the key for the given password.
        /// </summary>
        /// <param name="password">Text used to verify the file's contents.</param>
        /// <returns><c>true</c> if the password is correct, <c>false</c> otherwise.</returns>
        public virtual bool DecryptByPassword(string password) {
            CryptoParameters parameters = Content.GetParameters();
            // A wrong password stores null here, so a later DecryptStream throws instead of
            // returning garbage.
            EncryptionKey = CreateKey(password, parameters);
            return EncryptionKey != null;
        }

        /// <summary>
        /// Derives a key from the password and salt, then decrypts the verifier and its hash with
        /// it. The key is kept only if the SHA-1 hash of the decrypted verifier equals the
        /// decrypted hash over the hash's length; otherwise the method returns null.
        /// </summary>
        private byte[] CreateKey(string password, CryptoParameters parameters) {
            byte[] salt = parameters.GetSalt();
            byte[] key = BinaryStreamWriter.DeriveKey(password, salt, 16);
            byte[] verifier = DecryptBytes(parameters.GetEncryptedVerifier(), key);
            byte[] verifierHash = DecryptBytes(parameters.GetEncryptedVerifierHash(), key);
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] hash = sha1.ComputeHash(verifier);
            if (!BiffRecordRaw.CompareArrays(hash, 0, verifierHash, 0, hash.Length))
                key = null;

            return key;
        }

        /// <summary>
        /// ECB mode transforms each block on its own, using a block size equal to the key length.
        /// </summary>
        private static byte[] DecryptBytes(byte[] encryptedBytes, byte[] key) {
            CipherTransform transform = new CipherTransform(CipherMode2.Ecb, key);
            return BinaryStreamWriter.TransformBlocks(encryptedBytes, new BinaryStreamWriter.CipherTransformFunc(transform.TransformBlock), key.Length);
        }

        /// <summary>
        /// Needs exactly one part from the package reader and exactly one entry name in that part's
        /// manifest stream; any other count is treated as invalid data. The entry name then selects
        /// the storage whose stream headers are read.
        /// </summary>
        private void LoadManifest(CfbStorage storage) {
            List<PartCollection> parts = m_packageReader.GetParts();
            if (parts.Count != 1)
                throw new InvalidDataException();

            PartCollection part = parts[0];
            string label = part.Label();
            string entryName = null;

            CfbStorage manifestStorage = storage.OpenSubStorage(RecordTableEnumerator.b("", 18));
            try {
                using (Stream manifestStream = manifestStorage.OpenStream(label)) {
                    ManifestReader manifestReader = new ManifestReader(manifestStream);
                    List<string> entryNames = manifestReader.GetEntryNames();
                    if (entryNames.Count != 1)
                        throw new InvalidDataException();

                    entryName = entryNames[0];
                }
            } finally {
                if (manifestStorage != null)
                    manifestStorage.Dispose();
            }

            CfbStorage transformStorage = storage.OpenSubStorage(RecordTableEnumerator.b("", 18));
            try {
                CfbStorage entryStorage = transformStorage.OpenSubStorage(entryName);
                try {
                    ReadStreamHeaders(entryStorage);
                } finally {
                    if (entryStorage != null)
                        entryStorage.Dispose();
                }
            } finally {
                if (transformStorage != null)
                    transformStorage.Dispose();
            }
        }

        /// <summary>
        /// The reader is built while the stream is open; the stream is disposed as soon as the
        /// constructor returns.
        /// </summary>
        private void LoadPackage(CfbStorage storage) {
            if (storage == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

            using (PackageStream packageStream = storage.OpenStream(RecordTableEnumerator.b("", 19))) {
                m_packageReader = new PackageReader(packageStream);
            }
        }

        /// <summary>
        /// Builds a relationship reader and then a stream header over the same stream, in that
        /// order.
        /// </summary>
        private void ReadStreamHeaders(CfbStorage storage) {
            using (Stream stream = storage.OpenStream(RecordTableEnumerator.b("", 14))) {
                new RelationshipReader(stream);
                new StreamHeader(stream);
            }
        }

        #endregion

        #region Ключевые нестандартные методы

        /// <summary>
        /// Determines whether the specified storage holds an encrypted package.
        /// </summary>
        /// <param name="storage">Compound file storage.</param>
        /// <returns>True if the storage holds an encrypted package; false otherwise.</returns>
        public static bool IsValidStorage(CfbStorage storage) {
            // Returns true only when the storage has both a stream and a sub-storage under this
            // name.
            if (storage.HasStream(RecordTableEnumerator.b("", 13)))
                return storage.HasStorage(RecordTableEnumerator.b("", 13));

            return false;
        }

        #endregion

        #region Приватные классы | интерфейсы | структуры | перечисления | типы данных

        /// <summary>
        /// AES-style block size of 16 bytes, used only to round the content size up to whole
        /// blocks.
        /// </summary>
        readonly int BLOCK_SIZE = 0x10;

        #endregion
    }
