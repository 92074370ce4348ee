/// <summary>
/// A record fixed to element id 1018. The parameterless constructor sets ber and calls the
/// odd-named method with 15, while the other constructor forwards everything to RecordBase.
/// </summary>
internal class FixedIdentifierRecord : RecordBase {
    internal const int ElementId = 1018;

    internal FixedIdentifierRecord() {
        ber = ElementId;
        __n4e07408562bedb8b60ce05c1((short)15);
    }

    internal FixedIdentifierRecord(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data) {
    }

    internal override int __n5feceb66ffc86f38d952786c() {
        return ElementId;
    }
}
