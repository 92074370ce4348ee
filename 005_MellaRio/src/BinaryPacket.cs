/*
 * Builds a record whose payload is one zero byte, a four-byte length, the cell's bytes, then four
 * trailing zero bytes; a null array leaves all nine bytes zero.
 */
using System;
internal class BinaryPacket : SerializableRecord
{
    internal BinaryPacket(XmlMappedCell data)
    {
        this.Kind = 352;
        int num = 0;
        if (data.aajh != null)
        {
            num = data.aajh.Length;
        }
        this.Payload = new byte[5 + num + 4];
        if (data.aajh != null)
        {
            Array.Copy(BitConverter.GetBytes(num), 0, this.Payload, 1, 4);
            Array.Copy(data.aajh, 0, this.Payload, 5, num);
        }
    }
}
