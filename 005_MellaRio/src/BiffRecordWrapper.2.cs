internal class BiffRecordWrapper : CellFormatCollection
{
    internal BiffRecordWrapper(ApplicationImpl application, object parent) : base(application, parent)
    {
    }
}
