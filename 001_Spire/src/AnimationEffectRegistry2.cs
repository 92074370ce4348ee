/*
 * Fills a caller-supplied non-generic dictionary with four fixed entries, each a string key paired
 * with a DateTimeFormatter built entirely from constant data. Every key, name and most array
 * elements come from AnimationEffectCollection.b, always called with an empty first argument and
 * the shared StringKey value, so this class holds no text of its own. Each formatter takes a name,
 * an array of one or two CultureCalendarInfo objects, a null, and a thirteen-element string array.
 * The entries differ only in which CultureCalendarInfo slots are filled and which are left null.
 * Calling AddAnimationEffects is the file's only job, and the caller owns and keeps the filled
 * dictionary.
 */
using System.Collections;
using Spire.Presentation.Collections;


/// <summary>
/// Holds no state, and its only constructor is private. Only its static method is meant to be used.
/// </summary>
internal class AnimationEffectRegistry2
{
	/// <summary>
	/// Every b call in this file passes this same value as its second argument, so changing it
	/// changes every key and element lookup together rather than one entry at a time.
	/// </summary>
	private const int StringKey = 19;

	/// <summary>
	/// Mutates A_0 in place and returns nothing, so A_0 must be non-null and writable. The four Add
	/// calls run in source order with no guard between them. If one throws, for example because the
	/// dictionary already holds that key from an earlier call on the same instance, the entries
	/// added before it stay in A_0 and the later ones are never added. Because Add is used rather
	/// than the indexer, existing entries are never silently overwritten.
	/// </summary>
	public static void AddAnimationEffects(IDictionary A_0)
	{
		// First entry: the formatter gets one CultureCalendarInfo with eight arguments. These are
		// a name, a seven-element array, a null, three thirteen-element arrays, and two trailing
		// nulls. Each of the three long arrays has twelve b results followed by a literal empty
		// entry, so indexes 0 to 11 come from b and index 12 does not. The formatter's own last
		// argument is a separate thirteen-element array in which all thirteen slots come from b,
		// with no literal empty entry.
		A_0.Add(
			AnimationEffectCollection.b("", StringKey),
			new DateTimeFormatter(
				AnimationEffectCollection.b("", StringKey),
				new CultureCalendarInfo[]
				{
					new CultureCalendarInfo(
						AnimationEffectCollection.b("", StringKey),
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey)
						},
						null,
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						null,
						null)
				},
				null,
				new string[]
				{
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey)
				}));

		// Second entry, the only one whose calendar array holds two CultureCalendarInfo objects.
		// The first fills the name, the seven-element array and one thirteen-element array, leaves
		// the next three slots null, and puts a two-element array in the last slot. The second has
		// the same shape but leaves that last slot null too. Code that reads the calendars must
		// therefore handle both a null and a two-element final argument. It must also not assume
		// index 0 is the only calendar.
		A_0.Add(
			AnimationEffectCollection.b("", StringKey),
			new DateTimeFormatter(
				AnimationEffectCollection.b("", StringKey),
				new CultureCalendarInfo[]
				{
					new CultureCalendarInfo(
						AnimationEffectCollection.b("", StringKey),
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey)
						},
						null,
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						null,
						null,
						null,
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey)
						}),
					new CultureCalendarInfo(
						AnimationEffectCollection.b("", StringKey),
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey)
						},
						null,
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						null,
						null,
						null,
						null)
				},
				null,
				new string[]
				{
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey)
				}));

		// Third entry, shaped like the first but with only two thirteen-element arrays in the
		// calendar. The slot that holds the third long array in the first entry is null here, as
		// are the two slots after it. The formatter-level arguments match the other entries: a
		// name, the calendar array, a null, and a thirteen-element array filled only from b.
		A_0.Add(
			AnimationEffectCollection.b("", StringKey),
			new DateTimeFormatter(
				AnimationEffectCollection.b("", StringKey),
				new CultureCalendarInfo[]
				{
					new CultureCalendarInfo(
						AnimationEffectCollection.b("", StringKey),
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey)
						},
						null,
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						null,
						null,
						null)
				},
				null,
				new string[]
				{
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey)
				}));

		// Fourth and last entry, with the sparsest calendar. Only the name, the seven-element
		// array and a single thirteen-element array are set, and the last four of its eight
		// arguments are null. Compared with the third entry, the second long array is dropped.
		// Anything that consumes these formatters should treat every slot after the first
		// thirteen-element array as possibly null.
		A_0.Add(
			AnimationEffectCollection.b("", StringKey),
			new DateTimeFormatter(
				AnimationEffectCollection.b("", StringKey),
				new CultureCalendarInfo[]
				{
					new CultureCalendarInfo(
						AnimationEffectCollection.b("", StringKey),
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey)
						},
						null,
						new string[]
						{
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							AnimationEffectCollection.b("", StringKey),
							""
						},
						null,
						null,
						null,
						null)
				},
				null,
				new string[]
				{
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey),
					AnimationEffectCollection.b("", StringKey)
				}));
	}

	/// <summary>
	/// The private constructor stops callers outside the class from creating an instance, so the
	/// class is used only through AddAnimationEffects.
	/// </summary>
	private AnimationEffectRegistry2()
	{
	}
}
