/// <summary>
/// Each constructor sets kvg to Default, to a given ArgumentKind2 or to the source's kvr(). The
/// constructors that take a source BaseField also pass it to kvs, and Enabled reads and writes kvh.
/// </summary>
internal class WrappedSaveOptions : BaseField {
    public WrappedSaveOptions() {
        this.kvg = ArgumentKind2.Default;
    }
    public WrappedSaveOptions(ArgumentKind2 kind) {
        this.kvg = kind;
    }
    internal WrappedSaveOptions(ArgumentKind2 kind, BaseField source) {
        this.kvg = kind;
        this.kvs(source);
    }
    internal WrappedSaveOptions(BaseField source) {
        this.kvg = source.kvr();
        this.kvs(source);
    }
    public bool Enabled {
        get {
            return this.kvh;
        }
        set {
            this.kvh = value;
        }
    }
}
