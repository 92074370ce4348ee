/// <summary>
/// Maps light rig preset names to byte ids 0 to 26 and back, ordered alphabetically. The named rigs
/// balanced through harsh take 0 to 8, the twelve legacy Flat, Harsh and Normal variants take 9 to
/// 20, and morning through twoPt take 21 to 26. Both directions fall back to "balanced", which is
/// also the constructor's value. So an unknown name such as "dim" yields 0 and then "balanced", and
/// an id such as 30 yields "balanced" too. A known pair round-trips exactly: "legacyHarsh3" gives
/// 15, and 15 gives "legacyHarsh3". SetPresetName stores any string without checking it, so
/// PresetName can hold a name GetPresetId does not know.
/// </summary>
internal class LightRigPreset : PresetBase
{
	internal LightRigPreset()
	{
		PresetName = "balanced";
	}

	internal void SetPresetName(string name)
	{
		PresetName = name;
	}

	internal override byte GetPresetId()
	{
		switch (PresetName)
		{
		case "balanced":
			return 0;
		case "brightRoom":
			return 1;
		case "chilly":
			return 2;
		case "contrasting":
			return 3;
		case "flat":
			return 4;
		case "flood":
			return 5;
		case "freezing":
			return 6;
		case "glow":
			return 7;
		case "harsh":
			return 8;
		case "legacyFlat1":
			return 9;
		case "legacyFlat2":
			return 10;
		case "legacyFlat3":
			return 11;
		case "legacyFlat4":
			return 12;
		case "legacyHarsh1":
			return 13;
		case "legacyHarsh2":
			return 14;
		case "legacyHarsh3":
			return 15;
		case "legacyHarsh4":
			return 16;
		case "legacyNormal1":
			return 17;
		case "legacyNormal2":
			return 18;
		case "legacyNormal3":
			return 19;
		case "legacyNormal4":
			return 20;
		case "morning":
			return 21;
		case "soft":
			return 22;
		case "sunrise":
			return 23;
		case "sunset":
			return 24;
		case "threePt":
			return 25;
		case "twoPt":
			return 26;
		default:
			return 0;
		}
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			PresetName = "balanced";
			break;
		case 1:
			PresetName = "brightRoom";
			break;
		case 2:
			PresetName = "chilly";
			break;
		case 3:
			PresetName = "contrasting";
			break;
		case 4:
			PresetName = "flat";
			break;
		case 5:
			PresetName = "flood";
			break;
		case 6:
			PresetName = "freezing";
			break;
		case 7:
			PresetName = "glow";
			break;
		case 8:
			PresetName = "harsh";
			break;
		case 9:
			PresetName = "legacyFlat1";
			break;
		case 10:
			PresetName = "legacyFlat2";
			break;
		case 11:
			PresetName = "legacyFlat3";
			break;
		case 12:
			PresetName = "legacyFlat4";
			break;
		case 13:
			PresetName = "legacyHarsh1";
			break;
		case 14:
			PresetName = "legacyHarsh2";
			break;
		case 15:
			PresetName = "legacyHarsh3";
			break;
		case 16:
			PresetName = "legacyHarsh4";
			break;
		case 17:
			PresetName = "legacyNormal1";
			break;
		case 18:
			PresetName = "legacyNormal2";
			break;
		case 19:
			PresetName = "legacyNormal3";
			break;
		case 20:
			PresetName = "legacyNormal4";
			break;
		case 21:
			PresetName = "morning";
			break;
		case 22:
			PresetName = "soft";
			break;
		case 23:
			PresetName = "sunrise";
			break;
		case 24:
			PresetName = "sunset";
			break;
		case 25:
			PresetName = "threePt";
			break;
		case 26:
			PresetName = "twoPt";
			break;
		default:
			PresetName = "balanced";
			break;
		}
	}
}
