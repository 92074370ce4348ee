/// <summary>
/// Fills a two-byte flag payload from either an alignment value or a record kind. The constructor
/// passes fya the same length, 2, that it gives fxw. Each setter only writes 1 or 2 into a byte and
/// never writes 0, so a byte set by an earlier call stays set unless a later call overwrites it.
/// </summary>
internal class FlagBlock : PacketBase
{
	internal FlagBlock()
	{
		fye(4191);
		fya(2);
		fxw = new byte[2];
	}

	internal void ApplyMode(CellAlignment A_0)
	{
		// Case 5 yields {1, 2}; unlisted values leave both bytes unchanged.
		switch (A_0)
		{
		case (CellAlignment)1:
			fxw[1] = 1;
			return;
		case (CellAlignment)2:
			fxw[1] = 2;
			return;
		case (CellAlignment)3:
			fxw[0] = 1;
			return;
		case (CellAlignment)4:
			fxw[0] = 1;
			fxw[1] = 1;
			return;
		case (CellAlignment)5:
			fxw[0] = 1;
			fxw[1] = 2;
			return;
		default:
			return;
		}
	}

	internal void ApplyCode(RecordKind A_0)
	{
		RecordKind kind = A_0;
		// Kinds 21–27 set both bytes, 28–34 byte 0 only, and 50–56 byte 1 only.
		switch (kind)
		{
		case (RecordKind)21:
		case (RecordKind)22:
		case (RecordKind)23:
		case (RecordKind)24:
		case (RecordKind)25:
		case (RecordKind)26:
		case (RecordKind)27:
			fxw[0] = 1;
			fxw[1] = 1;
			return;
		case (RecordKind)28:
		case (RecordKind)29:
		case (RecordKind)30:
		case (RecordKind)31:
		case (RecordKind)32:
		case (RecordKind)33:
		case (RecordKind)34:
			fxw[0] = 1;
			return;
		case (RecordKind)50:
		case (RecordKind)51:
		case (RecordKind)52:
		case (RecordKind)53:
		case (RecordKind)54:
		case (RecordKind)55:
		case (RecordKind)56:
			fxw[1] = 1;
			return;
		default:
			return;
		}
	}
}
