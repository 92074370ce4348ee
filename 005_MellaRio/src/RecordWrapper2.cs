/// <summary>
/// Adds nothing to RecordBase3 and passes both constructor arguments straight through.
/// </summary>
internal class RecordWrapper2 : RecordBase3
{
	internal RecordWrapper2(ContainerContext A_0, object A_1)
		: base(A_0, A_1)
	{
	}
}
