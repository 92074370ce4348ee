///<summary>
///
///Class FillSettings
///
///</summary>
internal class FillSettings
{
    /// <summary>
    /// Field Amount
    /// </summary>
    internal double Amount;

    /// <summary>
    /// Field Level
    /// </summary>
    internal int Level = 1;

    /// <summary>
    /// Field Mode
    /// </summary>
    internal PrintMode Mode = PrintMode.Default;

    /// <summary>
    /// Field Source
    /// </summary>
    internal FillKind2 Source;
}
