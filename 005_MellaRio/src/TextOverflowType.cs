/*
 * Stores horizontal text overflow as clip, ellipsis or overflow, with ids 0, 1 and 2. "clip" is
 * the start value and the fallback for unknown names and ids.
 */
#nullable disable
internal class TextOverflowType : PresetBase
{
  internal TextOverflowType() => this.PresetName = "clip";

  internal void SetOverflow(string value)
  {
    // Other strings, null included, leave the stored name untouched.
    if ("clip" != value && "ellipsis" != value && "overflow" != value)
      return;
    this.PresetName = value;
  }

  internal override byte GetPresetId()
  {
    switch (this.PresetName)
    {
      case "clip":
        return 0;
      case "ellipsis":
        return 1;
      case "overflow":
        return 2;
      default:
        return 0;
    }
  }

  internal override void SetPreset(byte id)
  {
    switch (id)
    {
      case 1:
        this.PresetName = "ellipsis";
        break;
      case 2:
        this.PresetName = "overflow";
        break;
      // Id 0 and ids 3 and up give "clip".
      default:
        this.PresetName = "clip";
        break;
    }
  }
}
