/*
 * Wraps one MD5 instance for either one-shot hashing via ComputeHash or incremental hashing:
 * TransformBlock per chunk, TransformFinal for the last chunk, then Hash to read the digest.
 */
using Spire.License.Exceptions;
using Spire.License;
using System.Security.Cryptography;
internal partial class Md5Hasher
{
    private MD5 md5;
    public Md5Hasher()
    {
        md5 = new MD5CryptoServiceProvider();
    }
    /// <summary>
    /// Starts a new incremental computation on the same instance.
    /// </summary>
    public void Reset()
    {
        md5.Initialize();
    }
    public void TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
    {
        md5.TransformBlock(input, offset, count, output, outputOffset);
    }
    public void TransformFinal(byte[] input, int offset, int count)
    {
        md5.TransformFinalBlock(input, offset, count);
    }
    public byte[] Hash()
    {
        return md5.Hash;
    }
    public byte[] ComputeHash(byte[] data)
    {
        return md5.ComputeHash(data);
    }
}
