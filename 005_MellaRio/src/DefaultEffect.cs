/// <summary>
/// Holds sixteen string fields, Value1 through Value16, with no behavior of its own; the empty
/// constructor leaves every field null until a caller assigns it.
/// </summary>
internal class DefaultEffect
{
	internal string Value1;

	internal string Value2;

	internal string Value3;

	internal string Value4;

	internal string Value5;

	internal string Value6;

	internal string Value7;

	internal string Value8;

	internal string Value9;

	internal string Value10;

	internal string Value11;

	internal string Value12;

	internal string Value13;

	internal string Value14;

	internal string Value15;

	internal string Value16;

	public DefaultEffect()
	{
	}
}
