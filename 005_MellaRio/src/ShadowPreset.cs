/// <summary>
/// Translates between the twenty names "shdw1" to "shdw20" and byte ids 0–19, where each id is the
/// name's number minus one. Names outside that set and ids above 19 both resolve to "shdw1", the
/// constructor default, so every conversion yields a value within the range.
/// </summary>
class ShadowPreset : PresetBase
{
    internal ShadowPreset()
    {
        PresetName = "shdw1";
    }

    /// <summary>
    /// Ids follow the numeric suffix, not string order: "shdw10" gets 9 and "shdw12" gets 11. In
    /// the ordinal order used by the pattern and alignment classes, "shdw10" would instead sit
    /// right after "shdw1".
    /// </summary>
    internal override byte GetPresetId()
    {
        switch (PresetName)
        {
            case "shdw1":
                return 0;
            case "shdw2":
                return 1;
            case "shdw3":
                return 2;
            case "shdw4":
                return 3;
            case "shdw5":
                return 4;
            case "shdw6":
                return 5;
            case "shdw7":
                return 6;
            case "shdw8":
                return 7;
            case "shdw9":
                return 8;
            case "shdw10":
                return 9;
            case "shdw11":
                return 10;
            case "shdw12":
                return 11;
            case "shdw13":
                return 12;
            case "shdw14":
                return 13;
            case "shdw15":
                return 14;
            case "shdw16":
                return 15;
            case "shdw17":
                return 16;
            case "shdw18":
                return 17;
            case "shdw19":
                return 18;
            case "shdw20":
                return 19;
            // Anything unmatched, such as "shdw0", "shdw21", "Shdw3" or null, returns 0, the id of
            // "shdw1", so an invalid name cannot be told apart from the default by its id.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Id n yields "shdw" followed by n + 1; for example, 4 gives "shdw5". Feeding GetPresetId's
    /// result back in therefore restores any valid name and replaces an invalid one with "shdw1".
    /// </summary>
    internal override void SetPreset(byte presetId)
    {
        switch (presetId)
        {
            case 0:
                PresetName = "shdw1";
                break;
            case 1:
                PresetName = "shdw2";
                break;
            case 2:
                PresetName = "shdw3";
                break;
            case 3:
                PresetName = "shdw4";
                break;
            case 4:
                PresetName = "shdw5";
                break;
            case 5:
                PresetName = "shdw6";
                break;
            case 6:
                PresetName = "shdw7";
                break;
            case 7:
                PresetName = "shdw8";
                break;
            case 8:
                PresetName = "shdw9";
                break;
            case 9:
                PresetName = "shdw10";
                break;
            case 10:
                PresetName = "shdw11";
                break;
            case 11:
                PresetName = "shdw12";
                break;
            case 12:
                PresetName = "shdw13";
                break;
            case 13:
                PresetName = "shdw14";
                break;
            case 14:
                PresetName = "shdw15";
                break;
            case 15:
                PresetName = "shdw16";
                break;
            case 16:
                PresetName = "shdw17";
                break;
            case 17:
                PresetName = "shdw18";
                break;
            case 18:
                PresetName = "shdw19";
                break;
            case 19:
                PresetName = "shdw20";
                break;
            default:
                PresetName = "shdw1";
                break;
        }
    }
}
