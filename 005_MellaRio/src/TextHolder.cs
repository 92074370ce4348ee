internal partial class TextHolder
{
	/// <summary>
	/// Six string fields without initializers, so each starts as null.
	/// </summary>
	internal string TextOne;

	internal string TextTwo;

	internal string TextThree;

	internal string TextFour;

	internal string TextFive;

	internal string TextSix;
}
