/*
 * Fills a caller-supplied dictionary with four entries, each keyed by a string from
 * TextLineFormatCollection.b and holding a DateFormatter2 built from one CalendarData plus a
 * thirteen-entry monthTexts array. RegisterFormats is the only working member: it is static, and
 * the private constructor keeps the class from being instantiated. All four blocks have the same
 * shape and pass the same num to every b call. They differ only in the first block's key and name
 * inputs, and in the third block passing null where the others pass a two-entry eraNames array.
 */
using System.Collections;
using Spire.Presentation.Collections;

/// <summary>
/// Static holder for the registration routine and never instantiated.
/// </summary>
internal class FormatRegistry
{
	/// <summary>
	/// Adds four keyed entries to formats and returns nothing. A null formats fails with a
	/// NullReferenceException at the first Add, after the first block's arrays are already built.
	/// The entries are added one after another, so if a later Add throws, the ones added before it
	/// stay in the dictionary.
	/// </summary>
	public static void RegisterFormats(IDictionary formats)
	{
		// Every call to b in the method receives this same second argument, so changing it affects
		// all four entries at once.
		int num = 4;

		// Each block takes its own local alias of formats. All four aliases refer to the same
		// dictionary, so every entry lands in the caller's object.
		IDictionary dictionary = formats;
		// The key string is what callers use to look up this formatter. With Hashtable or
		// Dictionary, adding a key that is already present throws ArgumentException.
		string key = TextLineFormatCollection.b("medium", num);
		string name = TextLineFormatCollection.b("Medium", num);
		// One-element array, because each formatter here is given exactly one CalendarData, stored
		// at index 0 before the formatter is built.
		CalendarData[] calendars = new CalendarData[1];
		string calendarName = TextLineFormatCollection.b("", num);
		// Seven entries, each obtained from b.
		string[] dayNames = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		// Thirteen slots. The first twelve come from b and the thirteenth is a literal rather than
		// a b result, so code indexing this array sees 13 entries, not 12.
		string[] monthNames = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		// Same thirteen-slot layout as monthNames, with the last slot again a literal.
		string[] genitiveMonthNames = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		// Two entries from b, passed as the last CalendarData argument.
		string[] eraNames = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num)
		};
		// The null arguments occupy the second through fourth CalendarData positions not filled by
		// the arrays above. The same positions are null in all four blocks.
		calendars[0] = new CalendarData(calendarName, dayNames, null, monthNames, genitiveMonthNames, null, null, eraNames);
		// Unlike monthNames, all thirteen entries here come from b, and this array goes to
		// DateFormatter2 rather than CalendarData.
		string[] monthTexts = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		// The formatter receives the name, the one-calendar array, a null third argument and
		// monthTexts. Only then is it stored under key.
		dictionary.Add(key, new DateFormatter2(name, calendars, null, monthTexts));

		// The second block repeats the first block's construction step for step. The only change
		// is that the key and name inputs to b match the other calls.
		IDictionary dictionary2 = formats;
		string key2 = TextLineFormatCollection.b("", num);
		string name2 = TextLineFormatCollection.b("", num);
		CalendarData[] calendars2 = new CalendarData[1];
		string calendarName2 = TextLineFormatCollection.b("", num);
		string[] dayNames2 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		string[] monthNames2 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		string[] genitiveMonthNames2 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		string[] eraNames2 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num)
		};
		// Same argument layout as the first CalendarData, including the two-entry eraNames array
		// in last position.
		calendars2[0] = new CalendarData(calendarName2, dayNames2, null, monthNames2, genitiveMonthNames2, null, null, eraNames2);
		string[] monthTexts2 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		// The second entry is added only after the first Add succeeded.
		dictionary2.Add(key2, new DateFormatter2(name2, calendars2, null, monthTexts2));

		// The third block follows the same pattern but builds no era array.
		IDictionary dictionary3 = formats;
		string key3 = TextLineFormatCollection.b("", num);
		string name3 = TextLineFormatCollection.b("", num);
		CalendarData[] calendars3 = new CalendarData[1];
		string calendarName3 = TextLineFormatCollection.b("", num);
		string[] dayNames3 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		string[] monthNames3 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		string[] genitiveMonthNames3 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		// The last CalendarData argument is null here, where the other three blocks pass a
		// two-entry array. Any code reading that argument must handle null for this entry.
		calendars3[0] = new CalendarData(calendarName3, dayNames3, null, monthNames3, genitiveMonthNames3, null, null, null);
		string[] monthTexts3 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		// Third entry, added after the first two.
		dictionary3.Add(key3, new DateFormatter2(name3, calendars3, null, monthTexts3));

		// The fourth block is identical in layout to the first and second, again with an era
		// array.
		IDictionary dictionary4 = formats;
		string key4 = TextLineFormatCollection.b("", num);
		string name4 = TextLineFormatCollection.b("", num);
		CalendarData[] calendars4 = new CalendarData[1];
		string calendarName4 = TextLineFormatCollection.b("", num);
		string[] dayNames4 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		string[] monthNames4 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		string[] genitiveMonthNames4 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			""
		};
		string[] eraNames4 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num)
		};
		// As in blocks one and two, the last argument is the two-entry eraNames4 array.
		calendars4[0] = new CalendarData(calendarName4, dayNames4, null, monthNames4, genitiveMonthNames4, null, null, eraNames4);
		string[] monthTexts4 = new string[]
		{
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		// Final Add. When it returns, formats holds all four entries plus anything the caller had
		// already put in it.
		dictionary4.Add(key4, new DateFormatter2(name4, calendars4, null, monthTexts4));
	}

	/// <summary>
	/// Private, so outside code can only call the static RegisterFormats and cannot create
	/// instances.
	/// </summary>
	private FormatRegistry()
	{
	}
}
