/*
 * Tracks a text anchor as auto, b, base, ctr or t, mapped to ids 0 to 4 in that order. "auto" is
 * the start value and the fallback in both directions.
 */
#nullable disable
internal class TextAnchorType : PresetBase
{
  internal TextAnchorType() => this.PresetName = "auto";

  internal void SetAnchor(string value)
  {
    // Matching is exact and case-sensitive; a rejected value keeps the previous anchor.
    if (!(value == "auto") && !(value == "b") && !(value == "base") && !(value == "ctr") && !(value == "t"))
      return;
    this.PresetName = value;
  }

  internal override byte GetPresetId()
  {
    switch (this.PresetName)
    {
      case "auto":
        return 0;
      case "b":
        return 1;
      case "base":
        return 2;
      case "ctr":
        return 3;
      case "t":
        return 4;
      default:
        return 0;
    }
  }

  internal override void SetPreset(byte id)
  {
    switch (id)
    {
      case 1:
        this.PresetName = "b";
        break;
      case 2:
        this.PresetName = "base";
        break;
      case 3:
        this.PresetName = "ctr";
        break;
      case 4:
        this.PresetName = "t";
        break;
      // Id 0 lands here too, as do all ids above 4.
      default:
        this.PresetName = "auto";
        break;
    }
  }
}
