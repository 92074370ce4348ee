/*
 * Builds a record whose two-byte payload holds the count cut to a ushort.
 */
using System;

internal partial class CountPacket : PacketBase {
	public CountPacket(int count) {
		fyz(4157);
		fyv(2);
		fyr = new byte[2];
		Array.Copy(BitConverter.GetBytes(((ushort) count)), 0, fyr, 0, 2);
	}
}
