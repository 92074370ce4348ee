/// <summary>
/// Maps bevel preset names to byte ids 0 to 11 and back, in the alphabetical order of the names.
/// New instances start as "circle" (id 2). Unknown names map to 0, and ids above 11 map to "angle".
/// So "softRound" round-trips through 11, while "foo" becomes 0 and then "angle", not the
/// constructor's default. SetPresetName stores any string unchecked.
/// </summary>
internal class BevelPreset : PresetBase
{
	internal BevelPreset()
	{
		PresetName = "circle";
	}

	internal void SetPresetName(string name)
	{
		PresetName = name;
	}

	internal override byte GetPresetId()
	{
		switch (PresetName)
		{
		case "angle":
			return 0;
		case "artDeco":
			return 1;
		case "circle":
			return 2;
		case "convex":
			return 3;
		case "coolSlant":
			return 4;
		case "cross":
			return 5;
		case "divot":
			return 6;
		case "hardEdge":
			return 7;
		case "relaxedInset":
			return 8;
		case "riblet":
			return 9;
		case "slope":
			return 10;
		case "softRound":
			return 11;
		default:
			return 0;
		}
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			PresetName = "angle";
			break;
		case 1:
			PresetName = "artDeco";
			break;
		case 2:
			PresetName = "circle";
			break;
		case 3:
			PresetName = "convex";
			break;
		case 4:
			PresetName = "coolSlant";
			break;
		case 5:
			PresetName = "cross";
			break;
		case 6:
			PresetName = "divot";
			break;
		case 7:
			PresetName = "hardEdge";
			break;
		case 8:
			PresetName = "relaxedInset";
			break;
		case 9:
			PresetName = "riblet";
			break;
		case 10:
			PresetName = "slope";
			break;
		case 11:
			PresetName = "softRound";
			break;
		default:
			PresetName = "angle";
			break;
		}
	}
}
