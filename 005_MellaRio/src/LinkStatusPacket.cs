/*
 * Builds a 24-byte payload with two fixed leading bytes and three 4-byte values from the slot, at
 * offsets 12, 16 and 20.
 */
using System;

internal class LinkStatusPacket : PacketBase {
	internal LinkStatusPacket(BindingSlot slot) {
		fyz(2192);
		fyv(24);
		fyr = new byte[fyu()];
		fyr[1 - 1] = 144;
		fyr[2 - 1] = 8;
		// Only aais() goes through NumericHelper.bblz before it is written.
		Array.Copy(BitConverter.GetBytes(NumericHelper.bblz(slot.aais())), 0,
			fyr, 13 - 1, 4);
		Array.Copy(BitConverter.GetBytes(slot.aair()), 0, fyr, 17 - 1, 4);
		Array.Copy(BitConverter.GetBytes(slot.aaip), 0, fyr, 21 - 1, 4);
	}
}
