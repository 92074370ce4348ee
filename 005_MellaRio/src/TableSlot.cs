/// <summary>
/// Pairs a name with a ColorValue, and CopyFrom copies into the existing ColorValue.
/// </summary>
internal class TableSlot
{
	internal string name;

	internal ColorValue table;

	internal TableSlot(string slotName)
	{
		name = slotName;
		table = new ColorValue(true);
	}

	internal void CopyFrom(TableSlot source)
	{
		name = source.name;
		table.CopyFrom(source.table);
	}
}
