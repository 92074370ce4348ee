/*
 * Disposable text block bound to an IViewStyle surface. It has a settable index and title, two
 * TextAlignmentMode settings, and an ITextStyleCollection of entries.
 */
using System;

internal interface ITextBlock : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IViewStyle Surface();

	[System.Runtime.CompilerServices.SpecialName]
	int Index();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIndex(int value);

	[System.Runtime.CompilerServices.SpecialName]
	string Title();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTitle(string value);

	/// <summary>
	/// Style and Decoration share TextAlignmentMode, as do ITextRange's Underline and
	/// Strikethrough, so the compiler accepts a value meant for either one in both.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	TextAlignmentMode Style();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStyle(TextAlignmentMode value);

	[System.Runtime.CompilerServices.SpecialName]
	TextAlignmentMode Decoration();

	[System.Runtime.CompilerServices.SpecialName]
	void SetDecoration(TextAlignmentMode value);

	[System.Runtime.CompilerServices.SpecialName]
	ITextStyleCollection Entries();
}
