// CipherFactory: the RC4 key of a password-protected binary presentation (RC4 CryptoAPI encryption, as the
// MS-OFFCRYPTO specification describes it). The password hashed with the salt gives a base hash; each block of
// the document stream gets its own key, the SHA-1 hash of the base hash and the block number, cut to the key size
// in bits (a 40-bit key is padded with zero bytes to 128 bits). Written from its callers.
using System;
using System.Security.Cryptography;
using System.Text;

internal class CipherFactory
{
	private readonly byte[] baseHash;

	private readonly int keyBytes;

	public CipherFactory(string password, byte[] salt, uint keyLength)
	{
		byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
		byte[] data = new byte[salt.Length + passwordBytes.Length];
		Array.Copy(salt, data, salt.Length);
		Array.Copy(passwordBytes, 0, data, salt.Length, passwordBytes.Length);
		using (SHA1 sha = SHA1.Create())
		{
			baseHash = sha.ComputeHash(data);
		}
		keyBytes = (int)(keyLength / 8);
	}

	public CipherWrapper CreateCipher(int block)
	{
		byte[] data = new byte[baseHash.Length + 4];
		Array.Copy(baseHash, data, baseHash.Length);
		Array.Copy(BitConverter.GetBytes(block), 0, data, baseHash.Length, 4);
		byte[] hash;
		using (SHA1 sha = SHA1.Create())
		{
			hash = sha.ComputeHash(data);
		}
		byte[] key = new byte[keyBytes == 5 ? 16 : keyBytes];
		Array.Copy(hash, key, Math.Min(keyBytes, hash.Length));
		return new CipherWrapper(key);
	}

	public CipherWrapper jxx(int block)
	{
		return CreateCipher(block);
	}
}
