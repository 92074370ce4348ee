/// <summary>
/// Adds no members; all four constructor arguments pass unchanged to ContextualRecordBase.
/// </summary>
internal class ValueReferenceRecord : ContextualRecordBase
{
	internal ValueReferenceRecord(ParentContainer A_0, object A_1, ItemDescriptor A_2, int A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}
}
