/// <summary>
/// Pairs a condition value with a color, which callers can read or change only through the
/// IColorConditionValue interface.
/// </summary>
internal class ColorConditionValue : ConditionValue, MellaRio.Core.IColorConditionValue
{
    private System.Drawing.Color formatColor;

    System.Drawing.Color MellaRio.Core.IColorConditionValue.FormatColor
    {
        get { return formatColor; }
        set { formatColor = value; }
    }

    public ColorConditionValue(MellaRio.ConditionValueType type, string value, System.Drawing.Color color) : base(type, value)
    {
        formatColor = color;
    }

    /// <summary>
    /// Leaves formatColor at its default, Color.Empty, until the interface setter assigns one.
    /// </summary>
    internal ColorConditionValue()
    {
    }
}
