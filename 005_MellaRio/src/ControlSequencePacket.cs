/// <summary>
/// Fills a BorderOptions-driven buffer: the kind from aecy picks length 16, 19 or 21, five flags
/// set bits of byte 12, and non-zero kinds add bytes 14, 16, 17 and 19.
/// </summary>
internal class ControlSequencePacket : PacketBase
{
	internal ControlSequencePacket()
	{
		this.fyz(2155);
	}

	internal void BuildControlSequence(BorderOptions protection)
	{
		switch (protection.aecy())
		{
		case (ColumnKind)0:
			this.fyv(16);
			break;
		case (ColumnKind)1:
		case (ColumnKind)5:
			this.fyv(19);
			break;
		case (ColumnKind)2:
		case (ColumnKind)3:
		case (ColumnKind)4:
			this.fyv(21);
			break;
		}

		// The length is read back through fyu, so a kind outside 0 to 5 leaves whatever length was
		// set before.
		this.fyr = new byte[(int)this.fyu()];
		this.fyr[0] = 107;
		this.fyr[1] = 8;
		this.fyr[12] = 0;

		if (protection.aecr())
		{
			this.fyr[12] |= 1;
		}
		if (protection.aecn())
		{
			this.fyr[12] |= 2;
		}
		if (protection.aecf())
		{
			this.fyr[12] |= 4;
		}
		if (protection.aebp())
		{
			this.fyr[12] |= 8;
		}
		if (protection.aecl())
		{
			this.fyr[12] |= 16;
		}

		// Kind 0 stops here, so its 16-byte buffer has only bytes 0, 1 and 12 written.
		if ((int)protection.aecy() == 0)
		{
			return;
		}

		this.fyr[16] = 1;
		switch (protection.aecy())
		{
		case (ColumnKind)1:
			this.fyr[14] = 1;
			this.fyr[17] = 32;
			break;
		// Kinds 2 to 4 write byte 19, which relies on the 21-byte length chosen above.
		case (ColumnKind)2:
			this.fyr[14] = 2;
			this.fyr[17] = 44;
			this.fyr[19] = 32;
			break;
		case (ColumnKind)3:
			this.fyr[14] = 2;
			this.fyr[17] = 59;
			this.fyr[19] = 32;
			break;
		case (ColumnKind)4:
			this.fyr[14] = 2;
			this.fyr[17] = 46;
			this.fyr[19] = 32;
			break;
		case (ColumnKind)5:
			this.fyr[14] = 1;
			this.fyr[17] = 10;
			break;
		}
	}
}
