/// <summary>
/// Mutable holder of five values: three strings, a link target and extra data. Each is exposed
/// through a plain get/set property with no checks, and the empty constructor leaves every field at
/// its default until assigned.
/// </summary>
internal class SourceDescriptor {
    private string label;

    private string caption;

    private string reference;

    private LinkTarget target;

    private ExtraData extra;

    /// <summary>
    /// Setters store whatever they are given, including null.
    /// </summary>
    internal string Label {
        get {
            return this.label;
        }
        set {
            this.label = value;
        }
    }

    internal string Caption {
        get {
            return this.caption;
        }
        set {
            this.caption = value;
        }
    }

    internal string Reference {
        get {
            return this.reference;
        }
        set {
            this.reference = value;
        }
    }

    internal LinkTarget Target {
        get {
            return this.target;
        }
        set {
            this.target = value;
        }
    }

    internal ExtraData Extra {
        get {
            return this.extra;
        }
        set {
            this.extra = value;
        }
    }

    public SourceDescriptor() {
    }
}
