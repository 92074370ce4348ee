/// <summary>
/// Holds one System.Drawing.Color value behind a paired getter and setter, both named Tint.
/// </summary>
internal class ColorSetting
{
	private System.Drawing.Color tint;

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color Tint()
	{
		return this.tint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Tint(System.Drawing.Color value)
	{
		this.tint = value;
	}
}
