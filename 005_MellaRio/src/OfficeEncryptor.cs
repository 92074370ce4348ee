/*
 * Derives an AES key from a password and salt with iterated SHA-1. The key is used to check a
 * stored password verifier, to decrypt and encrypt streams in 16-byte ECB blocks, and to write an
 * encryption header. One constructor takes a salt, verifier and algorithm values supplied by the
 * caller; the other picks the algorithm from a key size and makes a random salt. Both compute the
 * password hash up front. Each public operation calls DeriveKey before it uses the cipher, so the
 * cipher is set only after such a call.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System;
internal class OfficeEncryptor
{
	private uint sizeExtra;

	private byte[] encryptedVerifier;

	private byte[] encryptedVerifierHash;

	private byte[] passwordBytes;

	private byte[] salt;

	private byte[] key;

	private BlockCipher cipher;

	private SHA1 sha1;

	public static void LoadFromXml(byte[] xmlData, byte[] saltValue, byte[] verifier, byte[] verifierHash, ref string algorithm, ref uint flags, ref uint extraSize, ref uint hashAlgorithm, ref uint algorithmValue, ref int spinCount, ref CipherMode cipherMode)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		MemoryStream inStream = new MemoryStream(xmlData);
		xmlDocument.Load(inStream);
	}

	/// <summary>
	/// Overwritten by every HashPassword call, so it holds the final hash of the most recent call.
	/// </summary>
	public byte[] IterationHash = new byte[20];

	private byte[] passwordHash = new byte[20];

	/// <summary>
	/// Under the key-size constructor, headerFlags and hashAlgorithmId keep these defaults; the
	/// other constructor replaces them.
	/// </summary>
	private uint headerFlags = 24u;

	private uint hashAlgorithmId = 32772u;

	private uint algorithmId = 26126u;

	public OfficeEncryptor(string password, byte[] saltValue, byte[] verifier, byte[] verifierHash, string providerName, uint flags, uint extraSize, uint hashAlgorithm, uint algorithm)
	{
		passwordBytes = Encoding.Unicode.GetBytes(password);
		// An empty password throws; both constructors apply this check.
		if (passwordBytes.Length < 1 || passwordBytes == null)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		// Only the three algorithm values that DeriveKey can turn into a key are accepted; any
		// other value throws before the salt, verifier and hash are stored.
		switch (algorithm)
		{
		case 26126u:
		case 26127u:
		case 26128u:
			algorithmId = algorithm;
			headerFlags = flags;
			sizeExtra = extraSize;
			hashAlgorithmId = hashAlgorithm;
			encryptedVerifier = verifier;
			encryptedVerifierHash = verifierHash;
			salt = saltValue;
			sha1 = new SHA1CryptoServiceProvider();
			passwordHash = HashPassword(passwordBytes, salt);
			break;
		default:
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
	}

	public OfficeEncryptor(string password, int keySize)
	{
		passwordBytes = Encoding.Unicode.GetBytes(password);
		// Sizes 128, 192 and 256 map to the same three algorithm values the other constructor
		// accepts; any other size throws before the password is checked.
		switch (keySize)
		{
		case 128:
			algorithmId = 26126u;
			break;
		case 192:
			algorithmId = 26127u;
			break;
		case 256:
			algorithmId = 26128u;
			break;
		default:
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (passwordBytes.Length < 1 || passwordBytes == null)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		// A new GUID supplies a random 16-byte salt, which CreateEncryptionHeader later writes
		// with a size field of 16.
		salt = Guid.NewGuid().ToByteArray();
		sha1 = new SHA1CryptoServiceProvider();
		passwordHash = HashPassword(passwordBytes, salt);
	}

	private void DeriveKey(byte[] hashValue)
	{
		byte[] hash = new byte[20];
		byte[] buffer = new byte[24];
		// Precondition: hashValue is at most 24 bytes. A 20-byte hash leaves the last four bytes
		// zero, and those zeros are hashed along with it.
		Array.Copy(hashValue, 0, buffer, 0, hashValue.Length);
		SHA1 sha = new SHA1CryptoServiceProvider();
		hash = sha.ComputeHash(buffer);
		byte[] innerPad = new byte[64];
		// Each pad is 64 bytes of a constant, with the first 20 bytes XORed with the hash. The
		// hashes of the two pads are joined into 40 bytes, and the key is taken from those.
		for (int i = 0; i < 64; i++)
		{
			innerPad[i] = 54;
			if (i < 20)
			{
				innerPad[i] ^= hash[i];
			}
		}
		byte[] outerPad = new byte[64];
		for (int j = 0; j < 64; j++)
		{
			outerPad[j] = 92;
			if (j < 20)
			{
				outerPad[j] ^= hash[j];
			}
		}
		byte[] derived = new byte[40];
		Array.Copy(sha.ComputeHash(innerPad), 0, derived, 0, 20);
		Array.Copy(sha.ComputeHash(outerPad), 0, derived, 20, 20);
		uint algorithm = algorithmId;
		switch (algorithm)
		{
		case 26126u:
		{
			key = new byte[16];
			// For example, the 128 case keeps bytes 0 to 15 of the 40, and the 256 case keeps
			// bytes 0 to 31.
			Array.Copy(derived, 0, key, 0, 16);
			cipher = new BlockCipher(BlockCipher.cn.Aes128, key, CipherMode.ECB);
			break;
		}
		case 26127u:
		{
			key = new byte[24];
			Array.Copy(derived, 0, key, 0, 24);
			cipher = new BlockCipher(BlockCipher.cn.Aes192, key, CipherMode.ECB);
			break;
		}
		case 26128u:
		{
			key = new byte[32];
			Array.Copy(derived, 0, key, 0, 32);
			cipher = new BlockCipher(BlockCipher.cn.Aes256, key, CipherMode.ECB);
			break;
		}
		// An unknown algorithm value leaves key and cipher as they were, which is null before the
		// first successful call.
		default:
			break;
		}
	}

	public bool VerifyPassword()
	{
		DeriveKey(passwordHash);
		byte[] verifier = new byte[16];
		// Decrypts the 16-byte verifier and hashes it, then decrypts the stored verifier hash in
		// place, overwriting the field.
		cipher.aiza(encryptedVerifier, verifier);
		byte[] verifierHash = sha1.ComputeHash(verifier);
		cipher.aiza(encryptedVerifierHash, encryptedVerifierHash);
		// Only the first 14 bytes are compared; a mismatch in any of them returns false.
		for (int i = 0; i < 14; i++)
		{
			if (encryptedVerifierHash[i] != verifierHash[i])
			{
				return false;
			}
		}
		return true;
	}

	private byte[] HashPassword(byte[] password, byte[] saltValue)
	{
		// The first hash input is the salt followed by the password. Each loop step then hashes a
		// 24-byte buffer: the 4-byte counter, in the machine's byte order, followed by the
		// previous 20-byte hash. This runs for 50000 rounds, counting from 0 to 49999.
		byte[] array = new byte[password.Length + saltValue.Length];
		Array.Copy(saltValue, 0, array, 0, saltValue.Length);
		Array.Copy(password, 0, array, saltValue.Length, password.Length);
		IterationHash = sha1.ComputeHash(array);
		array = new byte[24];
		byte[] array2 = new byte[4];
		for (uint num = 0u; num < 50000; num++)
		{
			array2 = BitConverter.GetBytes(num);
			Array.Copy(array2, 0, array, 0, 4);
			Array.Copy(IterationHash, 0, array, 4, 20);
			IterationHash = sha1.ComputeHash(array);
		}
		return IterationHash;
	}

	public MemoryStream DecryptStream(MemoryStream input)
	{
		BinaryReader binaryReader = new BinaryReader(input);
		// Capacity is the input length rounded up to a multiple of 16; for example, 40 becomes 48.
		MemoryStream memoryStream = new MemoryStream((int)(input.Length + 15) / 16 * 16);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		DeriveKey(passwordHash);
		// Skips the first 8 bytes, matching the 8-byte length prefix that EncryptStream writes.
		binaryReader.BaseStream.Seek(8L, SeekOrigin.Begin);
		byte[] array = new byte[16];
		// The block count is computed from the full input length, including the 8 skipped bytes.
		for (int i = 0; i < (input.Length + 15) / 16; i++)
		{
			binaryReader.Read(array, 0, 16);
			cipher.aiza(array, array);
			binaryWriter.Write(array);
		}
		binaryReader.Close();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		return memoryStream;
	}

	public MemoryStream CreateEncryptionHeader()
	{
		// Builds the header in this order: a fixed 16-byte block, then a block holding the low two
		// bytes of algorithmId, then 12 bytes starting with the low byte of headerFlags. A UTF-16
		// string follows, then salt size 16 and the salt, then the encrypted verifier, then hash
		// size 20 and the 32-byte encrypted verifier hash.
		MemoryStream memoryStream = new MemoryStream(248);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		byte[] array = new byte[16];
		array[0] = 3;
		array[2] = 2;
		array[4] = 36;
		array[8] = 164;
		array[12] = 36;
		binaryWriter.Write(array);
		array = new byte[16];
		array[4] = (byte)(algorithmId & 0xFFu);
		array[5] = (byte)((algorithmId & 0xFF00) >> 8);
		array[8] = 4;
		array[9] = 128;
		array[12] = 128;
		binaryWriter.Write(array);
		array = new byte[16];
		array[0] = (byte)(headerFlags & 0xFFu);
		binaryWriter.Write(array, 0, 12);
		array = new byte[16];
		binaryWriter.Write(Encoding.Unicode.GetBytes(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)));
		HashPassword(passwordBytes, salt);
		byte[] array2 = new byte[16]
		{
			0, 17, 17, 34, 34, 50, 51, 67, 68, 84,
			85, 69, 36, 60, 68, 4
		};
		array = new byte[4];
		array[0] = 16;
		binaryWriter.Write(array, 0, 4);
		binaryWriter.Write(salt);
		// The 20-byte SHA-1 of the plain verifier is zero-padded to 32 bytes so it can be
		// encrypted as two 16-byte blocks.
		encryptedVerifierHash = new byte[32];
		Array.Copy(sha1.ComputeHash(array2), encryptedVerifierHash, 20);
		// DeriveKey must run before the first aizb call here, since cipher may still be null.
		DeriveKey(passwordHash);
		cipher.aizb(array2, array2);
		binaryWriter.Write(array2);
		array = new byte[4];
		array[0] = 20;
		binaryWriter.Write(array, 0, 4);
		byte[] array3 = new byte[16];
		Array.Copy(encryptedVerifierHash, array3, 16);
		cipher.aizb(array3, array3);
		Array.Copy(array3, encryptedVerifierHash, 16);
		Array.Copy(encryptedVerifierHash, 16, array3, 0, 16);
		cipher.aizb(array3, array3);
		Array.Copy(array3, 0, encryptedVerifierHash, 16, 16);
		binaryWriter.Write(encryptedVerifierHash);
		binaryWriter.Seek(0, SeekOrigin.Begin);
		return memoryStream;
	}

	public MemoryStream EncryptStream(MemoryStream input)
	{
		BinaryReader binaryReader = new BinaryReader(input);
		MemoryStream memoryStream = new MemoryStream(checked((int)(input.Length / 16)) * 16 + 8);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		DeriveKey(passwordHash);
		byte[] array = new byte[8];
		// The prefix holds the low 32 bits of the input length, little-endian, followed by four
		// zero bytes; for example, length 300 gives 44, 1, 0, 0.
		array[0] = (byte)(input.Length & 0xFF);
		array[1] = (byte)((input.Length & 0xFF00) >> 8);
		array[2] = (byte)((input.Length & 0xFF0000) >> 16);
		array[3] = (byte)((input.Length & 0xFF000000u) >> 24);
		binaryWriter.Write(array);
		int num = 0;
		while (true)
		{
			// Each round reads up to 16 bytes into a fresh zeroed buffer, so a short last block is
			// padded with zeros before encryption. For example, a 20-byte input gives two
			// encrypted blocks after the 8-byte prefix.
			if (num >= (input.Length + 15) / 16)
			{
				binaryReader.Close();
				memoryStream.Seek(0L, SeekOrigin.Begin);
				return memoryStream;
			}
			array = new byte[16];
			binaryReader.Read(array, 0, 16);
			cipher.aizb(array, array);
			binaryWriter.Write(array);
			num++;
		}
	}
}
