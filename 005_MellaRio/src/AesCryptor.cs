using System.IO;
using System.Security.Cryptography;

internal class AesCryptor
{
    private ICryptoTransform decryptor;

    private ICryptoTransform encryptor;

    private RijndaelManaged rijndael;

    public void SetMode(CipherMode mode)
    {
        rijndael.Mode = mode;
    }//function end

public AesCryptor(AesCryptor.KeySize keySize, byte[] key, CipherMode mode)
{
    RijndaelManaged rijndaelManaged = new RijndaelManaged();
    this.rijndael = rijndaelManaged;
    this.rijndael.Padding = PaddingMode.None;
    this.rijndael.Mode = mode;
    int num = 0;
    AesCryptor.KeySize size = keySize;
    switch (size)
    {
        case AesCryptor.KeySize.Bits128:
            num = 16;
            break;
        case AesCryptor.KeySize.Bits192:
            num = 24;
            break;
        case AesCryptor.KeySize.Bits256:
            num = 32;
            break;
    }
    this.decryptor = this.rijndael.CreateDecryptor(key, new byte[this.rijndael.BlockSize / 8]);
    this.encryptor = this.rijndael.CreateEncryptor(key, new byte[this.rijndael.BlockSize / 8]);
}

public void Encrypt(byte[] input, byte[] output)
    {
        MemoryStream memoryStream = new MemoryStream(output);
        CryptoStream cryptoStream = new CryptoStream(memoryStream, this.encryptor, CryptoStreamMode.Write);
        cryptoStream.Write(input, 0, input.Length);
        cryptoStream.Close();
    }//function end
    public void Decrypt(byte[] input, byte[] output)
    {
        MemoryStream memoryStream = new MemoryStream(input);
        CryptoStream cryptoStream = new CryptoStream(memoryStream, this.decryptor, CryptoStreamMode.Read);
        cryptoStream.Read(output, 0, input.Length);
        cryptoStream.Close();
    }//function end
    internal enum KeySize
    {
        Bits128,
        Bits192,
        Bits256
    }//enum declaration KeySize
}//class declaration AesCryptor
