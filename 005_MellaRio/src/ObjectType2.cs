/// <summary>
/// Drawing object kinds, numbered from Group at 0 to Label at 12.
/// </summary>
internal enum ObjectType2
{
	Group,
	Line,
	Rectangle,
	Oval,
	Arc,
	Chart,
	Text,
	Button,
	Picture,
	Polygon,
	CheckBox,
	OptionButton,
	Label
}
