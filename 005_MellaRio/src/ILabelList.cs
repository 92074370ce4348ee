/*
 * Members for a counted list that builds labels from text, font, color and style, returns them by
 * index, and clears.
 */
using System.Drawing;
using System.Reflection;

[DefaultMember("Item")]
internal interface ILabelList
{
	int Count { get; }

	TextLabel GetItem(int index);

	TextLabel Add(string text, Font font, Color color, LabelStyle style);

	void Clear();
}
