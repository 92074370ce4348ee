/*
 * Keeps the text wrap mode as "none" (id 0) or "square" (id 1, the start value and fallback).
 */
#nullable disable
internal class TextWrapType : PresetBase
{
  internal TextWrapType() => this.PresetName = "square";

  internal void SetWrap(string value)
  {
    if ("none" != value && "square" != value)
      return;
    this.PresetName = value;
  }

  internal override byte GetPresetId()
  {
    return !("none" == this.PresetName) ? (byte) 1 : (byte) 0;
  }

  internal override void SetPreset(byte id)
  {
    // Only 0 gives "none"; any other byte means "square".
    if (id == (byte) 0)
      this.PresetName = "none";
    else
      this.PresetName = "square";
  }
}
