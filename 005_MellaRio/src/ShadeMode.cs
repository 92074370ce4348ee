/// <summary>
/// Maps shade mode names to ids 0 to 5 and back; the default is "none" (id 4), which also covers
/// unknown names and ids. The name constructor normalizes through both mappings, so "dim" becomes 4
/// and then "none", while "lighten" stays as it is.
/// </summary>
internal class ShadeMode : PresetBase
{
	internal ShadeMode()
	{
		PresetName = "none";
	}

	internal ShadeMode(string name)
	{
		PresetName = name;
		SetPreset(GetPresetId());
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			PresetName = "darken";
			break;
		case 1:
			PresetName = "darkenLess";
			break;
		case 2:
			PresetName = "lighten";
			break;
		case 3:
			PresetName = "lightenLess";
			break;
		case 4:
			PresetName = "none";
			break;
		case 5:
			PresetName = "norm";
			break;
		default:
			PresetName = "none";
			break;
		}
	}

	internal override byte GetPresetId()
	{
		byte result = 4;
		string text = PresetName;
		if (text == "darken")
		{
			return 0;
		}
		if (text == "darkenLess")
		{
			return 1;
		}
		if (text == "lighten")
		{
			return 2;
		}
		if (text == "lightenLess")
		{
			return 3;
		}
		if (text == "none")
		{
			return 4;
		}
		if (text == "norm")
		{
			return 5;
		}
		return result;
	}
}
