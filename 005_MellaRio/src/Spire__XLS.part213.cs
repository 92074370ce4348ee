/// <summary>
/// Orders DataLabel2 objects ascending by their first accessor, breaking ties ascending by ablw and
/// returning 0 when both values match; arguments that are not DataLabel2 fail the cast.
/// </summary>
internal class EntryComparer2 : System.Collections.IComparer
{
	public int Compare(object x, object y)
	{
		DataLabel2 first = (DataLabel2) x;
		DataLabel2 second = (DataLabel2) y;
		if (first.__n3fdba35f04dc8c462986c992() > second.__n3fdba35f04dc8c462986c992())
		{
			return 1;
		}
		if (first.__n3fdba35f04dc8c462986c992() == second.__n3fdba35f04dc8c462986c992())
		{
			if (first.ablw() < second.ablw())
			{
				return -1;
			}
			if (first.ablw() <= second.ablw())
			{
				return 0;
			}
			return 1;
		}
		return -1;
	}
}
