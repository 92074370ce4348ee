/// <summary>
/// Integer tag constants whose values equal the numbers in their names.
/// </summary>
internal class RecordTags {
	internal const int Tag1 = 1;
	internal const int Tag2 = 2;
	internal const int Tag3 = 3;
	internal const int Tag4 = 4;
	internal const int Tag5 = 5;
	internal const int Tag9 = 9;
	internal const int Tag15 = 15;
	internal const int Tag17 = 17;
}
