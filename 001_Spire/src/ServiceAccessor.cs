/// <summary>
/// Container record whose two accessors each look up a child record by its type, yielding null when
/// the lookup result isn't that type.
/// </summary>
internal class ServiceAccessor : ContainerRecord
{
    internal ServiceAccessor() : base(61440) { }
    internal BinaryPartStream GetPrimaryService()
    {
        return GetChildRecord(typeof(BinaryPartStream)) as BinaryPartStream;
    }
    internal ColorRecordList GetSecondaryService()
    {
        return GetChildRecord(typeof(ColorRecordList)) as ColorRecordList;
    }
}
