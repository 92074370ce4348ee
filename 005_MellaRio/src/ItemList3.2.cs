/*
 * A typed list of CellStyle3 over CollectionBase's InnerList, plus a separate Items ArrayList and
 * Title and Prefix strings. The constructor sets Prefix from RecordTableEnumerator.b with key 2.
 */
using System.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Serialization;
using MellaRio.Core.Spreadsheet.PivotTables.Fields;
using MellaRio.Core.Spreadsheet.PivotTables.Serialization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Charts.TextFormat;
using MellaRio.Shapes;

internal class ItemList3: CollectionBase
{
	internal ArrayList Items;

	internal string Title;

	internal string Prefix;
	
	internal ItemList3()
	{
		int stringKey = 2;
		Items = new ArrayList();
		Prefix = RecordTableEnumerator.b("", stringKey);
	}

	/// <summary>
	/// The indexer and Add both use InnerList, not Items, so the two lists are independent.
	/// </summary>
	public  CellStyle3 this[int index]
	{
		get
		{
			return (CellStyle3)InnerList[index];
		}
	}
	
	
	internal  int Add(CellStyle3 style)
	{
		InnerList.Add(style);
		return InnerList.Count - 1;
	}
}
