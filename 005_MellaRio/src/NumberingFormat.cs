/// <summary>
/// Keeps a numbering format name from a fixed set of 41 names and converts it to and from a byte id
/// 0 to 40. TrySetFormat sets the name from text after checking it, GetPresetId turns the current
/// name into its id, and SetPreset turns an id back into a name. The three switches list the names
/// in the same order, so the id SetPreset takes for a name is the one GetPresetId returns for it.
/// Changing one list without the others breaks that round trip. "arabicPlain", id 13, is the start
/// value and the fallback in both directions.
/// </summary>
internal class NumberingFormat : PresetBase
{
	internal NumberingFormat()
	{
		this.PresetName = "arabicPlain";
	}

	/// <summary>
	/// Sets the name only when the value exactly matches one of the 41 names. Null, a different
	/// letter case or any other text leaves the current name unchanged and reports nothing. For
	/// example, "romanUcPeriod" is stored and GetPresetId then gives 34, while "RomanUcPeriod"
	/// changes nothing.
	/// </summary>
	internal void TrySetFormat(string value)
	{
		switch (value)
		{
		case "alphaLcParenBoth":
		case "alphaLcParenR":
		case "alphaLcPeriod":
		case "alphaUcParenBoth":
		case "alphaUcParenR":
		case "alphaUcPeriod":
		case "arabic1Minus":
		case "arabic2Minus":
		case "arabicDbPeriod":
		case "arabicDbPlain":
		case "arabicParenBoth":
		case "arabicParenR":
		case "arabicPeriod":
		case "arabicPlain":
		case "circleNumDbPlain":
		case "circleNumWdBlackPlain":
		case "circleNumWdWhitePlain":
		case "ea1ChsPeriod":
		case "ea1ChsPlain":
		case "ea1ChtPeriod":
		case "ea1ChtPlain":
		case "ea1JpnChsDbPeriod":
		case "ea1JpnKorPeriod":
		case "ea1JpnKorPlain":
		case "hebrew2Minus":
		case "hindiAlpha1Period":
		case "hindiAlphaPeriod":
		case "hindiNumParenR":
		case "hindiNumPeriod":
		case "romanLcParenBoth":
		case "romanLcParenR":
		case "romanLcPeriod":
		case "romanUcParenBoth":
		case "romanUcParenR":
		case "romanUcPeriod":
		case "thaiAlphaParenBoth":
		case "thaiAlphaParenR":
		case "thaiAlphaPeriod":
		case "thaiNumParenBoth":
		case "thaiNumParenR":
		case "thaiNumPeriod":
			this.PresetName = value;
			break;
		}
	}

	/// <summary>
	/// Returns the position of the current name in the shared order, for example "arabicParenR"
	/// gives 11. A name that matches no case yields 13, the id of "arabicPlain", but the stored
	/// name itself is left as it is.
	/// </summary>
	internal override byte GetPresetId()
	{
		switch (this.PresetName)
		{
		case "alphaLcParenBoth":
			return 0;
		case "alphaLcParenR":
			return 1;
		case "alphaLcPeriod":
			return 2;
		case "alphaUcParenBoth":
			return 3;
		case "alphaUcParenR":
			return 4;
		case "alphaUcPeriod":
			return 5;
		case "arabic1Minus":
			return 6;
		case "arabic2Minus":
			return 7;
		case "arabicDbPeriod":
			return 8;
		case "arabicDbPlain":
			return 9;
		case "arabicParenBoth":
			return 10;
		case "arabicParenR":
			return 11;
		case "arabicPeriod":
			return 12;
		case "arabicPlain":
			return 13;
		case "circleNumDbPlain":
			return 14;
		case "circleNumWdBlackPlain":
			return 15;
		case "circleNumWdWhitePlain":
			return 16;
		case "ea1ChsPeriod":
			return 17;
		case "ea1ChsPlain":
			return 18;
		case "ea1ChtPeriod":
			return 19;
		case "ea1ChtPlain":
			return 20;
		case "ea1JpnChsDbPeriod":
			return 21;
		case "ea1JpnKorPeriod":
			return 22;
		case "ea1JpnKorPlain":
			return 23;
		case "hebrew2Minus":
			return 24;
		case "hindiAlpha1Period":
			return 25;
		case "hindiAlphaPeriod":
			return 26;
		case "hindiNumParenR":
			return 27;
		case "hindiNumPeriod":
			return 28;
		case "romanLcParenBoth":
			return 29;
		case "romanLcParenR":
			return 30;
		case "romanLcPeriod":
			return 31;
		case "romanUcParenBoth":
			return 32;
		case "romanUcParenR":
			return 33;
		case "romanUcPeriod":
			return 34;
		case "thaiAlphaParenBoth":
			return 35;
		case "thaiAlphaParenR":
			return 36;
		case "thaiAlphaPeriod":
			return 37;
		case "thaiNumParenBoth":
			return 38;
		case "thaiNumParenR":
			return 39;
		case "thaiNumPeriod":
			return 40;
		// An unrecognised name gets the default format's id instead of failing, so the result is
		// always in the range 0 to 40.
		default:
			return 13;
		}
	}

	/// <summary>
	/// Reverses GetPresetId: id 29 stores "romanLcParenBoth", and GetPresetId then returns 29
	/// again.
	/// </summary>
	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			this.PresetName = "alphaLcParenBoth";
			return;
		case 1:
			this.PresetName = "alphaLcParenR";
			return;
		case 2:
			this.PresetName = "alphaLcPeriod";
			return;
		case 3:
			this.PresetName = "alphaUcParenBoth";
			return;
		case 4:
			this.PresetName = "alphaUcParenR";
			return;
		case 5:
			this.PresetName = "alphaUcPeriod";
			return;
		case 6:
			this.PresetName = "arabic1Minus";
			return;
		case 7:
			this.PresetName = "arabic2Minus";
			return;
		case 8:
			this.PresetName = "arabicDbPeriod";
			return;
		case 9:
			this.PresetName = "arabicDbPlain";
			return;
		case 10:
			this.PresetName = "arabicParenBoth";
			return;
		case 11:
			this.PresetName = "arabicParenR";
			return;
		case 12:
			this.PresetName = "arabicPeriod";
			return;
		case 13:
			this.PresetName = "arabicPlain";
			return;
		case 14:
			this.PresetName = "circleNumDbPlain";
			return;
		case 15:
			this.PresetName = "circleNumWdBlackPlain";
			return;
		case 16:
			this.PresetName = "circleNumWdWhitePlain";
			return;
		case 17:
			this.PresetName = "ea1ChsPeriod";
			return;
		case 18:
			this.PresetName = "ea1ChsPlain";
			return;
		case 19:
			this.PresetName = "ea1ChtPeriod";
			return;
		case 20:
			this.PresetName = "ea1ChtPlain";
			return;
		case 21:
			this.PresetName = "ea1JpnChsDbPeriod";
			return;
		case 22:
			this.PresetName = "ea1JpnKorPeriod";
			return;
		case 23:
			this.PresetName = "ea1JpnKorPlain";
			return;
		case 24:
			this.PresetName = "hebrew2Minus";
			return;
		case 25:
			this.PresetName = "hindiAlpha1Period";
			return;
		case 26:
			this.PresetName = "hindiAlphaPeriod";
			return;
		case 27:
			this.PresetName = "hindiNumParenR";
			return;
		case 28:
			this.PresetName = "hindiNumPeriod";
			return;
		case 29:
			this.PresetName = "romanLcParenBoth";
			return;
		case 30:
			this.PresetName = "romanLcParenR";
			return;
		case 31:
			this.PresetName = "romanLcPeriod";
			return;
		case 32:
			this.PresetName = "romanUcParenBoth";
			return;
		case 33:
			this.PresetName = "romanUcParenR";
			return;
		case 34:
			this.PresetName = "romanUcPeriod";
			return;
		case 35:
			this.PresetName = "thaiAlphaParenBoth";
			return;
		case 36:
			this.PresetName = "thaiAlphaParenR";
			return;
		case 37:
			this.PresetName = "thaiAlphaPeriod";
			return;
		case 38:
			this.PresetName = "thaiNumParenBoth";
			return;
		case 39:
			this.PresetName = "thaiNumParenR";
			return;
		case 40:
			this.PresetName = "thaiNumPeriod";
			return;
		// Ids 41 to 255 do not fail. They reset the name to "arabicPlain", so SetPreset(200)
		// followed by GetPresetId gives 13.
		default:
			this.PresetName = "arabicPlain";
			return;
		}
	}
}
