/*
 * Wraps a Rijndael algorithm with padding turned off. The encryptor and decryptor are created once
 * from the key, and whole byte arrays are streamed through them with CryptoStream.
 */
using System.IO;
using System.Security.Cryptography;

internal class SymmetricCipher
{
    private ICryptoTransform decryptor;
    private ICryptoTransform encryptor;
    private RijndaelManaged algorithm;

    public void Mode( CipherMode mode )
    {
        algorithm.Mode = mode;
    }

    public SymmetricCipher( KeySize keySize, byte[] key, CipherMode mode )
    {
        algorithm = new RijndaelManaged();
        algorithm.Padding = PaddingMode.None;
        algorithm.Mode = mode;

        // The initialization vector is a zero-filled array whose length follows the key size: 16,
        // 24 or 32 bytes.
        int num = 0;
        switch( keySize )
        {
        case KeySize.Bits128:
            num = 16;
            break;
        case KeySize.Bits192:
            num = 24;
            break;
        case KeySize.Bits256:
            num = 32;
            break;
        }
        decryptor = algorithm.CreateDecryptor( key, new byte[num] );
        encryptor = algorithm.CreateEncryptor( key, new byte[num] );
    }

    /// <summary>
    /// With padding off, the input length must be a whole number of blocks. The output is wrapped
    /// in a fixed-size MemoryStream, so it must be large enough to hold the full result.
    /// </summary>
    public void Encrypt( byte[] input, byte[] output )
    {
        MemoryStream stream = new MemoryStream( output );
        CryptoStream cryptoStream = new CryptoStream( stream, encryptor, CryptoStreamMode.Write );
        cryptoStream.Write( input, 0, input.Length );
        cryptoStream.Close();
    }

    public void Decrypt( byte[] input, byte[] output )
    {
        MemoryStream stream = new MemoryStream( input );
        CryptoStream cryptoStream = new CryptoStream( stream, decryptor, CryptoStreamMode.Read );
        cryptoStream.Read( output, 0, input.Length );
        cryptoStream.Close();
    }

    internal enum KeySize
    {
        Bits128,
        Bits192,
        Bits256
    }
}
