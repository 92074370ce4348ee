/// <summary>
/// Builds a kind-552 record sized at four bytes plus two per character, filled by WriteString from
/// offset 0.
/// </summary>
internal class StringRecord3 : SerializableRecord {
    internal StringRecord3(string text) {
        Kind = 552;
        Payload = new byte[4 + text.Length * 2];
        int offset = 0;
        BinarySerializer.WriteString(Payload, ref offset, text);
    }
}
