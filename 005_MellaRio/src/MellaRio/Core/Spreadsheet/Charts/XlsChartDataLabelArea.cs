using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts.Formatting;

namespace MellaRio.Core.Spreadsheet.Charts;

/// <summary>
/// Represents Axes's DataLabelArea.
/// </summary>
public class XlsChartDataLabelArea : XlsObject, IChartTextArea, IExcelApplication, IFont, IOptimizedUpdate
{
  internal ElementState chartText;

  internal XlsChartShape chartShape;

  internal FontWrapper wrappedFont;

  internal XlsChartFrameFormat frameFormatCache;

  internal XlsChartDataLabelArea(object parent)
    : base(parent)
  {
    // If the parent is not an XlsChartShape, chartShape stays null, and both Attach and
    // FrameFormat pass or dereference it.
    chartShape = parent as XlsChartShape;
  }

  internal void Attach(object element)
  {
    if (element is ElementState)
    {
      // Everything except FrameFormat and BackgroundMode reads chartText or wrappedFont without a
      // null check, so Attach must receive an ElementState before those members are used; any
      // other element leaves both fields unset.
      chartText = element as ElementState;
      wrappedFont = new FontWrapper();
      // The font and its table index both come from chartText.BuildSurface(), which is called
      // twice, so the index is looked up from that surface rather than from the wrapped font.
      XlsFont wrapped = new XlsFont(chartShape.Worksheet.Workbook)
      {
        surface = chartText.BuildSurface(),
        Index = chartText.OwnerDocument().FontTable().FindIndex(chartText.BuildSurface())
      };
      wrappedFont.Wrapped = wrapped;
    }
  }

  /// <summary>
  /// get if bold.
  /// </summary>
  public bool IsBold
  {
    get
    {
      return wrappedFont.IsBold;
    }
    set
    {
      wrappedFont.IsBold = value;
    }
  }

  /// <summary>
  /// get and set actual color.
  /// </summary>
  public ExcelColors KnownColor
  {
    get
    {
      return wrappedFont.KnownColor;
    }
    set
    {
      // The font is written only when the value actually changes, so assigning the current color
      // leaves the font untouched.
      if (KnownColor != value)
      {
        wrappedFont.KnownColor = value;
      }
    }
  }

  /// <summary>
  /// Gets or sets the color.
  /// </summary>
  /// <value>The color.</value>
  public Color Color
  {
    get
    {
      return wrappedFont.Color;
    }
    set
    {
      wrappedFont.Color = value;
    }
  }

  /// <summary>
  /// Set the theme color of this font.
  /// </summary>
  /// <param name="type"> Type of theme color.</param>
  /// <param name="tint">Tint.</param>
  public void SetThemeColor(ThemeColorType type, double tint)
  {
    wrappedFont.SetThemeColor(type, tint);
  }

  /// <summary>
  /// Gets the ThemeColorType and tint.
  /// </summary>
  /// <param name="type">ThemeColorType</param>
  /// <param name="tint">Tint</param>
  public bool GetThemeColor(out ThemeColorType type, out double tint)
  {
    return wrappedFont.GetThemeColor(out type, out tint);
  }

  /// <summary>
  /// get if italic.
  /// </summary>
  public bool IsItalic
  {
    get
    {
      return wrappedFont.IsItalic;
    }
    set
    {
      wrappedFont.IsItalic = value;
    }
  }

  /// <summary>
  /// get fotn size.
  /// </summary>
  public double Size
  {
    get
    {
      return wrappedFont.Size;
    }
    set
    {
      wrappedFont.Size = value;
    }
  }

  /// <summary>
  /// get or set if strikethrough.
  /// </summary>
  public bool IsStrikethrough
  {
    get
    {
      return wrappedFont.IsStrikethrough;
    }
    set
    {
      wrappedFont.IsStrikethrough = value;
    }
  }

  /// <summary>
  /// get or set if subscript.
  /// </summary>
  public bool IsSubscript
  {
    get
    {
      return wrappedFont.IsSubscript;
    }
    set
    {
      wrappedFont.IsSubscript = value;
    }
  }

  /// <summary>
  /// get or set if superscript.
  /// </summary>
  public bool IsSuperscript
  {
    get
    {
      return wrappedFont.IsSuperscript;
    }
    set
    {
      wrappedFont.IsSuperscript = value;
    }
  }

  /// <summary>
  /// Gets or sets the underline type.
  /// </summary>
  public FontUnderlineType Underline
  {
    get
    {
      return wrappedFont.Underline;
    }
    set
    {
      wrappedFont.Underline = value;
    }
  }

  /// <summary>
  /// Gets or sets the name of the font.
  /// </summary>
  public string FontName
  {
    get
    {
      return wrappedFont.FontName;
    }
    set
    {
      wrappedFont.FontName = value;
    }
  }

  /// <summary>
  /// Gets or sets the vertical alignment of the characters in the cell.
  /// </summary>
  public FontVertialAlignmentType VerticalAlignment
  {
    get
    {
      return wrappedFont.VerticalAlignment;
    }
    set
    {
      wrappedFont.VerticalAlignment = value;
    }
  }

  /// <summary>
  /// Gets a value indicating whether this instance is auto color.
  /// </summary>
  /// <value>
  ///     <c>true</c> if this instance is auto color; otherwise, <c>false</c>.
  /// </value>
  public bool IsAutoColor => wrappedFont.IsAutoColor;

  /// <summary>
  /// Generates native font instance that fully corresponds to this instance.
  /// </summary>
  /// <returns>Native font equals to this instance.</returns>
  public Font GenerateNativeFont()
  {
    return wrappedFont.GenerateNativeFont();
  }

  /// <summary>
  /// Gets or sets the type of the strikethrough.
  /// </summary>
  /// <value>The type of the strikethrough.</value>
  public string StrikethroughType
  {
    get
    {
      return wrappedFont.StrikethroughType;
    }
    set
    {
      wrappedFont.StrikethroughType = value;
    }
  }

  /// <summary>
  /// get text.
  /// </summary>
  public string Text
  {
    get
    {
      return chartText.Text();
    }
    set
    {
      chartText.SetText(value);
    }
  }

  /// <summary>
  /// Gets FrameFormat.
  /// </summary>
  public IChartFrameFormat FrameFormat
  {
    get
    {
      // The frame format is built once on first access and then reused; if chartText was still
      // null at that point, the cached instance is never attached later.
      if (frameFormatCache == null)
      {
        frameFormatCache = new XlsChartFrameFormat(chartShape);
        if (chartText != null)
        {
          // Attach is only called when text is present, so the frame format can exist without an
          // element behind it.
          frameFormatCache.Attach(chartText);
        }
      }
      return frameFormatCache;
    }
  }

  /// <summary>
  /// Gets or sets the text rotation angle.
  /// </summary>
  public int TextRotationAngle
  {
    get
    {
      // The stored rotation runs opposite to the public angle, so both directions negate; for
      // example, a stored 30 reads as -30, and setting 45 stores -45.
      return chartText.CurrentRotation() * -1;
    }
    set
    {
      chartText.ApplyRotation(value * -1);
    }
  }

  /// <summary>
  /// Gets or sets the background mode.
  /// </summary>
  public ChartBackgroundMode BackgroundMode
  {
    get
    {
      // Without an attached element, the getter reports Automatic and the setter does nothing.
      if (chartText != null)
      {
        return ChartEnumMapper.ConvertToChartBackgroundMode(chartText.CurrentDisplay());
      }
      return ChartBackgroundMode.Automatic;
    }
    set
    {
      if (chartText != null)
      {
        chartText.ApplyDisplay(ChartEnumMapper.ConvertFromChartBackgroundMode(value));
      }
    }
  }

  /// <summary>
  /// Indicates whether the chart text area is in Automatic mode.
  /// </summary>
  /// <value>true if automatic; otherwise false.</value>
  public bool IsAutoMode
  {
    get
    {
      return BackgroundMode == ChartBackgroundMode.Automatic;
    }
    set
    {
      // The assigned value is ignored: setting either true or false switches the mode to
      // Automatic.
      BackgroundMode = ChartBackgroundMode.Automatic;
    }
  }

  /// <summary>
  /// Suspends the layout logic for the chart text area.
  /// </summary>
  public void BeginUpdate()
  {
  }

  /// <summary>
  /// Resumes the layout logic for the chart text area.
  /// </summary>
  public void EndUpdate()
  {
  }

  /// <summary>
  /// Sets the properties of the font.
  /// </summary>
  /// <param name="font">The custom font.</param>
  public void SetFont(ExcelFont font)
  {
    // Only color, size, name, bold and italic are copied onto the surface; underline,
    // strikethrough and script settings from the given font are not carried over.
    XlsFont font2 = font.Font;
    wrappedFont.Wrapped.surface.SetColor(font2.Color);
    // The cast truncates fractional sizes, so 10.5 becomes 10.
    wrappedFont.Wrapped.surface.SetSize((int)font2.Size);
    wrappedFont.Wrapped.surface.SetFontName(font2.FontName);
    wrappedFont.Wrapped.surface.SetBold(font2.IsBold);
    wrappedFont.Wrapped.surface.SetItalic(font2.IsItalic);
  }
}
