/// <summary>
/// Two-value on/off state, with Off as zero and therefore the default.
/// </summary>
internal enum ToggleState7
{
	Off = 0x0,
	On = 0x1
}
