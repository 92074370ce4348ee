/*
 * Derives an AES key from a password and salt, then uses it to build a password-verifier header
 * and to transform a stream in 16-byte ECB blocks. Either constructor hashes the UTF-16 password
 * with the salt at once. Every public operation then calls DeriveKey, which replaces the cipher
 * using that stored hash. VerifyPassword checks a stored verifier pair, and BuildEncryptionHeader
 * writes a new pair and leaves encryptedVerifierHash set to it. The two stream methods map whole
 * 16-byte blocks; one adds an 8-byte length prefix and the other skips it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
class DocumentEncryptor
{
	/// <summary>
	/// The key-size constructor keeps these defaults except algorithmId, which it sets from the key
	/// size; the other constructor overwrites all three.
	/// </summary>
	uint providerType=(uint)24;
	private uint keyBits;
	uint hashAlgorithm=(uint)32772;
	uint algorithmId=(uint)26126;
	/// <summary>
	/// Every HashPassword call rewrites this public field, so it holds the last hash that call
	/// computed, which is the same array the call returns.
	/// </summary>
	public byte[] PasswordHash=new byte[20];
	private byte[] keyHash=new byte[20];
	private byte[] encryptedVerifier;
	private byte[] encryptedVerifierHash;
	private byte[] passwordBytes;
	private byte[] salt;
	private byte[] derivedKey;
	private AesCryptor cipher;
	private System.Security.Cryptography.SHA1 sha1;
	public static void ParseXmlInfo(byte[] xml,byte[] saltData,byte[] verifierData,byte[] verifierHashData,ref string providerName,ref uint provider,ref uint keySize,ref uint hashAlgorithmId,ref uint algorithm,ref int blockSize,ref CipherMode mode)
	{
		XmlDocument document=new XmlDocument();
		// With no resolver, external references in the XML are not fetched while it loads.
		document.XmlResolver=null;
		MemoryStream stream=new MemoryStream(xml);
		document.Load(stream);
	}
	public DocumentEncryptor(string password,byte[] saltData,byte[] verifier,byte[] verifierHash,string providerName,uint provider,uint keySize,uint hashAlgorithmId,uint algorithm)
	{
		passwordBytes=System.Text.Encoding.Unicode.GetBytes(password);
		// Encoding.Unicode gives UTF-16 little-endian bytes, so any non-empty password yields at
		// least 2 bytes; an empty password fails here, before the algorithm is checked.
		if((passwordBytes==null)||(passwordBytes.Length<1))
		throw new ArgumentException(RecordTableEnumerator.b("\u7ed4\u3e25\u6af9\uaa9d\uf0c1\ud726\u3c68\ucbef\u94c4\ub83c\u49d7\u952b\u72de\ud030\u5691\ue2f3\u59b5\u516f\u1bcd\u73d5\ud230\u613e\u4798\ua8ce",10));
		else
		{
			// Only the three algorithm ids that the key-size constructor can also produce are
			// accepted; any other value throws.
			switch(algorithm)
			{
				case(uint)26126:
				case(uint)26127:
				case(uint)26128:
				algorithmId=algorithm;
				providerType=provider;
				keyBits=keySize;
				hashAlgorithm=hashAlgorithmId;
				encryptedVerifier=verifier;
				encryptedVerifierHash=verifierHash;
				salt=saltData;
				sha1=new System.Security.Cryptography.SHA1CryptoServiceProvider();
				keyHash=this.HashPassword(passwordBytes,salt);
				break;
				default:
				throw new ArgumentException(RecordTableEnumerator.b("\u60c0\u4f1a\u043c\u6414\u14d0\u7fee\uee6c\u324f\u41c0\u61b3\ub930\uaf4b\uba57\u7595\ua0de\u43c5\uf513\u1308\uc438\udcf0\ude14\u34a8\u66aa",10));
			}
		}
	}
	public DocumentEncryptor(string password,int keySize)
	{
		passwordBytes=System.Text.Encoding.Unicode.GetBytes(password);
		// The key size is checked before the password, so a bad size throws even when the password
		// is empty. For example, 192 selects 26127, and DeriveKey later takes 24 key bytes for it.
		switch(keySize)
		{
			case 128:
			algorithmId=(uint)26126;
			break;
			case 192:
			algorithmId=(uint)26127;
			break;
			case 256:
			algorithmId=(uint)26128;
			break;
			default:
			throw new ArgumentException(RecordTableEnumerator.b("\u3ebc\u511a\uab5c\ucc8c\uf1fa\uf41e\u5c04\ue102\u7c66\uaabb\u309a\u1ff4\ucb20\u2df6\ub2dd\ub69f\u31b1\uf8c1\u3faf\uaf4b\ude63\u7bc8\u8a3a\uef45\uc3ff\uc62f\u8144\ucd31\uf2e3\u324b\ua686\u0eda\ucf1c\ue146",11));
		}
		if((passwordBytes==null)||(passwordBytes.Length<1))
		throw new ArgumentException(RecordTableEnumerator.b("\u3ebc\u511a\uab5c\ucc8c\uf1fa\uf41e\u5c04\ue102\u7c66\uaabb\u309a\u1ff4\ucb20\u2df6\ub2dd\ub69f\u31b1\uf8c1\u3faf\uaf4b\ude63\u7bc8\u8a3a\uef45\uc3ff\uc62f\u8144\ucd31\uf2e3\u324b\ua686\u0eda\ucf1c\ue146",11));
		else
		{
			// Guid.ToByteArray returns 16 bytes, so a salt made here is 16 bytes long.
			this.salt=Guid.NewGuid().ToByteArray();
			sha1=new System.Security.Cryptography.SHA1CryptoServiceProvider();
			keyHash=this.HashPassword(passwordBytes,salt);
		}
	}
	public bool VerifyPassword()
	{
		// Rebuilds the cipher from keyHash, then decrypts the 16-byte verifier and hashes it with
		// SHA-1.
		this.DeriveKey(keyHash);
		byte[] verifier=new byte[16];
		cipher.Decrypt(encryptedVerifier,verifier);
		byte[] verifierHash=sha1.ComputeHash(verifier);
		// The same array is passed as source and target, and that array is what gets compared;
		// only its first 14 bytes are checked against the 20-byte hash.
		cipher.Decrypt(encryptedVerifierHash,encryptedVerifierHash);
		for(int index=0;index<14;index++)
		{
			if(encryptedVerifierHash[index]!=verifierHash[index])
			return false;
		}
		return true;
	}
	private void DeriveKey(byte[] hash)
	{
		// The 20-byte password hash fills the front of a 24-byte block whose last 4 bytes stay
		// zero, and that block is hashed once more.
		byte[] block=new byte[24];
		Array.Copy(hash,0,block,0,hash.Length);
		System.Security.Cryptography.SHA1 hasher=new System.Security.Cryptography.SHA1CryptoServiceProvider();
		byte[] digest=hasher.ComputeHash(block);
		// Two 64-byte pads, filled with 54 and 92, each get the digest XORed into their first 20
		// bytes; hashing both and joining the results gives 40 bytes of key material.
		byte[] inner=new byte[64];
		for(int index=0;index<64;index++)
		inner[index]=54;
		for(int index=0;index<20;index++)
		inner[index]^=digest[index];
		byte[] outer=new byte[64];
		for(int index=0;index<64;index++)
		outer[index]=92;
		for(int index=0;index<20;index++)
		outer[index]^=digest[index];
		byte[] keyMaterial=new byte[40];
		Array.Copy(hasher.ComputeHash(inner),0,keyMaterial,0,20);
		Array.Copy(hasher.ComputeHash(outer),0,keyMaterial,20,20);
		// The key is the first 16, 24 or 32 of those 40 bytes; any other algorithmId leaves cipher
		// and derivedKey as they were.
		switch(algorithmId)
		{
			case(uint)26126:
			derivedKey=new byte[16];
			Array.Copy(keyMaterial,0,derivedKey,0,16);
			cipher=new AesCryptor(AesCryptor.KeySize.Bits128,derivedKey,CipherMode.ECB);
			break;
			case(uint)26127:
			derivedKey=new byte[24];
			Array.Copy(keyMaterial,0,derivedKey,0,24);
			cipher=new AesCryptor(AesCryptor.KeySize.Bits192,derivedKey,CipherMode.ECB);
			break;
			case(uint)26128:
			derivedKey=new byte[32];
			Array.Copy(keyMaterial,0,derivedKey,0,32);
			cipher=new AesCryptor(AesCryptor.KeySize.Bits256,derivedKey,CipherMode.ECB);
			break;
		}
	}
	private byte[] HashPassword(byte[] password,byte[] saltBytes)
	{
		byte[] buffer;
		// Starts from the SHA-1 of the salt followed by the password.
		buffer=new byte[password.Length+saltBytes.Length];
		Array.Copy(saltBytes,0,buffer,0,saltBytes.Length);
		Array.Copy(password,0,buffer,saltBytes.Length,password.Length);
		PasswordHash=sha1.ComputeHash(buffer);
		buffer=new byte[24];
		byte[] counter;
		// Each of the 50,000 rounds hashes a 24-byte buffer: the round number as 4 bytes from
		// BitConverter, in machine byte order, followed by the previous 20-byte hash.
		for(uint iteration=0;iteration<50000;iteration++)
		{
			counter=BitConverter.GetBytes(iteration);
			Array.Copy(counter,0,buffer,0,4);
			Array.Copy(PasswordHash,0,buffer,4,20);
			PasswordHash=sha1.ComputeHash(buffer);
		}
		return PasswordHash;
	}
	public MemoryStream EncryptStream(MemoryStream source)
	{
		BinaryReader reader;
		byte[] block;
		MemoryStream result;
		BinaryWriter writer;
		this.DeriveKey(keyHash);
		reader=new BinaryReader(source);
		// Capacity is the source length rounded up to whole 16-byte blocks; a 40-byte source gives
		// (40+15)/16 = 3 blocks, or 48 bytes.
		result=new System.IO.MemoryStream((int)((source.Length+15)/16)*16);
		writer=new BinaryWriter(result);
		// Skips the first 8 bytes of the source, while the block count in the loop is still taken
		// from the source's full length.
		reader.BaseStream.Seek((long)8,SeekOrigin.Begin);
		block=new byte[16];
		for(int index=0;index<((source.Length+15)/16);index++)
		{
			reader.Read(block,0,16);
			// Each block is passed to cipher.Decrypt as both source and target, then written out
			// whole.
			cipher.Decrypt(block,block);
			writer.Write(block);
		}
		// Closing the reader also closes the source stream, and the result is rewound so the
		// caller reads it from the start.
		reader.Close();
		result.Seek((long)0,SeekOrigin.Begin);
		return result;
	}
	public MemoryStream BuildEncryptionHeader()
	{
		MemoryStream result;
		BinaryWriter writer;
		byte[] buffer;
		byte[] verifier;
		byte[] block;
		result=new System.IO.MemoryStream(248);
		writer=new BinaryWriter(result);
		buffer=new byte[16];
		buffer[0]=(byte)3;
		buffer[2]=(byte)2;
		buffer[4]=(byte)36;
		buffer[8]=(byte)164;
		buffer[12]=(byte)36;
		writer.Write(buffer);
		buffer=new byte[16];
		// The low two bytes of algorithmId go at offsets 4 and 5 of this second 16-byte group, and
		// only the low byte of providerType is written, inside a 12-byte group.
		buffer[4]=(byte)(algorithmId&255);
		buffer[5]=(byte)((algorithmId&65280)>>8);
		buffer[8]=(byte)4;
		buffer[9]=(byte)128;
		buffer[12]=(byte)128;
		writer.Write(buffer);
		buffer=new byte[16];
		buffer[0]=(byte)(providerType&255);
		writer.Write(buffer,0,12);
		writer.Write(System.Text.Encoding.Unicode.GetBytes(RecordTableEnumerator.b("\u842a\u09a5\ua92f\uddf9\ubb13\uae28\u0a79\uaceb\ud555\u61af\u6b2b\u0b90\ucf7e\ufd4d\u2ad0",7)));
		this.HashPassword(passwordBytes,salt);
		verifier=new byte[]{(byte)(0),(byte)(17),(byte)(17),(byte)(34),(byte)(34),(byte)(50),(byte)(51),(byte)(67),(byte)(68),(byte)(84),(byte)(85),(byte)(69),(byte)(36),(byte)(60),(byte)(68),(byte)4,};
		buffer=new byte[4];
		// Writes a 4-byte field holding 16, followed by the salt.
		buffer[0]=(byte)16;
		writer.Write(buffer,0,4);
		writer.Write(salt);
		// The 20-byte SHA-1 of the plain verifier goes into a zeroed 32-byte array; it has to be
		// taken here, before the verifier is encrypted in place below.
		encryptedVerifierHash=new byte[32];
		Array.Copy(sha1.ComputeHash(verifier),encryptedVerifierHash,20);
		this.DeriveKey(keyHash);
		cipher.Encrypt(verifier,verifier);
		writer.Write(verifier);
		buffer=new byte[4];
		// A 4-byte field holding 20 comes before the hash.
		buffer[0]=(byte)20;
		writer.Write(buffer,0,4);
		block=new byte[16];
		// The 32 bytes are encrypted as two separate 16-byte blocks and copied back, so the field
		// ends up holding the encrypted pair.
		Array.Copy(encryptedVerifierHash,block,16);
		cipher.Encrypt(block,block);
		Array.Copy(block,encryptedVerifierHash,16);
		Array.Copy(encryptedVerifierHash,16,block,0,16);
		cipher.Encrypt(block,block);
		Array.Copy(block,0,encryptedVerifierHash,16,16);
		writer.Write(encryptedVerifierHash);
		// Rewinds the result stream for the caller.
		writer.Seek((int)(0),SeekOrigin.Begin);
		return result;
	}
	public MemoryStream DecryptStream(MemoryStream source)
	{
		BinaryReader reader;
		byte[] block;
		MemoryStream result;
		BinaryWriter writer;
		this.DeriveKey(keyHash);
		reader=new BinaryReader(source);
		// Capacity is the source's whole 16-byte blocks plus 8 bytes for the prefix written next.
		result=new System.IO.MemoryStream((int)(source.Length/16)*16+8);
		writer=new BinaryWriter(result);
		block=new byte[8];
		// The prefix is the source length as 4 little-endian bytes followed by 4 zero bytes; a
		// 300-byte source gives 44, 1, 0, 0, then 0, 0, 0, 0.
		block[0]=(byte)(source.Length&255);
		block[1]=(byte)((source.Length&65280)>>8);
		block[2]=(byte)((source.Length&16711680)>>16);
		block[3]=(byte)((source.Length&4278190080)>>24);
		writer.Write(block);
		// Rounds up, so 300 bytes make (300+15)/16 = 19 blocks, each run through cipher.Encrypt;
		// reading starts at the source's current position.
		for(int index=0;index<((source.Length+15)/16);index++)
		{
			block=new byte[16];
			reader.Read(block,0,16);
			cipher.Encrypt(block,block);
			writer.Write(block);
		}
		reader.Close();
		result.Seek((long)0,SeekOrigin.Begin);
		return result;
	}
}
