/// <summary>
/// Maps material preset names to byte ids 0 to 14 and back in alphabetical order. Matching is
/// case-sensitive, so "softmetal" maps to 12 while "softMetal" maps to 0. Unknown names give 0, and
/// out-of-range ids give "clear", the constructor's value. So "chrome" becomes 0 and then "clear",
/// while "metal" round-trips through 8. SetPresetName stores any string unchecked.
/// </summary>
internal class MaterialPreset : PresetBase
{
	internal MaterialPreset()
	{
		PresetName = "clear";
	}

	internal void SetPresetName(string name)
	{
		PresetName = name;
	}

	internal override byte GetPresetId()
	{
		switch (PresetName)
		{
		case "clear":
			return 0;
		case "dkEdge":
			return 1;
		case "flat":
			return 2;
		case "legacyMatte":
			return 3;
		case "legacyMetal":
			return 4;
		case "legacyPlastic":
			return 5;
		case "legacyWireframe":
			return 6;
		case "matte":
			return 7;
		case "metal":
			return 8;
		case "plastic":
			return 9;
		case "powder":
			return 10;
		case "softEdge":
			return 11;
		case "softmetal":
			return 12;
		case "translucentPowder":
			return 13;
		case "warmMatte":
			return 14;
		default:
			return 0;
		}
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			PresetName = "clear";
			break;
		case 1:
			PresetName = "dkEdge";
			break;
		case 2:
			PresetName = "flat";
			break;
		case 3:
			PresetName = "legacyMatte";
			break;
		case 4:
			PresetName = "legacyMetal";
			break;
		case 5:
			PresetName = "legacyPlastic";
			break;
		case 6:
			PresetName = "legacyWireframe";
			break;
		case 7:
			PresetName = "matte";
			break;
		case 8:
			PresetName = "metal";
			break;
		case 9:
			PresetName = "plastic";
			break;
		case 10:
			PresetName = "powder";
			break;
		case 11:
			PresetName = "softEdge";
			break;
		case 12:
			PresetName = "softmetal";
			break;
		case 13:
			PresetName = "translucentPowder";
			break;
		case 14:
			PresetName = "warmMatte";
			break;
		default:
			PresetName = "clear";
			break;
		}
	}
}
