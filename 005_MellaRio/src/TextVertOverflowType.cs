/*
 * Stores vertical text overflow as "clip" (id 0, the start value and fallback) or "overflow" (id
 * 1).
 */
#nullable disable
internal class TextVertOverflowType : PresetBase
{
  internal TextVertOverflowType() => this.PresetName = "clip";

  internal void SetVertOverflow(string value)
  {
    if ("clip" != value && "overflow" != value)
      return;
    this.PresetName = value;
  }

  internal override byte GetPresetId()
  {
    // Any name other than exactly "overflow" counts as 0.
    return !("overflow" == this.PresetName) ? (byte) 0 : (byte) 1;
  }

  internal override void SetPreset(byte id)
  {
    // Only 1 selects "overflow"; every other byte gives "clip".
    if (id == (byte) 1)
      this.PresetName = "overflow";
    else
      this.PresetName = "clip";
  }
}
