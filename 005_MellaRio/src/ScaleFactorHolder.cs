#region Using Directives


#endregion

/// <summary>
/// Holds the scale factor derived from a height.
/// </summary>
internal class ScaleFactorHolder
{
    /// <summary>
    /// The value divided by the height to get the scale factor
    /// </summary>
    private const int fraction = 1024;

    /// <summary>
    /// The scale factor
    /// </summary>
    private readonly Scaler chartref;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScaleFactorHolder"/> class.
    /// </summary>
    /// <param name="height">The new height.</param>
    public ScaleFactorHolder(int height)
    {
        chartref = new Scaler(fraction / (float)height);
    }

    /// <summary>
    /// Gets the scale factor
    /// </summary>
    public Scaler Scale
    {
        get
        {
            return chartref;
        }
    }
}
