/// <summary>
/// Holds one BundleItem alongside five strings, with no logic of its own.
/// </summary>
internal class RecordBundle {
    internal BundleItem Item;
    internal string Text1;
    internal string Text2;
    internal string Text3;
    internal string Text4;
    internal string Text5;
}
