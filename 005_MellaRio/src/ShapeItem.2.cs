/// <summary>
/// NameRecord subclass whose constructor forwards its four arguments unchanged.
/// </summary>
internal class ShapeItem : NameRecord
{
	#region Constructors
	internal ShapeItem ( ExcelObjectFactory A_0, object A_1, ExternNameEntry A_2, int A_3 )
		: base ( A_0, A_1, A_2, A_3 )
	{

	}
	#endregion
}
