/// <summary>
/// Subclass of PropertyTracker that adds only an internal parameterless constructor.
/// </summary>
internal class ChartSerializerBase : PropertyTracker
{
    internal ChartSerializerBase()
    {
    }
}
