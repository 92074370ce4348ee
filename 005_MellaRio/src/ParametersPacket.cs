/*
 * The constructor only calls fyz; each Write method then allocates a new 12-byte payload with the
 * same two leading bytes, so a later call replaces an earlier one.
 */
using System;

internal class ParametersPacket : PacketBase {
	internal ParametersPacket() {
		fyz(2130);
	}

	internal void WriteParameters(int first, int second, int third, int fourth) {
		fyv(12);
		fyr = new byte[fyu()];
		fyr[1 - 1] = 82;
		fyr[2 - 1] = 8;
		// Each of the four arguments is cut to a ushort and written at offsets 4, 6, 8 and 10.
		Array.Copy(BitConverter.GetBytes(((ushort) first)), 0, fyr, 4, 2);
		Array.Copy(BitConverter.GetBytes(((ushort) second)), 0, fyr, 6, 2);
		Array.Copy(BitConverter.GetBytes(((ushort) third)), 0, fyr, 8, 2);
		Array.Copy(BitConverter.GetBytes(((ushort) fourth)), 0, fyr, 10, 2);
	}

	internal void WriteOption(int option) {
		fyv(12);
		fyr = new byte[fyu()];
		fyr[1 - 1] = 82;
		fyr[2 - 1] = 8;
		// For options other than 1 or 2, every byte after the two leading ones stays zero.
		switch (option) {
			case 1:
			{
				fyr[5 - 1] = 13;
				break;
			}
			case 2:
			{
				fyr[5 - 1] = 2;
				fyr[7 - 1] = 5;
				fyr[9 - 1] = 255;
				fyr[10 - 1] = 255;
				break;
			}
		}
	}

	internal void WriteMode(int mode) {
		fyv(12);
		fyr = new byte[fyu()];
		fyr[1 - 1] = 82;
		fyr[2 - 1] = 8;
		// Modes other than 1 and 2 leave the payload zero after its leading bytes.
		switch (mode) {
			case 1:
			{
				fyr[5 - 1] = 13;
				break;
			}
			case 2:
			{
				fyr[5 - 1] = 4;
				fyr[9 - 1] = 1;
				break;
			}
		}
	}
}
