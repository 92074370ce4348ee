/// <summary>
/// Maps "dblStrike", "noStrike" and "sngStrike" to ids 0, 1 and 2 and back, with "noStrike" as the
/// start value and the fallback in both directions.
/// </summary>
internal class StrikeType : PresetBase
{
	internal StrikeType()
	{
		this.PresetName = "noStrike";
	}

	internal override byte GetPresetId()
	{
		string name = this.PresetName;
		if (name == "dblStrike")
		{
			return 0;
		}
		if (name == "sngStrike")
		{
			return 2;
		}
		return 1;
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 2:
			this.PresetName = "sngStrike";
			return;
		case 0:
			this.PresetName = "dblStrike";
			return;
		}
		this.PresetName = "noStrike";
	}
}
