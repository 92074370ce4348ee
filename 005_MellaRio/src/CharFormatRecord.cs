/// <summary>
/// Builds a record of type 2155 from a CellHyperlinkSet. ApplyFormatting picks the length from the
/// separator mode (16 for None, 19 for Space or NewLine, 21 for the others) and sizes fxh to match.
/// It packs five boolean settings into bits 1 to 16 of byte 12. For any mode but None it sets byte
/// 16 to 1, byte 14 to the separator's length, and byte 17 to the separator character. Comma,
/// Semicolon and Period also put a space at byte 19, so Comma writes ", ".
/// </summary>
internal class CharFormatRecord: RecordBase
{
	#region Constructors
	internal CharFormatRecord()
	{
		fxp(2155);
	}
	#endregion

	#region Methods

	internal void ApplyFormatting(CellHyperlinkSet settings)
	{
		FormatMode separatorMode;
		FormatMode mode = settings.aebn();
		switch(mode)
		{
			case FormatMode.None:
				fxl(16);
				break;
			case FormatMode.Space:
			case FormatMode.NewLine:
				fxl(19);
				break;
			case FormatMode.Comma:
			case FormatMode.Semicolon:
			case FormatMode.Period:
				fxl(21);
				break;
		}
		fxh = new byte[fxk()];
		fxh[0] = 0x6B;
		fxh[1] = 8;
		fxh[12] = 0;
		if(settings.aebg()) fxh[12] |= 1;
		if(settings.aebc()) fxh[12] |= 2;
		if(settings.aeau()) fxh[12] |= 4;
		if(settings.aeae()) fxh[12] |= 8;
		if(settings.aeba()) fxh[12] |= 16;
		if(settings.aebn() == FormatMode.None) return;
		fxh[16] = 1;
		separatorMode = settings.aebn();
		switch(separatorMode)
		{
			case FormatMode.Space:
				fxh[14] = 1;
				fxh[17] = 32;
				break;
			case FormatMode.Comma:
				fxh[14] = 2;
				fxh[17] = (byte)',';
				fxh[19] = 32;
				break;
			case FormatMode.Semicolon:
				fxh[14] = 2;
				fxh[17] = (byte)';';
				fxh[19] = 32;
				break;
			case FormatMode.Period:
				fxh[14] = 2;
				fxh[17] = (byte)'.';
				fxh[19] = 32;
				break;
			case FormatMode.NewLine:
				fxh[14] = 1;
				fxh[17] = 10;
				break;
		}
	}
	#endregion
}
