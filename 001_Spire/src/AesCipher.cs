/*
 * Wraps a Rijndael transform pair built once from a key and mode so byte blocks can be encrypted
 * into, or decrypted from, caller-supplied arrays. The constructor fixes padding to None and
 * creates both transforms up front; Encrypt and Decrypt then stream data through them with no
 * per-call setup.
 */
using System.IO;
using System.Security.Cryptography;

internal class AesCipher
{
    // Fields
    private ICryptoTransform decryptor;
    private ICryptoTransform encryptData;
    private RijndaelManaged myRijndael;

    // Nested Types
    internal enum KeySize
    {
        Bits128,
        Bits192,
        Bits256
    }

    // Methods
    public CipherMode Mode
    {
        set
        {
            this.myRijndael.Mode = value;
        }
    }

    public AesCipher(AesCipher.KeySize keySize, byte[] key, CipherMode cipherMode)
    {
        this.myRijndael = new RijndaelManaged();
        // With no padding, any data passed to Encrypt or Decrypt must be a whole number of 16-byte
        // blocks.
        this.myRijndael.Padding = PaddingMode.None;
        this.myRijndael.Mode = cipherMode;
        // The IV array length follows the key-size choice: 16, 24 or 32 bytes.
        int length = 0;
        switch (keySize)
        {
            case AesCipher.KeySize.Bits128:
                length = 0x10;
                break;

            case AesCipher.KeySize.Bits192:
                length = 0x18;
                break;

            case AesCipher.KeySize.Bits256:
                length = 0x20;
                break;
        }
        this.decryptor = this.myRijndael.CreateDecryptor(key, new byte[length]);
        this.encryptData = this.myRijndael.CreateEncryptor(key, new byte[length]);
    }

    public void Encrypt(byte[] decryptedData, byte[] buffer)
    {
        // The MemoryStream wraps buffer at a fixed size and cannot grow, so buffer must hold at
        // least decryptedData.Length bytes.
        MemoryStream stream = new MemoryStream(buffer);
        CryptoStream stream2 = new CryptoStream(stream, this.encryptData, CryptoStreamMode.Write);
        stream2.Write(decryptedData, 0, decryptedData.Length);
        stream2.Close();
    }

    public void Decrypt(byte[] decryptedData, byte[] buffer)
    {
        // Here decryptedData is the input read through the decryptor, and its length sets how many
        // bytes are requested into buffer.
        MemoryStream stream = new MemoryStream(decryptedData);
        CryptoStream stream2 = new CryptoStream(stream, this.decryptor, CryptoStreamMode.Read);
        stream2.Read(buffer, 0, decryptedData.Length);
        stream2.Close();
    }
}
