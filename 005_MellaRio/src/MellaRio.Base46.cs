/*
 * Indexed collection of text style entries with Count, StyleAt, Clear, and AddStyle, which returns
 * an ITextStyleEntry.
 */
using System.Reflection;

[DefaultMember("Item")]
internal interface ITextStyleCollection
{
	int Count
	{
		get;
	}

	[System.Runtime.CompilerServices.SpecialName]
	ITextStyleEntry StyleAt(int index);

	ITextStyleEntry AddStyle(string name, System.Drawing.Font font, System.Drawing.Color color, LockState2 alignment);

	void Clear();
}
