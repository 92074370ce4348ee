/*
 * Builds a record holding the size in a two-byte payload, with zero replaced by 8.
 */
using System;

internal class WindowSizePacket : PacketBase {
	internal WindowSizePacket(ushort size) {
		if (size == 0)
			size = 8;
		fyz(85);
		fyv(2);
		fyr = BitConverter.GetBytes(size);
	}
}
