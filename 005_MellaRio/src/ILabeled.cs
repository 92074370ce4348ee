/// <summary>
/// One member, which returns the object's text as a string.
/// </summary>
internal interface ILabeled
{
	string GetText();
}
