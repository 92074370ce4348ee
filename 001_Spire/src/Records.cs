/// <summary>
/// Two mutable value structs made only of fields. Copying a PackedBuffer copies its Payload
/// reference, so both copies share the same bytes.
/// </summary>
internal struct PackedBuffer {
    internal byte Header;
    internal byte Version;
    internal byte[] Payload;
}

internal struct RecordHeader {
    internal ushort Tag;
    internal ushort Kind;
    internal int Start;
    internal int End;
    internal int Size;
    internal int Count;
    internal int Index;
    internal int Position;
    internal int Limit;
}
