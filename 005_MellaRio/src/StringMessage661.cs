/// <summary>
/// Sets hqq to 661 and writes text via atyn into a buffer of four bytes plus two per character.
/// </summary>
internal class StringMessage661 : PacketBase {
    internal StringMessage661(string text) {
        hqq = 661;
        int length = text.Length;
        hqp = new byte[4 + length * 2];
        int offset = 0;
        ByteWriter.atyn(hqp, ref offset, text);
    }
}
