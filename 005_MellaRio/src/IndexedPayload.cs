/// <summary>
/// FillIndexed resizes the payload to count*2+2 bytes: count goes in byte 0 and each index i at
/// byte 2i.
/// </summary>
internal class IndexedPayload : PacketBase {
	internal IndexedPayload() {
		fyz(4118);
		fyv(10);
	}

	internal void FillIndexed(int count) {
		fyv((short) (count * 2 + 2));
		fyr = new byte[fyu()];
		fyr[0] = ((byte) count);
		for (int index = 1; index <= count; index++)
			fyr[index * 2] = ((byte) index);
	}
}
