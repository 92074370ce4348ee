/*
 * Exposes a readable and settable label and its rows as a CharacterFormat.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal interface INamedRowTable
{
	[SpecialName]
	string GetLabel();

	[SpecialName]
	void SetLabel(string label);

	[SpecialName]
	CharacterFormat GetRows();
}
