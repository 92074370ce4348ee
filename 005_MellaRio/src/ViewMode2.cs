/// <summary>
/// Converts among five view names and byte ids 0–4, with "none" first and the rest in ordinal
/// order. "none" is the constructor default and the fallback in both directions.
/// </summary>
class ViewMode2 : PresetBase
{
    internal ViewMode2()
    {
        PresetName = "none";
    }

    /// <summary>
    /// An unmatched or null name reads as 0, the same id as "none".
    /// </summary>
    internal override byte GetPresetId()
    {
        switch (PresetName)
        {
            case "none":
                return 0;
            case "email":
                return 1;
            case "hqprint":
                return 2;
            case "print":
                return 3;
            case "screen":
                return 4;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Ids 5–255 reset the name to "none" instead of raising an error.
    /// </summary>
    internal override void SetPreset(byte presetId)
    {
        switch (presetId)
        {
            case 0:
                PresetName = "none";
                break;
            case 1:
                PresetName = "email";
                break;
            case 2:
                PresetName = "hqprint";
                break;
            case 3:
                PresetName = "print";
                break;
            case 4:
                PresetName = "screen";
                break;
            default:
                PresetName = "none";
                break;
        }
    }
}
