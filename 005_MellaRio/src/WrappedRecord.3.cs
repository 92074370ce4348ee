/// <summary>
/// Builds a base record from a parent container cast to RecordContainer, plus a second container
/// object.
/// </summary>
internal class WrappedRecord: BaseRecord
{
    internal WrappedRecord(ParentContainer obj, object container):
        base((RecordContainer)obj, container)
    {
    }
}
