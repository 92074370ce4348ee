/// <summary>
/// Sets a named boolean flag and returns an int whose meaning implementations define.
/// </summary>
internal interface IFlagSetter
{
	int SetFlag(string name, bool value);
}
