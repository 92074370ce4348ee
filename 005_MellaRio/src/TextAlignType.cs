/*
 * Keeps a text alignment as one of seven names and maps it to ids 0 to 6 in the order ctr, dist,
 * just, justLow, l, r, thaiDist. Both directions fall back to "l" (id 4), which is also the
 * starting value.
 */
#nullable disable
internal class TextAlignType : PresetBase
{
  internal TextAlignType() => this.PresetName = "l";

  internal void SetAlign(string value)
  {
    // Only these seven exact names are stored; anything else, including null, falls through and is
    // ignored.
    switch (value)
    {
      case "ctr":
      case "dist":
      case "just":
      case "justLow":
      case "l":
      case "r":
      case "thaiDist":
        this.PresetName = value;
        break;
    }
  }

  internal override byte GetPresetId()
  {
    switch (this.PresetName)
    {
      case "ctr":
        return 0;
      case "dist":
        return 1;
      case "just":
        return 2;
      case "justLow":
        return 3;
      case "l":
        return 4;
      case "r":
        return 5;
      case "thaiDist":
        return 6;
      default:
        return 4;
    }
  }

  internal override void SetPreset(byte id)
  {
    switch (id)
    {
      case 0:
        this.PresetName = "ctr";
        break;
      case 1:
        this.PresetName = "dist";
        break;
      case 2:
        this.PresetName = "just";
        break;
      case 3:
        this.PresetName = "justLow";
        break;
      case 4:
        this.PresetName = "l";
        break;
      case 5:
        this.PresetName = "r";
        break;
      case 6:
        this.PresetName = "thaiDist";
        break;
      // Ids 7 to 255 reset the name to "l", so SetPreset(GetPresetId()) always leaves one of the
      // accepted names.
      default:
        this.PresetName = "l";
        break;
    }
  }
}
