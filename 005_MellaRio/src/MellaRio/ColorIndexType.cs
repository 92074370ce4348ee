namespace MellaRio
{
    /// <summary>
    /// Implicit values: Automatic is 0, None is 1; reordering changes them.
    /// </summary>
    internal enum ColorIndexType
    {
        /// <summary>
        /// Automatic color.
        /// </summary>
        Automatic,

        /// <summary>
        /// No color.
        /// </summary>
        None

    }
}
