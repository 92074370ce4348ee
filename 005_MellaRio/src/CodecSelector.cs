internal partial class CodecSelector {

    /// <summary>
    /// Returns the bytes from one of two encoders, chosen by useBinaryCodec.
    /// </summary>
    internal static byte[] SelectCodec(bool useBinaryCodec, byte[] data, int offset, int length, int option, bool flag)
    {
	if (useBinaryCodec) {
	return BinaryCodec.rca(data, offset, length, option, flag);}
	// On this path only data and offset are passed on.
	return RecordEncoder.Encode(data, offset);}
    public CodecSelector() : base()
    {
    }
}
