/// <summary>
/// Subclasses write their content through a BiffWriter; ToStream runs that method on a new
/// MemoryStream and returns it.
/// </summary>
internal abstract class StreamWriterBase {
    internal abstract void __n5feceb66ffc86f38d952786c(BiffWriter A_0);
    internal System.IO.MemoryStream ToStream() {
        System.IO.MemoryStream a = new System.IO.MemoryStream();
        BiffWriter b = new BiffWriter(a);
        __n5feceb66ffc86f38d952786c(b);
        return a;
    }
    protected StreamWriterBase() {
    }
}
