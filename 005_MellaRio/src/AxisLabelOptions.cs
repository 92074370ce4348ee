/// <summary>
/// Holds the display settings for one chart's axis labels: a visibility mode, a fore color, a text
/// format and an enabled flag. A visibility of None hides the labels, so the color getter then
/// reports an empty color and the shown check reports false. The chart can push a color through
/// ApplyColor, which only takes effect while the labels are automatic, or enabled and visible.
/// IsEqualTo treats two hidden instances as equal before it compares any other setting.
/// </summary>
internal class AxisLabelOptions : BorderWriter
{
    private ChartModel4 owner;

    private System.Drawing.Color color;

    private TextFormat format;

    private AlignmentKind2 visibility;

    private bool isEnabled = true;

    internal AxisLabelOptions(ChartModel4 chart)
    {
        visibility = AlignmentKind2.Automatic;
        owner = chart;
        color = System.Drawing.Color.Black;
        format = new TextFormat();
    }

    internal ChartModel4 Owner()
    {
        return owner;
    }

    public GradientWriter Gradient()
    {
        return null;
    }

    /// <summary>
    /// With visibility None this returns Color.Empty rather than the stored color, so callers and
    /// IsEqualTo see no color for hidden labels.
    /// </summary>
    public System.Drawing.Color ForeColor()
    {
        if (visibility == AlignmentKind2.None)
        {
            return System.Drawing.Color.Empty;
        }
        return color;
    }

    public void SetForeColor(System.Drawing.Color value)
    {
        color = value;
    }

    public bool IsShown()
    {
        if (visibility == AlignmentKind2.None)
        {
            return false;
        }
        return true;
    }

    internal TextFormat TextStyle()
    {
        return format;
    }

    /// <summary>
    /// The same TextFormat instance as TextStyle, exposed through the IArrowSettings interface that
    /// IsEqualTo compares on.
    /// </summary>
    public IArrowSettings Format()
    {
        return format;
    }

    public AlignmentKind2 Visibility()
    {
        return visibility;
    }

    public void SetVisibility(AlignmentKind2 value)
    {
        visibility = value;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    /// <summary>
    /// For example, with visibility Automatic the color is always replaced, even when IsEnabled is
    /// false; with visibility None it is never replaced.
    /// </summary>
    internal void ApplyColor(System.Drawing.Color value)
    {
        if (visibility == AlignmentKind2.Automatic || (IsEnabled() && Visibility() != AlignmentKind2.None))
        {
            SetForeColor(value);
        }
    }

    public bool IsEqualTo(AxisLabelOptions other)
    {
        if (IsShown() != other.IsShown())
        {
            return false;
        }
        // Both sides are hidden at this point, so differing color, style or size does not matter.
        if (!IsShown())
        {
            return true;
        }
        if (Visibility() != other.Visibility())
        {
            return false;
        }
        if (Format().ArrowStyle() != other.Format().ArrowStyle())
        {
            return false;
        }
        if (!ForeColor().Equals(other.ForeColor()))
        {
            return false;
        }
        if (Format().ArrowSize() != other.Format().ArrowSize())
        {
            return false;
        }
        return true;
    }
}
