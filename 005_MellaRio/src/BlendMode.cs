/// <summary>
/// Holds one of five blend names and converts it to and from a byte id 0–4 in the ordinal order of
/// the names. "screen" is the constructor default and the fallback in each direction.
/// </summary>
class BlendMode : PresetBase
{
    internal BlendMode()
    {
        PresetName = "screen";
    }

    /// <summary>
    /// Assigns the name, then round-trips it through GetPresetId and SetPreset, so a name outside
    /// the five becomes "screen". For example, "multiply" is not matched because the recognized
    /// spelling is "mult", so it yields id 4 and is rewritten to "screen". Returns this for
    /// chaining.
    /// </summary>
    internal BlendMode SetBlend(string name)
    {
        PresetName = name;
        SetPreset(GetPresetId());
        return this;
    }

    internal override void SetPreset(byte presetId)
    {
        switch (presetId)
        {
            case 0:
                PresetName = "darken";
                break;
            case 1:
                PresetName = "lighten";
                break;
            case 2:
                PresetName = "mult";
                break;
            case 3:
                PresetName = "over";
                break;
            case 4:
                PresetName = "screen";
                break;
            default:
                PresetName = "screen";
                break;
        }
    }

    internal override byte GetPresetId()
    {
        switch (PresetName)
        {
            case "darken":
                return 0;
            case "lighten":
                return 1;
            case "mult":
                return 2;
            case "over":
                return 3;
            case "screen":
                return 4;
            default:
                return 4;
        }
    }
}
