/// <summary>
/// Maps "lg", "med" and "sm" to ids 0, 1 and 2 and back. New instances start at "med", an unknown
/// name reads as 1, and an id above 2 stores "med", so both directions agree.
/// </summary>
internal class LineEndSize : PresetBase
{
	internal LineEndSize()
	{
		this.PresetName = "med";
	}

	internal override byte GetPresetId()
	{
		string name = this.PresetName;
		if (name == "lg")
		{
			return 0;
		}
		if (name == "med")
		{
			return 1;
		}
		if (name == "sm")
		{
			return 2;
		}
		return 1;
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			this.PresetName = "lg";
			return;
		case 1:
			this.PresetName = "med";
			return;
		case 2:
			this.PresetName = "sm";
			return;
		default:
			this.PresetName = "med";
			return;
		}
	}
}
