/// <summary>
/// Sets hqq to 355 and writes text via atyn into four bytes plus two per character.
/// </summary>
internal class StringMessage355 : PacketBase {
    internal StringMessage355(string text) {
        hqq = 355;
        hqp = new byte[text.Length * 2 + 4];
        int offset = 0;
        ByteWriter.atyn(hqp, ref offset, text);
    }
}
