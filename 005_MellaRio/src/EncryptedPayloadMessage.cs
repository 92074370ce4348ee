/*
 * Builds a kind 427 record: the shape's bounds fill the first 16 bytes, then its raw data bytes.
 */
using System;

internal class EncryptedPayloadMessage : SerializableRecord
{
    internal EncryptedPayloadMessage(ShapeRecord shape)
    {
        this.Kind = 427;
        byte[] bytes = shape.Data();
        Payload = new byte[16 + bytes.Length];
        BinarySerializer.WriteBounds(shape.Bounds(), Payload, 0);
        Array.Copy(bytes, 0, Payload, 16, bytes.Length);
    }
}
