/*
 * Encrypts and decrypts data in 1024-byte blocks with a key derived from a password and a salt,
 * and builds or checks a password verifier. The constructor hashes the salt and password once into
 * BaseHash. PrepareBlockKey turns BaseHash plus a block number into a fresh key for the shared
 * Cipher. DecryptBlock and EncryptBlock remember where their last call ended, so a later call at a
 * higher offset can move the keystream forward to the right place. Create and VerifyPassword both
 * key block 0 before they work on the verifier.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal class RecordEncryptor {
	#region Fields
	public byte[] BaseHash;
	internal uint Version;
	private uint flags;
	private uint hashAlgorithmId;
	private uint cipherAlgorithmId;
	internal uint KeySize;
	internal String AlgorithmName;
	internal SHA1 Sha1Hasher;
	private bool useStreamKeySetup;
	internal CipherHandle Cipher;
	internal byte[] Verifier;
	internal byte[] EncryptedVerifier;
	internal byte[] EncryptedVerifierHash;
	/// <summary>
	/// Holds the result of the most recent HashConcatenated call, which the constructor sets to
	/// BaseHash.
	/// </summary>
	public byte[] LastHash = new byte[20];
	/// <summary>
	/// Offset just past the last decrypted byte. DecryptBlock measures its skip from here, and
	/// ResetState sets it back to zero.
	/// </summary>
	private uint nextDecryptOffset;
	private uint nextEncryptOffset;
	#endregion
	
	#region Methods
	/// <summary>
	/// Uses a random 16-byte salt as the verifier too. Both listed modes give "RC4", which makes
	/// the constructor choose stream key setup. Any other mode leaves the name empty.
	/// </summary>
	internal static RecordEncryptor Create(String password, EncryptionMode mode, int keySize) {
		byte[] a;
		String b = "";
		a = new byte[16];
		using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			rng.GetBytes(a);

		if (mode == EncryptionMode.RC4)
			b = "RC4";
		else if (mode == EncryptionMode.RC4Stream)
			b = "RC4";

		RecordEncryptor c = new RecordEncryptor(password, a, b, 1, 0, 0x8004, 0x6801, (UInt32)keySize);
		
		c.Verifier = (byte[])a.Clone();
		c.EncryptedVerifier = new byte[16];
		c.EncryptedVerifierHash = new byte[20];

		// Keys block 0, and the verifier and its hash are then run through that one keystream in
		// order. VerifyPassword relies on this order when it undoes them.
		c.PrepareBlockKey(0);

		CipherFactory.agfd(c.Cipher, a, 0, 16, c.EncryptedVerifier, 0, 16);

		Array.Copy(c.Sha1Hasher.ComputeHash(c.Verifier), c.EncryptedVerifierHash, 20);
		CipherFactory.agfd(c.Cipher, c.EncryptedVerifierHash, 0, 20, c.EncryptedVerifierHash, 0, 20);

		return c;
	}
	#endregion
	
	#region Constructors
	/// <summary>
	/// The password must have 1 to 15 characters and is hashed as UTF-16 bytes, so BaseHash =
	/// SHA1(salt followed by password bytes).
	/// </summary>
	public RecordEncryptor(String password, byte[] salt, String algorithmName, UInt32 version, UInt32 flags, UInt32 hashAlgorithmId, UInt32 cipherAlgorithmId, UInt32 keySize) {

		byte[] a;
		if (password == null || password.Length == 0)
			throw new ArgumentException("");
		else if (password.Length > 15)
			throw new ArgumentException("");

		a = Encoding.Unicode.GetBytes(password);

		Version = version;
		this.flags = flags;
		this.hashAlgorithmId = hashAlgorithmId;
		this.cipherAlgorithmId = cipherAlgorithmId;
		KeySize = keySize;
		AlgorithmName = algorithmName;

		Sha1Hasher = new SHA1CryptoServiceProvider();

		BaseHash = this.HashConcatenated(a, salt);
		Cipher = CipherFactory.agfb(CipherAlgorithm.Rc4, CipherPadding.None);

		if (BaseHash == null)
			throw new ArgumentException("");

		if (AlgorithmName.Equals("RC4") || AlgorithmName.Equals("RC4Stream") || AlgorithmName.Equals("") || AlgorithmName.Equals(""))
			useStreamKeySetup = true;
		else
			useStreamKeySetup = false;
	}
	#endregion
	
	#region Other Methods
	public void ResetState() {
		nextDecryptOffset = 0;
		nextEncryptOffset = 0;
	}
	/// <summary>
	/// Hashes prefix followed by data, not data followed by prefix, and also stores the digest in
	/// LastHash.
	/// </summary>
	public Byte[] HashConcatenated(Byte[] data, Byte[] prefix) {
		Byte[] a = new Byte[data.Length + prefix.Length];
		Array.Copy(prefix, 0, a, 0, prefix.Length);
		Array.Copy(data, 0, a, prefix.Length, data.Length);
		LastHash = this.Sha1Hasher.ComputeHash(a);
		return LastHash;
	}
	/// <summary>
	/// Builds the key as SHA1(BaseHash + blockNumber as 4 little-endian bytes), cut to KeySize/8
	/// bytes. For example, block 3 appends 03 00 00 00, and KeySize 40 keeps the first 5 digest
	/// bytes. A KeySize above 160 would index past the 20-byte digest.
	/// </summary>
	internal bool PrepareBlockKey(UInt32 blockNumber) {
		byte[] a = new byte[4];
		// lower uint32
		a[0] = (byte) (blockNumber & 0x000000FF);
		a[1] = (byte) ((blockNumber & 0x0000FF00) >> 8);
		a[2] = (byte) ((blockNumber & 0x00FF0000) >> 16);
		a[3] = (byte) ((blockNumber & 0xFF000000) >> 24);

		byte[] b = new byte[4 + BaseHash.Length];
		Array.Copy(BaseHash, 0, b, 0, BaseHash.Length);
		Array.Copy(a, 0, b, BaseHash.Length, 4);

		byte[] c = Sha1Hasher.ComputeHash(b);

		byte[] d = new byte[20];
		for (int i = 0; i < (KeySize/8); i++) 
		{
			d[i] = c[i];   
		}

		if (useStreamKeySetup == true) {
			CipherFactory.agfd(Cipher, CipherOperation.Initialize, d, KeySize/8, null ,0);
		} else {
			CipherFactory.agfc(Cipher, CipherOperation.Initialize, d, KeySize/8, null ,0);
		}
		return true;
	}
	/// <summary>
	/// Expects the stored encrypted verifier and encrypted hash. Each array is passed as both
	/// source and destination to the cipher calls. The hash is processed right after the 16
	/// verifier bytes, with the same keystream, matching Create.
	/// </summary>
	internal bool VerifyPassword(Byte[] encryptedVerifier, Byte[] encryptedVerifierHash) {
		UInt32 a = 0x10;

		this.PrepareBlockKey(0);

		CipherFactory.agfc(this.Cipher, encryptedVerifier, 0, a, encryptedVerifier, 0, a);
		Byte[] b = new Byte[20];
		b = Sha1Hasher.ComputeHash(encryptedVerifier);

		CipherFactory.agfc(this.Cipher, encryptedVerifierHash, 0, 20, encryptedVerifierHash, 0, 20);

		// Compares the two digests through their hex strings, so equal bytes give equal strings.
		return BitConverter.ToString(encryptedVerifierHash).Equals(BitConverter.ToString(b));
	}
	/// <summary>
	/// Offset must not be lower than the end of the previous call, or the unsigned subtraction
	/// wraps. A ResetState call allows starting again from zero.
	/// </summary>
	internal byte[] DecryptBlock(byte[] data, uint offset) {
		uint position = offset;
		uint count = (uint)data.Length;
		uint skip = offset - nextDecryptOffset;

		// True at the start of a block or right after ResetState. For example, with
		// nextDecryptOffset 0 and offset 300, skip is 300, so block 0 is rekeyed before skipping.
		if ((offset % 1024) == skip) {
			this.PrepareBlockKey(offset >> 10);
		}

		// If the gap stays inside the current block, filler bytes are run through the cipher only
		// to advance the keystream. For example, going from 100 to 300 runs 200 bytes.
		if (skip + nextDecryptOffset % 1024 <= 1024) {
			byte[] bytes = new byte[skip];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = (byte)204;
			}
			CipherFactory.agfc(Cipher, bytes, 0, (uint)bytes.Length, bytes, 0, (uint)bytes.Length);
		} else {
			// The gap crosses a block boundary. For example, going from 1000 to 1100 finishes
			// block 0 with 24 bytes, keys block 1, then advances 76 bytes into it.
			byte[] bytes = new byte[1024 - nextDecryptOffset % 1024];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = (byte)204;
			}
			CipherFactory.agfc(Cipher, bytes, 0, (uint)bytes.Length, bytes, 0, (uint)bytes.Length);

			this.PrepareBlockKey(offset >> 10);
			bytes = new byte[offset % 1024];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = (byte)204;
			}
			CipherFactory.agfc(Cipher, bytes, 0, (uint)bytes.Length, bytes, 0, (uint)bytes.Length);
		}

		// The data fits in the current block. A sum equal to 1024 goes to the path below instead,
		// where the loop then runs zero times.
		if ((offset % 1024) + count < 1024) {
			byte[] ret_bytes = new byte[count];
			for (uint j = 0; j < count; j++) {
				ret_bytes[j] = data[j];
			}
			if ((offset % 1024) == 0) {
				this.PrepareBlockKey(offset >> 10);
			}
			CipherFactory.agfc(Cipher, ret_bytes, 0, (uint)ret_bytes.Length, ret_bytes, 0, (uint)ret_bytes.Length);
			nextDecryptOffset = offset + count;

			return ret_bytes;
		}

		// n is the number of bytes left in the current block. For example, offset 1000 with 2000
		// bytes gives n 24. Then the loop keys block 1 for 1024 bytes and block 2 for 952 bytes.
		uint n = 1024 - offset % 1024;
		uint num_bytes_left = count - n;
		byte[] bytes_arr = new byte[n];
		byte[] ret_bytes_arr = new byte[count];

		for (uint i = 0; i < n; i++) {
			bytes_arr[i] = data[i];
		}
		CipherFactory.agfc(Cipher, bytes_arr, 0, (uint)bytes_arr.Length, bytes_arr, 0, (uint)bytes_arr.Length);
		Array.Copy(bytes_arr, 0, ret_bytes_arr, 0, (int)n);
		position += n;

		while (num_bytes_left > 0) {
			// Every full or final block after the first gets its own key from its block number.
			this.PrepareBlockKey(position >> 10);

			uint bytesToProcess = num_bytes_left;
			if (bytesToProcess > 1024) {
				bytesToProcess = 1024;
			}

			bytes_arr = new byte[bytesToProcess];
			for (uint i = 0; i < bytesToProcess; i++) {
				bytes_arr[i] = data[n + i];
			}
			CipherFactory.agfc(Cipher, bytes_arr, 0, (uint)bytes_arr.Length, bytes_arr, 0, (uint)bytes_arr.Length);
			Array.Copy(bytes_arr, 0, ret_bytes_arr, (int)n, (int)bytesToProcess);

			num_bytes_left -= bytesToProcess;
			position += bytesToProcess;
			n += bytesToProcess;
		}

		nextDecryptOffset = offset + count;
		return ret_bytes_arr;
	}
	/// <summary>
	/// Follows the same steps as DecryptBlock, but tracks its position in nextEncryptOffset.
	/// </summary>
	internal byte[] EncryptBlock(byte[] data, uint offset) {
		uint position = offset;
		uint count = (uint)data.Length;
		uint skip = offset - nextEncryptOffset;

		if ((offset % 1024) == skip) {
			this.PrepareBlockKey(offset >> 10);
		}

		if (skip + nextEncryptOffset % 1024 <= 1024) {
			byte[] bytes = new byte[skip];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = (byte)204;
			}
			CipherFactory.agfc(Cipher, bytes, 0, (uint)bytes.Length, bytes, 0, (uint)bytes.Length);
		} else {
			byte[] bytes = new byte[1024 - nextEncryptOffset % 1024];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = (byte)204;
			}
			CipherFactory.agfc(Cipher, bytes, 0, (uint)bytes.Length, bytes, 0, (uint)bytes.Length);

			this.PrepareBlockKey(offset >> 10);
			bytes = new byte[offset % 1024];
			for (int i = 0; i < bytes.Length; i++) {
				bytes[i] = (byte)204;
			}
			CipherFactory.agfc(Cipher, bytes, 0, (uint)bytes.Length, bytes, 0, (uint)bytes.Length);
		}

		if ((offset % 1024) + count < 1024) {
			byte[] ret_bytes = new byte[count];
			for (uint j = 0; j < count; j++) {
				ret_bytes[j] = data[j];
			}
			if ((offset % 1024) == 0) {
				this.PrepareBlockKey(offset >> 10);
			}
			CipherFactory.agfc(Cipher, ret_bytes, 0, (uint)ret_bytes.Length, ret_bytes, 0, (uint)ret_bytes.Length);
			nextEncryptOffset = offset + count;

			return ret_bytes;
		}

		uint n = 1024 - offset % 1024;
		uint num_bytes_left = count - n;
		byte[] bytes_arr = new byte[n];
		byte[] ret_bytes_arr = new byte[count];

		for (uint i = 0; i < n; i++) {
			bytes_arr[i] = data[i];
		}
		CipherFactory.agfc(Cipher, bytes_arr, 0, (uint)bytes_arr.Length, bytes_arr, 0, (uint)bytes_arr.Length);
		Array.Copy(bytes_arr, 0, ret_bytes_arr, 0, (int)n);
		position += n;

		while (num_bytes_left > 0) {
			this.PrepareBlockKey(position >> 10);

			uint bytesToProcess = num_bytes_left;
			if (bytesToProcess > 1024) {
				bytesToProcess = 1024;
			}

			bytes_arr = new byte[bytesToProcess];
			for (uint i = 0; i < bytesToProcess; i++) {
				bytes_arr[i] = data[n + i];
			}
			CipherFactory.agfc(Cipher, bytes_arr, 0, (uint)bytes_arr.Length, bytes_arr, 0, (uint)bytes_arr.Length);
			Array.Copy(bytes_arr, 0, ret_bytes_arr, (int)n, (int)bytesToProcess);

			num_bytes_left -= bytesToProcess;
			position += bytesToProcess;
			n += bytesToProcess;
		}

		nextEncryptOffset = offset + count;
		return ret_bytes_arr;
	}
	#endregion
}
