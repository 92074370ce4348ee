/// <summary>
/// Orders SortableRecord items by the low 14 bits of their order key.
/// </summary>
internal class RecordOrderComparer : System.Collections.IComparer
{
	int System.Collections.IComparer.Compare(object x, object y)
	{
		int num = ((SortableRecord)x).GetOrderKey() & 0x3FFF;
		int num2 = ((SortableRecord)y).GetOrderKey() & 0x3FFF;
		return num - num2;
	}
}
