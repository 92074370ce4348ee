/// <summary>
/// Maps "flat", "rnd" and "sq" to ids 0, 1 and 2 and back, with "flat" as the start value and the
/// fallback for an unknown name or id.
/// </summary>
internal class LineCapType : PresetBase
{
	internal LineCapType()
	{
		this.PresetName = "flat";
	}

	internal override byte GetPresetId()
	{
		string name = this.PresetName;
		if (name == "rnd")
		{
			return 1;
		}
		if (name == "sq")
		{
			return 2;
		}
		return 0;
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 2:
			this.PresetName = "sq";
			return;
		case 1:
			this.PresetName = "rnd";
			return;
		}
		this.PresetName = "flat";
	}
}
