/*
 * Encrypts a package stream with a password and writes the result into a compound storage.
 * CreateEncryptionInfo builds the key-derivation and verifier values, and through GenerateKey it
 * sets secretKey. EncryptPackage and WriteDataIntegrity then use that key. The entry method writes
 * the size and the ciphertext into a temporary sub-stream, computes an HMAC over that stream, and
 * finally writes the encryption info into a second sub-stream. DeriveKey is the shared SHA-1 spin
 * routine behind the key and both verifier values.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using MellaRio.Core.Spreadsheet.Collections;

internal class AgileEncryptor : EncryptionInfoBase
{
	/// <summary>
	/// Segment length for encryption; EncryptPackage uses the same 4096 as a literal.
	/// </summary>
	internal const int SegmentSize = 4096;

	/// <summary>
	/// Passed to ilj when CreateEncryptionInfo builds the info.
	/// </summary>
	internal const int AgileVersion = 262148;

	/// <summary>
	/// Passed to ilg when CreateEncryptionInfo builds the info.
	/// </summary>
	internal const int AgileFlags = 64;

	/// <summary>
	/// Set only by GenerateKey, so it is filled once CreateEncryptionInfo has run; EncryptPackage
	/// and WriteDataIntegrity both read it.
	/// </summary>
	private byte[] secretKey;

	public override void __n5feceb66ffc86f38d952786c(Stream packageStream, string password, CfbStorage storage)
	{
		AgileEncryptionInfo sprEncryptionInfo = default(AgileEncryptionInfo);
		PackageStream sprTemporaryStorageSubStorage = default(PackageStream),
			sprEncryptionSubStorage = default(PackageStream);
		if (packageStream == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ᬛᆔ楘姚頜Ꮈ㖢Ｂ⾄࡮齖", 8));
		if (password == null || password.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ᬛᆔ楘姚頜Ꮈ㖢Ｂ⾄࡮齖", 8));
		// Must run first: it sets secretKey and the salt that ili().zed() returns, and both are
		// read below.
		sprEncryptionInfo = CreateEncryptionInfo(storage, password);
		WriteEncryptionStorage(storage);
		sprTemporaryStorageSubStorage = storage.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("晘丘塠潮潰杲", 8));
		try
		{
			long unencryptedSize = packageStream.Length;
			// The plaintext length is written first as 8 bytes, in the platform byte order of
			// BitConverter.
			byte[] sizeBytes = BitConverter.GetBytes(unencryptedSize);
			sprTemporaryStorageSubStorage.Write(
				sizeBytes, 0, 8);
			Stream stream = EncryptPackage(
								packageStream,
								secretKey,
								sprEncryptionInfo.ili().zed());
			byte[] encryptedPackageStreamBuffer = new byte[stream.Length];
			stream.Read(encryptedPackageStreamBuffer, 0,
				encryptedPackageStreamBuffer.Length);
			sprTemporaryStorageSubStorage.Write(
				encryptedPackageStreamBuffer, 0,
				encryptedPackageStreamBuffer.Length);
			stream.Close();
			// Rewinds so WriteDataIntegrity reads the whole stream from the start, size prefix
			// included.
			sprTemporaryStorageSubStorage.Position = 0;
			WriteDataIntegrity(
				sprTemporaryStorageSubStorage, secretKey,
				sprEncryptionInfo.ili().zed(),
				sprEncryptionInfo.ilf().HashSize, sprEncryptionInfo);
		}
		finally
		{
			if (sprTemporaryStorageSubStorage != null)
				sprTemporaryStorageSubStorage.Dispose();
		}
		sprEncryptionSubStorage = storage.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("晘丘塠潮潰杲", 8));
		try
		{
			// The info is written only after WriteDataIntegrity has stored its values through
			// ilh().
			sprEncryptionInfo.ilg(sprEncryptionSubStorage);
		}
		finally
		{
			if (sprEncryptionSubStorage != null)
				sprEncryptionSubStorage.Dispose();
		}
	}

	internal Stream EncryptPackage(Stream packageStream, byte[] key, byte[] keyDataSalt)
	{
		if (packageStream == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ᬛᆔ楘姚頜Ꮈ㖢Ｂ⾄࡮齖曮璊", 0));
		byte[] unencryptedStreamBuffer = new byte[packageStream.Length];
		packageStream.Read(unencryptedStreamBuffer, 0, unencryptedStreamBuffer.Length);
		int unencryptedSize = unencryptedStreamBuffer.Length;
		// Pads the plaintext up to a multiple of 16. For example, 10001 bytes leaves remainder 1,
		// so totalBytes becomes 10016.
		int remaining = unencryptedSize % 16;
		int totalBytes = unencryptedSize;
		if (remaining > 0)
		{
			totalBytes = unencryptedSize + (16 - remaining);
			byte[] temp = CryptoHelper.ldq(unencryptedStreamBuffer, totalBytes, (byte)0x00);
			unencryptedStreamBuffer = temp;
		}
		// A count of whole 4096-byte segments. For 10016 bytes this is 2, and the 1824 bytes left
		// over are handled after the loop.
		int segments = unencryptedStreamBuffer.Length / 4096;
		uint segmentCounter = 0;
		byte[] encryptedStreamBuffer;
		// Input shorter than 4096 bytes after padding is encrypted in one call with segment
		// counter 0. For example, 100 bytes padded to 112 takes this path.
		if (segments == 0)
		{
			byte[] block = CryptoHelper.ldq(
				keyDataSalt, segmentCounter, (string)null);
			byte[] encrypted = CryptoHelper.ldq(
				unencryptedStreamBuffer, key, block, 16);
			encryptedStreamBuffer = encrypted;
		}
		else
		{
			int next = 0;
			encryptedStreamBuffer = new byte[unencryptedStreamBuffer.Length];
			byte[] unencryptedSegment = new byte[4096];
			while (segmentCounter < segments)
			{
				Buffer.BlockCopy(unencryptedStreamBuffer, next,
					unencryptedSegment, 0, unencryptedSegment.Length);
				// Each segment gets its own block value, built from keyDataSalt and the running
				// segmentCounter.
				byte[] blockKey = CryptoHelper.ldq(
					keyDataSalt, segmentCounter, (string)null);
				byte[] encryptedSegment = CryptoHelper.ldq(
					unencryptedSegment, key, blockKey, 16);
				Buffer.BlockCopy(encryptedSegment, 0, encryptedStreamBuffer, next,
					encryptedSegment.Length);
				next = next + 4096;
				segmentCounter++;
			}
			// The tail is encrypted with the counter value reached after the loop; for 10016 bytes
			// that is 2.
			remaining = unencryptedStreamBuffer.Length % 4096;
			if (remaining > 0)
			{
				unencryptedSegment = new byte[remaining];
				Buffer.BlockCopy(unencryptedStreamBuffer, next,
					unencryptedSegment, 0, unencryptedSegment.Length);
				byte[] blockKey = CryptoHelper.ldq(
					keyDataSalt, segmentCounter, (string)null);
				byte[] encryptedSegment = CryptoHelper.ldq(
					unencryptedSegment, key, blockKey, 16);
				Buffer.BlockCopy(encryptedSegment, 0, encryptedStreamBuffer, next,
					encryptedSegment.Length);
			}
		}
		Stream result = new MemoryStream(encryptedStreamBuffer);
		return result;
	}

	protected void WriteEncryptionStorage(CfbStorage storage)
	{
		if (storage == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ᬛᆔ楘姚頜Ꮈ㖢Ｂ⾄࡮齖曮璊", 7));
		CfbStorage sprCryptoApiArgs = storage.__n4b227777d4dd1fc61c6f884f(RecordTableEnumerator.b("ᬛᆔ楘姚頜Ꮈ㖢Ｂ⾄࡮齖曮璊", 7));
		try
		{
			// The four writers run in this fixed order into the one child storage, which is
			// disposed afterwards.
			ewu(sprCryptoApiArgs);
			ewt(sprCryptoApiArgs);
			ews(sprCryptoApiArgs);
			ewv(sprCryptoApiArgs);
		}
		finally
		{
			if (sprCryptoApiArgs != null)
				sprCryptoApiArgs.Dispose();
		}
	}

	internal byte[] GenerateKey(byte[] password,
		byte[] keySalt, int spinCount)
	{
		// The secret key comes from __n5feceb66ffc86f38d952786c(16), not from the password. The
		// password-derived key only wraps it, and the wrapped result is returned as KeyValue.
		byte[] salt = __n5feceb66ffc86f38d952786c(16);
		byte[] blockKey = {
			0x14, 0x6E, 0x0B, 0xE7, 0xAB, 0xAC, 0xD0, 0xD6};
		// keySalt.Length is used as keyLength; CreateEncryptionInfo passes a 16-byte salt.
		byte[] key = DeriveKey(
			password, keySalt, blockKey, spinCount, keySalt.Length);
		secretKey = salt;
		return CryptoHelper.ldq(salt, key, keySalt, key.Length);
	}

	internal byte[] ComputeVerifierHashInput(byte[] verifierSalt,
		byte[] password, byte[] keySalt, int spinCount)
	{
		byte[] salt = verifierSalt;
		byte[] blockKey = {
			0xFE, 0xA7, 0xD2, 0x76, 0x3B, 0x4B, 0x9E, 0x79};
		byte[] intermedKey = DeriveKey(
			password, keySalt, blockKey, spinCount, 16);
		byte[] key = CryptoHelper.ldq(salt, intermedKey, keySalt,
			intermedKey.Length);
		return key;
	}

	internal byte[] ComputeVerifierHash(byte[] verifierSalt,
		byte[] password, byte[] keySalt, int spinCount)
	{
		byte[] salt = verifierSalt;
		// The salt is first passed through ldq and then sized to 32 bytes with zero fill before it
		// is wrapped with the derived key.
		byte[] tempHash = CryptoHelper.ldq(salt, (string)null);
		tempHash = CryptoHelper.ldq(tempHash, 32, (byte)0x00);
		byte[] blockKey = {
			0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E};
		byte[] tempKey = DeriveKey(
			password, keySalt, blockKey, spinCount, keySalt.Length);
		byte[] verifier = CryptoHelper.ldq(tempHash, tempKey, keySalt, tempKey.Length);
		return verifier;
	}

	internal byte[] DeriveKey(byte[] password,
		byte[] salt, byte[] blockKey, int spinCount, int keyLength)
	{
		SHA1CryptoServiceProvider sha1 = null;
		byte[] contents = null;
		byte[] hash = null;
		uint srcIdx;
		byte[] iterCount = null;
		byte[] keyMaterial = null;
		byte[] derivedKey = null;
		sha1 = new SHA1CryptoServiceProvider();
		// Starts from a SHA-1 digest of salt combined with password.
		contents = BinaryStreamWriter.awlr(salt, password);
		hash = sha1.ComputeHash(contents);
		// Each of the spinCount rounds hashes the 4-byte round index together with the previous
		// digest, so the result depends on every round in turn.
		for (srcIdx = 0; srcIdx < spinCount; srcIdx++)
		{
			iterCount = BitConverter.GetBytes(srcIdx);
			contents = BinaryStreamWriter.awlr(iterCount, hash);
			hash = sha1.ComputeHash(contents);
		}
		// Mixing in blockKey at the end gives a different 20-byte digest for each caller's
		// constant, all from the same spun hash.
		contents = BinaryStreamWriter.awlr(hash, blockKey);
		derivedKey = sha1.ComputeHash(contents);
		// Sizes the digest to keyLength, with 0x36 passed as the fill byte.
		keyMaterial = CryptoHelper.ldq(derivedKey, keyLength, (byte)0x36);
		return keyMaterial;
	}

	protected AgileEncryptionInfo CreateEncryptionInfo(
		CfbStorage storage, string password)
	{
		if (storage == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ᬛᆔ楘姚頜Ꮈ㖢Ｂ⾄࡮齖曮璊", 7));
		AgileEncryptionInfo sprEncryptionInfo = new AgileEncryptionInfo();
		sprEncryptionInfo.ilj(AgileVersion);
		sprEncryptionInfo.ilg(AgileFlags);
		int spinCount = sprEncryptionInfo.ilf().SpinCount;
		// Encoding.Unicode gives UTF-16 little-endian, two bytes per BMP character.
		byte[] encodedPassword = Encoding.Unicode.GetBytes(password);
		byte[] keySalt = __n5feceb66ffc86f38d952786c(16);
		sprEncryptionInfo.ilf().KeyValue = GenerateKey(
			encodedPassword, keySalt, spinCount);
		// The same verifier salt feeds both VerifierHashInput and VerifierHashValue.
		byte[] verifierHashInputSalt = __n5feceb66ffc86f38d952786c(16);
		sprEncryptionInfo.ilf().VerifierHashInput = ComputeVerifierHashInput(
			verifierHashInputSalt, encodedPassword, keySalt, spinCount);
		sprEncryptionInfo.ilf().VerifierHashValue = ComputeVerifierHash(
			verifierHashInputSalt, encodedPassword, keySalt, spinCount);
		sprEncryptionInfo.ilf().SaltValue = keySalt;
		// keySalt is reassigned only after SaltValue stores the first value. The second value goes
		// to ili().zed() and becomes keyDataSalt for encryption and integrity.
		keySalt = __n5feceb66ffc86f38d952786c(16);
		sprEncryptionInfo.ili().zed(keySalt);
		return sprEncryptionInfo;
	}

	internal void WriteDataIntegrity(Stream encryptedStream,
		byte[] key, byte[] keyDataSalt, int hashSize, AgileEncryptionInfo encryptionInfo)
	{
		if (encryptedStream == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ᬛᆔ楘姚頜Ꮈ㖢Ｂ⾄࡮齖曮璊", 14));
		byte[] salt = __n5feceb66ffc86f38d952786c(hashSize);
		byte[] intBlockKey = {
			0x5F, 0xB2, 0xAD, 0x01, 0x0C, 0xB9, 0xE1, 0xF6 };
		byte[] intKey = CryptoHelper.ldq(keyDataSalt, intBlockKey, (string)null);
		// The HMAC key is sized to twice the key length with zero fill; it is then wrapped with
		// key and stored through ilh().ansx.
		salt = CryptoHelper.ldq(salt, (2 * key.Length), (byte)0x00);
		byte[] inputKey = CryptoHelper.ldq(salt, key, intKey, key.Length);
		encryptionInfo.ilh().ansx(inputKey);
		HMACSHA1 hmac = new HMACSHA1();
		hmac.Key = salt;
		byte[] unencryptedStreamBuffer = new byte[encryptedStream.Length];
		// The HMAC covers the bytes from the current position, which is 0 because the caller
		// rewinds first: the size prefix plus the ciphertext.
		encryptedStream.Read(unencryptedStreamBuffer, 0, unencryptedStreamBuffer.Length);
		byte[] hashValue =
			hmac.ComputeHash(unencryptedStreamBuffer);
		// The HMAC value is sized to twice the key length, then wrapped with key under its own
		// block value and stored through ilh().answ.
		hashValue = CryptoHelper.ldq(hashValue, (2 * key.Length), (byte)0x00);
		byte[] hashBlockKey = {
			0xA0, 0x67, 0x7F, 0x02, 0xB2, 0x2C, 0x84, 0x33 };
		byte[] trueHashBlockKey = CryptoHelper.ldq(keyDataSalt, hashBlockKey, (string)null);
		encryptionInfo.ilh().answ(CryptoHelper.ldq(hashValue, key,
			trueHashBlockKey, key.Length));
	}
}
