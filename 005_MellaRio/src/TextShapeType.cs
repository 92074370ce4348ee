/*
 * Holds a text-warp shape preset as one of 41 names and converts it to and from a one-byte id. The
 * ids 0 to 40 follow the order in which the names are listed, and that order is the same in the
 * setter, GetPresetId and SetPreset, so adding a shape means updating all three switches with
 * matching numbering. "textNoShape", id 29, is the start value and the fallback for anything
 * unknown. Every name the setter accepts has an id and every id in range has a name, so converting
 * a stored name to an id and back returns the same name.
 */
#nullable disable
internal class TextShapeType : PresetBase
{
  internal TextShapeType() => this.PresetName = "textNoShape";

  /// <summary>
  /// Accepts only the exact names listed below, case-sensitively; any other string, including null,
  /// falls through the switch and leaves PresetName as it was.
  /// </summary>
  internal void SetShape(string value)
  {
    switch (value)
    {
      case "textArchDown":
      case "textArchDownPour":
      case "textArchUp":
      case "textArchUpPour":
      case "textButton":
      case "textButtonPour":
      case "textCanDown":
      case "textCanUp":
      case "textCascadeDown":
      case "textCascadeUp":
      case "textChevron":
      case "textChevronInverted":
      case "textCircle":
      case "textCirclePour":
      case "textCurveDown":
      case "textCurveUp":
      case "textDeflate":
      case "textDeflateBottom":
      case "textDeflateInflate":
      case "textDeflateInflateDeflate":
      case "textDeflateTop":
      case "textDoubleWave1":
      case "textFadeDown":
      case "textFadeLeft":
      case "textFadeRight":
      case "textFadeUp":
      case "textInflate":
      case "textInflateBottom":
      case "textInflateTop":
      // "textNoShape" and "textPlain" are accepted as separate values and map to different ids, 29
      // and 30.
      case "textNoShape":
      case "textPlain":
      case "textRingInside":
      case "textRingOutside":
      case "textSlantDown":
      case "textSlantUp":
      case "textStop":
      case "textTriangle":
      case "textTriangleInverted":
      case "textWave1":
      case "textWave2":
      case "textWave4":
        // Storing value itself keeps the exact spelling that GetPresetId switches on.
        this.PresetName = value;
        break;
    }
  }

  /// <summary>
  /// Translates the stored name into its position in the listed order; for example, "textArchUp" is
  /// the third name and yields 2, and "textWave4", the last, yields 40.
  /// </summary>
  internal override byte GetPresetId()
  {
    switch (this.PresetName)
    {
      // Ids run consecutively from 0 with no gaps, and SetPreset mirrors them case by case.
      case "textArchDown":
        return 0;
      case "textArchDownPour":
        return 1;
      case "textArchUp":
        return 2;
      case "textArchUpPour":
        return 3;
      case "textButton":
        return 4;
      case "textButtonPour":
        return 5;
      case "textCanDown":
        return 6;
      case "textCanUp":
        return 7;
      case "textCascadeDown":
        return 8;
      case "textCascadeUp":
        return 9;
      case "textChevron":
        return 10;
      case "textChevronInverted":
        return 11;
      case "textCircle":
        return 12;
      case "textCirclePour":
        return 13;
      case "textCurveDown":
        return 14;
      case "textCurveUp":
        return 15;
      case "textDeflate":
        return 16;
      case "textDeflateBottom":
        return 17;
      case "textDeflateInflate":
        return 18;
      case "textDeflateInflateDeflate":
        return 19;
      case "textDeflateTop":
        return 20;
      case "textDoubleWave1":
        return 21;
      case "textFadeDown":
        return 22;
      case "textFadeLeft":
        return 23;
      case "textFadeRight":
        return 24;
      case "textFadeUp":
        return 25;
      case "textInflate":
        return 26;
      case "textInflateBottom":
        return 27;
      case "textInflateTop":
        return 28;
      // Id 29 is also what the default branch returns, so an unknown name and "textNoShape"
      // produce the same byte.
      case "textNoShape":
        return 29;
      case "textPlain":
        return 30;
      case "textRingInside":
        return 31;
      case "textRingOutside":
        return 32;
      case "textSlantDown":
        return 33;
      case "textSlantUp":
        return 34;
      case "textStop":
        return 35;
      case "textTriangle":
        return 36;
      case "textTriangleInverted":
        return 37;
      case "textWave1":
        return 38;
      case "textWave2":
        return 39;
      case "textWave4":
        return 40;
      // Any name outside the list, including null, is reported as 29 rather than causing a
      // failure.
      default:
        return 29;
    }
  }

  /// <summary>
  /// Reverses GetPresetId: each id from 0 to 40 selects the name that GetPresetId maps to it. For
  /// example, SetPreset(14) stores "textCurveDown", and GetPresetId then returns 14 again.
  /// </summary>
  internal override void SetPreset(byte id)
  {
    switch (id)
    {
      case 0:
        this.PresetName = "textArchDown";
        break;
      case 1:
        this.PresetName = "textArchDownPour";
        break;
      case 2:
        this.PresetName = "textArchUp";
        break;
      case 3:
        this.PresetName = "textArchUpPour";
        break;
      case 4:
        this.PresetName = "textButton";
        break;
      case 5:
        this.PresetName = "textButtonPour";
        break;
      case 6:
        this.PresetName = "textCanDown";
        break;
      case 7:
        this.PresetName = "textCanUp";
        break;
      case 8:
        this.PresetName = "textCascadeDown";
        break;
      case 9:
        this.PresetName = "textCascadeUp";
        break;
      case 10:
        this.PresetName = "textChevron";
        break;
      case 11:
        this.PresetName = "textChevronInverted";
        break;
      case 12:
        this.PresetName = "textCircle";
        break;
      case 13:
        this.PresetName = "textCirclePour";
        break;
      case 14:
        this.PresetName = "textCurveDown";
        break;
      case 15:
        this.PresetName = "textCurveUp";
        break;
      case 16:
        this.PresetName = "textDeflate";
        break;
      case 17:
        this.PresetName = "textDeflateBottom";
        break;
      case 18:
        this.PresetName = "textDeflateInflate";
        break;
      case 19:
        this.PresetName = "textDeflateInflateDeflate";
        break;
      case 20:
        this.PresetName = "textDeflateTop";
        break;
      case 21:
        this.PresetName = "textDoubleWave1";
        break;
      case 22:
        this.PresetName = "textFadeDown";
        break;
      case 23:
        this.PresetName = "textFadeLeft";
        break;
      case 24:
        this.PresetName = "textFadeRight";
        break;
      case 25:
        this.PresetName = "textFadeUp";
        break;
      case 26:
        this.PresetName = "textInflate";
        break;
      case 27:
        this.PresetName = "textInflateBottom";
        break;
      case 28:
        this.PresetName = "textInflateTop";
        break;
      // Id 29 is set explicitly here even though the default branch gives the same name.
      case 29:
        this.PresetName = "textNoShape";
        break;
      case 30:
        this.PresetName = "textPlain";
        break;
      case 31:
        this.PresetName = "textRingInside";
        break;
      case 32:
        this.PresetName = "textRingOutside";
        break;
      case 33:
        this.PresetName = "textSlantDown";
        break;
      case 34:
        this.PresetName = "textSlantUp";
        break;
      case 35:
        this.PresetName = "textStop";
        break;
      case 36:
        this.PresetName = "textTriangle";
        break;
      case 37:
        this.PresetName = "textTriangleInverted";
        break;
      case 38:
        this.PresetName = "textWave1";
        break;
      case 39:
        this.PresetName = "textWave2";
        break;
      case 40:
        this.PresetName = "textWave4";
        break;
      // Ids 41 to 255 cannot come from GetPresetId; they reset the shape to "textNoShape" instead
      // of throwing.
      default:
        this.PresetName = "textNoShape";
        break;
    }
  }
}
