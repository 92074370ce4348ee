/// <summary>
/// Maps a name of "all", "small" or "none" to ids 0, 1 and 2 and back, and any other name or id
/// falls back to "none".
/// </summary>
internal class CapsType : PresetBase
{
	internal CapsType()
	{
		this.PresetName = "none";
	}

	internal override byte GetPresetId()
	{
		string name = this.PresetName;
		if (name == "all")
		{
			return 0;
		}
		if (name == "small")
		{
			return 1;
		}
		return 2;
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 1:
			this.PresetName = "small";
			return;
		case 0:
			this.PresetName = "all";
			return;
		}
		this.PresetName = "none";
	}
}
