/*
 * Pairs a name with an untyped ArrayList of items, and both are set during construction.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class NamedItemList
{

	internal ArrayList Items;

	internal string Name;

	internal NamedItemList()
	{
		int num = 0;
		this.Items = new ArrayList();
		this.Name = RecordTableEnumerator.b("", num);
	}
}
