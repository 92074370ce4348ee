/// <summary>
/// Sends bytes to SegmentCodec.ConvertRecord when the flag is set, otherwise to
/// PacketTransformer.amkp, which gets only the data and offset.
/// </summary>
internal class PayloadTransformer {
    internal static byte[] TransformPayload(bool useSegmentCodec, byte[] data, int offset, int length, int mode, bool flag) {
        if (useSegmentCodec) {
            return SegmentCodec.ConvertRecord(data, offset, length, mode, flag);
        }

        return PacketTransformer.amkp(data, offset);
    }
}
