// A category entry of a chart of the renderer's chart model: its value, text, number format and whether that format
// is linked to the source, and the entries below it in a multi-level category. Written from its callers: each value is
// kept in a field, read by its getter and written by its setter under the names the callers use.
internal partial class ChartDataPoint2
{
    private string _formatCode;
    private string _numberFormat;
    private string _text;
    private bool _blank;
    private bool _formatLinked;
    private bool _linkedToSource;
    private bool _sourceLinked;
    private bool _showValue;
    private bool ___n4b227777d4dd1fc61c6f884f;
    private bool ___n4e07408562bedb8b60ce05c1;
    private object ___n5feceb66ffc86f38d952786c;
    private bool ___n6b86b273ff34fce19d6b804e;
    private string ___nd4735e3a265e16eee03f5971;

    internal string GetFormatCode() => _formatCode;
    internal object GetIndex() => default;
    internal string GetNumberFormat() => _numberFormat;
    internal string GetText() => _text;
    // The entry's value, which its callers also read under its hash name.
    internal object GetValue() => ___n5feceb66ffc86f38d952786c;
    internal bool HasText() => default;
    internal bool IsBlank() => _blank;
    internal bool IsFormatLinked() => _formatLinked;
    internal bool IsLinkedToSource() => _linkedToSource;
    internal bool IsSourceLinked() => _sourceLinked;
    internal bool ShowValue() => _showValue;
    internal bool __n4b227777d4dd1fc61c6f884f() => ___n4b227777d4dd1fc61c6f884f;
    internal bool __n4e07408562bedb8b60ce05c1() => ___n4e07408562bedb8b60ce05c1;
    internal object __n5feceb66ffc86f38d952786c() => ___n5feceb66ffc86f38d952786c;
    internal object __n5feceb66ffc86f38d952786c(string a0) => ___n5feceb66ffc86f38d952786c = a0;
    internal bool __n6b86b273ff34fce19d6b804e() => ___n6b86b273ff34fce19d6b804e;
    internal bool __n6b86b273ff34fce19d6b804e(bool a0) => ___n6b86b273ff34fce19d6b804e = a0;
    internal string __nd4735e3a265e16eee03f5971() => ___nd4735e3a265e16eee03f5971;
}
