/// <summary>
/// Adds no members and passes all four arguments to ValueRecordBase.
/// </summary>
internal class RecordWrapper : ValueRecordBase
{
	internal RecordWrapper(ContainerContext A_0, object A_1, SourceRef A_2, int A_3) : base(A_0, A_1, A_2, A_3)
	{
	}
}
