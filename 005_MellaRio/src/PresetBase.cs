/// <summary>
/// Base for presets pairing a text name with a byte id.
/// </summary>
internal abstract class PresetBase
{
	internal string PresetName;

	internal abstract byte GetPresetId();

	internal abstract void SetPreset(byte presetId);
}
