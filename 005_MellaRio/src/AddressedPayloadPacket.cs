/// <summary>
/// Builds packet type 426: it reserves 17 bytes at the start for body.addk(), then copies
/// body.addm() after them.
/// </summary>
internal class AddressedPayloadPacket : PacketBase {
    internal AddressedPayloadPacket(BlockBody body) {
        hqq = 426;
        int num = body.addm().Length;
        hqp = new byte[17 + num];
        ByteWriter.atyn(body.addk(), hqp, 0);
        System.Array.Copy(body.addm(), 0, hqp, 17, num);
    }
}
