/*
 * Registers one date formatter in a caller-supplied dictionary: string tables are fetched by index
 * from Utils.EverythingUnionMethod0012, grouped into a single CalendarData, and that calendar plus
 * a further 13-entry table are passed to a DateFormatter2 stored under a looked-up key. The class
 * holds no state, and its private constructor leaves PopulateFormats as the only entry point.
 */
using System.Collections;
using Spire.Presentation.Collections;

internal class FormatTableBuilder2
{
	/// <summary>
	/// Calling this twice on the same dictionary adds the same key again, and IDictionary.Add
	/// throws ArgumentException when the key already exists, so call it once per dictionary.
	/// </summary>
	public static void PopulateFormats(IDictionary styles)
	{
		string[] source2 = new string[7]
		{
			Utils.EverythingUnionMethod0012(542), Utils.EverythingUnionMethod0012(570), Utils.EverythingUnionMethod0012(579), Utils.EverythingUnionMethod0012(587), Utils.EverythingUnionMethod0012(591), Utils.EverythingUnionMethod0012(596), Utils.EverythingUnionMethod0012(601)
		};
		// This 13-entry table and array2 share their first three entries and both end with an
		// empty string; only entries 3 through 11 differ.
		string[] array = new string[13]
		{
			Utils.EverythingUnionMethod0012(814), Utils.EverythingUnionMethod0012(569), Utils.EverythingUnionMethod0012(4), Utils.EverythingUnionMethod0012(606), Utils.EverythingUnionMethod0012(610), Utils.EverythingUnionMethod0012(590), Utils.EverythingUnionMethod0012(589), Utils.EverythingUnionMethod0012(623), Utils.EverythingUnionMethod0012(531), Utils.EverythingUnionMethod0012(633),
			Utils.EverythingUnionMethod0012(639), Utils.EverythingUnionMethod0012(561), ""
		};
		string[] array2 = new string[13]
		{
			Utils.EverythingUnionMethod0012(814), Utils.EverythingUnionMethod0012(569), Utils.EverythingUnionMethod0012(4), Utils.EverythingUnionMethod0012(644), Utils.EverythingUnionMethod0012(649), Utils.EverythingUnionMethod0012(638), Utils.EverythingUnionMethod0012(637), Utils.EverythingUnionMethod0012(656), Utils.EverythingUnionMethod0012(622), Utils.EverythingUnionMethod0012(660),
			Utils.EverythingUnionMethod0012(667), Utils.EverythingUnionMethod0012(612), ""
		};
		string[] source3 = new string[2]
		{
			Utils.EverythingUnionMethod0012(608), Utils.EverythingUnionMethod0012(672)
		};
		// The null arguments leave the second, sixth and seventh constructor slots unset.
		CalendarData item = new CalendarData(Utils.EverythingUnionMethod0012(677), source2, null, array, array2, null, null, source3);
		CalendarData[] source4 = new CalendarData[1]
		{
			item
		};
		string[] array3 = new string[13]
		{
			Utils.EverythingUnionMethod0012(769), Utils.EverythingUnionMethod0012(4), Utils.EverythingUnionMethod0012(530), Utils.EverythingUnionMethod0012(494), Utils.EverythingUnionMethod0012(499), Utils.EverythingUnionMethod0012(504), Utils.EverythingUnionMethod0012(508), Utils.EverythingUnionMethod0012(513), Utils.EverythingUnionMethod0012(518), Utils.EverythingUnionMethod0012(522),
			Utils.EverythingUnionMethod0012(532), Utils.EverythingUnionMethod0012(537), Utils.EverythingUnionMethod0012(819)
		};
		styles.Add(Utils.EverythingUnionMethod0012(673), new DateFormatter2(
			Utils.EverythingUnionMethod0012(674),
			source4, null,
			array3
		));
	}

	private FormatTableBuilder2()
	{
	}
}
