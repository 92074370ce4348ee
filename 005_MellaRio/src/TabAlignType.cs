/*
 * Holds a tab alignment as one of four names and converts it to and from a one-byte id: "ctr" 0,
 * "dec" 1, "l" 2, "r" 3.
 */
#nullable disable
internal class TabAlignType : PresetBase
{
  internal TabAlignType() => this.PresetName = "r";

  internal void SetTabAlign(string value)
  {
    // Any other string, including null or a different case, leaves the current name unchanged.
    if (!(value == "ctr") && !(value == "dec") && !(value == "l") && !(value == "r"))
      return;
    this.PresetName = value;
  }

  internal override byte GetPresetId()
  {
    switch (this.PresetName)
    {
      case "ctr":
        return 0;
      case "dec":
        return 1;
      case "l":
        return 2;
      case "r":
        return 3;
      default:
        return 2;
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
        this.PresetName = "dec";
        break;
      case 3:
        this.PresetName = "r";
        break;
      // Id 2 and any id above 3 both give "l", although a new instance starts as "r".
      default:
        this.PresetName = "l";
        break;
    }
  }
}
