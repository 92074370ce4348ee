/// <summary>
/// Holds two independent mutable flags, both true after construction.
/// </summary>
internal class RangeOptions
{
    internal bool PrimaryEnabled = true;
    internal bool SecondaryEnabled = true;

    internal RangeOptions()
    {

    }
}
