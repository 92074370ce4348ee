/// <summary>
/// Holds "sib" or "tree" as ids 0 and 1, and any other name reads as 0. WithValue stores its string
/// unchecked and returns the same instance so calls can chain.
/// </summary>
internal class LayoutKind : PresetBase
{
	internal LayoutKind()
	{
		this.PresetName = "sib";
	}

	internal LayoutKind WithValue(string value)
	{
		this.PresetName = value;
		return this;
	}

	internal override byte GetPresetId()
	{
		if (this.PresetName == "tree")
		{
			return 1;
		}
		return 0;
	}

	internal override void SetPreset(byte presetId)
	{
		if (presetId == 1)
		{
			this.PresetName = "tree";
			return;
		}
		this.PresetName = "sib";
	}
}
