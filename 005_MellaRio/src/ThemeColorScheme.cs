/// <summary>
/// Maps theme color scheme names such as accent1, dk1 or tx2 to preset ids 0 to 16 and back, using
/// the same order in both directions, with accent1 as the default. An unknown name gives id 0 and
/// an unknown id gives accent1.
/// </summary>
internal class ThemeColorScheme : PresetBase
{
    internal ThemeColorScheme()
    {
        this.PresetName = "accent1";
    }

    /// <summary>
    /// Setting the name and then passing it through its id keeps listed names and replaces unlisted
    /// ones: bg1 maps to 6 and back to bg1, while an unlisted name maps to 0 and becomes accent1.
    /// Returning this lets the call be chained.
    /// </summary>
    internal ThemeColorScheme WithSchemeName(string schemeName)
    {
        this.PresetName = schemeName;
        this.SetPreset(this.GetPresetId());
        return this;
    }

    internal override void SetPreset(byte presetId)
    {
        // Because of this reset, any id above 16 falls through the switch and keeps accent1.
        PresetName = "accent1";
        switch (presetId)
        {
            case 0:
                PresetName = "accent1";
                return;

            case 1:
                PresetName = "accent2";
                return;

            case 2:
                PresetName = "accent3";
                return;

            case 3:
                PresetName = "accent4";
                return;

            case 4:
                PresetName = "accent5";
                return;

            case 5:
                PresetName = "accent6";
                return;

            case 6:
                PresetName = "bg1";
                return;

            case 7:
                PresetName = "bg2";
                return;

            case 8:
                PresetName = "dk1";
                return;

            case 9:
                PresetName = "dk2";
                return;

            case 10:
                PresetName = "folHlink";
                return;

            case 11:
                PresetName = "hlink";
                return;

            case 12:
                PresetName = "lt1";
                return;

            case 13:
                PresetName = "lt2";
                return;

            case 14:
                PresetName = "phClr";
                return;

            case 15:
                PresetName = "tx1";
                return;

            case 16:
                PresetName = "tx2";
                return;
        }
    }

    internal override byte GetPresetId()
    {
        string text = this.PresetName;
        switch (text)
        {
            case "accent1":
                return 0;

            case "accent2":
                return 1;

            case "accent3":
                return 2;

            case "accent4":
                return 3;

            case "accent5":
                return 4;

            case "accent6":
                return 5;

            case "bg1":
                return 6;

            case "bg2":
                return 7;

            case "dk1":
                return 8;

            case "dk2":
                return 9;

            case "folHlink":
                return 10;

            case "hlink":
                return 11;

            case "lt1":
                return 12;

            case "lt2":
                return 13;

            case "phClr":
                return 14;

            case "tx1":
                return 15;

            case "tx2":
                return 16;
        }
        // Names outside the list, including null, fall to id 0, the same id as accent1.
        return 0;
    }
}
