/// <summary>
/// Plain holder of fifteen string fields and one ExtraInfo reference, with no behaviour; ExtraInfo
/// is declared between the fourteenth and fifteenth strings.
/// </summary>
internal class TextRecordFields
{
	internal string FirstText;

	internal string SecondText;

	internal string ThirdText;

	internal string FourthText;

	internal string FifthText;

	internal string SixthText;

	internal string SeventhText;

	internal string EighthText;

	internal string NinthText;

	internal string TenthText;

	internal string EleventhText;

	internal string TwelfthText;

	internal string ThirteenthText;

	internal string FourteenthText;

	internal ExtraInfo ExtraInfo;

	internal string FifteenthText;
}
