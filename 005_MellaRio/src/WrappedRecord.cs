/// <summary>
/// Adds nothing to BaseRecord; passes owner container and value straight through.
/// </summary>
internal class WrappedRecord : BaseRecord
{
	internal WrappedRecord( ContainerRecord owner, object value ) : base( owner, value )
	{
	}
}
