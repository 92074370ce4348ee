/// <summary>
/// Builds a two-byte record whose first byte depends on mode; any other mode leaves it zero.
/// </summary>
internal class FlagMessage : BiffRecord3 {
	internal FlagMessage(ModeKind2 mode) {
		fwg((short)51);
		fwc(2);
		buffer = new byte[2];
		switch (mode)
		{
			case (ModeKind2)1:
				buffer[0] = 2;
				break;
			case (ModeKind2)0:
				buffer[0] = 3;
				break;
			default:
				break;
			case (ModeKind2)2:
				buffer[0] = 1;
				break;
		}
	}
}
