/// <summary>
/// Converts between three geometry names and byte ids 0–2. "circle" (id 0) is the constructor
/// default and the result for any unmatched name or id.
/// </summary>
class GeometryKind : PresetBase
{
    internal GeometryKind()
    {
        PresetName = "circle";
    }

    /// <summary>
    /// Sets the name, then normalizes it through its id, so "square" becomes "circle". Returns this
    /// for chaining.
    /// </summary>
    internal GeometryKind SetGeometry(string name)
    {
        PresetName = name;
        SetPreset(GetPresetId());
        return this;
    }

    internal override byte GetPresetId()
    {
        switch (PresetName)
        {
            case "circle":
                return 0;
            case "rect":
                return 1;
            case "shape":
                return 2;
            default:
                return 0;
        }
    }

    internal override void SetPreset(byte presetId)
    {
        switch (presetId)
        {
            case 0:
                PresetName = "circle";
                break;
            case 1:
                PresetName = "rect";
                break;
            case 2:
                PresetName = "shape";
                break;
            default:
                PresetName = "circle";
                break;
        }
    }
}
