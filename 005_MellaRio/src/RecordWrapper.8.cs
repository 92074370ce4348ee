/// <summary>
/// Adds no members; its constructor passes the container and record unchanged to RecordWrapperBase.
/// </summary>
internal class RecordWrapper : RecordWrapperBase
{
    internal RecordWrapper(RecordContainer container, object record) : base(container, record)
    {
    }
}
