/// <summary>
/// Stores one of nine alignment names as PresetName and converts it to and from a byte id 0–8,
/// numbered in the ordinal sort order of the names. Any unrecognized name or id falls back to "tl"
/// (id 7), the constructor's default, so the name and its id stay in step.
/// </summary>
class AlignmentKind : PresetBase
{
    internal AlignmentKind()
    {
        PresetName = "tl";
    }

    internal override void SetPreset(byte presetId)
    {
        switch (presetId)
        {
            case 0: PresetName = "b"; break;
            case 1: PresetName = "bl"; break;
            case 2: PresetName = "br"; break;
            case 3: PresetName = "ctr"; break;
            case 4: PresetName = "l"; break;
            case 5: PresetName = "r"; break;
            case 6: PresetName = "t"; break;
            case 7: PresetName = "tl"; break;
            case 8: PresetName = "tr"; break;
            default: PresetName = "tl"; break;
        }
    }

    internal override byte GetPresetId()
    {
        switch (PresetName)
        {
            case "b":
                return 0;
            case "bl":
                return 1;
            case "br":
                return 2;
            case "ctr":
                return 3;
            case "l":
                return 4;
            case "r":
                return 5;
            case "t":
                return 6;
            case "tl":
                return 7;
            case "tr":
                return 8;
            default:
                return 7;
        }
    }

    /// <summary>
    /// Unknown or null names are normalized through the id round trip: "middle" gets id 7 from
    /// GetPresetId, and SetPreset(7) rewrites PresetName to "tl". Returns this so calls can be
    /// chained.
    /// </summary>
    internal AlignmentKind SetAlignment(string name)
    {
        PresetName = name;
        SetPreset(GetPresetId());
        return this;
    }
}
