internal class NamedReference
{
    internal string Label;
    internal string Address;
    internal WorkbookContext Range;
    internal string Prefix;
    internal string Suffix;
}
