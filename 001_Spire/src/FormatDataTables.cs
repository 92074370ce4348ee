/*
 * Fills a caller-supplied non-generic dictionary with six DateFormatter2 values, each keyed by a
 * string from TextLineFormatCollection.b. Every string in these tables comes from that helper,
 * called with the same literal and the number 6, except the empty strings that close some
 * thirteen-slot arrays. Each value bundles a string, a one-element CalendarData array, a null and
 * a thirteen-string array. The CalendarData inside holds a name string, a seven-string array, two
 * thirteen-slot arrays and, in two of the six entries, an extra two-string array. No state is kept
 * between calls, and PopulateEntries writes only into the dictionary it is given.
 */
using System.Collections;
using Spire.Presentation.Collections;

/// <summary>
/// Holds only a static method and a private constructor, so it is never instantiated; callers reach
/// its data by calling PopulateEntries.
/// </summary>
internal class FormatDataTables
{
	/// <summary>
	/// Builds six DateFormatter2 objects and adds them to A_0 in a fixed order, returning nothing.
	/// A_0 must be non-null and accept new entries. A null A_0 fails at the first Add, after the
	/// first entry's arrays are already built. Under the IDictionary contract, a read-only or
	/// fixed-size dictionary, or a key it already holds, makes Add throw. Because the six Adds run
	/// one after another, an exception partway leaves the earlier entries in A_0 and skips the
	/// rest.
	/// </summary>
	public static void PopulateEntries(IDictionary A_0)
	{
		// Passed as the second argument to every b call in this method and never reassigned.
		// Changing it changes every key and string produced below at once, so all entries keep
		// resolving through the same argument pair.
		int row = 6;
		// Each of the six blocks copies A_0 into its own local before calling Add. All six locals
		// refer to the same dictionary, so every entry lands in the caller's object, not in a
		// copy.
		IDictionary src = A_0;
		// The dictionary key for the first entry. It comes from a separate b call from the
		// constructor's first argument on the next line, even though both calls receive the same
		// arguments.
		string str = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// First constructor argument of DateFormatter2, obtained independently of the key above.
		string @try = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// A single CalendarData per entry. Its arguments in order are: a name string; seven
		// strings; null; two arrays of twelve b strings each closed by a literal empty string,
		// thirteen slots in all; two nulls; and a final argument that is null here. The empty
		// final slot is a literal, not a b result, so it stays empty whatever row holds.
		CalendarData[] val = new CalendarData[]
		{
			new CalendarData(TextLineFormatCollection.b("⤘Ⴕ〪", row), new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			}, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, null, null, null)
		};
		// Thirteen slots are filled one by one by index, 0 through 12, so none is left null.
		// Unlike the CalendarData arrays above, the last slot here also comes from b rather than
		// from an empty literal.
		string[] array = new string[13];
		array[0] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[1] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[2] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[3] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[4] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[5] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[6] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[7] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[8] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[9] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[10] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[11] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array[12] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// Adds the first entry; the DateFormatter2's third argument is null in this entry and in
		// all five that follow. Add runs only after the key, the formatter and all of its arrays
		// are fully built, so a failure in any b call leaves A_0 untouched for this entry.
		src.Add(str, new DateFormatter2(@try, val, null, array));
		// Second entry, built the same way as the first except for the last CalendarData argument.
		IDictionary src2 = A_0;
		string str2 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		string @try2 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// Here the CalendarData's last argument is a two-string array instead of null. This second
		// entry and the sixth are the only two of the six that supply it.
		CalendarData[] val2 = new CalendarData[]
		{
			new CalendarData(TextLineFormatCollection.b("⤘Ⴕ〪", row), new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			}, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, null, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			})
		};
		// Thirteen strings again, every index assigned, matching the layout of the first entry's
		// array.
		string[] array2 = new string[13];
		array2[0] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[1] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[2] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[3] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[4] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[5] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[6] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[7] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[8] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[9] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[10] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[11] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array2[12] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// Second Add. A key equal to one already in A_0, including the first entry's key, would
		// throw here and leave only the first entry added.
		src2.Add(str2, new DateFormatter2(@try2, val2, null, array2));
		// Third entry, identical in shape to the first: its CalendarData ends with three nulls.
		IDictionary src3 = A_0;
		string str3 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		string @try3 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		CalendarData[] val3 = new CalendarData[]
		{
			new CalendarData(TextLineFormatCollection.b("⤘Ⴕ〪", row), new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			}, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, null, null, null)
		};
		// Thirteen b strings filled by index, as in the earlier entries.
		string[] array3 = new string[13];
		array3[0] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[1] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[2] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[3] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[4] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[5] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[6] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[7] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[8] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[9] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[10] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[11] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array3[12] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// Third Add; earlier entries stay in A_0 even if this one throws.
		src3.Add(str3, new DateFormatter2(@try3, val3, null, array3));
		// Fourth entry, again shaped like the first, with no trailing two-string array.
		IDictionary src4 = A_0;
		string str4 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		string @try4 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		CalendarData[] val4 = new CalendarData[]
		{
			new CalendarData(TextLineFormatCollection.b("⤘Ⴕ〪", row), new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			}, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, null, null, null)
		};
		string[] array4 = new string[13];
		array4[0] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[1] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[2] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[3] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[4] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[5] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[6] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[7] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[8] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[9] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[10] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[11] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array4[12] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// Fourth Add into the same caller dictionary.
		src4.Add(str4, new DateFormatter2(@try4, val4, null, array4));
		// Fifth entry, shaped like the first, third and fourth.
		IDictionary src5 = A_0;
		string str5 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		string @try5 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		CalendarData[] val5 = new CalendarData[]
		{
			new CalendarData(TextLineFormatCollection.b("⤘Ⴕ〪", row), new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			}, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, null, null, null)
		};
		string[] array5 = new string[13];
		array5[0] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[1] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[2] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[3] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[4] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[5] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[6] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[7] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[8] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[9] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[10] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[11] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array5[12] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// Fifth Add; one more block follows.
		src5.Add(str5, new DateFormatter2(@try5, val5, null, array5));
		// Sixth and last entry, shaped like the second.
		IDictionary src6 = A_0;
		string str6 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		string @try6 = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// As in the second entry, the final CalendarData argument is a two-string array rather
		// than null.
		CalendarData[] val6 = new CalendarData[]
		{
			new CalendarData(TextLineFormatCollection.b("⤘Ⴕ〪", row), new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			}, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				""
			}, null, null, new string[]
			{
				TextLineFormatCollection.b("⤘Ⴕ〪", row),
				TextLineFormatCollection.b("⤘Ⴕ〪", row)
			})
		};
		// The sixth entry's thirteen strings, all slots assigned.
		string[] array6 = new string[13];
		array6[0] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[1] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[2] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[3] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[4] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[5] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[6] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[7] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[8] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[9] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[10] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[11] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		array6[12] = TextLineFormatCollection.b("⤘Ⴕ〪", row);
		// Final Add. When every call succeeds, A_0 holds six more entries than before, added in
		// block order from first to sixth.
		src6.Add(str6, new DateFormatter2(@try6, val6, null, array6));
	}

	/// <summary>
	/// The private, empty constructor keeps code outside this class from creating instances,
	/// leaving PopulateEntries as the only member to use.
	/// </summary>
	private FormatDataTables()
	{
	}
}
