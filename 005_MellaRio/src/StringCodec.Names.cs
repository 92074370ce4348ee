/// <summary>
/// StringCodec's reader of flagged characters under the name the reference shifters call it by.
/// </summary>
internal partial class StringCodec
{
	internal static string alfu(byte[] data, int offset, bool compressed, int length)
	{
		return ReadFlaggedUtf16(data, offset, compressed, length);
	}
}
