/// <summary>
/// Writes a record of kind 471 for a node: a mapped 4-byte kind, the value as an 8-byte double, two
/// enable markers, and for text nodes a byte tail after the fixed 24 bytes.
/// </summary>
internal class NumericChunk : SerializableRecord
{
    internal NumericChunk(ChildNode2 node)
    {
        Kind = 471;
        byte[] bytes = null;
        if (node.IsText())
        {
            bytes = node.Bytes();
        }
        if (bytes != null)
        {
            // The fixed part ends with a 4-byte length at offset 20, so a 10-byte tail gives a
            // 34-byte payload.
            Payload = new byte[24 + bytes.Length];
        }
        else
        {
            Payload = new byte[24];
        }
        System.Array.Copy(System.BitConverter.GetBytes(NumericHelper.bblz(node.Kind())), 0, Payload, 0, 4);
        double number = node.AsDouble();
        System.Array.Copy(System.BitConverter.GetBytes(number), 0, Payload, 4, 8);
        if (node.Enabled())
        {
            // Offsets 12 and 16 both get 1 only when the node is enabled; otherwise they stay
            // zero.
            Payload[12] = 1;
            Payload[16] = 1;
        }
        if (bytes != null)
        {
            System.Array.Copy(System.BitConverter.GetBytes(bytes.Length), 0, Payload, 20, 4);
            System.Array.Copy(bytes, 0, Payload, 24, bytes.Length);
        }
    }
}
