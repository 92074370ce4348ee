/// <summary>
/// Holds one string in a payload sized as a 4-byte prefix plus two bytes per character.
/// </summary>
internal class StringMessage : TaggedPayload
{
    internal StringMessage(string text)
    {
        base.typeCode = 0x228;
        this.payload = new byte[4 + (text.Length * 2)];
        int sourceIndex = 0;
        PacketSerializer.WriteString(this.payload, ref sourceIndex, text);
    }
}
