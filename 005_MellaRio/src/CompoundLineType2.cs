/// <summary>
/// Converts between five names and byte ids: "dbl" 0, "sng" 1, "thickThin" 2, "thinThick" 3 and
/// "tri" 4. New instances start at "sng", and an unknown name reads as 1.
/// </summary>
internal class CompoundLineType2 : PresetBase
{
	internal CompoundLineType2()
	{
		this.PresetName = "sng";
	}

	internal override byte GetPresetId()
	{
		string name = this.PresetName;
		if (name == "dbl")
		{
			return 0;
		}
		if (name == "sng")
		{
			return 1;
		}
		if (name == "thickThin")
		{
			return 2;
		}
		if (name == "thinThick")
		{
			return 3;
		}
		if (name == "tri")
		{
			return 4;
		}
		return 1;
	}

	internal override void SetPreset(byte presetId)
	{
		switch (presetId)
		{
		case 0:
			this.PresetName = "dbl";
			return;
		case 2:
			this.PresetName = "thickThin";
			return;
		case 3:
			this.PresetName = "thinThick";
			return;
		case 4:
			this.PresetName = "tri";
			return;
		// Id 1 has no case of its own, so it lands here along with every id above 4.
		default:
			this.PresetName = "sng";
			return;
		}
	}
}
