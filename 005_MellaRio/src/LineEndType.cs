/// <summary>
/// Translates six end names, "none" through "triangle", to ids 0 to 5 in the same order and back.
/// Both directions fall back to "none" (id 0): an unknown name yields 0 and any id above 5 stores
/// "none", so converting an unknown name to an id and back gives "none".
/// </summary>
internal class LineEndType : PresetBase
{
	internal LineEndType()
	{
		this.PresetName = "none";
	}

	internal override byte GetPresetId()
	{
		string name = this.PresetName;
		if (name == "none")
		{
			return 0;
		}
		if (name == "arrow")
		{
			return 1;
		}
		if (name == "diamond")
		{
			return 2;
		}
		if (name == "oval")
		{
			return 3;
		}
		if (name == "stealth")
		{
			return 4;
		}
		if (name == "triangle")
		{
			return 5;
		}
		return 0;
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			this.PresetName = "none";
			return;
		case 1:
			this.PresetName = "arrow";
			return;
		case 2:
			this.PresetName = "diamond";
			return;
		case 3:
			this.PresetName = "oval";
			return;
		case 4:
			this.PresetName = "stealth";
			return;
		case 5:
			this.PresetName = "triangle";
			return;
		default:
			this.PresetName = "none";
			return;
		}
	}
}
