internal class SheetReference
{
    internal BorderFormat Owner;
    internal string Name;
}
