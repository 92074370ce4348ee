/// <summary>
/// Maps four axis names, "none", "x", "y" and "xy", to byte ids 0–3 and back, overriding the base
/// class's two conversions.
/// </summary>
class AxisMode : PresetBase
{
    internal AxisMode()
    {
        PresetName = "none";
    }

    /// <summary>
    /// Ids 4–255 fall back to "none".
    /// </summary>
    internal override void SetPreset(byte presetId)
    {
        switch (presetId)
        {
            case 0:
                PresetName = "none";
                break;
            case 1:
                PresetName = "x";
                break;
            case 2:
                PresetName = "y";
                break;
            case 3:
                PresetName = "xy";
                break;
            default:
                PresetName = "none";
                break;
        }
    }

    /// <summary>
    /// An unmatched name, including null, reads as id 0, the same id as "none", so the two cannot
    /// be told apart from the id alone.
    /// </summary>
    internal override byte GetPresetId()
    {
        switch (PresetName)
        {
            case "none":
                return 0;
            case "x":
                return 1;
            case "y":
                return 2;
            case "xy":
                return 3;
            default:
                return 0;
        }
    }
}
