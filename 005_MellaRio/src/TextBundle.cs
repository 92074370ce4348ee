/// <summary>
/// Groups three mutable string fields with no behavior; each is null until assigned.
/// </summary>
internal class TextBundle
{

	internal string FirstText;
	internal string SecondText;
	internal string ThirdText;

}
