/*
 * Holds a text direction as one of seven names, eaVert, horz, mongolianVert, vert, vert270,
 * wordArtVert and wordArtVertRtl, mapped to ids 0 to 6 in that order. "horz", id 1, is both the
 * start value and the fallback.
 */
#nullable disable
internal class TextVerticalType : PresetBase
{
  internal TextVerticalType() => this.PresetName = "horz";

  internal void SetVertical(string value)
  {
    // The name must match one of the seven exactly; otherwise the call returns and the current
    // direction is kept.
    if ("eaVert" != value && "horz" != value && "mongolianVert" != value && "vert" != value && "vert270" != value && "wordArtVert" != value && "wordArtVertRtl" != value)
      return;
    this.PresetName = value;
  }

  internal override byte GetPresetId()
  {
    switch (this.PresetName)
    {
      case "eaVert":
        return 0;
      case "horz":
        return 1;
      case "mongolianVert":
        return 2;
      case "vert":
        return 3;
      case "vert270":
        return 4;
      case "wordArtVert":
        return 5;
      case "wordArtVertRtl":
        return 6;
      default:
        return 1;
    }
  }

  internal override void SetPreset(byte id)
  {
    switch (id)
    {
      case 0:
        this.PresetName = "eaVert";
        break;
      case 2:
        this.PresetName = "mongolianVert";
        break;
      case 3:
        this.PresetName = "vert";
        break;
      case 4:
        this.PresetName = "vert270";
        break;
      case 5:
        this.PresetName = "wordArtVert";
        break;
      case 6:
        this.PresetName = "wordArtVertRtl";
        break;
      // Id 1 and ids 7 to 255 all give "horz", so id 1 needs no case of its own.
      default:
        this.PresetName = "horz";
        break;
    }
  }
}
