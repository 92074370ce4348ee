/// <summary>
/// Record of kind 0xF130: the empty constructor stamps dxc with it, GetKind returns it, and two
/// properties cast what ᜀ returns for 0xF139 and 0xF12A.
/// </summary>
internal class CompositeRecord : RecordBase2
{ 
    internal const int RecordType = 0xF130;

    internal CompositeRecord() : base() {
        dxc = RecordType;
    }
    /// <summary>
    /// Here dxc is left as the base constructor sets it; only the empty constructor stamps it.
    /// </summary>
    internal CompositeRecord(
     object context, int version, int instance, int length, byte[] data) : base(context, version, instance, length, data) { }

    internal override int GetKind() {
        return RecordType;
    }

    public cwc FirstChild => (cwc)ᜀ(0xF139);

    public ctk SecondChild => (ctk)ᜀ(0xF12A);
}
