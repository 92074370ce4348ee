// ChildRecord2: the container record (type 5003) that a ContainerRecord3 (type 5002) holds as its child; its own
// children are the effect records of a sequence (SequenceTrack adds to and walks them).
internal class ChildRecord2 : RecordBase
{
    internal const int ContainerTypeId = 5003;

    internal ChildRecord2()
    {
        RecordType = ContainerTypeId;
        __n4e07408562bedb8b60ce05c1((short)15);
    }

    internal ChildRecord2(object owner, int recordType, int offset, int length, byte[] data)
        : base(owner, recordType, offset, length, data)
    {
    }

    internal override int GetRecordType()
    {
        return ContainerTypeId;
    }
}
