/// <summary>
/// Record of kind 562 whose payload is the name, sized four bytes plus two per character.
/// </summary>
internal class LongTextMessage : SerializableRecord
{
    internal LongTextMessage(string name)
    {
        this.Kind = 562;
        Payload = new byte[4+name.Length*2];

        int offset = 0;
        BinarySerializer.WriteString(Payload, ref offset, name);
    }
}
