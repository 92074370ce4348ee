/// <summary>
/// Converts between eighteen underline names and byte ids 0 to 17. The names are in the same order
/// in both switches, so each id survives a round trip: "dotted" is 9 in each direction. New
/// instances hold "sng", id 13, which is also the fallback. An unknown name reads as 13, and any id
/// from 18 up stores "sng". "none" has its own id, 12, and is not the fallback here.
/// </summary>
internal class UnderlineType : PresetBase
{
	internal UnderlineType()
	{
		this.PresetName = "sng";
	}

	internal override byte GetPresetId()
	{
		switch (this.PresetName)
		{
		case "dash":
			return 0;
		case "dashHeavy":
			return 1;
		case "dashLong":
			return 2;
		case "dashLongHeavy":
			return 3;
		case "dbl":
			return 4;
		case "dotDash":
			return 5;
		case "dotDashHeavy":
			return 6;
		case "dotDotDash":
			return 7;
		case "dotDotDashHeavy":
			return 8;
		case "dotted":
			return 9;
		case "dottedHeavy":
			return 10;
		case "heavy":
			return 11;
		case "none":
			return 12;
		case "sng":
			return 13;
		case "wavy":
			return 14;
		case "wavyDbl":
			return 15;
		case "wavyHeavy":
			return 16;
		case "words":
			return 17;
		// An unrecognised name reports 13, while the stored string stays as it was.
		default:
			return 13;
		}
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			this.PresetName = "dash";
			return;
		case 1:
			this.PresetName = "dashHeavy";
			return;
		case 2:
			this.PresetName = "dashLong";
			return;
		case 3:
			this.PresetName = "dashLongHeavy";
			return;
		case 4:
			this.PresetName = "dbl";
			return;
		case 5:
			this.PresetName = "dotDash";
			return;
		case 6:
			this.PresetName = "dotDashHeavy";
			return;
		case 7:
			this.PresetName = "dotDotDash";
			return;
		case 8:
			this.PresetName = "dotDotDashHeavy";
			return;
		case 9:
			this.PresetName = "dotted";
			return;
		case 10:
			this.PresetName = "dottedHeavy";
			return;
		case 11:
			this.PresetName = "heavy";
			return;
		case 12:
			this.PresetName = "none";
			return;
		case 13:
			this.PresetName = "sng";
			return;
		case 14:
			this.PresetName = "wavy";
			return;
		case 15:
			this.PresetName = "wavyDbl";
			return;
		case 16:
			this.PresetName = "wavyHeavy";
			return;
		case 17:
			this.PresetName = "words";
			return;
		default:
			this.PresetName = "sng";
			return;
		}
	}
}
