internal partial class SheetRenderer
{
    /// <summary>
    /// Returns the indexes into entry.qmx.aqoe of items whose Value matches. DateTime values are
    /// tested against period according to the kind in aqol.dss, and int or double values are tested
    /// against a numeric condition read from criteria; items of any other type are never included.
    /// </summary>
    private System.Collections.ArrayList CollectMatchingIndexes(int period, CellEntry3 entry, CellReference2 criteria)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int num = 0; num < entry.qmx.aqoe.Count; num++)
		{
			PendingWriteState details = (PendingWriteState)entry.qmx.aqoe[num];
			if (details.Value is System.DateTime)
			{
				System.DateTime dateTime = (System.DateTime)details.Value;
				SheetProtection kind = entry.qmx.aqol.dss;
				bool matched = false;
				// const_6 splits the year into quarters, so period 2 matches months 4 through 6
				// and any period outside 1 to 4 matches nothing.
				if (kind == SheetProtection.const_6)
				{
					switch (period)
					{
					case 1:
						matched = dateTime.Month >= 1 && dateTime.Month <= 3;
						break;
					case 2:
						matched = dateTime.Month >= 4 && dateTime.Month <= 6;
						break;
					case 3:
						matched = dateTime.Month >= 7 && dateTime.Month <= 9;
						break;
					case 4:
						matched = dateTime.Month >= 10 && dateTime.Month <= 12;
						break;
					}
				}
				else if (kind == SheetProtection.const_5)
				{
					matched = period >= 1 && period <= 12 && dateTime.Month == period;
				}
				else if (kind == SheetProtection.const_7)
				{
					// Here and in the branches below, period 0 and the last index of aqol.dst
					// never match. The year is parsed from the first four characters of the
					// criteria text.
					if (period != 0 && period != entry.qmx.aqol.dst.Count - 1)
					{
						string text = (string)criteria.ogh();
						int year = CodeTranslator.anin(text.Substring(0, 4));
						matched = dateTime.Year == year;
					}
				}
				else if (kind == SheetProtection.const_4)
				{
					// Day of year is computed in the leap year 2000, so February 29 gives 60 and
					// March 1 gives 61 whatever the item's own year.
					matched = period != 0 && period != entry.qmx.aqol.dst.Count - 1 && period == new System.DateTime(2000, dateTime.Month, dateTime.Day).DayOfYear;
				}
				else if (kind == SheetProtection.const_3)
				{
					// Period counts from one, so period 1 matches hour 0.
					matched = period != 0 && period != entry.qmx.aqol.dst.Count - 1 && dateTime.Hour == period - 1;
				}
				else if (kind == SheetProtection.const_2)
				{
					matched = period != 0 && period != entry.qmx.aqol.dst.Count - 1 && dateTime.Minute == period - 1;
				}
				else if (kind == SheetProtection.const_1)
				{
					matched = period != 0 && period != entry.qmx.aqol.dst.Count - 1 && dateTime.Second == period - 1;
				}
				if (matched)
				{
					arrayList.Add(num);
				}
			}
			else if (details.Value is int || details.Value is double)
			{
				double value = 0.0;
				if (details.Value is int)
				{
					value = (int)details.Value;
				}
				else
				{
					value = (double)details.Value;
				}
				// Criteria text containing '<' drops its first character and matches values
				// strictly below the rest, so "<10" matches 9.5 but not 10.
				if (criteria.ogh().ToString().IndexOf('<') != -1)
				{
					double upper = CodeTranslator.anim(criteria.ogh().ToString().Substring(1));
					if (value < upper)
					{
						arrayList.Add(num);
					}
				}
				else if (criteria.ogh().ToString().IndexOf('-') != -1)
				{
					// The search for '-' starts at index 1, so in "-5-3" the leading minus stays
					// with the low bound; "5-10" matches 5 through 10 inclusive.
					int separator = criteria.ogh().ToString().IndexOf('-', 1);
					double low = CodeTranslator.anim(criteria.ogh().ToString().Substring(0, separator));
					double high = CodeTranslator.anim(criteria.ogh().ToString().Substring(separator + 1));
					if (value >= low && value <= high)
					{
						arrayList.Add(num);
					}
				}
				else
				{
					// Text with neither '<' nor '-' also drops its first character but matches
					// values strictly above the rest, so ">3" matches 3.1 but not 3.
					double lower = CodeTranslator.anim(criteria.ogh().ToString().Substring(1));
					if (value > lower)
					{
						arrayList.Add(num);
					}
				}
			}
		}
		return arrayList;
	}
}
