/// <summary>
/// Holds "ctr" or "in" as ids 0 and 1. Any other name reads as 0, and any id except 1 stores "ctr".
/// </summary>
internal class PositionAlignment : PresetBase
{
	internal PositionAlignment()
	{
		this.PresetName = "ctr";
	}

	internal override byte GetPresetId()
	{
		string name = this.PresetName;
		if (name == "ctr")
		{
			return 0;
		}
		if (name == "in")
		{
			return 1;
		}
		return 0;
	}

	internal override void SetPreset(byte presetId)
	{
		if (presetId == 1)
		{
			this.PresetName = "in";
			return;
		}
		this.PresetName = "ctr";
	}
}
