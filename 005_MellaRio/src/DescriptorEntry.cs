/// <summary>
/// Groups three string fields, Name, Description and Category, with no behavior.
/// </summary>
internal class DescriptorEntry
{
    internal string Name;
    internal string Description;
    internal string Category;
}
