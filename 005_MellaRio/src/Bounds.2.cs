internal partial class Bounds
{
    /// <summary>
    /// All six fields are readonly and set only in the constructor, so a Bounds never changes once
    /// built.
    /// </summary>
    private readonly int offset;
    private readonly int length;
    private readonly int minimum;
    private readonly int maximum;
    private readonly bool isEnabled;
    private readonly bool isVisible;

    /// <summary>
    /// Parameters run minimum, maximum, offset, length, unlike the field order; nothing is checked
    /// or clamped, so offset may fall outside minimum to maximum.
    /// </summary>
    internal Bounds(int minimum, int maximum, int offset, int length, bool isEnabled, bool isVisible)
    {
        this.minimum = minimum;
        this.maximum = maximum;
        this.offset = offset;
        this.length = length;
        this.isEnabled = isEnabled;
        this.isVisible = isVisible;
    }

    public int Minimum()
    {
        return this.minimum;
    }

    public int Maximum()
    {
        return this.maximum;
    }

    public int Offset()
    {
        return this.offset;
    }

    public int Length()
    {
        return this.length;
    }

    /// <summary>
    /// Returns the flag as passed in, independent of IsVisible and the numeric values.
    /// </summary>
    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    public bool IsVisible()
    {
        return this.isVisible;
    }
}
