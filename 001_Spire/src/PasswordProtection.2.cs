/*
 * Stores the settings of a salted, iterated SHA-1 password hash as strings and ints, and moves
 * them to and from the attributes of a named child element. SetPassword derives a new hash and
 * sets every field, and Reset clears them. ReadFrom loads them when the child exists, and WriteTo
 * emits the child only once a hash is present.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Spire.Presentation.Collections;

internal partial class PasswordProtection
{
	/// <summary>
	/// Int fields use -1 and string fields use null to mean absent; Reset, the ReadFrom defaults
	/// and the optional writes in WriteTo all rely on these markers.
	/// </summary>
	private string cryptProviderType;
	private string cryptAlgorithmClass;
	private string cryptAlgorithmType;
	private string saltData;
	private string hashData;
	private string cryptProvider;
	private string algIdExtSource;
	private string cryptProviderTypeExtSource;
	private int cryptAlgorithmSid = -1;
	private int spinCount = -1;
	private int algIdExt = -1;
	private int cryptProviderTypeExt = -1;

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool HasHash()
	{
		// True after SetPassword or after a ReadFrom that found the hash attribute; false after
		// Reset.
		return hashData != null;
	}

	internal PasswordProtection()
	{
	}

	internal void SetPassword(string A_0)
	{
		int key = 16;
		// Sixteen nonzero random bytes salt the hash, so the same password yields a different hash
		// on each call.
		byte[] salt = new byte[16];
		RandomNumberGenerator random = new RNGCryptoServiceProvider();
		random.GetNonZeroBytes(salt);
		// Encoding.Unicode gives UTF-16 little-endian bytes; for "ab" that is 4 bytes, so the
		// first SHA-1 input is 16 + 4 = 20 bytes.
		byte[] password = Encoding.Unicode.GetBytes(A_0);
		byte[] hash = new byte[salt.Length + password.Length];
		Buffer.BlockCopy(salt, 0, hash, 0, salt.Length);
		Buffer.BlockCopy(password, 0, hash, salt.Length, password.Length);
		int iterations = 100000;
		HashAlgorithm algorithm = new SHA1Managed();
		hash = algorithm.ComputeHash(hash);
		// Each round hashes the previous 20-byte digest followed by the 4-byte round counter,
		// because Combine puts its second argument first; rounds run from 0 to 99999.
		for (int iteration = 0; iteration < iterations; iteration++)
		{
			byte[] iterationBytes = BitConverter.GetBytes(iteration);
			hash = Combine(iterationBytes, hash);
			hash = algorithm.ComputeHash(hash);
		}

		cryptProviderType = TextLineFormatCollection.GetString("", key);
		cryptAlgorithmClass = TextLineFormatCollection.GetString("", key);
		cryptAlgorithmType = TextLineFormatCollection.GetString("", key);
		cryptAlgorithmSid = 4;
		// spinCount and saltData record the two inputs, besides the password, that the derivation
		// above used.
		spinCount = iterations;
		saltData = Convert.ToBase64String(salt);
		hashData = Convert.ToBase64String(hash);
		// Extension fields left by an earlier ReadFrom are cleared so WriteTo does not emit them
		// beside the new hash.
		cryptProvider = null;
		algIdExt = -1;
		algIdExtSource = null;
		cryptProviderTypeExt = -1;
		cryptProviderTypeExtSource = null;
	}

	internal void Reset()
	{
		cryptProviderType = null;
		cryptAlgorithmClass = null;
		cryptAlgorithmType = null;
		cryptAlgorithmSid = -1;
		spinCount = -1;
		saltData = null;
		hashData = null;
		cryptProvider = null;
		algIdExt = -1;
		algIdExtSource = null;
		cryptProviderTypeExt = -1;
		cryptProviderTypeExtSource = null;
	}

	internal void ReadFrom(XmlElementNode A_0, string A_1, string A_2)
	{
		int key = 5;
		XmlElementNode element = A_0.GetChildElement(A_1, A_2);
		// Without the child element the current values stay as they were; nothing is reset.
		if (element == null)
		{
			return;
		}

		// Missing attributes fall back to null or -1, the same absent markers Reset uses.
		cryptProviderType = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
		cryptAlgorithmClass = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
		cryptAlgorithmType = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
		cryptAlgorithmSid = element.GetIntAttribute(TextLineFormatCollection.GetString("", key), "", -1);
		spinCount = element.GetIntAttribute(TextLineFormatCollection.GetString("", key), "", -1);
		saltData = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
		hashData = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
		cryptProvider = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
		algIdExt = element.GetIntAttribute(TextLineFormatCollection.GetString("", key), "", -1);
		algIdExtSource = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
		cryptProviderTypeExt = element.GetIntAttribute(TextLineFormatCollection.GetString("", key), "", -1);
		cryptProviderTypeExtSource = element.GetStringAttribute(TextLineFormatCollection.GetString("", key), "", null);
	}

	internal void WriteTo(XmlElementNode A_0, string A_1, string A_2)
	{
		int key = 0;
		// With no hash, no element is written at all, so a reset or never-set object adds nothing.
		if (hashData == null)
		{
			return;
		}

		XmlElementNode element = A_0.AppendChildElement(A_1, A_2);
		element.SetAttribute(TextLineFormatCollection.GetString("", key), cryptProviderType);
		element.SetAttribute(TextLineFormatCollection.GetString("", key), cryptAlgorithmClass);
		element.SetAttribute(TextLineFormatCollection.GetString("", key), cryptAlgorithmType);
		element.SetAttribute(TextLineFormatCollection.GetString("", key), cryptAlgorithmSid.ToString());
		element.SetAttribute(TextLineFormatCollection.GetString("", key), spinCount.ToString());
		element.SetAttribute(TextLineFormatCollection.GetString("", key), saltData);
		element.SetAttribute(TextLineFormatCollection.GetString("", key), hashData);
		// The remaining fields are written only when they differ from their absent marker.
		if (cryptProvider != null)
		{
			element.SetAttribute(TextLineFormatCollection.GetString("", key), cryptProvider);
		}
		if (algIdExt != -1)
		{
			element.SetAttribute(TextLineFormatCollection.GetString("", key), algIdExt.ToString());
		}
		if (algIdExtSource != null)
		{
			element.SetAttribute(TextLineFormatCollection.GetString("", key), algIdExtSource);
		}
		if (cryptProviderTypeExt != -1)
		{
			element.SetAttribute(TextLineFormatCollection.GetString("", key), cryptProviderTypeExt.ToString());
		}
		if (cryptProviderTypeExtSource != null)
		{
			element.SetAttribute(TextLineFormatCollection.GetString("", key), cryptProviderTypeExtSource);
		}
	}

	private byte[] Combine(byte[] A_0, byte[] A_1)
	{
		// Copies A_1 first and A_0 after it, the reverse of the parameter order.
		byte[] result = new byte[A_0.Length + A_1.Length];
		Buffer.BlockCopy(A_1, 0, result, 0, A_1.Length);
		Buffer.BlockCopy(A_0, 0, result, A_1.Length, A_0.Length);
		return result;
	}
}
