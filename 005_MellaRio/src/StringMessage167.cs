/// <summary>
/// Sets hqq to 167 and writes text via atyn into four bytes plus two per character.
/// </summary>
internal class StringMessage167 : PacketBase {
    internal StringMessage167(string text) {
        hqq = 167;
        hqp = new byte[text.Length * 2 + 4];
        int offset = 0;
        ByteWriter.atyn(hqp, ref offset, text);
    }
}
