/// <summary>
/// Holds two byte tags on a chunk node, passes scope links to the base constructor, returns each
/// tag as an int from 0 to 255, and never reports itself as extended.
/// </summary>
internal class ByteTaggedNode : ChunkNode {
    public ByteTaggedNode(PrintScope scope, byte firstByte, byte secondByte) : base(scope) {
        ajrv = firstByte;
        ajrw = secondByte;
    }
    public ByteTaggedNode(PrintScope scope, PrintScope previous, PrintScope next, byte firstByte, byte secondByte) : base(scope, previous, next) {
        ajrv = firstByte;
        ajrw = secondByte;
    }
    public ByteTaggedNode(PrintScope scope, PrintScope[] previous, PrintScope[] next, byte firstByte, byte secondByte) : base(scope, previous, next) {
        ajrv = firstByte;
        ajrw = secondByte;
    }
    public override int SecondByte() {
        // The byte is already unsigned, so masking with 255 keeps it unchanged, e.g. 200 returns
        // 200.
        return ajrw & 255;
    }
    public override int FirstByte() {
        return ajrv & 255;
    }
    public override bool IsExtended() {
        return false;
    }
}
