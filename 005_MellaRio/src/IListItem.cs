/*
 * Describes a tree node with an object Value, a Name, and checked, required and disabled flags.
 * Children gives an IObjectList2 whose entries are IListItem, and Parent leads back up; both are
 * read-only.
 */
using System.Runtime.CompilerServices;

internal interface IListItem
{
	[SpecialName]
	object get_Value();

	[SpecialName]
	void set_Value(object value);

	[SpecialName]
	bool get_IsChecked();

	[SpecialName]
	void set_IsChecked(bool value);

	[SpecialName]
	string get_Name();

	[SpecialName]
	void set_Name(string value);

	[SpecialName]
	bool get_IsRequired();

	[SpecialName]
	void set_IsRequired(bool value);

	[SpecialName]
	bool get_IsDisabled();

	[SpecialName]
	void set_IsDisabled(bool value);

	[SpecialName]
	IObjectList2 get_Children();

	[SpecialName]
	IListItem get_Parent();
}
