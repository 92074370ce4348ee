/// <summary>
/// Sizes the payload as four bytes plus two per character, then encodes the text from offset zero.
/// </summary>
internal class StringRecord : RecordBase
{
    internal StringRecord(string text)
    {
        this.gjb = 552;
        this.gja = new byte[4 + text.Length * 2];
        int offset = 0;
        PacketCodec.aslc(this.gja, ref offset, text);
    }
}
