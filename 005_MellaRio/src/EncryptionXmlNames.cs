/// <summary>
/// Collects the element names, attribute names, namespace URIs and prefix used by the XML form of
/// the encryption info. The attributes cover salt, block, key and hash sizes, the cipher and hash
/// algorithms, chaining, spin count, the encrypted verifier and key values, and the HMAC key and
/// value. The shown readers and writers spell several of these strings inline instead of using
/// these constants, so a change here does not reach them.
/// </summary>
internal class EncryptionXmlNames
{
	public const string SaltSize = "saltSize";

	public const string SaltValue = "saltValue";

	public const string BlockSize = "blockSize";

	public const string KeyBits = "keyBits";

	public const string HashSize = "hashSize";

	public const string CipherAlgorithm = "cipherAlgorithm";

	public const string CipherChaining = "cipherChaining";

	public const string HashAlgorithm = "hashAlgorithm";

	public const string EncryptedHmacKey = "encryptedHmacKey";

	public const string EncryptedHmacValue = "encryptedHmacValue";

	public const string SpinCount = "spinCount";

	public const string EncryptedVerifierHashInput = "encryptedVerifierHashInput";

	public const string EncryptedVerifierHashValue = "encryptedVerifierHashValue";

	public const string EncryptedKeyValue = "encryptedKeyValue";

	public const string EncryptionNamespace = "http://schemas.microsoft.com/office/2006/encryption";

	public const string PasswordNamespace = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";

	public const string EncryptionElement = "encryption";

	public const string KeyDataElement = "keyData";

	public const string DataIntegrityElement = "dataIntegrity";

	public const string KeyEncryptorElement = "keyEncryptor";

	public const string KeyEncryptorsElement = "keyEncryptors";

	public const string EncryptedKeyElement = "encryptedKey";

	public const string PasswordPrefix = "p";

	public const string XmlnsAttribute = "xmlns";

	public const string UriAttribute = "uri";
}
