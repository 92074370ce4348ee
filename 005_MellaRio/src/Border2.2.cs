/*
 * Stores one border's line style, diagonal-line flag and color for the IBorder interface, keeping
 * the color in a single OColor that both the known-color and the RGB properties read and write.
 * The application and parent links are unsupported and throw.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal partial class Border2 : IBorder, ICloneable
{
  private LineStyleType lineStyle;
  private bool showDiagonalLine;
  private OColor color = new OColor(ExcelColors.None);

  public Border2()
  {
  }

  ExcelColors IBorder.KnownColor
  {
    get
    {
      // A known color is reported only when the stored color type is the enum's default value; any
      // other type yields None.
      if (this.color.ColorType != default(ColorType))
      {
        return ExcelColors.None;
      }
      return (ExcelColors)this.color.Value;
    }
    set
    {
      this.color.SetKnownColor(value);
    }
  }

  OColor IBorder.OColor
  {
    get
    {
      return this.color;
    }
  }

  Color IBorder.Color
  {
    get
    {
      // Non-RGB colors are not converted; a fixed ColorConverter value is returned instead.
      if (this.color.ColorType != ColorType.RGB)
      {
        return ColorConverter.eqm;
      }
      return ColorConverter.eqx(this.color.Value);
    }
    set
    {
      this.color.aho(value);
    }
  }

  LineStyleType IBorder.LineStyle
  {
    get
    {
      return this.lineStyle;
    }
    set
    {
      this.lineStyle = value;
    }
  }

  bool IBorder.ShowDiagonalLine
  {
    get
    {
      return this.showDiagonalLine;
    }
    set
    {
      this.showDiagonalLine = value;
    }
  }

  public SpreadsheetApplication Application
  {
    get
    {
      throw new NotSupportedException();
    }
  }

  object IExcelApplication.Parent
  {
    get
    {
      throw new NotSupportedException();
    }
  }

  public object Clone()
  {
    // Shallow copy: the color field is copied as it stands, not rebuilt.
    return this.MemberwiseClone();
  }
}
