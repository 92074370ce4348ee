/*
 * Plain data holders with no behaviour of their own. Every class here inherits GeometryBase's
 * Enabled flag and its rectangle of floats, then adds its own text and numeric settings with
 * defaults. Field initializers run for each new instance, so every object gets its own copies of
 * these defaults.
 */
using Spire.Presentation.Collections;

/// <summary>
/// Unset fields keep the language defaults: Enabled is false and the position and size are all 0.
/// </summary>
internal class GeometryBase
{
    internal bool Enabled;
    internal float Left;
    internal float Top;
    internal float Width;
    internal float Height;
}

internal class ColorScheme3 : GeometryBase
{
    internal string Caption = AnimationEffectCollection.b("", 12);
    internal string Description = AnimationEffectCollection.b("", 12);
    internal string Footer = AnimationEffectCollection.b("", 12);
    internal string Note = AnimationEffectCollection.b("", 12);
}

internal class SeriesOptions : GeometryBase
{
    internal string Name = AnimationEffectCollection.b("", 11);
    /// <summary>
    /// Kind starts at 2 rather than 0, so code that treats 0 as unset will not see a new instance
    /// as unset.
    /// </summary>
    internal int Kind = 2;
    internal string Title = AnimationEffectCollection.b("", 11);
    internal string Subtitle = AnimationEffectCollection.b("", 11);
    internal string Caption = AnimationEffectCollection.b("", 11);
    internal string Prefix = AnimationEffectCollection.b("", 11);
    internal string Suffix = AnimationEffectCollection.b("", 11);
    internal string Format = AnimationEffectCollection.b("", 11);
    /// <summary>
    /// Both scale factors start at 100, while the margin, spacing and opacity fields below start at
    /// 0.
    /// </summary>
    internal float ScaleX = 100f;
    internal float ScaleY = 100f;
    internal float MarginX;
    internal float MarginY;
    internal float Spacing;
    internal float Opacity;
}

internal class AxisOptions : GeometryBase
{
    internal float Angle;
    internal string Label = AnimationEffectCollection.b("", 0);
    internal string Unit = AnimationEffectCollection.b("", 0);
    internal float MinScale = 100f;
    internal float MaxScale = 100f;
    internal float MinX;
    /// <summary>
    /// MaxX, MinY, MajorUnit and MinorUnit start as NaN, but MinX and MaxY start as 0. NaN compares
    /// unequal even to itself, so any check for these four must use float.IsNaN.
    /// </summary>
    internal float MaxX = float.NaN;
    internal float MinY = float.NaN;
    internal float MaxY;
    internal float MajorUnit = float.NaN;
    internal float MinorUnit = float.NaN;
    internal float Origin;
    internal float Step;
    internal float Gap;
    internal float Offset;
    internal float Threshold;
    internal float Bias;
    internal float Weight;
    internal float Ratio;
}

internal class ChartTheme : GeometryBase
{
    /// <summary>
    /// Only Title and Subtitle start as literal empty strings; the other text fields take their
    /// defaults from AnimationEffectCollection.b.
    /// </summary>
    internal string Title = "";
    internal string Subtitle = "";
    /// <summary>
    /// Labels and Values each start with four entries, so indexes 0 to 3 are valid on a new
    /// instance.
    /// </summary>
    internal string[] Labels = new string[] { AnimationEffectCollection.b("", 0x10), AnimationEffectCollection.b("", 0x10), AnimationEffectCollection.b("", 0x10), AnimationEffectCollection.b("", 0x10) };
    internal string[] Values = new string[] { AnimationEffectCollection.b("", 0x10), AnimationEffectCollection.b("", 0x10), AnimationEffectCollection.b("", 0x10), AnimationEffectCollection.b("", 0x10) };
    internal string HeaderText = AnimationEffectCollection.b("", 0x10);
    internal string FooterText = AnimationEffectCollection.b("", 0x10);
    internal string Prefix = AnimationEffectCollection.b("", 0x10);
    internal string Suffix = AnimationEffectCollection.b("", 0x10);
    internal string Format = AnimationEffectCollection.b("", 0x10);
    internal bool ShowLegend = true;
    internal string XAxisTitle = AnimationEffectCollection.b("", 0x10);
    internal string YAxisTitle = AnimationEffectCollection.b("", 0x10);
    internal float Scale = 100f;
    internal float Zoom = 100f;
    internal float Opacity;
    internal float Rotation;
    internal float Spacing;
    internal float Padding;
    /// <summary>
    /// The default range runs from 50 up to 100, so MinValue starts below MaxValue.
    /// </summary>
    internal float MaxValue = 100f;
    internal float MinValue = 50f;
    internal float Margin;
    /// <summary>
    /// Gap starts at 60, and both line and border widths start at 3.175; the other floats start at
    /// 0.
    /// </summary>
    internal float Gap = 60f;
    internal float LineWidth = 3.175f;
    internal float BorderWidth = 3.175f;
}
