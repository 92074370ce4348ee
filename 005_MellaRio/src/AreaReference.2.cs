/// <summary>
/// Stores the first and last index of an area reference as bytes and passes the flag sets to
/// ReferenceTokenBase. The three constructors differ only in whether no start and end flags, single
/// flag sets, or flag arrays are forwarded. FirstIndex and LastIndex are exposed as ints from 0 to
/// 255, and IsAbsolute is always false.
/// </summary>
internal class AreaReference
: ReferenceTokenBase {
    private byte firstIndex;
    private byte lastIndex;

    public AreaReference(FlagSet flags, byte first, byte last)
        : base(flags) {
        this.firstIndex = first;
        this.lastIndex = last;
    }

    public AreaReference(FlagSet flags, FlagSet startFlags, FlagSet endFlags, byte first, byte last)
        : base(flags, startFlags, endFlags) {
        this.firstIndex = first;
        this.lastIndex = last;
    }

    public AreaReference(FlagSet flags, FlagSet[] startFlags, FlagSet[] endFlags, byte first, byte last)
        : base(flags, startFlags, endFlags) {
        this.firstIndex = first;
        this.lastIndex = last;
    }

    public override int LastIndex {
        get { return this.lastIndex & 255; }
    }

    public override int FirstIndex {
        get { return this.firstIndex & 255; }
    }

    public override bool IsAbsolute {
        get { return false; }
    }
}
