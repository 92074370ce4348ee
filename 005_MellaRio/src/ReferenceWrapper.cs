/// <summary>
/// Adds nothing beyond ExternNameList and passes both constructor arguments to its base.
/// </summary>
internal class ReferenceWrapper : ExternNameList
{
	internal ReferenceWrapper(ExcelObjectFactory A_0, object A_1)
		: base(A_0, A_1)
	{
	}
}
