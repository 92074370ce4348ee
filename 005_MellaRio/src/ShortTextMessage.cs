/// <summary>
/// Record of kind 632 holding only the given text, sized four bytes plus two per character.
/// </summary>
internal class ShortTextMessage : SerializableRecord
{
    internal ShortTextMessage(string args)
    {
        this.Kind = 632;
        Payload = new byte[4+args.Length*2];

        int offset = 0;
        BinarySerializer.WriteString(Payload, ref offset, args);
    }
}
