/// <summary>
/// Encrypts and decrypts document streams with AES in ECB mode, under a key derived from a UTF-16
/// password and a salt. Both constructors run the salted, 50000-round SHA-1 hash once and keep the
/// result in storedHash. VerifyPassword, DecryptStream, BuildEncryptionHeader and EncryptStream
/// each call DeriveKey first to rebuild the AES transform from that hash. The algorithm id 26126,
/// 26127 or 26128 selects a 16, 24 or 32-byte key. EncryptStream writes an 8-byte length prefix
/// that DecryptStream skips.
/// </summary>
internal class EncryptedDocumentCipher
{
private uint flags;
private byte[] encryptedVerifier;
private byte[] verifierHash;
private byte[] passwordBytes;
private byte[] salt;
private byte[] key;
private AesTransform aes;
private System.Security.Cryptography.SHA1 sha1;
/// <summary>
/// Overwritten by every HashPassword call, so it always holds the digest from the latest run.
/// </summary>
public byte[] PasswordHash = new byte[20];
private byte[] storedHash = new byte[20];
/// <summary>
/// These defaults stay in place where the second constructor does not set a field; both
/// constructors always set algorithmId.
/// </summary>
private uint providerType = 24, hashAlgorithm = 32772, algorithmId = 26126;
public static void LoadXmlFromBytes(byte[] data, byte[] salt, byte[] encryptedVerifier, byte[] encryptedVerifierHash, ref string cspName, ref uint providerType, ref uint flags, ref uint hashAlgorithm, ref uint algorithmId, ref int keySize, ref System.Security.Cryptography.CipherMode cipherMode)
{
System.Xml.XmlDocument document = new System.Xml.XmlDocument();
// A null resolver stops the loader from fetching external DTDs or entities while the bytes are
// parsed.
document.XmlResolver = null;
System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
document.Load(stream);
}
/// <summary>
/// Takes header values from an existing document; an empty password or an id other than the three
/// handled by DeriveKey throws.
/// </summary>
public EncryptedDocumentCipher(string password, byte[] salt, byte[] encryptedVerifier, byte[] encryptedVerifierHash, string cspName, uint providerType, uint flags, uint hashAlgorithm, uint algorithmId)
{
int stringKey = 10;
passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
if (passwordBytes.Length < 1)
{
throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
}
switch (algorithmId)
{
case 26126:
case 26127:
case 26128:
this.algorithmId = algorithmId;
break;
default:
throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
}
this.providerType = providerType;
this.flags = flags;
this.hashAlgorithm = hashAlgorithm;
this.encryptedVerifier = encryptedVerifier;
verifierHash = encryptedVerifierHash;
this.salt = salt;
sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
storedHash = this.HashPassword(passwordBytes, this.salt);
}
/// <summary>
/// Starts a new document: 128, 192 and 256 bits map to the three ids, and any other size or an
/// empty password throws.
/// </summary>
public EncryptedDocumentCipher(string password, int keyBits)
{
int stringKey = 1;
passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
switch (keyBits)
{
case 128:
algorithmId = 26126;
break;
case 192:
algorithmId = 26127;
break;
case 256:
algorithmId = 26128;
break;
default:
throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
}
if (passwordBytes.Length < 1)
{
throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
}
// A new GUID gives a fresh 16-byte salt, so the same password yields a different key in each
// document.
salt = System.Guid.NewGuid().ToByteArray();
sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
storedHash = this.HashPassword(passwordBytes, salt);
}
/// <summary>
/// Hashes the 20-byte digest padded with zeros, XORs that hash into a 64-byte block of 54s and a
/// 64-byte block of 92s, and joins the SHA-1 of each into 40 bytes. The key is the leading 16, 24
/// or 32 of these; for 26127 it is all 20 bytes of the first digest plus 4 of the second.
/// </summary>
private void DeriveKey(byte[] hashedPassword)
{
byte[] block = new byte[24];
System.Array.Copy(hashedPassword, 0, block, 0, hashedPassword.Length);
System.Security.Cryptography.SHA1 hasher = new System.Security.Cryptography.SHA1CryptoServiceProvider();
byte[] hash = hasher.ComputeHash(block);
byte[] inner = new byte[64];
for (int i = 0; i < 64; i++)
{
inner[i] = 54;
}
for (int i = 0; i < 20; i++)
{
inner[i] ^= hash[i];
}
byte[] outer = new byte[64];
for (int i = 0; i < 64; i++)
{
outer[i] = 92;
}
for (int i = 0; i < 20; i++)
{
outer[i] ^= hash[i];
}
byte[] derived = new byte[40];
System.Array.Copy(hasher.ComputeHash(inner), 0, derived, 0, 20);
System.Array.Copy(hasher.ComputeHash(outer), 0, derived, 20, 20);
// An id outside these cases would leave key and aes unchanged, but both constructors reject such
// ids.
switch (algorithmId)
{
case 26126:
key = new byte[16];
System.Array.Copy(derived, 0, key, 0, 16);
aes = new AesTransform(AesTransform.KeySize.Bits128, key, System.Security.Cryptography.CipherMode.ECB);
return;
case 26127:
key = new byte[24];
System.Array.Copy(derived, 0, key, 0, 24);
aes = new AesTransform(AesTransform.KeySize.Bits192, key, System.Security.Cryptography.CipherMode.ECB);
return;
case 26128:
key = new byte[32];
System.Array.Copy(derived, 0, key, 0, 32);
aes = new AesTransform(AesTransform.KeySize.Bits256, key, System.Security.Cryptography.CipherMode.ECB);
return;
}
}
/// <summary>
/// Decrypts the verifier and the stored verifier hash, hashes the plain verifier, and returns false
/// at the first difference in the leading 14 bytes.
/// </summary>
public bool VerifyPassword()
{
this.DeriveKey(storedHash);
byte[] verifier = new byte[16];
aes.Decrypt(encryptedVerifier, verifier);
byte[] hash = sha1.ComputeHash(verifier);
aes.Decrypt(verifierHash, verifierHash);
for (int i = 0; i < 14; i++)
{
if (verifierHash[i] != hash[i])
{
return false;
}
}
return true;
}
/// <summary>
/// Hashes the salt followed by the password, then 50000 times hashes the iteration counter's 4
/// BitConverter bytes followed by the previous 20-byte digest.
/// </summary>
private byte[] HashPassword(byte[] password, byte[] salt)
{
byte[] buffer = new byte[password.Length + salt.Length];
System.Array.Copy(salt, 0, buffer, 0, salt.Length);
System.Array.Copy(password, 0, buffer, salt.Length, password.Length);
PasswordHash = sha1.ComputeHash(buffer);
buffer = new byte[24];
byte[] counter;
for (uint i = 0; i < 50000; i++)
{
counter = System.BitConverter.GetBytes(i);
System.Array.Copy(counter, 0, buffer, 0, 4);
System.Array.Copy(PasswordHash, 0, buffer, 4, 20);
PasswordHash = sha1.ComputeHash(buffer);
}
return PasswordHash;
}
public System.IO.MemoryStream DecryptStream(System.IO.MemoryStream input)
{
this.DeriveKey(storedHash);
System.IO.BinaryReader reader = new System.IO.BinaryReader(input);
// The capacity rounds up to whole blocks, so a 40-byte input reserves 48.
System.IO.MemoryStream output = new System.IO.MemoryStream((int)((input.Length + 15) / 16) * 16);
System.IO.BinaryWriter writer = new System.IO.BinaryWriter(output);
reader.BaseStream.Seek(8, System.IO.SeekOrigin.Begin);
byte[] block = new byte[16];
for (int i = 0; i < (input.Length + 15) / 16; i++)
{
reader.Read(block, 0, 16);
aes.Decrypt(block, block);
writer.Write(block);
}
// Closing the reader also closes the input stream.
reader.Close();
output.Seek(0, System.IO.SeekOrigin.Begin);
return output;
}
/// <summary>
/// Writes three fixed blocks of 16, 16 and 12 bytes, which carry algorithmId and providerType. A
/// UTF-16 name follows, then salt size 16, the salt, the encrypted verifier, size 20, and 32 bytes
/// holding the verifier's SHA-1 in encrypted form.
/// </summary>
public System.IO.MemoryStream BuildEncryptionHeader()
{
int stringKey = 17;
System.IO.MemoryStream stream = new System.IO.MemoryStream(248);
System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
byte[] buffer = new byte[16];
buffer[0] = 3;
buffer[2] = 2;
buffer[4] = 36;
buffer[8] = 164;
buffer[12] = 36;
writer.Write(buffer);
buffer = new byte[16];
// The low two bytes of algorithmId go at offset 4, low byte first.
buffer[4] = (byte)(algorithmId & 255);
buffer[5] = (byte)((algorithmId & 65280) >> 8);
buffer[8] = 4;
buffer[9] = 128;
buffer[12] = 128;
writer.Write(buffer);
buffer = new byte[16];
buffer[0] = (byte)(providerType & 255);
writer.Write(buffer, 0, 12);
writer.Write(System.Text.Encoding.Unicode.GetBytes(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
this.HashPassword(passwordBytes, salt);
// Fixed plaintext. VerifyPassword decrypts its encrypted form and compares its SHA-1.
byte[] verifier = new byte[] { 0, 17, 17, 34, 34, 50, 51, 67, 68, 84, 85, 69, 36, 60, 68, 4 };
buffer = new byte[4];
buffer[0] = 16;
writer.Write(buffer, 0, 4);
writer.Write(salt);
verifierHash = new byte[32];
// The digest fills bytes 0 to 19 and the last 12 bytes stay zero, which lets the buffer split into
// two 16-byte blocks.
System.Array.Copy(sha1.ComputeHash(verifier), verifierHash, 20);
this.DeriveKey(storedHash);
aes.Encrypt(verifier, verifier);
writer.Write(verifier);
buffer = new byte[4];
buffer[0] = 20;
writer.Write(buffer, 0, 4);
// In ECB each half is encrypted on its own, and DecryptStream-style decryption reverses them in
// the same way.
byte[] half = new byte[16];
System.Array.Copy(verifierHash, half, 16);
aes.Encrypt(half, half);
System.Array.Copy(half, verifierHash, 16);
System.Array.Copy(verifierHash, 16, half, 0, 16);
aes.Encrypt(half, half);
System.Array.Copy(half, 0, verifierHash, 16, 16);
writer.Write(verifierHash);
// Rewinds the stream so the caller reads the header from its start.
writer.Seek(0, System.IO.SeekOrigin.Begin);
return stream;
}
/// <summary>
/// Stores the input length as 4 low-first bytes in an 8-byte prefix, then encrypts 16-byte blocks.
/// A 20-byte input gives 8 + 32 = 40 output bytes.
/// </summary>
public System.IO.MemoryStream EncryptStream(System.IO.MemoryStream input)
{
this.DeriveKey(storedHash);
System.IO.BinaryReader reader = new System.IO.BinaryReader(input);
System.IO.MemoryStream output = new System.IO.MemoryStream((int)(input.Length / 16) * 16 + 8);
System.IO.BinaryWriter writer = new System.IO.BinaryWriter(output);
byte[] block = new byte[8];
block[0] = (byte)(input.Length & 255);
block[1] = (byte)((input.Length & 65280) >> 8);
block[2] = (byte)((input.Length & 16711680) >> 16);
block[3] = (byte)((input.Length & 4278190080) >> 24);
writer.Write(block);
for (int i = 0; i < (input.Length + 15) / 16; i++)
{
// A new zeroed buffer for each block means a short final read is padded with zeros, not with bytes
// left over from the previous block.
block = new byte[16];
reader.Read(block, 0, 16);
aes.Encrypt(block, block);
writer.Write(block);
}
reader.Close();
output.Seek(0, System.IO.SeekOrigin.Begin);
return output;
}
}
