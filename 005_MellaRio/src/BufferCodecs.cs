/*
 * Routes bytes to the codec when useCodec is true, else to a decoder given only bytes and start.
 */
using System.Text;

class BufferCodecs
{
    internal static byte[] Convert(bool useCodec, byte[] bytes, int start, int length, int option, bool flag)
    {
        if (useCodec)
        {
            return Codec.rap(bytes, start, length, option, flag);
        }
        return Decoder.amjz(bytes, start);
    }
}
