/*
 * Fills a caller-supplied dictionary with four fixed entries, each mapping a string key to a
 * DateTimeFormatter built entirely from literal string tables. The one static method adds the
 * entries in a single pass, and the dictionary is its only output. Passing a dictionary that
 * already holds any of these keys, including calling the method twice on the same one, makes Add
 * reject the duplicate under the IDictionary contract.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

/// <summary>
/// Has no instance state; callers use the static RegisterPresets directly.
/// </summary>
internal class EffectPresetTable
{
	/// <summary>
	/// Private, so the type cannot be created from outside.
	/// </summary>
	private EffectPresetTable()
	{
	}

	/// <summary>
	/// A null A_0 throws NullReferenceException at the first Add. The entries go in one at a time,
	/// so if a later Add throws, the earlier entries stay in the dictionary.
	/// </summary>
	public static void RegisterPresets(IDictionary A_0)
	{
		// The DateTimeFormatter takes a name, one CultureCalendarInfo, null and a 13-string array
		// whose last element is empty. The CultureCalendarInfo takes a name, a 7-string array,
		// null and two 13-string arrays. The second of those starts three entries further along
		// than the first and runs three entries past it.
		A_0.Add("BfhBPiIcN", new DateTimeFormatter("BfhBPiIcP", new CultureCalendarInfo[]
		{
			new CultureCalendarInfo("BfhBPiIcQ", new string[]
			{
				"BfhBPiIcR",
				"BfhBPiIcS",
				"BfhBPiIcT",
				"BfhBPiIcU",
				"BfhBPiIcV",
				"BfhBPiIcW",
				"BfhBPiIcX"
			}, null, new string[]
			{
				"BfhBPiIcg",
				"BfhBPiIch",
				"BfhBPiIci",
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				""
			}, new string[]
			{
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				"BfhBPiIcs",
				"BfhBPiIct",
				"BfhBPiIcu",
				""
			}, null, null, null)
		}, null, new string[]
		{
			"BfhBPiIcg",
			"BfhBPiIch",
			"BfhBPiIci",
			"BfhBPiIcj",
			"BfhBPiIck",
			"BfhBPiIcl",
			"BfhBPiIcm",
			"BfhBPiIcn",
			"BfhBPiIco",
			"BfhBPiIcp",
			"BfhBPiIcq",
			"BfhBPiIcr",
			""
		}));
		// Matches the first entry except for the key and the two name strings.
		A_0.Add("BfhBPiIcY", new DateTimeFormatter("BfhBPiIcZ", new CultureCalendarInfo[]
		{
			new CultureCalendarInfo("BfhBPiIca", new string[]
			{
				"BfhBPiIcR",
				"BfhBPiIcS",
				"BfhBPiIcT",
				"BfhBPiIcU",
				"BfhBPiIcV",
				"BfhBPiIcW",
				"BfhBPiIcX"
			}, null, new string[]
			{
				"BfhBPiIcg",
				"BfhBPiIch",
				"BfhBPiIci",
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				""
			}, new string[]
			{
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				"BfhBPiIcs",
				"BfhBPiIct",
				"BfhBPiIcu",
				""
			}, null, null, null)
		}, null, new string[]
		{
			"BfhBPiIcg",
			"BfhBPiIch",
			"BfhBPiIci",
			"BfhBPiIcj",
			"BfhBPiIck",
			"BfhBPiIcl",
			"BfhBPiIcm",
			"BfhBPiIcn",
			"BfhBPiIco",
			"BfhBPiIcp",
			"BfhBPiIcq",
			"BfhBPiIcr",
			""
		}));
		// Differs from the first entry in two slots: a copy of the 13-string array as the sixth
		// CultureCalendarInfo argument, and a 2-string array as the eighth.
		A_0.Add("BfhBPiIcb", new DateTimeFormatter("BfhBPiIcc", new CultureCalendarInfo[]
		{
			new CultureCalendarInfo("BfhBPiIcd", new string[]
			{
				"BfhBPiIcR",
				"BfhBPiIcS",
				"BfhBPiIcT",
				"BfhBPiIcU",
				"BfhBPiIcV",
				"BfhBPiIcW",
				"BfhBPiIcX"
			}, null, new string[]
			{
				"BfhBPiIcg",
				"BfhBPiIch",
				"BfhBPiIci",
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				""
			}, new string[]
			{
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				"BfhBPiIcs",
				"BfhBPiIct",
				"BfhBPiIcu",
				""
			}, new string[]
			{
				"BfhBPiIcg",
				"BfhBPiIch",
				"BfhBPiIci",
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				""
			}, null, new string[]
			{
				"BfhBPiIcw",
				"BfhBPiIcx"
			})
		}, null, new string[]
		{
			"BfhBPiIcg",
			"BfhBPiIch",
			"BfhBPiIci",
			"BfhBPiIcj",
			"BfhBPiIck",
			"BfhBPiIcl",
			"BfhBPiIcm",
			"BfhBPiIcn",
			"BfhBPiIco",
			"BfhBPiIcp",
			"BfhBPiIcq",
			"BfhBPiIcr",
			""
		}));
		// Its 7-string array starts with a different first element from the other entries. It
		// fills only the eighth CultureCalendarInfo slot with a 2-string array and leaves the
		// sixth null.
		A_0.Add("BfhBPiIce", new DateTimeFormatter("BfhBPiIcf", new CultureCalendarInfo[]
		{
			new CultureCalendarInfo("BfhBPiIcv", new string[]
			{
				"BfhBPiIcB",
				"BfhBPiIcS",
				"BfhBPiIcT",
				"BfhBPiIcU",
				"BfhBPiIcV",
				"BfhBPiIcW",
				"BfhBPiIcX"
			}, null, new string[]
			{
				"BfhBPiIcg",
				"BfhBPiIch",
				"BfhBPiIci",
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				""
			}, new string[]
			{
				"BfhBPiIcj",
				"BfhBPiIck",
				"BfhBPiIcl",
				"BfhBPiIcm",
				"BfhBPiIcn",
				"BfhBPiIco",
				"BfhBPiIcp",
				"BfhBPiIcq",
				"BfhBPiIcr",
				"BfhBPiIcs",
				"BfhBPiIct",
				"BfhBPiIcu",
				""
			}, null, null, new string[]
			{
				"BfhBPiIcy",
				"BfhBPiIcz"
			})
		}, null, new string[]
		{
			"BfhBPiIcg",
			"BfhBPiIch",
			"BfhBPiIci",
			"BfhBPiIcj",
			"BfhBPiIck",
			"BfhBPiIcl",
			"BfhBPiIcm",
			"BfhBPiIcn",
			"BfhBPiIco",
			"BfhBPiIcp",
			"BfhBPiIcq",
			"BfhBPiIcr",
			""
		}));
	}
}
