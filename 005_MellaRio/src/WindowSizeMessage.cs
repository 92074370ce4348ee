/// <summary>
/// Stores size as a two-byte payload, replacing zero with 8.
/// </summary>
internal class WindowSizeMessage : BiffRecord3 {
	internal WindowSizeMessage(ushort size) {
		if (size == 0) {
			size = 8;
		}
		fwg((short)85);
		fwc(2);
		buffer = System.BitConverter.GetBytes(size);
	}
}
