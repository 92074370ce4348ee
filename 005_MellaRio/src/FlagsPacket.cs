/// <summary>
/// Builds a record with a two-byte payload whose flag byte starts at 1; ApplyFlags zeroes it for
/// two kinds, then ORs in bit 1 when akwb() holds.
/// </summary>
internal class FlagsPacket : PacketBase {
	internal FlagsPacket() {
		fyz(4159);
		fyv(2);
		fyr = new byte[2];
		fyr[1 - 1] = 1;
	}

	internal void ApplyFlags(TokenKind5 kind, CellData cell) {
		switch (kind) {
			case TokenKind5.ETO_CatAxisVal2:
			case TokenKind5.ETO_CatAxis2:
			{
				fyr[1 - 1] = 0;
				break;
			}
		}
		if (cell.akwb())
			fyr[1 - 1] |= 0x00000002;
	}
}
