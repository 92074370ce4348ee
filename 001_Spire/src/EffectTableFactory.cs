/*
 * Fills a caller-supplied dictionary with six date-time formatter entries, each keyed by a string
 * and built from strings returned by AnimationEffectCollection.b; the second and sixth entries
 * also carry two era names.
 */
using System.Collections;
using Spire.Presentation.Collections;

internal class EffectTableFactory
{
	private const int TextKey = 8;

	public static void PopulateEffects(IDictionary effects)
	{
		AddEntry(effects, false);
		AddEntry(effects, true);
		AddEntry(effects, false);
		AddEntry(effects, false);
		AddEntry(effects, false);
		AddEntry(effects, true);
	}

	private static void AddEntry(IDictionary effects, bool withEraNames)
	{
		string key = Text();
		string name = Text();
		CultureCalendarInfo[] calendars = new CultureCalendarInfo[1];
		string calendarName = Text();
		string[] dayNames = Texts(7, false);
		// Month arrays have 13 slots, but Texts fetches only 12 values for them and sets the last
		// slot to a literal.
		string[] monthNames = Texts(13, true);
		string[] genitiveMonthNames = Texts(13, true);
		// Without era names, the calendar gets null.
		string[] eraNames = withEraNames ? Texts(2, false) : null;
		calendars[0] = new CultureCalendarInfo(calendarName, dayNames, null, monthNames, genitiveMonthNames, null, null, eraNames);
		string[] formatValues = Texts(13, false);
		// IDictionary.Add throws on a duplicate key, so population stops partway if a key is
		// already present.
		effects.Add(key, new DateTimeFormatter(name, calendars, null, formatValues));
	}

	private static string[] Texts(int count, bool lastEmpty)
	{
		string[] values = new string[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = (lastEmpty && i == count - 1) ? "" : Text();
		}
		return values;
	}

	private static string Text()
	{
		return AnimationEffectCollection.b("", TextKey);
	}

	private EffectTableFactory()
	{
	}
}
