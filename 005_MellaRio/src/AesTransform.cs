/// <summary>
/// Thin wrapper over RijndaelManaged. No padding is used, so every buffer must be a whole number of
/// 16-byte blocks.
/// </summary>
internal class AesTransform
{
    private System.Security.Cryptography.ICryptoTransform decryptor;

    private System.Security.Cryptography.ICryptoTransform encryptor;

    private System.Security.Cryptography.RijndaelManaged rijndael;

    public void SetCipherMode(System.Security.Cryptography.CipherMode mode)
    {
        // Changes only the algorithm object. The encryptor and decryptor built in the constructor
        // keep the mode they were created with.
        this.rijndael.Mode = mode;
    }
    
    public AesTransform(AesTransform.KeySize keySize, byte[] key, System.Security.Cryptography.CipherMode mode)
    {
        this.rijndael = new System.Security.Cryptography.RijndaelManaged();
        // With no padding, output is the same length as input, so callers can pass preallocated
        // buffers of equal size.
        this.rijndael.Padding = System.Security.Cryptography.PaddingMode.None;
        this.rijndael.Mode = mode;
        int key_size = 0;
        AesTransform.KeySize size = keySize;
        switch (size)
        {
            case AesTransform.KeySize.Size192:
                key_size = 24;
                break;
            
            case AesTransform.KeySize.Size128:
                key_size = 16;
                break;
            
            default:
                // An unknown KeySize leaves key_size at 0.
                break;
            case AesTransform.KeySize.Size256:
                key_size = 32;
                break;
        }
        
        // The IV is all zero bytes, with its length taken from the block size.
        this.decryptor = this.rijndael.CreateDecryptor(key, new byte[this.rijndael.BlockSize / 8]);
        this.encryptor = this.rijndael.CreateEncryptor(key, new byte[this.rijndael.BlockSize / 8]);
    }
    
    public void Encrypt(byte[] input, byte[] output)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream(output);
        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, this.encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
        cryptoStream.Write(input, 0, input.Length);
        // Close flushes the final block into output. Without it the last block would never be
        // written.
        cryptoStream.Close();
    }
    
    public void Decrypt(byte[] input, byte[] output)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream(input);
        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, this.decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
        // Reads input.Length bytes, so output must be at least as long as input.
        cryptoStream.Read(output, 0, input.Length);
        cryptoStream.Close();
    }
    
    internal enum KeySize
    {
        Size128 = 0,
        Size192 = 1,
        Size256 = 2
    }
}
