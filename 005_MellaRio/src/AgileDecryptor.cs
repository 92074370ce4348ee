using System;
using System.Xml;
using System.IO;
using System.Data;
using System.Security.Cryptography;

using System.Web.Security;

	/// <summary>
	/// Decryption information is held in an XML document stored inside the
	/// encrypted package. The attribute values are base64 encoded.
	///
	/// The password hash is derived from the password salt and the password,
	/// then hashed repeatedly with an iteration counter. That hash is used to
	/// check the password and to decrypt the key for the package data.
	/// </summary>
internal class AgileDecryptor
{
	private const int HashSize = 160;
	private const int ITERATION_COUNT = 100000;
	private const int KEY_SIZE = 128;
	private const int BlockSize = 128;

	internal byte[] IterationHash = new byte[20];
	private byte[] keyDataSalt = new byte[16];
	private byte[] passwordSalt = new byte[16];
	private byte[] encryptedVerifierHashInput = new byte[16];
	private byte[] encryptedVerifierHashValue = new byte[] {};
	private byte[] encryptedKeyValue = new byte[16];

	/// <summary>
	/// Checks a password against a stored hash, using the given hash algorithm, salt and spin count.
	/// </summary>
	internal static bool VerifyPassword(string password, string hashAlgorithm, byte[] expectedHash, byte[] salt, int spinCount)
	{
		byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
		HashAlgorithm hasher = null;

		if (hashAlgorithm != null)
		{
			if (hashAlgorithm == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 14))
			{
				hasher = new SHA256Managed();
			}
			else if (hashAlgorithm == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 14))
			{
				hasher = new SHA1Managed();
			}
			else if (hashAlgorithm == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 14))
			{
				hasher = new SHA512Managed();
			}
		}

		if (hasher == null)
		{
			return false;
		}

		// Hash the salt followed by the password.
		byte[] saltedPassword = new byte[salt.Length + passwordBytes.Length];
		System.Array.Copy(salt, saltedPassword, salt.Length);
		System.Array.Copy(passwordBytes, 0, saltedPassword, salt.Length, passwordBytes.Length);
		byte[] hash = hasher.ComputeHash(saltedPassword);

		if (hash.Length != expectedHash.Length)
		{
			return false;
		}

		// Now repeatedly hash this value followed by the iteration counter.
		byte[] iterationBuffer = new byte[hash.Length + 4];
		for (int iteration = 0; iteration < spinCount; iteration++)
		{
			System.Array.Copy(hash, iterationBuffer, hash.Length);
			System.Array.Copy(System.BitConverter.GetBytes(iteration), 0, iterationBuffer, hash.Length, 4);
			hash = hasher.ComputeHash(iterationBuffer);
		}

		// Compare the results.
		bool matches = true;
		for (int index = 0; index < hash.Length; index++)
		{
			if (hash[index] != expectedHash[index])
			{
				matches = false;
				break;
			}
		}
		return matches;
	}

	/// <summary>
	/// Read the encryption document.
	/// </summary>
	internal AgileDecryptor(PackageSource package, byte[] encryptionInfo, byte[] passwordBytes)
	{
		this.package = package;
		XmlDocument document = new XmlDocument();
		MemoryStream infoStream = new MemoryStream(encryptionInfo);
		infoStream.Position = 8;
		document.Load(infoStream);

		
    // Get the root element.
    XmlNode root = document.DocumentElement;
    // <keyData>
    XmlAttribute keyDataSaltAttribute = root[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忯忾忿怀憾憰憼憾憺愂",14)].Attributes[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忹忺忭怆惇怅怄",14)];
    keyDataSalt = System.Convert.FromBase64String(keyDataSaltAttribute.Value);

	 XmlNode keyEncryptors = root[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忭忱忰怇怆怃怉怒忰怎",14)];
	 
	 // All of our data is in the password node.
	 XmlNode encryptedKey = keyEncryptors[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忳忶忣怅怆怒忦怆怨",14)][MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忳怚怅怄怅京",14)];
	 XmlAttribute saltAttribute  = encryptedKey.Attributes[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忶忻忲忺忹忺",14)];
	 passwordSalt = System.Convert.FromBase64String(saltAttribute.Value);
	 XmlAttribute verifierInputAttribute  =	encryptedKey.Attributes[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忶忻忲忺怳怅怄",14)];
	 encryptedVerifierHashInput = System.Convert.FromBase64String(verifierInputAttribute.Value);
	 XmlAttribute verifierValueAttribute  =	encryptedKey.Attributes[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忶忻忲忺忾憳惰惶",14)];
	 encryptedVerifierHashValue = System.Convert.FromBase64String(verifierValueAttribute.Value);
	 XmlAttribute keyValueAttribute  =	encryptedKey.Attributes[MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("忶忻忲忺憱憵愀愇",14)];
	 encryptedKeyValue = System.Convert.FromBase64String(keyValueAttribute.Value);

		SHA1CryptoServiceProvider hasher = new SHA1CryptoServiceProvider();

		byte[] saltedPassword = new byte[passwordSalt.Length + passwordBytes.Length];
		byte[] iterationBuffer = new byte[HashSize / 8 + 4];

		System.Array.Copy(passwordSalt, saltedPassword, passwordSalt.Length);
		System.Array.Copy(passwordBytes, 0, saltedPassword, passwordSalt.Length, passwordBytes.Length);
		IterationHash = hasher.ComputeHash(saltedPassword);

		// Now repeatedly hash this value with the itteration counter.
		for (int iteration = 0; iteration < ITERATION_COUNT; iteration++)
		{
			System.Array.Copy(System.BitConverter.GetBytes(iteration), iterationBuffer, 4);
			System.Array.Copy(IterationHash, 0, iterationBuffer, 4, HashSize / 8);
			IterationHash = hasher.ComputeHash(iterationBuffer);
		}

	}

	/// <summary>
	/// Decrypts the verifier hash input and returns its hash.
	/// </summary>
	private byte[] HashVerifierInput(byte[] hash, byte[] iv, byte[] encryptedInput)
	{

		byte[] blockKey = new byte[]{0xFE, 0xA7, 0xD2, 0X76, 0X3B, 0X4B, 0X9E, 0X79};
		System.Security.Cryptography.SHA1CryptoServiceProvider hasher = new SHA1CryptoServiceProvider();

		byte[] keyInput = new byte[hash.Length + blockKey.Length];
		System.Array.Copy(hash, keyInput, hash.Length);
		System.Array.Copy(blockKey, 0, keyInput, hash.Length, blockKey.Length);
		byte[] keyHash = hasher.ComputeHash(keyInput);
		byte[] key = new byte[KEY_SIZE / 8];

		System.Array.Copy(keyHash, key, KEY_SIZE / 8);

		// We need another buffer to decrypt into.
		byte[] decrypted = new byte[encryptedInput.Length];
		// Decrypt the encrypted blob using the key derived from the password and blockKey
		RijndaelManaged rijndael = new RijndaelManaged();
		rijndael.BlockSize = BlockSize;
		rijndael.KeySize = KEY_SIZE;
		rijndael.Mode = CipherMode.CBC;
		rijndael.Padding = PaddingMode.Zeros;

		rijndael.IV = iv;
		rijndael.Key = key;

		ICryptoTransform transform = rijndael.CreateDecryptor();

		MemoryStream instream = new MemoryStream(encryptedInput);
		CryptoStream cryptoStream = new CryptoStream(instream, transform, CryptoStreamMode.Read);

		cryptoStream.Read(decrypted, 0, encryptedInput.Length);
		cryptoStream.Close();

		return hasher.ComputeHash(decrypted);

	}

	
    /// <summary>
    /// Encrypts the verifier hash with the key derived from the password and blockKey.
    /// </summary>
    /// <returns>The encrypted verifier hash</returns>
	private byte[] EncryptVerifierHash(byte[] hash, byte[] iv, byte[] verifierHash)
	{

		byte[] blockKey = new byte[]{0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E};
		System.Security.Cryptography.SHA1CryptoServiceProvider hasher = new SHA1CryptoServiceProvider();

		byte[] keyInput = new byte[hash.Length + blockKey.Length];
		System.Array.Copy(hash, keyInput, hash.Length);
		System.Array.Copy(blockKey, 0, keyInput, hash.Length, blockKey.Length);
		byte[] keyHash = hasher.ComputeHash(keyInput);
		byte[] key = new byte[KEY_SIZE / 8];

		System.Array.Copy(keyHash, key, KEY_SIZE / 8);

		// We need another buffer to encrypt into.
		byte[] plain = new byte[32];
		byte[] encrypted = new byte[32];

		// Copy the blob
		System.Array.Copy(verifierHash, plain, verifierHash.Length);

		// Encrypt the blob using the key derived from the password and blockKey
		RijndaelManaged rijndael = new RijndaelManaged();
		rijndael.BlockSize = BlockSize;
		rijndael.KeySize = KEY_SIZE;
		rijndael.Mode = CipherMode.CBC;
		rijndael.Padding = PaddingMode.Zeros;
		
		rijndael.IV = iv;
		rijndael.Key = key;
		
		ICryptoTransform transform = rijndael.CreateEncryptor();
		
		MemoryStream instream = new MemoryStream(encrypted);
		CryptoStream cryptoStream = new CryptoStream(instream,transform,CryptoStreamMode.Write);

		cryptoStream.Write(plain, 0, plain.Length);
			
		cryptoStream.Close();

        return encrypted;
	}

	/// <summary>
	/// Checks that the password is correct.
	/// </summary>
	/// <returns>True if the password is correct</returns>
	internal bool VerifyPasswordHash()
	{
		byte[] verifierHash, encryptedHash;
		bool matches;
		int index;

		verifierHash = HashVerifierInput(IterationHash, passwordSalt, encryptedVerifierHashInput);
		encryptedHash = EncryptVerifierHash(IterationHash, passwordSalt, verifierHash);
		matches = true;

		// Compare the results.
		for (index = 0; index < encryptedHash.Length; index++)
		{
			if (encryptedHash[index] != encryptedVerifierHashValue[index])
			{
				matches = false;
				break;
			}
		}
		return matches;
	}

	/// <summary>
	/// Decrypt the document.
	/// </summary>
	/// <returns>A memorystream that has the unencrypted document stored in it.</returns>
	internal Stream OpenDecryptedPackage()
	{
		SHA1CryptoServiceProvider hasher = new SHA1CryptoServiceProvider();

		byte[] keyInput = new byte[20+8];
		
		// Get our hash and append the block key
		System.Array.Copy(IterationHash, keyInput, HashSize / 8);
		System.Array.Copy(new byte[]{0x14, 0x6E,0x0B,0xE7,0xAB,0xAC,0xD0,0xD6}, 0, keyInput, HashSize / 8, 8);
		keyInput = hasher.ComputeHash(keyInput);

		// Make it into a proper size
		byte[] key = new byte[KEY_SIZE / 8];
		System.Array.Copy(keyInput, key, KEY_SIZE / 8);

		
		byte[] verifier = new byte[BlockSize / 8];
	 		
		// Decrypt the key for the package data.
		RijndaelManaged rijndael = new RijndaelManaged();
		
		rijndael.BlockSize = BlockSize;
		rijndael.KeySize = KEY_SIZE;
		rijndael.Mode = CipherMode.CBC;
		rijndael.Padding = PaddingMode.Zeros;
		
		rijndael.IV = passwordSalt;
		rijndael.Key = key;
		
		ICryptoTransform transform = rijndael.CreateDecryptor();
		
		MemoryStream instream = new MemoryStream(encryptedKeyValue);
		CryptoStream cryptoStream = new CryptoStream(instream, transform, CryptoStreamMode.Read);

		cryptoStream.Read(verifier, 0, BlockSize/8);
		cryptoStream.Close();

		
		MemoryStream stream = package.amxb().acji(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("工工工忿怂怃怄心",0));
		long length;
		long position = 0;
		MemoryStream output;


		byte[] bytes, clearbytes;
		int bytesRead;

		length = stream.Length;

		// Copy to a new stream.		
		output = new MemoryStream((int) stream.Length);
		
		bytes = new byte[4096];
		clearbytes = new byte[4096];
	
		stream.Position = 8; // Skip the size
		key = new byte[HashSize/8]; // The key data salt followed by the block number.
		byte[] outkey = new byte[BlockSize / 8];

		try 
		{
			while (position < length - 8)
			{
				// Make a key based off the key data salt and the position.
				System.Array.Copy(keyDataSalt, key, 16);

				// Append the block number.
				System.Array.Copy(System.BitConverter.GetBytes((long) (position/4096)), 0, key, 16, 4);
				hasher = new SHA1CryptoServiceProvider();

				// Hash it
				System.Array.Copy(hasher.ComputeHash(key), outkey, BlockSize / 8);
				rijndael.IV = outkey;
				rijndael.Key = verifier;
				transform = rijndael.CreateDecryptor();
			
				// Read the encrypted bytes into memory.
				bytesRead = stream.Read(bytes, 0, 4096);
				
				// Create decrypt stream.
				instream = new MemoryStream(bytes);
				cryptoStream  = new CryptoStream(instream, transform, CryptoStreamMode.Read);
			
				// Copy the decrypted data to memory. It is already short enough.
				cryptoStream.Read(clearbytes, 0, bytesRead);
				output.Write(clearbytes, 0, bytesRead);
				cryptoStream.Close();

				// Move to the next block.
				position += (long) bytesRead;

			} // End of while loop.
		} // End of the try
		catch (Exception) 
		{
			throw new FormulaException(ErrorCode.DecryptionFailed, MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("炮炥為炴爂父炪炥爋",0));
		}	
		output.Position = 0;
		return output;
	}

	private PackageSource package;
}
